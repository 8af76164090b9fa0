/*
 * Talks to a boot loader over J1939 by packing each command into PGN 0xD600 and sending it through
 * the connection. Replies come back through ProcessMessage, which parses them and hands them to
 * whichever callback field is set at that moment. Each request installs a one-shot callback under
 * lock(this), sends the command, waits on an event with a 5 s or 15 s timeout, and clears the
 * callback in finally. Because each callback kind is a single field, only one request can be
 * waited on at a time. EraseFlash, ProgramFlash and VerifyFlash also report progress through the
 * indicator.
 */
using System;
using System.Threading;

using SelleZo.J1939;
using SelleZo.MEFI.FlashLoader;

namespace SelleZo.S3000.FlashLoader
{
	[CLSCompliant(false)]
	public class BootCommander
	{
		/// <summary>
		/// Timeouts are in milliseconds; DoCommand uses the long one for SetEtatUCE, erase and
		/// checksum commands, and EraseExec uses it for the whole erase.
		/// </summary>
		private const int SHORT_TIMEOUT = 5000;
		private const int LONG_TIMEOUT  = 15000;
			
		/// <summary>
		/// Callback slots are filled by the request methods and read by ProcessMessage; null means
		/// no reply of that kind is being waited for.
		/// </summary>
		private BootIDCallback		_bootidCallback;
		private StatusCallback		_statusCallback;
		private DataReceiveCallback _dataCallback;
		private ChecksumCallback	_checksumCallback;
		private IConnection			_connection;
		private IProgressIndicator	_progress;
		

		public BootCommander(IConnection conn, IProgressIndicator indicator) 
		{  
			_connection = conn;
			_progress   = indicator;
		}
		public IConnection GetConnection()
		{
			return _connection;
		}

		private delegate void BootIDCallback(string id);
		private delegate void StatusCallback(BootStatus callbackStatus, uint mta);
		private delegate void DataReceiveCallback(byte[] data);
		private delegate void ChecksumCallback(uint checksum, bool checksumOK);

		#region J1939 commands
		private void SendBootCommand(BootCmd cmd)
		{
			// Replies are accepted on the same number 0xD600, from source 0, in ProcessMessage.
			IPGN pg = new PGN(6, 0xD600, 0x00, cmd.GetMessageData());
			_connection.SendPGN(pg);
		}


		public void SetMTA(uint mta)
		{
			DoStandardCommandWithErrorCheck(new BootCmdSetMTA(mta));
		}
			
		public void Write(byte[] data)
		{
			// The status is not checked here, and since ignoreOpOk is false, the first status
			// reply of any kind, OpOK included, ends the wait.
			DoCommand(new BootCmdWrite(data), true, false, new AutoResetEvent(false));
		}
									
		public void Jump()
		{
			DoStandardCommandWithErrorCheck(new BootCmdJump());
		}
				
		public void Reset()
		{
			DoStandardCommandWithErrorCheck(new BootCmdReset());
		}
						
		private void EraseUnlock(byte blockStart, byte blockCount)
		{
			// Up to three attempts in total: the exception is rethrown only when it happens with
			// retry at 2.
			int retry = 0;
			while (true)
			{
				try
				{
					DoStandardCommandWithErrorCheck(new BootCmdErase(BootCmdErase.BootParamEraseAction.Unlock, blockStart, blockCount));
					break;
				}
				catch (Exception ex)
				{
					if (retry == 2) throw ex;
				}
				retry++;
			}
		}

		/// <summary>
		/// Splits each section into 1024-byte records announced by ProgramStart, streams them as
		/// 6-byte packets through ProgramData without waiting, then commits each record with
		/// ProgramExec. With calibrationOnly, programming starts at section 2. Example: a 2500-byte
		/// section gives 3 records and 20 blocks of 128 bytes, sent as records of 8, 8 and 4 blocks
		/// of 1024, 1024 and 452 bytes.
		/// </summary>
		public void ProgramFlash(S3KImage image, bool calibrationOnly, bool silent)
		{
			string prgMem = RES.ACTION_PROGRAM_MEM;
			if (silent) { prgMem = RES.ACTION_PROGRAM_MEM2; }
			int startsection = 0;
			if (calibrationOnly) startsection = 2;
			_progress.SetInfoText(String.Format(prgMem, 0, 0, 0));
			_progress.SetProgress(0);

			for (int section=startsection; section < image.Sections.Count; section++)
			{
				// local variables initialization
				int lenOfSection = image.Sections[section].Length; // will decrease
				int addOfSection = image.Sections[section].Address; // will increase
				
				// 1k records
				int recordCount = (int)Math.Ceiling(lenOfSection / 1024.0);
				
				// number of 128byte-blocks in this section (counts down)
				int iterationCounter = (int)Math.Ceiling(lenOfSection / 128.0);

				int TempLenOfSection = lenOfSection; // will decrease, won't increase
				int TempIterationCounter = iterationCounter;
				
				for (int rec=0; rec < recordCount; rec++)
				{
					if ( !silent )
					{
						_progress.SetInfoText(String.Format(prgMem, addOfSection, section+1, image.Sections.Count));
					}
					
					// number of 128byte blocks in this record
					int recBlockCount = Math.Min(8, iterationCounter);
					
					// This tests the whole section, not the record. If it is all 0xFF, every
					// record is skipped, and because continue bypasses the counters below, nothing
					// is sent for the section and no progress is shown for it.
					if (Check_FF(image.Sections[section].GetData()))
						continue;
					
					// send bootcmd ProgStart  or LastProgStart
					ProgramStart((byte)recBlockCount, (uint)addOfSection);
					
					// number of bytes in this record
					int lenOfRecord  = Math.Min(1024, TempLenOfSection);
					
					// number of packets required to send 1k or less
					for (int step=0 ; step < lenOfRecord ; step += 6)
					{
						// The sequence is the packet index within the record; for 1024 bytes it
						// runs from 0 to 170, which fits in a byte.
						int stepSeq = step/6;
						int seqlen;
						// Full packets take 6 bytes. The last packet takes what is left: for a
						// 452-byte record, step 450 gives seqlen 2.
						if (step+6<lenOfRecord)
							seqlen = Math.Min(6, TempLenOfSection-step);
						else
							seqlen = Math.Min(lenOfRecord-step, 
								TempLenOfSection-step);
						byte[] seqdata = new byte[seqlen];
						// The source offset is the record start plus the packet offset within the
						// record.
						Array.Copy(image.Sections[section].Data,
							(1024*rec)+step, seqdata, 0, seqdata.Length);
						// Packets that are all 0xFF are not sent, but later packets keep their own
						// step/6 number, so the sequence can have gaps.
						if (Check_FF(seqdata))
							continue;
						ProgramData((byte)stepSeq, seqdata);
					}										
					ProgramExec();
					
					TempLenOfSection -= lenOfRecord;
					iterationCounter -= recBlockCount;
					
					// should cause next record to begin at addOfSection + 1024
					addOfSection += 1024;
					
					// The percentage comes from the bytes left in the section. For 2500 bytes,
					// after the first record 1476 remain, so 100 - 59.04 = 40.96, shown as 40.
					double prog = 100.0 - ((double)TempLenOfSection/(double)lenOfSection)*100.0;
					_progress.SetProgress((int)prog);
					// update primary progress according to section
					if (section == 0)
						_progress.SetPrimaryProgress(10 + (int)(prog * 0.1));
					else if (section == 1)
						_progress.SetPrimaryProgress(20 + (int)(prog * 0.6));
					else if (section == 2)
						_progress.SetPrimaryProgress(80 + (int)(prog * 0.1));						
				}				
			}
		}
		
		/// <summary>
		/// Returns true for an empty array.
		/// </summary>
		private bool Check_FF(byte[] array)
		{
			for (int i=0; i<array.Length; i++)
				if (array[i] != 0xFF) return false;
			return true;
		}

		private void ProgramStart(byte blockCount, uint address)
		{
			int retry = 0;
			while (true)
			{
				try
				{
					DoStandardCommandWithErrorCheck(new BootCmdPrgmStart(blockCount, address));
					break;
				}
				catch (Exception ex)
				{
					if (retry == 2) throw ex;
				}
				retry++;
			}
		}
		
		private void ProgramData(byte sequence, byte[] data)
		{
			SendBootCommand(new BootCmdPrgmData(sequence, data));			
		}
		
		private void ProgramExec()
		{
			int retry = 0;
			while (true)
			{
				try
				{
					DoStandardCommandWithErrorCheck(new BootCmdPrgmExec());
					break;	// success
				}
				catch (Exception ex)
				{
					if (retry == 2) throw ex;
				}
				retry++;
			}
		}
						
		public void FinalizeFlash()
		{
			DoStandardCommandWithErrorCheck(new BootCmdSetEtatUCE());
		}

		public BootStatus GetBootStatus()
		{
			return DoStandardCommand(new BootCmdStatusRqst());
		}
				
		/// <summary>
		/// Each erase is an unlock followed by an execute. Block 0x0F is always erased; blocks 6–7
		/// and 9–14 are erased only when calibrationOnly is false.
		/// </summary>
		public void EraseFlash(bool calibrationOnly)
		{
			_progress.SetInfoText(RES.ACTION_ERASE_CAL);
			_progress.SetProgress(0);
			EraseUnlock(0x0F, 1);
			EraseExec(0x0F, 1);
			_progress.SetProgress(100);

			if ( !calibrationOnly)
			{
				_progress.SetInfoText(RES.ACTION_ERASE_SOFT);
				_progress.SetProgress(0);
				EraseUnlock(6, 2);
				EraseExec(6, 2);
				_progress.SetProgress(25);
				EraseUnlock(9, 6);
				EraseExec(9, 6);
				_progress.SetProgress(100);
			}
		}

		/// <summary>
		/// Installs its own status callback instead of using DoCommand. It counts OpOK replies and
		/// ends the wait on the first reply with any other status. The erase passes only if that
		/// final status is OK and exactly one OpOK arrived per block.
		/// </summary>
		private void EraseExec(byte blockStart, byte blockCount)
		{
			BootStatus status = BootStatus.NA;
			byte blockOKCounter = 0;
			AutoResetEvent evt = new AutoResetEvent(false);
			
			BootCommander.StatusCallback cb = new BootCommander.StatusCallback(delegate(BootStatus bootStatus, uint mta)
				{
					lock (this)
					{
						// The lock is taken again on the thread that already holds it in
						// ProcessMessage; Monitor locks are reentrant, so this does not block.
						if (bootStatus == BootStatus.OpOK) { blockOKCounter++; } else { status = bootStatus; evt.Set(); }
					}
				});

			try
			{
				lock (this)
				{
					_statusCallback = cb;
				}
				
				SendBootCommand(new BootCmdErase(BootCmdErase.BootParamEraseAction.Execute, blockStart, blockCount));
					
				if (!evt.WaitOne(BootCommander.LONG_TIMEOUT, false))
					throw new BootTimeoutException();

				if (status != BootStatus.OK)
					throw new BootStatusException(status);

				if (blockOKCounter != blockCount)
					throw new Exception(RES.ERR_ERASE);
			}
			finally
			{
				lock (this)
				{
					_statusCallback = null;
				}
			}
		}

		#endregion
				
		/// <summary>
		/// Read data from boot 
		/// </summary>
		public byte[] Read(byte byteCount)
		{
			// The data callback and the status callback share evt. DoCommand's non-standard path
			// expects the data reply to signal first, leaving status at NA, and the OK status to
			// signal second.
			byte[] data = null;
			AutoResetEvent evt = new AutoResetEvent(false);

			DataReceiveCallback cb = new DataReceiveCallback(delegate(byte[] receivedData) { data = receivedData; evt.Set(); });

			BootStatus status;
			try
			{
				lock (this)
				{
					_dataCallback = cb;
				}

				status = DoCommand(new BootCmdRead(byteCount), false, true, evt);
				
				if (status != BootStatus.OK) 
					throw new BootStatusException(status);
			}
			finally
			{
				lock (this)
				{
					_dataCallback = null;
				}
			}
			
			return data;
		}

		
		/// <summary>
		/// A failed checksum throws. The code checksum is skipped when calibrationOnly is true.
		/// </summary>
		public void VerifyFlash(bool calibrationOnly)
		{
			_progress.SetInfoText(RES.ACTION_VERIFYFLASH);
			_progress.SetProgress(0);
			if (!calibrationOnly)
				if (!VerifyCodeChecksum()) throw new Exception(RES.ERR_CHECKSUM_CODE);
			_progress.SetProgress(50);
			if (!VerifyCalibrationChecksum()) throw new Exception(RES.ERR_CHECKSUM_CAL);
			_progress.SetProgress(100);
		}

		public void GetCodeChecksum(out bool ok, out uint sum)
		{
			// Zone 0 is requested here and zone 1 by GetCalibrationChecksum. ok is the boot
			// loader's own IsChecksumOK flag, not a comparison made here.
			ok = GetChecksum(0, out sum);
		}

		public void GetCalibrationChecksum(out bool ok, out uint sum)
		{
			ok = GetChecksum(1, out sum);
		}
		
			
		public bool VerifyCodeChecksum()
		{
			return VerifyChecksum(0);
		}

		public bool VerifyCalibrationChecksum()
		{
			return VerifyChecksum(1);
		}

		private bool VerifyChecksum(int zone)
		{
			uint checksum;
			// The returned sum is discarded; only the flag reported by the boot loader decides the
			// result.
			return GetChecksum(zone, out checksum);
		}

		private bool GetChecksum(int zone, out uint sum)
		{
			bool isok = false;
			uint sumtemp = 0;
			AutoResetEvent evt = new AutoResetEvent(false);
			ChecksumCallback cb = new ChecksumCallback(
				delegate(uint checksum, bool isok_)
				{
					isok = isok_;
					sumtemp = checksum;
					evt.Set();
				}
				);
			
			BootStatus status;
			try
			{
				lock (this)
				{
					_checksumCallback = cb;
				}
				
				// ignoreOpOk is false, so an OpOK status arriving before the checksum reply would
				// count as the first signal and make DoCommand throw.
				status = DoCommand(new BootCmdChecksum((BootCmdChecksum.BootParamChecksumZone)(byte)zone), false, false, evt);

				if (status != BootStatus.OK) 
					throw new BootStatusException(status);
			}
			finally
			{
				lock (this)
				{
					_checksumCallback = null;
				}
			}
			
			sum = sumtemp;
			return isok;
		}
		
		public string GetBootID()
		{
			string bootid = null;
			AutoResetEvent evt = new AutoResetEvent(false);
			
			BootIDCallback cb = new BootIDCallback(delegate(string id) { bootid = id; evt.Set(); });
			
			BootStatus status;
			try
			{
				lock (this)
				{
					_bootidCallback = cb;
				}
				
				status = DoCommand(new BootCmdGetID(), false, true, evt);
				
				if (status != BootStatus.OK) 
					throw new BootStatusException(status);
			}
			finally
			{
				lock (this)
				{
					_bootidCallback = null;
				}
			}
			
			return bootid;
		}

		/// <summary>
		/// isStandard: a single status reply ends the call. Otherwise, two signals are needed:
		/// first a data-type reply through the caller's callback, which must leave status at NA,
		/// and then the status. ignoreOpOk makes the status callback skip OpOK replies.
		/// </summary>
		private BootStatus DoCommand(BootCmd cmd, bool isStandard, bool ignoreOpOk, EventWaitHandle evt) 
		{
			BootStatus status = BootStatus.NA;
			BootCommander.StatusCallback cb = new BootCommander.StatusCallback(
				delegate (BootStatus bootStatus, uint mta) 
					{ 
						if (!ignoreOpOk || bootStatus != BootStatus.OpOK) 
						{
							status = bootStatus; 
							evt.Set(); 
						}
					});
			

			try
			{
				lock (this)
				{
					_statusCallback = cb;
				}
				
				// Clears any signal left from earlier, so that only a reply to this command can
				// end the wait.
				evt.Reset();

				SendBootCommand(cmd);
				
				int timeout = SHORT_TIMEOUT;
				if ( cmd is BootCmdSetEtatUCE || cmd is BootCmdErase || cmd is BootCmdChecksum) { timeout = LONG_TIMEOUT; }

				if (!evt.WaitOne(timeout, false)) 
					throw new BootTimeoutException();

				if (!isStandard) 
				{
					// If a status arrived before the data reply, this throws, even when that
					// status is OK.
					if (status != BootStatus.NA)
						throw new BootStatusException(status);

					if (!evt.WaitOne(timeout, false))
						throw new BootTimeoutException();
				}
			}
			finally
			{
				lock (this)
				{
					_statusCallback = null;
				}
			}
			
			return status;
		}
		
		private BootStatus DoStandardCommand(BootCmd cmd) 
		{
			// A fresh event for each call; OpOK replies are skipped, so the next status of any
			// other kind is the result.
			return DoCommand(cmd, true, true, new AutoResetEvent(false));
		}

		private void DoStandardCommandWithErrorCheck(BootCmd cmd)
		{
			BootStatus status = DoStandardCommand(cmd);
			if (status != BootStatus.OK) throw new BootStatusException(status);
		}
		
		
		/// <summary>
		/// Call from connection when a J1939 packet is available.
		/// Returns true if message is handled.
		/// </summary>
		public bool ProcessMessage(IPGN pgn) 
		{
			// Replies are routed by their response code. A handled code returns true even if no
			// callback is waiting, and the reply is then dropped. The Read and Checksum callbacks
			// are called without taking the lock; the Status and GetID callbacks are called inside
			// it.
			if (pgn.Source == 0 && pgn.Number == 0xD600) 
			{
				BootResponse rsp = BootResponse.ParseResponse(pgn.Data);
				switch (rsp.ResponseCode) 
				{
					case BootResponseCode.Read:
					{       
						if (_dataCallback != null) _dataCallback(((BootRespRead)rsp).Data);
						return true;
					}

					case BootResponseCode.Checksum:
					{       
						if (_checksumCallback != null) _checksumCallback(((BootRespChecksum)rsp).Checksum, ((BootRespChecksum)rsp).IsChecksumOK);
						return true;
					}

					case BootResponseCode.Status:
					{       
						lock (this)
						{
							if (_statusCallback != null) _statusCallback(((BootRespStatus)rsp).Status, ((BootRespStatus)rsp).CurrentMTA);
						}
						return true;
					}

					case BootResponseCode.GetID:
					{
						lock (this)
						{
							if (_bootidCallback != null) _bootidCallback(((BootRespGetID)rsp).BootID);
						}
						return true;
					}

					default:
						// Other response codes on this PGN are reported as not handled.
						return false;

				}
			}
			else 
			{
				return false;
			}
		}
	}
}
