/*
 * Implements the planner service interface on top of a WSE web service client that the constructor
 * configures once. The constructor takes the endpoint, proxy, account name and stored password
 * from the shared configuration, then attaches a security policy and a client header built from
 * them. Later calls go through that one configured client, so they all carry the same identity,
 * culture, client id and language. Each interface member forwards its arguments unchanged. A few
 * members reach a server operation under a different name, and one chooses between a blocking and
 * a non-blocking call.
 */
using System;

using OccultWatcher.OccultPlanner3;
using OccultWatcher.Planning.WSE;
using System.Globalization;

using AlriLin.Core.Gatherer;
using Shared;

using Microsoft.Web.Services3.Security;
using Microsoft.Web.Services3.Design;
using System.Net;

namespace OccultWatcher.Planning
{
    class V3Service : IPlannerServiceProxy
    {
        /// <summary>
        /// The client is created and set up only in the constructor, so the settings and
        /// credentials read there stay fixed for the life of this instance. Changed configuration
        /// takes effect only in a new instance.
        /// </summary>
        private readonly ServiceWse m_Service;

        public V3Service()
        {
            m_Service = new ServiceWse();
            
            m_Service.Url = OccultWatcher.Config.OWConfig.Instance.PlannerWebServiceUrl;        
            m_Service.Proxy = AlriLin.Core.Gatherer.WebProxy.Proxy;

            string uName = OccultWatcher.Config.OWConfig.Instance.PlannerAccountName;
            string uPass = string.Empty;

            // An empty or null account name is sent as "anonymous", and the password then stays
            // empty. The stored password hash is read only when an account name is set.
            if (string.IsNullOrEmpty(uName))
            {
                uName = "anonymous";
            }
            else
            {
                CryptoHelper.DecryptSymetric(OccultWatcher.Config.OWConfig.Instance.PlannerPasswordHash, Service.OCCULT_PLANNER_PASS, out uPass);

                // If decryption leaves the output null, an empty string is used instead, so the
                // policy never receives a null password.
                if (uPass == null)
                {
                    uPass = string.Empty;
                }
            }

            string userForHash;
            // The name is lower-cased before encryption, so the resulting value does not depend on
            // the casing the user typed. For example, "Jane" and "JANE" give the same value.
            CryptoHelper.EncryptSymetric(uName.ToLower(), "<USERNAME_ENCRYPTION_KEY>", out userForHash);

            // The policy receives the encrypted user name, not the plain one, together with the
            // decrypted or empty password.
            OPSecurityPolicy policy = new OPSecurityPolicy(userForHash, uPass);
            Microsoft.Web.Services3.Design.Policy pol;
            OccultPlanner3.OPClientHeader header;

            pol = new Microsoft.Web.Services3.Design.Policy(new PolicyAssertion[] { policy });
            header = new OccultPlanner3.OPClientHeader();
            // The header's user key comes from the policy's own derived value, so the header and
            // the security policy describe the same user.
            header.UserKey = policy.HashedUpperUserName;
            // The culture name comes from the UI culture of the thread running the constructor,
            // for example "en-US". It is fixed at this point even if the UI culture changes later.
            header.Culture = CultureInfo.CurrentUICulture.Name;
            header.ClientId = OccultWatcher.Config.OWConfig.Instance.DeploymentId;
            header.OWLanguage = (byte)OccultWatcher.Config.OWConfig.Instance.OWLanguage;

            // The header is assigned to the client before any call, so every request made through
            // this instance carries it.
            m_Service.OPClientHeaderValue = header;

            // The policy holds the single security assertion built above, and the client applies
            // it to its requests.
            m_Service.SetPolicy(pol);
        }

        #region IPlannerServiceProxy Members

        public int GetVersion()
        {
            return m_Service.GetVersion();
        }

        public string CreateOrUpdateAccount(string displayName, string emailAddress, string oldPassword, string password, string key)
        {
            return m_Service.CreateOrUpdateAccount(displayName, emailAddress, oldPassword, password, key);
        }

        public int AnnounceSiteEx(string eventKey, string emailAddress, string siteName, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes)
        {
            return m_Service.AnnounceSiteEx(eventKey, emailAddress, siteName, lng, lat, distance, password, key, errorsAsIntCodes);
        }

        public string GetAccountInfo(string emailAddress, string password, string key)
        {
            string s =  m_Service.GetAccountInfo(emailAddress, password, key);
            return s;
        }

        public string GetAllEventsInfo(string emailAddress, string password, string key)
        {
            return m_Service.GetAllEventsInfo(emailAddress, password, key);
        }

        public int GetSubmittedSitesCount(string eventKey, string emailAddress, string password, string key)
        {
            return m_Service.GetSubmittedSitesCount(eventKey, emailAddress, password, key);
        }

        /// <summary>
        /// This forwards to the server's GetSubmittedSites2 operation, which is the only one of the
        /// two that receives the query string.
        /// </summary>
        public string GetSubmittedSites(string eventKey, string emailAddress, string password, string key, string query)
        {
            return m_Service.GetSubmittedSites2(eventKey, emailAddress, password, key, query);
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

        /// <summary>
        /// This forwards to SyncEx and ignores any result.
        /// </summary>
        public void Sync(long key, long key2)
        {
            m_Service.SyncEx(key, key2);
        }

        public string RunMaintenanceTask(string emailAddress, string password, string key, int taskId)
        {
            return m_Service.RunMaintenanceTask(emailAddress, password, key, taskId);
        }

        public void UpdateAccountSettings(string emailAddress, string password, string key, int settingId, string value)
        {
            m_Service.UpdateAccountSettings(emailAddress, password, key, settingId, value);
        }

        public int AnnounceSiteEx2(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes)
        {
            return m_Service.AnnounceSiteEx2(eventKey, emailAddress, siteName, obsMethod, timingMethod, lng, lat, distance, password, key, errorsAsIntCodes);
        }

        public int ReportObservation(string eventKey, string emailAddress, int stationId, int status, double duration, string comments, string password, string key, bool errorsAsIntCodes)
        {
            return m_Service.ReportObservation(eventKey, emailAddress, stationId, status, duration, comments, password, key, errorsAsIntCodes);
        }

        public bool CancelSubmittedSite(string eventKey, string emailAddress, int siteId, string password, string key)
        {
            return m_Service.CancelSubmittedSite(eventKey, emailAddress, siteId, password, key);
        }

        public int UpdateSite(string eventKey, string emailAddress, int stationId, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, bool errorsAsIntCodes)
        {
            return m_Service.UpdateSite(eventKey, emailAddress, stationId, siteName, obsMethod, timingMethod, lng, lat, distance, password, key, errorsAsIntCodes);
        }

        public int AnnounceSiteEx4(string eventKey, string emailAddress, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, string extraInfo, bool errorsAsIntCodes)
        {
            return m_Service.AnnounceSiteEx4(eventKey, emailAddress, siteName, obsMethod, timingMethod, lng, lat, distance, password, key, extraInfo, errorsAsIntCodes);
        }

        public int UpdateSite2(string eventKey, string emailAddress, int stationId, string siteName, string obsMethod, string timingMethod, float lng, float lat, float distance, string password, string key, string extraInfo, bool errorsAsIntCodes)
        {
            return m_Service.UpdateSite2(eventKey, emailAddress, stationId, siteName, obsMethod, timingMethod, lng, lat, distance, password, key, extraInfo, errorsAsIntCodes);
        }

        public bool DeleteAccount(string emailAddress, string password, string key)
        {
            return m_Service.DeleteAccount(emailAddress, password, key);
        }

        public bool ChangeAccountEmail(string oldEmailAddress, string newEmailAddess, string password, string key)
        {
            return m_Service.ChangeAccountEmail(oldEmailAddress, newEmailAddess, password, key);
        }

        /// <summary>
        /// This returns the output of the server's GetServiceTrace operation under the interface's
        /// name.
        /// </summary>
        public string GetAdminStuff(string emailAddress, string password, string key)
        {
            return m_Service.GetServiceTrace(emailAddress, password, key);
        }

        public string GetExtraInformation(string action, string query)
        {
            return m_Service.GetExtraInformation(action, query);
        }

        /// <summary>
        /// The async flag decides whether this method waits for the upload to finish. With async
        /// set, the call starts and returns at once, and this class attaches no completion handler.
        /// Otherwise it blocks until the server call returns.
        /// </summary>
        public void UpdateServerPrediction(string eventKey, string emailAddress, string password, string key, byte[] rawData, bool async)
        {
            if (async)
            {
                m_Service.UpdateServerPredictionAsync(eventKey, emailAddress, password, key, rawData);
            }
            else
            {
                m_Service.UpdateServerPrediction(eventKey, emailAddress, password, key, rawData);
            }
        }

        /// <summary>
        /// The task id and argument string pass through unchanged. This is one of the members that
        /// send no email address or password, so only the constructor's policy and header identify
        /// the caller.
        /// </summary>
        public string PerformAnnonymousTask(int taskId, string arguments)
        {
            return m_Service.PerformAnnonymousTask(taskId, arguments);
        }

        #endregion
    }
}
