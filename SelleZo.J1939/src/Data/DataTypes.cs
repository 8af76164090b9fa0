/*
 * Declares the contracts for parameter-level data on top of a J1939 connection. One is a
 * connection that also carries a parameter database and group-data events. Another is a COM-usable
 * object list. A builder emits a data-object type at run time, and a provider creates objects of
 * that type and attaches them to a connection.
 */
using System;
using System.Reflection.Emit;
using System.Runtime.InteropServices;

namespace SelleZo.J1939.Data
{
	[ComVisible(false)]
	[Guid("ce7d7e4f-ef95-48ab-a6e6-a1823d4a1b1c")]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IDataConnection : IConnection
	{
		ParameterDB Database { get; }
		event EventHandler<ReceiveDataEventArgs> ReceivedGroupData;
		bool EnableRequests { get; set; }
	}

    [ComVisible(true)]
    [Guid("3B3F078F-1A8A-4865-9F22-D8AA5263C2A8")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IObjectCollection : System.Collections.IEnumerable
    {
        int Count
        {
            get;
        }
        object this[int index]
        {
            get;
        }
        void Add(object obj);
        void AddRange(System.Collections.IEnumerable enumerable);
        void Insert(int index, object obj);

        void Remove(object obj);

        void Clear();
    }

    [ComVisible(true)]
    [Guid("C5A90AFB-6E6B-4468-852F-DDFB8269E99F")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IJ1939NetworkDataObject
    {
        /// <summary>
        /// Hidden from COM because a generic EventHandler&lt;T&gt; cannot be exposed through a COM
        /// interface, even though the rest of the interface is visible.
        /// </summary>
        [ComVisible(false)]
        EventHandler<ReceiveDataEventArgs> EventHandler
        {
            get;
        }
    }

    public interface IJ1939NetworkDataObjectBuilder
    {
        System.Type GetDataObjectType();
        /// <summary>
        /// The returned AssemblyBuilder is the dynamic assembly the emitted type lives in, so it
        /// can be kept or saved together with the type.
        /// </summary>
        AssemblyBuilder GetDataObjectAssembly();
    }

    public interface IJ1939NetworkDataObjectProvider
    {
        object CreateDataObject();
        object CreateConnectedDataObject(IDataConnection connection);
        /// <summary>
        /// Attaches an object that already exists to a connection, whereas
        /// CreateConnectedDataObject both creates and attaches in one call.
        /// </summary>
        void ConnectObject(IDataConnection connection, object dataObject);
    }
}
