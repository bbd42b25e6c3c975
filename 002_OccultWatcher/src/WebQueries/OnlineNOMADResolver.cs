/*
 * Queries the configured VizieR URL for stars near a J2000 position, with usage id 4003 marked as
 * in use for the length of each request. Both direct queries turn the position from decimal hours
 * and degrees into space-separated sexagesimal text and POST it as a form with a radius of 2
 * arcsec. One query turns a single matching row into NOMAD, USNO-B1, UCAC2 and HIP/TYC names; the
 * other wraps the whole VOTable reply in a NomadVOTABLEEntry. Two further methods only pass the
 * position to the shared CatalogQuery helpers. Any failure is logged and gives null results
 * instead of an exception.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Net;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Web;
using System.Diagnostics;
using System.Globalization;

using OccultWatcher.Config;
using AlriLin.Core;

namespace OccultWatcher.WebQueries
{
    /// <summary>
    /// uses VizieR
    /// </summary>
    static class OnlineNOMADResolver
    {
        /// <summary>
        /// All four names are null unless exactly one star comes back within the search radius.
        /// </summary>
        public static void FindCrossReference(
            double raHours,
            double decDegrees,
            out string nomadNo,
            out string usnob1No,
            out string ucac2No,
            out string tycho2No)
        {
            nomadNo = null;
            usnob1No = null;
            ucac2No = null;
            tycho2No = null;
            // With no VizieR URL configured, the method returns before marking internet use, so
            // the outputs stay null.
            if (string.IsNullOrEmpty(OWConfig.Instance.VizierUrl)) return;
            InternetUsageTracker.IndicateUsingInternet(4003, "Quering VizieR for a NOMAD star alias");
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(OWConfig.Instance.VizierUrl);
        
                // Define the http request
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.Proxy = AlriLin.Core.Gatherer.WebProxy.Proxy;

                // convert to hms and dms
                int hr = (int)raHours;
                double mi_d = (raHours - hr) * 60;
                int mi = (int)mi_d;
                // Example: raHours 5.5 gives hr 5, mi 30 and se 0.0, which is sent as "5 30 0.0".
                double se = (mi_d - mi) * 60;
                // The sign is taken before Abs and written as a prefix to the degrees, so a
                // declination between 0 and -1 degree keeps its minus sign.
                int sign = decDegrees < 0 ? -1 : +1;
                decDegrees = System.Math.Abs(decDegrees);
                int dg = (int)decDegrees;
                double am_d = (decDegrees - dg) * 60;
                int am = (int)am_d;
                double as_d = (am_d - am) * 60;
                string tmp = string.Format(
                    "{0} {1} {2} {3} {4} {5}",
                    hr, mi, se.ToString("0.0", CultureInfo.InvariantCulture), /*RA*/
                    (sign < 0 ? "-" : "") + dg, am, as_d.ToString("0.0", CultureInfo.InvariantCulture)  /*DEC*/);
                // The position text is URL-encoded because it contains spaces and may contain a
                // minus sign, and it goes into the -c form field.
                string position = HttpUtility.UrlEncode(tmp);

                // Asks for at most 50 rows as a VOTable within 2 arcsec, sorted by distance (_r),
                // with the distance and the RA/Dec added as extra columns before the four
                // requested identifier columns.
                string postData =
                    "-to=4&-from=-2&-this=-4&-source=&-out.max=50&-out.form=VOTable" +
                    "&%21-ignore%3D-to%3D%21*%3B-4%3B=++ReSubmit++" +
                    "&-order=I&-c=" + position + "&-c.eq=J2000&-oc.form=sexa&-c.r=++2" +
                    "&-c.u=arcsec&-c.geom=r&-out.add=_r&-out.add=_RA*-c.eq%2C_DE*-c.eq&-sort=_r" +
                    "&-source=I%2F297%2Fout" +
                    "&-out=NOMAD1&-out=USNO-B1&-out=UCAC2&-out=Tycho-2" +
                    "&-meta.ucd=u&-meta=1&-meta.foot=1";
                // ContentLength must be set before the request stream is opened, so the form is
                // encoded into bytes first.
                byte[] byteArray = System.Text.Encoding.ASCII.GetBytes(postData);

                // Set the Content length.
                request.ContentLength = byteArray.Length;
                // Get the request stream.
                using (Stream dataStream = request.GetRequestStream())
                {
                    // Write the data to the request stream.
                    dataStream.Write(byteArray, 0, byteArray.Length);
                }
                // Get the response.
                HttpWebResponse query = (HttpWebResponse)request.GetResponse();
                using (TextReader rdr = new StreamReader(query.GetResponseStream()))
                {
                    string buf = rdr.ReadToEnd();

                    XmlDocument votableDoc = new XmlDocument();
                    votableDoc.LoadXml(buf);
                    
                    // The XPath uses local-name() so that TR rows under TABLEDATA are found
                    // whatever XML namespace the VOTable declares.
                    XmlNodeList resRows = votableDoc.SelectNodes("//node()[local-name() = 'TABLEDATA']/node()[local-name() = 'TR']");
                    // Zero rows, several rows or an unexpected column count leave every name null;
                    // seven cells means the three added columns come first, followed by the four
                    // identifiers in cells 3 to 6.
                    if (resRows.Count == 1 && resRows[0].ChildNodes.Count == 7)
                    {
                        string buf2 = resRows[0].ChildNodes[3].InnerText.Trim();
                        // Blank, "--" and "0" cells are all treated as no identifier.
                        if (buf2 != string.Empty && buf2 != "--" && buf2 != "0")
                        {
                            nomadNo = "NOMAD " + buf2;
                        }
                        buf2 = resRows[0].ChildNodes[4].InnerText.Trim();
                        if (buf2 != string.Empty && buf2 != "--" && buf2 != "0")
                        {
                            usnob1No = "USNO-B1 " + buf2;
                        }
                        buf2 = resRows[0].ChildNodes[5].InnerText.Trim();
                        if (buf2 != string.Empty && buf2 != "--" && buf2 != "0")
                        {
                            ucac2No = "UCAC2 " + buf2;
                        }
                        buf2 = resRows[0].ChildNodes[6].InnerText.Trim();
                        if (buf2 != string.Empty && buf2 != "--" && buf2 != "0")
                        {
                            // The code reads an identifier without '-' as a Hipparcos number and a
                            // hyphenated one as a Tycho-2 designation; both go into tycho2No.
                            if (buf2.IndexOf('-') == -1)
                            {
                                tycho2No = "HIP " + buf2;
                            }
                            else
                            {
                                tycho2No = "TYC " + buf2;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and the out values keep whatever they held at that point.
                Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
            }
            finally
            {
                InternetUsageTracker.IndicateStoppedUsingInternet(4003);
            }
        }

        public static void FindCrossReference(
            double raJ2000Hours,
            double decJ2000Degrees)
        {
            // Runs the shared region query at the J2000 position with the configured catalog list
            // and the value 2; this method returns nothing to its caller.
            Shared.VizieR.Lib.CatalogQuery.GetStarsInRegion(
                raJ2000Hours, decJ2000Degrees,
                2,
                Shared.VizieR.Lib.VizierEquinox.J2000,
                OWConfig.Instance.CrossReferenceSearchCatalogsString);
                
        }

        public static string GetCrossReferenceXml(
            double raJ2000Hours,
            double decJ2000Degrees)
        {
            // Same query as the overload above, but the caller receives the XML text from the
            // helper.
            return Shared.VizieR.Lib.CatalogQuery.GetStarsXmlInRegion(
                raJ2000Hours, decJ2000Degrees,
                2,
                Shared.VizieR.Lib.VizierEquinox.J2000,
                OWConfig.Instance.CrossReferenceSearchCatalogsString);
        }

        public static NomadVOTABLEEntry GetFullNOMADRecord(double raHours, double decDegrees)
        {
            // Returns null with no network use when no VizieR URL is configured.
            if (string.IsNullOrEmpty(OWConfig.Instance.VizierUrl)) return null;
            InternetUsageTracker.IndicateUsingInternet(4003, "Quering VizieR for a NOMAD star data");
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(OWConfig.Instance.VizierUrl);
                // Define the http request
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.Proxy = AlriLin.Core.Gatherer.WebProxy.Proxy;

                // convert to hms and dms
                int hr = (int)raHours;
                double mi_d = (raHours - hr) * 60;
                int mi = (int)mi_d;
                double se = (mi_d - mi) * 60;
                int sign = decDegrees < 0 ? -1 : +1;
                decDegrees = System.Math.Abs(decDegrees);
                int dg = (int)decDegrees;
                double am_d = (decDegrees - dg) * 60;
                int am = (int)am_d;
                double as_d = (am_d - am) * 60;
                string tmp2 = string.Format(
                    "{0} {1} {2} {3} {4} {5}",
                    hr, mi, se.ToString("0.0", CultureInfo.InvariantCulture), /*RA*/
                    (sign < 0 ? "-" : "") + dg, am, as_d.ToString("0.0", CultureInfo.InvariantCulture)  /*DEC*/);
                // The position is built as in FindCrossReference, including keeping the sign for
                // declinations between 0 and -1 degree.
                string position = HttpUtility.UrlEncode(tmp2);

                // VizieR query to request all columns from NOMAD1 and related catalogs
                string postData =
                    "-to=4&-from=-2&-this=-2&-out.max=5&-out.form=VOTable" +
                    "&-order=I&-c=" + position + "&-c.eq=J2000&-oc.form=dec&-c.r=++2" +
                    "&-c.u=arcsec&-c.geom=r&-out.add=_r&-out.add=_RA*-c.eq%2C_DE*-c.eq&-sort=_r" +
                    "&-source=I%2F297%2Fout" +
                    "&-out=NOMAD1&NOMAD1=&-out=USNO-B1&USNO-B1=&-out=UCAC2&UCAC2=&-out=Tycho-2&Tycho-2=&f_Tycho-2=&YM=" +
                    "&-out=RAJ2000&RAJ2000=&-out=DEJ2000&DEJ2000=&-out=r&r=&-out=e_RAJ2000&e_RAJ2000=&-out=e_DEJ2000&e_DEJ2000=&-out=pmRA&pmRA=&-out=e_pmRA&e_pmRA=&-out=pmDE&pmDE=&-out=e_pmDE&e_pmDE=&Bmag=&r_Bmag=&-out=Vmag&Vmag=&r_Vmag=&-out=Rmag&Rmag=&r_Rmag=&Jmag=&Hmag=&Kmag=&Xflags=&-out=R&R=" +
                    "&-meta.ucd=u&-file=.&-meta=1&-meta.foot=1";
                byte[] byteArray = System.Text.Encoding.ASCII.GetBytes(postData);

                // Set the Content length.
                request.ContentLength = byteArray.Length;
                // Get the request stream.
                using (Stream dataStream = request.GetRequestStream())
                {
                    // Write the data to the request stream.
                    dataStream.Write(byteArray, 0, byteArray.Length);
                }
                // Get the response.
                HttpWebResponse query = (HttpWebResponse)request.GetResponse();
                using (TextReader rdr = new StreamReader(query.GetResponseStream()))
                {
                    string responseText = rdr.ReadToEnd();

                    // Parse the results
                    XmlDocument xmlDoc = new XmlDocument();

                    xmlDoc.LoadXml(responseText);
                    // The whole reply document goes to NomadVOTABLEEntry, which does its own row
                    // selection; the finally block still clears usage id 4003 after this return.
                    return new NomadVOTABLEEntry(xmlDoc);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
            }
            finally
            {
                InternetUsageTracker.IndicateStoppedUsingInternet(4003);
            }
            // Reached only after an exception has been logged, so a failed query and a missing URL
            // both give null.
            return null;
        }
    }
}
