using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace SelleZo.J1939.Data
{
	#region ParameterDB
	/// <summary>
	/// Represents the top-level XML object.
	/// </summary>
	[System.Xml.Serialization.XmlSchemaProviderAttribute("GetXMLSchema")]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = "urn:schemas-sellezo-com:J1939-parameter-database", ElementName = "J1939ParameterDB", IsNullable = false)]
	[Serializable]
	public class ParameterDB : IXmlSerializable {
		////
		//// Data
		////

		/// <summary>
		/// This is a list of the various modules the database can describe. Each module contains
		/// information such as the source address for the module as well as the set of groups which
		/// that module supports.
		/// </summary>
		public IList<Module> Modules {
			get {
				return modules;
			}
		}
		/// <summary>
		/// This is the list of recorded pids that is not associated with any module.  To be
		/// recorded this list only contains the group and names of the pids in the group.
		/// </summary>
		public IList<RecorderList> RecorderPids {
			get
			{
				return recorderPids;
			}
		}

		/// <summary>
		/// This is the list of groups per message. Each group represents a particular request/reply message exchange to get a set of parameters from the specific module.
		/// </summary>
		public IList<Group> Groups {
			get {
				return groups;
			}
		}

		////
		//// Most common API calls
		////

		/// <summary>
		/// Locate a specific named parameter (Pid).
		/// Searches all groups in all modules for the Pid, returning it.
		/// </summary>
		/// <returns>A parameter value.</returns>
		/// <exception cref="IndexOutOfRangeException">This Group or Pid cannot be found.</exception>
		/// <param name="pidRef">pidRef references a Group and Pid name.</param>
		public Pid FindPid(PidRef pidRef) {
			// Throws IndexOutOfRangeException both when the group is missing and when the group
			// has no Pid of that name. Only the first Pid with a matching name is returned.
			Group group = FindGroup(pidRef.Group);

			foreach (Pid pid in group.Pids)
				if (pid.Name == pidRef.Pid)
					return pid;

			throw new IndexOutOfRangeException();
		}
		/// <summary>
		/// Tries to locate a specific named parameter (Pid).
		/// Searches all groups in all modules for the Pid, returning null if it can't find it.
		/// </summary>
		/// <returns>A parameter value, or null if not found.</returns>
		/// <param name="pidRef">pidRef references a Group and Pid name.</param>
		public Pid TryFindPid(PidRef pidRef) {
			// Unlike FindPid, a missing group gives null here rather than an exception.
			Group group = TryFindGroup(pidRef);
			if (group == null)
				return null;

			foreach (Pid pid in group.Pids)
				if (pid.Name == pidRef.Pid)
					return pid;

			return null;
		}

		/// <summary>
		/// Locate a module by its source address.
		/// </summary>
		/// <exception cref="IndexOutOfRangeException">This Module cannot be found by Address.</exception>
		/// <returns>Requested Module.</returns>
		/// <param name="address">Source address of the module.</param>
		/// <remarks>If address is off wire, call TargetModuleAddress to get byte location.</remarks>
		public Module FindModule(byte address) {
			// Several modules may share one address, one per engine-controller type. The module
			// whose name matches CAN.Global.ECUType wins. Entries named for another controller
			// type are skipped. Any other module at the address is returned as soon as it is
			// reached, so list order decides between such entries.
			foreach (Module module in Modules) {
                if (module.Address == address)
                {
                    if (CAN.Global.ECUType == (int)CAN.Global.ECUtypes.S3000 && module.Name == "S3000") return module;
                    if (CAN.Global.ECUType == (int)CAN.Global.ECUtypes.MEFI5 && module.Name == "MEFI5") return module;
                    if (CAN.Global.ECUType == (int)CAN.Global.ECUtypes.MEFI6 && module.Name == "MEFI6") return module;
                    if (CAN.Global.ECUType == (int)CAN.Global.ECUtypes.A36 && module.Name == "A36") return module;

                    // The empty block ends this iteration just as continue does. An "S3000" module
                    // is therefore never returned unless the type is S3000.
                    if ((CAN.Global.ECUType != (int)CAN.Global.ECUtypes.S3000) && module.Name == "S3000") { }
                    else if ((CAN.Global.ECUType != (int)CAN.Global.ECUtypes.MEFI5) && module.Name == "MEFI5") { continue; }
                    else if ((CAN.Global.ECUType != (int)CAN.Global.ECUtypes.MEFI6) && module.Name == "MEFI6") { continue; }
                    else if ((CAN.Global.ECUType != (int)CAN.Global.ECUtypes.A36) && module.Name == "A36") { continue; }
                    else return module;
                }
            }

			// Reached when no module has the address, or when every module at that address belongs
			// to another controller type.
			throw new IndexOutOfRangeException();
		}
		/// <summary>
		/// Try to locate a module by its source address.
		/// </summary>
		/// <returns>Requested Module or null if not found.</returns>
		/// <param name="address">Source address of the module.</param>
		/// <remarks>If address is off wire, call TargetModuleAddress to get byte location.</remarks>
		public Module TryFindModule(byte address) {
			foreach (Module module in Modules)
            {
				// Same selection as FindModule(byte), with two differences: this returns null
				// instead of throwing, and the S3000 test below uses ">" rather than "!=".
				if (module.Address == address)
                {
                    if (CAN.Global.ECUType == (int)CAN.Global.ECUtypes.S3000 && module.Name == "S3000") return module;
                    if (CAN.Global.ECUType == (int)CAN.Global.ECUtypes.MEFI5 && module.Name == "MEFI5") return module;
                    if (CAN.Global.ECUType == (int)CAN.Global.ECUtypes.MEFI6 && module.Name == "MEFI6") return module;
                    if (CAN.Global.ECUType == (int)CAN.Global.ECUtypes.A36 && module.Name == "A36") return module;

                    // An "S3000" module is skipped only when ECUType compares greater than S3000.
                    // Otherwise none of the later tests match its name, so it reaches the final
                    // else and is returned.
                    if ((CAN.Global.ECUType > (int)CAN.Global.ECUtypes.S3000) && module.Name == "S3000") { }
                    else if ((CAN.Global.ECUType != (int)CAN.Global.ECUtypes.MEFI5) && module.Name == "MEFI5") { continue; }
                    else if ((CAN.Global.ECUType != (int)CAN.Global.ECUtypes.MEFI6) && module.Name == "MEFI6") { continue; }
                    else if ((CAN.Global.ECUType != (int)CAN.Global.ECUtypes.A36) && module.Name == "A36") { continue; }
                    else return module;
                }
            }
            return null;
		}

		/// <summary>
		/// Locate a module by its name.
		/// </summary>
		/// <exception cref="IndexOutOfRangeException">The module cannot be found.</exception>
		/// <returns>The requested Module.</returns>
		/// <param name="name">The requested module's name.</param>
		public Module FindModule(string name) {
			foreach (Module module in Modules) {
				if (module.Name == name) {
					return module;
				}
			}

			throw new IndexOutOfRangeException();
		}
		/// <summary>
		/// Try to locate a module by its name.
		/// </summary>
		/// <returns>The requested Module or null if not found.</returns>
		/// <param name="name">The requested module's name.</param>
		public Module TryFindModule(string name) {
			foreach (Module module in Modules) {
				if (module.Name == name) {
					return module;
				}
			}

			return null;
		}

		/// <summary>
		/// Locate a group by its name.
		/// </summary>
		/// <exception cref="IndexOutOfRangeException">The group cannot be found.</exception>
		/// <returns>The Group for requested group.</returns>
		/// <param name="pidRef">pidRef</param>
		[SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
		public Group FindGroup(PidRef pidRef) {
			foreach (Group group in Groups)
				if (group.Name == pidRef.Group)
					return group;

			throw new IndexOutOfRangeException();
		}
		/// <summary>
		/// Try to locate a group by its name.
		/// </summary>
		/// <returns>The Group for requested group or null if not found.</returns>
		/// <param name="pidRef">PidRef</param>
		public Group TryFindGroup(PidRef pidRef) {
			return TryFindGroup(pidRef.Group);
		}

		/// <summary>
		/// Locate a group by its index.
		/// </summary>
		/// <returns>The Group for requested group.</returns>
		/// <param name="number">The requested group's index.</param>
		public Group FindGroup(int number) {
			// This is a list index, not Group.Number. An index outside 0..Count-1 throws
			// ArgumentOutOfRangeException from the list.
			return Groups[number];
		}
		/// <summary>
		/// Try to locate a group by its number.
		/// </summary>
		/// <returns>The Group for requested group or null if not found.</returns>
		/// <param name="number">The requested group's number.</param>
		public Group TryFindGroup(int number) {
			// Matches on Group.Number, so several groups can share a number. DM19 has one group
			// per controller family. MEFI5 and MEFI6 both use "MEFI_DM19". A group with a non-DM19
			// name is returned on the first number match.
			foreach (Group group in Groups) {
				if (group.Number == number) {
                    if ((group.Name == "S3000_DM19") || (group.Name == "MEFI_DM19") || (group.Name == "A36_DM19"))
                    {
                        if (CAN.Global.ECUType == (int)CAN.Global.ECUtypes.S3000 && group.Name == "S3000_DM19") return group;
                        if (CAN.Global.ECUType == (int)CAN.Global.ECUtypes.MEFI5 && group.Name == "MEFI_DM19") return group;
                        if (CAN.Global.ECUType == (int)CAN.Global.ECUtypes.MEFI6 && group.Name == "MEFI_DM19") return group;
                        if (CAN.Global.ECUType == (int)CAN.Global.ECUtypes.A36 && group.Name == "A36_DM19") return group; 

                        // As in TryFindModule, "S3000_DM19" is skipped only when ECUType compares
                        // greater than S3000. Otherwise it falls through and is returned.
                        if ((CAN.Global.ECUType > (int)CAN.Global.ECUtypes.S3000) && group.Name == "S3000_DM19") { }
                        else if ((CAN.Global.ECUType != (int)CAN.Global.ECUtypes.MEFI5) && group.Name == "MEFI_DM19") { continue; }
                        else if ((CAN.Global.ECUType != (int)CAN.Global.ECUtypes.MEFI6) && group.Name == "MEFI_DM19") { continue; }
                        else if ((CAN.Global.ECUType != (int)CAN.Global.ECUtypes.A36) && group.Name == "A36_DM19") { continue; }
                        else return group;
                    }
                    else
                        return group;
                }
			}

			return null;
		}
		/// <summary>
		/// Locate a group by its name.
		/// </summary>
		/// <exception cref="IndexOutOfRangeException">The group cannot be found.</exception>
		/// <returns>The Group for requested group.</returns>
		/// <param name="name">The requested group's name.</param>
		public Group FindGroup(string name)
		{
			foreach (Group group in Groups)
			{
				if (group.Name == name)
					return group;
			}

			throw new IndexOutOfRangeException();
		}
		/// <summary>
		/// Try to locate a group by its name.
		/// </summary>
		/// <returns>The Group for requested group or null if not found.</returns>
		/// <param name="name">The requested group's name.</param>
		public Group TryFindGroup(string name) {
			foreach (Group group in Groups) {
				if (group.Name == name)
					return group;
			}

			return null;
		}
		
		/// <summary>
		/// Loads the default database.
		/// </summary>
		public void LoadDefault() {
			// Load the modules
			using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream(GetType(), "modules.xml")) {
				// The resource is looked up in the namespace of GetType(). A subclass therefore
				// searches its own namespace for modules.xml.
				LoadXml(s);
			}
		}

		////
		//// More advanced API calls, less often used
		////

		/// <summary>
		/// Fires before Load Database beings parsing.
		/// </summary>
		/// <remarks>
		/// This event can be used to provide the user feedback about the progress of loading a
		/// database and may be useful if the implementor wants to clear the contents of the UI
		/// before loading a new database.
		/// </remarks>
		[SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly")]
		public event EventHandler Loading;

		/// <summary>
		/// Fires when Load Database has completed parsing.
		/// </summary>
		/// <remarks>
		/// This event can be used to provide the users feedback about the progress of loading a
		/// database, and acknowledge load completion when the load is performed asynchronousness.
		/// </remarks>
		[SuppressMessage("Microsoft.Design", "CA1009:DeclareEventHandlersCorrectly")]
		public event EventHandler Loaded;

		/// <summary>
		/// Loads an XML Document.
		/// </summary>
		/// <remarks>
		/// This method is thread-safe, and may be called from any thread.
		/// </remarks>
		/// <param name="xmlReader">XML document containing the data.</param>
		public void LoadXml(XmlReader xmlReader) {
			// Fire event
			if (Loading != null)
				Loading(this, EventArgs.Empty);

			// Lock access to this object while we stuff the new groups into it
			lock (this) {
				// Groups, Modules and RecorderPids are emptied before parsing. If parsing fails
				// after this point, the object keeps only what was read before the error.
				Groups.Clear();
				Modules.Clear();
				RecorderPids.Clear();

				// Get an XML Reader
				XmlReaderSettings settings = new XmlReaderSettings();

				settings.IgnoreWhitespace = true;

				// Each element is validated against the embedded schema as it is read. Schema
				// errors surface as exceptions from ReadXml and are wrapped below.
				settings.Schemas.Add(ParameterDBSchema.GetSchema());
				settings.ValidationType = ValidationType.Schema;
				settings.ValidationFlags = XmlSchemaValidationFlags.ReportValidationWarnings;
				// With no resolver, external DTDs and entities are never fetched while reading.
				settings.XmlResolver = null;

				XmlReader reader = XmlReader.Create(xmlReader, settings);

				// Process
				try {
					((IXmlSerializable)this).ReadXml(reader);
				} catch (Exception e) {
					// Line and position come from the validating reader, so they point at the spot
					// where reading stopped. If the reader exposes no line info, the original
					// exception is rethrown unchanged.
					IXmlLineInfo xmli = reader as IXmlLineInfo;

					if (xmli == null)
						throw;

					// The original exception is kept as InnerException for diagnosis.
					throw new Exception(string.Format("There was an error in the XML file at location {0},{1}.", xmli.LineNumber, xmli.LinePosition), e);
				}
			}

			// Fire event
			if (Loaded != null)
				Loaded(this, EventArgs.Empty);
		}

		private List<Module> modules = new List<Module>();

		private List<Group> groups = new List<Group>();

		private List<RecorderList> recorderPids = new List<RecorderList>();

		public ParameterDB() {
		}

		/// <summary>
		/// Loads an XML string.
		/// </summary>
		/// <remarks>
		/// This method is thread-safe, and may be called from any thread.
		/// </remarks>
		/// <param name="xml">String containing XML data.</param>
		public void LoadXml(string xml) {
			LoadXml(new StringReader(xml));
		}

		/// <summary>
		/// Loads an XML file from a TextReader.
		/// </summary>
		/// <remarks>
		/// This method is thread-safe, and may be called from any thread.
		/// </remarks>
		/// <param name="txtReader">Textreader containing XML data.</param>
		public void LoadXml(TextReader txtReader) {
			// The resolver is cleared on the inner reader too, so neither layer resolves external
			// resources.
			LoadXml(new XmlTextReader(txtReader) { XmlResolver = null });
		}

		/// <summary>
		/// Loads an XML file from a stream.
		/// </summary>
		/// <remarks>
		/// This method is thread-safe, and may be called from any thread.
		/// </remarks>
		/// <param name="input">Stream containing XML data.</param>
		public void LoadXml(Stream input) {
			LoadXml(new XmlTextReader(input) { XmlResolver = null });
		}

		/// <summary>
		/// Loads a XML file into the groups structure.
		/// </summary>
		/// <remarks>
		/// This method is thread-safe, and may be called from any thread.
		/// </remarks>
		/// <param name="fileName">Filename containing XML data.</param>
		public void LoadFrom(string fileName) {
			// The file is read with StreamReader's default encoding detection, which falls back to
			// UTF-8.
			using (StreamReader reader = new StreamReader(fileName)) {
				LoadXml(reader);
			}
		}

		/// <summary>
		/// Writes an XML file of this structure using an XmlWriter.
		/// </summary>
		/// <param name="xmlWriter">XmlWriter to use.</param>
		public void WriteXml(XmlWriter xmlWriter) {
			xmlWriter.WriteStartDocument();

			// The root element is written here; the interface WriteXml writes only children. It
			// must stay paired with the WriteEndElement below.
			xmlWriter.WriteStartElement("J1939ParameterDB", ParameterDBSchema.Namespace);

			((IXmlSerializable)this).WriteXml(xmlWriter);

			xmlWriter.WriteEndElement();

			xmlWriter.WriteEndDocument();
		}
		/// <summary>
		/// Writes an XML string to txtWriter.
		/// </summary>
		/// <param name="txtWriter">TextWriter to use.</param>
		public void WriteXml(TextWriter txtWriter) {
			WriteXml(new XmlTextWriter(txtWriter));
		}
		/// <summary>
		/// Writes an XML string to output Stream using specified encoding.
		/// </summary>
		/// <param name="output">Stream to use</param>
		/// <param name="encoding">Encoding to use.</param>
		public void WriteXml(Stream output, Encoding encoding) {
			XmlTextWriter xmlTextWriter = new XmlTextWriter(output, encoding);
			WriteXml(xmlTextWriter);
			xmlTextWriter.Flush();
		}

		/// <summary>
		/// Gets XML as a string generated by WriteXml.
		/// </summary>
		/// <exception cref="System.IO.IOException">Generating the XML string has a problem.</exception>
		/// <returns>Returns XML as a string.</returns>
		public string GetXml() {
			// The StringWriter reports UTF-16, so the declaration written by WriteStartDocument
			// names UTF-16 whatever encoding the string is later saved in.
			StringWriter stringWriter = new StringWriter();
			WriteXml(stringWriter);
			return stringWriter.ToString();
		}

		#region IXmlSerializable Members

		XmlSchema IXmlSerializable.GetSchema() {
			return (ParameterDBSchema.GetSchema());
		}

		void IXmlSerializable.ReadXml(XmlReader reader) {
			// Elements are read in any order and interleaving. A start element that is not Module,
			// RecorderList or Group would not be consumed, so the loop depends on the schema to
			// reject it.
			reader.ReadStartElement();

			while (reader.IsStartElement()) {
				if (reader.IsStartElement("Module", ParameterDBSchema.Namespace)) {
					Module module = new Module();
					((IXmlSerializable)module).ReadXml(reader);
					try {
						// The try/catch cannot catch a duplicate here, because List.Add does not
						// check names. Duplicate module names are only stopped if the schema
						// enforces uniqueness.
						modules.Add(module);
					} catch (ArgumentException e) {
						throw new Exception("The module name is already used.", e);
					}
				} else if (reader.IsStartElement("RecorderList", ParameterDBSchema.Namespace)) {
					RecorderList recorderList = new RecorderList();
					((IXmlSerializable)recorderList).ReadXml(reader);
					try {
						RecorderPids.Add(recorderList);
					} catch (ArgumentException e) {
						throw new Exception("The RecorderList Module name is already used.", e);
					}
				} else if (reader.IsStartElement("Group", ParameterDBSchema.Namespace)) {
					Group group = new Group();
					((IXmlSerializable)group).ReadXml(reader);
					try {
						groups.Add(group);
					} catch (ArgumentException e) {
						throw new Exception("The group name is already used.", e);
					}
				}
			}

			// Group references are checked only after the whole document is read. A module may
			// therefore refer to a group declared later in the file.
			reader.ReadEndElement();

			// Enumerate references and verify groups are specified
			foreach (Module module in modules) {
				foreach (GroupRef groupRef in module.GroupRefs) {
					// Lookup is by name, and the first group with that name satisfies the check.
					if (TryFindGroup(groupRef.Name) == null) {
						throw new Exception(string.Format("The module '{0}' contains a reference to an unknown group '{1}'", module.Name, groupRef.Name));
					}
				}
			}
		}

		void IXmlSerializable.WriteXml(XmlWriter writer) {
			// Groups are written first, then modules, then recorder lists. Reading accepts any
			// order, so a round trip can reorder elements.
			foreach (Group group in groups) {
				writer.WriteStartElement("Group", ParameterDBSchema.Namespace);
				((IXmlSerializable)group).WriteXml(writer);
				writer.WriteEndElement();
			}

			foreach (Module module in modules) {
				writer.WriteStartElement("Module", ParameterDBSchema.Namespace);
				((IXmlSerializable)module).WriteXml(writer);
				writer.WriteEndElement();
			}

			foreach (RecorderList rl in RecorderPids) {
				writer.WriteStartElement("RecorderList", ParameterDBSchema.Namespace);
				((IXmlSerializable)rl).WriteXml(writer);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Returns the schema for the XmlSerializer.
		/// </summary>
		/// <param name="xs">Set of schemas for this document's namespace</param>
		/// <returns>Schema for XSD reference.</returns>
		public static XmlSchemaComplexType GetXMLSchema(XmlSchemaSet xs) {
			XmlSchema x = ParameterDBSchema.GetSchema();

			xs.Add(x);

			// The cast yields null if the schema lacks a type named J1939ParameterDBType in the
			// namespace.
			return (XmlSchemaComplexType)x.SchemaTypes[new XmlQualifiedName("J1939ParameterDBType", ParameterDBSchema.Namespace)];
		}
		#endregion
	}
	#endregion

	#region Group
	/// <summary>
	/// Groups are named sets of Pids; typically modeling a request/reply pair of messages. Use a group to acquire multiple pids (parameter values).
	/// </summary>
	[System.Xml.Serialization.XmlSchemaProviderAttribute("GetXMLSchema")]
	[Serializable]
	public class Group : IXmlSerializable {
		private string name;

		private int number;

		/// <summary>
		/// Name used for this group. Should be unique.
		/// </summary>
		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}
		/// <summary>
		/// Number used to identify this group in messages.
		/// </summary>
		public int Number {
			get {
				return number;
			}
			set {
				number = value;
			}
		}

		/// <summary>
		/// List of parameter values contained in reply to this group message.
		/// </summary>
		public IList<Pid> Pids {
			get {
				return pids;
			}
		}

		private List<Pid> pids = new List<Pid>();

		#region IXmlSerializable Members

		/// <summary>
		/// Returns the schema for the XmlSerializer.
		/// </summary>
		/// <returns>Schema for XSD reference.</returns>
		XmlSchema IXmlSerializable.GetSchema() {
			return (ParameterDBSchema.GetSchema());
		}

		public override string ToString() {
			return Name + " (" + Number + ")";
		}

		/// <summary>
		/// Parses an array of bytes of data and returns a list of PidValue that represents the values.
		/// </summary>
		/// <remarks>
		/// This may be used to parse binary data into parameter values.
		///
		/// The data is expected to be in network-byte order.
		/// </remarks>
		/// <param name="data">Data from a received packet.</param>
		/// <exception cref="IndexOutOfRangeException">data is too short to get all Pid values.</exception>
		/// <exception cref="InvalidCastException">The DataType requested cannot be extracted from the length requested.</exception>
		/// <exception cref="OverflowException">A typecast overflowed or underflowed prior to converting with gain and offset.</exception>
		/// <returns>Array of PidValue values that represent the passed data.</returns>
		public PidValue[] Parse(byte[] data) {
			// Starts at -1 and is incremented before use, so index j matches each Pid's position
			// in Pids.
			int j = -1;
			PidValue[] pidValues = new PidValue[pids.Count];
			string[] stringArrayValue = new string[1];

			foreach (Pid pid in Pids) {
				j++;

				// Create the PidValue object
				pidValues[j] = new PidValue(pid);

				if (pid.IsString) {
					// Handle String types
					System.Diagnostics.Debug.Assert(pid.BitOffset == 0);

					int byteCount = pid.ByteCount;

					// A ByteCount of 0 means the string runs to the end of data. For example, 20
					// bytes with StartByte 6 gives 14 bytes.
					if (byteCount == 0) // Use remaining data as Pid String
						byteCount = data.Length - pid.StartByte;

					// Bytes above 0x7F decode as '?' with ASCII, and embedded zero bytes stay in
					// the string.
					string sValue = Encoding.ASCII.GetString(data, pid.StartByte, byteCount);

					// Only one trailing separator is removed, and the split uses only the
					// separator's first character. "A,B," with separator "," gives {"A","B"},
					// while "A,B,," still leaves an empty last entry.
					if (pid.Separator != null) {
						// Strip any terminating separators
						if (sValue.EndsWith(pid.Separator))
							sValue = sValue.Substring(0, sValue.Length - pid.Separator.Length);

						// Big note.  This ONLY handles within 1 byte separators
						// extraction or fields that contain terminating separators
						// will NOT be treated correctly.
						pidValues[j].Value = sValue.Split(pid.Separator[0]);
					} else {
						// Non-separated strings are still returned as a one-element string array,
						// so callers see the same type in both cases.
						stringArrayValue = new string[] { sValue };
						pidValues[j].Value = stringArrayValue;
					}
				} else if (pid.IsArray) {
					#region Handle the array values

					System.Diagnostics.Debug.Assert(pid.BitLength > 0);
					System.Diagnostics.Debug.Assert(pid.BitOffset == 0);
					System.Diagnostics.Debug.Assert((pid.BitLength % 8) == 0);

					// Only whole elements are taken, and trailing bytes are dropped. For example,
					// 11 bytes, StartByte 3 and ByteCount 4 give (11-3)/4 = 2 elements. If
					// StartByte is past the end, count is negative and CreateInstance throws.
					int count = (data.Length - pid.StartByte) / pid.ByteCount;

					// Make the array
					Array arr = Array.CreateInstance(pid.DataType, count);

					// Figure out how we're going to create the object to put in the array
					CreatePidArrayElementObject elementCreator;

					// Element construction is chosen once per Pid, in this priority order. A type
					// with none of these constructors and no converter makes the whole parse fail
					// with InvalidOperationException.
					if (null != pid.DataType.GetConstructor(new[] { typeof(byte[]) })) {
						// If we have a constructor that takes a byte array we'll use that
						elementCreator = delegate(Type type, PidArrayElementDataDescriptor dataDesc) {
							return Activator.CreateInstance(type, new object[] { dataDesc.GetElementByteArray() });
						};
					} else if (null != pid.DataType.GetConstructor(new[] { typeof(byte[]), typeof(int), typeof(int) })) {
						// Alternatively, if we have a constructor that takes a byte array, offset and number of bits to use we'll use that
						elementCreator = delegate(Type type, PidArrayElementDataDescriptor dataDesc) {
							return Activator.CreateInstance(type, new object[] { dataDesc.Data, dataDesc.Position, dataDesc.BitLength });
						};
					} else if (null != pid.DataType.GetConstructor(new[] { typeof(PidArrayElementDataDescriptor) })) {
						// Alternatively, if we have a constructor that takes a PidArrayElementDataDescriptor, we'll use that
						elementCreator = delegate(Type type, PidArrayElementDataDescriptor dataDesc) {
							return Activator.CreateInstance(type, new object[] { dataDesc });
						};
					} else if (TypeDescriptor.GetConverter(pid.DataType).CanConvertFrom(typeof(PidArrayElementDataDescriptor))) {
						// Finally, if we have a type converter that can convert from a PidArrayElementDataDescriptor, we'll use that
						elementCreator = delegate(Type type, PidArrayElementDataDescriptor dataDesc) {
							return TypeDescriptor.GetConverter(type).ConvertFrom(dataDesc);
						};
					} else {
						// Otherwise, fail
						throw new InvalidOperationException();
					}

					// Create the array
					for (int x = 0; x < count; x++) {
						// Elements lie back to back. With StartByte 3 and ByteCount 4, they begin
						// at bytes 3, 7, 11 and so on.
						int offset = pid.StartByte + (x * pid.ByteCount);

						arr.SetValue(elementCreator(pid.DataType, new PidArrayElementDataDescriptor(data, offset, pid.BitLength)), x);
					}

					// Assign the array to the PidValue
					pidValues[j].Value = arr;

					#endregion
				} else {
					decimal dValue;

					System.Diagnostics.Debug.Assert(pid.BitLength <= 64); // Get a new computer. . .
					System.Diagnostics.Debug.Assert((pid.BitOffset + pid.BitLength) <= 64); // Get a new computer. . .

					// The narrowest read that holds all the bits is used. BitConverter reads in
					// the machine's byte order, and a read running past the end of data throws
					// ArgumentException.
					if ((pid.BitOffset + pid.BitLength) <= 8) {
						// Example: data byte 0xB6 with BitOffset 4 and a 4-bit mask gives 0xB =
						// 11. With Gain 0.5 and Offset -2 this gives 3.5.
						int val = (byte)(data[pid.StartByte] >> pid.BitOffset) & (byte)pid.BitMask;
						// Scaling is done in decimal, so fractional gains such as 0.1 add no
						// binary rounding error.
						dValue = ((decimal)val) * pid.Gain + pid.Offset;
					} else if ((pid.BitOffset + pid.BitLength) <= 16) {
						int val = (ushort)(BitConverter.ToUInt16(data, pid.StartByte) >> pid.BitOffset) & (ushort)pid.BitMask;
						dValue = ((decimal)val) * pid.Gain + pid.Offset;
					} else if ((pid.BitOffset + pid.BitLength) <= 32) {
						uint val = ((BitConverter.ToUInt32(data, pid.StartByte) >> pid.BitOffset)) & (uint)pid.BitMask;
						dValue = ((decimal)val) * pid.Gain + pid.Offset;
					} else if ((pid.BitOffset + pid.BitLength) <= 64) {
						// The value is converted to decimal before scaling, so even a full 64-bit
						// raw value fits without overflow.
						ulong val = ((BitConverter.ToUInt64(data, pid.StartByte) >> pid.BitOffset)) & pid.BitMask;
						dValue = ((decimal)val) * pid.Gain + pid.Offset;
					} else {
						// Reached only when BitOffset + BitLength exceeds 64. The Debug.Assert
						// above catches that in debug builds only.
						throw new OverflowException();
					}

					// Assign the value to the PidValue
					pidValues[j].Value = dValue;
				}
			}

			return pidValues;
		}

		#region Private delegates

		private delegate object CreatePidArrayElementObject(Type type, PidArrayElementDataDescriptor data);

		#endregion

		void IXmlSerializable.ReadXml(XmlReader reader) {
			Name = reader.GetAttribute("Name");
			string strNumber = reader.GetAttribute("Number");

			if (Name == null)
				throw new Exception("<Group> requires a Name attribute");
			if (strNumber == null)
				throw new Exception("<Group> requires a Number attribute");

			// Convert from hex
			int numberBase = 10;
			// A hex Number needs a "0x" or "0X" prefix, which Convert.ToInt32 accepts in base 16.
			// For example, "0x1F" gives 31. A value of 0x80000000 or more comes out negative.
			if (strNumber.StartsWith("0x") || strNumber.StartsWith("0X")) {
				numberBase = 16;
			}
			Number = Convert.ToInt32(strNumber, numberBase);

			// An empty <Group/> has no end tag, so one Read moves past it. ReadEndElement would
			// fail here.
			if (reader.IsEmptyElement) {
				reader.Read();
			} else {
				reader.ReadStartElement();

				// Pids are read only while the next element is Pid. The loop stops at the first
				// other element, and ReadEndElement then expects the group's end tag.
				while (reader.IsStartElement("Pid", ParameterDBSchema.Namespace)) {
					Pid param = new Pid();
					((IXmlSerializable)param).ReadXml(reader);

					// ParentGroup is set after the Pid's own ReadXml, so it is not available while
					// that Pid is being parsed.
					param.ParentGroup = this;

					try {
						Pids.Add(param);
					} catch (ArgumentException e) {
						throw new Exception("The parameter name is already used.", e);
					}
				}

				reader.ReadEndElement();
			}
		}

		void IXmlSerializable.WriteXml(XmlWriter writer) {
			writer.WriteAttributeString("Name", Name);
			// Number is always written in decimal, even when it was read as hex.
			writer.WriteAttributeString("Number", Number.ToString());
			foreach (Pid param in pids) {
				// Pid elements are written without ParameterDBSchema.Namespace.
				writer.WriteStartElement("Pid");
				((IXmlSerializable)param).WriteXml(writer);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Returns the schema for the XmlSerializer.
		/// </summary>
		/// <param name="xs">Set of schemas for this document's namespace</param>
		/// <returns>Schema for XSD reference.</returns>
		public static XmlSchemaComplexType GetXMLSchema(XmlSchemaSet xs) {
			XmlSchema x = ParameterDBSchema.GetSchema();

			xs.Add(x);

			return (XmlSchemaComplexType)x.SchemaTypes[new XmlQualifiedName("GroupType", ParameterDBSchema.Namespace)];
		}
		#endregion
	}
	#endregion
}
