/*
 * Builds, in code, the XML Schema that a parameter database document must match. The root
 * J1939ParameterDB element holds Group, Module and RecorderList elements, and each of these refers
 * by qualified name to a complex type declared later. Groups hold Pid definitions, and Pids can
 * hold Lookup entries. Modules and recorder lists point back to groups and Pids through IDREF
 * attributes. GetSchema keeps no state between calls; it builds a new schema object each time and
 * returns it without compiling it.
 */
namespace SelleZo.J1939.Data {
    
    using System.Xml.Serialization;
	using System.Xml;
	using System.Xml.Schema;

        /// <summary>
        /// Builds in code the XSD for the parameter database XML, using the namespace below.
        /// </summary>
        internal sealed class ParameterDBSchema {
        
        /// <summary>
        /// Every type reference below uses this namespace as well as the target namespace, so
        /// changing it changes which documents validate.
        /// </summary>
        public const string Namespace = "urn:schemas-sellezo-com:J1939-parameter-database";

		/// <summary>
		/// The private constructor stops instances from being created; only the static GetSchema is
		/// meant to be called.
		/// </summary>
		private ParameterDBSchema(){}

		/// <summary>
		/// The returned schema is not compiled, so references such as GroupType resolve only after
		/// it is compiled, for example by adding it to an XmlSchemaSet.
		/// </summary>
		public static XmlSchema GetSchema() { 
			XmlSchema xs = new XmlSchema();
		// These prefixes only shape how the schema is written out; validation depends on
		// TargetNamespace.
		xs.Namespaces = new XmlSerializerNamespaces();
		xs.Namespaces.Add("xs", "http://www.w3.org/2001/XMLSchema");
		xs.Namespaces.Add("tns", Namespace);
		xs.TargetNamespace = Namespace;
		// Qualified element form means child elements in the database XML must use the target
		// namespace.
		xs.ElementFormDefault = XmlSchemaForm.Qualified;		
		// xss, xse, xsa and xsct are reused by every block below, so each block must finish
		// building its type before the next block reassigns them.
		XmlSchemaSequence xss;
		
        // This is the only global element, so any valid document must have J1939ParameterDB in the
        // target namespace as its root.
        XmlSchemaElement xse = new XmlSchemaElement();
		xs.Items.Add(xse);
		xse.Name = "J1939ParameterDB";
		xse.SchemaTypeName = new XmlQualifiedName("J1939ParameterDBType", Namespace);

		XmlSchemaAttribute xsa;		
		// The root type can go into Items before it is filled in, because Items holds a reference
		// to it and later changes still take effect.
		XmlSchemaComplexType xsct = new XmlSchemaComplexType();
		xs.Items.Add(xsct);
		xsct.Name = "J1939ParameterDBType";		
			// Because this is an xs:sequence, every Group element must come before any Module
			// element.
			xss = new XmlSchemaSequence();		
			xsct.Particle = xss;
				xse = new XmlSchemaElement();
				xss.Items.Add(xse);
				xse.Name = "Group";
				xse.SchemaTypeName = new XmlQualifiedName("GroupType", Namespace);					
				// Group, Module and RecorderList must appear in this order; each may occur any
				// number of times, including zero.
				xse.MinOccurs = 0;
				xse.MaxOccursString = "unbounded";
				xse = new XmlSchemaElement();
				xss.Items.Add(xse);
				xse.Name = "Module";
				xse.SchemaTypeName = new XmlQualifiedName("ModuleType", Namespace);					
				xse.MinOccurs = 0;
				xse.MaxOccursString = "unbounded";
				xse = new XmlSchemaElement();
				xss.Items.Add(xse);
				xse.Name = "RecorderList";
				xse.SchemaTypeName = new XmlQualifiedName("RecorderListType", Namespace);					
				xse.MinOccurs = 0;
				xse.MaxOccursString = "unbounded";
		
        // A group is a list of Pid definitions that is identified by a unique Name and an integer
        // Number.
        xsct = new XmlSchemaComplexType();
		xsct.Name = "GroupType";		
			xss = new XmlSchemaSequence();		
				xse = new XmlSchemaElement();					
				xse.Name = "Pid";
				xse.MinOccurs = 0;
				xse.MaxOccursString = "unbounded";
				xse.SchemaTypeName = new XmlQualifiedName("PidType", Namespace);
				xss.Items.Add(xse);
			xsct.Particle = xss;
				xsa = new XmlSchemaAttribute();
				xsa.Name = "Name";
				// The group Name is an xs:ID, so it must be unique in the document and can be
				// targeted by IDREF attributes.
				xsa.SchemaTypeName = new XmlQualifiedName("ID", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Required;
				xsct.Attributes.Add(xsa);
				xsa = new XmlSchemaAttribute();
				xsa.Name = "Number";
				// xs:int accepts any signed 32-bit value; this schema sets no further range on
				// Number.
				xsa.SchemaTypeName = new XmlQualifiedName("int", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Required;
				xsct.Attributes.Add(xsa);
		xs.Items.Add(xsct);

        // A module lists the groups it uses through GroupRef elements, and its Address attribute
        // is required.
        xsct = new XmlSchemaComplexType();
		xsct.Name = "ModuleType";		
			xss = new XmlSchemaSequence();		
				xse = new XmlSchemaElement();					
				xse.Name = "GroupRef";
				xse.MinOccurs = 0;
				xse.MaxOccursString = "unbounded";
				xse.SchemaTypeName = new XmlQualifiedName("GroupRefType", Namespace);
				xss.Items.Add(xse);
			xsct.Particle = xss;
				xsa = new XmlSchemaAttribute();
				xsa.Name = "Name";
				xsa.SchemaTypeName = new XmlQualifiedName("ID", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Required;
				xsct.Attributes.Add(xsa);
				xsa = new XmlSchemaAttribute();
				// FriendlyName and Icon are optional strings with no default, so leaving them out
				// yields no attribute value.
				xsa.Name = "FriendlyName";
				xsa.SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Optional;
				xsct.Attributes.Add(xsa);
				xsa = new XmlSchemaAttribute();
				xsa.Name = "Address";
				// unsignedByte limits the module address to 0 to 255, one J1939 address.
				xsa.SchemaTypeName = new XmlQualifiedName("unsignedByte", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Required;
				xsct.Attributes.Add(xsa);
				xsa = new XmlSchemaAttribute();
				xsa.Name = "Icon";
				xsa.SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Optional;
				xsct.Attributes.Add(xsa);
		        xs.Items.Add(xsct);

        // A recorder list is a list of PIDref entries, keyed by its ModName attribute.
        xsct = new XmlSchemaComplexType();
		xsct.Name = "RecorderListType";		
			xss = new XmlSchemaSequence();		
				xse = new XmlSchemaElement();					
				xse.Name = "PIDref";
				xse.MinOccurs = 0;
				xse.MaxOccursString = "unbounded";
				xse.SchemaTypeName = new XmlQualifiedName("PIDrefType", Namespace);
				xss.Items.Add(xse);
			xsct.Particle = xss;
				xsa = new XmlSchemaAttribute();
				xsa.Name = "ModName";
				// ModName is an xs:ID, so it cannot repeat any other ID in the document, including
				// group and Pid names.
				xsa.SchemaTypeName = new XmlQualifiedName("ID", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Required;
				xsct.Attributes.Add(xsa);        
 				xs.Items.Add(xsct);


        // Pid children must appear in this order: Name, Category, StartBit, BitLength, Gain,
        // Offset, Separator, Unit, then any Lookup entries.
        xsct = new XmlSchemaComplexType();
		xsct.Name = "PidType";
			xss = new XmlSchemaSequence();
			xsct.Particle = xss;
			    xse = new XmlSchemaElement();				
				xse.Name = "Name";
				// MinOccurs 1 together with the default MaxOccurs of 1 means each Pid has exactly
				// one Name; the same applies to StartBit.
				xse.MinOccurs = 1;
				xse.IsNillable = false;
				// Pid names are also xs:IDs, so they must be unique across all groups.
				xse.SchemaTypeName = new XmlQualifiedName("ID", "http://www.w3.org/2001/XMLSchema");
				xss.Items.Add(xse);
                xse = new XmlSchemaElement();				
				xse.Name = "Category";
				xse.MinOccurs = 0;
				xse.SchemaTypeName = new XmlQualifiedName("normalizedString", "http://www.w3.org/2001/XMLSchema");
				xss.Items.Add(xse);
                xse = new XmlSchemaElement();				
				xse.Name = "StartBit";
				xse.MinOccurs = 1;
				xse.IsNillable = false;
				// As xs:unsignedByte, StartBit must lie between 0 and 255.
				xse.SchemaTypeName = new XmlQualifiedName("unsignedByte", "http://www.w3.org/2001/XMLSchema");
				xss.Items.Add(xse);
                xse = new XmlSchemaElement();				
				xse.Name = "BitLength";
				// BitLength and the scalar elements after it are optional and can occur at most
				// once, because MaxOccurs keeps its default of 1.
				xse.MinOccurs = 0;
				xse.SchemaTypeName = new XmlQualifiedName("int", "http://www.w3.org/2001/XMLSchema");
				xss.Items.Add(xse);
                xse = new XmlSchemaElement();				
				xse.Name = "Gain";
				xse.MinOccurs = 0;
				// Gain and Offset are xs:decimal, so fractional or negative values such as 0.125
				// or -40 are written exactly.
				xse.SchemaTypeName = new XmlQualifiedName("decimal", "http://www.w3.org/2001/XMLSchema");
				xss.Items.Add(xse);
                xse = new XmlSchemaElement();				
				xse.Name = "Offset";
				xse.MinOccurs = 0;
				xse.SchemaTypeName = new XmlQualifiedName("decimal", "http://www.w3.org/2001/XMLSchema");
				xss.Items.Add(xse);
                xse = new XmlSchemaElement();				
				xse.Name = "Separator";
				xse.MinOccurs = 0;
				xse.SchemaTypeName = new XmlQualifiedName("normalizedString", "http://www.w3.org/2001/XMLSchema");
				xss.Items.Add(xse);
                xse = new XmlSchemaElement();				
				xse.Name = "Unit";
				xse.MinOccurs = 0;
				xse.SchemaTypeName = new XmlQualifiedName("normalizedString", "http://www.w3.org/2001/XMLSchema");
				xss.Items.Add(xse);
				xse = new XmlSchemaElement();
				xss.Items.Add(xse);
				// Lookup entries come last in the Pid sequence, after the scalar elements.
				xse.Name = "Lookup";
				xse.SchemaTypeName = new XmlQualifiedName("LookupType", Namespace);					
				xse.MinOccurs = 0;
				xse.MaxOccursString = "unbounded";

            // The attributes are added to PidType after its sequence is complete, so they apply to
            // the Pid element itself.
            xsa = new XmlSchemaAttribute();
				xsa.Name = "IsString";
				xsa.SchemaTypeName = new XmlQualifiedName("boolean", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Optional;
				// Leaving out IsString or IsArray means false.
				xsa.DefaultValue = "false";
				xsct.Attributes.Add(xsa);
				xsa = new XmlSchemaAttribute();
				xsa.Name = "IsArray";
				xsa.SchemaTypeName = new XmlQualifiedName("boolean", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Optional;
				xsa.DefaultValue = "false";
				xsct.Attributes.Add(xsa);
				xsa = new XmlSchemaAttribute();
				// DataType and DisplayConverter have no default and no list of allowed values
				// here; any normalized string passes validation.
				xsa.Name = "DataType";
				xsa.SchemaTypeName = new XmlQualifiedName("normalizedString", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Optional;
				xsct.Attributes.Add(xsa);
				xsa = new XmlSchemaAttribute();
				xsa.Name = "DisplayConverter";
				xsa.SchemaTypeName = new XmlQualifiedName("normalizedString", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Optional;
				xsct.Attributes.Add(xsa);
		        xs.Items.Add(xsct);

        // LookupType has no particle, so a Lookup element must be empty and carries only its two
        // attributes.
        xsct = new XmlSchemaComplexType();
		xsct.Name = "LookupType";		
				xsa = new XmlSchemaAttribute();
				xsa.Name = "HexValue";
				// HexValue is the raw value that PidDisplayConverter compares against after
				// removing offset and gain.
				xsa.SchemaTypeName = new XmlQualifiedName("long", "http://www.w3.org/2001/XMLSchema");
				// The xs:long lexical form allows only decimal digits with an optional sign, so a
				// raw value of 0x1F must be written as 31.
				xsa.Use = XmlSchemaUse.Required;
				xsct.Attributes.Add(xsa);
				xsa = new XmlSchemaAttribute();
				xsa.Name = "Display";
				xsa.SchemaTypeName = new XmlQualifiedName("string", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Required;
				xsct.Attributes.Add(xsa);
		        xs.Items.Add(xsct);

        // A GroupRef ties a module to a group by name and can give an optional request rate.
        xsct = new XmlSchemaComplexType();
		xsct.Name = "GroupRefType";		
				xsa = new XmlSchemaAttribute();
				xsa.Name = "Name";
				// IDREF means validation requires that a Group with this Name exists.
				xsa.SchemaTypeName = new XmlQualifiedName("IDREF", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Required;
				xsct.Attributes.Add(xsa);
				xsa = new XmlSchemaAttribute();
				xsa.Name = "RequestRate";
				// nonNegativeInteger accepts 0 and has no upper bound in the schema, so the code
				// that reads the value must handle large numbers.
				xsa.SchemaTypeName = new XmlQualifiedName("nonNegativeInteger", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Optional;
				xsct.Attributes.Add(xsa);
		        xs.Items.Add(xsct);

        // PIDref names a group and a Pid separately. Each IDREF is only checked against the IDs in
        // the document, so validation does not confirm that the Pid belongs to the named group.
        xsct = new XmlSchemaComplexType();
		xsct.Name = "PIDrefType";		
				xsa = new XmlSchemaAttribute();
				// An IDREF matches any ID in the document, including module names and ModName
				// values, not only group names.
				xsa.Name = "Group";
				xsa.SchemaTypeName = new XmlQualifiedName("IDREF", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Required;
				xsct.Attributes.Add(xsa);
				xsa = new XmlSchemaAttribute();
				xsa.Name = "Pid";
				// IDREF means validation requires that a Pid with this Name exists.
				xsa.SchemaTypeName = new XmlQualifiedName("IDREF", "http://www.w3.org/2001/XMLSchema");
				xsa.Use = XmlSchemaUse.Required;
				xsct.Attributes.Add(xsa);
   			xs.Items.Add(xsct);

		// The schema is returned uncompiled; an error such as a misspelled type name appears only
		// when it is compiled.
		return xs;
		}
    }

}
