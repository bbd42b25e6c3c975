/*
 * Looks up one asteroid in the JPL Small-Body Database by posting its name as a form field, then
 * scrapes fields out of the returned HTML into a SmallBodyInfo. The network part is wrapped in
 * IndicateUsingInternet and IndicateStoppedUsingInternet with component id 4002, and the finally
 * block sends the stop notice whether loading succeeds or fails. A load failure returns at once.
 * After that, each field is read in its own try block, so one missing node only sets that field to
 * "N/A" (or null for alternate designations) and leaves the others alone.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Html;
using System.Web;

namespace OccultWatcher.WebQueries
{
  class JPLSmallBodyDB
  {
    public static SmallBodyInfo GetAsteroidInfo(string asteroidName)
    {
      SmallBodyInfo sbi = new SmallBodyInfo();

      HtmlDocument doc = new HtmlDocument();
      InternetUsageTracker.IndicateUsingInternet(4002, "Quering the JPL Small Body database");
      try
      {
        #region Load HTML Document
        HttpWebRequest req = WebRequest.Create(Config.OWConfig.Instance.JPLSmallBodyDBUrl) as HttpWebRequest;
        req.Method = "POST";
        req.ContentType = "application/x-www-form-urlencoded";
        req.Proxy = AlriLin.Core.Gatherer.WebProxy.Proxy;
        
        // The name is URL-encoded into a single sstr form field, so a name such as "2001 AB" is
        // sent as "2001+AB" and its spaces or symbols don't break the body.
        byte[] parameterBytes = UTF8Encoding.UTF8.GetBytes("sstr=" + HttpUtility.UrlEncode(asteroidName));
        req.ContentLength = parameterBytes.Length;
        Stream outputStream = req.GetRequestStream();
        outputStream.Write(parameterBytes, 0, parameterBytes.Length);
        outputStream.Close();
        
        HttpWebResponse resp = req.GetResponse() as HttpWebResponse;
        Stream resStream = resp.GetResponseStream();
        using ( StreamReader sr = new StreamReader(resStream, UTF8Encoding.UTF8) )
          doc.LoadHtml(sr.ReadToEnd());
        #endregion
      }
      catch (Exception ex)
      {
        // A load failure ends the lookup: Error is set and the exception message is returned
        // through Classification, with the other fields left unset.
        sbi.Classification = ex.Message;
        sbi.Error = true;
        return sbi;
      }
      finally
      {
        InternetUsageTracker.IndicateStoppedUsingInternet(4002);
      }

      #region Classification
      try
      {
        // Finds the bold "Classification:" label, goes up to its parent and takes the link in the
        // next sibling element; a missing node makes the chain throw, which yields "N/A".
        sbi.Classification = doc.SelectSingleNode("//b[text() = 'Classification:']/../following-sibling::*/a").InnerText.Trim();
      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
        sbi.Classification = "N/A";
      }

      #endregion
      #region Absolute Magnitude
      try
      {
        // The inner path starts with //, which in XPath searches from the document root, so it
        // matches the first such "H" row anywhere; the phys_par anchor and its next sibling must
        // still exist, or the chain throws and the field becomes "N/A".
        sbi.AbsoluteMagnitude = doc.SelectSingleNode("//a[@name = 'phys_par']")
                      .NextSibling
                      .SelectSingleNode("//table[@bgcolor='#FFFFFF']/tr/td[2]/font[text()='H']/../../td[3]/font")
                      .InnerText.Trim();
      }
      catch (Exception) { sbi.AbsoluteMagnitude = "N/A"; }
      #endregion

      #region Diameter

      try
      {
        // Joins the third and fourth cells of the "diameter" row with a space, e.g. "12.3" and
        // "km" give "12.3 km"; if either lookup fails the whole field is "N/A".
        sbi.Diameter = doc.SelectSingleNode("//a[@name = 'phys_par']")
                      .NextSibling
                      .SelectSingleNode("//table[@bgcolor='#FFFFFF']/tr/td[2]/font[text()='diameter']/../../td[3]/font")
                      .InnerText.Trim() +
                      " " +
                      doc.SelectSingleNode("//a[@name = 'phys_par']")
                      .NextSibling
                      .SelectSingleNode("//table[@bgcolor='#FFFFFF']/tr/td[2]/font[text()='diameter']/../../td[4]/font")
                      .InnerText.Trim();

      }
      catch (Exception) { sbi.Diameter = "N/A"; }
      #endregion

      #region Rotation Period
      try
      {
        sbi.RotationPeriod = doc.SelectSingleNode("//a[@name = 'phys_par']")
                      .NextSibling
                      .SelectSingleNode("//table[@bgcolor='#FFFFFF']/tr/td[2]/font[text()='rot_per']/../../td[3]/font")
                      .InnerText.Trim() +
                      " " +
                      doc.SelectSingleNode("//a[@name = 'phys_par']")
                      .NextSibling
                      .SelectSingleNode("//table[@bgcolor='#FFFFFF']/tr/td[2]/font[text()='rot_per']/../../td[4]/font")
                      .InnerText.Trim();

      }
      catch (Exception) { sbi.RotationPeriod = "N/A"; }
      #endregion

      #region Discovered By
      try
      {
        // This path starts with .// and so, unlike the physical-parameter lookups, stays inside
        // the node two siblings after the discovery anchor.
        HtmlNode discoveredBy = doc.SelectSingleNode("//a[@name = 'discovery']")
                                    .NextSibling
                                    .NextSibling
                                    .SelectSingleNode(".//table[@bgcolor='#FFFFFF']//tr/td/font");
        if (discoveredBy != null)
        {
          // A limit of 4 parts keeps the tail whole: "w1 w2 w3 rest of text" gives [w1, w2, w3,
          // "rest of text"], so index 1 becomes DiscoveredOn and index 3 becomes DiscoveredBy.
          string[] discoveryDetails = discoveredBy.InnerText.Trim().Split(new char[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
          sbi.DiscoveredBy = discoveryDetails.Length > 3 ? discoveryDetails[3] : "N/A";
          sbi.DiscoveredOn = discoveryDetails.Length > 1 ? discoveryDetails[1] : "N/A";
        }
        else
        {
          sbi.DiscoveredBy = "N/A";
          sbi.DiscoveredOn = "N/A";
        }
      }
      catch (Exception ex)
      {
        // Here, unlike the other sections, the exception message is stored as DiscoveredBy.
        sbi.DiscoveredBy = ex.Message;
        sbi.DiscoveredOn = "";
      }
      #endregion

      #region Alternate Designations
      try
      {
          string altDesignations = doc.SelectSingleNode("//b[text() = 'Alternate Designations']/../../table[@bgcolor='#FFFFFF']/tr/td[1]/font").InnerText.Trim();
          altDesignations = HttpUtility.HtmlDecode(altDesignations);
          // After HTML-decoding, bold tags and ampersands are removed and the text is split on
          // '='. For example, "A = B" yields ["A ", " B"], and the spaces next to each part are
          // kept.
          sbi.AlternateDesignations = altDesignations.Replace("<b>", "").Replace("</b>", "").Replace("&", "").Trim().Split('=');
      }
      catch (Exception) { sbi.AlternateDesignations = null; }
      #endregion



      return sbi;
    }
   

  }
}
