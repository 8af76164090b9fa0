/*
 * Pairs a Pid with a value and the local time at which the pair was created. Typed accessors
 * convert the stored object through System.Convert. Display text is delegated to the Pid, which
 * formats the value.
 */
using System;
using SelleZo.CAN;

namespace SelleZo.J1939.Data
{
    public class PidValue
    {
        private Pid pid;
        private DateTime tstamp;
        private object value;

        public Pid Pid
        {
            get { return this.pid; }
        }

        public DateTime TimeStamp
        {
            get { return this.tstamp; }
        }

        public object Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public PidValue(Pid pid, object value)
        {
            this.pid = pid;
            // The time stamp is fixed here. Assigning Value later does not refresh it.
            this.tstamp = DateTime.Now;
            this.value = value;
        }

        public PidValue(Pid pid)
            : this(pid, null)
        {
        }

        public string ValueAsString
        {
            get { return GetDisplayString(); }
        }

        /// <summary>
        /// Convert.ToInt32 of a null value gives 0, so a value-less PidValue reads as zero here and
        /// in the other numeric accessors.
        /// </summary>
        public int ValueAsInt32
        {
            get { return Convert.ToInt32(this.value); }
        }

        [CLSCompliant(false)]
        public uint ValueAsUInt32
        {
            get { return Convert.ToUInt32(this.value); }
        }

        public double ValueAsDouble
        {
            get { return Convert.ToDouble(this.value); }
        }

        public decimal ValueAsDecimal
        {
            get { return Convert.ToDecimal(this.value); }
        }

        /// <summary>
        /// A direct cast: a null value returns null, and a value that is not a T[] throws
        /// InvalidCastException.
        /// </summary>
        public T[] GetValueAsArray<T>()
        {
            return (T[])this.value;
        }

        public string GetDisplayString()
        {
            return this.Pid.GetDisplayString(this.Value);
        }

        public override string ToString()
        {
            // Only when both Pid and value are null does it fall back to the object's default
            // text.
            if (this.pid == null && this.value == null)
                return base.ToString();
            else
                return GetDisplayString();
        }

    }

  
    
}
