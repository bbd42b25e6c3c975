// Stand-in for the JPL Small-Body Database browser (sbdb.cgi): looks the posted name up in the
// data folder's sbdb/asteroids.tsv and answers the body's page in the layout of the real one.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace StandIn
{
    /// <summary>
    /// asteroids.tsv: a header line, then one body a line: number, name, alternate designations
    /// (separated by '='), orbit class, absolute magnitude H, diameter (km), rotation period (h),
    /// discovery date, discoverer and site. The body is found by number, name, "number name" or
    /// any designation, in any case.
    /// </summary>
    public class SmallBodyHandler : IServiceHandler
    {
        public bool Handles(HttpListenerRequest request)
        {
            return request.Url.AbsolutePath.EndsWith("/sbdb.cgi");
        }

        public void Handle(HttpListenerContext context, StandInServer server)
        {
            string name = VizierHandler.ReadForm(context.Request).Where(p => p.Key == "sstr").Select(p => p.Value.Trim()).FirstOrDefault() ?? "";
            string[] body = File.ReadAllLines(Path.Combine(server.DataFolder, "sbdb", "asteroids.tsv")).Skip(1)
                .Select(l => l.Split('\t'))
                .FirstOrDefault(b => new string[] { b[0], b[1], b[0] + " " + b[1] }.Concat(b[2].Split('=').Select(d => d.Trim()))
                    .Any(n => n.Equals(name, StringComparison.OrdinalIgnoreCase)));

            StringBuilder html = new StringBuilder("<html><head><title>JPL Small-Body Database Browser</title></head><body>\n");
            if (body == null)
            {
                html.AppendFormat("<p>No matches found for \"{0}\".</p>\n", HttpUtility.HtmlEncode(name));
            }
            else
            {
                html.AppendFormat("<h2>{0} {1}</h2>\n", body[0], HttpUtility.HtmlEncode(body[1]));
                html.AppendFormat("<table><tr><td><b>Classification:</b></td><td><a href=\"/sbdb_help.html#class\">{0}</a></td></tr></table>\n", HttpUtility.HtmlEncode(body[3]));
                html.AppendFormat("<div><span><b>Alternate Designations</b></span><table bgcolor=\"#FFFFFF\"><tr><td><font>{0}</font></td></tr></table></div>\n",
                    HttpUtility.HtmlEncode(string.Join(" = ", body[2].Split('=').Select(d => d.Trim()))));
                html.Append("<a name=\"phys_par\"></a>\n<table bgcolor=\"#FFFFFF\">");
                html.Append("<tr><td><font>Parameter</font></td><td><font>Symbol</font></td><td><font>Value</font></td><td><font>Units</font></td></tr>");
                AppendParameter(html, "absolute magnitude", "H", body[4], "");
                AppendParameter(html, "diameter", "diameter", body[5], "km");
                AppendParameter(html, "rotation period", "rot_per", body[6], "h");
                html.Append("</table>\n");
                html.AppendFormat("<a name=\"discovery\"></a>\n<div><table bgcolor=\"#FFFFFF\"><tr><td><font>Discovered {0} by {1}</font></td></tr></table></div>\n",
                    body[7], HttpUtility.HtmlEncode(body[8]));
            }
            html.Append("</body></html>");
            StandInServer.Reply(context, 200, "text/html; charset=utf-8", html.ToString());
        }

        private static void AppendParameter(StringBuilder html, string title, string symbol, string value, string unit)
        {
            if (value.Length == 0) return;
            html.AppendFormat("<tr><td><font>{0}</font></td><td><font>{1}</font></td><td><font>{2}</font></td><td><font>{3}</font></td></tr>", title, symbol, value, unit);
        }
    }
}
