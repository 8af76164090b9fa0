using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Security.AccessControl;

namespace SelleZo.CAN
{
    /// <summary>
    /// Represents a CAN device type.
    /// </summary>
    [ComDefaultInterface(typeof(IDeviceInfo))]
    [Guid("bcbc86f8-a521-4ad8-bd88-2a222c6d4c2b")]
    [ClassInterface(ClassInterfaceType.None)]
    [Serializable()]
    public sealed class DeviceInfo : IDeviceInfo
    {
        /// <summary>
        /// Holds the name of the registry key that stores registered devices.
        /// </summary>
        private const String cRegKeyPath = @"SOFTWARE\SelleZo\CAN\RegisteredDevices-2";

        /// <summary>
        /// Name.
        /// </summary>
        private String mDeviceName;
        /// <summary>
        /// Friendly name.
        /// </summary>
        private String mDeviceFriendlyName;
        /// <summary>
        /// Assembly- and Namespace qualified type name.
        /// </summary>
        private String mDeviceTypeName;
        /// <summary>
        /// Device guid.
        /// </summary>
        private System.Guid mDeviceGuid;

        /// <summary>
        /// Creates a new DeviceInfo.
        /// </summary>
        private DeviceInfo(String DeviceName, String DeviceFriendlyName, String DeviceTypeName, Guid DeviceGuid)
        {
            mDeviceName = DeviceName;
            mDeviceFriendlyName = DeviceFriendlyName;
            mDeviceGuid = DeviceGuid;
            mDeviceTypeName = DeviceTypeName;
        }

        /// <summary>
        /// Gets the devices name (should be unique but is not necessary).
        /// </summary>
        public String Name 
        {
            get
            {
                return mDeviceName;
            }
        }

        /// <summary>
        /// Gets the devices friendly textual description.
        /// </summary>
        public String FriendlyName
        {
            get
            {
                return mDeviceFriendlyName;
            }
        }

        /// <summary>
        /// Gets the devices guid.
        /// </summary>
        public System.Guid Guid
        {
            get
            {
                return mDeviceGuid;
            }
        }

        /// <summary>
        /// Gets the devices class name.
        /// </summary>
        public String DeviceTypeName
        {
            get
            {
                return mDeviceTypeName;
            }
        }

        /// <summary>
        /// Gets the devices System.Type.
        /// </summary>
        public Type DeviceType
        {
            get
            {
                // The type name is resolved case-insensitively and throws if the type cannot be
                // found or loaded, so a stale registry entry fails here rather than returning
                // null.
                return (Type.GetType(this.DeviceTypeName, true,true));
            }
        }

        /// <summary>
        /// Creates an instance of the currently defined device.
        /// </summary>
        /// <returns></returns>
        public IDevice CreateDevice()
        {
            IDevice dev;
            try
            {
                // A type without a public parameterless constructor makes CreateInstance throw; a
                // type that loads but does not implement IDevice yields null from the cast.
                dev = Activator.CreateInstance(this.DeviceType) as IDevice;
                if (dev == null)
                    throw new InvalidCastException("The specified device is not a CAN device (IDevice not implemented)!");
                return dev;
            }
            catch (System.Reflection.TargetInvocationException ti)
            {
                // Rethrowing the inner exception surfaces the device constructor's own error,
                // though its original stack trace is replaced.
                if (ti.InnerException != null) throw ti.InnerException;
                throw new Exception("CreateInstance failed.");
            }
        }

        /// <summary>
        /// Extracts data neccessary for device info created from a System.Type.
        /// </summary>
        /// <param name="t">The System.Type to process.</param>
        /// <param name="name">Informs about the name of the device. May be empty if no DeviceNameAttribute is given in the type.</param>
        /// <param name="desc">Informs about the devices description.</param>
        /// <param name="guid">The string representation of the devices guid.</param>
        /// <returns>Returns true if the given type contains valid CAN device information. False if the passed type is not a CAN device type.</returns>
        private static Boolean GetDeviceTypeInfo(Type t, out String name, out String desc, out String guid)
        {
            DeviceGuidAttribute[] la1 = (DeviceGuidAttribute[])t.GetCustomAttributes(typeof(DeviceGuidAttribute), false);
            DeviceNameAttribute[] la2 = (DeviceNameAttribute[])t.GetCustomAttributes(typeof(DeviceNameAttribute), false);
            DeviceFriendlyNameAttribute[] la3 = (DeviceFriendlyNameAttribute[])t.GetCustomAttributes(typeof(DeviceFriendlyNameAttribute), false);

            name = String.Empty;
            desc = String.Empty;
            guid = String.Empty;

            // Only the guid attribute is mandatory; name and description stay empty when their
            // attributes are missing.
            if (la1.Length < 1) return false;
            // The guid is upper-cased so the same device always maps to the same registry key name
            // regardless of how the attribute spells it.
            guid = la1[0].Guid.ToUpper();

            if (la2.Length > 0) name = la2[0].Name;
            if (la3.Length > 0) desc = la3[0].Description;
            return true;
        }

        /// <summary>
        /// Creates a DeviceInfo structure from the passed type.
        /// If a valid CAN device type is given the call is successfull.
        /// </summary>
        /// <param name="t">The System.Type from which the DeviceInfo shall be created.</param>
        /// <returns>Returns a DeviceInfo structure containing the info of the passed type.</returns>
        private static DeviceInfo FromType(Type t)
        {
            String dname, dfname, dtn;
            if (!GetDeviceTypeInfo(t, out dname, out dfname, out dtn))
            {
                throw new InvalidOperationException("The specified type is not a valid CAN device type or it is missing the DeviceGuid attribute.");
            }
            // The guid string comes from the attribute and is parsed here, so a malformed
            // attribute value throws a FormatException to the caller.
            return new DeviceInfo(dname,dfname,t.AssemblyQualifiedName,new Guid(dtn));
        }


        /// <summary>
        /// Enumerates the default/known CAN devices and adds them to the passed list.
        /// </summary>
        /// <param name="listDevs">The list to store the devices in.</param>
        private static void GetDefaultDevices(List<DeviceInfo> listDevs)
        {
            // Kvaser device
            try
            {
                // Each built-in device is added in its own try block so one type that fails to
                // load or lacks a guid attribute does not hide the others.
                listDevs.Add(DeviceInfo.FromType(typeof(SelleZo.CAN.Kvaser.KvaserCanDevice)));
            }
            catch
            {
            }

            // IFAK USB CAN
#if IFAK // no IfakCANDevice source: left out of the build
            try
            {
                listDevs.Add(DeviceInfo.FromType(typeof(SelleZo.CAN.Ifak.IfakCANDevice)));
            }
            catch
            {
            }
#endif

            // Vector CAN adapters.
            try
            {
                listDevs.Add(DeviceInfo.FromType(typeof(SelleZo.CAN.Vector.VectorCANDevice)));
            }
            catch
            {
            }
        }


        /// <summary>
        /// Gets an array of registered/known CAN device types.
        /// </summary>
        /// <returns>Returns an array of DeviceInfo structures containing all available CAN device types.</returns>
        public static DeviceInfo[] GetRegisteredDevices()
        {
            List<DeviceInfo> listDevs = new List<DeviceInfo>();
            // Built-in devices come first, so lookups by name or guid return a built-in entry
            // before a registered one with the same key.
            DeviceInfo.GetDefaultDevices(listDevs);
            try
            {
                RegistryKey hkLM;
                // If the key does not exist, OpenSubKey returns null and the next call throws; the
                // outer catch then returns just the built-in devices.
                hkLM = Registry.LocalMachine.OpenSubKey(cRegKeyPath, RegistryKeyPermissionCheck.Default, RegistryRights.ExecuteKey);
                String[] keyNames = hkLM.GetSubKeyNames();
                foreach (String thisKey in keyNames)
                {
                    // Subkey names must parse as guids; any other subkey is skipped.
                    if ((thisKey == null) || (thisKey == String.Empty))
                        continue;

                    RegistryKey regCLSID = hkLM.OpenSubKey(thisKey);
                    Guid lguid = Guid.Empty;
                    try
                    {
                        lguid = new Guid(thisKey);
                    }
                    catch
                    {
                        continue;
                    }


                    String typeName = regCLSID.GetValue(null, String.Empty).ToString();
                    String friendlyName = regCLSID.GetValue("Name", String.Empty).ToString();
                    String friendlyDesc = regCLSID.GetValue("FriendlyName", String.Empty).ToString();
                    // An entry without a default value has no type to create and is left out.
                    if (typeName == null || typeName == String.Empty)
                       continue;

                    // Entries are not checked against the built-in list, so a device registered
                    // under a built-in guid appears twice.
                    listDevs.Add(new DeviceInfo(friendlyName, friendlyDesc, typeName, lguid));                    

                    regCLSID.Close();
                }
                // Any registry failure abandons the remaining entries but keeps those already
                // added.
                hkLM.Close();
            }
            catch (Exception)
            {
            }

            return listDevs.ToArray();
        }

        /// <summary>
        /// Gets an array of registered/known CAN device types.
        /// </summary>
        /// <remarks>Deprecated. Use GetRegisteredDevices() instead.</remarks>
        /// <returns>Returns an array of DeviceInfo structures containing all available CAN device types.</returns>
        public static DeviceInfo[] GetDevices()
        {
            return GetRegisteredDevices();
        }

        /// <summary>
        /// Gets the device by its name.
        /// </summary>
        /// <param name="name">The name to search for.</param>
        /// <returns>Returns the DeviceInfo with the given name or null if no such device was found.</returns>
        public static DeviceInfo GetDeviceInfo(String name)
        {
            // Every lookup re-reads the registry and rebuilds the list, so newly registered
            // devices are seen without restarting.
            DeviceInfo[] devList = GetDevices();

            foreach (DeviceInfo di in devList)
            {
                // Matching ignores case; a null name throws, and a device with no name attribute
                // only matches an empty name.
                if (di.Name.ToLower() == name.ToLower()) return di;
            }

            return null;
        }

        /// <summary>
        /// Gets the device by its id.
        /// </summary>
        /// <param name="aGuid">The Guid to look for.</param>
        /// <returns>Returns the device we found or returns null if not found.</returns>
        public static DeviceInfo GetDeviceInfo(Guid aGuid)
        {
            DeviceInfo[] devList = GetDevices();

            foreach (DeviceInfo di in devList)
            {
                if (di.Guid == aGuid) return di;
            }

            return null;
        }

        /// <summary>
        /// Gets the device by a type.
        /// </summary>
        /// <param name="aType">The type we're looking for.</param>
        /// <returns>Returns a devices on success, otherwise returns null.</returns>
        public static DeviceInfo GetDeviceInfo(Type aType)
        {
            String dname, dfname, dtn;
            if (!GetDeviceTypeInfo(aType, out dname, out dfname, out dtn))
            {
                // Unlike the name and guid lookups, this overload never returns null; it throws
                // for a type without a guid attribute.
                throw new ArgumentException("The guiven type is not a CAN device type.");
            }
            return new DeviceInfo(dname, dfname, aType.AssemblyQualifiedName, new Guid(dtn));
        }

        /// <summary>
        /// Registers a new CAN device by name.
        /// Device name must implement IDevice and have a valid DeviceGuidAttribute attached.
        /// </summary>
        /// <param name="devTypeName"></param>
        public static void RegisterDevice(String devTypeName)
        {
            RegisterDevice(Type.GetType(devTypeName,true,true));
        }

        /// <summary>
        /// Registers a new CAN device by type.
        /// Type must implement IDevice and have a valid DeviceGuidAttribute attached.
        /// </summary>
        /// <param name="devType"></param>
        public static void RegisterDevice(Type devType)
        {
            object[] la1 = devType.GetCustomAttributes(typeof(DeviceGuidAttribute), false);
            object[] la2 = devType.GetCustomAttributes(typeof(DeviceNameAttribute), false);
            object[] la3 = devType.GetCustomAttributes(typeof(DeviceFriendlyNameAttribute), false);

            if (la1.Length < 1)
            {
                throw new InvalidOperationException("Cannot register device without a DeviceGuid attribute");
            }

            String devName = String.Empty;
            String devFriendlyName = String.Empty;
            String devGuid = ((DeviceGuidAttribute)la1[0]).Guid.ToUpper();
            // ToString is called on the attribute object, not its Name or Description property, so
            // the stored text is whatever the attribute's ToString returns.
            if (la2.Length > 0) devName = la2[0].ToString();
            if (la3.Length > 0) devFriendlyName = la3[0].ToString();

            // Writing under the local machine hive needs administrative rights; without them
            // CreateSubKey throws to the caller.
            RegistryKey hklm = Registry.LocalMachine.CreateSubKey(cRegKeyPath);
            RegistryKey hkguid = hklm.CreateSubKey(devGuid);
            // The default value holds the assembly-qualified type name that GetRegisteredDevices
            // later resolves with Type.GetType.
            hkguid.SetValue(null, devType.AssemblyQualifiedName);
            hkguid.SetValue("Name", devName);
            hkguid.SetValue("FriendlyName", devFriendlyName);

            hklm.Close();
            hkguid.Close();
        }
    }


	/// <summary>
	/// An information provider for COM clients.
	/// </summary>
	[Guid("80f67d61-28cf-4a39-a03c-c638c040053b")]
	[ComDefaultInterface(typeof(IDeviceInfo))]
	[ClassInterface(ClassInterfaceType.None)]
	public class CANDeviceInformationProvider : ICANDeviceInformationProvider
	{
		IDeviceInfo ICANDeviceInformationProvider.DeviceInfoFromGuid(Guid guid)
		{
			return (IDeviceInfo)DeviceInfo.GetDeviceInfo(guid);
		}
		
		IDeviceInfo ICANDeviceInformationProvider.DeviceInfoFromName(string name)
		{
			return (IDeviceInfo)DeviceInfo.GetDeviceInfo(name);
		}
		
		IDeviceInfo ICANDeviceInformationProvider.DeviceInfoFromType(string type)
		{
			// Type.GetType without throwOnError returns null for an unknown name, which
			// GetDeviceTypeInfo then dereferences.
			return (IDeviceInfo)DeviceInfo.GetDeviceInfo(Type.GetType(type));
		}
		
		IDeviceInfo[] ICANDeviceInformationProvider.GetKnwonDevices()
		{
			return (IDeviceInfo[])DeviceInfo.GetDevices();
		}
	}


}
