/*
 * Describes parameter database entries and moves them to and from XML. A Pid records where a value
 * sits in a message (start bit and bit length) and how it is interpreted: as a number with gain,
 * offset and unit, as strings with a separator, or as an array of a data type, plus lookup values
 * and a display converter. PidRef and ModulePidRef name a Pid by group, name and optional module;
 * Module and RecorderList hold a node address with group references, or a module name with PID
 * references. Each ReadXml consumes its own start and end tags, but each WriteXml writes only
 * attributes and children, so the parent writes the wrapping element.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace SelleZo.J1939.Data
{
    /// <summary>
    /// A Pid is numeric when neither IsString nor IsArray is set. Otherwise it is a string or an
    /// array. The Gain, Offset and Unit getters throw InvalidOperationException unless the Pid is
    /// numeric, Separator unless it is a string, and DataType unless it is an array. The setters
    /// never check the kind, so ReadXml can assign them in any order.
    /// </summary>
    [Serializable]
    [XmlSchemaProvider("GetXMLSchema")]
    public class Pid : IXmlSerializable
    {
        private Group parentGroup;
        private string name;
        private string category;
        private byte startBit;
        private int bitLength;
        /// <summary>
        /// A gain of 1 and an offset of 0 leave the raw value unchanged. WriteXml omits both
        /// elements when they still hold these values.
        /// </summary>
        private decimal gain = 1;
        private decimal offset = 0;
        private string separator;
        private string unit;
        private bool isString = false;
        private bool isArray = false;
        private Type dataType = null;
        /// <summary>
        /// Keyed by each PidLookup's raw HexValue; ReadXml rejects a second entry with the same
        /// key.
        /// </summary>
        private Dictionary<long, PidLookup> lookup = new Dictionary<long, PidLookup>();
        /// <summary>
        /// Every GetDisplayString call goes through this instance. The DisplayConverter setter
        /// replaces it, and setting null restores a plain PidDisplayConverter.
        /// </summary>
        private PidDisplayConverter displayConverterObject = new PidDisplayConverter();

        public Group ParentGroup { get { return parentGroup; } set { parentGroup = value; } }
        public string Name { get { return name; } set { name = value; } }
        public string Category { get { return category; } set { category = value; } }
        public byte StartBit { get { return startBit; } set { startBit = value; } }
        public int BitLength { get { return bitLength; } set { bitLength = value; } }

        public decimal Gain
        {
            get
            {
                if (!IsNumeric)
                    throw new InvalidOperationException();

                return gain;
            }
            set
            {
                gain = value;
            }
        }

        public decimal Offset
        {
            get
            {
                if (!IsNumeric)
                    throw new InvalidOperationException();

                return offset;
            }
            set
            {
                offset = value;
            }
        }

        public string Separator
        {
            get
            {
                if (!IsString)
                    throw new InvalidOperationException();

                return separator;
            }
            set
            {
                separator = value;
            }
        }

        public string Unit
        {
            get
            {
                if (!IsNumeric)
                    throw new InvalidOperationException();

                return unit;
            }
            set
            {
                unit = value;
            }
        }

        public bool IsString { get { return isString; } set { isString = value; } }
        public bool IsArray { get { return isArray; } set { isArray = value; } }
        public bool IsNumeric { get { return !IsArray && !IsString; } }

        public Type DataType
        {
            get
            {
                if (!IsArray)
                    throw new InvalidOperationException();

                return dataType;
            }
            set
            {

								// check to see if this type is useful
								// does the class have a constructor with (byte[], int, int) args?
								// or with one arg of type PidArrayElementDataDescriptor?
								// or with one byte[] arg?
								// or a type converter from PidArrayElementDataDescriptor?
                if ((value != null) && !(value.GetConstructor(new Type[] { typeof(byte[]), typeof(int), typeof(int) }) != null
                    || value.GetConstructor(new Type[] { typeof(PidArrayElementDataDescriptor) }) != null
                    || value.GetConstructor(new Type[] { typeof(byte[]) }) != null
										|| System.ComponentModel.TypeDescriptor.GetConverter(value).CanConvertFrom(typeof(PidArrayElementDataDescriptor))
										))
                    throw new InvalidOperationException("The specified DataType is not usefull for converting from byte arrays.");

                // Reached only when the type is null or passes the constructor and converter check
                // above, so a rejected type leaves the previous dataType in place.
                dataType = value;
            }
        }

        /// <summary>
        /// Maps the kind to a CLR type: numeric gives decimal, string gives string[], and an array
        /// gives DataType[] (for example X becomes X[]), or object[] when no DataType is set.
        /// </summary>
        public Type PidType
        {
            get
            {
                if (IsNumeric)
                    return typeof(decimal);
                else if (IsString)
                    return typeof(string[]);
                else if (IsArray)
                {
                    if (dataType != null)
                        return dataType.MakeArrayType();
                    else
                        return typeof(object[]);
                }
                else
                    throw new InvalidOperationException();
            }
        }

        public Type DisplayConverter
        {
            get
            {
                return displayConverterObject.GetType();
            }
            // A non-null type needs a public parameterless constructor and must derive from
            // PidDisplayConverter. Otherwise Activator.CreateInstance or the cast throws and the
            // current converter is kept.
            set
            {
                if (value != null)
                    displayConverterObject = (PidDisplayConverter)Activator.CreateInstance(value);
                else
                    displayConverterObject = new PidDisplayConverter();
            }
        }

        public Dictionary<long, PidLookup> Lookup { get { return lookup; } }

        /// <summary>
        /// Splits StartBit into a byte index and a bit within that byte: StartBit 19 gives
        /// StartByte 2 (19 &gt;&gt; 3) and BitOffset 3 (19 &amp; 7).
        /// </summary>
        public int StartByte { get { return StartBit >> 3; } }
        /// <summary>
        /// Rounds up to whole bytes: a BitLength of 10 gives (10 + 7) &gt;&gt; 3 = 2, and 8 gives
        /// 1.
        /// </summary>
        public int ByteCount { get { return (BitLength + 7) >> 3; } }
        [CLSCompliant(false)]
        public ulong BitMask { get { return (ulong)((1UL << BitLength) - 1UL); } }
        public int BitOffset { get { return StartBit & 7; } }

        /// <summary>
        /// Uses the same backslash form, "Group\Name", that PidRef parses and prints.
        /// </summary>
        public override string ToString()
        {
            if (ParentGroup == null)
                return Name;
            else
                return ParentGroup.Name + "\\" + Name;
        }

        /// <summary>
        /// Any exception from the converter is returned as its text instead of being thrown, so
        /// callers always receive a string.
        /// </summary>
        public string GetDisplayString(object value)
        {
            try
            {
                return displayConverterObject.GetDisplayString(this, value);
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }

        /// <summary>
        /// Passes the lookup, unit, digit and null-text options straight to the converter, with the
        /// same exception-to-text behavior.
        /// </summary>
        public string GetDisplayString(object value, bool doLookup, bool appendUnits, int significantDigits, string nullDefault, string nullOtherDefault)
        {
            try
            {
                return displayConverterObject.GetDisplayString(this, value, doLookup, appendUnits, significantDigits, nullDefault, nullOtherDefault);
            }
            catch (Exception e)
            {
                return e.ToString();
            }
        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return ParameterDBSchema.GetSchema();
        }

        /// <summary>
        /// Attributes must be read before ReadStartElement moves the reader past them.
        /// Convert.ToBoolean returns false for a missing (null) attribute, so an absent IsString or
        /// IsArray means false.
        /// </summary>
        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            IsString = Convert.ToBoolean(reader.GetAttribute("IsString"));
            IsArray = Convert.ToBoolean(reader.GetAttribute("IsArray"));

            // Resets both types first so that an element without these attributes yields no
            // DataType and the default converter.
            DataType = null;
            DisplayConverter = null;

            if (isArray)
            {
                string dataTypeStr = reader.GetAttribute("DataType");

                if (dataTypeStr != null)
                {
                    // Expects the assembly-qualified name that WriteXml writes. Type.GetType
                    // returns null for an unknown name, which becomes a TypeLoadException carrying
                    // the line and position when the reader supplies them. A found type can still
                    // be rejected by the DataType setter.
                    DataType = Type.GetType(dataTypeStr);

                    if (DataType == null)
                    {
                        IXmlLineInfo lineInfo = reader as IXmlLineInfo;
                        if (lineInfo != null && lineInfo.HasLineInfo())
                            throw new TypeLoadException(String.Format("Failed to load type '{0}' at line {1},{2}.",
                                dataTypeStr, lineInfo.LineNumber, lineInfo.LinePosition));
                        else
                            throw new TypeLoadException(String.Format("Failed to load type '{0}'.", dataTypeStr));
                    }
                }
            }

            string displayConverterStr = reader.GetAttribute("DisplayConverter");

            if (displayConverterStr != null)
            {
                // Resolved the same way as DataType. An unknown name throws TypeLoadException
                // instead of falling back to the default converter.
                Type displayConverterType = Type.GetType(displayConverterStr);

                if (displayConverterType == null)
                {
                    IXmlLineInfo lineInfo = reader as IXmlLineInfo;
                    if (lineInfo != null && lineInfo.HasLineInfo())
                        throw new TypeLoadException(String.Format("Failed to load type '{0}' at line {1},{2}.",
                            displayConverterStr, lineInfo.LineNumber, lineInfo.LinePosition));
                    else
                        throw new TypeLoadException(String.Format("Failed to load type '{0}'.", displayConverterStr));
                }

                DisplayConverter = displayConverterType;
            }

            reader.ReadStartElement();

            // Name is required: ReadElementString throws unless the next element is Name in the
            // schema namespace.
            Name = reader.ReadElementString("Name", ParameterDBSchema.Namespace);
            // The optional elements are matched only in this fixed order. An element out of place
            // stays unread, and the ReadEndElement at the end then throws on it.
            if (reader.IsStartElement("Category", ParameterDBSchema.Namespace))
                Category = reader.ReadElementString("Category", ParameterDBSchema.Namespace);
            if (reader.IsStartElement("StartBit", ParameterDBSchema.Namespace))
                StartBit = Convert.ToByte(reader.ReadElementContentAsInt("StartBit", ParameterDBSchema.Namespace));
            if (reader.IsStartElement("BitLength", ParameterDBSchema.Namespace))
                BitLength = reader.ReadElementContentAsInt("BitLength", ParameterDBSchema.Namespace);
            if (reader.IsStartElement("Gain", ParameterDBSchema.Namespace))
                Gain = reader.ReadElementContentAsDecimal("Gain", ParameterDBSchema.Namespace);
            if (reader.IsStartElement("Offset", ParameterDBSchema.Namespace))
                Offset = reader.ReadElementContentAsDecimal("Offset", ParameterDBSchema.Namespace);
            if (reader.IsStartElement("Separator", ParameterDBSchema.Namespace))
                Separator = reader.ReadElementContentAsString("Separator", ParameterDBSchema.Namespace);
            if (reader.IsStartElement("Unit", ParameterDBSchema.Namespace))
                Unit = reader.ReadElementContentAsString("Unit", ParameterDBSchema.Namespace);

            // Any number of Lookup elements may follow Unit. Each PidLookup consumes its own
            // element, including its end tag.
            while (reader.IsStartElement("Lookup", ParameterDBSchema.Namespace))
            {
                PidLookup lookup = new PidLookup();
                ((IXmlSerializable)lookup).ReadXml(reader);
                try
                {
                    // Dictionary.Add throws ArgumentException for a repeated HexValue, and it is
                    // rethrown with a clearer message while the original is kept as the inner
                    // exception.
                    this.lookup.Add(lookup.HexValue, lookup);
                }
                catch (ArgumentException e)
                {
                    throw new Exception("The hex value is already used.", e);
                }
            }

            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Attributes are written before any element, as XmlWriter requires. IsString is tested
            // first, so a Pid with both flags set is written, and reads back, as a string only.
            if (isString)
            {
                writer.WriteAttributeString("IsString", "true");
            }
            else if (isArray)
            {
                writer.WriteAttributeString("IsArray", "true");

                if (dataType != null)
                    writer.WriteAttributeString("DataType", dataType.AssemblyQualifiedName);
            }

            // Only a non-default converter is written. On reading, a missing attribute leaves the
            // default that ReadXml set through DisplayConverter = null.
            if (DisplayConverter != typeof(PidDisplayConverter))
            {
                writer.WriteAttributeString("DisplayConverter", DisplayConverter.AssemblyQualifiedName);
            }
					
            writer.WriteElementString("Name", name);
            if (category != null)
                writer.WriteElementString("Category", category);
            // StartBit is always written. BitLength is skipped for strings, so reading one back
            // leaves BitLength at whatever the instance held before.
            writer.WriteElementString("StartBit", startBit.ToString());

            if (!isString)
            {
                writer.WriteElementString("BitLength", bitLength.ToString());
            }

            if (!isArray && !isString)
            {
                // omit Gain and Offset if they are the default values
                if (Gain != 1 || Offset != 0)
                {
                    writer.WriteElementString("Gain", XmlConvert.ToString(gain));
                    writer.WriteElementString("Offset", XmlConvert.ToString(offset));
                }
            }

            if (isString)
            {
                writer.WriteElementString("Separator", separator);
            }

            // Uses the field rather than the Unit property, whose getter throws for non-numeric
            // Pids. A unit is therefore written for any kind that has one.
            if (unit != null)
            {
                writer.WriteElementString("Unit", unit);
            }

            // Each PidLookup writes only its attributes, so the Lookup element is opened and
            // closed here.
            foreach (PidLookup l in lookup.Values)
            {
                writer.WriteStartElement("Lookup");
                ((IXmlSerializable)l).WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Called through the XmlSchemaProvider attribute. It adds the shared parameter database
        /// schema to the set and returns the PidType complex type from it.
        /// </summary>
        public static XmlSchemaComplexType GetXMLSchema(XmlSchemaSet xs)
        {
            XmlSchema parameterDBSchema = ParameterDBSchema.GetSchema();
            xs.Add(parameterDBSchema);
            return (XmlSchemaComplexType)parameterDBSchema.SchemaTypes[new XmlQualifiedName("PidType", ParameterDBSchema.Namespace)];
        }
    }

    /// <summary>
    /// Refers to a Pid only by its group and PID name strings, without holding either object.
    /// Equality and hashing both use these two strings.
    /// </summary>
    [Serializable]
    [XmlSchemaProvider("GetXMLSchema")]
    public class PidRef : IXmlSerializable
    {
        private string group;
        private string pid;
  
        public PidRef() { }

        public string Group
        {
            get { return group; }
            set { group = value; }
        }

        public string Pid
        {
            get { return pid; }
            set { pid = value; }
        }

        public PidRef(string path)
        {
            // The path may use either separator: "Engine/Speed" gives Group "Engine" and Pid
            // "Speed". Both "Speed" and "a\b\c" split into a count other than 2 and throw
            // ArgumentException.
            string[] components = path.Split('\\', '/');

            if (components.Length != 2)
                throw new ArgumentException("Invalid PID path.", "path");

            this.Group = components[0];
            this.Pid = components[1];
        }

        public PidRef(string group, string pid)
        {
            this.Group = group;
            this.Pid = pid;
        }

        public PidRef(Pid pid)
        {
            // Requires ParentGroup to be set. Names are copied now, so later renames of the Pid or
            // group are not reflected.
            this.Group = pid.ParentGroup.Name;
            this.Pid = pid.Name;
        }

        public override bool Equals(object obj)
        {
            PidRef pr = obj as PidRef;
            if (pr == null)
                return false;

            // Both strings are compared ordinally and case-sensitively, so "engine" and "Engine"
            // are different references.
            return this.Group == pr.Group && this.Pid == pr.Pid;
        }

        public static bool operator ==(PidRef pr1, PidRef pr2)
        {
            // True for the same reference, including two nulls. Otherwise the left side must be
            // non-null and Equals must agree, so null == x is false for any non-null x.
            return object.ReferenceEquals(pr1, pr2) || (!object.ReferenceEquals(pr1, null) && pr1.Equals(pr2));
        }

        public static bool operator !=(PidRef pr1, PidRef pr2)
        {
            // The exact negation of ==, including for null operands.
            return !object.ReferenceEquals(pr1, pr2) && (object.ReferenceEquals(pr1, null) || !pr1.Equals(pr2));
        }

        public override string ToString()
        {
            return this.Group + "\\" + this.Pid;
        }

        public override int GetHashCode()
        {
            // Hashing the "Group\Pid" text keeps equal references at equal hashes. Group and Pid
            // should therefore not change while the object is a key in a hash-based collection.
            return ToString().GetHashCode();
        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return ParameterDBSchema.GetSchema();
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // Both attributes are required and read before the reader moves. The element may be
            // empty or a start/end pair, and a child element makes ReadEndElement throw.
            this.Group = reader.GetAttribute("Group");
            if (this.Group == null)
                throw new Exception("<PIDref> requires a Group attribute.");

            this.Pid = reader.GetAttribute("Pid");
            if (this.Pid == null)
                throw new Exception("<PIDref> requires a Pid attribute.");

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement();
                reader.ReadEndElement();
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Writes attributes only; RecorderList wraps them in a PIDref element.
            writer.WriteAttributeString("Group", this.Group);
            writer.WriteAttributeString("Pid", this.Pid);
        }

        public static XmlSchemaComplexType GetXMLSchema(XmlSchemaSet xs)
        {
            XmlSchema parameterDBSchema = ParameterDBSchema.GetSchema();
            xs.Add(parameterDBSchema);
            return (XmlSchemaComplexType)parameterDBSchema.SchemaTypes[new XmlQualifiedName("PIDrefType", ParameterDBSchema.Namespace)];
        }
    }

    /// <summary>
    /// Adds an optional module name to a PidRef. It has no XML support.
    /// </summary>
    public class ModulePidRef
    {
        private string module;
        private PidRef pidRef;

        public ModulePidRef() { }
        /// <summary>
        /// Parses a string in the format [module:]group\PID.
        /// </summary>
        public ModulePidRef(string modulePidRef)
        {
            string pidRefStr = modulePidRef;

            // The first colon splits the text: "ECU1:Engine\Speed" gives module "ECU1" and PID
            // path "Engine\Speed". Without a colon the module stays null, and the remainder must
            // still satisfy the PidRef path rule.
            int colonPos = modulePidRef.IndexOf(':');
            if (colonPos >= 0)
            {
                module = modulePidRef.Substring(0, colonPos);
                pidRefStr = modulePidRef.Substring(colonPos + 1);
            }

            pidRef = new PidRef(pidRefStr);
        }

        public ModulePidRef(string module, PidRef pidRef)
        {
            // Keeps the given PidRef object, so the Group and Pid setters below change that shared
            // instance as well.
            this.module = module;
            this.pidRef = pidRef;
        }

        public ModulePidRef(Module module, PidRef pidRef) : this(module.Name, pidRef) { }

        public ModulePidRef(string module, string group, string pid) : this(module, new PidRef(group, pid)) { }

        public string Module
        {
            get { return module; }
            set { module = value; }
        }

        public string Group
        {
            get { return pidRef.Group; }
            set { pidRef.Group = value; }
        }

        public string Pid
        {
            get { return pidRef.Pid; }
            set { pidRef.Pid = value; }
        }

        public PidRef PidRef { get { return pidRef; } }

        public override bool Equals(object obj)
        {
            ModulePidRef pr = obj as ModulePidRef;
            if (pr == null)
                return false;

            // The module is compared as a string, and PidRef uses its == operator, so two null
            // PidRefs count as equal.
            return this.Module == pr.Module && this.PidRef == pr.PidRef;
        }

        public static bool operator ==(ModulePidRef pr1, ModulePidRef pr2)
        {
            return object.ReferenceEquals(pr1, pr2) || (!object.ReferenceEquals(pr1, null) && pr1.Equals(pr2));
        }

        public static bool operator !=(ModulePidRef pr1, ModulePidRef pr2)
        {
            return !object.ReferenceEquals(pr1, pr2) && (object.ReferenceEquals(pr1, null) || !pr1.Equals(pr2));
        }

        public override string ToString()
        {
            // A null module prints as an empty prefix, e.g. ":Engine\Speed".
            return this.Module + ":" + pidRef.ToString();
        }

        public override int GetHashCode()
        {
            // Hashes the full module-prefixed text, consistent with Equals comparing both module
            // and PidRef.
            return ToString().GetHashCode();
        }
    }

    /// <summary>
    /// Pairs a raw parameter value with the text shown for it; Pid keys its lookup table by
    /// HexValue.
    /// </summary>
    [Serializable]
    [XmlSchemaProvider("GetXMLSchema")]
    public class PidLookup : IXmlSerializable
    {
        private long hexValue;
        private string display;

        public long HexValue { get { return hexValue; } set { hexValue = value; } }
        public string Display { get { return display; } set { display = value; } }

        public override string ToString()
        {
            return HexValue.ToString() + "=" + Display;
        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return ParameterDBSchema.GetSchema();
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            string hexValueStr = reader.GetAttribute("HexValue");
            string displayStr = reader.GetAttribute("Display");

            if (hexValueStr == null)
                throw new Exception("<Lookup> requires a HexValue attribute.");

            if (displayStr == null)
                throw new Exception("<Lookup> requires a Display attribute.");

            int fromBase = 10;
            // The base is chosen from the prefix: "0x1F" parses in base 16 to 31 (Convert accepts
            // the 0x prefix there), while "31" parses in base 10 to 31.
            if (hexValueStr.StartsWith("0x") || hexValueStr.StartsWith("0X"))
                fromBase = 16;

            HexValue = Convert.ToInt64(hexValueStr, fromBase);
            Display = displayStr;

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement();
                reader.ReadEndElement();
            }
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            // Written back in decimal, which ReadXml accepts because decimal is its base when
            // there is no prefix.
            writer.WriteAttributeString("HexValue", HexValue.ToString());
            writer.WriteAttributeString("Display", Display);
        }

        public static XmlSchemaComplexType GetXMLSchema(XmlSchemaSet xs)
        {
            XmlSchema parameterDBSchema = ParameterDBSchema.GetSchema();
            xs.Add(parameterDBSchema);
            return (XmlSchemaComplexType)parameterDBSchema.SchemaTypes[new XmlQualifiedName("LookupType", ParameterDBSchema.Namespace)];
        }
    }

    [Serializable]
    [XmlSchemaProvider("GetXMLSchema")]
    public class Module : IXmlSerializable
    {
        private string name;
        private string friendlyName;
        //module icon file
        private string icon;
        private byte address = 254;
        private List<GroupRef> groupRefs = new List<GroupRef>();

        /// <summary>
        /// Initializes a new, empty instance of the Module class. 
        /// </summary>
        /// <remarks>
        /// The <see cref="Address"/> is set to 254.
        /// </remarks>
        public Module() { }
        /// <summary>
        /// Initializes a new instance of the Module class.
        /// </summary>
        public Module(string name, byte address)
        {
            Name = name;
            Address = address;
        }
        public string Name { get { return name; } set { name = value; } }
        /// <summary>
        /// Falls back to Name when no friendly name, or an empty one, has been set.
        /// </summary>
        public string FriendlyName
        {
            get
            {
                if (friendlyName == null || friendlyName == string.Empty)
                    return Name;
                else
                    return friendlyName;
            }
            set { friendlyName = value; }
        }
        public byte Address { get { return address; } set { address = value; } }
        public string Icon { get { return icon; } set { icon = value; } }
        public IList<GroupRef> GroupRefs { get { return groupRefs; } }
        public override string ToString()
        {
            return Name + " (" + Address.ToString() + ")";
        }
        public bool ImplementsGroup(Group group)
        {
            return ImplementsGroup(group.Name);
        }
        /// <summary>
        /// A linear scan with an exact, case-sensitive name match; it returns false when no
        /// GroupRefs exist.
        /// </summary>
        public bool ImplementsGroup(string group)
        {
            foreach (GroupRef groupRef in GroupRefs)
                if (groupRef.Name == group) return true;
            return false;
        }

        #region IXmlSerializable Members

        XmlSchema IXmlSerializable.GetSchema()
        {
            return ParameterDBSchema.GetSchema();
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Name = reader.GetAttribute("Name");
            if (Name == null)
                throw new Exception("<Module> requires a Name attribute.");

            // A missing attribute stores null, so FriendlyName then reports Name.
            FriendlyName = reader.GetAttribute("FriendlyName");

            string addrStr = reader.GetAttribute("Address");
            if (addrStr == null)
                throw new Exception("<Module> requires an Address attribute.");

            int fromBase = 10;
            if (addrStr.StartsWith("0x") || addrStr.StartsWith("0X"))
                fromBase = 16;
            // Accepts "0x"-prefixed hex or decimal. Convert.ToByte throws OverflowException for
            // values above 255, e.g. "0x100".
            Address = Convert.ToByte(addrStr, fromBase);

            Icon = reader.GetAttribute("Icon");

            // An empty element has no children or end tag, so the reader just steps past it and
            // returns before ReadEndElement.
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement();

            // Each GroupRef consumes its own element; the loop ends at the first non-GroupRef
            // node.
            while (reader.IsStartElement("GroupRef", ParameterDBSchema.Namespace))
            {
                GroupRef groupRef = new GroupRef();
                ((IXmlSerializable)groupRef).ReadXml(reader);

                try
                {
                    GroupRefs.Add(groupRef);
                }
                catch (ArgumentException e)
                {
                    throw new Exception("The group is already referenced.", e);
                }
            }

            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Name", Name);
            // Checks the field, not the property, so a Name-only fallback is not written out as a
            // friendly name.
            if (friendlyName != null)
            {
                writer.WriteAttributeString("FriendlyName", FriendlyName);
            }
            // Written in decimal, which ReadXml reads back with base 10.
            writer.WriteAttributeString("Address", Address.ToString());
            if (Icon != null && Icon != "")
            {
                writer.WriteAttributeString("Icon", Icon);
            }
            foreach (GroupRef groupRef in GroupRefs)
            {
                // GroupRef writes only its attributes, so the GroupRef element is opened and
                // closed here.
                writer.WriteStartElement("GroupRef");
                ((IXmlSerializable)groupRef).WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        public static XmlSchemaComplexType GetXMLSchema(XmlSchemaSet xs)
        {
            XmlSchema parameterDBSchema = ParameterDBSchema.GetSchema();
            xs.Add(parameterDBSchema);
            return (XmlSchemaComplexType)parameterDBSchema.SchemaTypes[new XmlQualifiedName("ModuleType", ParameterDBSchema.Namespace)];
        }

        #endregion
    }

    /// <summary>
    /// Lists the PID references recorded for the module named by ModName, read from and written to
    /// PIDref child elements.
    /// </summary>
    [Serializable]
    [XmlSchemaProvider("GetXMLSchema")]
    public class RecorderList : IXmlSerializable
    {
        private string modName;
        private List<PidRef> pidRefs = new List<PidRef>();

        public RecorderList() { }

        public string ModName { get { return modName; } set { modName = value; } }

        public IList<PidRef> PidRefs { get { return pidRefs; } }

        #region IXmlSerializable Members

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return ParameterDBSchema.GetSchema();
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {

            // ModName is required and must be read before the reader leaves the start tag.
            ModName = reader.GetAttribute("ModName");
            if (ModName == null)
                throw new Exception("<RecorderList> requires a Module Name attribute.");

            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }

            reader.ReadStartElement();

            // The element name "PIDref" must match the one WriteXml uses, or the entries are not
            // read back.
            while (reader.IsStartElement("PIDref", ParameterDBSchema.Namespace))
            {
                PidRef pidRef = new PidRef();
                ((IXmlSerializable)pidRef).ReadXml(reader);

                try
                {
                    PidRefs.Add(pidRef);
                }
                catch (ArgumentException e)
                {
                    throw new Exception("The pid for this group is already referenced.", e);
                }
            }

            reader.ReadEndElement();
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("ModName", ModName);
            foreach (PidRef pidRef in PidRefs)
            {
                writer.WriteStartElement("PIDref");
                ((IXmlSerializable)pidRef).WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        public static XmlSchemaComplexType GetXMLSchema(XmlSchemaSet xs)
        {
            XmlSchema parameterDBSchema = ParameterDBSchema.GetSchema();
            xs.Add(parameterDBSchema);
            return (XmlSchemaComplexType)parameterDBSchema.SchemaTypes[new XmlQualifiedName("RecorderListType", ParameterDBSchema.Namespace)];
        }

        #endregion
    }

    /// <summary>
    /// References a group by name, with an optional request rate. Only HasRequestRate decides
    /// whether the rate is written.
    /// </summary>
    [Serializable]
    [XmlSchemaProvider("GetXMLSchema")]
    public class GroupRef : IXmlSerializable
    {
        private string name;
        private int requestRate = 0;
        private bool hasRequestRate = false;

        public GroupRef() { }

        public GroupRef(string name, int requestRate)
        {
            Name = name;
            RequestRate = requestRate;
            // Only a positive rate sets the flag. Passing -5 keeps RequestRate at -5 but leaves
            // HasRequestRate false.
            HasRequestRate = requestRate > 0;
        }

        public string Name { get { return name; } set { name = value; } }

        public int RequestRate { get { return requestRate; } set { requestRate = value; } }

        public bool HasRequestRate { get { return hasRequestRate; } set { hasRequestRate = value; } }

        public override string ToString()
        {
            // Always shows RequestRate, even when HasRequestRate is false, e.g. "Engine (0ms)".
            return Name + " (" + RequestRate.ToString() + "ms)";
        }

        System.Xml.Schema.XmlSchema IXmlSerializable.GetSchema()
        {
            return ParameterDBSchema.GetSchema();
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Name = reader.GetAttribute("Name");
            if (Name == null)
                throw new Exception("<GroupRef> requires a Name attribute.");

            string req_rate = reader.GetAttribute("RequestRate");
            // A missing attribute or "0" means no rate. Other text goes to Convert.ToInt32, which
            // throws on non-numeric input. A parsed value of 0 or less, e.g. "-5" or "00", resets
            // to 0 and clears the flag.
            HasRequestRate = (req_rate != null) && (req_rate != "0");

            if (HasRequestRate)
            {
                RequestRate = Convert.ToInt32(req_rate);

                if (RequestRate <= 0)
                {
                    RequestRate = 0;
                    HasRequestRate = false;
                }
            }

            if (reader.IsEmptyElement)
            {
                reader.Read();
            }
            else
            {
                reader.ReadStartElement();
                reader.ReadEndElement();
            }

        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Name", Name);
            // Omitted when there is no rate, which ReadXml then reads back as no rate.
            if (HasRequestRate)
            {
                writer.WriteAttributeString("RequestRate", RequestRate.ToString());
            }
        }

        public static XmlSchemaComplexType GetXMLSchema(XmlSchemaSet xs)
        {
            XmlSchema parameterDBSchema = ParameterDBSchema.GetSchema();
            xs.Add(parameterDBSchema);
            return (XmlSchemaComplexType)parameterDBSchema.SchemaTypes[new XmlQualifiedName("GroupRefType", ParameterDBSchema.Namespace)];
        }
    }
}
