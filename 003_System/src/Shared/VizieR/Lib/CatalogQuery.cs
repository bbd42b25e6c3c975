/*
 * Builds a form-encoded cone-search request, posts it to the configured VizieR address and turns
 * the VOTable it gets back into star entries. GetStarsXmlInRegion only builds and sends the
 * request and returns the raw answer text. GetStarsInRegion calls it, walks every TABLE in the
 * answer and makes one entry per row. Each entry takes its position from the added _RA and _DE
 * columns and its name from the first ordinary column.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;

namespace Shared.VizieR.Lib
{
    /// <summary>
    /// A cone search in VizieR catalogues, sent to the VizieR URL of the settings; the answer is
    /// a VOTable with the position of each star (columns _RA and _DE added) and its distance.
    /// </summary>
    public static class CatalogQuery
    {
        /// <param name="catalogs">VizieR sources, separated by commas or spaces</param>
        /// <param name="radius">in arc seconds</param>
        public static string GetStarsXmlInRegion(double raHours, double deDeg, int radius, VizierEquinox equinox, string catalogs)
        {
            string equinoxName = equinox.ToString();
            // Fixed options: VOTable output, at most 50 rows, the radius in arc seconds, and rows
            // sorted by the distance column _r, which is also added to the output.
            StringBuilder postData = new StringBuilder("-out.form=VOTable&-out.max=50&-c.u=arcsec&-sort=_r&-out.add=_r");
            // The centre is sent in degrees with an explicit sign on the declination: 5.5 h and
            // 22° give "82.500000 +22.000000". URL encoding keeps the plus sign from being read as
            // a space.
            postData.AppendFormat(CultureInfo.InvariantCulture, "&-c={0}&-c.eq={1}&-c.r={2}",
                HttpUtility.UrlEncode(string.Format(CultureInfo.InvariantCulture, "{0:0.000000} {1:+0.000000;-0.000000}", raHours * 15.0, deDeg)),
                equinoxName, radius);
            postData.Append("&-out.add=" + HttpUtility.UrlEncode("_RA*-c.eq,_DE*-c.eq"));
            // A list such as "A, B;C" gives three -source parameters; doubled separators produce
            // no empty entries.
            foreach (string catalog in catalogs.Split(new char[] { ',', ' ', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                postData.Append("&-source=" + HttpUtility.UrlEncode(catalog));
            }

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(OccultWatcher.Config.OWConfig.Instance.VizierUrl);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.Proxy = AlriLin.Core.Gatherer.WebProxy.Proxy;
            byte[] body = Encoding.ASCII.GetBytes(postData.ToString());
            request.ContentLength = body.Length;
            using (Stream requestStream = request.GetRequestStream())
            {
                requestStream.Write(body, 0, body.Length);
            }
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// One entry per row of each catalogue table in the answer.
        /// </summary>
        public static List<StarEntry> GetStarsInRegion(double raHours, double deDeg, int radius, VizierEquinox equinox, string catalogs)
        {
            XmlDocument votable = new XmlDocument();
            votable.LoadXml(GetStarsXmlInRegion(raHours, deDeg, radius, equinox, catalogs));

            List<StarEntry> stars = new List<StarEntry>();
            // Elements are matched by local name, so the XML namespace of the answer does not
            // matter.
            foreach (XmlElement table in votable.SelectNodes("//*[local-name() = 'TABLE']"))
            {
                List<string> columns = new List<string>();
                // The FIELD order gives the column name for each cell position in a row.
                foreach (XmlElement field in table.SelectNodes("*[local-name() = 'FIELD']"))
                {
                    columns.Add(field.GetAttribute("name"));
                }
                string catalogName = table.GetAttribute("name");
                foreach (XmlElement row in table.SelectNodes(".//*[local-name() = 'TR']"))
                {
                    XmlNodeList cells = row.SelectNodes("*[local-name() = 'TD']");
                    StarEntry star = new StarEntry();
                    star.CatalogParserInfo = new CatalogConfigEntry(catalogName);
                    star.CatalogName = catalogName;
                    star.CatalogId = catalogName;
                    star.Equinox = 2000.0;
                    // Cells are paired with columns by position; any cells or columns beyond the
                    // shorter of the two are ignored.
                    for (int i = 0; i < cells.Count && i < columns.Count; i++)
                    {
                        string value = cells[i].InnerText.Trim();
                        double number;
                        bool isNumber = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
                        // Any column whose name starts with _RA or _DE sets the position when its
                        // text parses as a number. Other underscore columns such as _r are
                        // skipped. The first non-underscore column gives the name; a blank cell
                        // there still sets it to an empty string, and later columns do not replace
                        // it.
                        if (columns[i].StartsWith("_RA") && isNumber) star.RAJ2000_2000 = number;
                        else if (columns[i].StartsWith("_DE") && isNumber) star.DEJ2000_2000 = number;
                        else if (!columns[i].StartsWith("_") && star.StarName == null) star.StarName = value;
                    }
                    stars.Add(star);
                }
            }
            return stars;
        }
    }
}
