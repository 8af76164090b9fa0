using System;
using System.Xml;
using System.Xml.Serialization;

namespace PIDMonitor.Diagnostics {
	/// <summary>
	/// A single Trouble code, with its name and description looked up
	/// from the diagnostics table. Can be de/serialized as XML.
	/// </summary>
	[XmlType(TypeName="TroubleCode")]
	public class TroubleCodeDisplay
	{
		private SelleZo.J1939.TroubleCode code;
		
		private string name, desc;
		public string pcode;
		private String module;

		
		/// <summary>
		/// The parameterless constructor gives XmlSerializer an all-zero code; this still runs a
		/// table lookup.
		/// </summary>
		public TroubleCodeDisplay() : this(new SelleZo.J1939.TroubleCode(0,0,0,"0"), "")
		{
		}
		
		public TroubleCodeDisplay(SelleZo.J1939.TroubleCode code) : this(code, "")
		{
		}

		public TroubleCodeDisplay(SelleZo.J1939.TroubleCode code, string module)
		{
			this.module = module;
			this.code = code;
			try
			{
				// Lookup is keyed on the SPN and FMI pair only; occurrence count and the code's
				// own P-code play no part in it.
				DiagnosticInfo.DiagnosticsRow row = DiagnosticInfo.Default.Diagnostics.FindBySPNFMI(code.Spn, code.Fmi);
				// With no table row, the name becomes the number pair, e.g. SPN 100 and FMI 1 give
				// "100-1".
				if( row == null) {
					name = String.Format("{0}-{1}", code.Spn, code.Fmi);
					desc = "N/A";
					pcode = "N/A";
				} else {
					name = row.FaultName;
					desc = row.Description;
					pcode = row.Pcode;
				}
			}
			catch( Exception ex)
			{
				name = String.Format("{0}-{1}", code.Spn, code.Fmi);
				desc = "Database load failed:"+ex.Message;
			}
		}
		
		[XmlElement("Spn")]
		public int SPN
		{
			get { return code.Spn; }
			// TroubleCode is rebuilt on each set, so the XML serializer can assign Spn, Fmi, Count
			// and Pcode in any order and each setter keeps the other three.
			set { code = new SelleZo.J1939.TroubleCode(value, FMI, Occurrence, Pcode); }
		}
		
		[XmlElement("Fmi")]
		public int FMI
		{
			get { return code.Fmi; }
			set { code = new SelleZo.J1939.TroubleCode(SPN, value, Occurrence, Pcode); }
		}
		
		[XmlElement("Name")]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}
		
		[XmlElement("Desc")]
		public string Description
		{
			get { return desc; }
			set { desc = value; }
		}
		
		[XmlIgnore]
		public string Module
		{
			get { return module; }
			set { module = value; }
		}

		[XmlElement("Count")]
		public int Occurrence
		{
			get { return code.OccurrenceCount; }
			set { code = new SelleZo.J1939.TroubleCode(SPN, FMI, value, Pcode); }
		}
		
		[XmlElement("Pcode")]
		public string Pcode
		{
			get { return code.PCode; }
			set { code = new SelleZo.J1939.TroubleCode(SPN, FMI, Occurrence, value); }
		}

		public override string ToString()
		{
			return name;
		}

		/// <summary>
		/// Equality compares SPN, FMI, occurrence count and P-code, but Name and Description are
		/// not compared, so two entries with different lookup text can be equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TroubleCodeDisplay)) return false;
			TroubleCodeDisplay tc = (TroubleCodeDisplay)obj;

			return SPN == tc.SPN && FMI == tc.FMI && Occurrence == tc.Occurrence && Pcode == tc.Pcode;
		}

		/// <summary>
		/// Hashes Name while Equals ignores it, so equal codes looked up from different table
		/// states can hash differently.
		/// </summary>
		public override int GetHashCode()
		{
			return Name.GetHashCode();
		}

		public static bool operator ==(TroubleCodeDisplay tcd1, TroubleCodeDisplay tcd2)
		{
			return ReferenceEquals(tcd1, tcd2) || (!ReferenceEquals(tcd1, null) && !ReferenceEquals(tcd2, null) && TroubleCodeDisplay.Equals(tcd1, tcd2));
		}

		public static bool operator !=(TroubleCodeDisplay tcd1, TroubleCodeDisplay tcd2)
		{
			return !(tcd1 == tcd2);
		}
	}



	/// <summary>
	/// Displays a set of trouble codes as a comma separated list of fault names.
	/// </summary>
	public class TroubleCodeConverter : SelleZo.J1939.Data.PidDisplayConverter
	{
		/// <summary>
		/// Given a set of criteria, produce a string that can be used to describe the PID's value.
		/// </summary>
		/// <param name="pid">The PID</param>
		/// <param name="value">Its value, can be null</param>
		/// <param name="doLookup">Whether or not enum lookups should happen</param>
		/// <param name="appendUnits">Whether to include the units in the return text, eg "degrees F" </param>
		/// <param name="significantDigits">The number of sig. digits to include in the return text, -1 = all</param>
		/// <param name="nullDefault">The return value to use if value==null but not otherStatus</param>
		/// <param name="nullOtherDefault">The return value to use if otherStatus</param>
		public override string GetDisplayString(SelleZo.J1939.Data.Pid pid, object value, bool doLookup, bool appendUnits, int significantDigits, string nullDefault, string nullOtherDefault)
		{
			// A null value returns nullOtherDefault, not nullDefault.
			if(value == null) return nullOtherDefault;
			// The value must be a TroubleCode array; an empty array yields an empty string.
			SelleZo.J1939.TroubleCode[] codes = (SelleZo.J1939.TroubleCode[])value;
			TroubleCodeDisplay[] tcds = new TroubleCodeDisplay[codes.Length];
			for(int i = 0; i < codes.Length; i++)
				tcds[i] = new TroubleCodeDisplay(codes[i]);

			string[] ss = new string[tcds.Length];
			for(int i = 0; i < ss.Length; i++)
				ss[i] = tcds[i].Name;
			return String.Join(", ", ss);
		}
	}

}
