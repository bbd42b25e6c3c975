/*
 * Sends form fields as a POST to the configured VizieR URL and parses the reply as XML. Internet
 * use is marked as started under id 4001 and always marked as stopped in the finally block. Errors
 * while reading or parsing the reply give null, while errors from creating or sending the request
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;
using System.Web;

using AlriLin.Core.Gatherer;

namespace OccultWatcher.Workers
{
    class Vizier
    {
        protected XmlDocument GetField(Dictionary<string, string> postRequest)
        {
            InternetUsageTracker.IndicateUsingInternet(4001, "Quering VisieR");
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(
                    OccultWatcher.Config.OWConfig.Instance.VizierUrl);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.Timeout = 30000;
                request.Proxy = AlriLin.Core.Gatherer.WebProxy.Proxy;

                StringBuilder sb = new StringBuilder();
                // Every key and value is URL-encoded, and a trailing "&" follows each pair,
                // including the last one.
                foreach (string var in postRequest.Keys)
                {
                    sb.Append(HttpUtility.UrlEncode(var));
                    sb.Append("=");
                    sb.Append(HttpUtility.UrlEncode(postRequest[var]));
                    sb.Append("&");
                }
                string request_content = sb.ToString();

                // UrlEncode output is ASCII, so the number of characters equals the number of
                // bytes written with Encoding.ASCII.
                request.ContentLength = request_content.Length;
                StreamWriter writer = new StreamWriter(request.GetRequestStream(), Encoding.ASCII);
                writer.Write(request_content);
                writer.Close();

                // This call is outside the inner try, so its exceptions go past the null return to
                // the caller.
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                Stream dataStream = response.GetResponseStream();
                try
                {
                    try
                    {
                        using (TextReader reader = new StreamReader(dataStream))
                        {
                            string s = reader.ReadToEnd();
                            XmlDocument xd = new XmlDocument();
                            xd.LoadXml(s);
                            return xd;
                        }
                    }
                    finally
                    {
                        // Closes the stream even when LoadXml throws, and does so before the catch
                        // below turns that error into null.
                        dataStream.Close();
                    }
                }
                catch (Exception)
                {
                }
                return null;
            }
            finally
            {
                InternetUsageTracker.IndicateStoppedUsingInternet(4001);
            }
        }
    }
}
