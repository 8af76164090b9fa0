using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;

using SelleZo.CAN;

namespace SelleZo.J1939
{
    /// <summary>
    /// Base J1939 connection. Implements address claim and J1939
    /// messaging.
    ///
    /// The J1939 implementation uses 29 bit CAN Ids to
    /// transmit/receive both control and parameter messages. The address
    /// claim process is fully implemented, along with transport layer 
    /// protocol.
    /// </summary>
[ClassInterface(ClassInterfaceType.None)]
[ComDefaultInterface(typeof(IConnection))]
[Guid("7682e9ba-0b3b-48cc-9b64-ba08ae83c4fe")]
[ComVisible(true)]
[DefaultEvent("ReceivedPGN")]
[DefaultProperty("ByteAddress")]
[TypeConverter(typeof(ExpandableObjectConverter))]
public class Connection : Component, IConnection
{
    // the connection local module address
    private byte				_address;

    // set when another module won our address
    private bool				_addressLost;

    // address claim state
    private bool				_addressClaimed;

    // local module name
    private ulong				_ecuName;

    // the HW CAN channel
    private IChannel			_canChannel;

    // the transport protocol manager
    private TPManager			_tpManager = null;

    // the filter chain
    private List<IPGNFilter>   _receiveFilters;

    /// <summary>
    /// Raised when a PGN addressed to this connection is received.
    /// </summary>
    public event ReceiveEventHandler ReceivedPGN;

    /// <summary>
    /// Raised when another module requests a PGN.
    /// </summary>
    public event RequestEventHandler ReceivedPGNRequest;

    /// <summary>
    /// Raised when a module claims an address on the bus.
    /// </summary>
    public event AddressClaimEventHandler ModuleAddressClaimed;

    /// <summary>
    /// Raised when the local module loses its address.
    /// </summary>
    public event AddressClaimEventHandler ModuleAddressLost;

    /// <summary>
    /// Raised before the connection is established.
    /// </summary>
    public event EventHandler Connecting;

    /// <summary>
    /// Raised after the connection is established.
    /// </summary>
    public event EventHandler Connected;

    /// <summary>
    /// Raised before the connection is closed.
    /// </summary>
    public event EventHandler Disconnecting;

    /// <summary>
    /// Raised after the connection is closed.
    /// </summary>
    public event EventHandler Disconnected;

    /// <summary>
    /// Construct a new instance of the <see cref="Connection"/> class.
    /// </summary>
    public Connection()
    {
        // Both constructors go through CommonConstruct so the address, filter list and transport
        // manager are set up the same way whichever one is used.
        CommonConstruct();
    }

    /// <summary>
    /// Construct a new instance of the <see cref="Connection"/> class.
    /// </summary>
    /// <param name="container">The <see cref="IContainer"/> to add this <see cref="Connection"/> to.</param>
    public Connection(IContainer container)
    {
        // The component is added to the container before setup, so the container holds it even
        // when CommonConstruct has not yet run.
        container.Add(this);
        
        CommonConstruct();
    }

    private void CommonConstruct()
    {
        // 249 is the default local address; the Address property refuses 254 and 255, and Connect
        // refuses 254.
        _address                = 249;
        _addressLost            = false;
        _addressClaimed         = false;
        _receiveFilters         = new List<IPGNFilter>();
        _tpManager              = new TPManager();

        // Reassembled multi-frame groups come back through HandleReceivePGN, so they go through
        // the same filters and dispatch as single frames.
        _tpManager.ReceivedPGN          += new ReceiveEventHandler(OnTPManagerReceivedPGN);
        // The transport manager sends its single-frame control and data packets through this
        // connection's SendPGN.
        _tpManager.PGNRequestTramsit    += new TPManager.TransmitPGN(OnTPManagerPGNRequestTramsit);
    }

    /// <summary>
    /// Gets or sets the <see cref="IChannel"/> to use for communications.
    /// </summary>
    /// <value>
    /// A reference to the CAN <see cref="IChannel"/> to use for this
    /// connection.
    /// </value>
    [DefaultValue(null)]
    [Category("CAN")]
    public virtual IChannel Channel
    {
        get
        {
            return _canChannel;
        }

        // A channel that is already connected must run at 250000 bit/s; a disconnected one is set
        // to that rate here instead of being rejected.
        set
        {
            // is the new CAN channel conncted yet configured right?
            if( ( value != null ) && 
                ( value.IsConnected ) &&
                ( value.PortSettings.BitRate != 250000 ) )
                    throw new ArgumentException("CAN channel is connected with invalid bit rate.", "value");
            
            // detatch from old channel
            if(_canChannel != null)
                _canChannel.ReceivedFrame -= new CANEventHandler(OnReceivedCANFrame);

            // set the reference
            _canChannel = value;

            // see if we need to attach to the new channel
            if(_canChannel != null)
            {
                // The handler is attached before the port settings are changed, so a channel that
                // connects later already delivers frames here.
                _canChannel.ReceivedFrame += new CANEventHandler(OnReceivedCANFrame);

                // is the new channel disconnected? if so, adjust it to the right settings
                if(!_canChannel.IsConnected)
                {
                    // set the bitrate, segment values and sampling mode
                    _canChannel.PortSettings.CopyFrom(new PortSettings(250000, 12, 3, 1, 3));
                        // typical settings: prop seg: 12 phase seg1: 3 phase seg2: 1, sync: 3
                }
            }
        }
    }

    /// <summary>
    /// Gets/sets the local module name used for the address claim.
    /// </summary>
    [Category("J1939")]
    [DefaultValue(0L)]
    public virtual long ModuleName
    {
        get
        {
            return (long) _ecuName;
        }

        set
        {
            // The name is stored unsigned so that the arbitration comparison in HandleAddressClaim
            // compares it as a 64-bit unsigned value.
            _ecuName = (ulong) value;
        }
    }

    /// <summary>
    /// Gets/sets the local modules address to use.
    /// </summary>
    [DefaultValue((byte) 249)]
    [Category("J1939")]
    public virtual byte Address
    {
        get { return _address; }
        set
        { 
            // check
            if(value >= 254)
                throw new ArgumentException("Cannot set address to Null or Global!", "value");
            
            // Setting the address does not send a new claim; the new value is only announced at
            // the next Connect or ClaimAddress.
            _address = value;
        }
    }

	/// <summary>
	/// Internal
	/// </summary>
	internal bool ShouldSerializeAddress()
	{
		// Always false, so the designer never writes Address into serialized code.
		return false;
	}

    /// <summary>
    /// Get if the connection has claimed an address.
    /// </summary>
    /// <value>
    /// A boolean value indicating if the connection has claimed an address.
    /// </value>
    [Browsable(false)]
    public virtual bool AddressClaimed
    {
        get { return _addressClaimed; }
    }

    /// <summary>
    /// Gets if the underlying CAN channel is connected.
    /// </summary>
    [Browsable(false)]
    public virtual bool IsConnected
    {
        get { return (_canChannel != null) ? _canChannel.IsConnected : false; }
    }

    /// <summary>
    /// Connect to the J1939 bus. The adress will be claimed.
    /// </summary>
    public virtual void Connect()
    {
        Connect(true);
    }

    /// <summary>
    /// The core method of connect to the bus. This also has an option to not go ahead
    /// and claim the address.
    /// </summary>
    protected virtual void Connect(bool claimAddress)
    {
        // This throws before the Connecting event, so handlers are not raised for a connection
        // that is already open.
        if(IsConnected)
            throw new Exception("Already connected.");

            // call 'connecting' handlers
            if(Connecting != null)
                Connecting(this, EventArgs.Empty);

            // lock this instance while we connect
            lock(this)
            {
                // anything to do?
                if(_address == 254)
                    throw new Exception("Cannot initialte communications with Address set to NULL!");

                // no channel set yet?
                if(_canChannel == null)
                    throw new Exception("Null CAN channel, set CANChannel propery first!");
                // Debug builds only; release builds connect at whatever rate the channel has.
                Debug.Assert(_canChannel.PortSettings.BitRate == 250000, "CAN Bitrate is not 250 kbps.");

                // we may be attached to an already connected channel...
                bool channelConnected = _canChannel.IsConnected;

                // try to connect to the CAN bus
                if(!channelConnected)
                    _canChannel.Connect();

                // With claimAddress false the connection is marked claimed without sending
                // anything, so it can send and receive at once.
                if(claimAddress)
                {
                    // reset
                    _addressLost	= false;
                    // The flags are cleared before the claim because HandleAddressClaim can set
                    // _addressLost on the receive thread during the wait below.
                    _addressClaimed	= false;

                    // go...
                    try
                    {
                        // The claim frame is allowed through SendPGN before _addressClaimed is
                        // set, because SendPGN lets PGN 60928 pass unclaimed.
                        ClaimAddress();
                        
                        // hmmm, hack...
                        Thread.Sleep(250);
                    }
                    catch(Exception exc)
                    {
                        // close the channel if it was closed
                        if(!channelConnected)
                            _canChannel.Disconnect();

                        // The channel is closed only if this call opened it; a channel that was
                        // already connected is left as it was.
                        throw new Exception("Address claim failed.", exc);
                    }

                    // A competing claim that arrives within the 250 ms wait sets _addressLost and
                    // fails the connect; a later one only raises ModuleAddressLost.
                    if(_addressLost)
                    {
                        // close the channel if it was closed
                        if(!channelConnected)
                            _canChannel.Disconnect();

                        // reset claim flags
                        _addressLost	= false;
                        _addressClaimed	= false;

                        // HandleAddressClaim set _address to 254 on loss, so a later Connect
                        // throws until Address is set again.
                        throw new Exception("Could not claim address!");
                    }
                    // Set only after the wait, so normal sends and receive events stay blocked
                    // until the claim has held for 250 ms.
                    _addressClaimed = true;
                }
                else
                {
                    // get out...
                    _addressLost	= false;
                    // Any earlier loss flag is cleared so a skipped claim cannot be reported as
                    // lost.
                    _addressClaimed	= true;
                }
            }

            // and call the handlers
            if (Connected != null)
                Connected(this, EventArgs.Empty);
    }
    /// <summary>
    /// Disconnect from the J1939 bus.
    /// </summary>
    public virtual void Disconnect()
    {
		// Global.ConnStatus is cleared even when the connection is not open or a handler cancels
		// the disconnect.
		Global.ConnStatus = 0;
		// Nothing is raised when not connected, so Disconnecting and Disconnected only come in
		// pairs with a real close.
		if(!IsConnected)
            return;

        // call the event handlers
        if(this.Disconnecting != null)
        {
            // Cancel starts false; any Disconnecting handler can set it to keep the connection
            // open.
            CancelEventArgs e = new CancelEventArgs(false);
            Disconnecting(this, e);

            // were we asked to cancel???
            if(e.Cancel) 
            {
                // On cancel the claim flags and the channel are left unchanged.
                return;
            }
        }

            // lock this object while we close
            lock(this)
            {
                // release the claimed address
                _addressLost	= false;
                // The claim is dropped before the channel closes, so sends during shutdown fail
                // the claimed check.
                _addressClaimed	= false;

                    // disconnect from the bus
                    if(_canChannel != null && _canChannel.IsConnected)
                    {
                        try
                        {
                            // Errors from the driver during disconnect are swallowed so
                            // Disconnected is still raised.
                            _canChannel.Disconnect();
                        }
                        catch
                        {
                            // just eat it...
                        }
                    }
            }	// lock

        // call the event handlers
        if(this.Disconnected != null)
            Disconnected(this, EventArgs.Empty);
    }

    /// <summary>
    /// The core address claim logic is implemented here.
    /// </summary>
    public virtual void ClaimAddress()
    {
        // we push out a message to the global address with our requested
        // address and our module name

        // pack the module name
        byte[] moduleName   = new byte[8];
        // The 64-bit name goes out least significant byte first; HandleAddressClaim reads it back
        // in the same order.
        for(int i = 0; i < 8; i++)
        {
            moduleName[i]   = (byte)((_ecuName >> (i*8)) & 0xFF);
        }

        // build the address claim message and send it...
        SendPGN(new PGN(6, 60928, _address, 0xFF, moduleName));
    }

    /// <summary>
    /// Send the specified PGN over the J1939 bus.
    /// </summary>
    /// <param name="pgn">PGN to send.</param>
    public void SendPGN(IPGN pgn)
    {
        // Public sends always carry the local address as source.
        SendPGN(pgn, true);
    }

    /// <summary>
    /// Send the specified PGN over the J1939 bus. 
    /// </summary>
    /// <remarks>
    /// Messages that the Connection class derives will not overwrite their source addresses. For all
    /// other messages, set setSource to true. The message will be resent with the local node as the
    /// source address for a CAN message. NOTE: This behavior may change.
    /// </remarks>
    /// <param name="pgn">PGN to send.</param>
    /// <param name="setSource">Indicates whether or not to change the source address to match the local node before
    /// sending it over the J1939 bus.</param>
    protected virtual void SendPGN(IPGN pgn, bool setSource)
    {
        // sanity checks
        if(_canChannel == null)
            throw new Exception("Null CAN channel, set CANChannel propery first!");

        // Only the address claim group may be sent before the address is held.
        if( (!_addressClaimed) && (pgn.Number != 60928))
            throw new Exception("Address has not been claimed.");

        // if we have more bytes to send that can fit into
        // a single CAN message, invoke the TP/BAM routine
        if(pgn.Data.Length > 8)
        {
            // does the protocol want us to replace the source address (for normal messages)
            // or not (for connection manangement)...?
            if(setSource)
            {
                // A copy with the local source is built, so the caller's PGN object is not
                // changed.
                _tpManager.SendPGN(new PGN(pgn.Priority, pgn.Number, this.Address, 
                                            pgn.Destination, pgn.Data));
            }
            else
            {
                // Without setSource the caller's source address goes through to the transport
                // manager unchanged.
                _tpManager.SendPGN(pgn);
            }
        }

        else // we're okay here...
        {
            // variable to build the CAN message
            IMessage msg = null;

            // hmmm is the source address set already?
            if(setSource)
                msg = pgn.GetCANMessageWithSA(this.Address);
            else
                msg = pgn.GetCANMessage();

                // send it on
                try
                {
                    // Frames of 8 bytes or fewer go straight to the channel; only longer data goes
                    // through the transport manager.
                    _canChannel.Send(msg);
                }
                catch(Exception exc)
                {
                    // re-throw it
                    throw exc;
                }
        }
    }

    /// <summary>
    /// Request the specified PGN over the J1939 bus. Addresses are broadcast
    /// to all connections.
    /// </summary>
    /// <param name="Number">PGN to request.</param>
    public virtual void RequestPGN(int Number)
    {
        // 255 is the global address, so every module that holds the group may answer.
        RequestPGNFrom(Number, 255);
    }

    /// <summary>
    /// Request the specfied PGN from the specified J1939 address.
    /// </summary>
    /// <param name="Number">PGN to request.</param>
    /// <param name="sendRequestTo">Address to request the PGN from.</param>
    public virtual void RequestPGNFrom(int Number, byte sendRequestTo)
    {
        // sanity check
        if(Number > 0x3FFFF)
            throw new ArgumentException("Invalid PGN number.", "Number");

        // fire
        SendPGN(new PGN( 6,
                                 59904,
                                 (byte) sendRequestTo,
                                 new byte[] { (byte)((Number & 0xFF) >> 0),
                                              (byte)((Number & 0xFF00) >> 8),
                                              (byte)((Number & 0xFF0000) >> 16) }));
    }

    /// <summary>
    /// The RX filter chain.
    /// </summary>
    protected virtual bool FilterReceivedPGN(IPGN pgn)
    {
        // the fun stuff
        lock(_receiveFilters)
        {
            // try each filter
            foreach(IPGNFilter filter in _receiveFilters)
            {
                // try it
                if(filter != null)
                {
                    // The first filter that returns true consumes the PGN, and later filters and
                    // normal dispatch do not see it.
                    if(filter.FilterPGN(this, pgn))
                    {
                        // The filter runs while the list lock is held, so a filter that registers
                        // or unregisters a filter on another thread would block here.
                        return true;
                    }
                }
            }

            // False means no filter consumed it and normal dispatch goes on.
            return false;
        }
    }

    /// <summary>
    /// Adds a filter to the receive filter chain.
    /// </summary>
    public virtual void RegisterFilter(IPGNFilter theFilter)
    {
        // Duplicates are allowed, and a filter added twice is called twice.
        lock(_receiveFilters) { _receiveFilters.Add(theFilter); }
    }

    /// <summary>
    /// Removes a filter from the receive filter chain.
    /// </summary>
    public virtual void UnregisterFilter(IPGNFilter theFilter)
    {
        // Remove takes out one occurrence only.
        lock(_receiveFilters) { _receiveFilters.Remove(theFilter); }
    }

    /// <summary>
    /// Handle a CAN frame being received from the associated CAN channel.
    /// </summary>
    private void OnReceivedCANFrame(object src, CANEventArgs e)
    {
        // standard frames are handled separately
        if((e.EventMessage.Flags & MessageFlags.Extended) == 0)
        {
            // 11-bit frames are never decoded as J1939 groups and never reach the filter chain.
            HandleReceiveStd(new Message(e.EventMessage.Flags, e.EventMessage.Id, e.EventMessage.Data));
            // Every other flag value is treated as an extended frame and parsed as a PGN.
            return;
        }

        // decode the PGN
        HandleReceivePGN(new PGN(e.EventMessage));
    }

    /// <summary>
    /// Handle a standard (11 bit) CAN message.
    /// </summary>
    /// <param name="msg">CAN message to process.</param>
    protected virtual void HandleReceiveStd(IMessage msg)
    {
        // -1 is stored when the data does not start with 0xFF, 0.
        Int32 inNumber = -1;
		Int32 inCommand;
        inCommand = msg.Id;
        // Only standard id 0x7F4 is handled; other 11-bit frames are dropped.
        if(inCommand != 0x7F4)
        {
            return;
        }
        // Reads bytes 0 to 2 without a length check, so a frame with fewer than 3 data bytes
        // throws here.
        if ((msg.Data[0] == 0xFF) && (msg.Data[1] == 0))
            inNumber = (Int32)msg.Data[2];
        
        // Global.InNumber is also set to -1 for a 0x7F4 frame whose first bytes do not match.
        Global.InNumber = inNumber;
    }

    /// <summary>
    /// Pass the J1939 PGN to the higher level J1939 protocol functions.
    /// </summary>
    /// <param name="pgn">PGN to handle.</param>
    protected virtual void HandleReceivePGN(IPGN pgn)
    {
        // anything to do?
        if(FilterReceivedPGN(pgn))
            return;

        // pass it to the TP handler first off if its a TP message and it's for us or for
        // everyone
        if(pgn.Destination == 255 || 
            (_addressClaimed && (pgn.Destination == _address)))
        {
            // Transport, request and claim groups are handled internally; only other groups reach
            // ReceivedPGN.
            switch(pgn.Number)
            {
                case 60416:
                    // Transport control and data are handled even before the address is claimed,
                    // as long as the destination is 255.
                    _tpManager.HandleConnectionManagement(TPControlMessage.FromPGN(pgn));
                    break;

                case 60160:
                    _tpManager.HandleDataTransfer(new TPDataMessage(pgn));
                    break;

                case 59904:
                    {
                        // sanity check
                        if(pgn.Data.Length >= 3)
                        {
                            // decode the PGN
                            int requestedPGN = pgn.Data[0] | (pgn.Data[1] << 8) | (pgn.Data[2]) << 16;

                            // check to see if they're asking for the address claim
                            if(requestedPGN == 60928)
                            {
                                // A claim request is answered even while the address is not held,
                                // so a module that lost its address sends its claim again, now
                                // with address 254.
                                ClaimAddress();
                            }

                            // send notifications...
                            if(_addressClaimed && (ReceivedPGNRequest != null))
                            {
                                // Source and destination are passed on so the handler can send its
                                // answer to the right module.
                                ReceivedPGNRequest(this, new RequestEventArgs(pgn.Source, pgn.Destination, requestedPGN));
                            }
                        }

                        break;
                    }

                case 60928:
                    {
                        // Claims are processed whatever the claimed state, because that is how a
                        // loss is detected.
                        HandleAddressClaim(pgn);
                            break;
                    }

                default:
                    // standard event notification
                    if(_addressClaimed && (ReceivedPGN != null))
                    {
                        // Received only once claimed; groups that arrive before the claim are
                        // dropped, not queued.
                        ReceivedPGN(this, new ReceiveEventArgs(pgn));
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Process address claim messages on the bus.
    /// </summary>
    /// <param name="pgn">The address claim pgn to process.</param>
    protected virtual void HandleAddressClaim(IPGN pgn)
    {
        // the data length must be 8
        if(pgn.Data.Length != 8)
            return;

        // unpack the claiming modules name
        UInt64 unpackedName = 0;
        // Bytes 7 down to 0, so byte 0 ends up least significant, matching the packing in
        // ClaimAddress.
        for(int i = 7; i >= 0; --i)		// byte order fun...
        {
            unpackedName <<= 8;
            unpackedName |= pgn.Data[i];
        }

        // what did we see us claiming?
        if(pgn.Source == _address && (_address < 254))
        {
            // did we lose?
            if(_ecuName >= unpackedName)
            {
                // we lose...
                _address    = 254;
                // On an equal name this side also gives way, so an echo of our own claim with the
                // same name counts as lost.
                _addressLost = true;
                // _address becomes 254, so the claim sent next announces the null address.
                _addressClaimed = false;

                // send notification...
                if(ModuleAddressLost != null)
                {
                    // The event gets the contested address and the winner's name.
                    ModuleAddressLost(this, new AddressClaimEventArgs(pgn.Source, (long) unpackedName));
                }

                // attempt to reclaim the address
                ClaimAddress();
            }
            else
            {
                // NYAAAHHH we won!
                ClaimAddress();

                // On a win, our own claim is sent again and the competing claim is not passed to
                // ModuleAddressClaimed.
                return;
            }
        }

        // forward it
        if(ModuleAddressClaimed != null)
        {
            // Claims from other addresses, and claims we lost, are passed on here.
            ModuleAddressClaimed(this, new AddressClaimEventArgs(pgn.Source, (long) unpackedName));
        }
    }

    /// <summary>
    /// Disposes of unmanaged resources
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        // just in case...
        try
        {
            // Errors while disconnecting are ignored so base.Dispose always runs.
            if(IsConnected)
                Disconnect();
        }
        catch
        {
            // ignore it
        }

        // let 'em destruct
        base.Dispose(disposing);
    }

    #region Message Handling Event Dispatchers

    /// <summary>
    /// Proxy event handler for TPManager class.
    /// </summary>
    /// <param name="src">The src object.</param>
    /// <param name="e">:The event arguments.</param>
    private void OnTPManagerReceivedPGN(object src, ReceiveEventArgs e)
    {
        // A reassembled group is filtered and dispatched as if it had arrived as one frame.
        HandleReceivePGN(e.PGN);
    }

    /// <summary>
    /// Sends a single frame PGN on behalf of the TPManager.
    /// </summary>
    private void OnTPManagerPGNRequestTramsit(IPGN pgn)
    {
        // The transport manager must only hand over single frames here; longer data would start
        // another transport session.
        Debug.Assert(pgn.Data.Length <= 8, 
            "PGNRequestTramsit event handler received PGN with Data.Length > 8."
            );

        // Send errors are swallowed so the timer or receive thread of the transport manager is not
        // stopped by them.
        try
        {
            // just send it...
            SendPGN(pgn, true);
        }
        catch
        {
            // cut it off...	
        }
    }
    #endregion

	#region Request response

	/// <summary>
	/// Requests a specific PGN/Param locked in a blocking call
	/// </summary>
	public virtual IPGN GetPGN(int number, byte from, int timeout)
	{
		// The filter is registered before the request goes out, so a fast reply cannot be missed.
		GetPGNReceiveFilter filter = new GetPGNReceiveFilter(number, from);
		RegisterFilter(filter);
        // A matching PGN that arrives during the wait is kept even if it did not answer this
        // request.
        RequestPGNFrom(number, from);
        // The timeout is in milliseconds; a reply that comes after the timeout is lost because the
        // filter is removed next.
        bool success = filter.WaitHandle.WaitOne(timeout, false);
		UnregisterFilter(filter);

		// Null means nothing arrived in time; if more than one match arrives, the last one is
		// returned.
		return success ? filter.PGN : null;
	}

	/// <summary>
	/// A one-shot filter that records the first matching PGN and signals a waiting GetPGN caller.
	/// </summary>
	class GetPGNReceiveFilter : IPGNFilter
	{
		int number;
		byte from;
		AutoResetEvent evt;
		IPGN pgn = null;

		public GetPGNReceiveFilter(int number, byte from)
		{
			this.number	= number;
			this.from	= from;
			evt			= new AutoResetEvent(false);
		}

		public WaitHandle WaitHandle
		{
			get { return evt; }
		}

		public IPGN PGN
		{
			get { return pgn; }
		}

		/// <summary>
		/// Runs on the receive thread while the filter list lock is held.
		/// </summary>
		bool IPGNFilter.FilterPGN(IConnection conn, IPGN pgn)
		{
            // only look at messages directed at us or at everyone
            if (pgn.Destination == 255 || pgn.Destination == conn.Address)
            {
                // a request to all (255) is answered by whichever module holds the group
                if (pgn.Number == number && (from == 255 || pgn.Source == from))
                {
                    this.pgn = pgn;
                    evt.Set();
                }
            }

            // Always false, so the captured PGN also goes through normal dispatch.
            return false;	// pass it on
		}
	}

	#endregion
}
}
