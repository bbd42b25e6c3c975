using System;
using System.Diagnostics;
using System.Xml;

namespace OccultWatcher.StarCatalogues.UCAC4
{
    /// <summary>
    /// Looks up UCAC4 stars (VizieR catalogue I/322A) around a position through VizieR.
    /// </summary>
    public static class UCAC4VotableResolver
    {
        /// <summary>
        /// The UCAC4 stars within 2 arcsec of the J2000 position, or null when the query fails.
        /// </summary>
        public static UCAC4VOTABLE GetUCAC4Stars(double raDeg2000, double deDeg2000)
        {
            InternetUsageTracker.IndicateUsingInternet(4004, "Quering VizieR for UCAC4 star colours");
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(Shared.VizieR.Lib.CatalogQuery.GetStarsXmlInRegion(
                    raDeg2000 / 15.0, deDeg2000, 2, Shared.VizieR.Lib.VizierEquinox.J2000, "I/322A/out"));
                return new UCAC4VOTABLE(xmlDoc);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
                return null;
            }
            finally
            {
                InternetUsageTracker.IndicateStoppedUsingInternet(4004);
            }
        }
    }
}
