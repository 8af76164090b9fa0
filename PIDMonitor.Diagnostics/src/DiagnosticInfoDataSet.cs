using System;
using System.Data;
using System.Xml;

namespace PIDMonitor.Diagnostics {
	/// <summary>
	/// The trouble code database: one Diagnostics table of fault names, P-codes and
	/// descriptions, keyed by SPN and FMI.
	/// </summary>
	public class DiagnosticInfo : DataSet
	{
		private static DiagnosticInfo defaultInstance = new DiagnosticInfo();

		private DiagnosticsDataTable tableDiagnostics;

		/// <summary>
		/// The database the whole program looks codes up in.
		/// </summary>
		public static DiagnosticInfo Default
		{
			get { return defaultInstance; }
		}

		public DiagnosticInfo()
		{
			DataSetName = "DiagnosticInfo";
			tableDiagnostics = new DiagnosticsDataTable();
			Tables.Add(tableDiagnostics);
		}

		public DiagnosticsDataTable Diagnostics
		{
			get { return tableDiagnostics; }
		}

		/// <summary>
		/// Reads a database written by SaveTo and merges its rows into this one: a row with the
		/// SPN and FMI of an existing row replaces its values, the others are added. The rows it
		/// loads are accepted, so loading leaves no pending changes.
		/// </summary>
		public void LoadFrom(XmlReader reader)
		{
			DiagnosticInfo loaded = new DiagnosticInfo();
			loaded.ReadXml(reader, XmlReadMode.IgnoreSchema);

			foreach (DiagnosticsRow row in loaded.Diagnostics.Rows)
			{
				DataRow target = tableDiagnostics.FindBySPNFMI(row.SPN, row.FMI);
				if (target == null)
					target = tableDiagnostics.Rows.Add(row.ItemArray);
				else
					target.ItemArray = row.ItemArray;
				target.AcceptChanges();
			}
		}

		/// <summary>
		/// Writes the rows as plain XML, without schema.
		/// </summary>
		public void SaveTo(XmlWriter writer)
		{
			WriteXml(writer, XmlWriteMode.IgnoreSchema);
		}

		public class DiagnosticsDataTable : DataTable
		{
			private DataColumn columnFaultName, columnPcode, columnSPN, columnFMI, columnDescription;

			public DiagnosticsDataTable() : base("Diagnostics")
			{
				columnFaultName = Columns.Add("FaultName", typeof(string));
				columnPcode = Columns.Add("Pcode", typeof(string));
				columnSPN = Columns.Add("SPN", typeof(int));
				columnFMI = Columns.Add("FMI", typeof(int));
				columnDescription = Columns.Add("Description", typeof(string));
				PrimaryKey = new DataColumn[] { columnSPN, columnFMI };
			}

			internal DataColumn FaultNameColumn { get { return columnFaultName; } }
			internal DataColumn PcodeColumn { get { return columnPcode; } }
			internal DataColumn SPNColumn { get { return columnSPN; } }
			internal DataColumn FMIColumn { get { return columnFMI; } }
			internal DataColumn DescriptionColumn { get { return columnDescription; } }

			/// <summary>
			/// The row of this SPN and FMI, or null if there is none.
			/// </summary>
			public DiagnosticsRow FindBySPNFMI(int spn, int fmi)
			{
				return (DiagnosticsRow)Rows.Find(new object[] { spn, fmi });
			}

			protected override Type GetRowType()
			{
				return typeof(DiagnosticsRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new DiagnosticsRow(builder);
			}
		}

		public class DiagnosticsRow : DataRow
		{
			private DiagnosticsDataTable table;

			internal DiagnosticsRow(DataRowBuilder builder) : base(builder)
			{
				table = (DiagnosticsDataTable)Table;
			}

			// An empty cell reads as null.
			public string FaultName
			{
				get { return this[table.FaultNameColumn] as string; }
				set { this[table.FaultNameColumn] = value; }
			}

			public string Pcode
			{
				get { return this[table.PcodeColumn] as string; }
				set { this[table.PcodeColumn] = value; }
			}

			public int SPN
			{
				get { return (int)this[table.SPNColumn]; }
				set { this[table.SPNColumn] = value; }
			}

			public int FMI
			{
				get { return (int)this[table.FMIColumn]; }
				set { this[table.FMIColumn] = value; }
			}

			public string Description
			{
				get { return this[table.DescriptionColumn] as string; }
				set { this[table.DescriptionColumn] = value; }
			}
		}
	}
}
