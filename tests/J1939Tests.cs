/*
 * Tests the J1939 Connection, its transport protocol and the parameter database against a node
 * that the test plays on its own Canlib handle of channel 0. Each bus test opens a Connection
 * through Open at its own source address (0x80 to 0x84). The node checks what the connection sends
 * with Wait, matching ids built by Id, and replies with Send. The collection attribute makes xUnit
 * run these tests one at a time, because they share the channel and the static
 * Global.SamplePeriod.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Xml.Schema;
using canlibCLSNET;
using SelleZo.CAN;
using SelleZo.J1939;
using SelleZo.J1939.Data;
using Xunit;
using static PIDMonitor.Tests.Members;

namespace PIDMonitor.Tests
{
    /// <summary>
    /// SelleZo.J1939 on virtual CAN channel 0; the test plays the other node through canlibCLSNET.
    /// </summary>
    [Collection("Virtual CAN bus")]
    public class J1939Tests
    {
        /// <summary>The other node: a handle of its own on the same virtual channel.</summary>
        sealed class Node : IDisposable
        {
            readonly int h;

            public Node()
            {
                Canlib.canInitializeLibrary();
                // Each Node opens its own handle on channel 0. Only a non-negative handle passes
                // the assert that follows.
                h = Canlib.canOpenChannel(0, 0);
                Assert.True(h >= 0);
                Canlib.canBusOn(h);
            }

            public void Send(int id, params byte[] data)
            {
                // A failed write fails the test at the call, instead of showing up later as a
                // timeout. canMSG_EXT sends the id as a 29-bit extended id.
                Assert.Equal(Canlib.canStatus.canOK, Canlib.canWrite(h, id, data, data.Length, Canlib.canMSG_EXT));
            }

            /// <summary>Data of the next frame with this id, or null after the timeout.</summary>
            public byte[] Wait(int id, int timeout = 3000)
            {
                // One buffer is reused for every read. Take(dlc).ToArray copies out only the dlc
                // bytes of the matching frame, so later reads don't change the returned array.
                byte[] buf = new byte[8];
                Stopwatch sw = Stopwatch.StartNew();
                // Frames with any other id are read and dropped. A later Wait for a frame that
                // went by during an earlier Wait for another id therefore times out.
                while (sw.ElapsedMilliseconds < timeout)
                {
                    int rid, dlc, flag;
                    long time;
                    if (Canlib.canRead(h, out rid, buf, out dlc, out flag, out time) != Canlib.canStatus.canOK)
                        Thread.Sleep(1);
                    else if (rid == id)
                        return buf.Take(dlc).ToArray();
                }
                return null;
            }

            public void Dispose()
            {
                Canlib.canBusOff(h);
                Canlib.canClose(h);
            }
        }

        static int Id(int prio, int pf, int ps, int sa)
        {
            // Worked example: Id(6, 0xEE, 0xFF, 0x80) = 0x18000000 | 0xEE0000 | 0xFF00 | 0x80 =
            // 0x18EEFF80. pf and ps go in unchanged. So for PF 0xFE, ps 0xEE is the low byte of
            // PGN 0xFEEE, while below PF 240 ps is the destination.
            return (prio << 26) | (pf << 16) | (ps << 8) | sa;
        }

        /// <summary>
        /// The address claim's data: ModuleName 0x0102030405060708, as set by Open, sent low byte
        /// first.
        /// </summary>
        static readonly byte[] Name = { 8, 7, 6, 5, 4, 3, 2, 1 };

        /// <summary>
        /// The method is generic so that a caller keeps its subclass, such as DataConnection, from
        /// the return value. Connect is called here, so the connection must not be open already.
        /// </summary>
        static T Open<T>(T conn, byte address) where T : Connection
        {
            CANChannelManager channel = new CANChannelManager();
            channel.Device = "Kvaser";
            channel.Channel = "0";
            conn.Channel = channel;
            conn.Address = address;
            conn.ModuleName = 0x0102030405060708;
            conn.Connect();
            return conn;
        }

        // SPN 110 FMI 3 OC 1, SPN 94 FMI 4 OC 2, SPN 520192 FMI 31 OC 127, after two lamp bytes
        static readonly byte[] DM1 = { 0x04, 0xFF, 0x6E, 0x00, 0x03, 0x01, 0x5E, 0x00, 0x04, 0x02, 0x00, 0xF0, 0xFF, 0xFF };

        /// <summary>
        /// string.Format fills {0} with ET1's group number. The XML uses single quotes and has no
        /// other braces, so Format sees only that placeholder. The DM1 codes start at bit 16, after
        /// the two lamp bytes, at 32 bits each.
        /// </summary>
        const string Db =
            "<J1939ParameterDB xmlns='urn:schemas-sellezo-com:J1939-parameter-database'>" +
            "<Group Name='ET1' Number='{0}'>" +
            "<Pid><Name>Coolant</Name><StartBit>0</StartBit><BitLength>8</BitLength><Offset>-40</Offset><Unit>C</Unit></Pid>" +
            "<Pid><Name>OilTemp</Name><StartBit>16</StartBit><BitLength>16</BitLength><Gain>0.03125</Gain><Offset>-273</Offset></Pid>" +
            "<Pid><Name>Fan</Name><StartBit>38</StartBit><BitLength>2</BitLength></Pid></Group>" +
            "<Group Name='DM1' Number='65226'><Pid IsArray='true' DataType='SelleZo.J1939.TroubleCode, SelleZo.J1939'>" +
            "<Name>Codes</Name><StartBit>16</StartBit><BitLength>32</BitLength></Pid></Group>" +
            "<Module Name='Engine' Address='0'><GroupRef Name='ET1' RequestRate='100'/><GroupRef Name='DM1'/></Module>" +
            "</J1939ParameterDB>";

        /// <summary>
        /// Traced through Db: Coolant 0x5A = 90, minus 40, gives 50. OilTemp is bytes 2-3 low
        /// first, 0x2400 = 9216; times 0.03125 that is 288, minus 273 gives 15. Fan is bits 38-39,
        /// the top two bits of 0x80, giving 2.
        /// </summary>
        static readonly byte[] ET1 = { 0x5A, 0xFF, 0x00, 0x24, 0x80, 0xFF, 0xFF, 0xFF };

        [Fact]
        public void Connect_ClaimsAddress_AndGivesItUpToALowerName()
        {
            using (Node node = new Node())
            using (Connection conn = new Connection())
            {
                bool connected = false;
                AddressClaimEventArgs lost = null;
                conn.Connected += delegate { connected = true; };
                conn.ModuleAddressLost += (s, e) => lost = e;

                // Opening at 0x80 raises Connected and sends the claim that the node checks next.
                Open(conn, 0x80);
                Assert.True(connected && conn.AddressClaimed);
                Assert.Equal(Name, node.Wait(Id(6, 0xEE, 0xFF, 0x80)));

                // a NAME of 1 claims 0x80: the connection loses and claims again from the null address
                node.Send(Id(6, 0xEE, 0xFF, 0x80), 1, 0, 0, 0, 0, 0, 0, 0);
                Assert.Equal(Name, node.Wait(Id(6, 0xEE, 0xFF, 0xFE)));
                // The event carries the address lost and the NAME that took it, 1, read from the
                // claim's 8 data bytes.
                Assert.Equal(0x80, lost.Address);
                Assert.Equal(1L, lost.ModuleName);
                Assert.False(conn.AddressClaimed);
                // 254 is the null address that the connection now claims from.
                Assert.Equal(254, conn.Address);

                conn.Disconnect();
                Assert.False(conn.IsConnected);
            }
        }

        [Fact]
        public void RequestPGNFrom_ReachesTheNode_AndGetPGNReturnsItsAnswer()
        {
            using (Node node = new Node())
            using (Connection conn = Open(new Connection(), 0x81))
            {
                // A request (PF 0xEA) to address 0 carries the asked PGN low byte first, so 0xFEEE
                // goes out as EE FE 00.
                conn.RequestPGNFrom(0xFEEE, 0x00);
                Assert.Equal(new byte[] { 0xEE, 0xFE, 0x00 }, node.Wait(Id(6, 0xEA, 0x00, 0x81)));

                // from one node, then from all (255) with node 0x00 answering
                foreach (byte from in new byte[] { 0x00, 0xFF })
                {
                    // The answering thread starts before GetPGN, so the node is reading while the
                    // request goes out and can reply within GetPGN's 3000 ms. Join keeps two
                    // readers off the node's handle when the next round starts. For a request to
                    // 255, the request id has ps 0xFF, but the reply still comes from 0x00.
                    Thread answer = new Thread(() =>
                    {
                        if (node.Wait(Id(6, 0xEA, from, 0x81)) != null)
                            node.Send(Id(6, 0xFE, 0xEE, 0x00), ET1);
                    });
                    answer.Start();
                    IPGN pgn = conn.GetPGN(0xFEEE, from, 3000);
                    answer.Join();
                    Assert.NotNull(pgn);
                    Assert.Equal(0xFEEE, pgn.Number);
                    Assert.Equal(0x00, pgn.Source);
                    Assert.Equal(ET1, pgn.Data);
                }
            }
        }

        [Fact]
        public void TransportProtocol_BAMIsDeliveredOnce_AndRTSCTSCompletes()
        {
            using (Node node = new Node())
            using (Connection conn = Open(new Connection(), 0x82))
            {
                List<IPGN> got = new List<IPGN>();
                // The handler and the check both lock got, because the event may come on another
                // thread.
                conn.ReceivedPGN += (s, e) => { lock (got) got.Add(e.PGN); };

                // DM1 of 14 bytes by BAM: announce, then two packets
                node.Send(Id(7, 0xEC, 0xFF, 0x00), 32, 14, 0, 2, 0xFF, 0xCA, 0xFE, 0x00);
                // The BAM announce (control 32) gave 14 bytes in 2 packets of PGN 0xFECA (CA FE
                // 00). Packet 1 holds DM1 bytes 0-6 and packet 2 bytes 7-13, each after its
                // sequence number.
                node.Send(Id(7, 0xEB, 0xFF, 0x00), new byte[] { 1 }.Concat(DM1.Take(7)).ToArray());
                node.Send(Id(7, 0xEB, 0xFF, 0x00), new byte[] { 2 }.Concat(DM1.Skip(7)).ToArray());
                // The 800 ms wait gives the connection time to assemble the message and to raise a
                // second event, which Single then rules out.
                Thread.Sleep(800);
                lock (got)
                {
                    Assert.Single(got);
                    Assert.Equal(0xFECA, got[0].Number);
                    Assert.Equal(0x00, got[0].Source);
                    Assert.Equal(DM1, got[0].Data);
                }

                // 20 bytes to node 0x00: RTS, CTS for 3 from 1, three packets, End of Message Ack
                byte[] data = Enumerable.Range(1, 20).Select(i => (byte)i).ToArray();
                // 20 bytes need (20 + 6) / 7 = 3 packets. The RTS therefore reads 16, size 20 low
                // first, 3 packets, 0xFF for no per-CTS limit, then PGN 0xEF00 low first.
                conn.SendPGN(new PGN(6, 0xEF00, 0x00, data));
                Assert.Equal(new byte[] { 16, 20, 0, 3, 0xFF, 0x00, 0xEF, 0x00 }, node.Wait(Id(7, 0xEC, 0x00, 0x82)));
                // The node sends a CTS (17) to 0x82 for 3 packets starting at packet 1.
                node.Send(Id(7, 0xEC, 0x82, 0x00), 17, 3, 1, 0xFF, 0xFF, 0x00, 0xEF, 0x00);
                List<byte> sent = new List<byte>();
                for (int i = 1; i <= 3; i++)
                {
                    // Each data packet opens with its sequence number. The third packet holds
                    // values 15 to 20 and one pad byte, hence Take(20).
                    byte[] dt = node.Wait(Id(7, 0xEB, 0x00, 0x82));
                    Assert.Equal(i, dt[0]);
                    sent.AddRange(dt.Skip(1));
                }
                Assert.Equal(data, sent.Take(20));
                // The End of Message Ack (19) repeats size 20 and 3 packets, closing the session.
                node.Send(Id(7, 0xEC, 0x82, 0x00), 19, 20, 0, 3, 0xFF, 0x00, 0xEF, 0x00);

                // the session has ended: the next message opens with an RTS, not an abort of the old one
                conn.SendPGN(new PGN(6, 0xEF00, 0x00, data));
                // Only the control byte is checked: 16 is an RTS, and 255 would be an abort.
                Assert.Equal(16, node.Wait(Id(7, 0xEC, 0x00, 0x82))[0]);
            }
        }

        [Fact]
        public void TransportProtocol_KeepsToThePeersRTSAndCTS()
        {
            using (Node node = new Node())
            using (Connection conn = Open(new Connection(), 0x84))
            {
                // an RTS of 3 packets at most 1 per CTS gets a CTS for 1 packet from packet 1
                node.Send(Id(7, 0xEC, 0x84, 0x00), 16, 20, 0, 3, 1, 0x00, 0xEF, 0x00);
                // The CTS keeps to the RTS limit of one packet per CTS: 1 packet, starting at
                // packet 1.
                Assert.Equal(new byte[] { 17, 1, 1, 0xFF, 0xFF, 0x00, 0xEF, 0x00 }, node.Wait(Id(7, 0xEC, 0x00, 0x84)));
                // Control byte 255 aborts that incoming session, so it doesn't overlap the send
                // that follows.
                node.Send(Id(7, 0xEC, 0x84, 0x00), 255, 1, 0xFF, 0xFF, 0xFF, 0x00, 0xEF, 0x00);

                // a CTS naming packet 0 gets the first packet, not a session that never sends or ends
                conn.SendPGN(new PGN(6, 0xEF00, 0x00, new byte[20]));
                Assert.Equal(16, node.Wait(Id(7, 0xEC, 0x00, 0x84))[0]);
                node.Send(Id(7, 0xEC, 0x84, 0x00), 17, 3, 0, 0xFF, 0xFF, 0x00, 0xEF, 0x00);
                // Byte 0 of the first data packet is its sequence number, 1.
                Assert.Equal(1, node.Wait(Id(7, 0xEB, 0x00, 0x84))[0]);
            }
        }

        [Fact]
        public void ParameterDB_LoadsAndParses_AndRefusesASchemaBreach()
        {
            ParameterDB db = new ParameterDB();
            // 65262 is 0xFEEE, the PGN that the ET1 frames use in this class.
            db.LoadXml(string.Format(Db, 65262));
            Assert.Equal("Engine", db.Modules.Single().Name);
            Assert.Equal(100, db.Modules[0].GroupRefs[0].RequestRate);

            PidValue[] et1 = db.FindGroup("ET1").Parse(ET1);
            Assert.Equal(new decimal[] { 50, 15, 2 }, et1.Select(v => (decimal)v.Value));

            // The group is found by number (65226 = 0xFECA), and Parse's first value holds the
            // TroubleCode array.
            TroubleCode[] codes = (TroubleCode[])db.TryFindGroup(65226).Parse(DM1)[0].Value;
            Assert.Equal(new[] { "110-3", "94-4", "520192-31" }, codes.Select(c => c.ToString()));
            Assert.Equal(new[] { 1, 2, 127 }, codes.Select(c => c.OccurrenceCount));

            // a group reference made with a rate keeps it through a save
            db.Modules[0].GroupRefs[1] = new GroupRef("DM1", 1000);
            // The save round trip is GetXml then LoadXml. A rate dropped in saving would read back
            // as something other than 1000.
            db.LoadXml(db.GetXml());
            Assert.Equal(1000, db.Modules[0].GroupRefs[1].RequestRate);

            // a hex group number, which the reader itself would take, breaks the schema's xs:int
            Exception e = Assert.ThrowsAny<Exception>(() => db.LoadXml(string.Format(Db, "0xFEEE")));
            // LoadXml raises its own exception around the schema error, so the test checks the
            // inner exception.
            Assert.IsAssignableFrom<XmlSchemaException>(e.InnerException);
        }

        [Fact]
        public void ConnectedDataObject_ShowsThePidValueOfThePolledGroup()
        {
            using (Node node = new Node())
            using (DataConnection conn = new DataConnection())
            {
                conn.Database.LoadXml(string.Format(Db, 65262));
                // The builder takes the same database. The data object is made before Open, so it
                // is tied to conn before polling starts.
                J1939NetworkDataObjectBuilder builder = new J1939NetworkDataObjectBuilder(conn.Database);
                object data = builder.CreateConnectedDataObject(conn);
                Open(conn, 0x83);

                // the connection polls ET1 (RequestRate 100) from the engine; the node answers
                Assert.NotNull(node.Wait(Id(6, 0xEA, 0x00, 0x83)));
                node.Send(Id(6, 0xFE, 0xEE, 0x00), ET1);

                object group = Get(Get(data, "Engine"), "ET1");
                Stopwatch sw = Stopwatch.StartNew();
                // Values arrive asynchronously. The loop waits up to 3 s for Coolant, read through
                // Get and unboxed as a double, to reach 50.
                while ((double)Get(group, "Coolant") != 50 && sw.ElapsedMilliseconds < 3000)
                    Thread.Sleep(10);
                Assert.Equal(50.0, Get(group, "Coolant"));
                Assert.Equal(15.0, Get(group, "OilTemp"));

                // connected again at a sample period of 250 ms, ET1 (100 ms) is asked on every tick
                int samplePeriod = Global.SamplePeriod;
                Global.SamplePeriod = 250;
                try
                {
                    // The test relies on reconnecting to bring the 250 ms period into force.
                    conn.Disconnect();
                    conn.Connect();
                    // A Node opened after the reconnect sees only frames from then on. The first
                    // Wait lines up with a tick, so the next two requests take two periods: 2 ×
                    // 250 = 500 ms, inside 400 to 800. At ET1's own 100 ms rate they would come in
                    // about 200 ms.
                    using (Node listener = new Node())
                    {
                        listener.Wait(Id(6, 0xEA, 0x00, 0x83));
                        sw.Restart();
                        listener.Wait(Id(6, 0xEA, 0x00, 0x83));
                        listener.Wait(Id(6, 0xEA, 0x00, 0x83));
                        Assert.InRange(sw.ElapsedMilliseconds, 400, 800);
                    }
                }
                finally
                {
                    Global.SamplePeriod = samplePeriod;
                }
            }
        }
    }
}
