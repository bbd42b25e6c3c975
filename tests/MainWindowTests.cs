using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using AlriLin.Core.Data;
using AlriLin.Core.Events;
using OccultWatcher;
using OccultWatcher.Config;
using OccultWatcher.Planning;
using OccultWatcher.Workers;
using Shared.Notification;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The main window changes what other tests read (the saved settings, the user-horizon file
    /// it creates, the binary-asteroid list it loads): a test class that starts it puts all back.
    /// </summary>
    public abstract class MainWindowState : IDisposable
    {
        private static readonly string s_SettingsFile = Path.GetFullPath(OWConfig.DATABASE_PATH + "\\OccultWatcher.xml");
        private static readonly string s_HorizonFile = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "\\UserHorizon.txt");
        private readonly byte[] m_Settings;
        private readonly byte[] m_Horizon;

        protected MainWindowState()
        {
            m_Settings = File.Exists(s_SettingsFile) ? File.ReadAllBytes(s_SettingsFile) : null;
            m_Horizon = File.Exists(s_HorizonFile) ? File.ReadAllBytes(s_HorizonFile) : null;
            File.Delete(s_HorizonFile);
            NewUserHorizon();

            // What the window fetches at its start (feed updates, light curves, cameras, map
            // markers) goes to the planner's host: here a closed port on 127.0.0.1.
            OWConfig.Instance.Load();
            OWConfig.Instance.PlannerWebServiceUrl = "http://127.0.0.1:9/OccultPlanner/Service.asmx";
            OWConfig.Instance.Save();
        }

        private static void NewUserHorizon()
        {
            typeof(UserHorizon).GetField("Instance").SetValue(null, Activator.CreateInstance(typeof(UserHorizon), true));
        }

        public void Dispose()
        {
            if (m_Settings != null) File.WriteAllBytes(s_SettingsFile, m_Settings); else File.Delete(s_SettingsFile);
            OWConfig.Instance.Load();
            File.Delete(s_HorizonFile);
            NewUserHorizon();
            if (m_Horizon != null) File.WriteAllBytes(s_HorizonFile, m_Horizon);
            typeof(OccultWatcher.WebQueries.DoubleAsteroidEntry).GetField("s_Entries", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
    }

    /// <summary>
    /// The main window from its start, over a data store filled the way a gathering fills it:
    /// tests/data/events_sample.txt holds four OCCELMNT blocks (the block of occelmnt_sample.txt
    /// and three variants), dated ten days ahead when stored. The home site is on the path of
    /// (1234) Testasteroid; (2345) Faintone is too faint (combined magnitude ~15, limit 14),
    /// (3456) Farone passes ~3000 km away, and (4567) Lowone comes from a feed (EAON) whose filter
    /// asks for the star above 89° (it stands at ~84°).
    /// </summary>
    [Collection("OWConfig")]
    public class MainWindowTests : MainWindowState
    {
        internal const string PRIMARY_SCRIPT = "Asteroid Occultations";
        internal const string EAON_SCRIPT = "EAON";
        private static bool s_Filled;

        /// <summary>
        /// Stores the sample blocks as a feed script does: ParseOCCELMNT fills the data entry,
        /// DataManager saves it and EventManager records the event of a new one (a stored one is
        /// updated, so the sample can be dated anew).
        /// </summary>
        internal static void FillSampleStore(DateTime eventDate)
        {
            string[] lines = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "events_sample.txt"))
                .Split(new[] { "\r\n" }, StringSplitOptions.None);
            for (int i = 0; i + 10 <= lines.Length; i += 10)
            {
                string[] block = lines.Skip(i).Take(10).ToArray();
                block[0] = " " + eventDate.ToString("yyyy MMM dd", CultureInfo.InvariantCulture).ToUpperInvariant();
                string script = i / 10 == 3 ? EAON_SCRIPT : PRIMARY_SCRIPT;

                XmlDocument doc = new XmlDocument();
                doc.LoadXml(string.Format(CultureInfo.InvariantCulture, "<DataEntry Id='OCC-{0}' TimeStamp='{1}' LastUpdated='{1}' Expires='{2}'/>",
                    block[1].Substring(0, 6).Trim(), DateTime.Now.ToString(CultureInfo.InvariantCulture),
                    eventDate.AddDays(1).ToString(CultureInfo.InvariantCulture)));
                ParseOCCELMNT parse = new ParseOCCELMNT();
                parse.SetParameterValue("DataEntryXmlElement", doc.DocumentElement);
                parse.SetParameterValue("TextData", string.Join("\r\n", block));
                parse.Invoke();
                int version = DataManager.Instance.SaveDataEntry(script, doc);
                if (version == 1)
                    EventManager.Intance.RaiseOnDataEntryCreatedEvent(script, doc, version);
            }
        }

        /// <summary>
        /// Settings as a user leaves them: the home site on Testasteroid's centre line, the two
        /// feeds of the sample enabled, EAON asking for the star above 89°; then the store.
        /// </summary>
        internal static void PrepareSampleSettingsAndStore()
        {
            OWConfig cfg = OWConfig.Instance;
            cfg.Load();
            cfg.HomeSite.Latitude = 25.7780;
            cfg.HomeSite.Longitude = 36.4233;
            cfg.AddFeedIndex(1);
            cfg.AddFeedIndex(5);
            cfg.PlannerAccountName = null;
            OWEventsFilter eaon = new OWEventsFilter();
            eaon.FeedID = 5;
            eaon.StarAltitudeLimit = 89;
            var filters = (Dictionary<int, OWEventsFilter>)typeof(OWConfig).GetField("m_FeedFilters", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cfg);
            filters[5] = eaon;
            cfg.Save();

            if (!s_Filled)
            {
                FillSampleStore(DateTime.UtcNow.Date.AddDays(10));
                s_Filled = true;
            }
        }

        internal static void Pump(Func<bool> until, int timeoutMs = 30000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!until() && sw.ElapsedMilliseconds < timeoutMs)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Waits until EventsFilter has checked the four sample events and every one it let
        /// through is listed.
        /// </summary>
        private static void WaitForList(frmMain main)
        {
            Pump(() => EventsFilter.Instance.ProcessedEventsThisRun >= 4);
            Pump(() => false, 500);
        }

        private static List<string> Listed(frmMain main)
        {
            return main.m_Occultations.lvEvents.Items.Cast<ListViewItem>().Select(i => ((EventEntry)i.Tag).AsteroidName).ToList();
        }

        /// <summary>
        /// Answers the message boxes the window shows (Yes or OK) and keeps their texts.
        /// </summary>
        internal sealed class DialogAnswerer : IDisposable
        {
            public readonly List<string> Texts = new List<string>();
            private readonly System.Windows.Forms.Timer m_Timer = new System.Windows.Forms.Timer();

            public DialogAnswerer(Form main)
            {
                m_Timer.Interval = 100;
                m_Timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (f == main || !f.Visible || !f.GetType().Name.Contains("MessageBox"))
                            continue;
                        Texts.Add(string.Join(" ", AllText(f)));
                        Button b = AllControls(f).OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == "Yes")
                            ?? AllControls(f).OfType<Button>().First();
                        b.PerformClick();
                    }
                };
                m_Timer.Start();
            }

            private static IEnumerable<Control> AllControls(Control c)
            {
                foreach (Control child in c.Controls)
                {
                    yield return child;
                    foreach (Control grand in AllControls(child))
                        yield return grand;
                }
            }

            private static IEnumerable<string> AllText(Form f)
            {
                // Mono's message box draws its text itself and keeps it in a field.
                foreach (FieldInfo fi in f.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance))
                    if (fi.FieldType == typeof(string))
                        yield return fi.GetValue(f) as string;
                yield return f.Text;
            }

            public void Dispose()
            {
                m_Timer.Dispose();
            }
        }

        /// <summary>
        /// Runs a call during which a dialog of type T opens; answer closes it.
        /// </summary>
        internal static void WithDialog<T>(Action call, Action<T> answer) where T : Form
        {
            HashSet<Form> seen = new HashSet<Form>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (T f in Application.OpenForms.OfType<T>().ToArray())
                        if (f.Visible && seen.Add(f))
                            answer(f);
                };
                timer.Start();
                call();
            }
        }

        internal static frmMain Start()
        {
            PrepareSampleSettingsAndStore();
            frmMain main = new frmMain();
            main.Show();
            WaitForList(main);
            return main;
        }

        [Fact]
        public void ListShowsOnlyTheEventsThatPassTheFilterAndSelectionFillsTheDetails()
        {
            using (frmMain main = Start())
            {
                Assert.Equal(new[] { "(1234) Testasteroid" }, Listed(main));

                Occultations occ = main.m_Occultations;
                Assert.False(occ.pnlEventDetails.Visible);
                occ.lvEvents.Items[0].Selected = true;
                Pump(() => occ.pnlEventDetails.Visible, 5000);
                Assert.True(occ.pnlEventDetails.Visible);
                Assert.StartsWith("4.8", occ.lblStarMagnitude.Text.Trim());
                // Closest approach at the home site: 20:00 UT less the ~10 s the shadow takes from the Earth's centre line.
                Assert.Matches(@"19:59:[45]\d", occ.lblEventTime.Text);
                Assert.NotEqual(string.Empty, occ.lblStarAltitude.Text);
                main.Close();
            }
        }

        /// <summary>
        /// A new user reads English texts, not text keys: the list's column headers, and the
        /// details caption naming the event's asteroid and star.
        /// </summary>
        [Fact]
        public void ColumnHeadersAndDetailsCaptionAreEnglishTexts()
        {
            using (frmMain main = Start())
            {
                Occultations occ = main.m_Occultations;
                Assert.All(occ.lvEvents.Columns.Cast<ColumnHeader>(), c => Assert.DoesNotMatch(@"^[\w-]+(\.[\w-]+)+$", c.Text));
                occ.lvEvents.Items[0].Selected = true;
                Pump(() => occ.pnlEventDetails.Visible, 5000);
                EventEntry evt = (EventEntry)occ.lvEvents.Items[0].Tag;
                Assert.Equal("(1234) Testasteroid occults " + evt.StarName, PlannerTests.Field<TextBox>(occ, "txtCaption").Text);
                main.Close();
            }
        }

        [Fact]
        public void DeleteHidesAnEventAndCtrlShiftZBringsItBack()
        {
            using (frmMain main = Start())
            using (DialogAnswerer answerer = new DialogAnswerer(main))
            {
                Occultations occ = main.m_Occultations;
                MethodInfo keyDown = typeof(Occultations).GetMethod("lvEvents_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
                occ.lvEvents.Items[0].Selected = true;
                Pump(() => occ.pnlEventDetails.Visible, 5000);

                keyDown.Invoke(occ, new object[] { occ.lvEvents, new KeyEventArgs(Keys.Delete) });
                WaitForList(main);
                Assert.Single(answerer.Texts);
                Assert.Empty(Listed(main));
                Assert.False(occ.pnlEventDetails.Visible);

                // Reloading keeps it hidden; Ctrl+Shift+Z shows it again.
                main.LoadEvents(0);
                WaitForList(main);
                Assert.Empty(Listed(main));
                keyDown.Invoke(occ, new object[] { occ.lvEvents, new KeyEventArgs(Keys.Z | Keys.Control | Keys.Shift) });
                WaitForList(main);
                Assert.Equal(2, answerer.Texts.Count);
                Assert.Equal(new[] { "(1234) Testasteroid" }, Listed(main));
                main.Close();
            }
        }

        /// <summary>
        /// Add to 'My Events' > follow-up puts the row under "Events for Follow-up"; undoing it
        /// puts it back under "Events".
        /// </summary>
        [Fact]
        public void FollowUpFromTheListMenuMovesTheRowToItsGroupAndBack()
        {
            using (frmMain main = Start())
            {
                Occultations occ = main.m_Occultations;
                ListViewItem row = occ.lvEvents.Items[0];
                row.Selected = true;
                Pump(() => occ.pnlEventDetails.Visible, 5000);

                PlannerTests.Field<ToolStripMenuItem>(occ, "miAddEventForFollowUp").PerformClick();
                Assert.Equal("Events for Follow-up", row.Group.Header);
                PlannerTests.Field<ToolStripMenuItem>(occ, "miUndoFollowUpEvent").PerformClick();
                Assert.Equal("Events", row.Group.Header);
                main.Close();
            }
        }

        /// <summary>
        /// A home site set through the Settings menu's options is saved, and the list loaded
        /// again for it: Testasteroid's path does not reach Kiama.
        /// </summary>
        [Fact]
        public void HomeSiteSetInTheOptionsIsSavedAndTheListReloadedForIt()
        {
            using (frmMain main = Start())
            {
                ToolStripMenuItem settings = (ToolStripMenuItem)main.MainMenuStrip.Items[1];
                WithDialog<frmOptions>(() => settings.DropDownItems[0].PerformClick(), f =>
                {
                    f.tbxLongitude.Text = "+150 51 30";
                    f.tbxLatitude.Text = "-34.6712";
                    f.btnOK.PerformClick();
                });
                WaitForList(main);
                Assert.Empty(Listed(main));
                OWConfig.Instance.Load();
                Assert.Equal(150.858333, OWConfig.Instance.HomeSite.Longitude, 5);
                main.Close();
            }
        }

        /// <summary>
        /// The reminder window's "view event" selects the event in the list and shows its details.
        /// </summary>
        [Fact]
        public void ReminderViewEventSelectsTheListedEvent()
        {
            using (frmMain main = Start())
            {
                Occultations occ = main.m_Occultations;
                EventEntry evt = (EventEntry)occ.lvEvents.Items[0].Tag;
                frmReminder window = (frmReminder)typeof(ReminderHost).GetField("m_Reminder", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main.m_Reminders);
                NotificationManager.PostMessage(window, Reminder.MSG_ID_VIEW_EVENT, Service.GetEventKey(evt, Service.EventKeyType.New), evt);
                Pump(() => occ.pnlEventDetails.Visible, 5000);
                Assert.True(occ.lvEvents.Items[0].Selected);
                main.Close();
            }
        }

        /// <summary>
        /// F5 refreshes the feeds; with the unsigned skeleton scripts the refresh shows the cause
        /// the code raised, then lists the events again.
        /// </summary>
        [Fact]
        public void F5RefreshWithTheSkeletonScriptsShowsTheSignatureError()
        {
            using (frmMain main = Start())
            using (DialogAnswerer answerer = new DialogAnswerer(main))
            {
                // F5 pressed in the list, as the window's message loop hands it on.
                Message msg = Message.Create(main.m_Occultations.lvEvents.Handle, 0x100, (IntPtr)Keys.F5, IntPtr.Zero);
                main.m_Occultations.lvEvents.PreProcessMessage(ref msg);
                Pump(() => answerer.Texts.Count > 0);
                Assert.Single(answerer.Texts);
                Assert.Contains("Error refreshing the events.", answerer.Texts[0]);
                Assert.Contains("Signature verification failed!", answerer.Texts[0]);

                // The list is loaded again afterwards, unchanged.
                WaitForList(main);
                Pump(() => false, 1000);
                Assert.Single(answerer.Texts);
                Assert.Equal(new[] { "(1234) Testasteroid" }, Listed(main));
                main.Close();
            }
        }
    }
}
