/*
 * Builds a VizieR form request for up to 20 SAO catalogue stars within a radius of a J2000
 * position, sorted by the "_r" column. Vizier.GetField sends it and returns the parsed XML.
 */
using System.Xml;
using System.Collections.Generic;
using System.Globalization;

namespace OccultWatcher.Workers
{
    class SAO : Vizier
    {
        public XmlDocument GetFieldByRADEC(double ra, double dec, int radiusInDegrees)
        {
            Dictionary<string, string> postRequest = new Dictionary<string, string>();

            postRequest.Add("-to", "4");
            postRequest.Add("-from", "-2");
            postRequest.Add("-this", "-2");
            // Limits the reply to 20 rows.
            postRequest.Add("-out.max", "20");
            postRequest.Add("-out.form", "XML-VOTable");
            postRequest.Add("-order", "I");
            // The centre in decimal degrees, ra being in hours.
            postRequest.Add("-c", string.Format(CultureInfo.InvariantCulture, "{0:0.000000} {1:+0.000000;-0.000000}", ra * 15.0, dec));
            postRequest.Add("-c.eq", "J2000");
            postRequest.Add("-oc.form", "sexa");
            // Works together with "-c.u" "deg", so the radius is read as whole degrees.
            postRequest.Add("-c.r", radiusInDegrees.ToString(CultureInfo.InvariantCulture));
            postRequest.Add("-c.u", "deg");
            postRequest.Add("-c.geom", "r");
            postRequest.Add("-out.add", "_r");
            // Sorts by the "_r" column that "-out.add" asks for.
            postRequest.Add("-sort", "_r");
            postRequest.Add("-source", "I/131A/sao");
            postRequest.Add("-out", "SAO");
            // The empty-valued entries name further catalogue columns in the request, next to the
            // "-out" list.
            postRequest.Add("SAO", "");
            postRequest.Add("delFlag", "");
            // A dictionary holds "-out" once, so the further columns join its list.
            postRequest["-out"] += ",RAB1950";
            postRequest.Add("RAB1950", "");
            postRequest.Add("pmRA", "");
            postRequest["-out"] += ",DEB1950";
            postRequest.Add("DEB1950", "");
            postRequest.Add("pmDE", "");
            postRequest.Add("Pmag", "");
            postRequest.Add("Vmag", "");
            postRequest.Add("SpType", "");
            postRequest.Add("-file", ".");
            postRequest.Add("-meta", "2");

            // Gives null when the reply cannot be read or parsed.
            return GetField(postRequest);
        }
    }
}
