using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using AlriLin.Core.Profiles;

namespace AlriLin.Core.Data
{
    /// <summary>
    /// defines possible ways a data entry can be defined with respect to the cache
    /// </summary>
    public enum DataEntryStatus
    {
        /// <summary>
        /// data entry should be created
        /// </summary>
        Create = 0,
        /// <summary>
        /// data entry exists, but it should be updated
        /// </summary>
        Update,
        /// <summary>
        /// data entry exists, and it should be skipped (no updates present)
        /// </summary>
        Skip
    }

    /// <summary>
    /// storage of cached gatherer objects, data entries, events and profile event properties
    /// </summary>
    public interface IDataManager
    {
        /// <summary>
        /// gets the last modified date of a cached gatherer object
        /// </summary>
        DateTime GetCachedGathererObjectDateTime(string scriptName, string objectName);

        /// <summary>
        /// gets a cached binary gatherer object
        /// </summary>
        byte[] GetCachedGathererBinaryObject(string scriptName, string objectName);

        /// <summary>
        /// gets a cached text gatherer object
        /// </summary>
        string GetCachedGathererTextObject(string scriptName, string objectName);

        /// <summary>
        /// caches a binary gatherer object
        /// </summary>
        void CacheGathererBinaryObject(string scriptName, string objectName, byte[] content, DateTime contentLastModifiedDate);

        /// <summary>
        /// caches a text gatherer object
        /// </summary>
        void CacheGathererTextObject(string scriptName, string objectName, string content, DateTime contentLastModifiedDate);

        /// <summary>
        /// removes a data entry
        /// </summary>
        void PurgeDataEntry(string scriptName, string objectName);

        /// <summary>
        /// tells how a data entry relates to the cache
        /// </summary>
        DataEntryStatus GathererDataEntryStatus(string scriptName, string id, string timeStamp);

        /// <summary>
        /// saves a data entry
        /// </summary>
        int SaveDataEntry(string scriptName, XmlDocument dataEntry);

        /// <summary>
        /// gets a data entry
        /// </summary>
        XmlDocument GetDataEntry(string scriptName, string dataEntryId);

        /// <summary>
        /// gets all versions of a data entry
        /// </summary>
        List<XmlDocument> GetDataEntryVersions(string scriptName, string dataEntryId);

        /// <summary>
        /// loads a data entry
        /// </summary>
        XmlDocument LoadDataEntry(string scriptName, string entryId);

        /// <summary>
        /// creates an event
        /// </summary>
        void CreateEvent(string scriptName, int eventId, string eventData);

        /// <summary>
        /// gets the events within the given range of days
        /// </summary>
        Dictionary<int, string> GetEvents(string scriptName, int howManyDaysAhead, int noMoreThanHowManyDaysOld);

        /// <summary>
        /// gets the event properties of a profile
        /// </summary>
        Dictionary<int, EventProperties> GetProfileEventProperties(string scriptName, string profileName);

        /// <summary>
        /// saves the event properties of a profile
        /// </summary>
        void SaveProfileEventProperties(string profileName, EventProperties props);

        /// <summary>
        /// <see langword="true"/> if no data has been loaded yet for the script
        /// </summary>
        bool IsInialLoad(string scriptName);

        /// <summary>
        /// removes older database entries
        /// </summary>
        void PurgeOlderDatabaseEntries(string scriptName);

        /// <summary>
        /// gets a report on the used space
        /// </summary>
        SpaceUsageReport GetUsageReport(string scriptName, DateTime olderThan);

        /// <summary>
        /// deletes entries older than the given date
        /// </summary>
        void DeleteEntriesOlderThan(string scriptName, DateTime olderThan);
    }
}
