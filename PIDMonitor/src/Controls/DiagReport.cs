using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using PIDMonitor.Diagnostics;

namespace PIDMonitor.Controls
{
    /// <summary>
    /// The diagnostics report the Diagnostics tab saves: for each module its information and its
    /// active and historic trouble codes, written as an HTML page or as XML.
    /// </summary>
    [XmlRoot("DiagnosticsReport")]
    public class DiagReport
    {
        public enum SaveFormat
        {
            HTML,
            XML
        }

        public class Module
        {
            public class Info
            {
                [XmlAttribute("name")]
                public string Name;
                [XmlText]
                public string Value;

                public Info()
                {
                }

                public Info(string name, string value)
                {
                    Name = name;
                    Value = value;
                }
            }

            [XmlAttribute("name")]
            public string Name;
            public Info[] ModuleInfo;
            /// <summary>
            /// Null when the module reported no codes of that kind.
            /// </summary>
            public List<TroubleCodeDisplay> ActiveCodes;
            public List<TroubleCodeDisplay> HistoricCodes;

            public Module()
            {
            }

            public Module(string name, List<TroubleCodeDisplay> active, List<TroubleCodeDisplay> historic)
            {
                Name = name;
                ActiveCodes = active;
                HistoricCodes = historic;
            }
        }

        [XmlAttribute("created")]
        public DateTime Created;
        [XmlElement("Module")]
        public Module[] Modules;

        public DiagReport()
        {
        }

        public DiagReport(Module[] modules)
        {
            Modules = modules;
            Created = DateTime.Now;
        }

        public void Write(string file, SaveFormat format)
        {
            using (StreamWriter writer = new StreamWriter(file, false, Encoding.UTF8))
            {
                if (format == SaveFormat.XML)
                    new XmlSerializer(typeof(DiagReport)).Serialize(writer, this);
                else
                    WriteHTML(writer);
            }
        }

        private void WriteHTML(TextWriter w)
        {
            w.WriteLine("<!DOCTYPE html>");
            w.WriteLine("<html><head><meta charset=\"utf-8\"><title>Diagnostics Report</title></head><body>");
            w.WriteLine("<h1>Diagnostics Report</h1>");
            w.WriteLine("<p>{0}</p>", Encode(Created.ToString()));
            foreach (Module module in Modules)
            {
                w.WriteLine("<h2>{0}</h2>", Encode(module.Name));
                if (module.ModuleInfo != null && module.ModuleInfo.Length > 0)
                {
                    w.WriteLine("<table border=\"1\">");
                    foreach (Module.Info info in module.ModuleInfo)
                        w.WriteLine("<tr><th align=\"left\">{0}</th><td>{1}</td></tr>", Encode(info.Name), Encode(info.Value));
                    w.WriteLine("</table>");
                }
                WriteCodes(w, "Active Trouble Codes", module.ActiveCodes);
                WriteCodes(w, "Historic Trouble Codes", module.HistoricCodes);
            }
            w.WriteLine("</body></html>");
        }

        private static void WriteCodes(TextWriter w, string title, List<TroubleCodeDisplay> codes)
        {
            w.WriteLine("<h3>{0}</h3>", title);
            if (codes == null || codes.Count == 0)
            {
                w.WriteLine("<p>None</p>");
                return;
            }
            w.WriteLine("<table border=\"1\">");
            w.WriteLine("<tr><th>P-code</th><th>SPN</th><th>FMI</th><th>Count</th><th>Name</th><th>Description</th></tr>");
            foreach (TroubleCodeDisplay code in codes)
                w.WriteLine("<tr><td>{0}</td><td>{1}</td><td>{2}</td><td>{3}</td><td>{4}</td><td>{5}</td></tr>",
                    Encode(code.pcode), code.SPN, code.FMI, code.Occurrence, Encode(code.Name), Encode(code.Description));
            w.WriteLine("</table>");
        }

        private static string Encode(string text)
        {
            return WebUtility.HtmlEncode(text);
        }
    }
}
