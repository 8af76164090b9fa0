/*
 * Loads the shipped XML diagnostic databases into DiagnosticInfo and checks how trouble codes are
 * named from them. Each database must give one row per Diagnostics element. A TroubleCodeDisplay
 * must take its name, description and P-code from the matching row, and fall back to "SPN-FMI" and
 * "N/A" when no row matches. Loading a controller database over the generic one must merge rows by
 * SPN and FMI, with the later file winning, and must not count as a change. An edit must count as
 * a change and survive a save and reload.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using PIDMonitor.Diagnostics;
using SelleZo.J1939;
using Xunit;

namespace PIDMonitor.Tests
{
	public class DiagnosticInfoTests
	{
		// The shipped databases, found from this source file's place in the repository.
		static string DbFile(string name, [CallerFilePath] string here = "")
		{
			// The path is built from the test source file's own folder, supplied by CallerFilePath
			// at compile time, not from the build output folder.
			return Path.Combine(Path.GetDirectoryName(here), "..", "PIDMonitor", "src", "Properties", name);
		}

		static void Load(DiagnosticInfo db, string file)
		{
			using (XmlTextReader reader = new XmlTextReader(new StringReader(File.ReadAllText(file))))
				db.LoadFrom(reader);
		}

		static string[] Rows(DiagnosticInfo db)
		{
			return db.Diagnostics.Rows.Cast<DiagnosticInfo.DiagnosticsRow>()
				.Select(r => string.Join("|", r.SPN, r.FMI, r.FaultName, r.Pcode, r.Description))
				.OrderBy(s => s).ToArray();
		}

		[Theory]
		[InlineData("DefaultDiagnosticsDB.xml")]
		[InlineData("S3000diagnosticsDB.xml")]
		[InlineData("MEFI5diagnosticsDB.xml")]
		[InlineData("MEFI6diagnosticsDB.xml")]
		[InlineData("A36diagnosticsDB.xml")]
		public void ShippedDatabaseNamesItsCodes(string name)
		{
			XElement[] entries = XDocument.Load(DbFile(name)).Root.Elements("Diagnostics").ToArray();
			XElement last = entries.Last();

			// Default is one shared instance, so it is cleared first; otherwise rows from an
			// earlier database case would add to the count.
			DiagnosticInfo.Default.Clear();
			Load(DiagnosticInfo.Default, DbFile(name));

			Assert.Equal(entries.Length, DiagnosticInfo.Default.Diagnostics.Rows.Count);
			// Occurrence 1 and text "0" are fixed values; only SPN and FMI are meant to find the
			// row.
			TroubleCodeDisplay known = new TroubleCodeDisplay(new TroubleCode((int)last.Element("SPN"), (int)last.Element("FMI"), 1, "0"));
			Assert.Equal((string)last.Element("FaultName"), known.Name);
			Assert.Equal((string)last.Element("Description"), known.Description);
			Assert.Equal((string)last.Element("Pcode"), known.pcode);

			// This SPN and FMI pair is not expected in any shipped database, so the display must
			// fall back to the code and "N/A".
			TroubleCodeDisplay unknown = new TroubleCodeDisplay(new TroubleCode(524287, 31, 1, "0"));
			Assert.Equal("524287-31", unknown.Name);
			Assert.Equal("N/A", unknown.Description);
			Assert.Equal("N/A", unknown.pcode);
		}

		[Fact]
		public void ControllerDatabaseMergesOverGenericAndSavesEdits()
		{
			DiagnosticInfo db = new DiagnosticInfo();
			Load(db, DbFile("DefaultDiagnosticsDB.xml"));
			Assert.Equal("Coolant Temp Sensor High", db.Diagnostics.FindBySPNFMI(110, 3).FaultName);
			Assert.False(db.HasChanges());
			Load(db, DbFile("S3000diagnosticsDB.xml"));

			// Overlapping SPN-FMI keys are counted once, so an equal row count shows that the
			// second load replaced matching rows instead of adding duplicates.
			int keys = new[] { "DefaultDiagnosticsDB.xml", "S3000diagnosticsDB.xml" }
				.SelectMany(f => XDocument.Load(DbFile(f)).Root.Elements("Diagnostics"))
				.Select(e => (string)e.Element("SPN") + "-" + (string)e.Element("FMI")).Distinct().Count();
			Assert.Equal(keys, db.Diagnostics.Rows.Count);
			// For 110-3, the S3000 name has replaced the generic "Coolant Temp Sensor High".
			Assert.Equal("ECT Voltage High", db.Diagnostics.FindBySPNFMI(110, 3).FaultName);
			Assert.Equal("Coolant Temperature High", db.Diagnostics.FindBySPNFMI(110, 0).FaultName);
			// Rows that came from loading are not reported as changes; only the edit below is.
			Assert.False(db.HasChanges());

			db.Diagnostics.FindBySPNFMI(110, 0).Description = "Edited";
			Assert.True(db.HasChanges());

			StringWriter text = new StringWriter();
			using (XmlTextWriter writer = new XmlTextWriter(text))
				db.SaveTo(writer);
			DiagnosticInfo copy = new DiagnosticInfo();
			copy.LoadFrom(new XmlTextReader(new StringReader(text.ToString())));
			// Both sides are sorted joined strings, so this checks that the rows match regardless
			// of order after the save and reload.
			Assert.Equal(Rows(db), Rows(copy));
		}
	}
}
