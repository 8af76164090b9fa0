using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace SelleZo.J1939
{
    /// <summary>
    /// Memory access to the engine controller (address 0) as SAE J1939-73 gives it: the tool asks
    /// with DM14, the controller answers with DM15, and binary data goes in DM16.
    /// </summary>
    public class MemoryAccessProcessor
    {
        /// <summary>
        /// Memory access request.
        /// </summary>
        public const int DM14 = 0xD900;

        /// <summary>
        /// Memory access response.
        /// </summary>
        public const int DM15 = 0xD800;

        /// <summary>
        /// Binary data transfer.
        /// </summary>
        public const int DM16 = 0xD700;

        // DM14 command and DM15 status, bits 2 to 4 of the second byte.
        private enum Command : byte { Erase = 0, Read = 1, Write = 2, OperationCompleted = 4, OperationFailed = 5, BootLoad = 6 }
        private enum Status : byte { Proceed = 0, Busy = 1, OperationCompleted = 4, OperationFailed = 5 }

        // A seed of 0xFFFF in DM15 asks for no key; a key of 0xFFFF in DM14 gives none.
        private const UInt16 NO_KEY = 0xFFFF;
        private const byte TARGET = 0;
        // Time allowed for each answer of the controller, in milliseconds.
        private const int TIMEOUT = 5000;

        private IConnection _connection;
        private Queue<IPGN> _received = new Queue<IPGN>();
        private AutoResetEvent _evt = new AutoResetEvent(false);

        public MemoryAccessProcessor(IConnection conn)
        {
            _connection = conn;
        }

        /// <summary>
        /// Call from connection when a J1939 packet is available.
        /// Returns true if message is handled.
        /// </summary>
        public bool ProcessMessage(IPGN pgn)
        {
            if (pgn.Source != TARGET || (pgn.Number != DM15 && pgn.Number != DM16))
                return false;

            lock (_received)
            {
                _received.Enqueue(pgn);
            }
            _evt.Set();
            return true;
        }

        /// <summary>
        /// Erases length bytes of the controller's memory from address.
        /// </summary>
        public void Erase(uint address, int length)
        {
            Request(Command.Erase, address, length, null);
            Complete();
        }

        /// <summary>
        /// Reads length bytes of the controller's memory from address.
        /// </summary>
        public byte[] Read(uint address, int length)
        {
            Request(Command.Read, address, length, null);
            return Complete();
        }

        /// <summary>
        /// Loads data at address in the controller, which runs it when the load is completed.
        /// keys[0] goes with the request, and each following key answers a seed of the controller.
        /// </summary>
        public void BootLoad(uint address, byte[] data, UInt16[] keys)
        {
            byte[] rsp = Request(Command.BootLoad, address, data.Length, keys);
            int sent = 0;
            while (true)
            {
                // Each Proceed gives the number of bytes the next DM16 may carry (at most 255).
                int count = Math.Min(Math.Min(GetLength(rsp), 255), data.Length - sent);
                if (count <= 0)
                    throw new Exception("The controller allows no more data.");

                byte[] dm16 = new byte[Math.Max(8, count + 1)];
                for (int i = 0; i < dm16.Length; i++)
                    dm16[i] = 0xFF;
                dm16[0] = (byte)count;
                Array.Copy(data, sent, dm16, 1, count);
                _connection.SendPGN(new PGN(6, DM16, TARGET, dm16));
                sent += count;

                if (sent == data.Length)
                    break;
                rsp = ReceiveStatus(Status.Proceed);
            }
            Complete();
        }

        /// <summary>
        /// Sends the request and answers the controller's seeds with the keys, until it says
        /// proceed. Returns that DM15.
        /// </summary>
        private byte[] Request(Command cmd, uint address, int length, UInt16[] keys)
        {
            int key = 0;
            lock (_received)
            {
                _received.Clear();
            }

            Send(cmd, address, length, (keys != null && keys.Length > 0) ? keys[key++] : NO_KEY);
            while (true)
            {
                byte[] rsp = ReceiveStatus(Status.Proceed);
                if ((rsp[6] | (rsp[7] << 8)) == NO_KEY)
                    return rsp;

                if (keys == null || key >= keys.Length)
                    throw new Exception("The controller asks for a key to access its memory.");
                Send(cmd, address, length, keys[key++]);
            }
        }

        /// <summary>
        /// Waits for the controller's operation completed, keeping the data of any DM16 on the way,
        /// and closes the access. Returns the data (null when none came).
        /// </summary>
        private byte[] Complete()
        {
            MemoryStream data = new MemoryStream();
            IPGN pgn;
            while ((pgn = Receive()).Number == DM16)
                data.Write(pgn.Data, 1, Math.Min(pgn.Data[0], pgn.Data.Length - 1));

            CheckStatus(pgn.Data, Status.OperationCompleted);
            Send(Command.OperationCompleted, 0, 0, NO_KEY);
            return (data.Length > 0) ? data.ToArray() : null;
        }

        /// <summary>
        /// Sends a DM14: length, command, pointer, pointer extension and key.
        /// </summary>
        private void Send(Command cmd, uint address, int length, UInt16 key)
        {
            byte[] data = new byte[8];
            data[0] = (byte)(length & 0xFF);
            // Length bits 8 to 10, direct pointer, command, and the reserved bit set.
            data[1] = (byte)(((length >> 3) & 0xE0) | ((byte)cmd << 1) | 0x01);
            data[2] = (byte)(address & 0xFF);
            data[3] = (byte)((address >> 8) & 0xFF);
            data[4] = (byte)((address >> 16) & 0xFF);
            data[5] = (byte)((address >> 24) & 0xFF);
            data[6] = (byte)(key & 0xFF);
            data[7] = (byte)(key >> 8);
            _connection.SendPGN(new PGN(6, DM14, TARGET, data));
        }

        /// <summary>
        /// Waits for the next DM15 or DM16 of the controller.
        /// </summary>
        private IPGN Receive()
        {
            while (true)
            {
                lock (_received)
                {
                    if (_received.Count > 0)
                    {
                        IPGN pgn = _received.Dequeue();
                        // Busy only tells that the controller is still at it.
                        if (pgn.Number == DM15 && GetStatus(pgn.Data) == Status.Busy)
                            continue;
                        return pgn;
                    }
                }
                if (!_evt.WaitOne(TIMEOUT, false))
                    throw new TimeoutException("The controller did not answer the memory access in time.");
            }
        }

        /// <summary>
        /// Waits for the next DM15 and checks that it gives the status.
        /// </summary>
        private byte[] ReceiveStatus(Status status)
        {
            IPGN pgn;
            while ((pgn = Receive()).Number != DM15)
            {
            }
            CheckStatus(pgn.Data, status);
            return pgn.Data;
        }

        private void CheckStatus(byte[] rsp, Status status)
        {
            Status rspStatus = GetStatus(rsp);
            if (rspStatus == Status.OperationFailed)
                throw new Exception(String.Format("The controller refused the memory access (error 0x{0:X6}).", rsp[2] | (rsp[3] << 8) | (rsp[4] << 16)));
            if (rspStatus != status)
                throw new Exception(String.Format("Unexpected memory access status {0} from the controller.", rspStatus));
        }

        private static Status GetStatus(byte[] rsp)
        {
            return (Status)((rsp[1] >> 1) & 0x07);
        }

        private static int GetLength(byte[] rsp)
        {
            return rsp[0] | ((rsp[1] & 0xE0) << 3);
        }
    }
}
