/*
 * Declares the planner calls as Service makes them, so that either service version can stand
 * behind one set of methods. Most calls carry the account's email address, password and key
 * together. The calls that announce, update or report a station also take errorsAsIntCodes and
 * return an int. Replies that hold more than a count or a flag come back as strings, and types
 * such as SubmittedPossion and AllEventsInfo are built from their contents.
 */
namespace OccultWatcher.Planning
{
    /// <summary>
    /// The planner web service as Service uses it; V2Service and V3Service put it over the two
    /// service versions.
    /// </summary>
    internal interface IPlannerServiceProxy
    {
        int GetVersion();
        string CreateOrUpdateAccount(string displayName, string emailAddress, string oldPassword, string password, string key);
        int AnnounceSiteEx(string eventKey, string emailAddress, string siteName, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes);
        /// <summary>
        /// Its reply gives the account id that SubmittedPossion compares with each station's
        /// AccountId to pick out the account's own stations.
        /// </summary>
        string GetAccountInfo(string emailAddress, string password, string key);
        string GetAllEventsInfo(string emailAddress, string password, string key);
        int GetSubmittedSitesCount(string eventKey, string emailAddress, string password, string key);
        /// <summary>
        /// Each station element of this reply becomes one SubmittedPossion.
        /// </summary>
        string GetSubmittedSites(string eventKey, string emailAddress, string password, string key, string request);
        string GetStatisticsEx();
        string GetAvailableFeeds();
        string GetFeedConfig(int feedId);
        void Sync(long key, long key2);
        string RunMaintenanceTask(string emailAddress, string password, string key, int taskId);
        void UpdateAccountSettings(string emailAddress, string password, string key, int settingId, string value);
        /// <summary>
        /// Same as AnnounceSiteEx, plus the station's observing and timing methods.
        /// </summary>
        int AnnounceSiteEx2(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes);
        int ReportObservation(string eventKey, string emailAddress, int stationId, int status, double duration, string comments, string password, string key, bool errorsAsIntCodes);
        bool CancelSubmittedSite(string eventKey, string emailAddress, int siteId, string password, string key);
        /// <summary>
        /// Changes the station named by stationId instead of announcing a new one; UpdateSite2 adds
        /// extraInfo, as AnnounceSiteEx4 does over AnnounceSiteEx2.
        /// </summary>
        int UpdateSite(string eventKey, string emailAddress, int stationId, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes);
        int AnnounceSiteEx4(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, string extraInfo, bool errorsAsIntCodes);
        int UpdateSite2(string eventKey, string emailAddress, int stationId, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, string extraInfo, bool errorsAsIntCodes);
        bool DeleteAccount(string emailAddress, string password, string key);
        bool ChangeAccountEmail(string oldEmailAddress, string newEmailAddess, string password, string key);
        string GetAdminStuff(string emailAddress, string password, string key);
        string GetExtraInformation(string action, string query);
        void UpdateServerPrediction(string eventKey, string emailAddress, string password, string key, byte[] rawData, bool async);
        /// <summary>
        /// Takes no account credentials, only a task id and its arguments string.
        /// </summary>
        string PerformAnnonymousTask(int taskId, string arguments);
    }
}
