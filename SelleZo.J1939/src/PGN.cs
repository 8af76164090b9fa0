/*
 * Holds one J1939 parameter group (number, priority, source, destination, payload) and converts it
 * to and from a 29-bit extended CAN identifier. A PGN is built either from explicit fields or by
 * decoding a received IMessage with the static bit-field helpers. GetCANID packs the fields back
 * into an identifier, placing the destination in the PDU-specific byte only for PDU1 groups (PDU
 * format below 240). Only payloads of at most 8 bytes can become a CAN message.
 */
namespace SelleZo.J1939
{
    using System;
	using System.Diagnostics;
    using System.Runtime.InteropServices;
	using SelleZo.CAN;

    /// <summary>
    /// Class that represents a J1939 Parameter Group Number.
    /// </summary>
    [Serializable]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IPGN))]
	[Guid("b436d57d-abd6-4114-b780-2184aab9db96")]
    [ComVisible(true)]
    public sealed class PGN : IPGN
    {
        /// <summary>
        /// Request Protocol data unit.
        /// </summary>
        public const int Request = 0x00EA00;

        /// <summary>
        /// Address Claim Protocol data unit.
        /// </summary>
        public const int AddressClaim = 0x00EE00;

        /// <summary>
        /// Transport protocol data transfer PGN.
        /// </summary>
        public const int TP_DT = 0x00EB00;

        /// <summary>
        /// Transport protocol connection management PGN.
        /// </summary>
        public const int TP_CM = 0x00EC00;
        
        /// <summary>
        /// Group number, up to 18 bits; for PDU1 groups its low byte is 0, since the destination
        /// takes that byte on the wire.
        /// </summary>
        private int _number;
        private byte _src;
        private byte _dst;
        private byte _prio;
        private byte[] _data;

        /// <summary>
        /// Uses the null address as source; GetCANMessageWithSA can put in a real address at send
        /// time.
        /// </summary>
        public PGN(byte priority, int number, byte destination, byte[] data) :
			this(priority, number, Address.NullAddress, destination, data)
		{ }

        public PGN(byte priority, int number, byte source, byte destination, byte[] data)
        {
            if (number > 0x3FFFF) throw new ArgumentOutOfRangeException("number", number, "Invalid PGN number.");
            // Up to 1785 bytes is accepted here so multi-packet payloads can be held, but
            // GetCANMessage and the Data setter both require at most 8.
            if (data.Length > 1785) throw new ArgumentOutOfRangeException("data.Length", data.Length, "J1939 message cannnot contain more than 1785 bytes.");

            if (priority > 7) throw new ArgumentOutOfRangeException("priority", priority, "J1939 priority out of range.");

            _number = number;
            _src = source; 
            _dst = destination;
            _data = data;
            _prio = priority;
        }

        /// <summary>
        /// Decodes every field from the identifier; the payload array is used as is, without a copy
        /// being made here.
        /// </summary>
        public PGN(IMessage msg)
        {
            System.Diagnostics.Debug.Assert(msg.Data.Length <= 8);

            _number = PGNFromCANID(msg.Id);
            _src    = SAFromCANID(msg.Id);
            _dst    = DAFromCANID(msg.Id);
            _prio   = PRIOFromCANID(msg.Id);
            _data   = msg.Data;
        }

        /// <summary>
        /// Specifies the Parameter Group Number.
        /// </summary>
        public int Number
        {
            get
            {
                return _number;
            }
            set
            {
                _number = value;
            }
        }

        /// <summary>
        /// Specifies the source address of the module sending this PGN.
        /// </summary>
        public byte Source		// SOURCE ADDRESS
        {
            get
            {
                return _src;
            }
            set
            {
                _src = value;
            }
        }

        /// <summary>
        /// Specifies the destination address of the module receiving this PGN.
        /// </summary>
        public byte Destination	//  DESTINATION ADDRESS
        {
            get
            {
                return _dst;
            }
            set
            {
                _dst = value;
            }
        }

        /// <summary>
        /// Specifies the J1939 message priority.
        /// </summary>
        public byte Priority	//  PRIORITY
        {
            get
            {
                return _prio;
            }
            set
            {
                _prio = value;
            }
        }

        /// <summary>
        /// Specifies the data to be transmitted.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return _data;
            }
            set
            {
                // This setter allows at most 8 bytes, unlike the constructor.
                if (value.Length > 8) throw new ArgumentException("The data length cannot be more than 8 bytes.");

                _data = value;
            }
        }
        // METHODS - PUBLIC
        public IMessage GetCANMessage()
        {
            // Payloads longer than 8 bytes cannot fit in one CAN frame.
            if (_data.Length > 8) throw new InvalidOperationException();

            return new CAN.Message(
                MessageFlags.Extended, 
                GetCANID(), 
                this.Data);
        }

        public IMessage GetCANMessageWithSA(byte source)
        {
            if (_data.Length > 8) throw new InvalidOperationException();

            // Clears the source byte and puts in the given one, e.g. id 0x18EA20FE with source
            // 0x10 becomes 0x18EA2010.
            return new CAN.Message(
				MessageFlags.Extended,
                (GetCANID() & ~0xFF) | source,
                this.Data);
        }

        // METHODS - PRIVATE
        private int GetCANID()
        {
            // Layout: priority in bits 26-28, group number from bit 8, source in bits 0-7.
            int id;
         
            // Example: priority 6, number 0xEA00, source 0x10 gives 0x18000000 | 0xEA0000 | 0x10 =
            // 0x18EA0010.
            id = ((_prio & 0x7) << 26) |
                 ((_number & 0xFFFFFF) << 8) |
                 _src;

            // PDU format 0xEA is 234, below 240, so destination 0x20 goes in bits 8-15: 0x18EA0010
            // becomes 0x18EA2010.
            if (PDUFmtFromCANID(id) < 240)			// PDU1 Format : add destination address
                id = (id & 0x1FFF00FF) | (_dst << 8);

            return id;
        }

        // METHODS - STATIC
        private static int PGNFromCANID(int canid)
        {
            // For 0x18EA2010 this gives 0xEA20; as PDU1, the destination byte is cleared, giving
            // 0xEA00.
            int pgn = ((canid >> 8) & 0x3FFFF);

            if (PDUFmtFromCANID(canid) < 240)  // PDU1  : mask out destination address
                pgn &= 0x3FF00;

            return pgn;
        }

        private static byte PRIOFromCANID(int canid)
        {
            // Priority is the top three bits of the 29-bit identifier.
            return (byte)((canid >> 26) & 0x07);
        }

        private static byte RSVDFromCANID(int canid)
        {
            // Reads bit 25.
            return (byte)((canid >> 25) & 0x01);
        }

        private static byte DPFromCANID(int canid)
        {
            // Reads bit 24.
            return (byte)((canid >> 24) & 0x01);
        }

        /// <summary>
        /// Values below 240 mean PDU1 (addressed); 240 and above mean PDU2 (broadcast).
        /// </summary>
        private static byte PDUFmtFromCANID(int canid)
        {
            return (byte)((canid >> 16) & 0xFF);
        }
        
        private static byte PDUSpecFromCANID(int canid)
        {
            return (byte)((canid >> 8) & 0xFF);
        }

        private static byte SAFromCANID(int canid)
        {
            return (byte)((canid) & 0xFF);
        }

        /// <summary>
        /// PDU2 groups carry no destination, so 0xFF, the global address, is reported.
        /// </summary>
        private static byte DAFromCANID(int canid)
        {
            if (PDUFmtFromCANID(canid) < 240)
                return PDUSpecFromCANID(canid);
            else
                return 0xFF;
        }
    }
}
