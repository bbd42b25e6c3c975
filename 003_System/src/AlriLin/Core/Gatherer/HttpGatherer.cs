/*
 * Fetches a URI over HTTP and ties the response to the gatherer cache. When the cache holds a date
 * for the URI, the request is made conditional. For a full response, its caching headers are first
 * offered to the cache and the cached copy is returned if the cache gives one; otherwise the body
 * is read as text or bytes and stored. A 304 answer returns the cached copy. The out date is the
 * cached date whenever cached content is returned, and the value CacheContent gives otherwise.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace AlriLin.Core.Gatherer
{
    /// <summary>
    /// Gets HTTP content through the configured proxy, keeping a copy in the gatherer cache: a
    /// copy that is not older than the server's Last-Modified is used instead of the new body,
    /// and a 304 answer to If-Modified-Since gives the cached copy.
    /// </summary>
    internal static class HttpGatherer
    {
        /// <returns>a string, or a byte array for Binary content</returns>
        internal static object GetContent(string uri, GathererExecutionContext context, out DateTime lastUpdated)
        {
            Uri contentUri = new Uri(uri);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(contentUri);
            request.Proxy = WebProxy.Proxy;

            DateTime cachedDateTime = CacheManager.GetCachedContentDateTime(context, contentUri);
            // DateTime.MinValue means nothing is cached, so no If-Modified-Since header is sent.
            if (cachedDateTime != DateTime.MinValue)
            {
                request.IfModifiedSince = cachedDateTime;
            }

            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // The cache parses missing headers as unknown dates.
                    string lastModified = response.Headers[HttpResponseHeader.LastModified] ?? string.Empty;
                    string cacheControl = response.Headers[HttpResponseHeader.CacheControl] ?? string.Empty;
                    string expires = response.Headers[HttpResponseHeader.Expires] ?? string.Empty;

                    object content = CacheManager.GetCachedContent(context, contentUri, lastModified, cacheControl, expires);
                    // A non-null result means the cache judged its copy still usable, and the
                    // response body is then left unread.
                    if (content != null)
                    {
                        lastUpdated = cachedDateTime;
                        return content;
                    }

                    content = ReadContent(response, ((IGathererExecutionContext)context).ContentType == HttpContentType.Binary);
                    lastUpdated = CacheManager.CacheContent(context, contentUri, lastModified, cacheControl, expires, content);
                    return content;
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                // Only a 304 is handled. Any other failure, including one with no HTTP response
                // such as a timeout, is rethrown unchanged.
                if (response == null || response.StatusCode != HttpStatusCode.NotModified)
                {
                    throw;
                }
                // The 304 response comes from the exception and no using block owns it, so it is
                // closed here.
                response.Close();
                lastUpdated = cachedDateTime;
                return CacheManager.GetCachedContent(context, contentUri);
            }
        }

        private static object ReadContent(HttpWebResponse response, bool binary)
        {
            using (Stream stream = response.GetResponseStream())
            {
                if (binary)
                {
                    MemoryStream data = new MemoryStream();
                    stream.CopyTo(data);
                    return data.ToArray();
                }

                // Text uses the response's charset when the platform knows it; an empty or unknown
                // charset name falls back to UTF-8.
                Encoding encoding = Encoding.UTF8;
                if (!string.IsNullOrEmpty(response.CharacterSet))
                {
                    try { encoding = Encoding.GetEncoding(response.CharacterSet); }
                    catch (ArgumentException) { }
                }
                using (StreamReader reader = new StreamReader(stream, encoding))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
