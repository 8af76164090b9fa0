using System;
using System.Runtime.InteropServices;

namespace SelleZo.J1939
{
    /// <summary>
    /// Represents a J1939 message identifier that provides details of a trouble or diagnostic reported by the messaging module.
    /// </summary>
    [Serializable]
    [ClassInterface(ClassInterfaceType.None)]
    public class TroubleCode : ITroubleCode
    {
        private int   spn;
        private int   fmi;
        private int   count;
        private string pcode;

        /// <summary>Specifies the Suspect Parameter Number (19 Bits)</summary>
        public int Spn
        {
            get
            {
                return spn;
            }
        }

        /// <summary>Specifies the Failure Mode Identifier (5 Bits)</summary>
        public int Fmi
        {
            get
            {
                return fmi;
            }
        }

        /// <summary>Specifies the Occurance Count of the trouble code (7 Bits)</summary>
        public int OccurrenceCount
        {
            get
            {
                return count;
            }
        }

        /// <summary>Specifies the Protocal Code</summary>
        public string PCode
        {
            get
            {
                return pcode; 
            }
        }

        public TroubleCode(int spn, int fmi, int count, string pcode)
        {
            this.spn    = spn;
            this.fmi    = fmi;
            this.count  = count;
            this.pcode  = pcode;
        }

        ///<summary>Decodes a 4-byte sequence into the TroubleCode object properties</summary>
        public TroubleCode(byte[] data, int startIndex, int bitLength)
        {
            if (bitLength != 32) throw new ArgumentOutOfRangeException("bitLength", bitLength, "DTCs are 32 bits in length.");

            // The SPN takes 19 bits: bytes 0 and 1, then the top 3 bits of byte 2 as bits 16 to
            // 18. For example, byte 2 = 0xE0 adds 0x70000.
            spn    = data[startIndex] | (data[startIndex + 1] << 8) | ((data[startIndex + 2] & 0xE0) << 11);
            // The FMI is the low 5 bits of byte 2.
            fmi    = data[startIndex + 2] & 0x1F;
            // The top bit of byte 3 is dropped, leaving the 7-bit occurrence count.
            count  = data[startIndex + 3] & 0x7F;
            pcode  = "0";
        }

        public override string ToString()
        {
			// Shown as "SPN-FMI"; the occurrence count and PCode are left out.
			return string.Format("{0}-{1}", spn, fmi);
		}
    }
}
