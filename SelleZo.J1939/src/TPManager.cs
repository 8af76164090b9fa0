/*
 * Routes J1939 transport traffic between the network and per-pair connections. Incoming TP.CM
 * messages go to a receiving or sending connection found by source and destination. Incoming TP.DT
 * messages go only to receiving ones, whose finished messages are raised again as ReceivedPGN.
 * Outgoing PGNs of eight bytes or fewer go straight to the PGNRequestTramsit event, while longer
 * ones get a TPConnectionOut. Only one outgoing connection per pair is active; others wait in
 * outConnQueue until RemoveConnection frees the pair and ContinueNext starts them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Collections;

namespace SelleZo.J1939
{
    class TPManager
    {
        public event ReceiveEventHandler ReceivedPGN;

        public delegate void TransmitPGN(IPGN pgn);
        public event TransmitPGN PGNRequestTramsit;

        private ArrayList outConnections;
        private ArrayList outConnQueue;
        private ArrayList inConnections;

        public TPManager()
        {
            this.outConnections = new ArrayList();
            this.outConnQueue = new ArrayList();
            this.inConnections = new ArrayList();      
        }

        public void HandleConnectionManagement(TPControlMessage msg)
        {
            lock (this)
            {
                TPConnection conn = null;
                // A new RTS or BAM replaces any receive already open for that pair. Start leaves
                // the new connection waiting, and the message itself is handed over below.
                if (msg is TPCMRequestToSend || msg is TPCMBroadcastAnnounce)
                {
                    TPConnectionIn inConn = FindInConnection(msg.PGN.Source, msg.PGN.Destination);
                    if (inConn != null)
                    {
                        inConn.Close();
                    }
                    inConn = new TPConnectionIn(this);
                    inConn.ReceivedPGN += new EventHandler<ReceiveEventArgs>(OnConnectionReceivedPGN);
                    inConnections.Add(inConn);
                    conn = inConn;
                    conn.Start();
                }
                if (conn == null)
                {
                    // FindOutConnection takes destination first, so a reply sent to us matches the
                    // outgoing connection aimed at its sender.
                    conn = FindInConnection(msg.PGN.Source, msg.PGN.Destination);
                    if (conn == null)
                    {
                        conn = FindOutConnection(msg.PGN.Source, msg.PGN.Destination);
                    }
                }
                if (conn != null)
                {
                    // Exceptions from a connection are swallowed so that one bad message cannot
                    // break the routing.
                    try
                    {
                        conn.HandleConnectionManagement(msg);
                    }
                    catch 
                    {
                    }
                }
                else
                { // Received control message for no applicable connection - just drop it
                }
            }
        }

        public void HandleDataTransfer(TPDataMessage msg)
        {
            lock (this)
            {
                TPConnectionIn conn = FindInConnection(msg.PGN.Source, msg.PGN.Destination);
                if (conn != null)
                {
                    conn.HandleDataTransfer(msg);
                }
                else
                { // drop - invalid 
                }
            }
        }

        public void SendPGN(TPControlMessage cm)
        {
            cm.FillReservedBytes();
            SendPGN(cm.PGN);
        }

        public void SendPGN(IPGN pgn)
        {
            // Eight bytes fit one frame. Sending one without a PGNRequestTramsit subscriber
            // throws.
            if (pgn.Data.Length <= 8)
            {
                if (PGNRequestTramsit != null)
                {
                    PGNRequestTramsit(pgn);
                } 
                else
                {
                    throw new InvalidOperationException("PGNRequestTramsit is null.");
                }
            } 
            else
            {
                lock (this)
                {
                    TPConnectionOut conn = new TPConnectionOut(this, pgn);
                    // Any transfer already active for this pair makes the new one wait in the
                    // queue without starting.
                    if (FindOutConnection(conn.Destination, conn.Source) != null)
                    {
                        outConnQueue.Add(conn);
                    }
                    else
                    {
                        outConnections.Add(conn);
                        conn.Start();
                    }
                }
            }
        }

        private void OnConnectionReceivedPGN(object src, ReceiveEventArgs e)
        {
            if (ReceivedPGN != null)
            {
                ReceivedPGN(this, e);
            }
        }

        private TPConnectionIn FindInConnection(byte src, byte dst)
        {
            lock (this)
            {
                foreach (TPConnectionIn conn in inConnections)
                {
                    if (conn.Source == src && conn.Destination == dst)
                    {
                        return conn;
                    }
                }
            }
            return null;
        }

        private TPConnectionOut FindOutConnection(byte dst, byte src)
        {
            lock (this)
            {
                foreach (TPConnectionOut conn in outConnections)
                {
                    if (conn.Source == src && conn.Destination == dst)
                    {
                        return conn;
                    }
                }
            }
            return null;
        }

        internal void RemoveConnection(TPConnection conn)
        { 
            Debug.Assert(conn != null);
            lock (this)
            {
                // Freeing an active outgoing slot is the only case that can start queued
                // connections; removing a queued or receiving one does not.
                if (inConnections.Contains(conn))
                {
                    inConnections.Remove(conn);
                }
                else if (outConnections.Contains(conn))
                {
                    outConnections.Remove(conn);
                    ContinueNext();
                }
                else if (outConnQueue.Contains(conn))
                { // this connect failed to establish, so no connections were in progress
                    // and there are no connections in progress
                    outConnQueue.Remove(conn);
                } 

            }
        }

        private void ContinueNext()
        {
            lock (this)
            {
                // Starts each queued connection whose pair is now free. A later entry for a pair
                // just started finds it busy and stays queued.
                for (int i = 0; i < outConnQueue.Count; i++)
                {
                    TPConnectionOut conn = (TPConnectionOut)outConnQueue[i];
                    if (FindOutConnection(conn.Destination, conn.Source) == null)
                    {
                        outConnQueue.Remove(conn);
                        outConnections.Add(conn);
                        conn.Start();
                    }
                }
            }
        }
    }
}
