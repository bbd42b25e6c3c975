/*
 * Builds and keeps one shared list of feed definitions (FeedEntry objects) that the rest of the
 * program reads through the Instance singleton. The private constructor runs three steps in order:
 * it creates the built-in feeds from embedded script resources and the optional MyFeedsConfig.xml,
 * merges the binary Feeds.cache file into them, then drops the IDs listed in RemoveDeletedFeeds.
 * After that, OnlineUpdate can merge newer definitions from the planning service, and
 * LoadAddinFeeds can add feeds that add-ins supply. SaveFeedUpdates writes the list back to the
 * cache, which the next start reads again. Lookups scan m_Feeds in order and return the first
 * match by script name or ID.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.Diagnostics;
using OccultWatcher.Config;
using OccultWatcher.Planning;
using Shared;
using OccultWatcher.SDK;
using Translations = OccultWatcher.Config.Translations;

namespace OccultWatcher.Feeds
{
    /// <summary>
    /// Also serves as an IComparer&lt;FeedEntry&gt;, through an explicit interface implementation
    /// at the end of the class, so a FeedManager instance can be passed to a sort to order feed
    /// entries by ID.
    /// </summary>
    internal class FeedManager : IComparer<FeedEntry>
    {
        /// <summary>
        /// One lock object for creating the singleton, for the body of OnlineUpdate and for
        /// SaveFeedUpdates. Monitor locks are re-entrant, so a thread that already holds the lock
        /// can take it again.
        /// </summary>
        private static object s_SyncRoot = new object();
        /// <summary>
        /// Stays null until the first read of Instance, which builds the single FeedManager under
        /// s_SyncRoot.
        /// </summary>
        private static FeedManager s_Instance = null;

        /// <summary>
        /// Read by InitEmbeddedFeeds to locate the LinOccult folder. Because that runs inside the
        /// constructor, any new value must be assigned before Instance is first read; later changes
        /// do not touch feeds that already exist.
        /// </summary>
        internal static String InstallPath = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// The personal feed is created only if this path exists as a directory when the singleton
        /// is constructed. As with InstallPath, it has to be set before the first Instance access.
        /// </summary>
        internal static String PersonalPredictionsPath = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// ID of the personal predictions feed. LoadCachedFeedUpdates also uses it to skip cached
        /// copies of that feed, so the personal feed can only come from an existing directory at
        /// start-up.
        /// </summary>
        public static int PERSONAL_FEED_ID = 99;
        /// <summary>
        /// ID given to the LinOccult personal predictions entry in InitEmbeddedFeeds.
        /// </summary>
        public static int LINOCCULT_FEED_ID = 21;

        #region Instance Data
        /// <summary>
        /// Set to true when the first OnlineUpdate call finishes, even if the service call inside
        /// it threw and was reported. Later calls then return at once without going online.
        /// </summary>
        private bool m_OnlineUpdated = false;
        /// <summary>
        /// Master list of feeds. The order of entries matters: the lookup methods return the first
        /// match, AddFeedEntry compares script names against it, and AddOrUpdateFeed moves a
        /// replaced feed to the end.
        /// </summary>
        private List<FeedEntry> m_Feeds = new List<FeedEntry>();
        /// <summary>
        /// Becomes true only when the personal predictions directory existed during construction
        /// and the personal feed was added.
        /// </summary>
        private bool m_HasPersonalPredictions = false;
        #endregion

        #region Constructor
        /// <summary>
        /// Embedded and custom feeds are created first so that cached entries can be matched to
        /// them by ID and pass on their stored Settings. RemoveDeletedFeeds runs last so that any
        /// listed ID brought back from the cache is removed again.
        /// </summary>
        private FeedManager()
        {
            InitEmbeddedFeeds();
            LoadCachedFeedUpdates();
            RemoveDeletedFeeds();
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Merges online feed definitions into m_Feeds and then saves the cache. For each feed the
        /// service offers, an existing feed with the same ID and a lower Version gets new metadata
        /// and a new script. Any other feed is built as a new entry and goes through AddFeedEntry.
        /// </summary>
        internal void OnlineUpdate()
        {
            // This check happens before taking the lock. Once a first pass has completed, every
            // later call costs nothing.
            if (m_OnlineUpdated)
                return;

            lock (s_SyncRoot)
            {
                // Tells the usage tracker that network access is starting. The finally block
                // always sends the matching stop call, whether the loop ends normally or throws.
                InternetUsageTracker.IndicateUsingInternet(
                    InternetUsageTracker.CheckFeedScriptUpdatesComponentId,
                    "Checking for online Feed definition updates");
                try
                {
                    OccultWatcher.Planning.Service planSvc = new Service();
                    // The list of available feeds is fetched once; each feed's script is then
                    // downloaded separately with GetFeedConfig.
                    List<FeedEntry> availableFeeds = planSvc.GetAvailableFeeds(true);
                    foreach (FeedEntry newFeed in availableFeeds)
                    {
                        bool found = false;
                        foreach (FeedEntry existingFeed in m_Feeds)
                        {
                            // Both conditions must hold. If the IDs are equal but the online
                            // Version is the same or lower, found stays false and the feed falls
                            // through to the new-entry branch. For example, a local ID 5 at
                            // version 3 and an online ID 5 at version 3 lead to a download and a
                            // new entry. AddFeedEntry then drops that entry because the script
                            // name is already taken.
                            if (existingFeed.ID == newFeed.ID && existingFeed.Version < newFeed.Version)
                            {
                                String protectedConfig = planSvc.GetFeedConfig(existingFeed.ID, true);
                                String configXml = null;
                                String runtimeScript;
                                // The downloaded config is encrypted. It is decrypted with the
                                // planning service's pass constant, and the plain result becomes
                                // the runtime script.
                                CryptoHelper.DecryptSymetric(protectedConfig,
                                    Service.OCCULT_PLANNER_PASS, out runtimeScript);

                                // The metadata is replaced first, tagged with the source
                                // "OnlineUpdate". The script is replaced only if decryption
                                // produced text, so an empty result keeps the feed's previous
                                // script under its new metadata.
                                existingFeed.Update(newFeed, "OnlineUpdate");

                                if (!String.IsNullOrEmpty(runtimeScript))
                                    existingFeed.InitScript(runtimeScript, configXml);

                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            // The new entry is a copy of the service's entry, tagged with the
                            // source "Online". The cache keeps this tag, so the feed is rebuilt
                            // from the cache on the next start.
                            FeedEntry newFeedEntry = new FeedEntry(newFeed, "Online");
                            String protectedConfig = planSvc.GetFeedConfig(newFeed.ID, true);
                            String configXml = null;
                            String runtimeScript;
                            CryptoHelper.DecryptSymetric(protectedConfig,
                                Service.OCCULT_PLANNER_PASS, out runtimeScript);

                            // A new feed whose config decrypts to nothing is dropped. AddFeedEntry
                            // can still refuse the entry if its script name is already used.
                            if (!String.IsNullOrEmpty(runtimeScript))
                            {
                                newFeedEntry.InitScript(runtimeScript, configXml);
                                AddFeedEntry(newFeedEntry);
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    // The error is reported and swallowed. Feeds updated before the failure keep
                    // their changes, and the method still saves the cache and sets
                    // m_OnlineUpdated.
                    frmMain.ReportError("FeedManager.OnlineUpdate", err);
                }
                finally
                {
                    InternetUsageTracker.IndicateStoppedUsingInternet(
                        InternetUsageTracker.CheckFeedScriptUpdatesComponentId);
                }
                // Runs after the merge so that a listed ID offered by the service does not stay in
                // the list.
                RemoveDeletedFeeds();
            }

            // Called after the lock block ends. SaveFeedUpdates takes s_SyncRoot on its own.
            SaveFeedUpdates();
            m_OnlineUpdated = true;
        }

        /// <summary>
        /// Adds the entry only if no existing feed has the same ScriptName. The comparison uses
        /// case-sensitive string Equals, and IDs are not checked, so two entries with the same ID
        /// but different script names can both be present.
        /// </summary>
        private void AddFeedEntry(FeedEntry newEntry)
        {
            bool found = false;
            foreach (FeedEntry existingEntry in m_Feeds)
            {
                if (existingEntry.ScriptName.Equals(newEntry.ScriptName))
                {
                    found = true;
                    break;
                }
            }

            if (!found)
                m_Feeds.Add(newEntry);
        }

        /// <summary>
        /// Double-checked creation. The outer null test avoids locking once the instance exists,
        /// and the inner test stops two threads that both saw null from building two managers. The
        /// first access does all the work of construction: it reads embedded resources,
        /// MyFeedsConfig.xml and Feeds.cache.
        /// </summary>
        static public FeedManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    lock (s_SyncRoot)
                    {
                        if (s_Instance == null)
                        {
                            s_Instance = new FeedManager();
                        }
                    }
                }

                return s_Instance;
            }
        }

        public int FeedsCount { get { return m_Feeds.Count; } }

        /// <summary>
        /// ToArray returns a snapshot. A caller can keep enumerating it while m_Feeds is later
        /// added to or trimmed.
        /// </summary>
        public IEnumerable<FeedEntry> Feeds { get { return m_Feeds.ToArray(); } }

        internal bool HasPersonalPredictions { get { return m_HasPersonalPredictions; } }
        #endregion

        #region Private Methods
        /// <summary>
        /// Each built-in feed follows the same steps. Its script text is read from an embedded
        /// resource under OccultWatcher.Schemas. A FeedEntry is built from the ID, script name,
        /// feed name, short name, title, description, base URL and feed URL, plus one row per
        /// translation. Each row holds the language, the localized name and the localized
        /// description, taken from the translation singletons. InitScript is then called with an
        /// empty string for the second argument, and the entry is appended.
        /// </summary>
        private void InitEmbeddedFeeds()
        {
            // Default predictions feed
            String scriptText = AssemblyHelper.GetEmbededResource(
                "OccultWatcher.Schemas", "PrimaryFeed.bin",
                Encoding.UTF8, Encoding.ASCII);
            // The primary feed is a static FeedEntry rather than one built here, so its script is
            // set on that shared object before it goes into the list.
            FeedEntry.StevePrestonsFeed.InitScript(scriptText, String.Empty);
            m_Feeds.Add(FeedEntry.StevePrestonsFeed);

            // Planned Observation Events
            scriptText = AssemblyHelper.GetEmbededResource(
                "OccultWatcher.Schemas", "CommunityEvents.bin",
                Encoding.UTF8, Encoding.ASCII);
            // The nine translation rows use the Feed.OWEvents.Name and Feed.OWEvents.Description
            // keys. Every feed below uses the same nine languages in the same order.
            FeedEntry feed = new FeedEntry(
                9, "CommunityEvents", "Planned Observations (Global)", "OWEvents", "Planned Observations",
                "Planned Observations are all events for which someone has already announced a station. The events could be from any feed even if you are not subscribed for it. Personal predictions are not included by default but could be enabled if you right click and choose 'Properties'.",
                "http://www.planner-site.example/CGI-BIN/OccultPlanner/OWEvents.aspx", "http://www.planner-site.example/CommunityEvents.html",
                new Object[][]{ 
                    new Object[] { Translations.Belarusian.Instance.Language, Translations.Belarusian.Instance.GetString("Feed.OWEvents.Name"), Translations.Belarusian.Instance.GetString("Feed.OWEvents.Description") },
                    new Object[] { Translations.ChineseTraditional.Instance.Language, Translations.ChineseTraditional.Instance.GetString("Feed.OWEvents.Name"), Translations.ChineseTraditional.Instance.GetString("Feed.OWEvents.Description") },
                    new Object[] { Translations.ChineseSimplified.Instance.Language, Translations.ChineseSimplified.Instance.GetString("Feed.OWEvents.Name"), Translations.ChineseSimplified.Instance.GetString("Feed.OWEvents.Description") },
                    new Object[] { Translations.Czech.Instance.Language, Translations.Czech.Instance.GetString("Feed.OWEvents.Name"), Translations.Czech.Instance.GetString("Feed.OWEvents.Description") },
                    new Object[] { Translations.French.Instance.Language, Translations.French.Instance.GetString("Feed.OWEvents.Name"), Translations.French.Instance.GetString("Feed.OWEvents.Description") },
                    new Object[] { Translations.German.Instance.Language, Translations.German.Instance.GetString("Feed.OWEvents.Name"), Translations.German.Instance.GetString("Feed.OWEvents.Description") },
                    new Object[] { Translations.Japanese.Instance.Language, Translations.Japanese.Instance.GetString("Feed.OWEvents.Name"), Translations.Japanese.Instance.GetString("Feed.OWEvents.Description") },
                    new Object[] { Translations.Russian.Instance.Language, Translations.Russian.Instance.GetString("Feed.OWEvents.Name"), Translations.Russian.Instance.GetString("Feed.OWEvents.Description") },
                    new Object[] { Translations.Spanish.Instance.Language, Translations.Spanish.Instance.GetString("Feed.OWEvents.Name"), Translations.Spanish.Instance.GetString("Feed.OWEvents.Description") }
                });
            feed.InitScript(scriptText, String.Empty);
            // This is the only feed in this method that sets AllowDuplicates, and it sets it to
            // false.
            feed.AllowDuplicates = false;
            m_Feeds.Add(feed);

            // OZNZ embedded feed
            scriptText = AssemblyHelper.GetEmbededResource(
                "OccultWatcher.Schemas", "OZNZ.bin",
                Encoding.UTF8, Encoding.ASCII);
            // The IDs given to built-in feeds are what LoadCachedFeedUpdates and OnlineUpdate
            // match on. Changing one would separate a feed from its cached Settings and from
            // online updates.
            feed = new FeedEntry(
                12, "OZNZ", "OZNZ Smaller Asteroid Events (South East Australia & New Zealand)", "OZNZ", "OZNZ Extras",
                "OZNZ (pronounced oz-noz) Extras are published by Alex Morgan. These are low probability small asteroid events for the South-East Australia and New Zealand regions.",
                "http://www.observatory-a.example/OZNZ/", "http://www.observatory-a.example/OZNZ/",
                new Object[][]{ 
                        new Object[] { Translations.Belarusian.Instance.Language, Translations.Belarusian.Instance.GetString("Feed.OZNZ.Name"), Translations.Belarusian.Instance.GetString("Feed.OZNZ.Description") },
                        new Object[] { Translations.ChineseTraditional.Instance.Language, Translations.ChineseTraditional.Instance.GetString("Feed.OZNZ.Name"), Translations.ChineseTraditional.Instance.GetString("Feed.OZNZ.Description") },
                        new Object[] { Translations.ChineseSimplified.Instance.Language, Translations.ChineseSimplified.Instance.GetString("Feed.OZNZ.Name"), Translations.ChineseSimplified.Instance.GetString("Feed.OZNZ.Description") },
                        new Object[] { Translations.Czech.Instance.Language, Translations.Czech.Instance.GetString("Feed.OZNZ.Name"), Translations.Czech.Instance.GetString("Feed.OZNZ.Description") },
                        new Object[] { Translations.French.Instance.Language, Translations.French.Instance.GetString("Feed.OZNZ.Name"), Translations.French.Instance.GetString("Feed.OZNZ.Description") },
                        new Object[] { Translations.German.Instance.Language, Translations.German.Instance.GetString("Feed.OZNZ.Name"), Translations.German.Instance.GetString("Feed.OZNZ.Description") },
                        new Object[] { Translations.Japanese.Instance.Language, Translations.Japanese.Instance.GetString("Feed.OZNZ.Name"), Translations.Japanese.Instance.GetString("Feed.OZNZ.Description") },
                        new Object[] { Translations.Russian.Instance.Language, Translations.Russian.Instance.GetString("Feed.OZNZ.Name"), Translations.Russian.Instance.GetString("Feed.OZNZ.Description") }, 
                        new Object[] { Translations.Spanish.Instance.Language, Translations.Spanish.Instance.GetString("Feed.OZNZ.Name"), Translations.Spanish.Instance.GetString("Feed.OZNZ.Description") } 
                    });
            feed.InitScript(scriptText, String.Empty);
            m_Feeds.Add(feed);

            // NAmer embedded feed
            scriptText = AssemblyHelper.GetEmbededResource(
                "OccultWatcher.Schemas", "NAmer.bin",
                Encoding.UTF8, Encoding.ASCII);
            feed = new FeedEntry(
                10, "NAmer", "North America Low Probability Events", "NAmer", "North America Extras",
                "North America low probability asteroid occultations calculated using Occult C# by Chris Walker.",
                "http://www.regional-site.example/Regional/NAmer/", "http://www.regional-site.example/Regional/NAmer/index.html",
                new Object[][]{ 
                        new Object[] { Translations.Belarusian.Instance.Language, Translations.Belarusian.Instance.GetString("Feed.NAmer.Name"), Translations.Belarusian.Instance.GetString("Feed.NAmer.Description") },
                        new Object[] { Translations.ChineseTraditional.Instance.Language, Translations.ChineseTraditional.Instance.GetString("Feed.NAmer.Name"), Translations.ChineseTraditional.Instance.GetString("Feed.NAmer.Description") },
                        new Object[] { Translations.ChineseSimplified.Instance.Language, Translations.ChineseSimplified.Instance.GetString("Feed.NAmer.Name"), Translations.ChineseSimplified.Instance.GetString("Feed.NAmer.Description") },
                        new Object[] { Translations.Czech.Instance.Language, Translations.Czech.Instance.GetString("Feed.NAmer.Name"), Translations.Czech.Instance.GetString("Feed.NAmer.Description") },
                        new Object[] { Translations.French.Instance.Language, Translations.French.Instance.GetString("Feed.NAmer.Name"), Translations.French.Instance.GetString("Feed.NAmer.Description") },
                        new Object[] { Translations.German.Instance.Language, Translations.German.Instance.GetString("Feed.NAmer.Name"), Translations.German.Instance.GetString("Feed.NAmer.Description") },
                        new Object[] { Translations.Japanese.Instance.Language, Translations.Japanese.Instance.GetString("Feed.NAmer.Name"), Translations.Japanese.Instance.GetString("Feed.NAmer.Description") },
                        new Object[] { Translations.Russian.Instance.Language, Translations.Russian.Instance.GetString("Feed.NAmer.Name"), Translations.Russian.Instance.GetString("Feed.NAmer.Description") }, 
                        new Object[] { Translations.Spanish.Instance.Language, Translations.Spanish.Instance.GetString("Feed.NAmer.Name"), Translations.Spanish.Instance.GetString("Feed.NAmer.Description") } 
                    });
            feed.InitScript(scriptText, String.Empty);
            m_Feeds.Add(feed);

            // EAON
            scriptText = AssemblyHelper.GetEmbededResource(
                "OccultWatcher.Schemas", "EAONEvents.bin",
                Encoding.UTF8, Encoding.ASCII);
            // Same steps as the feeds above, with ID 5 and the Feed.EAON translation keys.
            feed = new FeedEntry(
                5, "EAON", "EAON Low Probability Events (Europe)", "EAON", "EAON Events",
                "The E.A.O.N. low probability events for the Central Europe region are maintained by Sam Taylor and formerly by Pat Jordan",
                "http://www.astrosurf.com/eaon/", "http://www.astrosurf.com/eaon/",
                new Object[][]{ 
                        new Object[] { Translations.Belarusian.Instance.Language, Translations.Belarusian.Instance.GetString("Feed.EAON.Name"), Translations.Belarusian.Instance.GetString("Feed.EAON.Description") },
                        new Object[] { Translations.ChineseTraditional.Instance.Language, Translations.ChineseTraditional.Instance.GetString("Feed.EAON.Name"), Translations.ChineseTraditional.Instance.GetString("Feed.EAON.Description") },
                        new Object[] { Translations.ChineseSimplified.Instance.Language, Translations.ChineseSimplified.Instance.GetString("Feed.EAON.Name"), Translations.ChineseSimplified.Instance.GetString("Feed.EAON.Description") },
                        new Object[] { Translations.Czech.Instance.Language, Translations.Czech.Instance.GetString("Feed.EAON.Name"), Translations.Czech.Instance.GetString("Feed.EAON.Description") },
                        new Object[] { Translations.French.Instance.Language, Translations.French.Instance.GetString("Feed.EAON.Name"), Translations.French.Instance.GetString("Feed.EAON.Description") },
                        new Object[] { Translations.German.Instance.Language, Translations.German.Instance.GetString("Feed.EAON.Name"), Translations.German.Instance.GetString("Feed.EAON.Description") },
                        new Object[] { Translations.Japanese.Instance.Language, Translations.Japanese.Instance.GetString("Feed.EAON.Name"), Translations.Japanese.Instance.GetString("Feed.EAON.Description") },
                        new Object[] { Translations.Russian.Instance.Language, Translations.Russian.Instance.GetString("Feed.EAON.Name"), Translations.Russian.Instance.GetString("Feed.EAON.Description") }, 
                        new Object[] { Translations.Spanish.Instance.Language, Translations.Spanish.Instance.GetString("Feed.EAON.Name"), Translations.Spanish.Instance.GetString("Feed.EAON.Description") } 
                    });
            feed.InitScript(scriptText, String.Empty);
            m_Feeds.Add(feed);

            // NALowMag
            scriptText = AssemblyHelper.GetEmbededResource(
                "OccultWatcher.Schemas", "NALowMag.bin",
                Encoding.UTF8, Encoding.ASCII);
            feed = new FeedEntry(
                6, "NALowMag", "North America Lower Magnitude Events", "NALowMag", "NA Low Mag",
                "North America events of  50km+ asteroids with combined stellar and asteroid magnitudes of near 11 to not less than 12.9.  Many of these have a magnitude drop &lt;1. Maintained by Lee Parker.",
                "http://www.lowmag-site.example/astro/occultations/LowMagEvents/", "http://www.lowmag-site.example/astro/occultations/LowMagEvents/",
                new Object[][]{ 
                        new Object[] { Translations.Belarusian.Instance.Language, Translations.Belarusian.Instance.GetString("Feed.NALowMag.Name"), Translations.Belarusian.Instance.GetString("Feed.NALowMag.Description") },
                        new Object[] { Translations.ChineseTraditional.Instance.Language, Translations.ChineseTraditional.Instance.GetString("Feed.NALowMag.Name"), Translations.ChineseTraditional.Instance.GetString("Feed.NALowMag.Description") },
                        new Object[] { Translations.ChineseSimplified.Instance.Language, Translations.ChineseSimplified.Instance.GetString("Feed.NALowMag.Name"), Translations.ChineseSimplified.Instance.GetString("Feed.NALowMag.Description") },
                        new Object[] { Translations.Czech.Instance.Language, Translations.Czech.Instance.GetString("Feed.NALowMag.Name"), Translations.Czech.Instance.GetString("Feed.NALowMag.Description") },
                        new Object[] { Translations.French.Instance.Language, Translations.French.Instance.GetString("Feed.NALowMag.Name"), Translations.French.Instance.GetString("Feed.NALowMag.Description") },
                        new Object[] { Translations.German.Instance.Language, Translations.German.Instance.GetString("Feed.NALowMag.Name"), Translations.German.Instance.GetString("Feed.NALowMag.Description") },
                        new Object[] { Translations.Japanese.Instance.Language, Translations.Japanese.Instance.GetString("Feed.NALowMag.Name"), Translations.Japanese.Instance.GetString("Feed.NALowMag.Description") },
                        new Object[] { Translations.Russian.Instance.Language, Translations.Russian.Instance.GetString("Feed.NALowMag.Name"), Translations.Russian.Instance.GetString("Feed.NALowMag.Description") }, 
                        new Object[] { Translations.Spanish.Instance.Language, Translations.Spanish.Instance.GetString("Feed.NALowMag.Name"), Translations.Spanish.Instance.GetString("Feed.NALowMag.Description") }
                    });
            feed.InitScript(scriptText, String.Empty);
            m_Feeds.Add(feed);

            // TT14
            scriptText = AssemblyHelper.GetEmbededResource(
                "OccultWatcher.Schemas", "TT14.bin",
                Encoding.UTF8, Encoding.ASCII);
            feed = new FeedEntry(
                7, "TT14", "Trans-Tasman Lower Magnitude Events", "TT14", "Trans-Tasman Low Mag",
                "Trans-Tasman events involving asteroids bigger than 50km, magnitude drop larger than 0.2 sec, duration longer than 10 sec, stars up to mag 14. Maintained by Alex Morgan, Australia.",
                "http://www.observatory-a.example/TT~14/", "http://www.observatory-a.example/TT~14/",
                new Object[][]{ 
                        new Object[] { Translations.Belarusian.Instance.Language, Translations.Belarusian.Instance.GetString("Feed.TT14.Name"), Translations.Belarusian.Instance.GetString("Feed.TT14.Description") },
                        new Object[] { Translations.ChineseTraditional.Instance.Language, Translations.ChineseTraditional.Instance.GetString("Feed.TT14.Name"), Translations.ChineseTraditional.Instance.GetString("Feed.TT14.Description") },
                        new Object[] { Translations.ChineseSimplified.Instance.Language, Translations.ChineseSimplified.Instance.GetString("Feed.TT14.Name"), Translations.ChineseSimplified.Instance.GetString("Feed.TT14.Description") },
                        new Object[] { Translations.Czech.Instance.Language, Translations.Czech.Instance.GetString("Feed.TT14.Name"), Translations.Czech.Instance.GetString("Feed.TT14.Description") },
                        new Object[] { Translations.French.Instance.Language, Translations.French.Instance.GetString("Feed.TT14.Name"), Translations.French.Instance.GetString("Feed.TT14.Description") },
                        new Object[] { Translations.German.Instance.Language, Translations.German.Instance.GetString("Feed.TT14.Name"), Translations.German.Instance.GetString("Feed.TT14.Description") },
                        new Object[] { Translations.Japanese.Instance.Language, Translations.Japanese.Instance.GetString("Feed.TT14.Name"), Translations.Japanese.Instance.GetString("Feed.TT14.Description") },
                        new Object[] { Translations.Russian.Instance.Language, Translations.Russian.Instance.GetString("Feed.TT14.Name"), Translations.Russian.Instance.GetString("Feed.TT14.Description") }, 
                        new Object[] { Translations.Spanish.Instance.Language, Translations.Spanish.Instance.GetString("Feed.TT14.Name"), Translations.Spanish.Instance.GetString("Feed.TT14.Description") }
                    });
            feed.InitScript(scriptText, String.Empty);
            m_Feeds.Add(feed);

            // TNO Extras
            scriptText = AssemblyHelper.GetEmbededResource(
                "OccultWatcher.Schemas", "TNOExtras.bin",
                Encoding.UTF8, Encoding.ASCII);
            // Unlike the other feeds, the translated descriptions here come from the
            // Feed.TNO.Description-NEW key rather than a key ending in .Description.
            feed = new FeedEntry(
                18, "TNOExtras", "RIO TNO Events (Global)", "RIO-TNO", "RIO TNO Events",
                "RIO-TNO is a list of Trans Neptunian Object occultation predictions, produced by the RIO de Janeiro Group; Silva, Ana; Costa, Rui; Lima, Joao; Martin, Paul; Souza, Bea; Laurent, Eric: Observatório Nacional/MCTI, Rio de Janeiro, Brazil; Observatório do Valongo/UFRJ, Rio de Janeiro, Brazil; Observatoire de Paris-Meudon/LESIA, Meudon, France. The predictions are calculated and posted at http://tno-campaigns.example/campaigns/ by Bea Souza and then converted into OW format by Alex Morgan, Australia, www.observatory-a.example",
                "http://www.observatory-a.example/TNO_Extras/", "http://www.observatory-a.example/TNO_Extras/",
                new Object[][]{ 
                        new Object[] { Translations.Belarusian.Instance.Language, Translations.Belarusian.Instance.GetString("Feed.TNO.Name"), Translations.Belarusian.Instance.GetString("Feed.TNO.Description-NEW") },
                        new Object[] { Translations.ChineseTraditional.Instance.Language, Translations.ChineseTraditional.Instance.GetString("Feed.TNO.Name"), Translations.ChineseTraditional.Instance.GetString("Feed.TNO.Description-NEW") },
                        new Object[] { Translations.ChineseSimplified.Instance.Language, Translations.ChineseSimplified.Instance.GetString("Feed.TNO.Name"), Translations.ChineseSimplified.Instance.GetString("Feed.TNO.Description-NEW") },
                        new Object[] { Translations.Czech.Instance.Language, Translations.Czech.Instance.GetString("Feed.TNO.Name"), Translations.Czech.Instance.GetString("Feed.TNO.Description-NEW") },
                        new Object[] { Translations.French.Instance.Language, Translations.French.Instance.GetString("Feed.TNO.Name"), Translations.French.Instance.GetString("Feed.TNO.Description-NEW") },
                        new Object[] { Translations.German.Instance.Language, Translations.German.Instance.GetString("Feed.TNO.Name"), Translations.German.Instance.GetString("Feed.TNO.Description-NEW") },
                        new Object[] { Translations.Japanese.Instance.Language, Translations.Japanese.Instance.GetString("Feed.TNO.Name"), Translations.Japanese.Instance.GetString("Feed.TNO.Description-NEW") },
                        new Object[] { Translations.Russian.Instance.Language, Translations.Russian.Instance.GetString("Feed.TNO.Name"), Translations.Russian.Instance.GetString("Feed.TNO.Description-NEW") }, 
                        new Object[] { Translations.Spanish.Instance.Language, Translations.Spanish.Instance.GetString("Feed.TNO.Name"), Translations.Spanish.Instance.GetString("Feed.TNO.Description-NEW") }
                    });
            feed.InitScript(scriptText, String.Empty);
            m_Feeds.Add(feed);

            // IBEROC
            scriptText = AssemblyHelper.GetEmbededResource(
                "OccultWatcher.Schemas", "IBEROC.bin",
                Encoding.UTF8, Encoding.ASCII);
            feed = new FeedEntry(
                14, "IBEROC", "IBEROC (SW Europe, NW Africa)", "IBEROC", "IBEROC Events",
                "This source aims to collect all kinds of occultations that happen on the Iberian Peninsula, Balearic and Canary Islands. As a result this includes: Spain, Portugal and some countries of NW Africa. The feed is maintained by Dana Ruiz.",
                "http://ocultacions.astrosabadell.org/IBEROC/", "http://ocultacions.astrosabadell.org/IBEROC/",
                new Object[][]{ 
                        new Object[] { Translations.Belarusian.Instance.Language, Translations.Belarusian.Instance.GetString("Feed.IBEROC.Name"), Translations.Belarusian.Instance.GetString("Feed.IBEROC.Description") },
                        new Object[] { Translations.ChineseTraditional.Instance.Language, Translations.ChineseTraditional.Instance.GetString("Feed.IBEROC.Name"), Translations.ChineseTraditional.Instance.GetString("Feed.IBEROC.Description") },
                        new Object[] { Translations.ChineseSimplified.Instance.Language, Translations.ChineseSimplified.Instance.GetString("Feed.IBEROC.Name"), Translations.ChineseSimplified.Instance.GetString("Feed.IBEROC.Description") },
                        new Object[] { Translations.Czech.Instance.Language, Translations.Czech.Instance.GetString("Feed.IBEROC.Name"), Translations.Czech.Instance.GetString("Feed.IBEROC.Description") },
                        new Object[] { Translations.French.Instance.Language, Translations.French.Instance.GetString("Feed.IBEROC.Name"), Translations.French.Instance.GetString("Feed.IBEROC.Description") },
                        new Object[] { Translations.German.Instance.Language, Translations.German.Instance.GetString("Feed.IBEROC.Name"), Translations.German.Instance.GetString("Feed.IBEROC.Description") },
                        new Object[] { Translations.Japanese.Instance.Language, Translations.Japanese.Instance.GetString("Feed.IBEROC.Name"), Translations.Japanese.Instance.GetString("Feed.IBEROC.Description") },
                        new Object[] { Translations.Russian.Instance.Language, Translations.Russian.Instance.GetString("Feed.IBEROC.Name"), Translations.Russian.Instance.GetString("Feed.IBEROC.Description") }, 
                        new Object[] { Translations.Spanish.Instance.Language, Translations.Spanish.Instance.GetString("Feed.IBEROC.Name"), Translations.Spanish.Instance.GetString("Feed.IBEROC.Description") }  
                    });
            feed.InitScript(scriptText, String.Empty);
            m_Feeds.Add(feed);

            // SatWatcher
            scriptText = AssemblyHelper.GetEmbededResource(
                "OccultWatcher.Schemas", "SatWatcher.bin",
                Encoding.UTF8, Encoding.ASCII);
            feed = new FeedEntry(
                20, "SatWatcher", "Planet Satellites (Global)", "PLSAT", "Planet Satellites",
                "SatWatcher is a list of occultations and ecplises involving the satellites of Jupiter, Saturn and Uranus. The feed is maintained by Robin Hale, Australia.",
                "http://www.maker-site.example/SatWatcher/", "http://www.maker-site.example/SatWatcher/",
                new Object[][]{ 
                        new Object[] { Translations.Belarusian.Instance.Language, Translations.Belarusian.Instance.GetString("Feed.SatWatcher.Name"), Translations.Belarusian.Instance.GetString("Feed.SatWatcher.Description") },
                        new Object[] { Translations.ChineseTraditional.Instance.Language, Translations.ChineseTraditional.Instance.GetString("Feed.SatWatcher.Name"), Translations.ChineseTraditional.Instance.GetString("Feed.SatWatcher.Description") },
                        new Object[] { Translations.ChineseSimplified.Instance.Language, Translations.ChineseSimplified.Instance.GetString("Feed.SatWatcher.Name"), Translations.ChineseSimplified.Instance.GetString("Feed.SatWatcher.Description") },
                        new Object[] { Translations.Czech.Instance.Language, Translations.Czech.Instance.GetString("Feed.SatWatcher.Name"), Translations.Czech.Instance.GetString("Feed.SatWatcher.Description") },
                        new Object[] { Translations.French.Instance.Language, Translations.French.Instance.GetString("Feed.SatWatcher.Name"), Translations.French.Instance.GetString("Feed.SatWatcher.Description") },
                        new Object[] { Translations.German.Instance.Language, Translations.German.Instance.GetString("Feed.SatWatcher.Name"), Translations.German.Instance.GetString("Feed.SatWatcher.Description") },
                        new Object[] { Translations.Japanese.Instance.Language, Translations.Japanese.Instance.GetString("Feed.SatWatcher.Name"), Translations.Japanese.Instance.GetString("Feed.SatWatcher.Description") },
                        new Object[] { Translations.Russian.Instance.Language, Translations.Russian.Instance.GetString("Feed.SatWatcher.Name"), Translations.Russian.Instance.GetString("Feed.SatWatcher.Description") },
                        new Object[] { Translations.Spanish.Instance.Language, Translations.Spanish.Instance.GetString("Feed.SatWatcher.Name"), Translations.Spanish.Instance.GetString("Feed.SatWatcher.Description") } 
                    });
            feed.InitScript(scriptText, String.Empty);
            m_Feeds.Add(feed);

            // LinOccult (defines folder)
            String feedLocation = Path.GetFullPath(InstallPath + "\\LinOccult");
            Trace.WriteLine(String.Format("LinOccult feed location: '{0}'", feedLocation));
            // The full path of the LinOccult folder is placed into the English description and, as
            // argument {0}, into each translated description template.
            scriptText = AssemblyHelper.GetEmbededResource(
                "OccultWatcher.Schemas", "LinOccult-Personal.bin",
                Encoding.UTF8, Encoding.ASCII);
            // The base URL of this feed is the local folder path and its feed URL is null, so it
            // points at files on disk rather than a web address.
            feed = new FeedEntry(
                LINOCCULT_FEED_ID, "LinOccultP", "LinOccult Personal Predictions", "LINOCC", "LinOccult",
                String.Format("LinOccult Personal Predictions are calculated and distributed by Max Fischer. You need to request your personal predictions from Max who is contactable by email on max.fischer@example.com and then copy the unzipped text file he will send you to '{0}'", feedLocation),
                feedLocation, null,
                new Object[][]{ 
                        new Object[] { Translations.Belarusian.Instance.Language, Translations.Belarusian.Instance.GetString("Feed.LinOccult.Name"), String.Format(Translations.Belarusian.Instance.GetString("Feed.LinOccult.Description"), feedLocation) },
                        new Object[] { Translations.ChineseTraditional.Instance.Language, Translations.ChineseTraditional.Instance.GetString("Feed.LinOccult.Name"), String.Format(Translations.ChineseTraditional.Instance.GetString("Feed.LinOccult.Description"), feedLocation) },
                        new Object[] { Translations.ChineseSimplified.Instance.Language, Translations.ChineseSimplified.Instance.GetString("Feed.LinOccult.Name"), String.Format(Translations.ChineseSimplified.Instance.GetString("Feed.LinOccult.Description"), feedLocation) },
                        new Object[] { Translations.Czech.Instance.Language, Translations.Czech.Instance.GetString("Feed.LinOccult.Name"), String.Format(Translations.Czech.Instance.GetString("Feed.LinOccult.Description"), feedLocation) },
                        new Object[] { Translations.French.Instance.Language, Translations.French.Instance.GetString("Feed.LinOccult.Name"), String.Format(Translations.French.Instance.GetString("Feed.LinOccult.Description"), feedLocation) },
                        new Object[] { Translations.German.Instance.Language, Translations.German.Instance.GetString("Feed.LinOccult.Name"), String.Format(Translations.German.Instance.GetString("Feed.LinOccult.Description"), feedLocation) },
                        new Object[] { Translations.Japanese.Instance.Language, Translations.Japanese.Instance.GetString("Feed.LinOccult.Name"), String.Format(Translations.Japanese.Instance.GetString("Feed.LinOccult.Description"), feedLocation) },
                        new Object[] { Translations.Russian.Instance.Language, Translations.Russian.Instance.GetString("Feed.LinOccult.Name"), String.Format(Translations.Russian.Instance.GetString("Feed.LinOccult.Description"), feedLocation) }, 
                        new Object[] { Translations.Spanish.Instance.Language, Translations.Spanish.Instance.GetString("Feed.LinOccult.Name"), String.Format(Translations.Spanish.Instance.GetString("Feed.LinOccult.Description"), feedLocation) }
                    });
            feed.InitScript(scriptText, String.Empty);
            m_Feeds.Add(feed);

            // Personal
            feedLocation = Path.GetFullPath(PersonalPredictionsPath);
            // The personal feed exists only if this directory is present right now. If it is
            // missing, no entry is made and HasPersonalPredictions stays false.
            if (Directory.Exists(feedLocation))
            {
                // The personal feed runs on the generic ScriptEngine-2 script. The renaming below
                // is applied before InitScript so the engine receives the changed text.
                scriptText = AssemblyHelper.GetEmbededResource(
                    "OccultWatcher.Schemas", "ScriptEngine-2.bin",
                    Encoding.UTF8, Encoding.ASCII);
                feed = new FeedEntry(
                    PERSONAL_FEED_ID, "Personal", "Personal Predictions", "Personal", "Personal Predictions",
                    @"The special personal predictions feed is provided for OccultWatcher users so they can include their own events as an OCCELMNT file produced by Occult.",
                    feedLocation, null,
                    new Object[][]{ 
                        new Object[] { Translations.Belarusian.Instance.Language, Translations.Belarusian.Instance.GetString("Feed.Personal.Name"), Translations.Belarusian.Instance.GetString("Feed.Personal.Description") },
                        new Object[] { Translations.ChineseTraditional.Instance.Language, Translations.ChineseTraditional.Instance.GetString("Feed.Personal.Name"), Translations.ChineseTraditional.Instance.GetString("Feed.Personal.Description") },
                        new Object[] { Translations.ChineseSimplified.Instance.Language, Translations.ChineseSimplified.Instance.GetString("Feed.Personal.Name"), Translations.ChineseSimplified.Instance.GetString("Feed.Personal.Description") },
                        new Object[] { Translations.Czech.Instance.Language, Translations.Czech.Instance.GetString("Feed.Personal.Name"), Translations.Czech.Instance.GetString("Feed.Personal.Description") },
                        new Object[] { Translations.French.Instance.Language, Translations.French.Instance.GetString("Feed.Personal.Name"), Translations.French.Instance.GetString("Feed.Personal.Description") },
                        new Object[] { Translations.German.Instance.Language, Translations.German.Instance.GetString("Feed.Personal.Name"), Translations.German.Instance.GetString("Feed.Personal.Description") },
                        new Object[] { Translations.Japanese.Instance.Language, Translations.Japanese.Instance.GetString("Feed.Personal.Name"), Translations.Japanese.Instance.GetString("Feed.Personal.Description") },
                        new Object[] { Translations.Russian.Instance.Language, Translations.Russian.Instance.GetString("Feed.Personal.Name"), Translations.Russian.Instance.GetString("Feed.Personal.Description") }, 
                        new Object[] { Translations.Spanish.Instance.Language, Translations.Spanish.Instance.GetString("Feed.Personal.Name"), Translations.Spanish.Instance.GetString("Feed.Personal.Description") }  
                    });
                // IMPORTANT: This hack makes the script engine believe that the name of this feed is Personal instead of CustomScript.
                // Therefore any personal CustomScript scripts will have no effect as long as Personal is accessible.
                scriptText = scriptText.Replace("Name=\"CustomScript\"", "Name=\"Personal\"");

                feed.InitScript(scriptText, String.Empty);
                m_Feeds.Add(feed);

                m_HasPersonalPredictions = true;
            }
            // Logged whether or not the directory exists, so the path that was checked can be seen
            // in the trace.
            Trace.WriteLine(String.Format("Personal feed location: '{0}'", feedLocation));

            // Start processing unprotected custom feeds
            {
                // One try block covers the whole MyFeedsConfig.xml pass. The first exception, for
                // example a missing FeedUrl or a non-numeric EngineType, stops processing of the
                // remaining nodes. Feeds already added by then remain in the list.
                try
                {
                    String fileName = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory
                        + "\\MyFeedsConfig.xml");
                    if (File.Exists(fileName))
                    {
                        XmlDocument configDoc = new XmlDocument();
                        configDoc.Load(fileName);
                        // Counts Feed nodes starting from 1. Each node's ID is overwritten with
                        // 100 + i, so the first node gets 101 and the third gets 103, whatever ID
                        // the file holds. The forced values are changed only in the in-memory
                        // document.
                        int i = 0;
                        XmlNodeList itNodes = configDoc.SelectNodes("/Feeds/Feed");
                        foreach (XmlNode node in itNodes)
                        {
                            i++;
                            if (node.Attributes["ID"] == null)
                            {
                                XmlAttribute idAttribute = configDoc.CreateAttribute("ID");
                                node.Attributes.Append(idAttribute);
                            }
                            node.Attributes["ID"].Value = Convert.ToString(100 + i);

                            if (node.Attributes["Version"] == null)
                            {
                                XmlAttribute versionAttribute = configDoc.CreateAttribute("Version");
                                node.Attributes.Append(versionAttribute);
                            }
                            // Version is forced to 1 and ScriptName to CustomScript_i. This keeps
                            // the script names of custom feeds unique among themselves, so
                            // AddFeedEntry does not drop one because of another.
                            node.Attributes["Version"].Value = "1";

                            if (node.Attributes["ScriptName"] == null)
                            {
                                XmlAttribute scriptNameAttribute = configDoc.CreateAttribute("ScriptName");
                                node.Attributes.Append(scriptNameAttribute);
                            }
                            node.Attributes["ScriptName"].Value = String.Format("CustomScript_{0}", i);

                            // A FeedBaseUrl that is not given defaults to the FeedUrl value.
                            if (node.Attributes["FeedBaseUrl"] == null)
                            {
                                XmlAttribute feedBaseUrlAttribute = configDoc.CreateAttribute("FeedBaseUrl");
                                feedBaseUrlAttribute.Value = node.Attributes["FeedUrl"].Value;
                                node.Attributes.Append(feedBaseUrlAttribute);
                            }

                            // The source tag "MyFeedsConfig.xml" lets LoadCachedFeedUpdates tell
                            // these entries apart. Cached copies with this tag are never re-added,
                            // so a node removed from the file stays removed.
                            FeedEntry newFeed = new FeedEntry(node, "MyFeedsConfig.xml");
                            String customScriptText = null;
                            String scriptData = null;
                            int engineType = 0;
                            // Without an EngineType attribute, the engine type is 0.
                            if (node.Attributes["EngineType"] != null)
                                engineType = int.Parse(node.Attributes["EngineType"].Value);
                            // Type 0 decrypts the node's inner text with the planning service
                            // pass. Types 1, 2 and 4 load the embedded ScriptEngine-1, -2 or -3
                            // script, and type 3 loads the OZNZ script. In every case the script's
                            // Name attribute is rewritten to this node's CustomScript_i name. Any
                            // other value leaves the script null, and the node is skipped.
                            if (engineType == 0)
                            {
                                CryptoHelper.DecryptSymetric(node.InnerText,
                                    Service.OCCULT_PLANNER_PASS, out customScriptText);
                                customScriptText = customScriptText.Replace(
                                    "Name=\"CustomScript\"",
                                    String.Format("Name=\"{0}\"", node.Attributes["ScriptName"].Value));
                            }
                            else if (engineType == 1)
                            {
                                customScriptText = AssemblyHelper.GetEmbededResource(
                                    "OccultWatcher.Schemas", "ScriptEngine-1.bin",
                                    Encoding.UTF8, Encoding.ASCII);
                                customScriptText = customScriptText.Replace(
                                    "Name=\"CustomScript\"",
                                    String.Format("Name=\"{0}\"", node.Attributes["ScriptName"].Value));
                            }
                            else if (engineType == 2)
                            {
                                customScriptText = AssemblyHelper.GetEmbededResource(
                                    "OccultWatcher.Schemas", "ScriptEngine-2.bin",
                                    Encoding.UTF8, Encoding.ASCII);
                                customScriptText = customScriptText.Replace(
                                    "Name=\"CustomScript\"",
                                    String.Format("Name=\"{0}\"", node.Attributes["ScriptName"].Value));
                            }
                            else if (engineType == 3)
                            {
                                customScriptText = AssemblyHelper.GetEmbededResource(
                                    "OccultWatcher.Schemas", "OZNZ.bin",
                                    Encoding.UTF8, Encoding.ASCII);
                                // The OZNZ script carries Name="OZNZ" rather than CustomScript, so
                                // that is the text replaced here.
                                customScriptText = customScriptText.Replace(
                                    "Name=\"OZNZ\"",
                                    String.Format("Name=\"{0}\"", node.Attributes["ScriptName"].Value));
                            }
                            else if (engineType == 4)
                            {
                                customScriptText = AssemblyHelper.GetEmbededResource(
                                    "OccultWatcher.Schemas", "ScriptEngine-3.bin",
                                    Encoding.UTF8, Encoding.ASCII);
                                customScriptText = customScriptText.Replace(
                                    "Name=\"CustomScript\"",
                                    String.Format("Name=\"{0}\"", node.Attributes["ScriptName"].Value));
                            }

                            // A node whose script ended up null or empty is not initialised and
                            // not added.
                            if (!String.IsNullOrEmpty(customScriptText))
                            {
                                newFeed.InitScript(customScriptText, scriptData);
                                AddFeedEntry(newFeed);
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    Trace.WriteLine(DebugHelper.GetFullErrorDescription(err));
                }
            }
        }

        /// <summary>
        /// Walks the list backwards so that removing an entry does not shift the entries still
        /// waiting to be checked.
        /// </summary>
        private void RemoveDeletedFeeds()
        {
            List<int> deletedFeedIds = new List<int>(new int[] { 3, 4, 8 });
            // deleted NROEvents, NROPlanning and RiminiHistory
            for (int i = m_Feeds.Count - 1; i >= 0; i--)
            {
                if (deletedFeedIds.Contains(m_Feeds[i].ID))
                    m_Feeds.Remove(m_Feeds[i]);
            }
        }

        /// <summary>
        /// For every add-in action of type FeedInterface where the add-in also implements
        /// IOWResourceProvider, builds a feed from that add-in's CustomFeed.* resource strings. It
        /// installs the feed with AddOrUpdateFeed and returns the feeds it created. Every
        /// translation row reuses the same untranslated name and description.
        /// </summary>
        internal List<FeedEntry> LoadAddinFeeds(List<IOWAddin> loadedAddins)
        {
            List<FeedEntry> loadedFeeds = new List<FeedEntry>();

            // Loop through all addons, find the ones that provide custom feeds and load them
            foreach (IOWAddin addin in loadedAddins)
            {
                foreach (OWAddinAction action in addin.SupportedActions())
                {
                    if (action.ActionType == OWAddinActionType.FeedInterface)
                    {
                        IOWResourceProvider resourceProvider = addin as IOWResourceProvider;

                        if (resourceProvider != null)
                        {
                            try
                            {
                                // A missing or non-numeric CustomFeed.Id makes int.Parse throw.
                                // The empty catch below then skips only this action, and the loop
                                // moves on.
                                int newFeedId = int.Parse(resourceProvider.GetResourceString("CustomFeed.Id", null));
                                String scriptName = resourceProvider.GetResourceString("CustomFeed.ScriptName", null);
                                String feedName = resourceProvider.GetResourceString("CustomFeed.FeedName", null);
                                String shortName = resourceProvider.GetResourceString("CustomFeed.ShortName", null);
                                String title = resourceProvider.GetResourceString("CustomFeed.Title", null);
                                String description = resourceProvider.GetResourceString("CustomFeed.Description", null);
                                String baseUrl = resourceProvider.GetResourceString("CustomFeed.BaseUrl", null);
                                String feedUrl = resourceProvider.GetResourceString("CustomFeed.FeedUrl", null);
                                FeedEntry newFeed = new FeedEntry(
                                    newFeedId, scriptName, feedName, shortName, title, description, baseUrl, feedUrl,
                                    new Object[][]{ 
                                        new Object[] { Translations.Belarusian.Instance.Language, feedName, description },
                                        new Object[] { Translations.ChineseTraditional.Instance.Language, feedName, description },
                                        new Object[] { Translations.ChineseSimplified.Instance.Language, feedName, description },
                                        new Object[] { Translations.Czech.Instance.Language, feedName, description },
                                        new Object[] { Translations.French.Instance.Language, feedName, description },
                                        new Object[] { Translations.German.Instance.Language, feedName, description },
                                        new Object[] { Translations.Japanese.Instance.Language, feedName, description },
                                        new Object[] { Translations.Russian.Instance.Language, feedName, description }, 
                                        new Object[] { Translations.Spanish.Instance.Language, feedName, description }  
                                    });
                                String runtimeScript = resourceProvider.GetResourceString("CustomFeed.ScriptXml", null);
                                String cachedRuntimeScript = String.Empty;
                                // The XML script comes from the add-in, and an empty string is
                                // passed as the second argument.
                                newFeed.InitScript(runtimeScript, cachedRuntimeScript);

                                // Forced replacement: a feed already in the list with the same ID
                                // is swapped for the add-in's feed, whatever its script name or
                                // version.
                                AddOrUpdateFeed(newFeed, true);

                                loadedFeeds.Add(newFeed);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }

            return loadedFeeds;
        }

        private void AddOrUpdateFeed(FeedEntry newFeed)
        {
            AddOrUpdateFeed(newFeed, false);
        }

        /// <summary>
        /// Only the first feed with a matching ID is looked at, and the method then returns. That
        /// return is needed: m_Feeds is changed inside the foreach, and going on to the next item
        /// would make the enumerator throw. Without forceUpdate, the feed is replaced only when the
        /// script names match and the new Version is higher. For example, an existing ID 20 at
        /// version 2 is replaced by version 3 but kept when offered version 2. The replaced feed
        /// moves to the end of the list.
        /// </summary>
        private void AddOrUpdateFeed(FeedEntry newFeed, bool forceUpdate)
        {
            // Go through the list of existing feeds. If it doesn't exist
            // then add it. If it does exist then remove the old script
            // and add the new version
            foreach (FeedEntry existingFeed in m_Feeds)
            {
                if (existingFeed.ID == newFeed.ID)
                {
                    if (forceUpdate || 
                        (existingFeed.ScriptName == newFeed.ScriptName
                        && existingFeed.Version < newFeed.Version))
                    {
                        m_Feeds.Remove(existingFeed);
                        m_Feeds.Add(newFeed);
                    }
                    return;
                }
            }

            m_Feeds.Add(newFeed);
        }

        /// <summary>
        /// Feeds.cache holds an int count followed by that many serialized FeedEntry objects, the
        /// layout SaveFeedUpdates writes. If reading fails partway, the entries already read stay
        /// in recoveredFeeds and are still merged.
        /// </summary>
        private void LoadCachedFeedUpdates()
        {
            String binPath = Path.GetFullPath(OWConfig.DATABASE_PATH + "\\Feeds.cache");
            if (File.Exists(binPath))
            {
                List<FeedEntry> recoveredFeeds = new List<FeedEntry>();

                // Load the saved state.
                try
                {
                    using (FileStream fileStream = new FileStream(binPath, FileMode.Open, FileAccess.Read))
                    {
                        // Create the deserializer and read the cached feeds.
                        BinaryFormatter deserializer = new BinaryFormatter();

                        int numFeeds = (int)deserializer.Deserialize(fileStream);
                        for (int i = 0; i < numFeeds; i++)
                        {
                            FeedEntry newFeed = (FeedEntry)deserializer.Deserialize(fileStream);
                            recoveredFeeds.Add(newFeed);
                        }
                    }
                }
                catch (Exception err)
                {
                    Trace.WriteLine(DebugHelper.GetFullErrorDescription(err));
                }

                // Now find existing feeds and update their settings
                // Or find custom feeds and add them
                foreach (FeedEntry cachedFeed in recoveredFeeds)
                {
                    bool found = false;

                    foreach (FeedEntry existingFeed in m_Feeds)
                    {
                        // Matching is by ID only. A cached definition with a higher Version
                        // replaces the built-in one and keeps its recorded Source.
                        if (existingFeed.ID == cachedFeed.ID)
                        {
                            if (existingFeed.Version < cachedFeed.Version)
                                existingFeed.Update(cachedFeed, cachedFeed.Source);

                            // Settings are copied from the cache on every ID match, even when the
                            // definition is not newer. This is how user settings carry over
                            // between runs.
                            existingFeed.Settings = cachedFeed.Settings;
                            found = true;
                            break;
                        }
                    }

                    // An unmatched cached feed, such as one that came from the service in an
                    // earlier run, is rebuilt from its cached copy. The exceptions are custom
                    // feeds from MyFeedsConfig.xml and the personal feed. AddFeedEntry still
                    // rejects it if its script name is taken.
                    if (!found && !"MyFeedsConfig.xml".Equals(cachedFeed.Source)
                        && cachedFeed.ID != FeedManager.PERSONAL_FEED_ID)
                    {
                        FeedEntry newFeedEntry = new FeedEntry(cachedFeed, cachedFeed.Source);
                        AddFeedEntry(newFeedEntry);
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites Feeds.cache in the layout LoadCachedFeedUpdates reads: a count, then the
        /// entries. Entries with ID 100 are not written.
        /// </summary>
        internal void SaveFeedUpdates()
        {
            lock (s_SyncRoot)
            {
                String binPath = Path.GetFullPath(OWConfig.DATABASE_PATH + "\\Feeds.cache");

                try
                {
                    bool saveDummyEntry = false;
                    foreach (FeedEntry existingFeed in m_Feeds)
                    {
                        if (existingFeed.ID == 100)
                        {
                            saveDummyEntry = true;
                            break;
                        }
                    }

                    // When an ID 100 entry is found, the count is lowered by one. For example, 14
                    // feeds including one with ID 100 give a count of 13, followed by 13 entries.
                    int numFeeds = saveDummyEntry ? m_Feeds.Count - 1 : m_Feeds.Count;
                    // FileMode.Create truncates any existing cache, so the file reflects only this
                    // write.
                    using (FileStream fileStream = new FileStream(binPath, FileMode.Create, FileAccess.Write))
                    {
                        // Create the serializer and write the feeds.
                        BinaryFormatter serializer = new BinaryFormatter();

                        serializer.Serialize(fileStream, numFeeds);
                        foreach (FeedEntry existingFeed in m_Feeds)
                        {
                            if (existingFeed.ID != 100)
                            {
                                serializer.Serialize(fileStream, existingFeed);
                            }
                        }

                        fileStream.Flush();
                    }
                }
                catch (Exception saveErr)
                {
                    Trace.WriteLine(DebugHelper.GetFullErrorDescription(saveErr));

                    // After a failed write, the file is deleted rather than left half-written, so
                    // the next start finds no cache and keeps only the built-in feed state.
                    if (File.Exists(binPath))
                        File.Delete(binPath);
                }
            }
        }

        /// <summary>
        /// Returns the first feed whose ScriptName equals the argument, using a case-sensitive
        /// comparison, or null if none does.
        /// </summary>
        public FeedEntry GetFeedByScriptName(string scriptName)
        {
            foreach (FeedEntry feed in m_Feeds)
            {
                if (feed.ScriptName.Equals(scriptName))
                    return feed;
            }

            return null;
        }
        /// <summary>
        /// Falls back to returning the argument itself when no feed matches, so callers get the
        /// script name in place of a title.
        /// </summary>
        public string GetFeedTitleByScriptName(string scriptName)
        {
            foreach (FeedEntry feed in m_Feeds)
            {
                if (feed.ScriptName.Equals(scriptName))
                    return feed.Title;
            }

            return scriptName;
        }
        /// <summary>
        /// Same fallback as the title lookup: when no feed matches, the script name is returned as
        /// the short name.
        /// </summary>
        public string GetFeedShortNameByScriptName(string scriptName)
        {
            foreach (FeedEntry feed in m_Feeds)
            {
                if (feed.ScriptName.Equals(scriptName))
                    return feed.ShortName;
            }

            return scriptName;
        }
        /// <summary>
        /// Returns the first feed with this ID, or null if none has it. If entries share an ID, the
        /// earlier one in m_Feeds wins.
        /// </summary>
        public FeedEntry GetFeedById(int feedId)
        {
            foreach (FeedEntry feed in m_Feeds)
            {
                if (feed.ID == feedId)
                    return feed;
            }

            return null;
        }

        #region IComparer<FeedEntry> Members

        /// <summary>
        /// Feeds with ID 1 sort after everything, then ID 8, and all other feeds come before them
        /// in descending ID order. For example, IDs 5, 1, 12 and 8 sort as 12, 5, 8, 1.
        /// </summary>
        int IComparer<FeedEntry>.Compare(FeedEntry x, FeedEntry y)
        {
            if (x.ID == 1)
                return 1;
            if (y.ID == 1)
                return -1;

            if (x.ID == 8)
                return 1;
            if (y.ID == 8)
                return -1;

            return y.ID.CompareTo(x.ID); // Sort by ID descending
        }
        #endregion
        #endregion
    }
}
