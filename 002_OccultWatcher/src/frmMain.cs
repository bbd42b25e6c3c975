/*
 * Main window. The constructor loads the configuration, builds the menu and subscribes to
 * notifications from EventsFilter, FeedGatherer and this form. OnLoad loads the add-ins, then the
 * events, and starts the online set-up on a pool thread. LoadEvents clears the list and loads each
 * enabled feed on a pool thread. EventsFilter answers through ReceieveMessage: include messages
 * become rows through IncludeEvent, keyed in m_Rows so one event from several feeds shares a row,
 * revoke messages remove rows, and the all-done message sorts and caches them. Errors from any
 * thread go through ReportError, which traces them and shows them over the window on the UI
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AlriLin.Core.Events;
using AlriLin.Core.Profiles;
using Microsoft.Win32;
using OccultWatcher.Addins;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using OccultWatcher.Feeds;
using OccultWatcher.Math;
using OccultWatcher.Planning;
using OccultWatcher.SDK;
using OccultWatcher.WebQueries;
using OccultWatcher.Workers;
using Shared;
using Shared.Notification;

namespace OccultWatcher
{
    /// <summary>
    /// The main window: hosts the events list (Occultations), loads the add-ins, loads the
    /// stored events through EventsFilter and refreshes the feeds.
    /// </summary>
    public partial class frmMain : Form, INotificationReceiver, IOWHost, IOWResourceProvider
    {
        /// <summary>
        /// Its single value only labels the trace line written by RestartApplication.
        /// </summary>
        internal enum RestartReason
        {
            Restart
        }

        /// <summary>
        /// Set by the constructor and cleared on close; ReportError reads it from any thread to
        /// find a window to show errors over.
        /// </summary>
        private static frmMain s_Instance;

        internal Occultations m_Occultations;
        /// <summary>
        /// Filled once by LoadAddins, then handed to the list, the event receivers, the feed
        /// manager and the Add-ins menu.
        /// </summary>
        internal List<IOWAddin> m_Addins = new List<IOWAddin>();

        private MenuStrip m_Menu;
        private ToolStripMenuItem miFile;
        private ToolStripMenuItem miRefresh;
        private ToolStripMenuItem miExit;
        private ToolStripMenuItem miSettings;
        private ToolStripMenuItem miOptions;
        private ToolStripMenuItem miAdvancedSettings;
        private ToolStripMenuItem miPlannerAccount;
        private ToolStripMenuItem miFeeds;
        private ToolStripMenuItem miServiceMonitor;
        private ToolStripMenuItem miAddins;

        internal ReminderHost m_Reminders;
        /// <summary>
        /// Replaced whenever Advanced Settings closes with OK or Retry, so a changed cursor type
        /// takes effect.
        /// </summary>
        internal GMCursorTypes m_GMCursors;

        /// <summary>
        /// The events of the last load as the filter passed them, kept in Event.CachedEvents.
        /// </summary>
        private List<Event> m_Events = new List<Event>();

        /// <summary>
        /// The rows of the list by event key, so the same event from another feed joins the row.
        /// </summary>
        private Dictionary<string, ListViewItem> m_Rows = new Dictionary<string, ListViewItem>();
        /// <summary>
        /// Guards against a second run starting while one is still going; set and cleared only on
        /// the UI thread.
        /// </summary>
        private bool m_Refreshing;
        /// <summary>
        /// Reset at the start of each refresh, so every refresh reports its first gather error.
        /// </summary>
        private bool m_RefreshErrorReported;
        /// <summary>
        /// The last window state seen, so OnResize announces real state changes and not every
        /// resize.
        /// </summary>
        private FormWindowState m_LastWindowState;

        public frmMain()
        {
            s_Instance = this;
            // Loaded first, because everything below reads OWConfig.Instance.
            OWConfig.Instance.Load();

            // GMCursorTypes leaves its three responses open, and a host gets two connections by
            // default: the markers and the planner calls to the same host need more.
            ServicePointManager.DefaultConnectionLimit = 10;
            FeedWeightingManager.Initialize(null);
            // When the registry key is missing this step is skipped.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\OccultWatcher\LinOccParser"))
            {
                if (key != null)
                    OccultWatcher.LinOccult.LinOccParserConfig.LoadCustomParserEntries(key);
            }
            m_GMCursors = new GMCursorTypes(OWConfig.Instance.GMCursorsType);
            // Loads the cursors of the configured type before any map code can ask for them.
            m_GMCursors.LoadCursors();

            this.Text = "OccultWatcher";
            this.ClientSize = new Size(800, 560);
            this.StartPosition = FormStartPosition.CenterScreen;

            bool resetForm;
            // Added before the menu; the list fills whatever space the menu leaves.
            m_Occultations = new Occultations(out resetForm);
            m_Occultations.Dock = DockStyle.Fill;
            this.Controls.Add(m_Occultations);

            m_Menu = new MenuStrip();
            miFile = new ToolStripMenuItem();
            miRefresh = new ToolStripMenuItem(null, null, miRefresh_Click);
            miRefresh.ShortcutKeys = Keys.F5;
            // Exit closes the form, which runs OnFormClosed.
            miExit = new ToolStripMenuItem(null, null, delegate { Close(); });
            miFile.DropDownItems.AddRange(new ToolStripItem[] { miRefresh, new ToolStripSeparator(), miExit });
            miSettings = new ToolStripMenuItem();
            miSettings.DropDownOpening += miSettings_DropDownOpening;
            miOptions = new ToolStripMenuItem(null, null, miOptions_Click);
            miAdvancedSettings = new ToolStripMenuItem(null, null, miAdvancedSettings_Click);
            miPlannerAccount = new ToolStripMenuItem(null, null, miPlannerAccount_Click);
            miFeeds = new ToolStripMenuItem();
            // Shown once the planner service names the user an administrator.
            miServiceMonitor = new ToolStripMenuItem(null, null, miServiceMonitor_Click);
            miServiceMonitor.Visible = false;
            miSettings.DropDownItems.AddRange(new ToolStripItem[] { miOptions, miAdvancedSettings, miPlannerAccount, new ToolStripSeparator(), miFeeds, miServiceMonitor });
            miAddins = new ToolStripMenuItem();
            m_Menu.Items.Add(miFile);
            m_Menu.Items.Add(miSettings);
            m_Menu.Items.Add(miAddins);
            // Sets every menu caption; it runs again whenever the options change the language.
            LoadLanguageSpecificResources();
            this.MainMenuStrip = m_Menu;
            // The menu was added after the Fill-docked list, so it is laid out first and keeps the
            // top strip.
            this.Controls.Add(m_Menu);

            // Messages from these senders arrive in ReceieveMessage until OnFormClosed
            // unsubscribes.
            NotificationManager.Subscribe(this, typeof(EventsFilter));
            NotificationManager.Subscribe(this, typeof(FeedGatherer));
            // Occultations posts 7 as the main form when the columns of the list changed.
            NotificationManager.Subscribe(this, typeof(frmMain), 7);

            // A reminder's "view event" calls back ViewEventFromReminder with the event's key.
            m_Reminders = new ReminderHost(ViewEventFromReminder);
        }

        /// <summary>
        /// Each caption has an English default, used when the current translation has no entry for
        /// it.
        /// </summary>
        private void LoadLanguageSpecificResources()
        {
            OccultWatcher.Core.ILanguageManager lang = LanguageManagerFactory.LanguageManager;
            miFile.Text = lang.GetString("MainForm.miFile", "&File");
            miRefresh.Text = lang.GetString("MainForm.miRefresh", "&Refresh Events");
            miExit.Text = lang.GetString("MainForm.miExit", "E&xit");
            miSettings.Text = lang.GetString("MainForm.miSettings", "&Settings");
            miOptions.Text = lang.GetString("MainForm.miOptions", "&Options...");
            miAdvancedSettings.Text = lang.GetString("MainForm.miAdvancedSettings", "&Advanced Settings...");
            miPlannerAccount.Text = lang.GetString("MainForm.miPlannerAccount", "Occult &Planner Account...");
            miFeeds.Text = lang.GetString("MainForm.miFeeds", "&Feed Properties");
            miServiceMonitor.Text = lang.GetString("MainForm.miServiceMonitor", "Service &Monitor...");
            miAddins.Text = lang.GetString("MainForm.miAddins", "&Add-ins");
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Runs before add-ins and events are loaded, so they see the upgraded state.
            UpgradeTasks.RunUpgradeTasks(this);
            Cursor = Cursors.Default;
            EventsFilter filter = EventsFilter.Instance;

            // Before the first LoadEvents, so add-in feeds are among the feeds it reads and add-in
            // receivers get the loading messages.
            LoadAddins();
            // Baseline for OnResize; without it the first resize would be announced as a state
            // change.
            m_LastWindowState = WindowState;
            LoadEvents(0);
            Utils.DisplayReleaseCompilationWarnings();

            // What goes online runs off the UI thread, and without a server it ends in the trace.
            ThreadPool.QueueUserWorkItem(delegate
            {
                // Each set-up step has its own try, so one that fails does not skip the others.
                try
                {
                    LCDBDataManager.InitLCDBFileFirstTime();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
                }
                try
                {
                    VideoCameraDataManager.InitVideoCameraDataFileFirstTime();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
                }
                try
                {
                    Service service = new Service();
                    // With no connection the work ends quietly; the feeds are simply not updated
                    // online.
                    if (!service.IsConnectionAvailable)
                        return;
                    FeedManager.Instance.OnlineUpdate();
                    // The role checks need a planner account; without one the work stops after the
                    // feed update.
                    if (string.IsNullOrEmpty(OWConfig.Instance.PlannerAccountName))
                        return;
                    bool isAdmin = service.IsAdmin();
                    bool isCoordinator = service.IsCoordinator();
                    // The results are applied on the UI thread, which owns the menu and the list.
                    BeginInvoke(new MethodInvoker(delegate
                    {
                        miServiceMonitor.Visible = isAdmin;
                        m_Occultations.m_CurrentUserIsCoordinator = isCoordinator;
                        OWUpgradeHelper.UpgradeNewAccountInfo(this, true, service);
                    }));
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
                }
            });
        }

        /// <summary>
        /// Loads every add-in beside the program: each type implementing IOWAddin in an assembly
        /// that references the SDK. An add-in that fails to load is traced and left out.
        /// </summary>
        private void LoadAddins()
        {
            // References are compared by simple name, so any build of the SDK counts.
            string sdkName = typeof(IOWAddin).Assembly.GetName().Name;
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                try
                {
                    Assembly asm = Assembly.LoadFrom(file);
                    // The SDK's own assembly sits in the same folder and has to be skipped.
                    if (asm == typeof(IOWAddin).Assembly)
                        continue;
                    bool usesSdk = false;
                    foreach (AssemblyName reference in asm.GetReferencedAssemblies())
                        usesSdk |= reference.Name == sdkName;
                    if (!usesSdk)
                        continue;

                    // An exception anywhere below ends the reading of that assembly; add-ins it
                    // already added stay in m_Addins.
                    foreach (Type t in asm.GetTypes())
                    {
                        if (t.IsClass && !t.IsAbstract && typeof(IOWAddin).IsAssignableFrom(t))
                        {
                            // Needs a public parameterless constructor. Each add-in is initialized
                            // with this form as its host before it is added.
                            IOWAddin addin = (IOWAddin)Activator.CreateInstance(t);
                            addin.InitializeAddin(this);
                            m_Addins.Add(addin);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Add-in " + file + ": " + DebugHelper.GetFullErrorDescription(ex));
                }
            }

            // Registered after the loop, so every consumer gets the full list at once.
            m_Occultations.RegisterAddinsAndBuildPopupMenu(m_Addins);
            EventReceiversManager.RegisterAddins(m_Addins, this);
            FeedManager.Instance.LoadAddinFeeds(m_Addins);

            miAddins.DropDownItems.Clear();
            foreach (IOWAddin addin in m_Addins)
            {
                OWAddinInfo info = addin.GetAddinInfo();
                ToolStripMenuItem mi = new ToolStripMenuItem(info.Name, info.Icon, miAddin_Click);
                mi.Tag = addin;
                // Add-ins that cannot be configured are listed, but their item is disabled.
                mi.Enabled = info.CanConfigure;
                miAddins.DropDownItems.Add(mi);
            }
            // The menu is hidden when no add-in loaded.
            miAddins.Visible = m_Addins.Count > 0;
        }

        private void miAddin_Click(object sender, EventArgs e)
        {
            // The add-in was stored in Tag when its menu item was created.
            IOWAddin addin = (IOWAddin)((ToolStripMenuItem)sender).Tag;
            try
            {
                // A failing Configure is reported and does not end the program.
                addin.Configure(this);
            }
            catch (Exception ex)
            {
                ReportError("Error configuring the add-in.", ex);
            }
        }

        /// <summary>
        /// Lists the stored events of the enabled feeds again. Mode 1 follows hiding an event,
        /// mode 3 first shows the hidden events again; any other mode simply reloads.
        /// </summary>
        internal void LoadEvents(int mode)
        {
            // The enabled feeds are fixed here on the UI thread; the background loop below works
            // from this list.
            List<FeedEntry> feeds = new List<FeedEntry>();
            foreach (FeedEntry feed in FeedManager.Instance.Feeds)
                if (OWConfig.Instance.IsFeedEnabled(feed.ID))
                    feeds.Add(feed);

            // Mode 3 drops the hidden flag from every stored event of each enabled feed. Only
            // events that had the flag are saved, and the values are copied so the loop does not
            // run over the live collection.
            if (mode == 3)
            {
                foreach (FeedEntry feed in feeds)
                {
                    GathererEvents ge = OWProfile.ProfileEventProps(feed.ScriptName);
                    if (ge == null)
                        continue;
                    foreach (EventProperties props in new List<EventProperties>(ge.EventsData.Values))
                    {
                        if (props.Properties.Remove("IgnoreUnlessUpdated"))
                            props.Save();
                    }
                }
            }

            // The same lock as the list code in Occultations, so list changes from other threads
            // do not interleave with this clear.
            lock (m_Occultations.m_SyncRoot)
            {
                // Under Mono Items.Clear() raises no SelectedIndexChanged; clearing the selection
                // first lets the list's handler hide the details of the event no longer listed.
                m_Occultations.lvEvents.SelectedItems.Clear();
                m_Occultations.lvEvents.Items.Clear();
                m_Occultations.lvEvents.Groups.Clear();
                // Cleared together with the list, so no key points to a row that is gone.
                m_Rows.Clear();
            }
            // A new list, not Clear: the previous load handed its list to Event.CachedEvents, and
            // this leaves that list as it was.
            m_Events = new List<Event>();

            EventsFilter.Instance.ProcessedEventsThisRun = 0;
            EventsFilter.Instance.InsertedEventsThisRun = 0;
            NotificationManager.PostMessage(this, 5, feeds.Count, null);
            // Add-ins are told a load starts before any event arrives.
            NotificationManager.PostMessage(this, EventReceiversManager.MSG_LOADING_EVENTS, null, new OWEventArguments(OWEventType.LoadingEvents, null, null));

            ThreadPool.QueueUserWorkItem(delegate
            {
                foreach (FeedEntry feed in feeds)
                {
                    try
                    {
                        // The feeds load one after another on a single pool thread, and a feed
                        // that throws is reported while the others still load. The return value is
                        // not used here.
                        EventManager.Intance.GetCurrentEvents(feed.ScriptName, OWConfig.Instance.HowManyDaysAhead, 1);
                    }
                    catch (Exception ex)
                    {
                        ReportError("Error loading the events of " + feed.Title, ex);
                    }
                }
            });

            // The station counts of the events come from the planner beside the listing; message 8
            // hands them to the list (rows listed later take them from there).
            if (!string.IsNullOrEmpty(OWConfig.Instance.PlannerAccountName))
            {
                // Runs beside the event load; without a connection nothing is posted, and failures
                // are only traced.
                ThreadPool.QueueUserWorkItem(delegate
                {
                    try
                    {
                        Service service = new Service();
                        if (service.IsConnectionAvailable)
                            NotificationManager.PostMessage(m_Occultations, 8, service.GetAllEventsInfo(false), null);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
                    }
                });
            }
        }

        /// <summary>
        /// True when the user hid the event (Delete in the list) and no newer version came since.
        /// </summary>
        private static bool IsHidden(EventEntry evt)
        {
            GathererEvents ge = OWProfile.ProfileEventProps(evt.ScriptName);
            EventProperties props = ge != null ? ge[evt.EventId] : null;
            // A missing property set or a flag that is not set means the event is shown.
            if (props == null || !props.GetBoolean("IgnoreUnlessUpdated"))
                return false;
            object lastVersion = props["LastVersion"];
            // Hidden at LastVersion 3: version 3 stays hidden and version 4 shows again. With no
            // LastVersion stored, every version stays hidden.
            return lastVersion == null || evt.Version <= Convert.ToInt32(lastVersion);
        }

        private void IncludeEvent(EventEntry evt, LimitType limitType, PathInterpolator.PathDistances distances)
        {
            // Path and limit are stored on the event before the cache gets it, so hidden events
            // are announced to the cache too.
            evt.PathDistances = distances;
            evt.LimitType = limitType;
            MyEventsCache.Instance.AnnounceLoadedEvent(evt);
            if (IsHidden(evt))
                return;

            ListView lv = m_Occultations.lvEvents;
            // The Old key type groups rows, while ViewEventFromReminder finds rows by the New key
            // type.
            string key = Service.GetEventKey(evt, Service.EventKeyType.Old);
            ListViewItem item;
            if (m_Rows.TryGetValue(key, out item))
            {
                // The same event from another feed: the row shows the most reliable prediction.
                EventEntry listed = (EventEntry)item.Tag;
                // A repeat from the same feed is dropped, so no row or cross-link is duplicated.
                if (listed.ScriptName == evt.ScriptName)
                    return;
                // Linked in both directions, so each event's details list the other feed.
                listed.OtherFeedsListingThisEvent.Add(evt);
                evt.OtherFeedsListingThisEvent.Add(listed);
            }
            else
            {
                // One empty sub-item per column, so each column can be filled by its index.
                item = new ListViewItem(new string[lv.Columns.Count]);
                item.Tag = evt;
            }

            // A merged row keeps the values of its Tag event, the one listed first; the newcomer
            // is only linked to it.
            EventEntry rowEvent = (EventEntry)item.Tag;
            for (int i = 0; i < lv.Columns.Count; i++)
            {
                // Columns without an EventColumn tag stay blank.
                EventColumn ec = lv.Columns[i].Tag as EventColumn;
                if (ec != null)
                    ec.SetValue(item.SubItems[i], rowEvent, rowEvent.LimitType, m_Occultations.m_AllServerEventsInfo);
            }

            // A row not yet in a ListView is new; a merged row is already listed and is only
            // refreshed.
            if (item.ListView == null)
            {
                lock (m_Occultations.m_SyncRoot)
                {
                    lv.Items.Add(item);
                    m_Occultations.SetEventGroup(item, evt);
                    m_Rows[key] = item;
                }
            }

            // Posted for new and merged rows, but not for hidden events or same-feed repeats.
            NotificationManager.PostMessage(this, EventReceiversManager.MSG_EVENT_ADDED, null, new AddinEventEntry(evt));
        }

        private void RevokeEvent(string dataEntryId, long asteroidNumber)
        {
            // m_Rows is copied because matching rows are removed from it during the loop.
            foreach (KeyValuePair<string, ListViewItem> row in new List<KeyValuePair<string, ListViewItem>>(m_Rows))
            {
                EventEntry evt = (EventEntry)row.Value.Tag;
                // Every row matching both values is removed; only each row's own event is checked,
                // not its linked events.
                if (evt.DataEntryId == dataEntryId && evt.AsteroidNumber == asteroidNumber)
                {
                    lock (m_Occultations.m_SyncRoot)
                    {
                        row.Value.Remove();
                        m_Rows.Remove(row.Key);
                    }
                }
            }
        }

        void INotificationReceiver.ReceieveMessage(NotificationMessage message, MessageDeliveryOptions deliveryFlags)
        {
            if (message.Sender is EventsFilter)
            {
                if (message.MessageId == EventsFilter.MSGID_INCLUDE_EVENT)
                {
                    // Message carries the event and its limit type, and Argument carries the path
                    // entry and its distances.
                    KeyValuePair<EventEntry, LimitType> evt = (KeyValuePair<EventEntry, LimitType>)message.Message;
                    KeyValuePair<PathInterpolator.PathEntry, PathInterpolator.PathDistances> path =
                        (KeyValuePair<PathInterpolator.PathEntry, PathInterpolator.PathDistances>)message.Argument;
                    // Added before listing, so the cached events include hidden events and any
                    // that fail to list.
                    m_Events.Add(new Event(evt, path));
                    try
                    {
                        IncludeEvent(evt.Key, evt.Value, path.Value);
                    }
                    catch (Exception ex)
                    {
                        ReportError("Error listing " + evt.Key.AsteroidName, ex);
                    }
                }
                else if (message.MessageId == EventsFilter.MSGID_REVOKE_EVENT)
                {
                    RevokeEvent((string)message.Message, Convert.ToInt64(message.Argument));
                }
                else if (message.MessageId == EventsFilter.MSGID_ALL_EVENTS_DONE)
                {
                    // The list is sorted once at the end instead of after every insert.
                    m_Occultations.SortByLastSortedColumn();
                    // From here on the cache and this form share the same list.
                    Event.CachedEvents = m_Events;
                    NotificationManager.PostMessage(this, EventReceiversManager.MSG_EVENTS_LOADED, null, new OWEventArguments(OWEventType.EventsLoaded, null, null));
                }
            }
            else if (message.Sender is FeedGatherer)
            {
                // Only the first gather error of a refresh is shown.
                if (message.MessageId == FeedGatherer.MSGID_GATHER_FEED_ERROR && !m_RefreshErrorReported)
                {
                    // A refresh reports its first error only; the others follow from the same cause.
                    m_RefreshErrorReported = true;
                    // An Argument that is not an Exception becomes null, and ReportError then
                    // shows the context alone.
                    ReportError(LanguageManagerFactory.LanguageManager.GetString("MainForm.msgErrorRefreshing", "Error refreshing the events."), message.Argument as Exception);
                }
            }
            else if (message.Sender is frmMain && message.MessageId == 7)
            {
                // A column change reloads everything, so every row gets values for the new
                // columns.
                LoadEvents(0);
            }
        }

        private void miRefresh_Click(object sender, EventArgs e)
        {
            RefreshFeeds();
        }

        /// <summary>
        /// Runs all feeds off the UI thread, then lists the events again.
        /// </summary>
        internal void RefreshFeeds()
        {
            // A second F5 during a run is ignored; the menu item is disabled until the run ends.
            if (m_Refreshing)
                return;
            m_Refreshing = true;
            m_RefreshErrorReported = false;
            miRefresh.Enabled = false;

            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    // The finally block reloads even after an error, so the list shows whatever
                    // the gatherer stored.
                    new FeedGatherer().RunAllFeeds(null);
                }
                catch (Exception ex)
                {
                    ReportError("Error refreshing the events.", ex);
                }
                finally
                {
                    // Back on the UI thread, which owns the menu and the flag.
                    BeginInvoke(new MethodInvoker(delegate
                    {
                        m_Refreshing = false;
                        miRefresh.Enabled = true;
                        LoadEvents(0);
                    }));
                }
            });
        }

        /// <summary>
        /// The reminder window's "view event": selects the event in the list and brings the
        /// window forward.
        /// </summary>
        private void ViewEventFromReminder(string eventKey, EventEntry evt)
        {
            if (WindowState == FormWindowState.Minimized)
                WindowState = FormWindowState.Normal;
            // This is the helper below: it activates the form, which works only for a window of
            // this process.
            SetForegroundWindow(Handle);

            ListView lv = m_Occultations.lvEvents;
            foreach (ListViewItem item in lv.Items)
            {
                // Rows are matched by the New key type, and only the first match is selected.
                if (Service.GetEventKey((EventEntry)item.Tag, Service.EventKeyType.New) == eventKey)
                {
                    lv.SelectedItems.Clear();
                    item.Selected = true;
                    item.Focused = true;
                    item.EnsureVisible();
                    lv.Focus();
                    break;
                }
            }
        }

        private void miOptions_Click(object sender, EventArgs e)
        {
            // Kept so the captions are redone only when the language changed.
            int language = OWConfig.Instance.OWLanguage;
            using (frmOptions f = new frmOptions())
            {
                if (f.ShowDialog(this) != DialogResult.OK)
                    return;
            }
            if (OWConfig.Instance.OWLanguage != language)
            {
                LoadLanguageSpecificResources();
                m_Occultations.LoadLanguageSpecificResources();
            }
            m_Occultations.AddOrUpdateObserveFromStationsMenuItems();
            // Every OK reloads the list, whatever changed in the options.
            LoadEvents(0);
        }

        private void miAdvancedSettings_Click(object sender, EventArgs e)
        {
            // Not disposed: that would dispose the data page, one instance for the whole run.
            DialogResult result = new frmAdvancedSettings(this).ShowDialog(this);
            // OK and Retry both reload reminders and cursors; Retry also reloads the events, while
            // OK only redraws the selected event.
            if (result != DialogResult.OK && result != DialogResult.Retry)
                return;

            Reminder.Initialize();
            m_GMCursors = new GMCursorTypes(OWConfig.Instance.GMCursorsType);
            m_GMCursors.LoadCursors();
            if (result == DialogResult.Retry)
            {
                LoadEvents(0);
            }
            else if (m_Occultations.lvEvents.SelectedItems.Count == 1)
            {
                // Selecting the row again draws its details with the new settings.
                ListViewItem item = m_Occultations.lvEvents.SelectedItems[0];
                // Clearing and setting the selection raises the selection events again, so the
                // details are drawn once more.
                item.Selected = false;
                item.Selected = true;
            }
        }

        private void miPlannerAccount_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                Service service = new Service();
                // The second argument is true when no planner account name is stored yet.
                using (frmUserInfo f = new frmUserInfo(service, string.IsNullOrEmpty(OWConfig.Instance.PlannerAccountName)))
                {
                    Cursor = Cursors.Default;
                    // frmUserInfo restarts the program through its owner.
                    if (f.ShowDialog(this) == DialogResult.OK)
                        m_Occultations.AddOrUpdateObserveFromStationsMenuItems();
                }
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                // A SOAP fault shows its detail text when it has one, otherwise its message.
                MessageBox.Show(this, ex.Detail != null ? ex.Detail.InnerText : ex.Message, "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void miSettings_DropDownOpening(object sender, EventArgs e)
        {
            miFeeds.DropDownItems.Clear();
            foreach (FeedEntry feed in FeedManager.Instance.Feeds)
            {
                ToolStripMenuItem mi = new ToolStripMenuItem(feed.Title, null, miFeed_Click);
                mi.Tag = feed;
                miFeeds.DropDownItems.Add(mi);
            }
        }

        private void miFeed_Click(object sender, EventArgs e)
        {
            using (frmFeedProps f = new frmFeedProps((FeedEntry)((ToolStripMenuItem)sender).Tag))
                f.ShowDialog(this);
        }

        private void miServiceMonitor_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                Service service = new Service();
                string pwd;
                // The stored password is decrypted only for this call.
                CryptoHelper.DecryptSymetric(OWConfig.Instance.PlannerPasswordHash, Service.OCCULT_PLANNER_PASS, out pwd);
                Dictionary<string, string> trace = service.GetServiceTrace(OWConfig.Instance.PlannerAccountName, pwd, true);
                Cursor = Cursors.Default;
                using (frmAdminStuff f = new frmAdminStuff(trace))
                    f.ShowDialog(this);
            }
            catch (System.Web.Services.Protocols.SoapException ex)
            {
                MessageBox.Show(this, ex.Detail != null ? ex.Detail.InnerText : ex.Message, "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            catch (Exception ex)
            {
                // Any other failure is shown the same way, with its message only.
                MessageBox.Show(this, ex.Message, "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Closes the program and starts it again.
        /// </summary>
        internal void RestartApplication(RestartReason reason)
        {
            Trace.WriteLine("Restarting OccultWatcher: " + reason);
            // Application.Restart closes the application and starts it again with the same command
            // line.
            Application.Restart();
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            // Add-ins are told each new window location.
            NotificationManager.PostMessage(this, EventReceiversManager.MSG_FORM_MOVED, null, Location);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Only real state changes, such as minimize or maximize, are announced to add-ins.
            if (WindowState != m_LastWindowState)
            {
                m_LastWindowState = WindowState;
                NotificationManager.PostMessage(this, EventReceiversManager.MSG_FORM_STATE_CHANGED, null, WindowState);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Unsubscribed first, so no notification reaches a closed form.
            NotificationManager.Unsubscribe(this, typeof(EventsFilter));
            NotificationManager.Unsubscribe(this, typeof(FeedGatherer));
            NotificationManager.Unsubscribe(this, typeof(frmMain));
            m_Reminders.Dispose();
            base.OnFormClosed(e);
            // Cleared only while it still points to this form, so a newer instance stays
            // registered.
            if (s_Instance == this)
                s_Instance = null;
        }

        #region IOWHost, IOWResourceProvider
        IWin32Window IOWHost.Window
        {
            get { return this; }
        }

        int IOWHost.CurrentLanguage
        {
            get { return OWConfig.Instance.OWLanguage; }
        }

        string IOWResourceProvider.GetResourceString(string resourceName, string defaultValue)
        {
            return LanguageManagerFactory.LanguageManager.GetString(resourceName, defaultValue);
        }
        #endregion

        /// <summary>
        /// Brings the window with the given handle to the front.
        /// </summary>
        internal static bool SetForegroundWindow(IntPtr hWnd)
        {
            // Only a Form of this process can be found from the handle; any other handle gives
            // false and nothing is activated.
            Form form = Control.FromHandle(hWnd) as Form;
            if (form == null)
                return false;
            form.Activate();
            return true;
        }

        /// <summary>
        /// Reports an error from any thread: it is traced, and shown over the main window.
        /// </summary>
        internal static void ReportError(string context, Exception ex)
        {
            // Always traced, even when no window is available to show it.
            Trace.WriteLine(context + ": " + DebugHelper.GetFullErrorDescription(ex));

            frmMain main = s_Instance;
            // Without a live window that has a handle there is nothing to show the message over,
            // so it is only traced.
            if (main == null || main.IsDisposed || !main.IsHandleCreated)
                return;

            // The cause the code raised, not the wrappers around it.
            string text = context + "\r\n\r\n" + (ex != null ? ex.GetBaseException().Message : string.Empty);
            // BeginInvoke lets any thread call this without blocking, and the box shows on the UI
            // thread over the main window.
            main.BeginInvoke(new MethodInvoker(delegate
            {
                MessageBox.Show(main, text, "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }));
        }
    }
}
