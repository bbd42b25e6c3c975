/*
 * Stores and retrieves downloaded content per script in DataManager, under a key made from the
 * current script node name and the hex hash code of the content URI. Every method builds that key
 * the same way, so entries written by CacheContent are found by the Get methods and removed by
 * ClearCacheContent. The ContentType of the execution context decides whether the binary or the
 * text store is used, on both read and write. Last-Modified values are parsed with
 * HTTP_HEADER_DATE_FORMAT and kept in UTC: CacheContent records the timestamp, and the
 * header-aware GetCachedContent returns cached data only when it is not older than the header
 * time.
 */
using System;
using System.Security.Permissions;
using System.Globalization;
using AlriLin.Core.Data;

namespace AlriLin.Core.Gatherer
{
    /// <summary>
    /// LinkDemand makes the runtime check, at link time, that each direct caller's assembly is
    /// signed with the key given here.
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0024000004800000940000000602000000240000525341310004000001000100dd1c09973d77047fc9308692e3d53dd7bf42eab36e1f179e2c2aff992c818a0f035ca3b448fdaeb492ea202c6a94366ff74bac5fac35e91eef078c4f860b47aad1a3ee46b0e677d917bd12ea9cd401157ff953ad873cee15d0f2078c15e9100b66b1652a33d09cdc70cf5f50c9a2e37d72051c153e543cb5a5fa5cd4a675e5c0")]
    class CacheManager
    {
        private static DateTimeFormatInfo s_DateTimeFormatInfo = null;
        private static object s_SyncObj = new object();
        /// <summary>
        /// Built once on first read with double-checked locking: the inner null test stops two
        /// threads that both saw null from each building it. Its long date and time patterns are
        /// what Parse sees through the provider.
        /// </summary>
        internal static DateTimeFormatInfo HTTP_HEADER_DATE_FORMAT
        {
            get
            {
                if (s_DateTimeFormatInfo == null)
                {
                    lock (s_SyncObj)
                    {
                        if (s_DateTimeFormatInfo == null)
                        {
                            s_DateTimeFormatInfo = new DateTimeFormatInfo();
                            s_DateTimeFormatInfo.LongDatePattern = "ddd, dd MM yyyy";
                            s_DateTimeFormatInfo.LongTimePattern = "HH:mm:ss GMT";
                        }
                    }
                }
                return s_DateTimeFormatInfo;
            }
        }

        public static DateTime GetCachedContentDateTime(IGathererExecutionContext executionContext, Uri contentUri)
        {
            // Key example: node "Fetch" and a URI whose string hash is 255 give "Fetch-ff"; a
            // negative hash prints as two's-complement hex, so -1 gives "ffffffff".
            string contentUriKey = string.Format("{0}-{1}", executionContext.CurrentScriptNodeName, Convert.ToString(contentUri.ToString().GetHashCode(), 16));
            return DataManager.Instance.GetCachedGathererObjectDateTime(executionContext.ScriptName, contentUriKey);
        }

        public static object GetCachedContent(IGathererExecutionContext executionContext, Uri contentUri)
        {
            string ContentUriKey = string.Format("{0}-{1}", executionContext.CurrentScriptNodeName, Convert.ToString(contentUri.ToString().GetHashCode(), 16));

            if (executionContext.ContentType == HttpContentType.Binary)
            {
                return DataManager.Instance.GetCachedGathererBinaryObject(executionContext.ScriptName, ContentUriKey);
            }
            else
            {
                return DataManager.Instance.GetCachedGathererTextObject(executionContext.ScriptName, ContentUriKey);
            }
        }

        public static object GetCachedContent(IGathererExecutionContext executionContext, Uri contentUri, string lastModified, string cacheControl, string expires)
        {
            DateTime HttpContentLastModifiedDateTime = DateTime.MaxValue;

            // Only FormatException is swallowed; the header time then stays DateTime.MaxValue, so
            // the cached time compares as older and the method returns null, forcing a refetch.
            try { HttpContentLastModifiedDateTime = DateTime.Parse(lastModified, HTTP_HEADER_DATE_FORMAT).ToUniversalTime(); }
            catch (FormatException) { }

            string ContentUriKey = string.Format("{0}-{1}", executionContext.CurrentScriptNodeName, Convert.ToString(contentUri.ToString().GetHashCode(), 16));
            DateTime CachedContentLastModifiedDateTime = DataManager.Instance.
                GetCachedGathererObjectDateTime(executionContext.ScriptName, ContentUriKey);

            // A cached copy strictly older than the header time is stale and yields null; an equal
            // or newer copy returns the stored object.
            if (CachedContentLastModifiedDateTime.CompareTo(HttpContentLastModifiedDateTime) < 0)
            {
                return null;
            }
            else
            {
                if (executionContext.ContentType == HttpContentType.Binary)
                {
                    return DataManager.Instance.GetCachedGathererBinaryObject(executionContext.ScriptName, ContentUriKey);
                }
                else
                {
                    return DataManager.Instance.GetCachedGathererTextObject(executionContext.ScriptName, ContentUriKey);
                }
            }
        }

        public static DateTime CacheContent(IGathererExecutionContext executionContext, Uri contentUri, string lastModified, string cacheControl, string expires, object contentToCache)
        {
            // Without a parsable Last-Modified the content is stamped with the current UTC time,
            // and that stamp is returned to the caller.
            DateTime HttpContentLastModifiedDateTime = DateTime.Now.ToUniversalTime();

            try { HttpContentLastModifiedDateTime = DateTime.Parse(lastModified, HTTP_HEADER_DATE_FORMAT).ToUniversalTime(); }
            catch (FormatException) { }

            string ContentUriKey = string.Format("{0}-{1}", executionContext.CurrentScriptNodeName, Convert.ToString(contentUri.ToString().GetHashCode(), 16));

            if (executionContext.ContentType == HttpContentType.Binary)
            {
                // The as casts pass null to DataManager when contentToCache is not a byte array or
                // a string respectively.
                DataManager.Instance.CacheGathererBinaryObject(executionContext.ScriptName, ContentUriKey, contentToCache as byte[], HttpContentLastModifiedDateTime);
            }
            else
            {
                DataManager.Instance.CacheGathererTextObject(executionContext.ScriptName, ContentUriKey, contentToCache as string, HttpContentLastModifiedDateTime);
            }

            return HttpContentLastModifiedDateTime;
        }

        public static void ClearCacheContent(IGathererExecutionContext executionContext, Uri contentUri)
        {
            string ContentUriKey = string.Format("{0}-{1}", executionContext.CurrentScriptNodeName, Convert.ToString(contentUri.ToString().GetHashCode(), 16));
            DataManager.Instance.PurgeDataEntry(executionContext.ScriptName, ContentUriKey);
        }
    }

}
