using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Web;
using System.Reflection;
using System.Xml.Serialization;
using System.Xml;
using System.Security.Cryptography;
using System.Globalization;
using System.Web.Services;
using System.Net.Sockets;
using System.Web.Services.Protocols;

using System.IO.Compression;

using Shared;
using Shared.Generics;
using OccultWatcher.Feeds;

using AlriLin.Core.Events;

namespace OccultWatcher.Planning {
	/// <summary>
	/// Provides a medium to the web service which stores predictions.
	/// </summary>
	internal class Service {
		/// <summary>
		/// Shared key that both sides use to wrap the per-call random password. Every credentialed
		/// call depends on it matching the service, so it cannot change on the client alone.
		/// </summary>
		internal static string OCCULT_PLANNER_PASS = "<planner-shared-key>";
		
		private readonly IPlannerServiceProxy m_ServiceProxy;

		public readonly bool IsConnectionAvailable = false;
		private static List<FeedEntry> s_AvailableFeeds;
		public readonly bool NewerClientRequired;

		#region Setting id's
		public const int SETTING_NOTIFY = 0;
		public const int SETTING_PUBLIC_EMAIL = 1;
		public const int SETTING_COUNTRY = 2;
		public const int SETTING_CITY = 3;
		public const int SETTING_AFFILIACTION = 4;
		public const int SETTING_OBSERVER_NAME = 5;
		public const int SETTING_EXTRA_PRIVACY = 6;
		public const int SETTING_REMINDER_EMAIL = 7;
		#endregion

		private Exception m_InitializationError = null;
	    private static object s_SyncRoot = new object();
		/// <summary>
		/// Builds the key the service uses to identify an event. Old format is
		/// "Asteroid-Star-yyyyMMdd". Dashes and spaces are removed inside each name first, so the
		/// key always splits into exactly three tokens. New format is
		/// "date-asteroidNumber-starDigits". For example, "(123) Foo", "UCAC2 12345678" on 5 March
		/// 2010 gives "(123)Foo-UCAC212345678-20100305" (Old) or "20100305-123-12345678" (New).
		/// </summary>
		public static string GetEventKey(EventEntry entry, EventKeyType type) {
			string eventKey = string.Concat(
				entry.AsteroidName.Replace("-", "").Replace(" ", ""),
				"-",
				entry.StarName.Replace("-", "").Replace(" ", ""),
				"-",
				entry.DateTimeTo.ToString("yyyyMMdd")
				);
			// Quotes and asterisks are dropped after the names are joined. These characters
			// therefore never reach the service inside a key.
			eventKey = eventKey.Replace("'", "").Replace("\"", "").Replace("*", "");
			
			if (EventKeyType.Old == type){
				return eventKey;
			}else{
				// Token order follows the Old layout built above: 0 = asteroid, 1 = star, 2 =
				// date.
				string[] tokens = eventKey.Split('-');
				string newKey = string.Format("{0}-{1}-{2}",
					tokens[2],								// Date
					GetAsteroidNumber(tokens[0]),			// Ast. name
					GetStarDigits(tokens[1])				// Star number
				);
				return newKey;
			}
		}

		/// <summary>
		/// Tells the service which prediction the client holds, as "feedId;scriptName;lastUpdated".
		/// The date uses the invariant culture, so the server can compare it regardless of the
		/// user's locale.
		/// </summary>
		private static string GetEventQuery(EventEntry entry) {
			int feedId = 1;
			return string.Format("{0};{1};{2}",
				feedId,
				entry.MostReliablePrediction.ScriptName,
				entry.MostReliablePrediction.LastUpdated.ToString(CultureInfo.InvariantCulture)
				);
		}

		/// <summary>
		/// Upload payload layout: one leading byte of value 1, one byte holding the script name
		/// length, the script name in ASCII, then the prediction XML as UTF-8 compressed with
		/// Deflate. The compressed part must stay last because it has no length prefix.
		/// </summary>
		private byte[] GetPredictionData(EventEntry entry) {
			byte mandantoryByte = 1;

			byte[] inputBytes = Encoding.UTF8.GetBytes(entry.MostReliablePrediction.DataEntry.OuterXml);
			List<byte> resultBytes = new List<byte>();
			resultBytes.Add(mandantoryByte);
			resultBytes.Add((byte)entry.ScriptName.Length); ;
			resultBytes.AddRange(Encoding.ASCII.GetBytes(entry.ScriptName));
			
			// This goes at the end
			byte[] compBytes = new byte[0];
			using(MemoryStream memStrm = new MemoryStream())
			{
				// leaveOpen is true so that memStrm can still be read after the DeflateStream is
				// disposed.
				using (DeflateStream compressStream = new DeflateStream(memStrm, CompressionMode.Compress, true))
				{
					BinaryWriter writer = new BinaryWriter(compressStream);
					writer.Write(inputBytes);
					writer.Flush();
					compressStream.Flush();
				}

				// Disposing the DeflateStream at the end of the inner using writes the final
				// compressed block. The array is taken only after that point, so the Deflate data
				// is complete.
				memStrm.Seek(0, SeekOrigin.Begin);
				compBytes = memStrm.ToArray();
				resultBytes.AddRange(compBytes);
			}

			return resultBytes.ToArray();
		}


	    /// <summary>
	    /// Task id passed to PerformAnnonymousTask to request a password reset.
	    /// </summary>
	    private int RESET_PASS_TASK_ID = 32586;

		/// <summary>
		/// First field of the extra submit info. The service reads the remaining fields according
		/// to this value, so the field order below must follow it.
		/// </summary>
		private static string EXTRA_INFO_VERSION = "2";
		/// <summary>
		/// Account details cached for the whole process and shared by all Service instances. A null
		/// value means the details have not been fetched, or were cleared after a settings change.
		/// </summary>
		internal static SafeDictionary<string, string> s_LastAccountInfo = null;

		/// <summary>
		/// Returns the text between the first "(" and the first ")", e.g. "(123)Foo" gives "123".
		/// If either bracket is missing it returns "0".
		/// </summary>
		private static string GetAsteroidNumber(string token1) {
			int iFirstPar = token1.IndexOf("(");
			int iLastPar = token1.IndexOf(")");

			if(iFirstPar == -1 || iLastPar == -1) {
				return "0";
			}
			return token1.Substring(iFirstPar + 1, iLastPar - iFirstPar - 1);
		}

		/// <summary>
		/// Keeps only the digits of the star name, after removing a leading "UCAC2" or "2UCAC"
		/// whose own digit would otherwise be included. For example, "UCAC212345678" gives
		/// "12345678".
		/// </summary>
		private static string GetStarDigits(string token2) {
			if(token2.StartsWith("UCAC2") || token2.StartsWith("2UCAC")) {
				token2 = token2.Substring(5);
			}
			
			StringBuilder builder = new StringBuilder();
			foreach(char c in token2.ToCharArray()) {
				if("0123456789".IndexOf(c) != -1) {
					builder.Append(c);
				}
			}

			// Names without any digits fall back to their Roman numeral letters. If neither kind
			// of character is present, the result is an empty string.
			if(builder.ToString() == string.Empty) {
				foreach(char c in token2.ToCharArray()) {
					if("IVXLM".IndexOf(c) != -1) {
						builder.Append(c);
					}
				}
			}

			return builder.ToString();
		}

		/// <summary>
		/// Builds "2;UT;feedShortName;elementsId;scriptName;lastUpdated;" with a trailing
		/// semicolon. The UT is interpolated on the path at the station's longitude and latitude.
		/// Numbers and dates use the invariant culture.
		/// </summary>
		internal static string GetExtraSubmitInfo(AlriLin.Core.Events.EventEntry evt, double lng, double lat) {
			StringBuilder returnValue = new StringBuilder();

			returnValue.Append(EXTRA_INFO_VERSION);
			returnValue.Append(";");

			OccultWatcher.Math.PathInterpolator pathInterpolator = new OccultWatcher.Math.PathInterpolator(evt);
			OccultWatcher.Math.PathInterpolator.PathEntry entry = pathInterpolator.GetInterpolatedValueByLongAndLat(lng, lat, evt.AsteroidName);
			returnValue.Append(entry.UT.ToString(CultureInfo.InvariantCulture));
			returnValue.Append(";");

			returnValue.Append(OccultWatcher.Feeds.FeedManager.Instance.GetFeedShortNameByScriptName(evt.ScriptName));
			returnValue.Append(";");

			// Events without Occelmnts send an empty field, which keeps the field positions
			// intact.
			returnValue.Append(evt.Occelmnts != null ? evt.Occelmnts.UniqueId : string.Empty);
			returnValue.Append(";");

			returnValue.Append(evt.ScriptName);
			returnValue.Append(";");

			returnValue.Append(evt.LastUpdated.ToString(CultureInfo.InvariantCulture));
			returnValue.Append(";");
			
			return returnValue.ToString();
		}

		private static int CURRENTLY_SUPPORTED_VERSION = 2;
		/// <summary>
		/// A planner account is required. Because &amp;&amp; binds tighter than ||, stations from
		/// the personal and LinOccult feeds can only be submitted by power users, while all other
		/// feeds are open to any logged-in account.
		/// </summary>
		internal static bool CanSubmitStations(FeedEntry feed) {
			if(string.IsNullOrEmpty(OccultWatcher.Config.OWConfig.Instance.PlannerAccountName)){
				return false;
			}
			return feed.ID != FeedManager.PERSONAL_FEED_ID
				&& feed.ID != FeedManager.LINOCCULT_FEED_ID || IsPowerUser();
		} 

		public string Statistics {
			get{
				return GetStatistics();
			}
		}

		/// <summary>
		/// Reads the cached account info, which may trigger a network fetch. A missing "Admin" key
		/// counts as not admin.
		/// </summary>
		public bool IsAdmin() {
			try{
				return "1".Equals(this.AccountInfo["Admin"]);
			}catch(KeyNotFoundException){
			}
			return false;
		}

		/// <summary>
		/// Admins are also treated as coordinators.
		/// </summary>
		public bool IsCoordinator(){
			try{
				return "1".Equals(this.AccountInfo["Admin"]) || "1".Equals(this.AccountInfo["Coordinator"]);
			}catch(KeyNotFoundException){
			}
			return false;
		}

		/// <summary>
		/// If nothing is cached yet and an account is configured, creating a Service and reading
		/// AccountInfo fills s_LastAccountInfo as a side effect. The flags are then read from that
		/// cache. Admin, coordinator and power-user flags all count.
		/// </summary>
		public static bool IsPowerUser(){
			if(s_LastAccountInfo == null && !string.IsNullOrEmpty(OccultWatcher.Config.OWConfig.Instance.PlannerAccountName)) {
				Service service = new Service();
				string isAdmin;
				service.AccountInfo.TryGetValue("Admin", out isAdmin);
			}
			if(s_LastAccountInfo != null) {
				string isAdmin, isCoordinator, isPower;
				s_LastAccountInfo.TryGetValue("Admin", out isAdmin);
				s_LastAccountInfo.TryGetValue("Coordinator", out isCoordinator);
				s_LastAccountInfo.TryGetValue("PowerUser", out isPower);
				return "1".Equals(isAdmin) || "1".Equals(isCoordinator) || "1".Equals(isPower);
			}
			return false;
		}
		/// <summary>
		/// Fetches the account details once, with the stored password, and caches them. A failed
		/// fetch caches an empty dictionary, because GetUserAccountInfo stores its result even on
		/// error. That empty cache stays until UpdateAccountSettings clears it.
		/// </summary>
		public SafeDictionary<string, string> AccountInfo {
			get {
				if (s_LastAccountInfo == null) {
					InternetUsageTracker.IndicateUsingInternet(3001, "Getting current user's account details");
					try {
						string clearTextPassword;
						CryptoHelper.DecryptSymetric(OccultWatcher.Config.OWConfig.Instance.PlannerPasswordHash,
							OCCULT_PLANNER_PASS, out clearTextPassword);
						s_LastAccountInfo = GetUserAccountInfo(OccultWatcher.Config.OWConfig.Instance.PlannerAccountName,
							clearTextPassword, false);
					} finally {
						InternetUsageTracker.IndicateStoppedUsingInternet(3001);
					}
				}
				return s_LastAccountInfo;
			}
		} 
	

		/// <summary>
		/// Picks the proxy by the configured service version, where 2 selects V2 and any other
		/// value selects V3. It then probes the service version. If the probe throws,
		/// IsConnectionAvailable stays false and the error is kept for CheckIsAlive to show.
		/// </summary>
		public Service() {
			if(OccultWatcher.Config.OWConfig.Instance.UseServiceVersion == 2) {
				m_ServiceProxy = new V2Service();
			}else{
				m_ServiceProxy = new V3Service();				
			}
			InternetUsageTracker.IndicateUsingInternet(4000, "Service..ctor()");
			try {
				int version = m_ServiceProxy.GetVersion();
				// A server version above 2 means this client is outdated. Every call that goes
				// through CheckIsAlive will then fail with the "newer version required" message.
				NewerClientRequired = version > CURRENTLY_SUPPORTED_VERSION;
				if(NewerClientRequired) {
					IsConnectionAvailable = false;
				}else {
					IsConnectionAvailable = true;
				}
			}
			catch(Exception ex) {
				m_InitializationError = ex;
				System.Diagnostics.Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
			}finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(4000);
			}
		}

		/// <summary>
		/// Cahnges user account from the OccultPlanner netwrok.
		/// </summary>
		/// <param name="oldEmailAddress">Old email adress.</param>
		/// <param name="newEmailAddess">New email address.</param>
		/// <param name="clearTextPassword">User account password used to verify whether action is allowed.</param>
		public bool ChangeAccountEmail(string oldEmailAddress, string newEmailAddess, string clearTextPassword, bool throwExceptions) {
			InternetUsageTracker.IndicateUsingInternet(3002, "Changing current user's account email address");
			try {
				CheckIsAlive();
				// Credential scheme used by every authenticated call. A new 16-character random
				// password encrypts the user's password, and the random password is itself
				// encrypted with the shared key. Both values are sent, so the plain password never
				// travels.
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);
				return m_ServiceProxy.ChangeAccountEmail(oldEmailAddress, newEmailAddess, encryptedPass, staticEncryptedPass);
			} catch (Exception) {
				if (throwExceptions) {
					throw;
				} else {
					return false;
				}
			} finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3002);
			}
		}

		/// <summary>
		/// Deletes user account from the OccultPlanner netwrok.
		/// </summary>
		/// <param name="emailAddress">Account ID.</param>
		/// <param name="clearTextPassword">User account password used to verify whether action is allowed.</param>
		/// <param name="throwExceptions">Set to true to throw exceptions or false to return default value when error occurs.</param>
		/// <returns>True if a user account was deleted. False otherwise.</returns>
		public bool DeleteAccount(string emailAddress, string clearTextPassword, bool throwExceptions) {
			InternetUsageTracker.IndicateUsingInternet(3003, "Deleting current account");
			try {
				CheckIsAlive();
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);
				return m_ServiceProxy.DeleteAccount(emailAddress, encryptedPass, staticEncryptedPass);

			} catch (Exception) {
				if (throwExceptions) {
					throw;
				} else {
					return false;
				}
			} finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3003);
			}
		}

		/// <summary>
		/// Creates or Updates user account from OccultPlanner network.
		/// </summary>
		/// <param name="emailAddress">User account email address.</param>
		/// <param name="displayName">Display name.</param>
		/// <param name="clearTextPassword">Current user account passowrd used to verify privileges.</param>
		/// <param name="newClearPassword">Account password for a newly created account or if updating an account
		/// new password.</param>
		/// <returns>True if the service returned an account id, false otherwise.</returns>
		public bool AddOrUpdateUserAccount(string emailAddress, string displayName,
			string clearTextPassword, string newClearPassword, bool throwExceptions) {
			
			InternetUsageTracker.IndicateUsingInternet(3004, "Creating or updating user account");
			try {
				CheckIsAlive();
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);
				string encryptedNewPass = null;
				if (newClearPassword != null) {
					CryptoHelper.EncryptSymetric(newClearPassword, randomPassword, out encryptedNewPass);
				}
				string returnValue = m_ServiceProxy.CreateOrUpdateAccount(displayName, emailAddress, encryptedPass, encryptedNewPass, staticEncryptedPass);

				// Any non-empty string from the service is taken as the new or updated account id.
				return !String.IsNullOrEmpty(returnValue);
			} catch (Exception) {
				if (throwExceptions) {
					throw;
				} else {
					return false;
				}
			} finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3004);
			}
		}

		/// <summary>
		/// Announces station to the OccultPlanner network on a specified event.
		/// </summary>
		/// <param name="emailAddress">User account email address.</param>
		/// <param name="clearTextPassword">User account password in clear text format.</param>
		/// <param name="siteName">Site name for the observing station.</param>
		/// <param name="obsMethod">Observation method used. Allowed values are VIDEO, CCD, PV, OV</param>
		/// <param name="timingMethod">Timing method user. Allowed values are WWV, WWVH, WWVB, GPS, GPSCDMA, GPSGLONASS</param>
		/// <param name="eventKey">Event key acquired within FeedEntry.</param>
		/// <param name="lng">Longitude.</param>
		/// <param name="lat">Latitude.</param>
		/// <param name="distance">Distance from the nominal path.</param>
		/// <returns>Returns positive site id, or if error occurres:
		/// - 0 The parameters are invalid 
		/// - -1 The listed email address and password do not match any records in the database
		/// - -2 The target star could not be found and the data is in an older format  
		/// - -3 This user account already has 20 datapoints for this event 
		/// - -4 This station already has 4 datapoints per event and cannot be submitted anonymously;
		/// </returns>
		public int AnnounceSite(string emailAddress, string clearTextPassword, string siteName, string obsMethod,
			string timingMethod, string eventKey, float lng, float lat, float distance, string extraInfo, EventEntry entry,
			bool throwExceptions) {
			InternetUsageTracker.IndicateUsingInternet(3005, "Announcing site");
			try {
				CheckIsAlive();
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);
				int returnValue = m_ServiceProxy.AnnounceSiteEx4(eventKey, emailAddress, siteName, obsMethod,
					timingMethod, lng, lat, distance, encryptedPass, staticEncryptedPass, extraInfo, false);

				// Values of -10000 or below carry a request from the service to upload our
				// prediction, on top of the real result. For example, -10042 decodes to site id
				// 42. -10000 decodes to 0.
				if(returnValue <= -10000) {
					// We propose updating of prediction (submit it to the service if newer)
					returnValue = -1* (returnValue + 10000);

					byte[] predictionBytes = GetPredictionData(entry);

					// The upload reuses the same encrypted credentials as the announce. Its last
					// argument is false here, but true in SubmittedPositions.
					m_ServiceProxy.UpdateServerPrediction(eventKey, emailAddress, encryptedPass, staticEncryptedPass, predictionBytes, false);
				}

				return returnValue;
			} catch (Exception) {
				if (throwExceptions) {
					throw;
				} else {
					// On suppressed errors this returns -1, which is the same value the service
					// uses for a credentials mismatch.
					return -1;
				}
			} finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3005);
			}
		}


		/// <summary>
		/// Update site settings.
		/// </summary>
		/// <param name="emailAddress">User account email address.</param>
		/// <param name="clearTextPassword">User account password in clear text format.</param>
		/// <param name="siteName">Site name for the observing station.</param>
		/// <param name="obsMethod">Observation method used. Allowed values are VIDEO, CCD, PV, OV</param>
		/// <param name="timingMethod">Timing method user. Allowed values are WWV, WWVH, WWVB, GPS, GPSCDMA, GPSGLONASS</param>
		/// <param name="eventKey">Event key acquired within FeedEntry.</param>
		/// <param name="lng">Longitude.</param>
		/// <param name="lat">Latitude.</param>
		/// <param name="distance">Distance from the nominal path.</param>
		/// <returns>Returns positive site id, or if error occurres:
		/// - 0 The parameters are invalid 
		/// - -1 The listed email address and password do not match any records in the database
		/// - -2 The target star could not be found and the data is in an older format  
		/// - -3 This user account already has 20 datapoints for this event 
		/// - -4 This station already has 4 datapoints per event and cannot be submitted anonymously;
		/// </returns>
		public int UpdateSite(string emailAddress, string clearTextPassword,
			int siteId, string siteName, string obsMethod,
			string timingMethod, string eventKey, float lng, float lat, float distance,
			string extraInfo, EventEntry entry,
			bool throwExceptions) {
			InternetUsageTracker.IndicateUsingInternet(3007, "Updating submitted site");
			try {
				CheckIsAlive();
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);
				int returnValue = m_ServiceProxy.UpdateSite2(eventKey, emailAddress, siteId, siteName, obsMethod,
					timingMethod, lng, lat, distance, encryptedPass, staticEncryptedPass, extraInfo, false);

				// Same decoding of the upload request as in AnnounceSite.
				if(returnValue <= -10000) {
					// We propose updating of prediction (submit it to the service if newer)
					returnValue = -1 * (returnValue + 10000);

					byte[] predictionBytes = GetPredictionData(entry);

					m_ServiceProxy.UpdateServerPrediction(eventKey, emailAddress, encryptedPass, staticEncryptedPass, predictionBytes, false);
				}
				return returnValue;
			} catch (Exception) {
				if (throwExceptions) {
					throw;
				} else {
					return -1;
				}
			} finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3007);
			}
		}

		/// <summary>
		/// Cancels submitted site.
		/// </summary>
		/// <param name="emailAddress">User account email address.</param>
		/// <param name="clearTextPassword">User account password in clear text format.</param>
		/// <param name="eventKey">The site's event key.</param>
		/// <param name="siteId">Site Id (as returned by the AnnounceSite).</param>
		/// <param name="throwExceptions">True if exceptions should be thrown inside this method or false
		/// to supress exceptions.</param>
		/// <returns>True if operation succeeded, false otherwise.</returns>
		public bool CancelSubmittedSite(string emailAddress, string clearTextPassword,
			string eventKey, int siteId,
			bool throwExceptions) {
			InternetUsageTracker.IndicateUsingInternet(3008, "Cancelling submitted site");
			try {
				CheckIsAlive();
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);
				bool returnValue = m_ServiceProxy.CancelSubmittedSite(eventKey, emailAddress, siteId, encryptedPass, staticEncryptedPass);
				return returnValue;
			} catch (Exception) {
				if (throwExceptions) {
					throw;
				} else {
					return false;
				}
			} finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3008);
			}
		}

		/// <summary>
		/// Gets OccultPlanner debug information for an administrator.
		/// </summary>
		/// <param name="emailAddress">Email/account id.</param>
		/// <param name="clearTextPassword">Password in clear text format.</param>
		/// <param name="throwExceptions">Set to false to hide exceptions. Set true to throw or any other value for default exception handler.</param>
		/// <returns>Administration data or null if operatoin failed (for example credentials are not correct).</returns>
		public SafeDictionary<string, string> GetServiceTrace(string emailAddress, string clearTextPassword, bool throwExceptions) {
			// With exceptions suppressed, a failure returns whatever entries were collected so
			// far, which may be none.
			SafeDictionary<string, string> returnValue = new SafeDictionary<string, string>();

			InternetUsageTracker.IndicateUsingInternet(3009, "Getting OccultPlanner service trace log");
			try {
				CheckIsAlive();
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);
				string response = m_ServiceProxy.GetAdminStuff(emailAddress, encryptedPass, staticEncryptedPass);
				XmlDocument doc = new XmlDocument();
				// A null resolver stops the parser from fetching external DTDs or entities named
				// in the response.
				doc.XmlResolver = null;

				doc.LoadXml(response);
				// Only <add> elements under ServiceTrace that carry both key and value are taken.
				foreach (XmlNode node in doc.SelectNodes("//ServiceTrace/add")) {
					if (node.Attributes["key"] != null && node.Attributes["value"] != null) {
						returnValue.Add(node.Attributes["key"].Value, node.Attributes["value"].Value);
					}
				}
			} catch (Exception) {
				if (throwExceptions) {
					throw;
				}
			} finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3009);
			}
			return returnValue;
		}

		/// <summary>
		/// Gets account information details.
		/// </summary>
		/// <param name="emailAddress">Email address that is used to login the account.</param>
		/// <param name="clearTextPassword">Clear text account password.</param>
		/// <param name="throwExceptions">Set to true to throw exceptions enclosed inside the method else set to false.</param>
		/// <returns>Returns key-value pair with account information.</returns>
		public SafeDictionary<string, string> GetUserAccountInfo(string emailAddress, string clearTextPassword, bool throwExceptions) {
			SafeDictionary<string, string> returnValue = new SafeDictionary<string, string>();
			InternetUsageTracker.IndicateUsingInternet(3010,"Getting user account information");
			try {
				CheckIsAlive();
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);

				String result = null;
				result = m_ServiceProxy.GetAccountInfo(emailAddress, encryptedPass, staticEncryptedPass);

				// parse values
				foreach (string item in result.Split('&')) {
					string[] values = item.Split('=');
					if (values.Length == 2) {
						returnValue.Add(HttpUtility.UrlDecode(values[0]), HttpUtility.UrlDecode(values[1]));
					}
				}
			} catch (Exception) {
				if (throwExceptions) {
					throw;
				}
			} finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3010);
			}
			// Stored even when the call failed, so a failure replaces the cache with an empty
			// dictionary.
			s_LastAccountInfo = returnValue;
			return returnValue;
		}

		/// <summary>
		/// Gets all events submitted counts.
		/// </summary>
		/// <param name="throwExceptions">Set to false if exceptions should not be thrown within this method.
		/// Set to true to throw exceptions. Any other value causes default behavior.</param>
		/// <returns>Collection of events that ca not be empty if operatoin succeeds.
		/// The key is the event key.</returns>
		public SafeDictionary<string, AllEventsInfo> GetAllEventsInfo(bool throwExceptions) {
			// Returns an empty collection, without any network call, when no planner account is
			// configured.
			SafeDictionary<string, AllEventsInfo> returnValue = new SafeDictionary<string, AllEventsInfo>();
			String emailAddress = OccultWatcher.Config.OWConfig.Instance.PlannerAccountName;
			if (string.IsNullOrEmpty(emailAddress)) {
				return returnValue;
			}
			string clearTextPassword;
			CryptoHelper.DecryptSymetric(OccultWatcher.Config.OWConfig.Instance.PlannerPasswordHash,
				OCCULT_PLANNER_PASS, out clearTextPassword);

			InternetUsageTracker.IndicateUsingInternet(3011, "Getting all events information");
			try {
				CheckIsAlive();
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);

				String serviceResponse = null;
				serviceResponse = m_ServiceProxy.GetAllEventsInfo(emailAddress, encryptedPass, staticEncryptedPass);

				// The response is a flat list of "eventKey;eventId;siteCount" triples. An
				// incomplete trailing triple is ignored. For example, "k1;5;2;k2;6;0" yields two
				// entries.
				string[] tokens = serviceResponse.Split(';');

				for (int i = 0; i < tokens.Length / 3; i++) {
					string eventKey = tokens[3 * i];
					int eventID = Int32.Parse(tokens[3 * i + 1]);
					int siteIDCount = Int32.Parse(tokens[3 * i + 2]);
					returnValue.Add(eventKey, new AllEventsInfo(eventKey, eventID, siteIDCount));
				}

			} catch (Exception) {
				if (throwExceptions) {
					throw;
				}
			} finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3011);
			}

			return returnValue;
		}

		/// <summary>
		/// Gets the number of submitted sites.
		/// </summary>
		/// <param name="eventKey">Event key. The key is acquired from FeedEntry class.</param>
		/// <param name="throwExceptions">Set to true if exceptions should be thrown.</param>
		/// <returns>Site submitted positions count.</returns>
		public int SubmittedPositionsCount(string eventKey, bool throwExceptions) {
			InternetUsageTracker.IndicateUsingInternet(3012, "Getting submitted positions count");
			try {
				CheckIsAlive();
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);

				string clearTextPassword;
				CryptoHelper.DecryptSymetric(OccultWatcher.Config.OWConfig.Instance.PlannerPasswordHash,
					OCCULT_PLANNER_PASS, out clearTextPassword);

				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);

				// Uses the stored account, not a passed one. Suppressed errors return 0.
				return m_ServiceProxy.GetSubmittedSitesCount(eventKey,
					OccultWatcher.Config.OWConfig.Instance.PlannerAccountName, encryptedPass, staticEncryptedPass);
			} catch (Exception) {
				if (throwExceptions) {
					throw;
				} else {
					return 0;
				}
			} finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3012);
			}
		}

		/// <summary>
		/// Reports the outcome of an observation for a submitted station.
		/// </summary>
		/// <param name="eventKey">Event return by GetEventKey().</param>
		/// <param name="stationId">Station identifier.</param>
		/// <param name="status">Observation status. 1=Positive, 2=Negative.</param>
		/// <param name="comments">Description of the event.</param>
		/// <param name="duration">Percentage of duration observed. For example 90% will be 90.</param>
		/// <param name="throwExceptions">Set to true to throw exceptions, false to handle them, or any other value for default behavior.</param>
		/// <returns>Always returns -1.</returns>
		public int ReportObservation(string eventKey, int stationId, int status, double duration, string comments, bool throwExceptions) {
			InternetUsageTracker.IndicateUsingInternet(3013,"Reporting observation");
			try {
				CheckIsAlive();
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				string clearTextPassword;
				CryptoHelper.DecryptSymetric(OccultWatcher.Config.OWConfig.Instance.PlannerPasswordHash,
					OCCULT_PLANNER_PASS, out clearTextPassword);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);
				m_ServiceProxy.ReportObservation(eventKey, OccultWatcher.Config.OWConfig.Instance.PlannerAccountName, stationId, status,
					duration, comments, encryptedPass, staticEncryptedPass, false);
				
			} catch (Exception) {
				if (throwExceptions) {
					throw;
				}
			} finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3013);
			}
			// The service result is not used, so the caller always gets -1.
			return -1;
		}
	
		/// <summary>
		/// Default list of submitted sites
		/// </summary>
		/// <param name="throwExceptions">Should exceptions be thrown on error.</param>
		/// <returns></returns>
		public SubmittedPossion[] SubmittedPositionsNoPredictionUpdatesCheck(string eventKey, bool throwExceptions) {
			List<SubmittedPossion> returnValue = new List<SubmittedPossion>();
			InternetUsageTracker.IndicateUsingInternet(3014, "Getting submitted sites for event");
			try {
				CheckIsAlive();
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				string clearTextPassword;
				CryptoHelper.DecryptSymetric(OccultWatcher.Config.OWConfig.Instance.PlannerPasswordHash,
					OCCULT_PLANNER_PASS, out clearTextPassword);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);

				// A null query means the service is not asked to compare predictions, so no upload
				// can be requested here.
				string response = m_ServiceProxy.GetSubmittedSites(eventKey, OccultWatcher.Config.OWConfig.Instance.PlannerAccountName,
					encryptedPass, staticEncryptedPass, null);

				if(response != null) {
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.LoadXml(response);
					foreach(XmlElement element in doc.DocumentElement.ChildNodes) {
						// Each child of the root element becomes one station. The current account
						// info is passed in, which may trigger a fetch the first time.
						SubmittedPossion entry = new SubmittedPossion(element, this.AccountInfo);
						returnValue.Add(entry);
					}
				}
			} catch (Exception) {
				if (throwExceptions) {
					throw;
				}
			} finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3014);
			}
			return returnValue.ToArray();
		}

		/// <summary>
		/// Special variant of the SubmitSites method that check the OccultPlanner service for updates
		/// on the event prediction. If server prediction is of newer date or version then the local one,
		/// the version maintained on the server will be RETURNED.
		/// </summary>
		/// <param name="entry">Event for whose sites will be retrieved.</param>
		/// <param name="throwExceptions">Should exceptions be thrown on error.</param>
		/// <returns></returns>
		public SubmittedPossion[] SubmittedPositions(EventEntry entry, bool throwExceptions) {
			
			List<SubmittedPossion> returnValue = new List<SubmittedPossion>();
			InternetUsageTracker.IndicateUsingInternet(3014, "Getting submitted sites for event");
			try {
				CheckIsAlive();
				// Uses the Old key format, matching the key used when stations are announced.
				string eventKey = GetEventKey(entry, EventKeyType.Old);
				string eventQuery = GetEventQuery(entry);

				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				string clearTextPassword;
				CryptoHelper.DecryptSymetric(OccultWatcher.Config.OWConfig.Instance.PlannerPasswordHash,
					OCCULT_PLANNER_PASS, out clearTextPassword);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);

				string response = m_ServiceProxy.GetSubmittedSites(eventKey, OccultWatcher.Config.OWConfig.Instance.PlannerAccountName,
					encryptedPass, staticEncryptedPass, eventQuery);

				if(response != null) {
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					doc.LoadXml(response);
					foreach(XmlElement element in doc.DocumentElement.ChildNodes) {
						SubmittedPossion entryEx = new SubmittedPossion(element, this.AccountInfo);
						returnValue.Add(entryEx);
					}

					// The service sets mustUpload="true" when it wants our prediction, based on
					// the query sent above. The upload happens after the stations are parsed, so a
					// failed upload still throws or is suppressed with returnValue already filled.
					if( doc.DocumentElement.Attributes["mustUpload"] != null 
						&& "true".Equals(doc.DocumentElement.Attributes["mustUpload"].Value)) {
						byte[] predictionBytes = GetPredictionData(entry);

						m_ServiceProxy.UpdateServerPrediction(eventKey, OccultWatcher.Config.OWConfig.Instance.PlannerAccountName,
							encryptedPass, staticEncryptedPass, predictionBytes, true);
					}
				}
			} catch (Exception) {
				if (throwExceptions) {
					throw;
				}
			}finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3014);
			}
			return returnValue.ToArray();
		}

		private string GetStatistics() {
			InternetUsageTracker.IndicateUsingInternet(3015, "Getting server statistics");
			try {
				// The response is at least three comma-separated values, which fill the translated
				// statistics template. Any failure, including fewer tokens, gives an empty string.
				String result = m_ServiceProxy.GetStatisticsEx();
				string[] tokens = result.Split(',');
				return String.Format(OccultWatcher.Config.Translations.LanguageManagerFactory.LanguageManager.GetString("OccultationPlanner.txtStatistics"),
					tokens[0], tokens[1], tokens[2]);
			} catch (Exception) {
				return "";
			}finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3015);
			}
		}

		/// <summary>
		/// Throws a SoapException whose detail element holds the translated message. This lets
		/// callers show the same UI as for server-side SOAP faults.
		/// </summary>
		private void CheckIsAlive() {
			if (this.IsConnectionAvailable == false || NewerClientRequired) {
				XmlDocument doc = new XmlDocument();
				XmlElement element = doc.CreateElement("detail");
				if(this.NewerClientRequired) {
					element.InnerText = OccultWatcher.Config.Translations.LanguageManagerFactory.LanguageManager.GetString("OccultationPlanner.errNewerVersionRequired");
				}else {
					element.InnerText = OccultWatcher.Config.Translations.LanguageManagerFactory.LanguageManager.GetString("OptionsForm.errPlannerServiceDown");
					string errMessage = this.GetInitializationErrorMessage();
					if(!string.IsNullOrEmpty(errMessage)) {
						element.InnerText += "\r\n\r\n" + errMessage;
					}
				}
				throw new SoapException("No connection.", new XmlQualifiedName("CheckConnection"), "CheckConnection", element);
			}
		}

		private string GetInitializationErrorMessage() {
			if(m_InitializationError != null) {
				StringBuilder message = new StringBuilder();

				// The URL is only named when it differs from the default, to help users who
				// changed it.
				if(!OccultWatcher.Config.OWConfig.Instance.IsDefaultPlannerWebServiceUrl) {
					message.Append(String.Format("The error connecting to '{0}' is: \r\n",
						OccultWatcher.Config.OWConfig.Instance.PlannerWebServiceUrl));
				}
				message.Append(m_InitializationError.Message);
				return message.ToString();
			}
			return string.Empty;
		}

		/// <summary>
		/// Feeds are fetched once per process and shared. The double null check under s_SyncRoot
		/// ensures only one thread performs the fetch. If the fetch throws, the field stays null
		/// and the next call retries. If the fetch succeeds but returns nothing, an empty list is
		/// cached.
		/// </summary>
		public List<FeedEntry> GetAvailableFeeds(bool throwExceptions) {
			if(s_AvailableFeeds == null){
				InternetUsageTracker.IndicateUsingInternet(3016, "Getting available online Feed updates");
				try {
					lock(s_SyncRoot) {
						if(s_AvailableFeeds == null) {
							CheckIsAlive();
							string xmlInfoFeeds = m_ServiceProxy.GetAvailableFeeds();
							List<FeedEntry> feeds = new List<FeedEntry>();
							if(xmlInfoFeeds != null) {
								XmlDocument xmlInfoFeedsDoc = new XmlDocument();
								xmlInfoFeedsDoc.XmlResolver = null;
								xmlInfoFeedsDoc.LoadXml(xmlInfoFeeds);
								foreach(XmlNode feedNode in xmlInfoFeedsDoc.SelectNodes("/Feeds/Feed")) {
									// Every feed from the service is tagged with the source
									// "Online".
									feeds.Add(new FeedEntry(feedNode, "Online"));
								}
							}
							s_AvailableFeeds = feeds;
						}
					}
				} catch (Exception) {
					if (throwExceptions) {
						throw;
					}
				}finally {
					InternetUsageTracker.IndicateStoppedUsingInternet(3016);
				}
			}
			return s_AvailableFeeds;
		}

		/// <summary>
		/// This call does not go through CheckIsAlive, so it is attempted even when the
		/// constructor's probe failed. Suppressed errors return an empty string.
		/// </summary>
		public string GetFeedConfig(int feedId, bool throwExceptions) {
			InternetUsageTracker.IndicateUsingInternet(3017, "Getting online Feed update");
			try {
				if(m_ServiceProxy != null) {
					return m_ServiceProxy.GetFeedConfig(feedId);
				}
			} catch (Exception) {
				if (throwExceptions) {
					throw;
				}
			}finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3017);
			}
			return string.Empty;
		}

		/// <summary>
		/// Sends usage data as two packed numbers. Exceptions are not caught here.
		/// </summary>
		public void ReportSynch() {
			long deploymentInfo = OccultWatcher.Config.OWConfig.Instance.DeploymentId;
			
			// Byte sum to make it broke the security by changing the value on its own
			// if not when used.
			byte sum = 0;
			// Digits of deploymentId above bit 24 are summed into a byte, which wraps at 256. The
			// sum is added at bits 16-23 as a check value. For example, if deploymentId >> 24 is
			// 1234, the sum is 10 and 10 << 16 = 655360 is added.
			long copyVal = deploymentInfo >> (8 * 3);
			while(copyVal != 0){
				long digit = copyVal % 10;
				copyVal /= 10;
				sum += (byte)digit;
			}
			long sumVal = sum << (8 * 2);
			deploymentInfo += sumVal;


			// The enabled feed mask is added to the same number, so its bits sit below or
			// alongside the check value.
			deploymentInfo += OccultWatcher.Config.OWConfig.Instance.EnabledFeedMask();

			// Append language
			uint language = (uint)(OccultWatcher.Config.OWConfig.Instance.OWLanguage & 0xff) ;

			// A: Assemble the minor revision byte.
			uint lastBit = (uint)(Assembly.GetExecutingAssembly().GetName().Version.MinorRevision & 0xff) ;

			// B: Assemble mid byte. This is the byte for OW and system 
			uint midBit = 0;
			long systemInfo = 0;
			// Flag bits, of which only the low 4 are sent: 0x01 = no stored password, 0x02 =
			// Google Earth installed, 0x04 = proxy in use, 0x08 = rise/set lines drawn.
			if (string.IsNullOrEmpty(OccultWatcher.Config.OWConfig.Instance.PlannerPasswordHash)) {
				// Position 0 means that user does not logged in
				midBit |= 0x01;	
			}
			if(OccultWatcher.Config.OWConfig.Instance.GoogleEarthInstalled) {
				// Position 1 means that Google Earth is instaled
				midBit |= 0x02;	
			}
			if(OccultWatcher.Config.OWConfig.Instance.UseProxy) {
				// Position 2 that proxy is in use
				midBit |= 0x04;	
			}
			if (OccultWatcher.Config.OWConfig.Instance.DrawStarRaiseSetLines) {
				// Position 3 means that this user is interested in graph data
				midBit |= 0x08;
			}

			// 0: Assemble siginficant bit. This is the OS version.
			long significantBit = (Environment.OSVersion.Version.Major & 0x0fL) << 8
				| (Environment.OSVersion.Version.Minor & 0x0fL);
		
			// Final systemInfo layout after the three shifts: bits 40-47 minor revision, 24-31
			// language, 16-19 flags, 0-7 the low byte of the OS value.
			systemInfo = lastBit << 16 | language & 0xffu;
			systemInfo = systemInfo << 8 | midBit & 0xfu;
			systemInfo = systemInfo << 16 | significantBit & 0xffL;

			m_ServiceProxy.Sync(deploymentInfo, systemInfo);
		}

		/// <summary>
		/// Errors are not thrown. They come back as the result text with the prefix "OW: ", so
		/// callers must tell them apart from a server reply by that prefix.
		/// </summary>
		public string RunMaintenanceTask(int taskId) {
			InternetUsageTracker.IndicateUsingInternet(3018, "Running a server maintenance task");
			try {
				CheckIsAlive();
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				
				string clearTextPassword;
				CryptoHelper.DecryptSymetric(OccultWatcher.Config.OWConfig.Instance.PlannerPasswordHash,
					OCCULT_PLANNER_PASS, out clearTextPassword);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);

				return m_ServiceProxy.RunMaintenanceTask(
					OccultWatcher.Config.OWConfig.Instance.PlannerAccountName, encryptedPass, staticEncryptedPass, taskId);
			} catch (Exception ex) {
				return "OW: " + ex.Message;
			}finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3018);
			}
		}

		public enum EventKeyType : int {
			Old,
			New
		}

		/// <summary>
		/// On success the cached account info is cleared, so the next AccountInfo read fetches the
		/// new values. Failures are only traced, and the cache is kept.
		/// </summary>
		public void UpdateAccountSettings(int settingId, string value) {
			InternetUsageTracker.IndicateUsingInternet(3019, "Updating user account settings");
			try{
				CheckIsAlive();
				string randomPassword = CryptoHelper.GetRandomPassword(16);
				string staticEncryptedPass;
				CryptoHelper.EncryptSymetric(randomPassword, OCCULT_PLANNER_PASS, out staticEncryptedPass);
				string clearTextPassword;
				CryptoHelper.DecryptSymetric(OccultWatcher.Config.OWConfig.Instance.PlannerPasswordHash,
					OCCULT_PLANNER_PASS, out clearTextPassword);
				string encryptedPass;
				CryptoHelper.EncryptSymetric(clearTextPassword, randomPassword, out encryptedPass);
				m_ServiceProxy.UpdateAccountSettings(OccultWatcher.Config.OWConfig.Instance.PlannerAccountName, encryptedPass, staticEncryptedPass,
					settingId, value);
				s_LastAccountInfo = null;
			}catch (Exception ex ) {
				System.Diagnostics.Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
			}finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3019);
			}
		}

		/// <summary>
		/// Convenience wrapper using the stored account, the Old event key and the station's
		/// coordinates. It passes throwExceptions = true, so any failure reaches the caller, and
		/// the site id is discarded.
		/// </summary>
		public static void AnnounceSite(OccultWatcher.Config.SiteEntry site, EventEntry evt, string stationName,
			string obsMethod, string timingMethod, double distance) {

			InternetUsageTracker.IndicateUsingInternet(InternetUsageTracker.AnnouncingSiteComponentId, "Announcing station");
			try {
				Service service = new Service();
				string clearPassword;
				CryptoHelper.DecryptSymetric(OccultWatcher.Config.OWConfig.Instance.PlannerPasswordHash, 
					OCCULT_PLANNER_PASS, out clearPassword);

				service.AnnounceSite(OccultWatcher.Config.OWConfig.Instance.PlannerAccountName, clearPassword,
					stationName, obsMethod,
					timingMethod, GetEventKey(evt, Service.EventKeyType.Old), (float)site.Longitude, (float)site.Latitude,
					(float)distance, GetExtraSubmitInfo(evt, site.Longitude, site.Latitude), evt, true);
			} finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(InternetUsageTracker.AnnouncingSiteComponentId);
			}
		}

		/// <summary>
		/// The exception from CheckIsAlive, or from parsing a non-numeric reply, reaches the
		/// caller.
		/// </summary>
		public int GetOccObsCountForAsteroid(long asteroidNo, string asteroidNameOnly) {
			InternetUsageTracker.IndicateUsingInternet(3020, "GetOccObsCountForAsteroid");
			try {
				CheckIsAlive();
				return int.Parse(m_ServiceProxy.GetExtraInformation("rep-obs-cnt", string.Format("{0}\t{1}", asteroidNo, asteroidNameOnly)));
			}finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3020);
			}
		}
		public List<OccultWatcher.Occult.EventRecord> GetOccObsForAsteroid(long asteroidNo, string asteroidNameOnly,
			int observationsCount, out DateTime lastObsDate) {
			lastObsDate = DateTime.MinValue;
			List<OccultWatcher.Occult.EventRecord> returnValue = new List<OccultWatcher.Occult.EventRecord>();
			InternetUsageTracker.IndicateUsingInternet(3021, "GetOccObsForAsteroid");
			try {
				CheckIsAlive();
				// The reply is "yyyy-MM-dd:" followed by Base64 of Deflate-compressed XML. The XML
				// has an <Observations> root containing EventRecord elements.
				string data = m_ServiceProxy.GetExtraInformation("rep-obs-data", string.Format("{0}\t{1}\tlatest-date-and-rep-obs", asteroidNo, asteroidNameOnly));
				if(!string.IsNullOrEmpty(data)) {

					string strLastObsDate = data.Substring(0, data.IndexOf(':'));
					data = data.Substring(data.IndexOf(':') + 1);

					try {
						// An unparseable date is traced and reported as DateTime.MinValue. The
						// records are still read.
						lastObsDate = DateTime.ParseExact(strLastObsDate, "yyyy-MM-dd",
							System.Globalization.CultureInfo.InvariantCulture);
					}catch(Exception ex) {
						System.Diagnostics.Trace.WriteLine(ex);
						lastObsDate = DateTime.MinValue;
					}

					using(MemoryStream ms = new MemoryStream(Convert.FromBase64String(data))) {
						using(System.IO.Compression.DeflateStream inf = new System.IO.Compression.DeflateStream(ms, System.IO.Compression.CompressionMode.Decompress)) {
							using (TextReader reader = new StreamReader(inf)) {
								data = reader.ReadToEnd();
							}
						}
					}

					using(MemoryStream ms = new MemoryStream(ASCIIEncoding.UTF8.GetBytes(data))) {
						System.Xml.Serialization.XmlSerializer ser = 
							new System.Xml.Serialization.XmlSerializer(typeof(OccultWatcher.Occult.EventRecord));
						System.Xml.XmlTextReader xr = new XmlTextReader(ms);
						xr.XmlResolver = null;
						xr.ReadStartElement("Observations");
						// Exactly observationsCount records are read, so the count must come from
						// GetOccObsCountForAsteroid. If the XML holds fewer records,
						// deserialization throws to the caller.
						for(int i = 0; i < observationsCount; i++) {
							
							OccultWatcher.Occult.EventRecord record = 
								(OccultWatcher.Occult.EventRecord)ser.Deserialize(xr);
							returnValue.Add(record);
						}
					}
				}
			}finally {
				InternetUsageTracker.IndicateStoppedUsingInternet(3021);
			}
			return returnValue;
		}

        /// <summary>
        /// Anonymous call that does not go through CheckIsAlive. Only the exact reply "OK" counts
        /// as success.
        /// </summary>
        public bool RequestResetPassword(string emailAddress) {
            return "OK" == m_ServiceProxy.PerformAnnonymousTask(this.RESET_PASS_TASK_ID, emailAddress);
        }
	}
}
