/*
 * Declares the COM-exposed core J1939 contracts. A connection sits on a CAN channel, holds a
 * source address and 64-bit module name, and raises lifecycle, address-claim, PGN and request
 * events. IPGN is the message shape passed through SendPGN, GetPGN and filters. A trouble-code
 * view and the delegates for receive and request events round it out.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleZo.J1939
{
    [ComVisible(true)]
    [Guid("ee58729a-b1fc-4d87-94fe-d1b70f5e0a75")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IConnection
    {
        event EventHandler Connected;
        event EventHandler Connecting;
        event EventHandler Disconnected;
        event EventHandler Disconnecting;

        event AddressClaimEventHandler ModuleAddressClaimed;
        event AddressClaimEventHandler ModuleAddressLost;
        event ReceiveEventHandler ReceivedPGN;
        event RequestEventHandler ReceivedPGNRequest;

        CAN.IChannel Channel { get; set; }
        byte Address { get;  set; }
        bool AddressClaimed { get; }
        bool IsConnected { get; }
        /// <summary>
        /// A J1939 NAME is 64 bits wide, which is why this is a long rather than an int.
        /// </summary>
        long ModuleName { get; set; }

        void Connect();

        void Disconnect();
        /// <summary>
        /// Waits up to timeout for the given PGN from the given source address; the unit and the
        /// result on timeout depend on the implementation.
        /// </summary>
        IPGN GetPGN(int number, byte from, int timeout);

        void RequestPGN(int Number);
        void RequestPGNFrom(int Number, byte sendRequestTo);

        void SendPGN(IPGN pgn);

        /// <summary>
        /// Each registered filter is handed the connection and the PGN and answers with a bool.
        /// </summary>
        void RegisterFilter(IPGNFilter theFilter);
        void UnregisterFilter(IPGNFilter theFilter);
    }

    [ComVisible(true)]
    [Guid("84ccf2b2-8040-45ac-a27d-4e70c32dc785")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPGN
    {
        byte Priority { get; set; }
        byte Source { get; set; }
        byte Destination { get; set; }
        int Number { get; set; }
        byte[] Data { get; set; }
        CAN.IMessage GetCANMessage();
        /// <summary>
        /// Takes the source address as an argument instead of reading it from Source.
        /// </summary>
        CAN.IMessage GetCANMessageWithSA(byte source);
    }

    [ComVisible(true)]
    [Guid("5c09f3e0-1a19-4c0a-8258-30a4170239fe")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPGNFilter
    {
        bool FilterPGN(IConnection conn, IPGN pgn);
    }

    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface ITroubleCode
    {
        int Spn { get; }
        int Fmi { get; }
        int OccurrenceCount { get; }
        string PCode { get; }
    }

    [ComVisible(true)]
    public delegate void ReceiveEventHandler(object src, ReceiveEventArgs e);

    [ComVisible(true)]
    public delegate void RequestEventHandler(object src, RequestEventArgs e);
}
