/*
 * Stores each script's files under one root folder and works as a file-system data store. Binary
 * cache objects are saved raw, while text cache objects and XML data entries are
 * Deflate-compressed. The file dates of cached objects carry their content's last-modified time.
 * Data entries are versioned by renaming older copies to "-N" suffixes. A per-script
 * DataEntries.xml index of entry timestamps and versions, and a Data.xml holding the next event
 * id, are loaded once into per-script dictionaries and saved under a shared lock. Event files,
 * per-profile event property files and the index are all pruned or measured by one date-driven
 * routine.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Web;
using System.EnterpriseServices;
using System.Security.Permissions;
using System.Diagnostics;

using AlriLin.Core.Profiles;
using AlriLin.Core.Events;

using System.Globalization;
using System.IO.Compression;
using OccultWatcher.Core;

namespace AlriLin.Core.Data
{
    /// <summary>
    /// The link demand lets only callers signed with this strong-name public key bind to the class
    /// directly.
    /// </summary>
    [StrongNameIdentityPermissionAttribute(SecurityAction.LinkDemand, PublicKey =
"0024000004800000940000000602000000240000525341310004000001000100dd1c09973d77047fc9308692e3d53dd7bf4" +
"2eab36e1f179e2c2aff992c818a0f035ca3b448fdaeb492ea202c6a94366ff74bac5fac35e91eef078c4f860b47aad1a3ee46b" +
"0e677d917bd12ea9cd401157ff953ad873cee15d0f2078c15e9100b66b1652a33d09cdc70cf5f50c9a2e37d72051c153e543cb" +
"5a5fa5cd4a675e5c0")]
    class FileSystemDataManager : IDataManager
    {
        /// <summary>
        /// Root element of a new index; the index XPath queries all start at /DataEntries, so this
        /// name must match them.
        /// </summary>
        private const string EMPTY_DATA_XML = "<DataEntries />";
        /// <summary>
        /// Root element of a new Data.xml; CreateEvent looks up //Data/Events beneath it.
        /// </summary>
        private const string EMPTY_SCRIPT_XML = "<Data /> ";

        /// <summary>
        /// Base folder for all script folders (Cache, Data, Events, Profiles and the two XML
        /// files); it is set once in the constructor.
        /// </summary>
        internal string m_RootDirectory;
        /// <summary>
        /// Per-script DataEntries.xml documents, loaded lazily and kept for the object's lifetime
        /// so later reads see unsaved in-memory edits; keyed by script name.
        /// </summary>
        private Dictionary<string, XmlDocument> m_DataXmlDocs = new Dictionary<string, XmlDocument>();
        private Dictionary<string, XmlDocument> m_ScriptXmlDocs = new Dictionary<string, XmlDocument>();
        /// <summary>
        /// Guards edits and saves of the cached XML documents and the event and profile file reads
        /// and writes.
        /// </summary>
        object m_SyncObj  = new object();
        /// <summary>
        /// Picks the storage root in three steps: a subfolder of the user's local application data
        /// folder, else a fixed path on C:, else the application base directory if the chosen
        /// folder cannot be created.
        /// </summary>
        public FileSystemDataManager()
        {
            string rootDir = null;
            try
            {
                m_RootDirectory = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }
            catch (Exception)
            {
                m_RootDirectory = null;
            }
            // The local application data path is used only if it resolved and exists; a lookup
            // failure leaves null, and Directory.Exists(null) is false, so the fixed path is taken
            // instead.
            if (rootDir == null && Directory.Exists(m_RootDirectory))
            {
                m_RootDirectory = Path.GetFullPath(m_RootDirectory + "\\OccultWatcher");
            }
            else
            {
                m_RootDirectory = "C:\\OccultWatcher";
            }
            if (!Directory.Exists(m_RootDirectory))
            {
                try
                {
                    Directory.CreateDirectory(m_RootDirectory);
                    // A newly created root is marked hidden, as every folder this class creates
                    // is.
                    File.SetAttributes(m_RootDirectory, FileAttributes.Hidden);
                }
                catch (Exception)
                {
                    // Reached only when creating or hiding the folder throws, for example on a
                    // drive without write access.
                    m_RootDirectory = AppDomain.CurrentDomain.BaseDirectory;
                }
            }
        }

        #region IDataManager Members
        /// <summary>
        /// Returns the cached file's write time in UTC, which the Cache methods set to the
        /// content's last-modified date; a missing file yields DateTime.MinValue, so any real date
        /// compares as newer.
        /// </summary>
        DateTime IDataManager.GetCachedGathererObjectDateTime(string scriptName, string objectName)
        {
            string fileName = GetCachedFileName(scriptName, objectName);
            return (File.Exists(fileName)) ? Directory.GetLastWriteTime(fileName).ToUniversalTime() : DateTime.MinValue;
        }
        /// <summary>
        /// Returns the cached bytes exactly as written by CacheGathererBinaryObject (no
        /// compression), or null when nothing is cached.
        /// </summary>
        byte[] IDataManager.GetCachedGathererBinaryObject(string scriptName, string objectName)
        {
            string fileName = GetCachedFileName(scriptName, objectName);
            if (File.Exists(fileName))
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // The buffer is sized from the file length so the whole file is read in one
                    // call.
                    byte[] result = new byte[fs.Length];
                    fs.Read(result, 0, result.Length);
                    return result;
                }
            }
            return null;
        }
        /// <summary>
        /// Reads a Deflate-compressed text cache entry; both a missing file and a read or
        /// decompress failure give null, and a failure is only traced.
        /// </summary>
        string IDataManager.GetCachedGathererTextObject(string scriptName, string objectName)
        {
            string fileName = GetCachedFileName(scriptName, objectName);
            if (File.Exists(fileName))
            {
                try
                {
                    return DecompressAndLoadTextFile(fileName);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
                }
            }
            return null;
        }
        /// <summary>
        /// Removes the cached object file if present; a missing file is not an error.
        /// </summary>
        void IDataManager.PurgeDataEntry(string scriptName, string objectName)
        {
            string fileName = GetCachedFileName(scriptName, objectName);
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
        }

        #region Caching
        /// <summary>
        /// Creates the script's Cache folder before opening the file; FileMode.Create truncates any
        /// earlier copy of the same object.
        /// </summary>
        void IDataManager.CacheGathererBinaryObject(string scriptName, string objectName, byte[] content, DateTime contentLastModifiedDate)
        {
            string fileName = GetCachedFileName(scriptName, objectName);
            EnsureCachedDirectory(scriptName);

            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                fs.Write(content, 0, content.Length);
                fs.Flush();
            }
            // All three file times are set to the source's last-modified date after the stream is
            // closed, so the write-time check in GetCachedGathererObjectDateTime and the age test
            // during purging see the content date, not the download time.
            File.SetCreationTime(fileName, contentLastModifiedDate);
            File.SetLastAccessTime(fileName, contentLastModifiedDate);
            File.SetLastWriteTime(fileName, contentLastModifiedDate);
        }

        /// <summary>
        /// Same as the binary variant, but the text is Deflate-compressed, so it must be read back
        /// with GetCachedGathererTextObject.
        /// </summary>
        void IDataManager.CacheGathererTextObject(string scriptName, string objectName, string content, DateTime contentLastModifiedDate)
        {
            string fileName = GetCachedFileName(scriptName, objectName);
            EnsureCachedDirectory(scriptName);

            CompressAndSaveTextFile(fileName, content);
            File.SetCreationTime(fileName, contentLastModifiedDate);
            File.SetLastAccessTime(fileName, contentLastModifiedDate);
            File.SetLastWriteTime(fileName, contentLastModifiedDate);
        }
        #endregion

        #region Data Entries
        /// <summary>
        /// Loads the current version of a data entry from the Data folder; a missing file or bad
        /// XML gives null. GetDataFileName throws for ids that resolve outside that folder.
        /// </summary>
        XmlDocument IDataManager.GetDataEntry(string scriptName, string dataEntryId)
        {
            string fileName = GetDataFileName(scriptName, dataEntryId);
            if (File.Exists(fileName))
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(DecompressAndLoadTextFile(fileName));

                    return doc;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
                }
            }
            return null;
        }

        /// <summary>
        /// Returns archived copies oldest first, then the current file last; e.g. with id, id-1 and
        /// id-2 on disk the list is [v1, v2, current]. It is empty if the current file is missing,
        /// and unreadable copies are skipped.
        /// </summary>
        List<XmlDocument> IDataManager.GetDataEntryVersions(string scriptName, string dataEntryId)
        {
            List<XmlDocument> result = new List<XmlDocument>();
            string fileName = GetDataFileName(scriptName, dataEntryId);

            if (File.Exists(fileName))
            {
                // Archived copies are numbered from 1; the scan stops at the first missing number
                // and goes no higher than 15.
                for (int i = 1; i < 16; i++)
                {
                    if (File.Exists(fileName + "-" + i.ToString()))
                    {
                        try
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.LoadXml(DecompressAndLoadTextFile(fileName + "-" + i.ToString()));
                            result.Add(doc);
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
                        }

                    }
                    else
                    {
                        break;
                    }
                }

                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(DecompressAndLoadTextFile(fileName));
                    result.Add(doc);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
                }
            }
            return result;
        }

        /// <summary>
        /// Parses the fixed month/day/year hour:minute:second form with no culture lookup; a string
        /// with no single space or without three parts on each side gives DateTime.MaxValue, and
        /// non-numeric parts make int.Parse throw.
        /// </summary>
        private DateTime StringToDate(string dateStr)
        {
            // m/d/Y H:M:S
            string[] halves = dateStr.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (halves.Length == 2)
            {
                string[] dates = halves[0].Split('/');
                string[] times = halves[1].Split(':');
                if (dates.Length == 3 && times.Length == 3)
                {
                    return new DateTime(int.Parse(dates[2]),
                    int.Parse(dates[0]), int.Parse(dates[1]),
                    int.Parse(times[0]), int.Parse(times[1]), int.Parse(times[2]));
                }
            }
            // MaxValue makes an unparseable stored stamp never look older, so the entry is
            // skipped, while an unparseable incoming stamp always forces an update.
            return DateTime.MaxValue;
        }

        /// <summary>
        /// Compares an incoming timestamp with the one recorded in the index: an unknown id means
        /// Create, an equal or newer stored stamp means Skip, and an older one means Update.
        /// </summary>
        DataEntryStatus IDataManager.GathererDataEntryStatus(string scriptName, string id, string timeStamp)
        {
            XmlDocument doc = GetGathererDataXmlFile(scriptName);
            // The id is placed in single quotes inside the XPath, so an id containing a quote
            // changes the query.
            XmlNode entryNode = doc.SelectSingleNode(String.Format("/DataEntries/DataEntry[@Id = '{0}']", id));
            if (entryNode == null)
            {
                Trace.WriteLine("[CREATE], entry id " + id + " not found.");
                return DataEntryStatus.Create;
            }
            DateTime currentStampDate = StringToDate(entryNode.Attributes["TimeStamp"].Value);
            DateTime timeStampDate = StringToDate(timeStamp);

            // For example, stored 14:00:00 and incoming 13:00:00 on the same day gives a
            // comparison of 1, so Skip; if both are equal it is also Skip.
            if (currentStampDate.CompareTo(timeStampDate) >= 0)
            {
                Trace.WriteLine(String.Format("[SKIP], curr date: '{0}'({1}); online date: '{2}' ({3})",
                    timeStamp, timeStampDate.ToString(CultureInfo.InvariantCulture),
                    entryNode.Attributes["TimeStamp"].Value, currentStampDate.ToString(CultureInfo.InvariantCulture)));
                return DataEntryStatus.Skip;
            }
            else
            {
                Trace.WriteLine(String.Format("[UPDATE], curr date: '{0}'({1}); online date: '{2}' ({3})",
                    timeStamp, timeStampDate.ToString(CultureInfo.InvariantCulture),
                    entryNode.Attributes["TimeStamp"].Value, currentStampDate.ToString(CultureInfo.InvariantCulture)));
                return DataEntryStatus.Update;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Takes the next sequence number from Data.xml, bumps and saves it under the lock, then
        /// writes the event to Events\&lt;seven-digit number&gt; outside the lock.
        /// </summary>
        void IDataManager.CreateEvent(string scriptName, int eventId, string eventData)
        {
            int newId = 0;
            XmlDocument doc = GetScriptXmlFile(scriptName);

            lock (m_SyncObj)
            {
                XmlNode eventNode = doc.SelectSingleNode("//Data/Events");
                // A missing Events element or NextEventId attribute starts numbering at 1 and
                // stores 2 as the next value.
                if (eventNode == null)
                {
                    eventNode = doc.CreateElement("Events");
                    doc.DocumentElement.AppendChild(eventNode);
                    XmlAttribute att = doc.CreateAttribute("NextEventId");
                    att.Value = "2";
                    eventNode.Attributes.Append(att);
                    newId = 1;
                }
                else
                {
                    if (eventNode.Attributes["NextEventId"] != null)
                    {
                        newId = int.Parse(eventNode.Attributes["NextEventId"].Value);
                        eventNode.Attributes["NextEventId"].Value = Convert.ToString(newId + 1);
                    }
                    else
                    {
                        XmlAttribute att = doc.CreateAttribute("NextEventId");
                        att.Value = "2";
                        eventNode.Attributes.Append(att);
                        newId = 1;
                    }
                }
                string path = GetFileName(scriptName, "Data.xml");
                // Data.xml is saved before the event file is written, so a number is never handed
                // out twice even if the write below fails.
                doc.Save(path);
            }

            // Zero-pads the number to seven digits; 42 becomes "0000042". GetEvents parses the
            // name back with int.Parse, which drops the padding.
            string newIdStr = newId.ToString();
            while (newIdStr.Length < 7) newIdStr = "0" + newIdStr;
            string fileName = GetFileName(scriptName, @"Events\" + newIdStr);
            EnsureDirectory(fileName);
            // FileMode.Create overwrites any file already holding this number.
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                using (TextWriter tw = new StreamWriter(fs))
                {
                    // The file holds the event type id on the first line and the event data after
                    // it, with CRLF line endings.
                    tw.NewLine = "\r\n";
                    tw.WriteLine(eventId.ToString());
                    tw.WriteLine(eventData);
                    tw.Flush();
                }
            }
        }

        /// <summary>
        /// Returns the full text of each event file, keyed by the number in its file name, for
        /// files whose last write time is on or after the cutoff; no Events folder means an empty
        /// result.
        /// </summary>
        Dictionary<int, string> IDataManager.GetEvents(string scriptName, int howManyDaysAhead, int noMoreThanHowManyDaysOld)
        {
            Dictionary<int, string> result = new Dictionary<int, string>();

            lock (m_SyncObj)
            {
                string path = GetFileName(scriptName, "Events");
                if (Directory.Exists(path))
                {
                    DateTime now = DateTime.Now;
                    // The cutoff is now minus (MAX_EXPIRE_DAYS_AHEAD + noMoreThanHowManyDaysOld)
                    // days; e.g. with 10 and 5 it keeps files written in the last 15 days.
                    DateTime minDate = now.AddDays(-1 * (CoreConfig.MAX_EXPIRE_DAYS_AHEAD + noMoreThanHowManyDaysOld));

                    long minTicks = minDate.Ticks;

                    string[] files = Directory.GetFiles(path);
                    foreach (string file in files)
                    {
                        long fileDateTicks = File.GetLastWriteTime(file).Ticks;
                        if (fileDateTicks >= minTicks)
                        {
                            using (TextReader tr = new StreamReader(file))
                            {
                                string content = tr.ReadToEnd();
                                // File names must be numeric, as CreateEvent writes them; any
                                // other file in the folder makes int.Parse throw.
                                int eventId = int.Parse(Path.GetFileName(file));
                                result.Add(eventId, content);
                            }
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        #region Saving Events and Data Entries
        /// <summary>
        /// Loads the current data entry document; missing file or bad content gives null after
        /// tracing the error.
        /// </summary>
        XmlDocument IDataManager.LoadDataEntry(string scriptName, string entryId)
        {
            string fileName = GetDataFileName(scriptName, entryId);
            if (File.Exists(fileName))
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    string fileContent = DecompressAndLoadTextFile(fileName);
                    doc.LoadXml(fileContent);

                    return doc;
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
                }
            }
            return null;
        }

        /// <summary>
        /// Expects a /DataEntry root with Id and TimeStamp attributes. It archives the current
        /// file, writes the new one, updates the index and returns the new version number (1 for a
        /// first save).
        /// </summary>
        int IDataManager.SaveDataEntry(string scriptName, XmlDocument dataEntry)
        {
            XmlElement dataEntryElement = (XmlElement)dataEntry.SelectSingleNode("/DataEntry");

            string dataEntryId = dataEntryElement.Attributes["Id"].Value;
            string fileName = GetDataFileName(scriptName, dataEntryId);

            int version = 0;
            if (File.Exists(fileName))
            {
                // versioning required
                XmlDocument currentDoc = ((IDataManager)this).LoadDataEntry(scriptName, dataEntryElement.Attributes["Id"].Value);
                XmlElement currentDataElement = null;
                if (currentDoc != null)
                {
                    currentDataElement = (XmlElement)currentDoc.SelectSingleNode("/DataEntry");
                }
                // The current file has no Version yet, so it is stamped as version 1 and rewritten
                // before being archived, and the incoming entry becomes version 2.
                if (currentDataElement != null && currentDataElement.Attributes["Version"] == null)
                {
                    // prepare the first version
                    XmlAttribute versionNode = currentDoc.CreateAttribute("Version");
                    versionNode.Value = "1";
                    currentDataElement.Attributes.Append(versionNode);

                    CompressAndSaveTextFile(fileName, currentDoc.OuterXml.ToString());

                    // new one
                    versionNode = dataEntry.CreateAttribute("Version");
                    versionNode.Value = "2";
                    dataEntryElement.Attributes.Append(versionNode);

                    // With version 1 here, the current file is moved to id-1 and newVersion below
                    // becomes 2.
                    version = 1; // we will increment to the 2nd after this condition
                }
                else
                {
                    // If the current file could not be loaded, currentDataElement is null here, so
                    // this branch needs a readable current file with a Version attribute.
                    XmlAttribute versionNode = dataEntry.CreateAttribute("Version");
                    // For example, current Version 3 leaves version = 3, gives the new entry
                    // Version 4, moves the current file to id-3 and returns 4.
                    version = int.Parse(currentDataElement.Attributes["Version"].Value);
                    versionNode.Value = Convert.ToString(version + 1);
                    dataEntryElement.Attributes.Append(versionNode);
                }

                // move the file
                string newFileName = GetDataFileName(scriptName, dataEntryElement.Attributes["Id"].Value + "-" + version.ToString());
                // File.Move fails if the archive name already exists, so version numbers must not
                // repeat.
                File.Move(fileName, newFileName);
            }

            // This matches the Version attribute written into the new entry: 0 + 1 for a first
            // save, or the previous version + 1.
            int newVersion = version + 1;
            CompressAndSaveTextFile(fileName, dataEntry.OuterXml.ToString());

            #region Update the Data.xml
            // The index document is taken from the per-script dictionary, edited in memory and
            // saved, so later status checks see the new timestamp.
            XmlDocument dataXml = GetGathererDataXmlFile(scriptName);
            lock (m_SyncObj)
            {
                XmlNode existingEntry = dataXml.SelectSingleNode(String.Format("/DataEntries/DataEntry[@Id = '{0}']", dataEntryElement.Attributes["Id"].Value));
                if (existingEntry != null)
                {
                    // An existing index entry must carry both Version and TimeStamp attributes, or
                    // the trace line throws.
                    Trace.WriteLine(String.Format("Updating entry: from version {0} ({2}) to version {1} ({3})", existingEntry.Attributes["Version"].Value,
                        newVersion, existingEntry.Attributes["TimeStamp"].Value, dataEntryElement.Attributes["TimeStamp"].Value));
                    existingEntry.Attributes["TimeStamp"].Value = dataEntryElement.Attributes["TimeStamp"].Value;
                    existingEntry.Attributes["Version"].Value = newVersion.ToString();
                }
                else
                {
                    XmlElement newEntry = dataXml.CreateElement("DataEntry");
                    dataXml.DocumentElement.AppendChild(newEntry);

                    XmlAttribute att = dataXml.CreateAttribute("Id");
                    att.Value = dataEntryElement.Attributes["Id"].Value;
                    newEntry.Attributes.Append(att);
                    att = dataXml.CreateAttribute("TimeStamp");
                    att.Value = dataEntryElement.Attributes["TimeStamp"].Value;
                    newEntry.Attributes.Append(att);
                    att = dataXml.CreateAttribute("Version");
                    att.Value = newVersion.ToString();
                    newEntry.Attributes.Append(att);
                }
                fileName = GetFileName(scriptName, "DataEntries.xml");
                dataXml.Save(fileName);
            }
            #endregion
            return newVersion;
        }

        /// <summary>
        /// Reads Profiles\&lt;profile&gt;\&lt;eventId&gt; files into property bags keyed by event
        /// id, creating the profile folders first so the listing cannot fail on a first call.
        /// </summary>
        Dictionary<int, EventProperties> IDataManager.GetProfileEventProperties(string scriptName, string profileName)
        {
            Dictionary<int, EventProperties> result = new Dictionary<int, EventProperties>();
            string folderName = Path.GetFullPath(m_RootDirectory + "\\" + scriptName + "\\Profiles\\" + profileName);
            EnsureEventProfileDirectory(scriptName, profileName);

            lock (m_SyncObj)
            {
                string[] files = Directory.GetFiles(folderName);
                foreach (string fileName in files)
                {
                    int eventId = -1;
                    try
                    {
                        // Files whose names are not integers are ignored through the
                        // FormatException catch and the -1 sentinel.
                        eventId = int.Parse(Path.GetFileName(fileName));
                    }
                    catch (FormatException)
                    {
                    }
                    if (eventId != -1)
                    {
                        EventProperties props = new EventProperties(profileName, scriptName, eventId);
                        // load the event
                        using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                        {
                            using (TextReader tr = new StreamReader(fs))
                            {
                                string line = tr.ReadLine();
                                // Reading stops at the first empty line; lines that do not split
                                // into exactly two parts on '=' are skipped.
                                while (!String.IsNullOrEmpty(line))
                                {
                                    string[] parts = line.Split('=');
                                    if (parts.Length == 2)
                                    {
                                        // Keys and values are URL-decoded to undo the encoding in
                                        // SaveProfileEventProperties, which turns any '=' inside
                                        // them into %3d so each line has just one separator.
                                        string key = HttpUtility.UrlDecode(parts[0]);
                                        string val = HttpUtility.UrlDecode(parts[1]);
                                        props.Properties.Add(key, val);
                                    }
                                    line = tr.ReadLine();
                                }
                            }
                        }
                        result.Add(eventId, props);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Rewrites the whole property file for one event in the profile folder of the event's
        /// gatherer; each value is turned into invariant-culture text before encoding.
        /// </summary>
        void IDataManager.SaveProfileEventProperties(string profileName, EventProperties props)
        {
            string profileFolderName = Path.GetFullPath(m_RootDirectory + "\\" + props.Gatherer + "\\Profiles\\" + profileName);
            EnsureEventProfileDirectory(props.Gatherer, profileName);

            // The file name is the event id alone, which is what GetProfileEventProperties and the
            // purge routine look up.
            string propFile = Path.GetFullPath(profileFolderName + "\\" + props.EventId);
            
            lock (m_SyncObj)
            {
                using (FileStream fs = new FileStream(propFile, FileMode.Create, FileAccess.Write))
                {
                    using (TextWriter tw = new StreamWriter(fs))
                    {
                        foreach (string key in props.Properties.Keys)
                        {
                            tw.WriteLine(String.Format("{0}={1}", HttpUtility.UrlEncode(key),
                                HttpUtility.UrlEncode(Convert.ToString(props.Properties[key], CultureInfo.InvariantCulture))));
                        }
                        tw.Flush();
                        fs.Flush();
                    }
                }
            }
        }
        #endregion

        #region General Helpers
        /// <summary>
        /// True until the script's Cache folder exists; EnsureCachedDirectory creates it on the
        /// first cache write or index/Data.xml load.
        /// </summary>
        bool IDataManager.IsInialLoad(string scriptName)
        {
            string cachedDir = Path.GetFullPath(m_RootDirectory + "\\" + scriptName + "\\Cache");
            return !Directory.Exists(cachedDir);
        }
        /// <summary>
        /// Chooses a cutoff date and runs the delete pass of DoDataBaseFilesOperation with it.
        /// </summary>
        void IDataManager.PurgeOlderDatabaseEntries(string scriptName)
        {
            DateTime date;
            if (scriptName == "Personal" && CoreConfig.PersonalPredictionsFeedMode == CoreConfig.PersonalFeedMode.PurgeAndCreate)
            {
                Trace.WriteLine("Purging the Personal prediction database (PersonalPredictionsFeedMode is PurgeAndCreate)");
                DateTime now = DateTime.Now; 
                // In PurgeAndCreate mode for the Personal script the cutoff is one year ahead, so
                // anything dated earlier than a year from now is deleted.
                date = now.AddYears(1);
            }
            else
            {
                // Otherwise the cutoff is DELETE_EVENTS_OLDER_THAN_DAYS days back from now.
                date = DateTime.Now.AddDays(-1 * CoreConfig.DELETE_EVENTS_OLDER_THAN_DAYS);
            }

            ((IDataManager)this).DeleteEntriesOlderThan(scriptName, date);
        }
        #endregion

        #endregion

        #region Helpers
        /// <summary>
        /// Writes text through a StreamWriter (UTF-8 by default) into a raw DeflateStream;
        /// disposing the writer and then the deflate stream writes the final compressed block, so
        /// the file is complete only after the using blocks end.
        /// </summary>
        private void CompressAndSaveTextFile(string fileName, string fileContent)
        {
            EnsureDirectory(fileName);
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                using (DeflateStream gs = new DeflateStream(fs, CompressionMode.Compress))
                {
                    using (TextWriter tw = new StreamWriter(gs))
                    {
                        tw.Write(fileContent);
                        tw.Flush();
                    }
                }
            }
        }
        /// <summary>
        /// Reverses CompressAndSaveTextFile; an uncompressed or damaged file makes the read throw,
        /// and callers catch this and trace it.
        /// </summary>
        private string DecompressAndLoadTextFile(string fileName)
        {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (DeflateStream gs = new DeflateStream(fs, CompressionMode.Decompress))
                {
                    using (TextReader tr = new StreamReader(gs))
                    {
                        return tr.ReadToEnd();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the cached index document for a script, loading DataEntries.xml on first use or
        /// starting from an empty DataEntries root; a missing key is detected by catching
        /// KeyNotFoundException.
        /// </summary>
        private XmlDocument GetGathererDataXmlFile(string scriptName)
        {
            try
            {
                return m_DataXmlDocs[scriptName];
            }
            catch (KeyNotFoundException)
            {
                XmlDocument doc = new XmlDocument();
                EnsureCachedDirectory(scriptName);
                string path = GetFileName(scriptName, "DataEntries.xml");
                if (File.Exists(path))
                {
                    doc.Load(path);
                }
                else
                {
                    doc.LoadXml(EMPTY_DATA_XML);
                }
                m_DataXmlDocs.Add(scriptName, doc);
                return doc;
            }
        }

        /// <summary>
        /// Same lazy loading for Data.xml, with the empty Data root as default.
        /// </summary>
        private XmlDocument GetScriptXmlFile(string scriptName)
        {
            try
            {
                return m_ScriptXmlDocs[scriptName];
            }
            catch (KeyNotFoundException)
            {
                XmlDocument doc = new XmlDocument();
                EnsureCachedDirectory(scriptName);
                string path = GetFileName(scriptName, "Data.xml");
                if (File.Exists(path))
                {
                    doc.Load(path);
                }
                else
                {
                    doc.LoadXml(EMPTY_SCRIPT_XML);
                }
                m_ScriptXmlDocs.Add(scriptName, doc);
                return doc;
            }
        }

        /// <summary>
        /// Creates the file's parent folder (and any missing ancestors) and hides only that parent;
        /// an existing folder is left as is.
        /// </summary>
        private void EnsureDirectory(string fileName)
        {
            string dirName = Path.GetDirectoryName(fileName);
            if (!Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
                File.SetAttributes(dirName, FileAttributes.Hidden);
            }
        }

        /// <summary>
        /// Creates and hides the Profiles folder and then the named profile folder beneath it.
        /// </summary>
        private void EnsureEventProfileDirectory(string scriptName, string profileName)
        {
            string folderName = Path.GetFullPath(m_RootDirectory + "\\" + scriptName + "\\Profiles");
            if (!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
                File.SetAttributes(folderName, FileAttributes.Hidden);
            }
            folderName = Path.GetFullPath(m_RootDirectory + "\\" + scriptName + "\\Profiles\\" + profileName);
            if (!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
                File.SetAttributes(folderName, FileAttributes.Hidden);
            }
        }
        /// <summary>
        /// On first creation, both the Cache folder and the script folder above it are hidden.
        /// </summary>
        private void EnsureCachedDirectory(string scriptName)
        {
            string folderName = Path.GetFullPath(m_RootDirectory + "\\" + scriptName + "\\Cache");
            if (!Directory.Exists(folderName))
            {
                Directory.CreateDirectory(folderName);
                File.SetAttributes(folderName, FileAttributes.Hidden);
                File.SetAttributes(Path.GetFullPath(m_RootDirectory + "\\" + scriptName), FileAttributes.Hidden);
            }
        }
        /// <summary>
        /// Joins root, script name and a relative path; no check keeps the result inside the script
        /// folder.
        /// </summary>
        private string GetFileName(string scriptName, string fileName)
        {
            return Path.GetFullPath(m_RootDirectory + "\\" + scriptName + "\\" + fileName);
        }

        /// <summary>
        /// Resolves a data entry name inside the script's Data folder and throws ArgumentException
        /// for names that escape it, such as "..\x"; an empty name returns the Data folder itself
        /// with its trailing separator.
        /// </summary>
        private string GetDataFileName(string scriptName, string fileName)
        {
            string dataDir = Path.GetFullPath(m_RootDirectory + "\\" + scriptName + "\\Data\\");
            string fullName = Path.GetFullPath(dataDir + fileName);
            if (!fullName.StartsWith(dataDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Invalid data entry name: " + fileName, "fileName");
            }
            return fullName;
        }
        /// <summary>
        /// Cache objects are stored as &lt;objectName&gt;.cached under the script's Cache folder.
        /// </summary>
        private string GetCachedFileName(string scriptName, string objectName)
        {
            return Path.GetFullPath(m_RootDirectory + "\\" + scriptName + "\\Cache\\" + objectName + ".cached");
        }
        #endregion

        /// <summary>
        /// Runs the shared routine in report mode to total all bytes and the bytes that would be
        /// removed for the given cutoff.
        /// </summary>
        SpaceUsageReport IDataManager.GetUsageReport(string scriptName, DateTime olderThan)
        {
            SpaceUsageReport report = new SpaceUsageReport();
            DoDataBaseFilesOperation(report, scriptName, olderThan, false);
            return report;
        }

        /// <summary>
        /// Walks cache files, event files, data entry files, the index and profile property files,
        /// either deleting old items (report null, deleteEvents true) or adding their sizes to the
        /// report. An event is old when its date is before olderThan, and data files, profile files
        /// and index entries tied to old events follow it.
        /// </summary>
        private void DoDataBaseFilesOperation(SpaceUsageReport report, string scriptName, DateTime olderThan, bool deleteEvents)
        {
            List<int> deleteEventNos = new List<int>();
            List<int> allEventNos = new List<int>();
            List<string> dataEntryFiles = new List<string>();
            List<string> referencedFiles = new List<string>();

            #region Find all Data Entry files
            // the root Data folder
            string dataDir = GetDataFileName(scriptName, String.Empty);
            List<string> knownFiles = new List<string>();
            if (Directory.Exists(dataDir))
            {
                knownFiles.AddRange(Directory.GetFiles(dataDir));
            }
            #endregion

            #region Check the cached content
            string gathererDir = Path.GetFullPath(m_RootDirectory + "\\" + scriptName + "\\Cache\\");
            if (Directory.Exists(gathererDir))
            {
                string[] files = Directory.GetFiles(gathererDir);
                foreach (string file in files)
                {
                    referencedFiles.Add(file);
                    FileInfo info = new FileInfo(file);
                    // Cache files are aged by their write time, which the Cache methods set to the
                    // content's last-modified date.
                    if (deleteEvents && report == null)
                    {
                        if (info.LastWriteTime < olderThan)
                        {
                            Trace.WriteLine("DELETE: " + file);
                            File.Delete(file);
                        }
                    }
                    else
                    {
                        report.CachedContent += info.Length;
                        report.AllBytes += info.Length;
                        if (info.LastWriteTime.CompareTo(olderThan) < 0)
                            report.OldBytes += info.Length;
                    }
                }
            }
            #endregion

            #region Check the event data files
            string eventsDir = GetFileName(scriptName, "Events");
            if (Directory.Exists(eventsDir))
            {
                string[] files = Directory.GetFiles(eventsDir);

                foreach (string file in files)
                {
                    string content = File.ReadAllText(file);
                    int eventNo = int.Parse(Path.GetFileName(file));
                    string dataEntryId = null;
                    // The event manager gives the event's date and the data entry id it refers to,
                    // or null when there is none.
                    DateTime eventDate = EventManager.Intance.GetEventTime(scriptName, eventNo, content, out dataEntryId);
                    referencedFiles.Add(file);
                    FileInfo info = new FileInfo(file);
                   
                    // When no event date is available, the file's UTC creation time stands in.
                    if (eventDate == DateTime.MinValue)
                    {
                        eventDate = info.CreationTimeUtc;
                    }
                    if (!deleteEvents && report != null)
                        report.AllBytes += info.Length;

                    allEventNos.Add(eventNo);
                    bool isEventOld = false;
                    
                    if (eventDate.CompareTo(olderThan) < 0)
                    {
                        if (deleteEvents && report == null)
                        {
                            Trace.WriteLine("DELETE: " + file);
                            File.Delete(file);
                            // In delete mode the id is kept so its index entry is removed later.
                            dataEntryFiles.Add(dataEntryId);
                        }
                        else
                        {
                            report.OldBytes += info.Length;
                        }
                        deleteEventNos.Add(eventNo);
                        isEventOld = true;
                    }

                    // check for the data entry
                    if (dataEntryId != null)
                    {
                        // Checks the current data file (i = 0) and archived copies -1 to -15; a
                        // file already counted by an earlier event is skipped, so shared entries
                        // are not counted twice.
                        for (int i = 0; i < 16; i++)
                        {
                            string dataFile = GetDataFileName(scriptName, dataEntryId) + (i > 0 ? "-" + i.ToString() : "");
                            if (File.Exists(dataFile) && referencedFiles.IndexOf(dataFile) == -1)
                            {
                                referencedFiles.Add(dataFile);
                                info = new FileInfo(dataFile);
                                if (!deleteEvents && report != null)
                                    report.AllBytes += info.Length;

                                // Data files are deleted or counted as old only when the referring
                                // event is old.
                                if (isEventOld)
                                {
                                    if (deleteEvents && report == null)
                                    {
                                        Trace.WriteLine("DELETE: " + dataFile);
                                        File.Delete(dataFile);
                                    }
                                    else
                                    {
                                        report.OldBytes += info.Length;
                                    }
                                }

                                // remove the entry, we're good to go
                                if (knownFiles.IndexOf(dataFile) > -1)
                                    knownFiles.Remove(dataFile);
                            }
                            else if (i > 1)
                            {
                                // if the current iteration does not produce a file, skip the next ones that do exist 
                                break;
                            }
                        }
                    }
                }

                // Data files that no event references are deleted in delete mode, or counted as
                // old in report mode.
                foreach (string file in knownFiles)
                {
                    referencedFiles.Add(file);
                    if (deleteEvents && report == null)
                    {
                        Trace.WriteLine("DELETE: " + file);
                        File.Delete(file);
                    }
                    else
                    {
                        FileInfo info = new FileInfo(file);
                        report.AllBytes += info.Length;
                        report.OldBytes += info.Length;
                    }
                }
            }
            #endregion

            #region Check the event profiles
            string indexFileName = GetFileName(scriptName, "DataEntries.xml");
            if (File.Exists(indexFileName))
            {
                if (deleteEvents && report == null)
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(indexFileName);
                    // Collects index ids whose data file is gone and adds them to the ids of
                    // deleted events, skipping duplicates.
                    XmlNodeList otherDataNodes = doc.SelectNodes("/DataEntries/DataEntry/@Id");

                    foreach (XmlNode attr in otherDataNodes)
                    {
                        if (!String.IsNullOrEmpty(attr.Value))
                        {
                            string dataFile = GetDataFileName(scriptName, attr.Value);
                            if (File.Exists(dataFile) == false && dataEntryFiles.IndexOf(attr.Value) == -1)
                            {
                                dataEntryFiles.Add(attr.Value);
                            }
                        }
                    }

                    // Removes the index entries for these ids before saving the file.
                    foreach (string id in dataEntryFiles)
                    {
                        XmlNode node = doc.SelectSingleNode(String.Format("/DataEntries/DataEntry[@Id = '{0}']", id));
                        if (node != null)
                            doc.DocumentElement.RemoveChild(node);
                    }

                    doc.Save(indexFileName);
                    lock (m_SyncObj)
                    {
                        // The in-memory index is replaced so later status checks and saves use the
                        // pruned document rather than the old cached one.
                        m_DataXmlDocs[scriptName] = doc;
                    }
                }
                else
                {
                    FileInfo info = new FileInfo(indexFileName);
                    report.AllBytes += info.Length;
                    // The index's old share is estimated by the ratio of old events; e.g. a
                    // 1000-byte index with 3 of 12 events old adds 250 bytes, and no events adds
                    // 0.
                    report.OldBytes += ((allEventNos.Count == 0) ? 0 : info.Length * deleteEventNos.Count / allEventNos.Count);
                }
            }

            string profDir = Path.GetFullPath(m_RootDirectory + "\\" + scriptName + "\\Profiles");
            if (Directory.Exists(profDir))
            {
                string[] profiles = Directory.GetDirectories(profDir);
                foreach (string folderName in profiles)
                {
                    // Only profile files named after event ids seen in the Events folder are
                    // considered; they are deleted or counted as old when their event is old.
                    foreach (int eventId in allEventNos)
                    {
                        string fileName = Path.GetFullPath(folderName + "\\" + eventId.ToString());
                        if (File.Exists(fileName))
                        {
                            referencedFiles.Add(fileName);
                            if (deleteEvents && report == null)
                            {
                                if (deleteEventNos.Contains(eventId))
                                {
                                    Trace.WriteLine("DELETE: " + fileName);
                                    File.Delete(fileName);
                                }
                            }
                            else
                            {
                                FileInfo info = new FileInfo(fileName);
                                report.AllBytes += info.Length;
                                if (deleteEventNos.Contains(eventId))
                                    report.OldBytes += info.Length;
                            }
                        }
                    }
                }
            }
            #endregion

            Trace.WriteLine(String.Format("{0}: {1} database files checked for {2}.", scriptName, referencedFiles.Count, deleteEvents ? "deletion" : "reporting"));
        }

        /// <summary>
        /// Deletes cache, event, data, index and profile entries older than the cutoff by running
        /// the shared routine in delete mode.
        /// </summary>
        void IDataManager.DeleteEntriesOlderThan(string scriptName, DateTime olderThan)
        {
            DoDataBaseFilesOperation(null, scriptName, olderThan, true);
        }
    }
}
