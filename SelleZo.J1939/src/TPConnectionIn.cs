/*
 * Receives one multi-packet J1939 transport message for a single source/destination pair. It
 * follows the RTS/CTS handshake for a unicast sender, or BAM for broadcasts.
 * HandleConnectionManagement accepts the opening RTS or BAM, sizes the buffer and moves the state
 * machine. HandleDataTransfer feeds each TP.DT packet into ManageState, which copies it into
 * place, checks sequence numbers and asks for more with a CTS when the grant runs out. Once every
 * packet is in, an EOM ACK goes back for unicast, ReceivedPGN is raised with the rebuilt PGN, and
 * the connection closes. A timer call while receiving sends an abort and closes.
 */
using System;
using System.Diagnostics;
using System.Threading;
using SelleZo.J1939.Data;

namespace SelleZo.J1939
{
    class TPConnectionIn : TPConnection 
    {
        public event EventHandler<ReceiveEventArgs> ReceivedPGN;

        /// <summary>
        /// Packets the sender allows per CTS, taken from its RTS. It stays 255 for BAM.
        /// </summary>
        private byte maxCTS = 255;
        /// <summary>
        /// Packets still expected in the current CTS grant. ReassemblePart counts it down and a new
        /// CTS refills it.
        /// </summary>
        private byte ctsCount = 0;
        private byte packetCount = 0;
        /// <summary>
        /// Zero-based index of the next expected packet, which also equals the number reassembled
        /// so far. Its sequence number is nextPacket + 1.
        /// </summary>
        private byte nextPacket = 0;
        private int pgNumber = 0xFFFFFF;

        enum States
        {
            Start,
            RTSOrBAMReceived,
            SendCTS,
            SendEOM,
            Receive,
            Timeout,
            Closed
        }

        /// <summary>
        /// Value passed to SetTimeout while packets are arriving; the unicast branch after a CTS
        /// uses 5000 instead.
        /// </summary>
        private const int TimeoutTr = 500;

        private States state = States.Start;

        public TPConnectionIn(TPManager owner) : base(owner)
        {
        }

        /// <summary>
        /// The Start case does nothing, so after this the connection only waits for
        /// HandleConnectionManagement to deliver an RTS or BAM.
        /// </summary>
        public override void Start()
        {
            state = States.Start;
            ManageState(false, null);            
        }

        /// <summary>
        /// Only the Receive state reacts to onTimer = true; in every other state the timer call
        /// just re-runs that state's ordinary step.
        /// </summary>
        protected override void ConnectionTimer()
        {
            ManageState(true,null);                        
        }

        public override void Close()
        {
            lock (this)
            {
                this.state = States.Closed;
            }
            base.Close();
        }

        /// <summary>
        /// SendAbort sends nothing for a broadcast, so aborting a BAM receive only runs the base
        /// abort.
        /// </summary>
        public override void Abort(TPAbortReason reason)
        {
            lock (this)
            {
                SendAbort(reason);
            }
            base.Abort(reason);
        }

        /// <summary>
        /// One call can pass through several states through goto case, all under the same lock. For
        /// example, an RTS runs RTSOrBAMReceived, then SendCTS, and stops in Receive.
        /// </summary>
        private void ManageState(bool onTimer, TPDataMessage receivedPacket)
        {
            lock (this)
            {
                // Handle state transition from parameters
                switch (state) 
                {
                    case States.Start:
                        // Nothing to do, state changes from server thread
                        break;
                    case States.RTSOrBAMReceived:
                        if (destination != Address.GlobalAddress)
                        { // Ready to send CTS
                            state = States.SendCTS;
                            goto case States.SendCTS;
                        } 
                        else
                        { 	// no CTS to send, ready to receive
                            // BAM has no CTS grant, so the count starts at 255. At most 255
                            // packets exist (1785 / 7), so the completion check comes before the
                            // count can hit zero.
                            ctsCount = 0xFF;
                            state = States.Receive;
                            SetTimeout(TimeoutTr);
                        }
                        break;
                    case States.SendCTS:
                        if (destination != Address.GlobalAddress)
                        { 
                            SendCTS();
                            // After a CTS the first wait is longer than TimeoutTr. Each packet
                            // that then arrives resets it to TimeoutTr.
                            SetTimeout(5000);
                            ctsCount = maxCTS;
                            state = States.Receive;
                        } 
                        else
                        { 
                            Debug.Fail("SendCTS state entered on BAM receive mode.");             
                        }
                        break;
                    case States.SendEOM:
                        if (destination != Address.GlobalAddress)
                        {
                            SendEOM();
                            ReceiveComplete();
                        } 
                        else
                        {
                            Debug.Fail("SendEOM state entered on BAM receive mode.");
                        }
                        break;
                    case States.Receive:
                        // This transition is unique in that it is the only time the new state 
                        // is assigned from within the current state's code.  If it is assigned
                        // from outside this code, the current state's code will be executed again
                        // in an endless loop.  Assign from here only.
                        if (onTimer)
                        { // timeout on Tr..
                            SetTimeout(-1);    
                            state = States.Timeout;
                            goto case States.Timeout;
                        }
                        // A control-message call (a CTS, say) brings no packet and skips the
                        // sequence check.
                        if (receivedPacket != null && receivedPacket.SequenceNum != nextPacket + 1)
                        {
                            SetTimeout(TimeoutTr);
                            if (destination != Address.GlobalAddress)
                            {
                                state = States.SendCTS;
                                goto case States.SendCTS;
                            }
                            else
                            { 
                                Close(); // done - wrong packet number received on BAM receive
                            }
                        }
                        else
                        {
                            if (receivedPacket != null)
                            {
                                SetTimeout(TPConnectionIn.TimeoutTr);
                                ReassemblePart(receivedPacket);
                            }
                            // The check also runs on a call without a packet, so completion is
                            // noticed however ManageState was entered.
                            if (nextPacket == packetCount)
                            { // success! all packets have been received
                                if (destination != Address.GlobalAddress)
                                {
                                    state = States.SendEOM;
									goto case States.SendEOM;
                                }
                                else
                                {
                                    ReceiveComplete();
                                }
                            }
                            else
                            {
                                // ctsCount is a byte, so this only matches zero, which means the
                                // current grant is used up.
                                if (ctsCount <= 0)
                                { // out of CTS
                                    if (destination != Address.GlobalAddress)
                                    {
                                        state = States.SendCTS;
                                        goto case States.SendCTS;
                                    }
                                    else
                                    { 
                                        Debug.Fail("CTSCount is zero in Receive state on BAM receive mode."); // hang         
                                    }
                                }
                            }
                        }
                        break;
                    case States.Timeout:
                        SendAbort(TPAbortReason.Timeout);
                        Close();
                        break;
                    case States.Closed:
                        // Nothing to do
                        Close();
                        break;
                    default:
                        Debug.Fail("Unhandled state in TPConnectionIn.ManageState(" + onTimer + ")");
                        break;
                }
            }
        }

        /// <summary>
        /// RTS and BAM are honoured only in the Start state; later ones are ignored. A size that
        /// fails IsValidSize closes the connection before any buffer is made.
        /// </summary>
        public override void HandleConnectionManagement(TPControlMessage msg)
        {
            lock (this)
            {
                switch (msg.ControlByte)
                {
                    case TPControlByte.RTS:
                        if (state == States.Start)
                        {
                            TPCMRequestToSend r = (TPCMRequestToSend)msg;
                            if (!IsValidSize(r.DataLength, r.NumberOfPackets))
                            {
                                Close();
                                return;
                            }
                            pgNumber = r.PGNumber;
                            // The buffer is sized from the announced length. ReassemblePart writes
                            // into it by packet index.
                            this.data = new byte[r.DataLength];
                            maxCTS = r.MaxCTS;
                            ctsCount = 0;
                            packetCount = r.NumberOfPackets;
                            source = r.PGN.Source;
                            destination = r.PGN.Destination;
                            state = States.RTSOrBAMReceived;
                        } 
                        else 
                        {
                            return;
                        }
                        break;
                    case TPControlByte.BAM:
                        if (state == States.Start)
                        {
                            TPCMBroadcastAnnounce r = (TPCMBroadcastAnnounce)msg;
                            if (!IsValidSize(r.DataLength, r.NumberOfPackets))
                            {
                                Close();
                                return;
                            }
                            pgNumber = r.PGNumber;
                            this.data = new byte[r.DataLength];
                            maxCTS = 255;
                            ctsCount = 255;
                            packetCount = r.NumberOfPackets;
                            source = r.PGN.Source;
                            // BAM carries no destination, so the global address is used. That is
                            // what selects the broadcast branches throughout.
                            destination = Address.GlobalAddress;
                            state = States.RTSOrBAMReceived;
                        } 
                        else
                        {
                            return;
                        }
                        break;
                    // An abort from the peer closes the connection. The ManageState call below
                    // then meets the Closed state and calls Close again.
                    case TPControlByte.Abort:
                        TPCMAbort a = (TPCMAbort)msg;
                        Close();
                        break;
                    case TPControlByte.CTS:
                        // Conn CTS on received connection does not apply
                        break;
                    default:
                        Debug.Fail("Unhandled TP control byte in TPOutConnection.");
                        break;
                }
            }
            // Runs outside this lock, but ManageState takes the lock again. The early returns
            // above skip it, so an ignored RTS or BAM causes no state step.
            ManageState(false,null);
        }

        public void HandleDataTransfer(TPDataMessage msg)
        {
            lock (this)
            {
                // Packets are accepted only while receiving, and only from the pair this
                // connection was opened for.
                if (state == States.Receive &&
                    msg.PGN.Source == this.source &&
                    msg.PGN.Destination == this.destination)
                {
                    ManageState(false,msg);
                }        
            }
        }

        /// <summary>
        /// 1785 is 255 packets of 7 bytes. The packet count must match the rounded-up length: 20
        /// bytes needs (20 + 6) / 7 = 3 packets.
        /// </summary>
        private static bool IsValidSize(int dataLength, int numberOfPackets)
        {
            return dataLength >= 0 && dataLength <= 1785 && numberOfPackets == (dataLength + 6) / 7;
        }

        /// <summary>
        /// Places a packet's seven data bytes at nextPacket * 7 and trims the last one. With 20
        /// bytes, packet index 2 starts at 14 and copies only 6 bytes.
        /// </summary>
        private void ReassemblePart(TPDataMessage msg)
        {
            Debug.Assert(nextPacket == msg.SequenceNum-1);
            int index = nextPacket * 7;
            int len = Math.Max(0,Math.Min(7, data.Length - index));
            if (len > 0)
            {
                Array.Copy(msg.Data, 0, this.data, index, len);
            }
            ctsCount--;
            nextPacket++;
        }

        private void ReceiveComplete()
        {
            Debug.Assert(this.ReceivedPGN != null);
            // Raises the event with a PGN built from the reassembled buffer and the stored number,
            // source and destination. The event must have a subscriber, which TPManager adds on
            // creation.
            ReceivedPGN(this,new ReceiveEventArgs(new PGN((byte)7, this.pgNumber, this.source, this.destination, this.data)));
            Close();
        }

        private void SendAbort(TPAbortReason reason)
        {
            if (destination != Address.GlobalAddress)
            {
                // Source and destination are swapped because the abort goes back to the sender.
                TPCMAbort am = new TPCMAbort(destination, source, pgNumber, reason);
                manager.SendPGN(am);            
            }
        }

        private void SendCTS()
        {
            if (this.destination != Address.GlobalAddress)
            {
                // Asks the sender to go on from the next missing packet, granting no more than
                // the maximum per CTS that its RTS allowed.
                TPCMClearToSend cts = new TPCMClearToSend(this.destination, this.source, pgNumber, (byte)(nextPacket + 1), Math.Min(maxCTS, packetCount));
                manager.SendPGN(cts);
                ctsCount = maxCTS;
            }
        }

        private void SendEOM()
        {
            if (this.destination != Address.GlobalAddress)
            {
                // The acknowledgement carries the total byte count received.
                TPCMEndOfMsgACK em = new TPCMEndOfMsgACK(this.destination, this.source, pgNumber, (short)data.Length );
                manager.SendPGN(em);
            }
        }
    }
}
