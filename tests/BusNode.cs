using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using canlibCLSNET;
using Xunit;

namespace PIDMonitor.Tests
{
	/// <summary>
	/// Another node on a virtual CAN channel, through the canlibCLSNET stand-in: a test plays a
	/// controller with it. Frames are read on a thread of its own; each one is kept (Wait finds it)
	/// and handed to Answer, where a played controller replies to what it is sent.
	/// </summary>
	public sealed class BusNode : IDisposable
	{
		public struct Frame
		{
			public int Id;
			public byte[] Data;
			public int Pgn { get { int pf = (Id >> 16) & 0xFF; return pf < 240 ? (Id >> 8) & 0x3FF00 : (Id >> 8) & 0x3FFFF; } }
			public byte Source { get { return (byte)Id; } }
			public byte Destination { get { return (byte)(Id >> 8); } }
		}

		readonly int h;
		readonly Thread reader;
		readonly List<Frame> frames = new List<Frame>();
		volatile bool stop;

		/// <summary>Replies of the played controller, called on the reading thread.</summary>
		public Action<BusNode, Frame> Answer;

		public BusNode(int channel = 0)
		{
			Canlib.canInitializeLibrary();
			h = Canlib.canOpenChannel(channel, 0);
			Assert.True(h >= 0);
			Canlib.canBusOn(h);
			reader = new Thread(Read) { IsBackground = true };
			reader.Start();
		}

		public static int Id(int prio, int pgn, int dest, int src)
		{
			int pf = (pgn >> 8) & 0xFF;
			return (prio << 26) | ((pf < 240 ? pgn & 0x3FF00 | dest : pgn) << 8) | src;
		}

		public void Send(int id, params byte[] data)
		{
			Assert.Equal(Canlib.canStatus.canOK, Canlib.canWrite(h, id, data, data.Length, Canlib.canMSG_EXT));
		}

		/// <summary>Sends a PGN from src to dest; longer than 8 bytes it goes by BAM (to 255).</summary>
		public void SendPGN(int pgn, byte src, byte[] data, byte dest = 255, int prio = 6)
		{
			if (data.Length <= 8)
			{
				Send(Id(prio, pgn, dest, src), data);
				return;
			}
			int packets = (data.Length + 6) / 7;
			Send(Id(7, 0xEC00, 255, src), 32, (byte)data.Length, (byte)(data.Length >> 8), (byte)packets, 0xFF,
				(byte)pgn, (byte)(pgn >> 8), (byte)(pgn >> 16));
			for (int i = 0; i < packets; i++)
			{
				Thread.Sleep(10);
				Send(Id(7, 0xEB00, 255, src), new[] { (byte)(i + 1) }.Concat(data.Skip(7 * i).Concat(Enumerable.Repeat((byte)0xFF, 7)).Take(7)).ToArray());
			}
		}

		/// <summary>The first frame kept that matches, waiting up to the timeout; null if none came.</summary>
		public Frame? Wait(Func<Frame, bool> match, int timeout = 5000)
		{
			Stopwatch sw = Stopwatch.StartNew();
			do
			{
				lock (frames)
				{
					int i = frames.FindIndex(f => match(f));
					if (i >= 0)
						return frames[i];
				}
				Thread.Sleep(5);
			} while (sw.ElapsedMilliseconds < timeout);
			return null;
		}

		/// <summary>The frames kept so far that match.</summary>
		public Frame[] Received(Func<Frame, bool> match)
		{
			lock (frames)
				return frames.Where(match).ToArray();
		}

		public void Clear()
		{
			lock (frames)
				frames.Clear();
		}

		void Read()
		{
			byte[] buf = new byte[8];
			while (!stop)
			{
				int id, dlc, flag;
				long time;
				if (Canlib.canRead(h, out id, buf, out dlc, out flag, out time) != Canlib.canStatus.canOK)
				{
					Thread.Sleep(1);
					continue;
				}
				Frame f = new Frame { Id = id, Data = buf.Take(dlc).ToArray() };
				lock (frames)
					frames.Add(f);
				Action<BusNode, Frame> answer = Answer;
				if (answer != null)
					answer(this, f);
			}
		}

		public void Dispose()
		{
			stop = true;
			reader.Join(1000);
			Canlib.canBusOff(h);
			Canlib.canClose(h);
		}
	}
}
