namespace SelleZo.CAN {
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Event for catching received CAN frames.
/// </summary>
[ClassInterface(ClassInterfaceType.AutoDispatch)]
[Serializable()]
public class CANEventArgs : EventArgs {
public enum EventType {
Receive = 0,
/// <summary>
/// TransmitNotify takes the value 1, following Receive.
/// </summary>
TransmitNotify
}
/// <summary>
/// The message.
/// </summary>
public readonly IMessage EventMessage;
/// <summary>
/// The cause of the event.
/// </summary>
public readonly EventType Cause;
/// <summary>
/// Creates a new CANEventArgs.
/// </summary>
/// <param name="type">The type (cause) of the message.</param>
/// <param name="msg">The message.</param>
public CANEventArgs(EventType type, IMessage msg)
{
Cause = type;
EventMessage = msg;
}
}

/// <summary>
/// Event for catching error events.
/// </summary>
[ClassInterface(ClassInterfaceType.AutoDispatch)]
[Serializable()]
public class CANErrorEventArgs : EventArgs {
private string _message;
private int _errorCode;
private int _messagesRXed;
private int _spot;
/// <summary>
/// The error associated with this event.
/// </summary>
public string Message {
get {
return _message;
}
}
/// <summary>
/// Creates a new CANErrorEventArgs.
/// </summary>
/// <param name="message">The error message text.</param>
public CANErrorEventArgs( string message )
{
_message = message;
}
/// <summary>
/// Creates a new CANErrorEventArgs with the device's error code, the number of messages
/// received before the error and the place in the device where it arose.
/// </summary>
public CANErrorEventArgs( string message, int errorCode, int messagesRXed, int spot )
{
_message = message;
_errorCode = errorCode;
_messagesRXed = messagesRXed;
_spot = spot;
}
/// <summary>
/// The device's error code (0 when the device gives none).
/// </summary>
public int ErrorCode {
get {
return _errorCode;
}
}
/// <summary>
/// The number of messages the channel had received when the error arose.
/// </summary>
public int MessagesRXed {
get {
return _messagesRXed;
}
}
/// <summary>
/// Where in the device the error arose (0 when not given).
/// </summary>
public int spot {
get {
return _spot;
}
}
}

/// <summary>
/// Event for catching bus state change events.
/// </summary>
[ClassInterface(ClassInterfaceType.AutoDispatch)]
[Serializable()]
public class CANBusStateEventArgs : EventArgs {
/// <summary>
/// The associated CAN bus state.
/// </summary>
public readonly CANBusState State;
/// <summary>
/// Creates a new CANBusStateEventArgs.
/// </summary>
/// <param name="theState">The CANBusState which side this event.</param>
public CANBusStateEventArgs(CANBusState theState)
{
State = theState;
}
}
}
