/*
 * Holds the program's user settings as one shared instance; the constructor sets defaults, Load
 * resets them and overlays whatever the settings file in the data folder holds, and Save writes
 * them all back. Plain values named in STORED_VALUES are read and written by reflection as
 * invariant-culture text. Feeds, column lists, sites, filters, custom colours and
 * personal-prediction feeds each get their own XML elements. Some properties keep no copy here and
 * pass straight through to CoreConfig static fields, so SetDefaults and Load change the back end
 * at once. Other members derive display text such as compass directions, snooze counts and default
 * site names.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using Microsoft.Win32;

using OccultWatcher.Config.Translations;
using OccultWatcher.Core;

namespace OccultWatcher.Config
{
    /// <summary>
    /// The user's settings. They are kept in OccultWatcher.xml in the data folder
    /// (<see cref="DATABASE_PATH"/>); the values the back end reads from <see cref="CoreConfig"/>
    /// are handed on to it when loaded or set.
    /// </summary>
    internal sealed class OWConfig
    {
        /// <summary>
        /// The data folder: the root the back end's data manager uses.
        /// </summary>
        public static readonly string DATABASE_PATH = GetDatabasePath();

        /// <summary>
        /// Snooze times in minutes, one for each "frmReminder.cbxNewReniderTime.Items.N" text;
        /// negative values count back from the event.
        /// </summary>
        public static readonly int[] STANDARD_REMINDER_TIMES = new int[] { -15, -30, -45, -60, -90, -120, -240, -1440, -2880, -4320, -10080 };

        /// <summary>
        /// Joined to DATABASE_PATH with a backslash by ConfigFileName, which then normalises the
        /// result with Path.GetFullPath.
        /// </summary>
        private const string CONFIG_FILE_NAME = "OccultWatcher.xml";
        /// <summary>
        /// Starting value of PlannerWebServiceUrl; IsDefaultPlannerWebServiceUrl compares against
        /// it ignoring case.
        /// </summary>
        private const string DEFAULT_PLANNER_URL = "https://www.planner-host.example/CGI-BIN/OccultPlanner/Service.asmx";
        /// <summary>
        /// IsDefaultStationSortColumns compares against these as a set, so their order does not
        /// matter.
        /// </summary>
        private static readonly int[] DEFAULT_STATION_SORT_COLUMNS = new int[] { 2, 3, 4, 7 };
        /// <summary>
        /// Copied into EventsListViewColumnsVisible by SetDefaults.
        /// </summary>
        private static readonly int[] DEFAULT_EVENT_COLUMNS = new int[] { 1, 3, 4, 5, 7, 10 };

        // Made after the defaults above, which its constructor reads.
        public static readonly OWConfig Instance = new OWConfig();

        /// <summary>
        /// OWLanguage stores these values as a plain int; SetDefaults picks English (1).
        /// </summary>
        internal enum Language
        {
            TestTranslation = 0,
            English = 1,
            Russian = 2,
            German = 3,
            French = 4,
            Spanish = 5,
            Italian = 6,
            Czech = 7,
            Polish = 8,
            Japanese = 9,
            ChineseSimplified = 10,
            ChineseTraditional = 11,
            Belarusian = 12
        }

        /// <summary>
        /// Colour scheme indexes that stand for a day or a night theme.
        /// </summary>
        internal static class DayNightTheme
        {
            /// <summary>
            /// Night is the bright scheme's index, the same index ColorSchemeImagesOffset tests
            /// for.
            /// </summary>
            public const int Night = (int)global::OccultWatcher.Config.ColorScheme.ColorSchemeType.Bright;
        }

        internal enum AngleOutput
        {
            DegMinSec
        }

        /// <summary>
        /// The plain values kept in the settings file, by member name.
        /// </summary>
        private static readonly string[] STORED_VALUES = new string[] {
            "Flags", "OWLanguage", "ColorScheme", "DeploymentId",
            "UseImperialSystem", "UseUniversalTime", "AzimuthAsWorldDirection", "ConsiderAsteroidSatelites", "AbsolutelyAllEvents",
            "HowManyDaysAhead", "DeleteEventsOlderThan",
            "PlannerWebServiceUrl", "SeasamUrl", "VizierUrl", "JPLSmallBodyDBUrl", "m_CustomGoogleMapUrl", "CrossReferenceSearchCatalogsString",
            "UseProxy", "UseServiceVersion", "GathererMethodUseProcessor", "MaxPathCoordinatesEntries",
            "PlannerAccountName", "PlannerPasswordHash", "PlannerDisplayName", "PlannerDefaultSiteNameType",
            "PlannerLastSubmittedSiteName", "PlannerUserHomeSiteName", "PlannerUserMobileSiteName", "LastObsMethod", "LastTimingMethod",
            "ReminderEnabled", "RemindType", "RemindMinutesBefore", "RemindDailyMinutes", "RemindEmailDays", "OutlookReminder", "ForceShowOutlook", "OWLHFormatString",
            "ThresholdErrorInTime", "ThresholdMagDrop", "ThresholdMagDropErrorPercentage", "ThresholdMaxDuration", "ThresholdMoonDistance",
            "ThresholdStarAltitude", "ThresholdStarAltitudeUpper", "ThresholdStarMagnitude", "UserHorizonWarnCloseToObstruct",
            "ShowCloudCoverWithColours", "UseOldStyleGroupByFeedMode", "GoogleEarthFilesPath",
            "DrawChords", "DrawEarthsTerminator", "DrawSigma2Sigma3And10Path", "DrawStarRaiseSetLines", "DrawSynchroneLines",
            "InstumentalMagsEnableQuickDropdown", "InstumentalMagsGivenToAddins", "InstumentalMagsLocalUCAC4Path",
            "InstumentalMagsSelectedCameraId", "InstumentalMagsUseLocalUCAC4Catalogue",
            "GMCursorsType", "GoogleMapsAPIVersion", "GMMarkerNewStationUrl", "GMMarkerMySubmittedStationUrl", "GMMarkerOtherSubmittedStationUrl",
            "GMNewStationSizeX", "GMNewStationSizeY", "GMNewStationAnchorX", "GMNewStationAnchorY",
            "GMMyStationSizeX", "GMMyStationSizeY", "GMMyStationAnchorX", "GMMyStationAnchorY",
            "GMOthersStationSizeX", "GMOthersStationSizeY", "GMOthersStationAnchorX", "GMOthersStationAnchorY"
        };

        #region Settings
        public int Flags;
        public int OWLanguage;
        /// <summary>
        /// SetDefaults draws a random value and Load overwrites it with the stored one, so it stays
        /// the same once the settings have been saved.
        /// </summary>
        public long DeploymentId;

        public bool UseImperialSystem;
        public bool UseUniversalTime;
        public bool AzimuthAsWorldDirection;
        public bool ConsiderAsteroidSatelites;
        public bool AbsolutelyAllEvents;

        /// <summary>
        /// PlannerRootWebUrl and UpdateLocation are derived from it, and they need it to be an
        /// absolute URI.
        /// </summary>
        public string PlannerWebServiceUrl;
        public string SeasamUrl;
        public string VizierUrl;
        public string JPLSmallBodyDBUrl;
        /// <summary>
        /// Listed by this field name in STORED_VALUES; GetStoredValue also searches non-public
        /// fields, so it is stored directly, with CustomGoogleMapUrl as its public wrapper.
        /// </summary>
        internal string m_CustomGoogleMapUrl;
        /// <summary>
        /// Kept as one comma-separated string; the list is not split here.
        /// </summary>
        public string CrossReferenceSearchCatalogsString;

        public bool UseProxy;
        public int UseServiceVersion;
        public bool GathererMethodUseProcessor;
        public int MaxPathCoordinatesEntries;

        public string PlannerAccountName;
        public string PlannerPasswordHash;
        public string PlannerDisplayName;
        /// <summary>
        /// GetDefaultSiteName reads it: 1 uses the planner home or mobile name, 2 the last
        /// submitted name, and any other value the home site's SavedAsName.
        /// </summary>
        public int PlannerDefaultSiteNameType;
        public string PlannerLastSubmittedSiteName;
        public string PlannerUserHomeSiteName;
        public string PlannerUserMobileSiteName;
        public string LastObsMethod;
        public string LastTimingMethod;

        public bool ReminderEnabled;
        public int RemindType;
        /// <summary>
        /// Also limits the snooze choices counted by GetCurrentMaxStandardReminderTimeIndex.
        /// </summary>
        public int RemindMinutesBefore;
        public int RemindDailyMinutes;
        public int RemindEmailDays;
        public bool OutlookReminder;
        public bool ForceShowOutlook;
        public string OWLHFormatString;

        /// <summary>
        /// These doubles round-trip as invariant text, so a stored 0.4 is written as "0.4" whatever
        /// the user's locale.
        /// </summary>
        public double ThresholdErrorInTime;
        public double ThresholdMagDrop;
        public double ThresholdMagDropErrorPercentage;
        public double ThresholdMaxDuration;
        /// <summary>
        /// Integer thresholds go through Convert.ChangeType on load, so stored text such as "10.5"
        /// throws and Load stops reading there.
        /// </summary>
        public int ThresholdMoonDistance;
        public int ThresholdStarAltitude;
        public int ThresholdStarAltitudeUpper;
        public double ThresholdStarMagnitude;
        public double UserHorizonWarnCloseToObstruct;

        public bool ShowCloudCoverWithColours;
        public bool UseOldStyleGroupByFeedMode;
        public string GoogleEarthFilesPath;

        public bool DrawChords;
        public bool DrawEarthsTerminator;
        public bool DrawSigma2Sigma3And10Path;
        public bool DrawStarRaiseSetLines;
        public bool DrawSynchroneLines;

        public bool InstumentalMagsEnableQuickDropdown;
        public bool InstumentalMagsGivenToAddins;
        public string InstumentalMagsLocalUCAC4Path;
        /// <summary>
        /// -1 means no camera; InstumentalMagsHasSelectedCamera tests for zero or more.
        /// </summary>
        public int InstumentalMagsSelectedCameraId;
        public bool InstumentalMagsUseLocalUCAC4Catalogue;

        public int GMCursorsType;
        public string GoogleMapsAPIVersion;
        public string GMMarkerNewStationUrl;
        public string GMMarkerMySubmittedStationUrl;
        public string GMMarkerOtherSubmittedStationUrl;
        /// <summary>
        /// The default anchor (10, 34) is half the default width of 20 and the full default height
        /// of 34.
        /// </summary>
        public int GMNewStationSizeX, GMNewStationSizeY, GMNewStationAnchorX, GMNewStationAnchorY;
        public int GMMyStationSizeX, GMMyStationSizeY, GMMyStationAnchorX, GMMyStationAnchorY;
        public int GMOthersStationSizeX, GMOthersStationSizeY, GMOthersStationAnchorX, GMOthersStationAnchorY;

        /// <summary>
        /// Replaced by a new object on every SetDefaults call; ObserverSiteLatitude and
        /// ObserverSiteLongitude read through it.
        /// </summary>
        public SiteEntry HomeSite;
        /// <summary>
        /// Filled in file order from the Site elements; Load links HomeSite to the first entry
        /// whose name matches.
        /// </summary>
        public List<SiteEntry> SavedSites = new List<SiteEntry>();
        public List<int> EventsListViewColumnsVisible = new List<int>();
        public List<int> StationSortColumnsVisible = new List<int>();
        /// <summary>
        /// Fallback for any feed with no entry in m_FeedFilters; Load replaces it with a Filter
        /// element that has no feed attribute.
        /// </summary>
        public OWEventsFilter DefaultFilter;

        /// <summary>
        /// AddFeedIndex keeps duplicates out, but Load takes the stored list exactly as written.
        /// </summary>
        private List<int> m_EnabledFeeds = new List<int>();
        /// <summary>
        /// Keyed by each filter's own FeedID, so a later filter with the same id replaces an
        /// earlier one.
        /// </summary>
        private Dictionary<int, OWEventsFilter> m_FeedFilters = new Dictionary<int, OWEventsFilter>();
        /// <summary>
        /// Stored under the name "ColorScheme"; no field has that name, so reflection goes through
        /// the property setter and updates m_CurrentColorScheme too.
        /// </summary>
        private int m_ColorScheme;
        /// <summary>
        /// Set by the ColorScheme setter for Pastel and Bright, by Load for a custom scheme, or
        /// directly through CurrentColorScheme.
        /// </summary>
        private ColorScheme m_CurrentColorScheme;
        /// <summary>
        /// Null until GoogleEarthInstalled is first read; after that the answer is kept for the
        /// life of the instance.
        /// </summary>
        private bool? m_GoogleEarthInstalled;
        #endregion

        private OWConfig()
        {
            // Every member holds a value before Load runs, so Instance works even when no settings
            // file exists.
            SetDefaults();
        }

        #region Derived and handed-on values
        public int ColorScheme
        {
            get { return m_ColorScheme; }
            set
            {
                // A custom scheme is built by the caller from its colours.
                m_ColorScheme = value;
                // Any other value, such as Custom, leaves m_CurrentColorScheme as it was; Load
                // rebuilds it from CustomColors after all the Setting elements are read.
                if (value == (int)global::OccultWatcher.Config.ColorScheme.ColorSchemeType.Pastel)
                    m_CurrentColorScheme = global::OccultWatcher.Config.ColorScheme.Pastel;
                else if (value == (int)global::OccultWatcher.Config.ColorScheme.ColorSchemeType.Bright)
                    m_CurrentColorScheme = global::OccultWatcher.Config.ColorScheme.Bright;
            }
        }

        public ColorScheme CurrentColorScheme
        {
            get { return m_CurrentColorScheme; }
            set { m_CurrentColorScheme = value; }
        }

        /// <summary>
        /// The reminder and list icons come in two runs of eight; the bright scheme uses the second.
        /// </summary>
        public int ColorSchemeImagesOffset
        {
            // For example, list icon 3 is image 11 under the bright scheme and image 3 under any
            // other.
            get { return m_ColorScheme == (int)global::OccultWatcher.Config.ColorScheme.ColorSchemeType.Bright ? 8 : 0; }
        }

        public string CustomGoogleMapUrl
        {
            get { return m_CustomGoogleMapUrl; }
            set { m_CustomGoogleMapUrl = value; }
        }

        /// <summary>
        /// Also listed in STORED_VALUES; because no field has this name, saving and loading go
        /// through this property to CoreConfig.
        /// </summary>
        public int HowManyDaysAhead
        {
            get { return CoreConfig.EXPIRE_DAYS_AHEAD; }
            set { CoreConfig.EXPIRE_DAYS_AHEAD = value; }
        }

        /// <summary>
        /// Read-only upper bound taken from the back end.
        /// </summary>
        public int HowManuDaysAheadTo
        {
            get { return CoreConfig.MAX_EXPIRE_DAYS_AHEAD; }
        }

        /// <summary>
        /// Stored and loaded through this property in the same way as HowManyDaysAhead.
        /// </summary>
        public int DeleteEventsOlderThan
        {
            get { return CoreConfig.DELETE_EVENTS_OLDER_THAN_DAYS; }
            set { CoreConfig.DELETE_EVENTS_OLDER_THAN_DAYS = value; }
        }

        /// <summary>
        /// Lower and upper bounds for DeleteEventsOlderThan, both taken from the back end.
        /// </summary>
        public int DeleteEventsOlderThanFrom
        {
            get { return CoreConfig.MIN_DELETE_DAYS_OLD; }
        }

        public int DeleteEventsOlderThanTo
        {
            get { return CoreConfig.MAX_DELETE_DAYS_OLD; }
        }

        public bool PersonalPredictionsFeedsOverwriteSet
        {
            get { return CoreConfig.PersonalPredictionsFeedsOverwriteSet; }
        }

        public double ObserverSiteLatitude
        {
            get { return HomeSite.Latitude; }
        }

        public double ObserverSiteLongitude
        {
            get { return HomeSite.Longitude; }
        }

        /// <summary>
        /// The application domain's base folder.
        /// </summary>
        public string InstallPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>
        /// The folder of the planner web service; its images and update files are served there.
        /// </summary>
        public string PlannerRootWebUrl
        {
            get { return new Uri(new Uri(PlannerWebServiceUrl), "./").ToString(); }
        }

        public string UpdateLocation
        {
            get { return PlannerRootWebUrl.TrimEnd('/'); }
        }

        public bool IsDefaultPlannerWebServiceUrl
        {
            // A null PlannerWebServiceUrl compares as not equal, so the result is false.
            get { return DEFAULT_PLANNER_URL.Equals(PlannerWebServiceUrl, StringComparison.InvariantCultureIgnoreCase); }
        }

        /// <summary>
        /// Google Earth registers the .kml files.
        /// </summary>
        public bool GoogleEarthInstalled
        {
            get
            {
                if (!m_GoogleEarthInstalled.HasValue)
                {
                    try
                    {
                        // The key exists when some program has registered the .kml extension; it
                        // is opened only to test for it and is disposed at once.
                        using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(".kml"))
                            m_GoogleEarthInstalled = key != null;
                    }
                    catch (Exception)
                    {
                        // Any failure while reading the registry counts as not installed, and that
                        // answer is also kept.
                        m_GoogleEarthInstalled = false;
                    }
                }
                return m_GoogleEarthInstalled.Value;
            }
        }
        #endregion

        #region Methods
        public static bool HasActiveInternetConnection()
        {
            // True when any network interface other than loopback or tunnel is up; no remote host
            // is contacted.
            return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
        }

        public static string ObserverSiteCoordinateFormated(double value, int decimals)
        {
            // Fixed decimals with a '.' separator: 12.34567 with 3 decimals gives "12.346".
            return value.ToString("F" + decimals, CultureInfo.InvariantCulture);
        }

        public string AngleToString(double angle, AngleOutput format)
        {
            return Utils.DEGtoDMS(angle, 3, 0, false);
        }

        public string GetStarDirection(double azimuth)
        {
            // Follows only the user's AzimuthAsWorldDirection choice.
            return GetStarDirection(azimuth, false);
        }

        /// <summary>
        /// The azimuth as a compass point, or in degrees when the user chose so and
        /// <paramref name="asWorldDirection"/> does not ask for the compass point.
        /// </summary>
        public string GetStarDirection(double azimuth, bool asWorldDirection)
        {
            // The degrees are truncated toward zero: 359.9 gives "@359°".
            if (!AzimuthAsWorldDirection && !asWorldDirection)
                return string.Format("@{0}°", (int)azimuth);

            ILanguageManager lang = LanguageManagerFactory.LanguageManager;
            // Eight 45° sectors centred on the compass points: 22.5 is N and 22.6 is NE. Negative
            // values and values above 337.5 also come out as N.
            if (azimuth <= 22.5 || azimuth > 337.5)
                return lang.GetString("direction.N");
            else if (azimuth <= 67.5)
                return lang.GetString("direction.NE");
            else if (azimuth <= 112.5)
                return lang.GetString("direction.E");
            else if (azimuth <= 157.5)
                return lang.GetString("direction.SE");
            else if (azimuth <= 202.5)
                return lang.GetString("direction.S");
            else if (azimuth <= 247.5)
                return lang.GetString("direction.SW");
            else if (azimuth <= 292.5)
                return lang.GetString("direction.W");
            else if (azimuth <= 337.5)
                return lang.GetString("direction.NW");
            // Reached only by NaN, which fails every comparison above.
            return string.Empty;
        }

        /// <summary>
        /// How many snooze times are offered: those shorter than the individual reminder time, but
        /// never fewer than seven.
        /// </summary>
        public int GetCurrentMaxStandardReminderTimeIndex()
        {
            // Counts the standard times that are shorter than the user's own reminder lead time.
            int count = 0;
            foreach (int minutes in STANDARD_REMINDER_TIMES)
            {
                // The standard times are negative, so their size is compared.
                if (System.Math.Abs(minutes) < RemindMinutesBefore)
                    count++;
            }
            // With RemindMinutesBefore 60, only 15, 30 and 45 count, giving 3, raised to 7. With
            // 5000, every time up to 4320 counts, giving 9. The result never exceeds 11.
            return System.Math.Min(STANDARD_REMINDER_TIMES.Length, System.Math.Max(7, count));
        }

        public string GetDefaultSiteName(bool mobileLocation)
        {
            if (PlannerDefaultSiteNameType == 1)
                return mobileLocation ? PlannerUserMobileSiteName : PlannerUserHomeSiteName;
            if (PlannerDefaultSiteNameType == 2)
                return PlannerLastSubmittedSiteName;
            // Any type other than 1 or 2 falls back to the home site's saved name.
            return HomeSite.SavedAsName;
        }

        public bool IsDefaultStationSortColumns()
        {
            // The count test and the containment test together ignore order; {2,2,3,4} has the
            // right count but lacks 7, so it is not the default.
            if (StationSortColumnsVisible.Count != DEFAULT_STATION_SORT_COLUMNS.Length)
                return false;
            foreach (int col in DEFAULT_STATION_SORT_COLUMNS)
            {
                if (!StationSortColumnsVisible.Contains(col))
                    return false;
            }
            return true;
        }

        public bool InstumentalMagsHasSelectedCamera()
        {
            return InstumentalMagsSelectedCameraId >= 0;
        }

        public bool IsFeedEnabled(int feedId)
        {
            return m_EnabledFeeds.Contains(feedId);
        }

        public void AddFeedIndex(int feedId)
        {
            if (!m_EnabledFeeds.Contains(feedId))
                m_EnabledFeeds.Add(feedId);
        }

        public void RemoveFeedIndex(int feedId)
        {
            // Does nothing when the id is not enabled.
            m_EnabledFeeds.Remove(feedId);
        }

        /// <summary>
        /// One bit for each enabled feed id.
        /// </summary>
        public long EnabledFeedMask()
        {
            // Feeds {0, 3} give 1 | 8 = 9.
            long mask = 0;
            foreach (int feedId in m_EnabledFeeds)
            {
                // Only ids 0 to 62 get a bit; any other id is left out of the mask.
                if (feedId >= 0 && feedId < 63)
                    mask |= 1L << feedId;
            }
            return mask;
        }

        /// <summary>
        /// The feed's own filter, or the default filter when the feed has none.
        /// </summary>
        public OWEventsFilter FeedFilter(int feedId)
        {
            OWEventsFilter filter;
            if (m_FeedFilters.TryGetValue(feedId, out filter))
                return filter;
            return DefaultFilter;
        }
        #endregion

        #region Load and save
        private static string GetDatabasePath()
        {
            // Trailing slashes are stripped so that ConfigFileName adds exactly one separator.
            return new AlriLin.Core.Data.FileSystemDataManager().m_RootDirectory.TrimEnd('\\', '/');
        }

        private static string ConfigFileName
        {
            get { return Path.GetFullPath(DATABASE_PATH + "\\" + CONFIG_FILE_NAME); }
        }

        private void SetDefaults()
        {
            // Called by the constructor and at the start of each Load. Some of these assignments
            // go through properties that write to CoreConfig, so the back end is reset too.
            Flags = 0;
            OWLanguage = (int)Language.English;
            ColorScheme = (int)global::OccultWatcher.Config.ColorScheme.ColorSchemeType.Pastel;
            // Next(1, int.MaxValue) is positive and at most 31 bits, so the shift leaves the low
            // 24 bits zero and fits easily in a long; a draw of 5 gives 83886080.
            DeploymentId = ((long)new Random().Next(1, int.MaxValue)) << 24;

            UseImperialSystem = false;
            UseUniversalTime = false;
            AzimuthAsWorldDirection = true;
            ConsiderAsteroidSatelites = false;
            AbsolutelyAllEvents = false;
            // These two write to CoreConfig through their properties.
            HowManyDaysAhead = 60;
            DeleteEventsOlderThan = 60;

            PlannerWebServiceUrl = DEFAULT_PLANNER_URL;
            JPLSmallBodyDBUrl = "http://ssd.jpl.nasa.gov/sbdb.cgi#top";
            SeasamUrl = "http://cdsws.u-strasbg.fr/axis/services/Sesame";
            VizierUrl = "http://vizier.nao.ac.jp/viz-bin/votable";
            m_CustomGoogleMapUrl = "https://maps.googleapis.com/";
            CrossReferenceSearchCatalogsString = "I/297/out,I/131A/sao";

            UseProxy = false;
            UseServiceVersion = 3;
            GathererMethodUseProcessor = true;
            MaxPathCoordinatesEntries = 200;

            PlannerAccountName = string.Empty;
            PlannerPasswordHash = string.Empty;
            PlannerDisplayName = string.Empty;
            PlannerDefaultSiteNameType = 0;
            PlannerLastSubmittedSiteName = string.Empty;
            PlannerUserHomeSiteName = string.Empty;
            PlannerUserMobileSiteName = string.Empty;
            LastObsMethod = string.Empty;
            LastTimingMethod = string.Empty;

            ReminderEnabled = true;
            RemindType = 2;
            RemindMinutesBefore = 60;
            RemindDailyMinutes = 18 * 60;
            RemindEmailDays = 1;
            OutlookReminder = false;
            ForceShowOutlook = false;
            OWLHFormatString = "%AsteroidName% occults %StarName% at %EventTime%";

            ThresholdErrorInTime = 1;
            ThresholdMagDrop = 0.4;
            ThresholdMagDropErrorPercentage = 20;
            ThresholdMaxDuration = 1;
            ThresholdMoonDistance = 10;
            ThresholdStarAltitude = 10;
            ThresholdStarAltitudeUpper = 45;
            ThresholdStarMagnitude = 12;
            UserHorizonWarnCloseToObstruct = 3;

            ShowCloudCoverWithColours = true;
            UseOldStyleGroupByFeedMode = false;
            // Starts at the user's temporary folder.
            GoogleEarthFilesPath = Path.GetTempPath();

            DrawChords = true;
            DrawEarthsTerminator = true;
            DrawSigma2Sigma3And10Path = true;
            DrawStarRaiseSetLines = false;
            DrawSynchroneLines = false;

            InstumentalMagsEnableQuickDropdown = false;
            InstumentalMagsGivenToAddins = false;
            InstumentalMagsLocalUCAC4Path = string.Empty;
            InstumentalMagsSelectedCameraId = -1;
            InstumentalMagsUseLocalUCAC4Catalogue = false;

            GMCursorsType = 0;
            GoogleMapsAPIVersion = "3.13";
            GMMarkerNewStationUrl = string.Empty;
            GMMarkerMySubmittedStationUrl = string.Empty;
            GMMarkerOtherSubmittedStationUrl = string.Empty;
            GMNewStationSizeX = GMMyStationSizeX = GMOthersStationSizeX = 20;
            GMNewStationSizeY = GMMyStationSizeY = GMOthersStationSizeY = 34;
            GMNewStationAnchorX = GMMyStationAnchorX = GMOthersStationAnchorX = 10;
            GMNewStationAnchorY = GMMyStationAnchorY = GMOthersStationAnchorY = 34;

            // A new object each time, so code that kept the previous HomeSite keeps its old
            // values.
            HomeSite = new SiteEntry(true);
            HomeSite.Name = Environment.UserName;
            // These lists are cleared in place rather than replaced, so references to them stay
            // valid after a reload.
            SavedSites.Clear();
            EventsListViewColumnsVisible.Clear();
            EventsListViewColumnsVisible.AddRange(DEFAULT_EVENT_COLUMNS);
            StationSortColumnsVisible.Clear();
            StationSortColumnsVisible.AddRange(DEFAULT_STATION_SORT_COLUMNS);
            DefaultFilter = new OWEventsFilter();
            m_FeedFilters.Clear();
            m_EnabledFeeds.Clear();

            CoreConfig.PersonalPredictionsFeedsOverwriteSet = false;
            // A fresh list, which Load then fills from the PersonalPredictions element.
            CoreConfig.PersonalPredictionsFeedsOverwrite = new List<string>();
            CoreConfig.PersonalPredictionsFeedMode = 0;
        }

        /// <summary>
        /// Reads the settings file; values it lacks, or all of them when there is no file, keep
        /// their defaults.
        /// </summary>
        public void Load()
        {
            // Resetting first means a missing or partial file leaves defaults, and a second Load
            // does not add to SavedSites twice.
            SetDefaults();

            string fileName = ConfigFileName;
            if (!File.Exists(fileName))
                return;

            // Any exception, such as malformed XML or a bad number, is logged and ends the read.
            // Elements read before it keep their loaded values; the rest keep their defaults.
            try
            {
                XmlDocument doc = new XmlDocument();
                // With no resolver, no external entities or DTDs referenced by the file are
                // fetched.
                doc.XmlResolver = null;
                doc.Load(fileName);
                XmlElement root = doc.DocumentElement;

                // Runs first, so the colour scheme index is known before the CustomColors element
                // is checked.
                foreach (XmlElement el in root.SelectNodes("Setting"))
                    SetStoredValue(el.GetAttribute("name"), el.InnerText);

                // Each list is replaced only when its element is present.
                ReadIntList(root, "Feeds", m_EnabledFeeds);
                ReadIntList(root, "EventsListViewColumns", EventsListViewColumnsVisible);
                ReadIntList(root, "StationSortColumns", StationSortColumnsVisible);

                foreach (XmlElement el in root.SelectNodes("Site"))
                    SavedSites.Add(ReadSite(el, new SiteEntry()));

                XmlElement home = root.SelectSingleNode("HomeSite") as XmlElement;
                if (home != null)
                {
                    // Read into the existing HomeSite object, then matched by name against the
                    // saved sites; the first match wins.
                    ReadSite(home, HomeSite);
                    string savedAs = home.GetAttribute("savedAs");
                    foreach (SiteEntry site in SavedSites)
                    {
                        if (site.Name == savedAs)
                        {
                            HomeSite.SetSameSiteAs(site);
                            break;
                        }
                    }
                }

                // A Filter with a feed attribute goes into m_FeedFilters under the id the filter
                // itself reports; one without becomes DefaultFilter, and the last such element
                // wins.
                foreach (XmlElement el in root.SelectNodes("Filter"))
                {
                    OWEventsFilter filter = OWEventsFilter.FromXml(el);
                    if (el.HasAttribute("feed"))
                        m_FeedFilters[filter.FeedID] = filter;
                    else
                        DefaultFilter = filter;
                }

                XmlElement colours = root.SelectSingleNode("CustomColors") as XmlElement;
                // The stored colours are used only when the loaded scheme index is Custom.
                if (colours != null && m_ColorScheme == (int)global::OccultWatcher.Config.ColorScheme.ColorSchemeType.Custom)
                {
                    ColorScheme.CustomColors custom = new ColorScheme.CustomColors();
                    // Each public field of CustomColors is read from the attribute with the same
                    // name as a signed ARGB integer; missing attributes keep the value from a new
                    // CustomColors.
                    foreach (FieldInfo fi in typeof(ColorScheme.CustomColors).GetFields())
                    {
                        if (colours.HasAttribute(fi.Name))
                            fi.SetValue(custom, Color.FromArgb(int.Parse(colours.GetAttribute(fi.Name), CultureInfo.InvariantCulture)));
                    }
                    m_CurrentColorScheme = new ColorScheme(custom);
                }

                XmlElement personal = root.SelectSingleNode("PersonalPredictions") as XmlElement;
                if (personal != null)
                {
                    // Both attributes are required: a missing one makes Parse throw, which ends
                    // Load.
                    CoreConfig.PersonalPredictionsFeedsOverwriteSet = bool.Parse(personal.GetAttribute("overwriteSet"));
                    CoreConfig.PersonalPredictionsFeedMode = int.Parse(personal.GetAttribute("mode"), CultureInfo.InvariantCulture);
                    foreach (XmlElement feed in personal.SelectNodes("Feed"))
                        CoreConfig.PersonalPredictionsFeedsOverwrite.Add(feed.InnerText);
                }
            }
            catch (Exception ex)
            {
                // The failure is only traced; the caller is not told that loading stopped.
                Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(ex));
            }
        }

        /// <summary>
        /// Writes all the settings to the settings file.
        /// </summary>
        public void Save()
        {
            // The file is built from scratch each time, so only what this method writes survives.
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("OWConfig");
            doc.AppendChild(root);

            foreach (string name in STORED_VALUES)
            {
                XmlElement el = AddElement(root, "Setting");
                el.SetAttribute("name", name);
                // Booleans become "True" or "False" and numbers use invariant text, which
                // SetStoredValue converts back.
                el.InnerText = Convert.ToString(GetStoredValue(name), CultureInfo.InvariantCulture);
            }

            // [1, 3, 4] becomes "1,3,4"; an empty list becomes an empty string, which ReadIntList
            // reads back as an empty list.
            AddElement(root, "Feeds").InnerText = JoinInts(m_EnabledFeeds);
            AddElement(root, "EventsListViewColumns").InnerText = JoinInts(EventsListViewColumnsVisible);
            AddElement(root, "StationSortColumns").InnerText = JoinInts(StationSortColumnsVisible);

            foreach (SiteEntry site in SavedSites)
                WriteSite(AddElement(root, "Site"), site);
            XmlElement home = AddElement(root, "HomeSite");
            WriteSite(home, HomeSite);
            // savedAs is written only when the home site is linked to a saved site.
            if (HomeSite.SavedAs != null)
                home.SetAttribute("savedAs", HomeSite.SavedAs.Name);

            // The default filter is written first; Load treats any Filter element without a feed
            // attribute as the default.
            DefaultFilter.WriteXml(AddElement(root, "Filter"), false);
            foreach (OWEventsFilter filter in m_FeedFilters.Values)
                filter.WriteXml(AddElement(root, "Filter"), true);

            // Colours are written only for a custom scheme that has a scheme object.
            if (m_ColorScheme == (int)global::OccultWatcher.Config.ColorScheme.ColorSchemeType.Custom && m_CurrentColorScheme != null)
            {
                XmlElement colours = AddElement(root, "CustomColors");
                ColorScheme.CustomColors custom = m_CurrentColorScheme.GetColors();
                foreach (FieldInfo fi in typeof(ColorScheme.CustomColors).GetFields())
                    colours.SetAttribute(fi.Name, ((Color)fi.GetValue(custom)).ToArgb().ToString(CultureInfo.InvariantCulture));
            }

            // Always written, so the next Load always finds this element.
            XmlElement personal = AddElement(root, "PersonalPredictions");
            personal.SetAttribute("overwriteSet", CoreConfig.PersonalPredictionsFeedsOverwriteSet.ToString());
            personal.SetAttribute("mode", CoreConfig.PersonalPredictionsFeedMode.ToString(CultureInfo.InvariantCulture));
            if (CoreConfig.PersonalPredictionsFeedsOverwrite != null)
            {
                foreach (string feed in CoreConfig.PersonalPredictionsFeedsOverwrite)
                    AddElement(personal, "Feed").InnerText = feed;
            }

            // Makes sure the data folder exists; if it is already there, this does nothing.
            Directory.CreateDirectory(DATABASE_PATH);
            doc.Save(ConfigFileName);
        }

        /// <summary>
        /// Called after the upgrade flags change. The upgrade steps that call it also changed
        /// other settings (an added feed, the map settings), so everything is written.
        /// </summary>
        public void SaveFlag()
        {
            Save();
        }

        /// <summary>
        /// Called after the planner account changes; everything is written.
        /// </summary>
        public void SavePlanner()
        {
            Save();
        }

        private object GetStoredValue(string name)
        {
            // Fields, including non-public ones, are tried first; when none matches, a public
            // property with that name is used, as for ColorScheme, HowManyDaysAhead and
            // DeleteEventsOlderThan.
            FieldInfo fi = typeof(OWConfig).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (fi != null)
                return fi.GetValue(this);
            return typeof(OWConfig).GetProperty(name).GetValue(this, null);
        }

        private void SetStoredValue(string name, string text)
        {
            // Names not listed in STORED_VALUES are ignored, so the file can set only the listed
            // members.
            if (Array.IndexOf(STORED_VALUES, name) == -1)
                return;
            FieldInfo fi = typeof(OWConfig).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (fi != null)
            {
                // Text is converted with the invariant culture, so "0.4" becomes a double and
                // "True" a bool.
                fi.SetValue(this, Convert.ChangeType(text, fi.FieldType, CultureInfo.InvariantCulture));
            }
            else
            {
                PropertyInfo pi = typeof(OWConfig).GetProperty(name);
                pi.SetValue(this, Convert.ChangeType(text, pi.PropertyType, CultureInfo.InvariantCulture), null);
            }
        }

        private static XmlElement AddElement(XmlElement parent, string name)
        {
            XmlElement el = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(el);
            return el;
        }

        private static string JoinInts(List<int> values)
        {
            return string.Join(",", values.ConvertAll(v => v.ToString(CultureInfo.InvariantCulture)).ToArray());
        }

        private static void ReadIntList(XmlElement root, string name, List<int> target)
        {
            XmlNode node = root.SelectSingleNode(name);
            if (node == null)
                return;
            // The target is cleared only when the element exists. Empty pieces are skipped, so
            // "1,,3" gives [1, 3], and a piece that is not a number throws to Load.
            target.Clear();
            foreach (string value in node.InnerText.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                target.Add(int.Parse(value, CultureInfo.InvariantCulture));
        }

        private static void WriteSite(XmlElement el, SiteEntry site)
        {
            el.SetAttribute("name", site.Name);
            // The "R" format writes enough digits for the double to be read back exactly.
            el.SetAttribute("longitude", site.Longitude.ToString("R", CultureInfo.InvariantCulture));
            el.SetAttribute("latitude", site.Latitude.ToString("R", CultureInfo.InvariantCulture));
            el.SetAttribute("longitudeFormat", site.LongitudeFormat.ToString(CultureInfo.InvariantCulture));
            el.SetAttribute("latitudeFormat", site.LatitudeFormat.ToString(CultureInfo.InvariantCulture));
            el.SetAttribute("mobile", site.FavoriteMobileLocation.ToString());
        }

        /// <summary>
        /// Returns the same object it filled, so Load can pass the result straight to
        /// SavedSites.Add. Every attribute must be present and parse, or this throws.
        /// </summary>
        private static SiteEntry ReadSite(XmlElement el, SiteEntry site)
        {
            site.Name = el.GetAttribute("name");
            site.Longitude = double.Parse(el.GetAttribute("longitude"), CultureInfo.InvariantCulture);
            site.Latitude = double.Parse(el.GetAttribute("latitude"), CultureInfo.InvariantCulture);
            site.LongitudeFormat = int.Parse(el.GetAttribute("longitudeFormat"), CultureInfo.InvariantCulture);
            site.LatitudeFormat = int.Parse(el.GetAttribute("latitudeFormat"), CultureInfo.InvariantCulture);
            site.FavoriteMobileLocation = bool.Parse(el.GetAttribute("mobile"));
            return site;
        }
        #endregion
    }
}
