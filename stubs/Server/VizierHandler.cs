// Stand-in for VizieR's VOTable query service (viz-bin/votable): a cone search in the catalogues
// of the data folder's vizier/ directory, answered as a VOTable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;

namespace StandIn
{
    /// <summary>
    /// Each catalogue is a tab-separated file named after its source with '/' as '_'
    /// (I/297/out is vizier/I_297_out.tsv): a line of column names, a line of units ('-' for
    /// none), then one star a line. RAJ2000 and DEJ2000 (degrees) place the star. The query's
    /// -c (sexagesimal or decimal degrees), -c.r and -c.u, -source, -out (repeated or comma
    /// separated; all columns when absent), -out.add (_r and _RA*-c.eq,_DE*-c.eq), -sort=_r and
    /// -out.max are honoured.
    /// </summary>
    public class VizierHandler : IServiceHandler
    {
        public bool Handles(HttpListenerRequest request)
        {
            return request.Url.AbsolutePath.EndsWith("/viz-bin/votable");
        }

        public void Handle(HttpListenerContext context, StandInServer server)
        {
            // Parameters are read only from the form-encoded request body. VizieR also takes them
            // from the URL's query string, but a query sent that way is treated here as having
            // none, so the defaults apply and, with no -source, only COOSYS is answered.
            List<KeyValuePair<string, string>> form = ReadForm(context.Request);
            Func<string, List<string>> all = key => form.Where(p => p.Key == key && p.Value.Trim().Length > 0).Select(p => p.Value.Trim()).ToList();
            Func<string, string, string> one = (key, dflt) => { List<string> v = all(key); return v.Count > 0 ? v[0] : dflt; };

            double ra, de;
            ParsePosition(one("-c", "0 0"), out ra, out de);
            double unit = UnitInDegrees(one("-c.u", "arcmin"));
            double radius = double.Parse(one("-c.r", "1"), CultureInfo.InvariantCulture) * unit;
            int max = int.Parse(one("-out.max", "50"), CultureInfo.InvariantCulture);
            List<string> outColumns = all("-out").SelectMany(v => v.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToList();
            List<string> added = all("-out.add").SelectMany(v => v.Split(',')).ToList();
            bool addPosition = added.Any(a => a.StartsWith("_RA"));

            const string NS = "http://www.ivoa.net/xml/VOTable/v1.1";
            XmlDocument doc = new XmlDocument();
            XmlElement votable = doc.CreateElement("VOTABLE", NS);
            doc.AppendChild(votable);
            XmlElement coosys = doc.CreateElement("COOSYS", NS);
            coosys.SetAttribute("ID", "J2000");
            coosys.SetAttribute("system", "eq_FK5");
            coosys.SetAttribute("equinox", "J2000");
            coosys.SetAttribute("epoch", "J2000");
            votable.AppendChild(coosys);

            foreach (string source in all("-source"))
            {
                string file = Path.Combine(server.DataFolder, "vizier", source.Replace('/', '_') + ".tsv");
                if (!File.Exists(file)) continue;
                string[] lines = File.ReadAllLines(file).Where(l => l.Trim().Length > 0).ToArray();
                string[] names = lines[0].Split('\t');
                string[] units = lines[1].Split('\t');
                int raCol = Array.IndexOf(names, "RAJ2000"), deCol = Array.IndexOf(names, "DEJ2000");

                var found = lines.Skip(2).Select(l => l.Split('\t'))
                    .Select(cells => new { Cells = cells, Distance = Distance(ra, de, Number(cells[raCol]), Number(cells[deCol])) })
                    .Where(s => s.Distance <= radius)
                    .OrderBy(s => s.Distance)
                    .Take(max).ToList();

                List<int> shown = outColumns.Count == 0
                    ? Enumerable.Range(0, names.Length).ToList()
                    : outColumns.Select(c => Array.IndexOf(names, c)).Where(i => i >= 0).ToList();

                XmlElement resource = doc.CreateElement("RESOURCE", NS);
                resource.SetAttribute("name", source.Substring(0, source.LastIndexOf('/')));
                votable.AppendChild(resource);
                XmlElement table = doc.CreateElement("TABLE", NS);
                table.SetAttribute("name", source);
                resource.AppendChild(table);

                if (added.Contains("_r")) AddField(table, "_r", UnitName(one("-c.u", "arcmin")), "double", null);
                if (addPosition)
                {
                    AddField(table, "_RAJ2000", "deg", "double", null);
                    AddField(table, "_DEJ2000", "deg", "double", null);
                }
                foreach (int i in shown)
                {
                    // The datatype is guessed from the rows found. A column is double only when
                    // every non-empty cell parses and at least one has a decimal point, so integer
                    // columns, and every column of an empty result, come out as char. VizieR
                    // instead declares each column's type from the catalogue's own description.
                    bool numeric = found.Count > 0 && found.All(s => s.Cells[i].Length == 0 || IsNumber(s.Cells[i])) && found.Any(s => s.Cells[i].Contains("."));
                    AddField(table, names[i], units[i] == "-" ? null : units[i], numeric ? "double" : "char",
                        names[i] == "RAJ2000" || names[i] == "DEJ2000" ? "J2000" : null);
                }

                XmlElement tableData = doc.CreateElement("TABLEDATA", NS);
                XmlElement data = doc.CreateElement("DATA", NS);
                data.AppendChild(tableData);
                table.AppendChild(data);
                foreach (var star in found)
                {
                    XmlElement tr = doc.CreateElement("TR", NS);
                    tableData.AppendChild(tr);
                    List<string> values = new List<string>();
                    if (added.Contains("_r")) values.Add((star.Distance / unit).ToString("0.000", CultureInfo.InvariantCulture));
                    if (addPosition)
                    {
                        values.Add(star.Cells[raCol]);
                        values.Add(star.Cells[deCol]);
                    }
                    values.AddRange(shown.Select(i => star.Cells[i]));
                    foreach (string value in values)
                    {
                        XmlElement td = doc.CreateElement("TD", NS);
                        td.InnerText = value;
                        tr.AppendChild(td);
                    }
                }
            }
            // The answer holds only COOSYS, RESOURCE, TABLE, FIELD and the row data, without the
            // INFO elements that VizieR adds to its VOTables.
            StandInServer.Reply(context, 200, "text/xml", doc.OuterXml);
        }

        private static void AddField(XmlElement table, string name, string unit, string dataType, string reference)
        {
            XmlElement field = table.OwnerDocument.CreateElement("FIELD", table.NamespaceURI);
            field.SetAttribute("name", name);
            field.SetAttribute("datatype", dataType);
            if (unit != null) field.SetAttribute("unit", unit);
            if (reference != null) field.SetAttribute("ref", reference);
            table.AppendChild(field);
        }

        /// <summary>
        /// "h m s d m s" (the sign on the degrees, "-0" included) or "raDeg decDeg".
        /// </summary>
        private static void ParsePosition(string position, out double raDeg, out double deDeg)
        {
            string[] parts = position.Split(new char[] { ' ', ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 6)
            {
                raDeg = 15 * (Number(parts[0]) + Number(parts[1]) / 60 + Number(parts[2]) / 3600);
                deDeg = Math.Abs(Number(parts[3])) + Number(parts[4]) / 60 + Number(parts[5]) / 3600;
                if (parts[3].StartsWith("-")) deDeg = -deDeg;
            }
            else
            {
                raDeg = Number(parts[0]);
                deDeg = Number(parts[1]);
            }
        }

        private static double UnitInDegrees(string unit)
        {
            switch (unit)
            {
                case "deg": return 1;
                case "arcsec": return 1 / 3600.0;
                default: return 1 / 60.0;
            }
        }

        private static string UnitName(string unit)
        {
            return unit == "deg" ? "deg" : unit == "arcsec" ? "arcsec" : "arcmin";
        }

        /// <summary>Angular distance in degrees.</summary>
        private static double Distance(double ra1, double de1, double ra2, double de2)
        {
            double r = Math.PI / 180;
            double cos = Math.Sin(de1 * r) * Math.Sin(de2 * r) + Math.Cos(de1 * r) * Math.Cos(de2 * r) * Math.Cos((ra1 - ra2) * r);
            return Math.Acos(Math.Min(1, Math.Max(-1, cos))) / r;
        }

        private static bool IsNumber(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }

        private static double Number(string text)
        {
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>The fields of a form-encoded request body, in order, repeated keys kept.</summary>
        internal static List<KeyValuePair<string, string>> ReadForm(HttpListenerRequest request)
        {
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
            foreach (string pair in body.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                fields.Add(new KeyValuePair<string, string>(HttpUtility.UrlDecode(key), HttpUtility.UrlDecode(value)));
            }
            return fields;
        }
    }
}
