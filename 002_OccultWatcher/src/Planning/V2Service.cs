/*
 * Implements IPlannerServiceProxy on top of an OccultWatcher.OccultPlanner.Service instance that
 * is created and configured once per object. Most members pass their call on to the matching
 * method of that service and return its result unchanged. Nothing here catches errors, so
 * exceptions thrown by the service calls reach the caller.
 */
using System.Net;

using AlriLin.Core.Gatherer;

using OccultWatcher.Config;

namespace OccultWatcher.Planning
{
	/// <summary>
	/// Create/retrieve info.
	/// </summary>
    internal class V2Service : IPlannerServiceProxy
	{
		#region private stuff
		/// <summary>
		/// Readonly: each V2Service keeps the single service object built in its constructor for
		/// its whole life.
		/// </summary>
		readonly private OccultWatcher.OccultPlanner.Service m_Service;
        #endregion


        /// <summary>
        /// The endpoint URL and web proxy are read from OWConfig.Instance and the gatherer's
        /// WebProxy only here, so a changed URL or proxy setting applies to V2Service objects
        /// created afterwards, not to existing ones.
        /// </summary>
        public V2Service()
		{
            m_Service = new OccultWatcher.OccultPlanner.Service();
            m_Service.Url = OWConfig.Instance.PlannerWebServiceUrl;
            m_Service.Proxy = AlriLin.Core.Gatherer.WebProxy.Proxy;
		}

		public int GetVersion()
		{
			// Each forwarded call goes to the service at the Url set in the constructor.
			return m_Service.GetVersion();
		}

		public string CreateOrUpdateAccount(string displayName, string emailAddress,
			string oldPassword, string password, string key)
		{
			// Names, both the old and new password and the key are handed to the service as given;
			// the returned string is not inspected here.
			return m_Service.CreateOrUpdateAccount(displayName, emailAddress,
				oldPassword, password, key);
		}

		public int AnnounceSiteEx(string eventKey, string emailAddress, string siteName, 
			float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes)
		{
            // Coordinates and distance are passed as floats exactly as received; this class does
            // no range checking on them.
            return m_Service.AnnounceSiteEx(eventKey, emailAddress,
                siteName, lng, lat, distance, password, key, errorsAsIntCodes);
		}

        public string GetAccountInfo(string emailAddress, string password, string key)
        {
            return m_Service.GetAccountInfo(emailAddress, password, key);
        }

        public string GetAllEventsInfo(string emailAddress, string password, string key)
        {
            return m_Service.GetAllEventsInfo(emailAddress, password, key);
        }

        public int GetSubmittedSitesCount(string eventKey, string emailAddress,
           string password, string key)
        {
            return m_Service.GetSubmittedSitesCount(eventKey, emailAddress, password, key);
        }

        public string GetSubmittedSites(string eventKey, string emailAddress,
            string password, string key, string request)
        {
            return m_Service.GetSubmittedSites(eventKey, emailAddress, password, key);
        }

        public string GetStatisticsEx()
        {
            return m_Service.GetStatisticsEx();
        }

        public string GetAvailableFeeds()
        {
            return m_Service.GetAvailableFeeds();
        }

        public string GetFeedConfig(int feedId)
        {
            return m_Service.GetFeedConfig(feedId);
        }

        public void Sync(long key, long key2)
        {
            m_Service.Sync(key);
        }

        public string RunMaintenanceTask(string emailAddress, string password, string key, int taskId)
        {
            return m_Service.RunMaintenanceTask(emailAddress, password, key, taskId);
        }

        public void UpdateAccountSettings(string emailAddress, string password, string key,
            int settingId, string value)
        {
            // This method returns nothing, so a caller learns of a failed update only through an
            // exception from the service.
            m_Service.UpdateAccountSettings(emailAddress, password, key, settingId, value);
        }

        public int AnnounceSiteEx2(string eventKey, string emailAddress, string siteName,
            string obsMethod, string timingMethod, float lng, float lat, float distance,
            string password, string key, bool errorsAsIntCodes)
        {
            // Differs from AnnounceSiteEx by also sending the observation and timing method
            // strings.
            return m_Service.AnnounceSiteEx2(eventKey, emailAddress, siteName, obsMethod,
                timingMethod, lng, lat, distance, password, key, errorsAsIntCodes);
        }

        public int ReportObservation(string eventKey, string emailAddress, int stationId, int status,
            double duration, string comments, string password, string key, bool errorsAsIntCodes)
        {
            return -1; 
        }

        public bool CancelSubmittedSite(string eventKey, string emailAddress, int siteId,
            string password, string key)
        {
            // The service's bool result is returned directly, with no interpretation here.
            return m_Service.CancelSubmittedSite(eventKey, emailAddress, siteId, password, key);
        }

        public int UpdateSite(string eventKey, string emailAddress, int stationId, string siteName,
           string obsMethod, string timingMethod, float lng, float lat, float distance, string password,
           string key, bool errorsAsIntCodes)
        {
            // Sends the same fields as AnnounceSiteEx2 plus stationId, again passing
            // errorsAsIntCodes through unchanged.
            return m_Service.UpdateSite(eventKey, emailAddress, stationId, siteName,
                obsMethod, timingMethod, lng, lat, distance, password,
                key, errorsAsIntCodes);
        }

        public int AnnounceSiteEx4(string eventKey, string emailAddress, string siteName,
            string obsMethod, string timingMethod, float lng, float lat,
            float distance, string password, string key, string extraInfo, bool errorsAsIntCodes)
        {
            return -1;
        }

        public int UpdateSite2(string eventKey, string emailAddress, int stationId,
            string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, 
            string password, string key, string extraInfo, bool errorsAsIntCodes)
        {
            return -1;
        }

        public bool DeleteAccount(string emailAddress, string password, string key)
        {
            return false;
        }

        public bool ChangeAccountEmail(string oldEmailAddress, string newEmailAddess,
            string password, string key)
        {
            return false;
        }

        public string GetAdminStuff(string emailAddress, string password, string key)
        {
            return null;
        }

        public string GetExtraInformation(string action, string query)
        {
            return null;
        }

        public void UpdateServerPrediction(string eventKey, string emailAddress, string password,
            string key, byte[] rawData, bool async)
        {
        }

        public string PerformAnnonymousTask(int taskId, string arguments)
        {
            return null;
        }
    }
}
