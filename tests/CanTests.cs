/*
 * Tests SelleZo.CAN's CANChannelManager against a raw Canlib handle on virtual channel 0. The
 * first test checks that frames pass both ways with their id, length, flags and data, and that
 * neither side hears its own frame back. The second checks that Connect throws and stays
 * disconnected for an unknown device or an unknown channel number.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using canlibCLSNET;
using SelleZo.CAN;
using Xunit;

namespace PIDMonitor.Tests
{
	public class CanTests
	{
		static CANChannelManager Manager(string device, string channel)
		{
			CANChannelManager m = new CANChannelManager();
			m.Device = device;
			m.Channel = channel;
			return m;
		}

		/// <summary>Reads frames on a Canlib handle until one with the id comes (its id), or none comes in time (-1).</summary>
		static int ReadUntil(int handle, int wanted, int ms, byte[] data, out int dlc, out int flags)
		{
			int id;
			long time;
			DateTime until = DateTime.Now.AddMilliseconds(ms);
			while (true)
			{
				Canlib.canStatus stat = Canlib.canRead(handle, out id, data, out dlc, out flags, out time);
				if (stat == Canlib.canStatus.canOK && id == wanted)
					return id;
				if (stat != Canlib.canStatus.canOK)
				{
					// Any error other than an empty queue ends the wait at once. The deadline is
					// checked only while the queue is empty.
					if (stat != Canlib.canStatus.canERR_NOMSG || DateTime.Now > until)
						return -1;
					Thread.Sleep(10);
				}
			}
		}

		[Fact]
		public void KvaserChannelCarriesFramesBothWaysButNotBackToTheSender()
		{
			CANChannelManager manager = Manager("Kvaser", "0");
			List<IMessage> received = new List<IMessage>();
			ManualResetEvent got = new ManualResetEvent(false);
			manager.ReceivedFrame += delegate(object src, CANEventArgs e) {
				lock (received) received.Add(e.EventMessage);
				if (e.EventMessage.Id == 0x18FEF100) got.Set();
			};
			IChannel channel = manager;
			channel.Connect();

			Canlib.canInitializeLibrary();
			// The node is a second handle on the same channel, so it hears the manager's frames
			// and the manager hears its frames.
			int node = Canlib.canOpenChannel(0, 0);
			Assert.True(node >= 0);
			try
			{
				// The bus must be on before the manager sends, because the stub drops frames that
				// reach a handle whose bus is off.
				Assert.Equal(Canlib.canStatus.canOK, Canlib.canBusOn(node));
				Assert.True(channel.IsConnected);

				// other tests may share virtual channel 0: look only at the frames of this test
				channel.Send(new Message(MessageFlags.None, 0x123, new byte[] { 1, 2, 3 }));
				byte[] data = new byte[8];
				int dlc, flags;
				Assert.Equal(0x123, ReadUntil(node, 0x123, 3000, data, out dlc, out flags));
				Assert.Equal(3, dlc);
				// The manager sent with MessageFlags.None, so the frame must arrive as a standard
				// frame, without the extended bit.
				Assert.Equal(0, flags & Canlib.canMSG_EXT);
				Assert.Equal(new byte[] { 1, 2, 3 }, new ArraySegment<byte>(data, 0, dlc));

				Assert.Equal(Canlib.canStatus.canOK, Canlib.canWrite(node, 0x18FEF100, new byte[] { 9, 8, 7, 6, 5, 4, 3, 2 }, 8, Canlib.canMSG_EXT));
				Assert.True(got.WaitOne(3000));
				// This pause gives a wrongly echoed 0x123 time to reach the manager before the
				// check that no such frame was received.
				Thread.Sleep(200);
				lock (received)
				{
					IMessage m = received.Find(x => x.Id == 0x18FEF100);
					Assert.NotNull(m);
					Assert.Equal(MessageFlags.Extended, m.Flags);
					Assert.Equal(new byte[] { 9, 8, 7, 6, 5, 4, 3, 2 }, m.Data);
					// the manager's own frame never comes back to it
					Assert.DoesNotContain(received, x => x.Id == 0x123);
				}
				// nor the node's to the node
				Assert.Equal(-1, ReadUntil(node, 0x18FEF100, 300, data, out dlc, out flags));
			}
			finally
			{
				channel.Disconnect();
				Canlib.canClose(node);
			}
			Assert.False(channel.IsConnected);
		}

		/// <summary>
		/// Channel "7" is out of range, since the stub offers only channels 0 and 1.
		/// </summary>
		[Theory]
		[InlineData("NoSuchDevice", "0")]
		[InlineData("Kvaser", "7")]
		public void ConnectFailsOnAnUnknownDeviceOrChannel(string device, string channel)
		{
			IChannel manager = Manager(device, channel);
			Exception ex = Assert.ThrowsAny<Exception>(() => manager.Connect());
			Assert.Contains("has not been configured", ex.Message);
			Assert.False(manager.IsConnected);
		}
	}
}
