/*
 * Runs the configured occultation feeds through AlriLin gathering jobs, and supplies the external
 * functions that those jobs' scripts call to turn prediction text into XML. RunAllFeeds takes the
 * given feeds, or every feed in FeedManager, and passes each enabled one to Run; it posts start,
 * per-feed and end-of-batch messages through NotificationManager. Job errors arrive in
 * job_OnError, which records the latest one in instance fields that RunAllFeeds reads in its
 * finally block. ExternalFunctions maps a script's function name to a new function object. Each
 * object receives its inputs through SetParameterValue before Invoke, then writes Path elements
 * under the given XML element or exposes results through GetParameterValue.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AlriLin.Core.Gatherer;
using OccultWatcher.Config;
using System.IO;
using System.Diagnostics;
using Shared;
using Shared.Notification;

namespace OccultWatcher.Workers
{
    /// <summary>
    /// Drives feed synchronisation for one batch at a time. m_ErrorGathering and m_LastError are
    /// shared by every job that RunAllFeeds starts, so they describe the batch as a whole rather
    /// than a single feed.
    /// </summary>
    class FeedGatherer
    {
            /// <summary>
            /// Message kinds passed as the second argument of NotificationManager.PostMessage;
            /// listeners tell the events apart by these byte values.
            /// </summary>
            public static byte MSGID_GATHER_FEED_ERROR = 1;
            public static byte MSGID_GATHER_FEED_START = 2;
            public static byte MSGID_GATHER_FEED_SUCCESS = 3;
            public static byte MSGID_GATHER_ALL_FEEDS_STARTED = 4;
            public static byte MSGID_GATHER_ALL_FEEDS_COMPLETED = 5;
            /// <summary>
            /// Set by job_OnError and read in RunAllFeeds' finally block to choose between the
            /// error message and the completed message.
            /// </summary>
            private bool m_ErrorGathering = false;
            /// <summary>
            /// Holds the InnerException of the most recent error event. A later error overwrites an
            /// earlier one, so only the last one is reported at the end of the batch.
            /// </summary>
            private Exception m_LastError = null;
            public FeedGatherer()
            { 
            }
            /// <summary>
            /// A null argument means all feeds from FeedManager.Instance; a non-null array, even an
            /// empty one, limits the run to its entries. ALL_FEEDS_STARTED is posted first, and the
            /// finally block then posts exactly one of FEED_ERROR or ALL_FEEDS_COMPLETED, even if
            /// enumerating the feeds throws.
            /// </summary>
            public void RunAllFeeds(OccultWatcher.Feeds.FeedEntry[] runOnlyTheseFeeds)
            {
                NotificationManager.PostMessage(this, MSGID_GATHER_ALL_FEEDS_STARTED, null, null);
                try
                {
                    // With an empty array nothing runs, no error is recorded, and the batch ends
                    // with ALL_FEEDS_COMPLETED.
                    IEnumerable<OccultWatcher.Feeds.FeedEntry> feedsToRun =
                        (runOnlyTheseFeeds != null) ? runOnlyTheseFeeds :
                        OccultWatcher.Feeds.FeedManager.Instance.Feeds;
                    // Reset before the loop so that an error from a previous batch on the same
                    // instance does not make this batch report failure.
                    m_ErrorGathering = false;
                    m_LastError = null;
                    foreach (OccultWatcher.Feeds.FeedEntry feed in feedsToRun)
                    {
                        // A disabled feed is skipped silently and gets no start or success
                        // message.
                        if (OccultWatcher.Config.OWConfig.Instance.IsFeedEnabled(feed.ID))
                        {
                            // Exceptions thrown out of Run are traced and the loop moves on to the
                            // next feed. They do not set m_ErrorGathering, so only errors reported
                            // through the job's OnError event change the final message.
                            try
                            {
                                Run(feed);
                            }
                            catch (Exception ex)
                            {
                                Trace.WriteLine("RunAllFeeds-> " +
                                    DebugHelper.GetFullErrorDescription(ex));
                            }
                        }
                    }
                }
                finally
                {
                    // A batch in which any job reported an error ends with FEED_ERROR carrying the
                    // last error's message and exception, so listeners do not also receive
                    // ALL_FEEDS_COMPLETED for it.
                    if (m_ErrorGathering && m_LastError != null)
                    {
                        NotificationManager.PostMessage(this,
                           MSGID_GATHER_FEED_ERROR, m_LastError.Message, m_LastError);
                    }
                    else
                    {
                        NotificationManager.PostMessage
                            (this, MSGID_GATHER_ALL_FEEDS_COMPLETED, null, null);
                    }
                }
            }
            /// <summary>
            /// Marks internet use for the feed's component ID before building the job and clears it
            /// in finally, so the mark is removed even when Gather throws. SUCCESS is posted
            /// whenever Gather returns without throwing, so if a job reported an error through
            /// OnError and still returned normally, the error message would be followed by SUCCESS
            /// for the same feed.
            /// </summary>
            public void Run(OccultWatcher.Feeds.FeedEntry feed)
            {
                InternetUsageTracker.IndicateUsingInternet(
                    InternetUsageTracker.GetFeedSyncComponentId(feed), "Synchronising OW feed");
                try
                {
                    // A fresh job is built from the feed's script and schema XML on every call, so
                    // no job state carries over between runs.
                    GatheringJob job = new AlriLin.Core.Gatherer.GatheringJob
                        (feed.ScriptXml, feed.SchemaXml);
                    // The handler is attached to this local job only, so subscriptions do not
                    // build up across runs.
                    job.OnError += new EventHandler<AlriLin.Core.Gatherer.ErrorEventArgs>(job_OnError);
                    // MonitoredRegion is always passed as an empty string, while BASE_URL and
                    // SETTINGS come straight from the feed entry.
                    job.Parameters.Add("MonitoredRegion", "");
                    job.Parameters.Add("BASE_URL", feed.FeedBaseUrl);
                    job.Parameters.Add("SETTINGS", feed.Settings);
                    // Coordinates are formatted with the invariant culture, so the script always
                    // receives a period as the decimal separator.
                    job.Parameters.Add("LONGITUDE", OWConfig.Instance.ObserverSiteLongitude.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture));
                    // For example, a latitude of -33.86785 is passed as "-33.8679", and a
                    // longitude of 151.2 as "151.2000".
                    job.Parameters.Add("LATITUDE", OWConfig.Instance.ObserverSiteLatitude.ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture));
                    // The third argument is true and the fourth is the feed, so listeners can tell
                    // which feed has started.
                    NotificationManager.PostMessage(this, MSGID_GATHER_FEED_START, true, feed);
                    // The configuration flag selects the .NET XSL processor; when it is false, the
                    // MSXML method is used.
                    job.Gather(OWConfig.Instance.GathererMethodUseProcessor ? GatheringMethod.UseDotNetXslProcessor : GatheringMethod.UseMsXml);
                    NotificationManager.PostMessage(this, MSGID_GATHER_FEED_SUCCESS, null, feed);
                }
                finally
                {
                    // Uses the same component ID as the IndicateUsingInternet call above, so the
                    // two calls pair up.
                    InternetUsageTracker.IndicateStoppedUsingInternet(
                        InternetUsageTracker.GetFeedSyncComponentId(feed));
                }
            }
            /// <summary>
            /// True if the job built for any feed reports IsInitialLoad. A feed whose job
            /// constructor or property throws counts as false. If enumerating the feeds throws, the
            /// result is whatever has been gathered so far, and an empty feed list gives false.
            /// </summary>
            public static bool IsInialLoad
            {
                get
                {
                    bool ret = false;
                    try
                    {
                        foreach (OccultWatcher.Feeds.FeedEntry feed in OccultWatcher.Feeds.FeedManager.Instance.Feeds)
                        {
                            try
                            {
                                GatheringJob job = new AlriLin.Core.Gatherer.GatheringJob
                                    (feed.ScriptXml, feed.SchemaXml);
                                // OR-accumulates without stopping early, so a job is still built
                                // for every feed even after a true result.
                                ret |= job.IsInitialLoad;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    return ret;
                }
            }
            /// <summary>
            /// Records the error for the end-of-batch summary and also posts FEED_ERROR at once. A
            /// failing batch therefore produces one FEED_ERROR per error event plus one more at the
            /// end.
            /// </summary>
            private void job_OnError(object sender, AlriLin.Core.Gatherer.ErrorEventArgs e)
            {
                m_ErrorGathering = true;
                m_LastError = e.InnerException;
                NotificationManager.PostMessage(this, MSGID_GATHER_FEED_ERROR, e.InnerException.Message, e.InnerException);
            }
    }
    /// <summary>
    /// This class is used by AlriLin.Core.Gatherer.Job to provide external functionalities.
    /// </summary>
    public class ExternalFunctions : IExternalFunctionsProvider
    {
        /// <summary>
        /// Names are compared with the invariant culture ignoring case, so "parserade" also
        /// resolves to ParseStarRADE. Each call returns a new instance, so state held by a function
        /// object is never shared between calls. The comparisons are whole-string, so
        /// "AddPathDataChildren" never matches "AddPathDataChildrenLinOccult".
        /// </summary>
        IExternalFunction IExternalFunctionsProvider.ResolveFunction(string functionName)
        {
            if ("AddPathDataChildren"
                .Equals(functionName, StringComparison.InvariantCultureIgnoreCase))
            {
                return new AddPathData();
            }
            else if ("ParseRADE"
                .Equals(functionName, StringComparison.InvariantCultureIgnoreCase))
            {
                return new ParseStarRADE();
            }
            else if ("ParseOCCELMNT"
                .Equals(functionName, StringComparison.InvariantCultureIgnoreCase))
            {
                return new ParseOCCELMNT();
            }
            else if ("OCCELMNTToStarAst"
                .Equals(functionName, StringComparison.InvariantCultureIgnoreCase))
            {
                return new OCCELMNTToStarAst();
            }
            else if ("FindAndParseLatestOCCELMNTInDir"
                 .Equals(functionName, StringComparison.InvariantCultureIgnoreCase))
            {
                return new FindAndParseLatestOCCELMNTInDir();
            }
            else if ("AddPathDataChildrenLinOccult"
                .Equals(functionName, StringComparison.InvariantCultureIgnoreCase))
            {
                return new AddPathDataLinOccult();
            }
            else if ("FindAndParseLatestLinOccultLogInDir"
                .Equals(functionName, StringComparison.InvariantCultureIgnoreCase))
            {
                return new FindAndParseLatestLinOccultLogInDir();
            }
            else if ("CopyCommunityEventData"
                .Equals(functionName, StringComparison.InvariantCultureIgnoreCase))
            {
                return new CopyCommunityEventData();
            }
            else
            {
                // Any unrecognised name yields null rather than an exception.
                return null;
            }
        }
    }
    /// <summary>
    /// Parses a fixed-width path table out of PathData and appends a Path element per data row
    /// under DataEntryXmlElement. Invoke finds the header row, SetVariant decides which coordinates
    /// the limit columns hold, Calibrate turns marker positions in the header into column
    /// positions, and ParseShortData reads every data row at those same positions, so data rows
    /// must be aligned with the header row.
    /// </summary>
    public class AddPathData: IExternalFunction
    {
        /// <summary>
        /// Tells which coordinate the four limit columns hold. LongitudeLatitude means each limit
        /// has both a longitude group and a latitude group, giving eight groups in all.
        /// </summary>
        protected enum Variant { Unknown, Longitude, Latitude, LongitudeLatitude };
        private const string LONGITUDE = "Longitude";
        private const string LATITUDE = "Latitude";        
        /// <summary>
        /// Compared against two-character slices of a field; when a field shows this value, the
        /// attribute is left empty or the limit element is not created.
        /// </summary>
        private const string MISSING_VALUE = "..";
        /// <summary>
        /// Header rows of unit markers, matched literally including their spacing: BEG_DATA has
        /// four degree/minute/second groups after the sun altitude column, and BEG_DATA_LONG has
        /// eight. BEG_DATA is a prefix of BEG_DATA_LONG.
        /// </summary>
        private const string BEG_DATA = @"   o  '  ""     o  '  ""    h  m  s     o     o     o    o  '  ""    o  '  ""    o  '  ""    o  '  """;
        private const string BEG_DATA_LONG =
            @"   o  '  ""     o  '  ""    h  m  s     o     o     o    o  '  ""    o  '  ""    o  '  ""    o  '  ""    o  '  ""    o  '  ""    o  '  ""    o  '  """;
        
        private string m_PathDataText;
        private System.Xml.XmlElement m_DataEntry;        
        /// <summary>
        /// Stays Unknown until SetVariant recognises a column-title line.
        /// </summary>
        private Variant m_variantNo = AddPathData.Variant.Unknown;
        void IExternalFunction.Init()
        {            
        }
        /// <summary>
        /// Parameter names are matched exactly and case-sensitively, and any other name throws
        /// ArgumentException. A value of the wrong type throws InvalidCastException at the cast.
        /// </summary>
        void IExternalFunction.SetParameterValue(string paramName, object value)
        {
            if ("DataEntryXmlElement".Equals(paramName))
            {
                m_DataEntry = (System.Xml.XmlElement)value;
            }
            else if ("PathData".Equals(paramName))
            {
                m_PathDataText = (string)value;
            }
            else
            {
                throw new ArgumentException();
            }
        }
        #region [ Calibration related ]
        /// <summary>
        /// Column positions that stay -1 until Calibrate runs. The Ex positions are assigned only
        /// for the LongitudeLatitude variant and hold the latitude group of each limit.
        /// </summary>
        private int m_centLongIdx = -1, m_centLatIdx = -1, m_utIdx = -1, m_starAltIdx = -1,
            m_starAzIdx = -1, m_sunAltIdx = -1,
            m_extra1Idx = -1, m_extra2Idx = -1, m_extra3Idx = -1, m_extra4Idx = -1,
            m_extra1ExIdx = -1, m_extra2ExIdx = -1, m_extra3ExIdx = -1, m_extra4ExIdx = -1;
        /// <summary>
        /// Walks back from the header's start to the preceding newline, counting characters, so
        /// that completeHeaderLength is the width of whatever precedes the markers on that line.
        /// For example, a header starting at offset 50 after a newline at 47 gives length 3, and
        /// Substring(47, 3 + L) minus the trimmed newline yields the two prefix characters plus the
        /// markers, so positions count from the start of the line, as the data rows do.
        /// </summary>
        private void Calibrate(int startIndex)
        {
            // Note: It assumes the 1st element and data types are always fixed:
            int completeHeaderLength = 0;
            while (startIndex > 0 && m_PathDataText[startIndex] != '\n')
            {
                startIndex--;
                completeHeaderLength++;
            }
            // A header at the very start of the text, or one with no newline before it, cannot be
            // measured; Invoke swallows this exception, so no Path elements are added.
            if (startIndex <= 0)
            {
                throw new Exception("Cannot calibrate path data.");
            }
            string completeHeader =
                this.m_PathDataText.Substring(startIndex,
                        completeHeaderLength + BEG_DATA_LONG.Length).Trim(new char[] { '\r', '\n' });

            // The degree/minute/second marker is seven characters long, and +6 moves from its 'o'
            // to its '"', which is the seconds column. Fields are then read at fixed negative
            // offsets from that position: seconds at -1, minutes at -4 and degrees around -7 or
            // -8.
            m_centLongIdx = completeHeader.IndexOf(@"o  '  """) + 6;
            m_centLatIdx = completeHeader.IndexOf(@"o  '  """, m_centLongIdx) + 6;
            // +6 lands on the 's' of "h  m  s". Hours are then read at -7, minutes at -4 and
            // seconds at -1, and the eight characters from -7 span the whole "hh mm ss" field.
            m_utIdx = completeHeader.IndexOf("h  m  s") + 6;
            // Star altitude, star azimuth and sun altitude each have a single 'o' marker, and each
            // search starts just past the previous one.
            m_starAltIdx = completeHeader.IndexOf("o", m_utIdx + 1);
            m_starAzIdx = completeHeader.IndexOf("o", m_starAltIdx + 1);
            m_sunAltIdx = completeHeader.IndexOf("o", m_starAzIdx + 1);
            // The four groups that follow the sun altitude, searched one after another.
            m_extra1Idx = completeHeader.IndexOf(@"o  '  """, m_sunAltIdx) + 6;
            m_extra2Idx = completeHeader.IndexOf(@"o  '  """, m_extra1Idx) + 6;
            m_extra3Idx = completeHeader.IndexOf(@"o  '  """, m_extra2Idx) + 6;
            m_extra4Idx = completeHeader.IndexOf(@"o  '  """, m_extra3Idx) + 6;

            // In the eight-group header, groups 1 to 8 are regrouped into consecutive pairs: the
            // Idx field gets groups 1, 3, 5 and 7, and the Ex field gets groups 2, 4, 6 and 8. The
            // assignment order matters, because each original value is read before it is
            // overwritten.
            if (m_variantNo == Variant.LongitudeLatitude)
            {
                int tmpIdx1 = completeHeader.IndexOf(@"o  '  """, m_extra4Idx) + 6;
                int tmpIdx2 = completeHeader.IndexOf(@"o  '  """, tmpIdx1) + 6;
                int tmpIdx3 = completeHeader.IndexOf(@"o  '  """, tmpIdx2) + 6;
                int tmpIdx4 = completeHeader.IndexOf(@"o  '  """, tmpIdx3) + 6;
                m_extra1ExIdx = m_extra2Idx;
                m_extra2ExIdx = m_extra4Idx;
                m_extra3ExIdx = tmpIdx2;
                m_extra4ExIdx = tmpIdx4;
                m_extra2Idx = m_extra3Idx;
                m_extra4Idx = tmpIdx3;
                m_extra3Idx = tmpIdx1;
            }
        }
        #endregion
        /// <summary>
        /// If neither header row is found, throws with the first two lines of the text. The first
        /// non-blank line after the header must be a recognised title line, or "Unsupported path
        /// data format" is thrown. Exceptions from Calibrate or ParseShortData are swallowed, so
        /// any Path elements appended before a failure stay in the document.
        /// </summary>
        void IExternalFunction.Invoke()
        {            
            string[] entries = null;            
            // The long header is searched first because the short one is its prefix and would also
            // match a long header. The test is > 0, so a header at offset 0 counts as not found.
            int begIdx = m_PathDataText.IndexOf(BEG_DATA_LONG);
            if (begIdx > 0)
            {                
                // The +1 skips the single character after the header. With CRLF endings that
                // character is '\r', and the remaining '\n' produces an empty first entry that the
                // blank checks below skip.
                string shortPathText = m_PathDataText.Substring(
                    begIdx + BEG_DATA_LONG.Length + 1).Replace("\r", "");                
                entries = shortPathText.Split(new char[] { '\n' });
            }
            else
            {                
                begIdx = m_PathDataText.IndexOf(BEG_DATA);
                if (begIdx > 0)
                {
                    string shortPathText = this.m_PathDataText.Substring(
                        begIdx + BEG_DATA.Length + 1).Replace("\r", "");
                    entries = shortPathText.Split(new char[] { '\n' });
                }
                else {
                    // The error message includes the first two trimmed lines of the text, so the
                    // event they describe can be identified.
                    string[] textLines = 
                        this.m_PathDataText.Trim().Replace("\r", "").Split(new char[] { '\n' });
                    StringBuilder sb = 
                        new StringBuilder("Cannot find beginning of path data. This usually happens with published events that 'miss' the Earth.\r\n\r\n");                    
                    if (textLines.Length > 0)
                    {                        
                        sb.Append(textLines[0].Trim());
                        sb.Append("\r\n");
                    }
                    if (textLines.Length > 1)
                    {
                        sb.Append(textLines[1].Trim()); 
                    }
                    throw new Exception(sb.ToString());
                }
            }
            // Only the first non-blank line is checked, and the loop breaks once it is recognised.
            // If every line is blank, the variant stays Unknown and nothing is thrown here.
            foreach (string entry in entries)
            {
                if (!string.Empty.Equals(entry.Trim()))
                {
                    if (this.SetVariant(entry))
                    {
                        break;
                    }
                    else
                    {
                        throw new Exception("Unsupported path data format.");
                    }
                }
            }            
            try
            {
                // begIdx is the position of whichever header row matched, so Calibrate measures
                // that row.
                this.Calibrate(begIdx);
                this.ParseShortData(entries);
            }
            catch (Exception)
            {
            }
            
        }
        #region [ Parsing Logic ]                
        /// <summary>
        /// The combined title is tested first; its alternating words contain neither of the
        /// repeated four-word patterns. A false result leaves m_variantNo unchanged. ParseShortData
        /// also calls this for title lines inside the data, which can change the variant while the
        /// column positions from Calibrate stay the same.
        /// </summary>
        private bool SetVariant(string entry)
        {
            if (entry.IndexOf("Longitude  Latitude   Longitude  Latitude   Longitude  Latitude   Longitude  Latitude")
                > -1)
            {
                m_variantNo = AddPathData.Variant.LongitudeLatitude;
                return true;
            }
            else if (entry.IndexOf("Latitude   Latitude   Latitude   Latitude")
                > -1)
            {
                m_variantNo = Variant.Latitude;
                return true;
            }
            else if (entry.IndexOf("Longitude  Longitude  Longitude  Longitude")
                > -1)
            {
                m_variantNo = AddPathData.Variant.Longitude;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Blank lines are skipped, a line shorter than 65 characters ends parsing, and a title
        /// line only sets the series flag. A data line shorter than 98 characters also ends
        /// parsing. Any parse exception breaks the loop, and the Path element already appended for
        /// that line stays, possibly without all its attributes.
        /// </summary>
        private void ParseShortData(string[] pathEntries)
        {
            // Set when a title line is met, so that the next Path created is marked with
            // LongLatSeriesChangeHere="true"; the flag is then cleared.
            bool lineHasLongitudeLatitude = false;
            foreach (string pathEntry in pathEntries)
            {
                if (!string.Empty.Equals(pathEntry.Trim()))
                {
                    if (pathEntry.Length < 65)
                    {
                        return;
                    }
                    else if (this.SetVariant(pathEntry))
                    { // Not data
                        lineHasLongitudeLatitude = true;
                    }
                    else
                    {
                        if (pathEntry.Length < 98) // No data
                        {
                            return;
                        }
                        try
                        {
                            // The Path element is appended before it is filled, which is why a
                            // failure part-way through leaves an incomplete Path behind.
                            System.Xml.XmlElement pathElement = this.m_DataEntry.OwnerDocument.CreateElement("Path");
                            this.m_DataEntry.AppendChild(pathElement);
                            System.Xml.XmlAttribute pathAttribUT = this.m_DataEntry.OwnerDocument.CreateAttribute("UT");
                            pathElement.Attributes.Append(pathAttribUT);                            
                            // If the hour field shows "..", the UT attribute is kept but has no
                            // value. The three integers are not stored; parsing them makes a
                            // non-numeric field throw, which ends parsing through the catch below.
                            // The attribute keeps the raw eight characters, for example "14 05
                            // 30".
                            if (!pathEntry.Substring(this.m_utIdx - 7, 2).Equals(MISSING_VALUE))
                            {
                                int hour = int.Parse(pathEntry.Substring(this.m_utIdx - 7, 2).Trim()),
                                    minute = int.Parse(pathEntry.Substring(this.m_utIdx - 4, 2).Trim()),
                                    second = int.Parse(pathEntry.Substring(this.m_utIdx - 1, 2).Trim());
                                pathAttribUT.Value = pathEntry.Substring(this.m_utIdx - 7, 8);
                            }
                            System.Xml.XmlAttribute pathAttribStarAlt = this.m_DataEntry.OwnerDocument.CreateAttribute("StarAlt");
                            pathElement.Attributes.Append(pathAttribStarAlt);
                            // The missing-value test looks at the two characters ending at the
                            // marker, while the value uses three, so a sign fits: "-05" becomes -5
                            // and " 45" becomes 45.
                            if (!pathEntry.Substring(this.m_starAltIdx - 1, 2).Equals(MISSING_VALUE))
                            {
                                int value
                                    = int.Parse(pathEntry.Substring(this.m_starAltIdx - 2, 3).Trim());
                                pathAttribStarAlt.Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            }
                            System.Xml.XmlAttribute pathAttribStarAz = this.m_DataEntry.OwnerDocument.CreateAttribute("StarAz");
                            pathElement.Attributes.Append(pathAttribStarAz);
                            if (!pathEntry.Substring(this.m_starAzIdx - 1, 2).Equals(MISSING_VALUE))
                            {
                                int value
                                    = int.Parse(pathEntry.Substring(this.m_starAzIdx - 2, 3).Trim());
                                pathAttribStarAz.Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            }
                            System.Xml.XmlAttribute pathAttribSunAlt = this.m_DataEntry.OwnerDocument.CreateAttribute("SunAlt");
                            pathElement.Attributes.Append(pathAttribSunAlt);
                            if (!pathEntry.Substring(this.m_sunAltIdx - 1, 2).Equals(MISSING_VALUE))
                            {
                                int value
                                    = int.Parse(pathEntry.Substring(this.m_sunAltIdx - 2, 3).Trim());
                                pathAttribSunAlt.Value = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                            }
                            System.Xml.XmlAttribute pathAttribLLSeries;                            
                            // Only the first data line after a title line carries this attribute.
                            if (lineHasLongitudeLatitude)
                            {
                                pathAttribLLSeries = this.m_DataEntry.OwnerDocument.CreateAttribute("LongLatSeriesChangeHere");
                                pathAttribLLSeries.Value = "true";
                                pathElement.Attributes.Append(pathAttribLLSeries);
                                lineHasLongitudeLatitude = false;
                            }
                            // Center
                            System.Xml.XmlElement centerLocationElement = this.m_DataEntry.OwnerDocument.CreateElement("Center");
                            pathElement.AppendChild(centerLocationElement);
                            System.Xml.XmlAttribute centerLocationAttribLongitude = this.m_DataEntry.OwnerDocument.CreateAttribute(LONGITUDE);
                            double longitude = 0;
                            centerLocationElement.Attributes.Append(centerLocationAttribLongitude);
                            // For longitude the sign character is at -9, three degree digits start
                            // at -8, and minutes and seconds are at -4 and -1. For example, '-',
                            // 12, 30 and 36 give about -12.51; float arithmetic widened to double
                            // may show extra digits. LongitudeString becomes "-12 30 36".
                            if (!pathEntry.Substring(this.m_centLongIdx - 7, 2).Equals(MISSING_VALUE))
                            {
                                int deg = int.Parse(pathEntry.Substring(this.m_centLongIdx - 8, 3).Trim()),
                                    min = int.Parse(pathEntry.Substring(this.m_centLongIdx - 4, 2).Trim()),
                                    sec = int.Parse(pathEntry.Substring(this.m_centLongIdx - 1, 2).Trim()),
                                    sign = pathEntry[this.m_centLongIdx - 9] == '-' ? -1 : 1;
                                longitude = sign *
                                    (deg + min / 60.0f + sec / 3600.0f);
                                centerLocationAttribLongitude.Value = 
                                    longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                // The variable is reused for the second attribute, which is only
                                // added when the longitude is present.
                                centerLocationAttribLongitude = this.m_DataEntry.OwnerDocument.CreateAttribute("LongitudeString");
                                System.Xml.XmlAttribute attr = centerLocationAttribLongitude;
                                attr.Value = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                    "{0}{1} {2} {3}", sign > 0 ? "" : "-", deg, min, sec);
                                centerLocationElement.Attributes.Append(centerLocationAttribLongitude);
                            }
                            System.Xml.XmlAttribute centerLocationAttribLatitude = this.m_DataEntry.OwnerDocument.CreateAttribute(LATITUDE);
                            double latitude = 0;
                            centerLocationElement.Attributes.Append(centerLocationAttribLatitude);
                            // For latitude the degrees are three characters starting at -7, and
                            // the sign character is at -8.
                            if (!pathEntry.Substring(this.m_centLatIdx - 7, 2).Equals(MISSING_VALUE))
                            {
                                int deg = int.Parse(pathEntry.Substring(this.m_centLatIdx - 7, 3).Trim()),
                                    min = int.Parse(pathEntry.Substring(this.m_centLatIdx - 4, 2).Trim()),
                                    sec = int.Parse(pathEntry.Substring(this.m_centLatIdx - 1, 2).Trim()),
                                    sign = pathEntry[this.m_centLatIdx - 8] == '-' ? -1 : 1;
                                latitude = sign *
                                    (deg + min / 60.0f + sec / 3600.0f); 
                                centerLocationAttribLatitude.Value = 
                                    latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                centerLocationAttribLatitude = this.m_DataEntry.OwnerDocument.CreateAttribute("LatitudeString");
                                System.Xml.XmlAttribute attr = centerLocationAttribLatitude;
                                attr.Value = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                    "{0}{1} {2} {3}", sign > 0 ? "" : "-", deg, min, sec);
                                centerLocationElement.Attributes.Append(centerLocationAttribLatitude);  
                            }
                            // Further data
                            this.ReadLimitEntry(pathEntry, this.m_extra1Idx, this.m_extra1ExIdx, "Limit1", pathElement, longitude, latitude);
                            this.ReadLimitEntry(pathEntry, this.m_extra2Idx, this.m_extra2ExIdx, "Limit2", pathElement, longitude, latitude);
                            this.ReadLimitEntry(pathEntry, this.m_extra3Idx, this.m_extra3ExIdx, "Limit3", pathElement, longitude, latitude);
                            this.ReadLimitEntry(pathEntry, this.m_extra4Idx, this.m_extra4ExIdx, "Limit4", pathElement, longitude, latitude);
                        }
                        catch (Exception)
                        {
                            break;
                        }
                    }
                       
                }
            }
            return;
        }

        /// <summary>
        /// A missing field means no limit element is created at all, unlike the center, whose
        /// attributes stay in place but empty. lenthOfRA widens the degree field to three
        /// characters, with the sign one place further left, for every variant except Latitude. For
        /// example, a Longitude variant field reading -123 45 00 gives Longitude -123.75 and
        /// LongitudeString "-123 45 0", since the seconds are formatted as a plain integer.
        /// </summary>
        private void ReadLimitEntry(string entry, int basePosition, int basePositionEx, string entryName, System.Xml.XmlElement pathElement, 
            double centralLong, double centralLat)
        {
            int lenthOfRA = this.m_variantNo == Variant.Latitude ? 0 : 1;
            if (!entry.Substring(basePosition - 7, 2).Equals(MISSING_VALUE))
            {
                System.Xml.XmlElement limitElement = this.m_DataEntry.OwnerDocument.CreateElement(entryName);
                pathElement.AppendChild(limitElement);
                
                int deg = int.Parse(entry.Substring(basePosition - 7 - lenthOfRA, 2 + lenthOfRA).Trim());
                int min = int.Parse(entry.Substring(basePosition - 4, 2).Trim());
                int sec = int.Parse(entry.Substring(basePosition - 1, 2).Trim());
                int sign = entry[basePosition - 8 - lenthOfRA] == '-' ? -1 : 1;
                float longLatValue = sign * (deg + min / 60.0f + sec / 3600.0f);
                
                // For both Longitude and LongitudeLatitude the first group is written as
                // Longitude.
                string longLat = this.m_variantNo == Variant.Latitude ? LATITUDE : LONGITUDE;
                System.Xml.XmlAttribute attr = this.m_DataEntry.OwnerDocument.CreateAttribute(longLat);
                attr.Value = longLatValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                limitElement.Attributes.Append(attr);

                attr = this.m_DataEntry.OwnerDocument.CreateAttribute(longLat + "String");
                attr.Value = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                    "{0}{1} {2} {3}", sign > 0 ? "" : "-", deg, min, sec);
                limitElement.Attributes.Append(attr);
                // The paired latitude group always uses two-character degrees with the sign at -8
                // and is not tested for "..", so a missing value there throws.
                if (this.m_variantNo == Variant.LongitudeLatitude)
                {
                    int deg2 = int.Parse(entry.Substring(basePositionEx - 7, 2).Trim());
                    int min2 = int.Parse(entry.Substring(basePositionEx - 4, 2).Trim());
                    int sec2 = int.Parse(entry.Substring(basePositionEx - 1, 2).Trim());
                    int sign2 = entry[basePositionEx - 8] == '-' ? -1 : 1;
                    float longLat2Value = sign2 * (deg2 + min2 / 60.0f + sec2 / 3600.0f);
                    attr = this.m_DataEntry.OwnerDocument.CreateAttribute(LATITUDE);
                    attr.Value = longLat2Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    limitElement.Attributes.Append(attr);
                    attr = this.m_DataEntry.OwnerDocument.CreateAttribute("LatitudeString");
                    attr.Value = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                        "{0}{1} {2} {3}", sign2 > 0 ? "" : "-", deg2, min2, sec2);
                    limitElement.Attributes.Append(attr);
                }
            }
        }

        /// <summary>
        /// Results are delivered only through the XML element, so there is nothing to read back.
        /// </summary>
        object IExternalFunction.GetParameterValue(string paramName)
        {
            throw new NotSupportedException();
        }
        #endregion
    } // end: AddPathData
    /// <summary>
    /// Reads a LinOccult shadow path: every non-blank line after the title line, up to the end
    /// marker, becomes a Path element. Values are copied as text from comma-separated fields, and
    /// the rows are thinned when there are more than MaxPathCoordinatesEntries lines.
    /// </summary>
    public class AddPathDataLinOccult : IExternalFunction
    {
        private string BEG_DATA = @"LinOccult Shadow Path";
        /// <summary>
        /// Compared against whole lines after '\r' removal, so the marker line must match exactly,
        /// including its length.
        /// </summary>
        private string END_DATA = @"--------------------------- End event ---------------------------------";
        private string m_PathDataText;
        private System.Xml.XmlElement m_DataEntry;
        void IExternalFunction.Init()
        {
        }
        object IExternalFunction.GetParameterValue(string paramName)
        {
            throw new NotSupportedException();
        }
        void IExternalFunction.SetParameterValue(string paramName, object value)
        {
            if ("DataEntryXmlElement".Equals(paramName))
            {
                m_DataEntry = (System.Xml.XmlElement)value;
            }
            else if ("PathData".Equals(paramName))
            {
                m_PathDataText = (string)value;
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// If the title line is missing, or sits at offset 0, Invoke does nothing and throws
        /// nothing, so no Path elements are added.
        /// </summary>
        void IExternalFunction.Invoke()
        {
            string[] entries = null;
            int begIdx = m_PathDataText.IndexOf(BEG_DATA);
            if (begIdx > 0)
            {
                string shortPathText = m_PathDataText.Substring(
                    begIdx + BEG_DATA.Length + 1).Replace("\r", "");
                entries = shortPathText.Split(new char[] { '\n' });
                int maxEntries = OWConfig.Instance.MaxPathCoordinatesEntries;
                double skipRatio = double.NaN;
                // The ratio uses the raw split count, which includes blank lines and anything
                // after the end marker. For example, 200 lines and a maximum of 100 give
                // (200-100+1)/200 = 0.505.
                if (maxEntries < entries.Length)
                {
                    skipRatio = (double)(entries.Length - maxEntries + 1) / (double)entries.Length;
                }
                int skippedLines = 0;
                int lineIndex = -1;
                for (int n = 0; n < entries.Length; n++)
                {
                    string pathEntry = entries[n];
                    if (!string.Empty.Equals(pathEntry.Trim()))
                    {
                        if (END_DATA.Equals(pathEntry))
                        {
                            break;
                        }
                        lineIndex++;
                        if (!double.IsNaN(skipRatio) && lineIndex != entries.Length - 1 && lineIndex != 0 &&
                            (int)((lineIndex - 1) * skipRatio) != (int)(lineIndex * skipRatio))
                        {
                            skippedLines++;
                        }
                        else if (!this.ParseAndSetLine(pathEntry))
                        {
                            throw new Exception("Unsupported path data format.");
                        }
                    }
                }
                if (!double.IsNaN(skipRatio))
                {
                    // Reports the raw split count and how many lines were dropped.
                    Trace.WriteLine(string.Format("Too many path entries ({0}) in LinOccult prediction. {1} entries have been ignored.", entries.Length, skippedLines));
                }
            }
        }
        /// <summary>
        /// UT is taken from characters 11 to 18 with colons replaced by spaces, so "12:34:56"
        /// becomes "12 34 56", the same form AddPathData writes. A line shorter than 19 characters
        /// throws from Substring.
        /// </summary>
        private bool ParseAndSetLine(string entry)
        {
            System.Xml.XmlElement pathElement = this.m_DataEntry.OwnerDocument.CreateElement("Path");
            this.m_DataEntry.AppendChild(pathElement);
            System.Xml.XmlAttribute pathAttribUT = this.m_DataEntry.OwnerDocument.CreateAttribute("UT");
            pathElement.Attributes.Append(pathAttribUT);
            pathAttribUT.Value = entry.Substring(11, 8).Replace(":"," ");
            System.Xml.XmlAttribute pathAttribStarAlt = this.m_DataEntry.OwnerDocument.CreateAttribute("StarAlt");
            pathElement.Attributes.Append(pathAttribStarAlt);
            // The star and sun fields are written as empty attributes, so every Path element has
            // the same attribute set.
            pathAttribStarAlt.Value = "";
            System.Xml.XmlAttribute pathAttribStarAz = this.m_DataEntry.OwnerDocument.CreateAttribute("StarAz");
            pathElement.Attributes.Append(pathAttribStarAz);
            pathAttribStarAz.Value = "";
            System.Xml.XmlAttribute pathAttribSunAlt = this.m_DataEntry.OwnerDocument.CreateAttribute("SunAlt");
            pathElement.Attributes.Append(pathAttribSunAlt);
            pathAttribSunAlt.Value = "";
            // Fields are split from character 20 onwards. At least ten are needed, taken in
            // latitude-then-longitude pairs: 0-1 for Limit3, 2-3 for Limit1, 4-5 for Center, 6-7
            // for Limit2 and 8-9 for Limit4.
            string longLatText = entry.Substring(20).Trim();
            string[] parts = longLatText.Split(new char[] { ',' });
            if (parts.Length >= 10)
            {
                // Center
                System.Xml.XmlElement pathElementC = this.m_DataEntry.OwnerDocument.CreateElement("Center");
                pathElement.AppendChild(pathElementC);
                System.Xml.XmlAttribute pathElementAttribC = this.m_DataEntry.OwnerDocument.CreateAttribute("Longitude");
                pathElementC.Attributes.Append(pathElementAttribC);
                pathElementAttribC.Value = parts[5];
                pathElementAttribC = this.m_DataEntry.OwnerDocument.CreateAttribute("Latitude");
                pathElementC.Attributes.Append(pathElementAttribC);
                pathElementAttribC.Value = parts[4];
                // Lim 1
                System.Xml.XmlElement pathElement1 = this.m_DataEntry.OwnerDocument.CreateElement("Limit1");
                pathElement.AppendChild(pathElement1);
                System.Xml.XmlAttribute pathElementAttrib1 = this.m_DataEntry.OwnerDocument.CreateAttribute("Longitude");
                pathElement1.Attributes.Append(pathElementAttrib1);
                pathElementAttrib1.Value = parts[3];
                pathElementAttrib1 = this.m_DataEntry.OwnerDocument.CreateAttribute("Latitude");
                pathElement1.Attributes.Append(pathElementAttrib1);
                pathElementAttrib1.Value = parts[2];
                // Lim 2
                System.Xml.XmlElement pathElement2 = this.m_DataEntry.OwnerDocument.CreateElement("Limit2");
                pathElement.AppendChild(pathElement2);
                System.Xml.XmlAttribute pathElementAttrib2 = this.m_DataEntry.OwnerDocument.CreateAttribute("Longitude");
                pathElement2.Attributes.Append(pathElementAttrib2);
                pathElementAttrib2.Value = parts[7];
                pathElementAttrib2 = this.m_DataEntry.OwnerDocument.CreateAttribute("Latitude");
                pathElement2.Attributes.Append(pathElementAttrib2);
                pathElementAttrib2.Value = parts[6];
                // Lim 3
                System.Xml.XmlElement pathElement3 = this.m_DataEntry.OwnerDocument.CreateElement("Limit3");
                pathElement.AppendChild(pathElement3);
                System.Xml.XmlAttribute pathElementAttrib3 = this.m_DataEntry.OwnerDocument.CreateAttribute("Longitude");
                pathElement3.Attributes.Append(pathElementAttrib3);
                pathElementAttrib3.Value = parts[1];
                pathElementAttrib3 = this.m_DataEntry.OwnerDocument.CreateAttribute("Latitude");
                pathElement3.Attributes.Append(pathElementAttrib3);
                pathElementAttrib3.Value = parts[0];
                // Lim 4
                System.Xml.XmlElement pathElement4 = this.m_DataEntry.OwnerDocument.CreateElement("Limit4");
                pathElement.AppendChild(pathElement4);
                System.Xml.XmlAttribute pathElementAttrib4 = this.m_DataEntry.OwnerDocument.CreateAttribute("Longitude");
                pathElement4.Attributes.Append(pathElementAttrib4);
                pathElementAttrib4.Value = parts[9];
                pathElementAttrib4 = this.m_DataEntry.OwnerDocument.CreateAttribute("Latitude");
                pathElement4.Attributes.Append(pathElementAttrib4);
                pathElementAttrib4.Value = parts[8];
                return true;
            }
            // With fewer than ten fields, the Path element keeps its UT and empty attributes but
            // gets no children.
            return false;
        }
    } // End: AddPathDataLinOccult
    /// <summary>
    /// Splits a combined star-position string at "DE:" and exposes RA and DE as decimal strings in
    /// the invariant culture; these can be read through GetParameterValue once Invoke has run.
    /// </summary>
    public class ParseStarRADE : IExternalFunction
    {
        /// <summary>
        /// The raw input, set through the StarRADE parameter.
        /// </summary>
        private string m_RADEText;
        /// <summary>
        /// Filled by Invoke and returned for RA; it is null before Invoke.
        /// </summary>
        private string m_RAText;
        private string m_DEText;
        void IExternalFunction.Init()
        {            
        }
        void IExternalFunction.SetParameterValue(string paramName, object value)
        {
            // The names RA and DE are accepted without storing anything, so only StarRADE supplies
            // input.
            if ("StarRADE".Equals(paramName))
            {
                m_RADEText = (string)value;
            }
            else if ("RA".Equals(paramName))
            {                
            }
            else if ("DE".Equals(paramName))
            { 
            }
            else
            {
                throw new ArgumentException();
            }
        }
        /// <summary>
        /// For example, "RA: 12 30 00 DE: -45 30 00" gives text1 "12 30 00" and a RA of 12.5. text2
        /// has sign -1 and becomes "45 30 00", so DE is "-45.5". Without "DE:", IndexOf returns -1
        /// and Substring throws ArgumentOutOfRangeException.
        /// </summary>
        void IExternalFunction.Invoke()
        {
            int idxSplit = m_RADEText.IndexOf("DE:");
            string text1 = m_RADEText.Substring(0, idxSplit);
            string text2 = m_RADEText.Substring(idxSplit + 3).Trim();
            text1 = text1.Substring(text1.IndexOf(":") + 1).Trim();            

            int sign = text2.StartsWith("-") ? -1 : 1;
            // The sign has been captured, so the leading '-' and then any leading '+' are removed
            // before ParseValue.
            text2 = text2.TrimStart(new char[] { '-'}).TrimStart(new char[] { '+'}).Trim();            
            m_RAText = ParseValue(text1).ToString(System.Globalization.CultureInfo.InvariantCulture);
            m_DEText = (sign * ParseValue(text2)).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// One token is parsed as a whole number. Two tokens are read as degrees and minutes, and
        /// three as degrees, minutes and seconds. More than three tokens throws, and an empty
        /// string also reaches that branch, because it has zero tokens.
        /// </summary>
        private double ParseValue(string value)
        {
            string[] valueParts = value.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
            double ret;
            if (valueParts.Length == 1)
            {
                ret = double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (valueParts.Length == 2)
            {
                // The magnitude is taken with System.Math.Abs and the sign is restored from the leading
                // '-', so "-12 30" gives -12.5 rather than -11.5.
                ret = (value.StartsWith("-") ? -1 : 1) * (System.Math.Abs(double.Parse(valueParts[0], 
                    System.Globalization.CultureInfo.InvariantCulture))
                    + (double.Parse(valueParts[1], System.Globalization.CultureInfo.InvariantCulture) / 60.0));
            }
            else if (valueParts.Length == 3)
            {
                // For example, "5 15 36" gives 5 + 15/60 + 36/3600 = 5.26.
                ret = (value.StartsWith("-") ? -1 : 1) * (System.Math.Abs(double.Parse(valueParts[0], 
                    System.Globalization.CultureInfo.InvariantCulture))
                    + (double.Parse(valueParts[1], System.Globalization.CultureInfo.InvariantCulture) / 60.0)
                    + (double.Parse(valueParts[2], System.Globalization.CultureInfo.InvariantCulture) / 3600.0));
            }
            else
            {
                throw new ArgumentException("Too many tokens.");
            }
            return ret;
        }

        /// <summary>
        /// Returns the strings stored by Invoke; any name other than RA or DE throws
        /// ArgumentException.
        /// </summary>
        object IExternalFunction.GetParameterValue(string paramName)
        {
            if ("RA".Equals(paramName))
            {
                return this.m_RAText;
            }
            else if ("DE".Equals(paramName))
            {
                return this.m_DEText;
            }
            else
            {
                throw new ArgumentException();
            }
        }
        
    } // End ParseStarRADE
}
