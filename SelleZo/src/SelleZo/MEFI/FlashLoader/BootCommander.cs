using System;
using SelleZo.CAN;
using SelleZo.J1939;
using SelleZo.Utils;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;

namespace SelleZo.MEFI.FlashLoader {
	[CLSCompliant(false)]
	public class BootCommander {
		private const int SHORT_TIMEOUT = 5000;
		private const int LONG_TIMEOUT  = 15000;

		private StatusCallback _statusCallback = null;
			delegate void StatusCallback(BootStatus callbackStatus, uint mta);
		private BootIDCallback _bootidCallback = null;
			delegate void BootIDCallback(string id);
		private DataReceiveCallback _dataCallback = null;
			delegate void DataReceiveCallback(byte[] data);
		private ChecksumCallback _checksumCallback = null;
			delegate void ChecksumCallback(uint checksum, bool checksumOK);

		// object that handles all communication with the ECM
		private IConnection _connection;

        // the object that we make progress changes on
        private IProgressIndicator _progress;
		
        public BootCommander(IConnection conn, IProgressIndicator indicator) {
            _connection = conn;
            _progress = indicator;
        }

        public IConnection GetConnection() {
            return _connection;
        }

        #region commands

		private void SendBootCommand(BootCmd cmd) {
			// Every boot command goes out as PGN 54784 with priority 6 and destination 0, the same
			// PGN ProcessMessage listens on.
			IPGN pgn = new PGN(6, 54784, 0, cmd.GetMessageData());
			_connection.SendPGN(pgn);
		}
	
		/// <summary>
		/// Sets the current address for all future memory opertions.
		/// </summary>
		/// <exception cref="BootStatus">When a BootStatus is not OK.</exception>
		/// <exception cref="TimeoutException">When the bootloader doesn't respond with a status.</exception>
		public void SetMTA(uint mta) {
			DoStandardCommandWithErrorCheck(new BootCmdSetMTA(mta));
		}

		/// <exception cref="TimeoutException">When the bootloader doesn't respond with a status.</exception>
		public void Write(byte[] data) {
			// Write passes isStandard true, so it returns once any status arrives and that status
			// is not checked here.
			DoCommand(new BootCmdWrite(data), true, false, new AutoResetEvent(false));
		}

		/// <summary>
		/// Jumps the bootloader to the Flash area.
		/// </summary>
		/// <exception cref="BootStatus">When a BootStatus is not OK.</exception>
		/// <exception cref="TimeoutException">When the bootloader doesn't respond with a status.</exception>
		public void Jump() {
			DoStandardCommandWithErrorCheck(new BootCmdJump());
		}

		/// <summary>
		/// Resets the ECU.
		/// </summary>
		/// <exception cref="BootStatus">When a BootStatus is not OK.</exception>
		/// <exception cref="TimeoutException">When the bootloader doesn't respond with a status.</exception>
		public void Reset() {
			DoStandardCommandWithErrorCheck(new BootCmdReset());
		}

		/// <summary>
		/// Starts the ECU erase process.
		/// </summary>
		/// <exception cref="TimeoutException">When the bootloader doesn't respond with a status.</exception>
		/// <exception cref="BootStatusException">When a BootStatus is not OK.</exception>
		private void EraseUnlock(byte blockStart, byte blockCount) {
			int retries = 0;

			// Up to 3 attempts; the first two failures are swallowed by continue, which goes to
			// the ++retries test, and the third is rethrown.
			do {
				try {
					DoStandardCommandWithErrorCheck(new BootCmdErase(BootCmdErase.BootParamEraseAction.Unlock, blockStart, blockCount));
				} catch (Exception e) {
					if (retries == 2) {
						throw e;
					}
					continue;
				}

				// no exceptions, return
				return;
			} while (++retries < 3);
		}
	
		//
		//  Programmaing memory
		//
		public void ProgramFlash(MeFIImage image, string pw) {
			string ACTION_PROGRAM_MEM = RES.ACTION_PROGRAM_MEM;

			// OutNumber and InNumber start different so no Ack loop sees a match before a reply
			// updates InNumber.
			Global.OutNumber=100;		/*	initialise this part-time job	*/
			Global.InNumber  = 99;		/*	JUST to make sure 	        */
      int OutNumber = Global.OutNumber;
			
			uint start = HEXCharsToInt(image.FileStart, 0, 4);
			uint end = HEXCharsToInt(image.FileEnd, 0, 4);
			byte[] block = new byte[6];
			long i=0, j=0, mem=0;

			//							
			//	Connecting to be able to use e-boot byte functions
			//
			OutNumber += Connect(OutNumber);
			AckConnect();
				
			// Each Ack step compares against Global.OutNumber, so it must be stored after every
			// send and before the next Ack call.
			Global.OutNumber=OutNumber;		
			//	
			//	Asks the device for a seed by sending in the right Function number etc.	
			//
			OutNumber += GetSeed(OutNumber);
					
			AckSeed();
			
			Global.OutNumber=OutNumber;
						
			//	
			//	The device has responded with a seed 
			//	now return the right password to upgrade!
			//
			OutNumber += Unlock(OutNumber, pw);
			AckUnlock();
				
			Global.OutNumber=OutNumber;
			//	
			//	Now connect again to be able to utilize memory writing stuff
			//
			OutNumber += Connect(OutNumber);
			AckConnect();
				
			Global.OutNumber=OutNumber;

			//	
			//	Set the MTA address to write on
			//
			OutNumber += SetMTA(OutNumber, start);
			AckSetMTA();
	
			Global.OutNumber=OutNumber;
			//
			//	Now write the pages in blocks of 6 bytes.
			//
			mem = start;
			// Advances j by one per step until start+j reaches mem; since mem was just set to
			// start, j stays 0 and CalData is read from its first byte.
			while (start+j < mem)
				j++;

			// mem moves in steps of 6, so the last block can pass end; CalData must hold enough
			// bytes for the final block read at j..j+5.
			while (mem <= end) {		
				//
				//	Prepare for sending
				//
				for (i=0; i<6; i++) {
					block[i] = image.CalData[i+j];
				}
				// DNLOAD_6 returns 1 on a send and 0 on a failed send, so the counter only
				// advances when the frame went out.
				OutNumber += DNLOAD_6(OutNumber, block);
		
				// The message counter is sent as one byte; it is reset to 0 once it reaches 256,
				// so the value placed in data[1] stays in 0..255.
				if (OutNumber >= 256)
					OutNumber = 0;

				mem = mem + 6;
				j = j + 6;
				AckDNLOAD_6();
				Global.OutNumber=OutNumber; 
				// calc percentage done (mem passes end after the last block, which is 100)
				double dPercent = 100.0 - (((double) (end - Math.Min(mem, end)) / (double) (end - start)) * 100.0);
				// set bar
				_progress.SetProgress((int) dPercent); // update progress
				_progress.SetPrimaryProgress((int) dPercent );
			}
			ClearCodes();
		}
	

		private uint HEXCharsToInt(string line, int pos, int bytes) {
			uint result = 0;
			// shift counts hex characters still to read, two per byte; e.g. bytes=4 reads 8
			// characters into a 32-bit value.
			uint shift = (uint)(bytes<<1);

			// Checks the string is long enough before the byte-count limit, so an over-long
			// request on a short string reports the length error.
			if (line.Length-pos < shift)
				throw new Exception("Invaid hex format: Invalid line length.");
			if (bytes > 4)
				throw new NotSupportedException("Cannot read more than 4 bytes at a time.");

			int p = pos;
			while (shift != 0) {
				try {
					result <<= 8;
					// Byte.Parse rejects non-hex text; its exception is rewrapped so callers see
					// one hex-format error type.
					result += Byte.Parse(line.Substring(p, 2), NumberStyles.HexNumber);
				} catch (Exception e) {
					throw new Exception("Invalid hex format: " + e.Message);
				}
				p += 2;
				shift -= 2;
			}
			return result;
		}

		private int GetSeed(int OutNumber) {
	
			//
			//	We'll send a message out to the flash device
			//
			byte[] data = new byte[8];		/*	8 bytes in length	*/
			int identifier = 2032;		/*	Function byte		*/
			data[0] = 0x12;				/*	REQUEST SEED		*/
			data[1] = (byte) OutNumber;	//	The message number always unique counts from 1-255
			data[2] = 0x01;				/*	PREFERS NORMAL		*/
			data[3] = 0x00;				/*	UNUSED				*/
			data[4] = 0x00;				/*	UNUSED				*/
			data[5] = 0x00;				/*	UNUSED				*/
			data[6] = 0x00;				/*	UNUSED				*/
			data[7] = 0x00;				/*	UNUSED				*/
			IMessage msg = new SelleZo.CAN.Message( (MessageFlags)0, identifier, data);
			try {
				_connection.Channel.Send(msg);
			} catch {	// want to return 0 if any exception occurs!
				return 0;	/*	error sending message		*/
			}	/*	error sending message		*/
			return 1;		/*	Success						*/
		} /*	GetSeed()					*/
		
		private bool AckSeed() {
			//	
			//	Let's listen for a reply to our seed
			//
			for(long i=0;i<100000000;i++) {
				// Spins on the shared counters with no sleep; success needs Global.InNumber to be
				// set equal to Global.OutNumber elsewhere, and the wait length depends on CPU
				// speed, not time.
				if (Global.OutNumber == Global.InNumber)
					return true;		/*	Success		*/
			}
			//	The ECU didn't respond in time
			throw new Exception(RES.ERR_CONNECT);
		} /*	AckSeed()					*/
		
		private int Unlock(int OutNumber, string PW) {
			// 
			//	We'll send a message out to the flash device
			//
			byte[] data = new byte[8];	/*	8 bytes in length	*/
			int identifier = 2032;		/*	Function byte		*/
			byte c;						/*	for converting text */
			byte d;						/*	to values			*/
			
			data[0] = 0x13;				/*	UNLOCK				*/
			data[1] = (byte) OutNumber;	//	The message number always unique counts from 1-255
						
			// it has to be 8 characters in length!
			if (PW.Length != 8)
				throw new Exception(RES.ERR_UNLOCK);

			// Password characters 0..7 are taken in pairs, each pair packed into one byte in
			// data[2..5]; e.g. "1A" or "1a" gives 0x1A. Only digits and A-F (in either case) are
			// converted; any other character keeps its raw code and is multiplied into the byte unchanged.
			for(int i=2;i<6;i++) {				
				c = Convert.ToByte(Char.ToUpper(PW[2*i-4]));
				if (c >= 0x30 && c <= '9')
					c = (byte)(c-0x30);
				else if (c >= 'A' && c <= 'F')
					c = (byte)(c-('A'-0x0A));
				else{/*c is left untouched */};
				
				d = Convert.ToByte(Char.ToUpper(PW[2*i-3]));
				if (d >= 0x30 && d <= '9')
					d = (byte)(d-0x30);
				else if (d >= 'A' && d <= 'F')
					d = (byte)(d-('A'-0x0A));
				else{/*d is left untouched */};

				data[i] = (byte)(c*0x10 + d);
			}			
			data[6] = 0x00;				/*	UNUSED				*/
			data[7] = 0x00;				/*	UNUSED				*/
			IMessage msg = new SelleZo.CAN.Message( (MessageFlags)0, identifier, data);
			try {
				_connection.Channel.Send(msg);
			} catch {	// want to return 0 if any exception occurs!
				return 0;	/*	error sending message		*/
			}	/*	error sending message		*/
			return 1;		/*	Success						*/
		} /*	Unlock()					*/
		
		private bool AckUnlock() {
			//
			//	Let's listen for a reply to our unlock
			//
			for(long i=0;i<100000000;i++) {
				if (Global.OutNumber == Global.InNumber)
					return true;		/*	Success		*/
			}
			//	The ECU didn't respond in time
			throw new Exception(RES.ERR_UNLOCK);
		} /*	AckUnlock()					*/
		
		private int Connect(int OutNumber) {
									
			//
			//	We'll send a message out to the flash device
			//
			byte[] data = new byte[8];	/*	8 bytes in length	*/
			int identifier = 2032;		/*	Function byte		*/
			data[0] = 0x01;				/*	CONNECT				*/
			data[1] = (byte) OutNumber;	//	The message number always unique counts from 1-255
			data[2] = 0x00;				/*	UNUSED				*/
			data[3] = 0x00;				/*	UNUSED				*/
			data[4] = 0x00;				/*	UNUSED				*/
			data[5] = 0x00;				/*	UNUSED				*/
			data[6] = 0x00;				/*	UNUSED				*/
			data[7] = 0x00;				/*	UNUSED				*/
			IMessage msg = new SelleZo.CAN.Message( (MessageFlags)0, identifier, data);
			try {
				_connection.Channel.Send(msg);
			} catch {	// want to return 0 if any exception occurs!
				return 0;	/*	error sending message		*/
			}	/*	error sending message		*/
			return 1;		/*	Success						*/

		} /*	Connect()					*/
		
		private bool AckConnect() {
			//
			//	Let's listen for a reply to our connect
			//
			for(long i=0;i<100000000;i++) {
				if (Global.OutNumber == Global.InNumber)
					return true;		/*	Success		*/
			}
			//	The ECU didn't respond in time
			throw new Exception(RES.ERR_CONNECT);
		} /*	AckConnect()					*/
		
		private int SetMTA(int OutNumber, long MTA) {
	
			//
			//	We'll send a message out to the flash device
			//
			byte[] data = new byte[8];	/*	8 bytes in length	*/
			int identifier = 2032;		/*	Function byte		*/
			data[0] = 0x02;				/*	SET MTA				*/
			data[1] = (byte) OutNumber;	//	The message number always unique counts from 1-255
			data[2] = (byte) 0x00;			/*	UNUSED							*/
			data[3] = (byte) 0x00;			/*	UNUSED							*/
			// MTA is sent big-endian in data[4..7]; e.g. 0x00012345 gives 00 01 23 45.
			data[4] = (byte) (MTA >> 24);	/*	First 2 bytes of MTA		*/
			data[5] = (byte) (MTA >> 16);	/*	First 2 bytes of MTA		*/
			data[6] = (byte) (MTA >> 8);	/*	Last 2 bytes of MTA			*/
			data[7] = unchecked((byte) (MTA % 256));	/*	Last 2 bytes of MTA			*/
			IMessage msg = new SelleZo.CAN.Message( (MessageFlags)0, identifier, data);
			try {
				_connection.Channel.Send(msg);
			} catch {	// want to return 0 if any exception occurs!
				return 0;	/*	error sending message		*/
			}	/*	error sending message		*/

			return 1;		/*	Success						*/

		} /*	SetMTA()					*/
		
		private bool AckSetMTA() {
			//
			//	Let's listen for a reply to our MTA
			//
			for(long i=0;i<100000000;i++) {
				if (Global.OutNumber == Global.InNumber)
					return true;		/*	Success		*/
			}
			//	The ECU didn't respond in time
			throw new Exception(RES.ERR_BADMTA);
		} /*	AckSetMTA()					*/
		
		private int DNLOAD_6(int OutNumber, byte[] block) {
	
			//
			//	We'll send a message out to the flash device
			//
			byte[] data = new byte[8];	/*	8 bytes in length	*/
			int identifier = 2032;		/*	Function byte		*/
			data[0] = 0x23;				/*	DOWNLOAD SIX BYTES	*/
			data[1] = (byte) OutNumber;	//	The message number always unique counts from 1-255
			data[2] = block[0];			//	load block[0] into out-buffer
			data[3] = block[1];
			data[4] = block[2];
			data[5] = block[3];
			data[6] = block[4];
			data[7] = block[5];
			IMessage msg = new SelleZo.CAN.Message( (MessageFlags)0, identifier, data);
			try {
				_connection.Channel.Send(msg);
			} catch {	// want to return 0 if any exception occurs!
				return 0;	/*	error sending message		*/
			}	/*	error sending message		*/
			return 1;		/*	Success						*/
	
		} /*	DNLOAD_6()					*/
		
		private bool AckDNLOAD_6() {
			//
			//	Let's listen for a reply to our download
			//
			for(long i=0;i<200000000;i++) {
				if (Global.OutNumber == Global.InNumber)
					return true;		/*	Success		*/
			}
			//	The ECU didn't respond in time
			throw new Exception(RES.ERR_DOWNLOAD);
		} /*	AckDNLOAD_6()					*/
	
		private int DNLOAD(int OutNumber, int count, byte[] block) {
	
			//
			//	We'll send a message out to the flash device
			//
			byte[] data = new byte[8];	/*	8 bytes in length	*/
			int identifier = 2032;		/*	Function byte		*/
			data[0] = 0x03;				/*	DOWNLOAD			*/
			data[1] = (byte) OutNumber;	//	1 byte message counter
			data[2] = (byte) count;
			data[3] = block[0];
			data[4] = block[1];
			data[5] = block[2];
			data[6] = block[3];
			data[7] = block[4];
			IMessage msg = new SelleZo.CAN.Message( (MessageFlags)0, identifier, data);
			try {
				_connection.Channel.Send(msg);
			} catch {	// want to return 0 if any exception occurs!
				return 0;	/*	error sending message		*/
			}	/*	error sending message		*/
			return 1;		/*	Success						*/

		} /*	DNLOAD()					*/
		
		private bool AckDNLOAD() {
			//
			//	Let's listen for a reply to our download
			//
			for(long i=0 ; i < 200000000 ; i++) {
				if (Global.OutNumber == Global.InNumber)
					return true;		/*	Success		*/
			}
			//	The ECU didn't respond in time
			throw new Exception(RES.ERR_DOWNLOAD);
		} /*	AckDNLOAD()					*/

		private int ClearCodes() {
			//		Clear any DTCs with extended extended DM3 frame.
			//		0x22 (B0)	= command (DM3)
			//		0x01 (B1)		= Extented frame = enable (0x01) (RESET = 0x00)
			//		0x00 (B2)		= unused
			//		0x00 (B3)		= unused
			//		0x00 (B4)		= unused 
			//		0x00 (B5)		= unused
			//		0x00 (B6)		= unused
			//		0x00 (B7)		= unused
			byte[] data = new byte[8];	/*	8 bytes in length	*/
			// Extended 29-bit identifier, so the Extended flag is required on the message below.
			int identifier = 0x1CEF00FA;	//	Proprietary A, addr 0xFA -> addr 0x00
			data[0] = 0x22;				//	Init DM1/DM2/DM3
			data[1] = 0x01;				//	Set the second byte to 0x01
			data[2] = 0x00;
			data[3] = 0x00;
			data[4] = 0x00;
			data[5] = 0x00;
			data[6] = 0x00;
			data[7] = 0x00;
			IMessage msg = new SelleZo.CAN.Message( MessageFlags.Extended, identifier, data );
			try {
				// Request DM11 and DM3 as well...
				_connection.RequestPGNFrom( 65235 , 255 ); // DM11
				_connection.RequestPGNFrom( 65228 , 255 ); // DM3
				_connection.Channel.Send(msg);
			}catch {
				return 0;
			}
			return 1;		/*	Success						*/
		} /*	ClearCodes()					*/

		// returns true if all values in the array are 0xff
		private bool Check_FF(byte[] array) {
			// An empty array returns true.
			for(int i=0; i<array.Length; i++)
				if(array[i]!=0xff)
					return false;
			return true;
		}


		/* RELEASE CODE BELOW */

		private void ProgramStart(byte blockCount, uint address) {
			// try to retry without breaking client operation if exception occurs on first tries
			int retries = 0;

			do {
				try {
					DoStandardCommandWithErrorCheck(new BootCmdPrgmStart(blockCount, address));
				} catch (Exception e) {
					if (retries == 2) {
						throw e;
					}
					continue;
				}

				// no exceptions, return
				return;
			} while (++retries < 3);
		}

		/// <summary>
		/// Sent without waiting for any reply; sequence and pacing are up to the caller.
		/// </summary>
		private void ProgramData(byte sequence, byte[] data) {
			SendBootCommand(new BootCmdPrgmData(sequence, data));
		}

		private void ProgramExec() {
			// try to retry without breaking client operation if exception occurs on first tries
			int retries = 0;

			do {
				try {
					DoStandardCommandWithErrorCheck(new BootCmdPrgmExec());
				} catch (Exception e) {
					if (retries == 2) {
						throw e;
					}
					continue;
				}

				// no exceptions, return
				return;
			} while (++retries < 3);
		}

		#endregion

		/// <summary>
		/// Finalizes the flashing procedure, stopping the communication with the ECU.
		/// </summary>
		/// <exception cref="BootStatus">When a BootStatus is not OK.</exception>
		/// <exception cref="TimeoutException">When the bootloader doesn't respond with a status.</exception>
		public void FinalizeFlash() {
			DoStandardCommandWithErrorCheck(new BootCmdSetEtatUCE());
		}

		public BootStatus GetBootStatus() {
			return DoStandardCommand(new BootCmdStatusRqst());
		}

		#region asynchronous area: erasing, reading and checksumming

		/// <summary>
		/// Starts the ECU erase process.
		/// </summary>
		/// <exception cref="TimeoutException">When the bootloader doesn't respond with a status.</exception>
		/// <exception cref="BootStatusException">When a BootStatus is not OK.</exception>
		public void EraseFlash(bool calibrationOnly) {
			_progress.SetInfoText(RES.ACTION_ERASE_CAL);
			_progress.SetProgress(0);
			// Calibration lives in block 15; the block numbers and counts sent here decide which
			// memory is erased.
			EraseUnlock(15, 1);
			EraseExec(15, 1);
			_progress.SetProgress(100);

			if (!calibrationOnly) {
				_progress.SetInfoText(RES.ACTION_ERASE_SOFT);
				_progress.SetProgress(0);
				
				EraseUnlock(6, 2);
				EraseExec(6, 2);
				// Unlock must succeed before Exec for each range, because EraseUnlock throws on
				// its third failure.
				_progress.SetProgress(25);

				EraseUnlock(9, 6);
				EraseExec(9, 6);

				_progress.SetProgress(100);
			}
		}

		private void EraseExec(byte blockStart, byte blockCount) {
			byte blockOKCounter = 0;
			BootStatus status = BootStatus.NA;
			AutoResetEvent evt = new AutoResetEvent(false);

			// During an erase the bootloader reports OpOK once per block before its final status,
			// so OpOK only counts blocks and any other status ends the wait.
			StatusCallback StatusFunc = new StatusCallback(delegate(BootStatus bootStatus, uint mta) {
				// Runs on the receive thread; the lock pairs with the lock in ProcessMessage and
				// the finally block.
				lock (this) {
					if (bootStatus == BootStatus.OpOK) {
						blockOKCounter++;
					} else {
						status = bootStatus;
						evt.Set();
					}
				}
			});

			try {
				lock (this) {
					_statusCallback = StatusFunc;
				}
				SendBootCommand(new BootCmdErase(BootCmdErase.BootParamEraseAction.Execute, blockStart, blockCount));
				if (!evt.WaitOne(LONG_TIMEOUT, false))
					throw new BootTimeoutException();

				// A final status other than OK is an error even if all blocks reported OpOK.
				if (BootStatus.OK != status)
					throw new BootStatusException(status);
				// The erase passes only when exactly blockCount OpOK reports arrived.
				if (blockOKCounter != blockCount)
					throw new Exception(RES.ERR_ERASE);
			} finally {
				lock (this) {
					_statusCallback = null;
				}
			}
		}

		/// <summary>
		/// Reads a number of bytes from the current memory address.
		/// </summary>
		/// <param name="byteCount">The number of bytes to read.</param>
		/// <returns>The requested bytes. The length and start of this array might not match the request.</returns>
		/// <exception cref="BootStatusException">When a BootStatus is not OK.</exception>
		/// <exception cref="TimeoutException">When the bootloader doesn't respond with data.</exception>
		public byte[] Read(byte byteCount) {
			byte[] data = null;
			AutoResetEvent evt = new AutoResetEvent(false);

			DataReceiveCallback DataCallback = new DataReceiveCallback(delegate(byte[] response) {
				data = response;
				evt.Set();
			});

			try {
				lock (this) {
					_dataCallback = DataCallback;
				}
				// The data callback and the status handler share evt; the data must arrive before
				// the status for DoCommand to pass its NA check.
				BootStatus status = DoCommand(new BootCmdRead(byteCount), false, true, evt);

				if (BootStatus.OK != status)
					throw new BootStatusException(status);
			} finally {
				lock (this) {
					_dataCallback = null;
				}
			}

			// data is null only if no read response was received; the returned length comes from
			// the unit and may differ from byteCount.
			return data;
		}

		/// <summary>
		/// Verifies to see if the checksums are valid.
		/// </summary>
		/// <exception cref="TimeoutException">When the bootloader doesn't respond with a checksum.</exception>
		/// <exception cref="BootStatusException">When a BootStatus is not OK.</exception>
		public void VerifyFlash(bool calibrationOnly) {
			_progress.SetInfoText(RES.ACTION_VERIFYFLASH);
			_progress.SetProgress(0);

			if (!calibrationOnly && !VerifyCodeChecksum())
				throw new Exception(RES.ERR_CHECKSUM_CODE);
			_progress.SetProgress(50);

			if (!VerifyCalibrationChecksum())
				throw new Exception(RES.ERR_CHECKSUM_CAL);
			_progress.SetProgress(100);
		}

		public void GetCodeChecksum(out bool ok, out uint sum) {
			ok = GetChecksum(0, out sum);
		}

		public void GetCalibrationChecksum(out bool ok, out uint sum) {
			ok = GetChecksum(1, out sum);
		}

		public bool VerifyCodeChecksum() {
			return VerifyChecksum(0);
		}

		public bool VerifyCalibrationChecksum() {
			return VerifyChecksum(1);
		}

		private bool VerifyChecksum(int zone) {
			uint stub;
			return GetChecksum(zone, out stub);
		}

		private bool GetChecksum(int zone, out uint sum) {
			bool isok = false;
			uint sumtemp = 0;
			AutoResetEvent evt = new AutoResetEvent(false);

			ChecksumCallback ChecksumCallback = new ChecksumCallback(delegate(uint checksum, bool isok_) {
				isok = isok_;
				sumtemp = checksum;
				evt.Set();
			});

			try {
				lock (this) {
					_checksumCallback = ChecksumCallback;
				}
				// zone is cast to the checksum-zone enum; 0 is the code area and 1 the calibration
				// area, matching the public wrappers.
				BootStatus status = DoCommand(new BootCmdChecksum((BootCmdChecksum.BootParamChecksumZone)(byte)zone), false, false, evt);

				if (BootStatus.OK != status)
					throw new BootStatusException(status);
			} finally {
				lock (this) {
					_checksumCallback = null;
				}
			}

			// sum and isok keep their defaults if no checksum response arrived before the status.
			sum = sumtemp;
			return isok;
		}

		#endregion

		#region query

		public string GetBootID() {
			string bootid = null;
			AutoResetEvent evt = new AutoResetEvent(false);

			BootIDCallback GetIDCallback = new BootIDCallback(delegate(string id) {
				bootid = id;
				evt.Set();
			});

			try {
				lock (this) {
					_bootidCallback = GetIDCallback;
				}
				BootStatus status = DoCommand(new BootCmdGetID(), false, true, evt);

				if (BootStatus.OK != status)
					throw new BootStatusException(status);
			} finally {
				lock (this) {
					_bootidCallback = null;
				}
			}

			return bootid;
		}

		#endregion

		#region helper functions

		/// <summary>
		/// Sends the specified command and checks for the unique bootloader ACK + Status response.
		/// </summary>
		/// <param name="cmd">The command to send, can not be null.</param>
		/// <param name="isStandard">Specifies if the command has a standard ACK + Status response or if it may have a custom response that the callback should process.</param>
		/// <param name="evt">The event to wait on. Will be triggered when the status is recieved or a custom response be recieved w.r.t. isStandard.</param>
		/// <returns>The received BootStatus.</returns>
		/// <exception cref="TimeoutException">Thrown when and ACK and Status is not received within the time specified.</exception>
		private BootStatus DoCommand(BootCmd cmd, bool isStandard, bool ignoreOpOk, EventWaitHandle evt) {
			BootStatus status = BootStatus.NA;

			StatusCallback HandleStatus = new StatusCallback(delegate(BootStatus bootStatus, uint mta) {
				// With ignoreOpOk set, OpOK reports are treated as progress and do not wake the
				// waiter; only a final status does.
				if (!ignoreOpOk || bootStatus != BootStatus.OpOK) {
					status = bootStatus;
					evt.Set();
				}
			});

			try {
				lock (this) {
					_statusCallback = HandleStatus;
				}

				// The caller's event may already be signalled from an earlier use; it is reset
				// before the send so the first wait cannot pass on a stale signal.
				evt.Reset();
				SendBootCommand(cmd);

				int timeout = SHORT_TIMEOUT;
				// Finalizing, erase and checksum take longer inside the unit, so they wait
				// LONG_TIMEOUT.
				if (cmd is BootCmdSetEtatUCE || cmd is BootCmdErase || cmd is BootCmdChecksum) {
					timeout = LONG_TIMEOUT;
				}

				if (!evt.WaitOne(timeout, false))
					throw new BootTimeoutException();

				// For non-standard commands the first wake must come from the data callback,
				// leaving status at NA; a status arriving first means the command failed. The
				// second wait is then for the final status.
				if (!isStandard) {
					if (status != BootStatus.NA)
						throw new BootStatusException(status);
					if (!evt.WaitOne(timeout, false))
						throw new BootTimeoutException();
				}
			} finally {
				lock (this) {
					_statusCallback = null;
				}
			}

			return status;
		}

		/// <summary>
		/// Sends the specified command and checks for the unique bootloader ACK + Status response.
		/// </summary>
		/// <param name="cmd">The command to send, can not be null.</param>
		/// <returns>The received BootStatus.</returns>
		private BootStatus DoStandardCommand(BootCmd cmd) {
			return DoCommand(cmd, true, true, new AutoResetEvent(false));
		}

		private void DoStandardCommandWithErrorCheck(BootCmd cmd) {
			BootStatus status = DoStandardCommand(cmd);

			if (BootStatus.OK != status)
				throw new BootStatusException(status);
		}

		#endregion

		/// <summary>
		/// Processes the given message.
		/// </summary>
		/// <param name="pgn">Message to process.</param>
		/// <returns>True if the message is relavent and was handled, false if the message should be handled elsewhere.</returns>
		public bool ProcessMessage(IPGN pgn) {
			// Only bootloader replies from source address 0 on PGN 54784 are handled; everything
			// else is left to other handlers by returning false.
			if (pgn.Source == 0x00 && pgn.Number == 54784) {
				BootResponse resp = BootResponse.ParseResponse(pgn.Data);

				switch (resp.ResponseCode) {
					case BootResponseCode.Read:
						// Read and checksum callbacks are invoked without the lock, unlike status
						// and GetID.
						if (_dataCallback != null)
							_dataCallback(((BootRespRead)resp).Data);
						return true;
					case BootResponseCode.Checksum:
						if (_checksumCallback != null)
							_checksumCallback(((BootRespChecksum)resp).Checksum, ((BootRespChecksum)resp).IsChecksumOK);
						return true;
					case BootResponseCode.Status:
						lock (this) {
							if (_statusCallback != null)
								_statusCallback(((BootRespStatus)resp).Status, ((BootRespStatus)resp).CurrentMTA);
						}
						return true;
					case BootResponseCode.GetID:
						lock (this) {
							if (_bootidCallback != null)
								_bootidCallback(((BootRespGetID)resp).BootID);
						}
						return true;
				}
			}

			return false;
		}
	}
}
