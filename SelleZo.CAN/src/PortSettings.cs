/*
 * Holds the CAN port values: bit rate, SJW, TSEG1, TSEG2 and sample count, with defaults of
 * 1000000, 1, 4, 3 and 1. Each property setter and CopyFrom raise SettingsChanging before the
 * write and SettingsChanged after it; the constructors raise neither event. Equality compares all
 * five fields. The == and != operators treat two nulls as equal and a null against a non-null as
 * unequal.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace SelleZo.CAN
{
    [ComDefaultInterface(typeof(IPortSettings)),
    Serializable,
    TypeConverter(typeof(ExpandableObjectConverter))]
    public class PortSettings : IPortSettings
    {
        private int bitRate;
        private byte sjw;
        private byte tseg1;
        private byte tseg2;
        private byte samples;

        [DefaultValue((int)1000000)]
        public int BitRate
        {
            get { return bitRate; }
            set
            {
                Changing();
                bitRate = value;
                Changed();
            }
        }

        [DefaultValue((byte)1)]
        public byte SJW
        {
            get { return sjw; }
            set
            {
                Changing();
                sjw = value;
                Changed();
            }
        }

        [DefaultValue((byte)4)]
        public byte TSEG1
        {
            get { return tseg1; }
            set
            {
                Changing();
                tseg1 = value;
                Changed();
            }
        }

        [DefaultValue((byte)3)]
        public byte TSEG2
        {
            get { return tseg2; }
            set
            {
                Changing();
                tseg2 = value;
                Changed();
            }
        }

        [DefaultValue((byte)1)]
        public byte Samples
        {
            get { return samples; }
            set
            {
                Changing();
                samples = value;
                Changed();
            }
        }

        public PortSettings()
        {
            bitRate = 1000000;
            tseg1 = 4;
            tseg2 = 3;
            sjw = 1;
            samples = 1;
        }

        /// <summary>
        /// Writes the fields directly, so no change events fire. The arguments come in the order
        /// bitRate, tseg1, tseg2, sjw, sam, which differs from the property order.
        /// </summary>
        public PortSettings(int bitRate, byte tseg1, byte tseg2, byte sjw, byte sam)
        {
            this.bitRate = bitRate;
            this.tseg1 = tseg1;
            this.tseg2 = tseg2;
            this.sjw = sjw;
            this.samples = sam;
        }

        public event EventHandler SettingsChanged;
        public event EventHandler SettingsChanging;

        private void Changing()
        {
            if (SettingsChanging != null)
            {
                SettingsChanging(this, EventArgs.Empty);
            }
        }

        private void Changed()
        {
            if (SettingsChanged != null)
            {
                SettingsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises one Changing and one Changed for the whole copy instead of a pair per field. A
        /// null source throws after SettingsChanging has already fired.
        /// </summary>
        public void CopyFrom(IPortSettings portSettings)
        {
            Changing();

            bitRate = portSettings.BitRate;
            tseg1 = portSettings.TSEG1;
            tseg2 = portSettings.TSEG2;
            sjw = portSettings.SJW;
            samples = portSettings.Samples;
            
            Changed();
        }

        /// <summary>
        /// With the defaults this gives "BitRate=1000000, TSEG1=4, TSEG2=3, SJW=1, Samples=1".
        /// </summary>
        public override string ToString()
        {
            return string.Format("BitRate={0}, TSEG1={1}, TSEG2={2}, SJW={3}, Samples={4}",
                bitRate, tseg1, tseg2, sjw, samples);
        }

        /// <summary>
        /// The same reference, including two nulls, is equal; a single null is unequal; otherwise
        /// all five fields must match.
        /// </summary>
        private static bool CompareEqual(PortSettings ps1, PortSettings ps2)
        {
            if (!object.ReferenceEquals(ps1, ps2))
            {
                if (ps1 != null && ps2 != null)
                    return ps1.bitRate == ps2.bitRate &&
                        ps1.tseg1 == ps2.tseg1 &&
                        ps1.tseg2 == ps2.tseg2 &&
                        ps1.sjw == ps2.sjw &&
                        ps1.samples == ps2.samples;
                else
                    return false;
            }
            return true;
        }

        public override bool Equals(object obj)
        {
            PortSettings ps2 = obj as PortSettings;
            if (ps2 == null)
                return false;

            return CompareEqual(this, ps2);
        }

        /// <summary>
        /// int and byte hash to their own values, so the defaults give 1000000+4+3+1+1 = 1000009.
        /// The sum uses the same fields as equality, so equal settings always hash equally.
        /// </summary>
        public override int GetHashCode()
        {
            return (bitRate.GetHashCode() + tseg1.GetHashCode() + tseg2.GetHashCode() + sjw.GetHashCode() + samples.GetHashCode()).GetHashCode();
        }

        /// <summary>
        /// Casting to object compares references, so testing for null does not call this operator
        /// again.
        /// </summary>
        public static bool operator ==(PortSettings ps1, PortSettings ps2)
        {
            if ((object)ps1 == null && (object)ps2 != null)
                return false;

            if ((object)ps1 != null && (object)ps2 == null)
                return false;

            return CompareEqual(ps1, ps2);
        }

        public static bool operator !=(PortSettings ps1, PortSettings ps2)
        {
            if ((object)ps1 == null && (object)ps2 != null)
                return true;

            if ((object)ps1 != null && (object)ps2 == null)
                return true;

            return !CompareEqual(ps1, ps2);
        }
    }
}
