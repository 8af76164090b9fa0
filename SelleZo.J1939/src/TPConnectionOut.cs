/*
 * Sends one PGN longer than eight bytes as a J1939 transport session: RTS/CTS toward a specific
 * address, or BAM to the global address. The constructor copies the data and counts 7-byte
 * packets. Start sends the RTS or BAM, and each later ManageState call, from the timer or a
 * control message, advances one step. SendOne sends a single TP.DT per call within the current
 * grant. A unicast sender waits for a CTS to grant or restart packets and for an EOM ACK to
 * finish. The timer countdowns in the waiting states end in an abort and close.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using SelleZo.J1939.Data;

namespace SelleZo.J1939
{
    class TPConnectionOut : TPConnection
    {
        enum States
        {
            Start,
            RTSOrBAMSent,
            WaitingCTS,
            CTSReceived,
            SendOne,
            WaitingEOM,
            Timeout,
            Closed
        }

        /// <summary>
        /// Passed to SetTimeout for the repeating calls that drive ManageState.
        /// </summary>
        private const int TimeoutTr = 5;
        /// <summary>
        /// T3 and T4 are counts of ManageState calls in the waiting states, not clock values; each
        /// call lowers timer by one.
        /// </summary>
        private const int TimeoutT3 = 250;
        private const int TimeoutT4 = 210;

        private byte ctsCount = 0;
        private byte packetCount = 0;
        /// <summary>
        /// Zero-based index of the next packet to send. A CTS can move it back or forward.
        /// </summary>
        private byte nextPacket = 0;
        private int pgNumber = 0xFFFFFF;
        private int timer = 0;

        private States state = States.Start;

        public TPConnectionOut(TPManager owner, IPGN pgn)
            : base(owner)
        {
            source = pgn.Source;
            destination = pgn.Destination;
            pgNumber = pgn.Number;
            data = new byte[pgn.Data.Length];
            pgn.Data.CopyTo(data, 0);   
            // Rounds up to whole 7-byte packets: 20 bytes gives 3.
            packetCount = (byte)((data.Length +  6) / 7);
        }

        public override void Start()
        {
            ManageState();
        }

        protected override void ConnectionTimer()
        {
            ManageState();
        }

        public override void Close()
        {
            lock (this)
            {
                this.state = States.Closed;
            }
            base.Close();
        }

        public override void Abort(TPAbortReason reason)
        {
            lock (this)
            {
                SendAbort(reason);
            }
            base.Abort(reason);
        }

        private void ManageState()
        {
            lock (this)
            {
                // Handle state transition from parameters
                switch (state)
                {
                    // The RTS or BAM goes out first. The RTSOrBAMSent step that follows chooses
                    // between waiting for a CTS and sending straight away.
                    case States.Start:
                        SendRTSOrBAM();
                        state = States.RTSOrBAMSent;
                        // Send to future state after this
                        SetTimeout(TimeoutTr, TimeoutTr);
                        goto case States.RTSOrBAMSent;
                    case States.RTSOrBAMSent:
                        if (destination != Address.GlobalAddress) 
                        {
                            // Wait T3 time to see if CTS is received                          
                            timer = TPConnectionOut.TimeoutT3;
                            state = States.WaitingCTS;       
                            // After TR, ManageState is called again
                            // This time it will fall through and decrement the timer
                        }
                        else
                        {
                            // broadcast, just go ahead and send
                            // need to be able to send at least one
                            state = States.SendOne;
                            // Broadcast sends with no grant from the receiver, so the count is
                            // filled with 255.
                            ctsCount = 0xFF;
                        }
                        break;                        
                    case States.WaitingCTS:
                    case States.WaitingEOM:
                        if (destination != Address.GlobalAddress)
                        {
                            // Every ManageState call while waiting uses up one unit of the
                            // countdown, including calls made for control messages.
                            timer--;
                            if (timer <= 0)
                            { // no response in time
                                timer = 0;
                                state = States.Timeout;
                                goto case States.Timeout;
                            }
                        }
                        else
                        {
                            // broadcast never waits for the receiver
                            ctsCount = 0xFF;
                            state = States.CTSReceived;
                            goto case States.CTSReceived;
                        }
                        break;
                    case States.CTSReceived:
                        // A CTS asking for zero packets means hold, so the countdown restarts at
                        // T4 instead of T3.
                        if (ctsCount <= 0)
                        { // CTS is zero - receiver is busy - wait Tb
                            timer = TPConnectionOut.TimeoutT4;
                            state = States.WaitingCTS;
                        }
                        else
                        {
                            state = States.SendOne;
                            goto case States.SendOne;
                        }
                        break;
                    case States.SendOne:
                        // always send until CTS goes to zero
                        SendOne();

                        if (nextPacket == packetCount)
                        { 
                            // All packets sent
                            if (destination != Address.GlobalAddress)
                            {
                                // Unicast waits for EOM acknowledgement.
                                state = States.WaitingEOM;
                                // The EOM wait reuses T3. Running out leads to Timeout and an
                                // abort.
                                timer = TPConnectionOut.TimeoutT3;
                            }
                            else
                            { 
                                // Broadcast, we're done
                                Close();
                            }
                        } 
                        else
                        {
                            // The byte count only ever reaches zero. A broadcast grant of 255
                            // covers every packet, which the assert checks.
                            if (ctsCount <= 0)
                            { // out of CTS - need to wait.
                                Debug.Assert(this.destination != Address.GlobalAddress, "CTSCount==0 with global address destination.");
                                state = States.WaitingCTS;
                                timer = TPConnectionOut.TimeoutT3;
                            }
                            // else keep sending more
                        }
                        break;
                    case States.Timeout:
                        SendAbort(TPAbortReason.Timeout);
                        Close();
                        break;
                    case States.Closed:
                        Close();
                        break;
                    default:
                        Debug.Fail("Unhandled state in TPConnectionOut.ManageState()");
                        break;
                }
            }
        }

        public override void HandleConnectionManagement(TPControlMessage msg)
        {
            lock (this)
            {
                switch (msg.ControlByte)
                {
                    case TPControlByte.CTS:
                        TPCMClearToSend cts = msg as TPCMClearToSend;
                        // A CTS is accepted while waiting for one, while waiting for the EOM, or
                        // mid-send, so the receiver can ask again for lost packets.
                        if (state == States.WaitingCTS || state == States.WaitingEOM ||
                            state == States.SendOne)
                        {
                            // A CTS can restart from any packet. The count is capped at
                            // packetCount so a bad NextPacket can't send past the end. NextPacket
                            // 0 is taken as 1, the first packet.
                            this.ctsCount = cts.NumberOfPacketsToSend;
                            // Example: NextPacket 4 gives index 3. NextPacket 0 gives -1, which
                            // clamps to 0.
                            nextPacket = (byte)Math.Max(0, Math.Min(cts.NextPacket - 1, packetCount));
                            state = States.CTSReceived;
                        }
                        else
                        { 
                            // Conn CTS is disregarded
                        }
                        break;
                    case TPControlByte.EndOfMsgACK:
                        TPCMEndOfMsgACK em = msg as TPCMEndOfMsgACK;
                        // An EOM ACK outside WaitingEOM is ignored. When it is accepted, the
                        // ManageState call below sees Closed and closes.
                        if (state == States.WaitingEOM) 
                        {
                            state = States.Closed;
                        }
                        break;
                    case TPControlByte.Abort:
                        TPCMAbort a = msg as TPCMAbort;
                        Close();
                        break;
                    default:
                        Debug.Fail("Unhandled TP control byte in TPConnectionOut.");
                        break;
                }
            }
            // Runs after the lock is released, so a fresh CTS goes straight to CTSReceived and
            // sends its first packet during this call.
            ManageState();
        }

        /// <summary>
        /// Clamps the index and count to the packets left, and the byte count for the last short
        /// packet. For 20 bytes at index 2: 1 packet left, 20 - 14 = 6 bytes.
        /// </summary>
        private void GetNextPacketInfo(out int numToSend, out int nextToSend, out int bytesToSend)
        {
            nextToSend = Math.Max(0,Math.Min((int)nextPacket, this.packetCount));
            numToSend = Math.Max(0, Math.Min(ctsCount, packetCount - nextToSend));
            bytesToSend = Math.Max(0, Math.Min(data.Length - (nextToSend * 7),7));
        }

        private void SendAbort(TPAbortReason reason)
        {
            // Unlike the receiving side, this sends an abort for broadcasts too, addressed from
            // source to destination.
            TPCMAbort am = new TPCMAbort(source, destination, pgNumber, reason);
            manager.SendPGN(am);
        }

        private void SendRTSOrBAM()
        {
            if (destination != Address.GlobalAddress)
            {
                TPCMRequestToSend rts = new TPCMRequestToSend(source, destination, pgNumber, (short)data.Length);
                manager.SendPGN(rts);
            }
            else 
            {
                // BAM carries no destination address.
                TPCMBroadcastAnnounce rts = new TPCMBroadcastAnnounce(source, pgNumber, (short)data.Length);
                manager.SendPGN(rts);
            }
        }

        private void SendOne()
        {
            int numToSend;
            int nextToSend;
            int bytesToSend;
            GetNextPacketInfo(out numToSend, out nextToSend, out bytesToSend);
            
            // With no grant left or nothing left to send, nothing goes out and nextPacket does not
            // move.
            if (numToSend > 0)
            {
                // Byte 0 holds the one-based sequence number. The remaining seven bytes start as
                // 0xFF, so a short last packet is padded.
                byte[] tpData = new byte[] {
                    (byte)(nextToSend + 1), 
                    0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF 
                };
                Array.Copy(data, nextToSend * 7, tpData, 1, bytesToSend);
                manager.SendPGN(new PGN((byte)7, PGN.TP_DT, this.source, this.destination, tpData));
                ctsCount--;
                nextPacket++;
            }
        }

    }
}
