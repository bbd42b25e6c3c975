// Stand-in for the 7timer ASTRO forecast page (V3/exe/apanel_pure.php): answers the forecast of
// the grid point nearest to the asked lon/lat from the data folder's weather/astro.txt.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace StandIn
{
    /// <summary>
    /// astro.txt: for each grid point a line "lon lat init" (init as yyyyMMddHH, UT) followed by
    /// lines of one 3-hour step each: "timepoint cloudcover lifted_index temp2m wind_speed";
    /// '#' starts a comment. The answer is the product as XML with one dataseries a step.
    /// </summary>
    public class WeatherHandler : IServiceHandler
    {
        public bool Handles(HttpListenerRequest request)
        {
            return request.Url.AbsolutePath.EndsWith("/apanel_pure.php");
        }

        public void Handle(HttpListenerContext context, StandInServer server)
        {
            double lon = double.Parse(context.Request.QueryString["lon"], CultureInfo.InvariantCulture);
            double lat = double.Parse(context.Request.QueryString["lat"], CultureInfo.InvariantCulture);

            List<string[]> point = null, nearest = null;
            double nearestDistance = double.MaxValue;
            foreach (string line in File.ReadAllLines(Path.Combine(server.DataFolder, "weather", "astro.txt")))
            {
                string[] cells = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (cells.Length == 0 || cells[0].StartsWith("#")) continue;
                if (cells.Length == 3)
                {
                    point = new List<string[]> { cells };
                    double dLon = Math.Abs(double.Parse(cells[0], CultureInfo.InvariantCulture) - lon);
                    double distance = Math.Pow(Math.Min(dLon, 360 - dLon), 2) + Math.Pow(double.Parse(cells[1], CultureInfo.InvariantCulture) - lat, 2);
                    if (distance < nearestDistance)
                    {
                        nearestDistance = distance;
                        nearest = point;
                    }
                }
                else if (point != null)
                {
                    point.Add(cells);
                }
            }

            StringBuilder xml = new StringBuilder();
            xml.AppendFormat("<product name=\"astro\" init=\"{0}\">", nearest[0][2]);
            foreach (string[] step in nearest.Skip(1))
            {
                xml.AppendFormat("<dataseries timepoint=\"{0}\"><cloudcover>{1}</cloudcover><lifted_index>{2}</lifted_index><temp2m>{3}</temp2m><wind10m><speed>{4}</speed></wind10m></dataseries>",
                    step[0], step[1], step[2], step[3], step[4]);
            }
            xml.Append("</product>");
            StandInServer.Reply(context, 200, "text/xml", xml.ToString());
        }
    }
}
