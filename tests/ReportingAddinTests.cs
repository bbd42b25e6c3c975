/*
 * Drives the observation-report add-in through the real main window in this process. Each test
 * builds the sample store dated so that the test event has started, opens the window, selects the
 * event and clicks menu items, while a timer answers the modal dialogs that open. The registry
 * keys for the add-in's settings and for incoming and used light-curve reports are snapshot when a
 * test starts and written back on dispose. The template folder beside the program is emptied both
 * times. The tests check the written report text, message-box texts, and how light-curve reports
 * are marked used.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlriLin.Core.Events;
using Microsoft.Win32;
using OccultWatcher;
using OccultWatcher.Addins;
using OccultWatcher.Config;
using OccultWatcher.Planning;
using OccultWatcher.Reports;
using OccultWatcher.Reports.TangraEvents;
using StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The observation-report add-in as the main window loads it, reporting from the events menu
    /// on the sample store's (1234) Testasteroid, dated so that the event has started. Its settings
    /// and Tangra reports sit in (Mono's) registry, as the add-in keeps them; each test puts them back.
    /// </summary>
    [Collection("OWConfig")]
    public class ReportingAddinTests : MainWindowState, IDisposable
    {
        /// <summary>
        /// Registry paths under HKEY_CURRENT_USER: the add-in's settings, and the lists of incoming
        /// and of already-used light-curve report files.
        /// </summary>
        const string SETTINGS = @"Software\OccultWatcher", INCOMING = @"Software\OccultWatcherReporting\IncomingEventReports",
            USED = @"Software\OccultWatcherReporting\UsedEventReports";
        /// <summary>
        /// One report folder per test run, named uniquely, for the saved reports and written
        /// light-curve files.
        /// </summary>
        static readonly string s_Dir = Path.Combine(Path.GetTempPath(), "ow-reports-" + Guid.NewGuid().ToString("N"));
        static readonly string s_Templates = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Report Templates");
        // Testasteroid's window opens ~18:00 UT and the list keeps events up to a day old.
        static readonly DateTime s_Started = DateTime.UtcNow.Date.AddDays(DateTime.UtcNow.Hour < 18 ? -1 : 0);
        /// <summary>
        /// Field initializers run before the constructor body, so these snapshots are taken before
        /// TangraReports deletes the reporting subtree.
        /// </summary>
        readonly Dictionary<string, Dictionary<string, object>> m_Registry = new[] { SETTINGS, INCOMING, USED }.ToDictionary(k => k, Values);

        // The sample store dated so that Testasteroid has started (its star ~8° up, under the
        // default limit), with a planner account named, as reporting asks for one.
        public ReportingAddinTests()
        {
            Directory.CreateDirectory(s_Dir);
            Directory.CreateDirectory(s_Templates);
            Templates();
            TangraReports();
            MainWindowTests.PrepareSampleSettingsAndStore();
            MainWindowTests.FillSampleStore(s_Started);
            // A filter for feed 1 is put straight into the private per-feed filter map by
            // reflection, replacing whatever the saved settings held.
            OWEventsFilter filter = new OWEventsFilter();
            filter.FeedID = 1;
            filter.StarAltitudeLimit = 0;
            ((Dictionary<int, OWEventsFilter>)typeof(OWConfig).GetField("m_FeedFilters", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(OWConfig.Instance))[1] = filter;
            OWConfig.Instance.PlannerAccountName = "observer@example.org";
            OWConfig.Instance.Save();
        }

        void IDisposable.Dispose()
        {
            // Clears each key and writes back its snapshot. CreateSubKey also re-creates the keys
            // that TangraReports deleted.
            foreach (var key in m_Registry)
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key.Key))
                {
                    foreach (string name in k.GetValueNames())
                        k.DeleteValue(name);
                    foreach (var value in key.Value)
                        k.SetValue(value.Key, value.Value);
                }
            Templates();
            // Moves the sample store ten days ahead, away from the started date this class uses.
            MainWindowTests.FillSampleStore(DateTime.UtcNow.Date.AddDays(10));
            // The base class's cleanup; this class implements IDisposable.Dispose explicitly, so
            // the call goes to the base.
            Dispose();
            // Clears the cached planner account so the next test starts with no login state.
            Service.s_LastAccountInfo = null;
        }

        static Dictionary<string, object> Values(string key)
        {
            // CreateSubKey opens or creates the key, so a missing key snapshots as empty and is
            // created on restore.
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key))
                return k.GetValueNames().ToDictionary(n => n, n => k.GetValue(n));
        }

        static void Region(ReportingRegion region)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SETTINGS))
                key.SetValue("OWLH_Region", (int)region);
        }

        // The Euraster templates the user keeps beside the program (none clears them).
        static void Templates(params string[] bodies)
        {
            foreach (string file in Directory.GetFiles(s_Templates))
                File.Delete(file);
            for (int i = 0; i < bodies.Length; i++)
                File.WriteAllText(Path.Combine(s_Templates, "Template" + i + ".txt"), bodies[i]);
        }

        // Registers the light-curve reports Tangra left (none clears them).
        static void TangraReports(params EventTimesReport[] reports)
        {
            // Passing false makes a missing tree no error. Both the incoming and the used lists
            // go, so each test starts with no report marked used.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\OccultWatcherReporting", false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(INCOMING))
                for (int i = 0; i < reports.Length; i++)
                {
                    // Each report is saved to its own file in the run folder, and its path is
                    // registered under "report" plus its index.
                    reports[i].ReportFileName = Path.Combine(s_Dir, "tangra" + i + ".xml");
                    reports[i].Save();
                    key.SetValue("report" + i, reports[i].ReportFileName);
                }
        }

        /// <summary>
        /// The main window over the sample store, then the event is selected (its stations loaded
        /// when the test announces one on the stand-in planner).
        /// </summary>
        static frmMain StartOnStartedEvent(Func<string, int> announce = null)
        {
            frmMain main = new frmMain();
            main.Show();
            Occultations occ = main.m_Occultations;
            // Waits until the events list has loaded from the store.
            MainWindowTests.Pump(() => occ.lvEvents.Items.Count > 0);
            if (announce != null)
                announce(Service.GetEventKey(((EventEntry)occ.lvEvents.Items[0].Tag).MostReliablePrediction, Service.EventKeyType.Old));
            occ.lvEvents.Items[0].Selected = true;
            // Selection is done once the add-in entry is set and, when a station was announced,
            // the submitted positions have loaded.
            MainWindowTests.Pump(() => occ.m_CurrentEventAddinEntry != null && (announce == null || PlannerTests.Field<SubmittedPossion[]>(occ, "m_SubmittedPositions") != null));
            return main;
        }

        // Runs a call that opens modal windows (other than message boxes) on this thread; each is
        // handed to answer once.
        static void WithDialogs(Form main, Action call, Action<Form> answer)
        {
            // The timer fires every 100 ms while a dialog stays open; the set makes sure each form
            // is answered only once.
            HashSet<Form> seen = new HashSet<Form>();
            using (Timer timer = new Timer { Interval = 100 })
            {
                // A Windows Forms timer ticks on this thread, and it keeps ticking inside the
                // modal loop that call starts.
                timer.Tick += delegate
                {
                    // Iterates a copy because answering may close forms. Message boxes are left to
                    // the dialog answerer; BeginInvoke runs the answer after the tick returns.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                        if (f != main && f.Visible && !f.GetType().Name.Contains("MessageBox") && seen.Add(f))
                            f.BeginInvoke((Action)(() => answer(f)));
                };
                timer.Start();
                call();
            }
        }

        /// <summary>
        /// Depth-first list of every control nested under c.
        /// </summary>
        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        /// <summary>
        /// Finds the button at any depth; an absent name makes the indexer throw.
        /// </summary>
        static void Click(Form f, string name) => ((Button)f.Controls.Find(name, true)[0]).PerformClick();

        // Answers the save dialog (Mono's own file dialog) with the given path.
        static void SaveAs(Form f, string path)
        {
            // The file-name box is the editable ComboBox of exactly the base type, which rules out
            // derived combo boxes in the dialog.
            All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = path;
            All(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
        }

        // Right-click on the selected event, then "Report Observation".
        static void ReportObservation(frmMain main, Action<Form> answer)
        {
            ContextMenuStrip menu = main.m_Occultations.lvEvents.ContextMenuStrip;
            // The item's state is checked while the menu is open at a point inside the list, and
            // the menu is closed before the item is clicked.
            menu.Show(main.m_Occultations.lvEvents, new Point(20, 40));
            ToolStripItem report = menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Report Observation");
            Assert.True(report.Visible && report.Enabled);
            menu.Close();
            WithDialogs(main, report.PerformClick, answer);
        }

        [Fact]
        public void ReportForAnEventWithoutAnOwnStationIsWrittenFromTheAddinsEurasterTemplate()
        {
            string file = Path.Combine(s_Dir, "euraster.txt");
            using (frmMain main = StartOnStartedEvent())
            using (MainWindowTests.DialogAnswerer answerer = new MainWindowTests.DialogAnswerer(main))
            {
                // Europe and a new (blank) Euraster template, through the Add-ins menu.
                ToolStripMenuItem addins = main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Last();
                // The first form is the add-in's settings window; saving new settings then asks
                // for a configuration name in a second dialog.
                WithDialogs(main, addins.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "IOTA Reporting Add-in for OW").PerformClick, f =>
                {
                    if (f is frmSaveConfigAs)
                    {
                        f.Controls.Find("tbxName", true)[0].Text = "Home";
                        Click(f, "btnOK");
                        return;
                    }
                    f.Controls.Find("tbxObservers", true)[0].Text = "Jane Doe";
                    ((ComboBox)f.Controls.Find("cbxRegion", true)[0]).SelectedIndex = (int)ReportingRegion.Europe;
                    Click(f, "btnNewTemplate");
                    Click(f, "btnOK");
                });

                ReportObservation(main, f => SaveAs(f, file));

                // No station, so no result: the observer completes the opened report.
                string date = s_Started.ToString("d MMMM yyyy", CultureInfo.InvariantCulture);
                // The date, the asteroid, the star and a blank line. Carriage returns are dropped
                // so the comparison holds for either line ending.
                Assert.Equal(date + "\n(1234) Testasteroid\nTYC 1234-00567-1\n\n", File.ReadAllText(file).Replace("\r", ""));
                // Mono opens no text file: the window shows that failure and stays open.
                Assert.All(answerer.Texts, t => Assert.Contains("Access denied", t));
                Assert.True(main.Visible);
                main.Close();
            }
        }

        [Fact]
        public void MissReportedForAnOwnStationWritesANegativeEurasterReport()
        {
            Region(ReportingRegion.Europe);
            // The assert expects "xxxxTIVE" to come out as "NEGATIVE", so that placeholder is
            // where the template's result goes.
            Templates("%EVENT-DATE%|%STAR%|%ASTEROID%|%ASTEROID-NO%|xxxxTIVE");
            string file = Path.Combine(s_Dir, "negative.txt");
            using (StandInServer server = PlannerTests.StartPlanner())
            {
                // Logs in on the local planner so the announced station counts as this user's own.
                PlannerTests.LogIn("me@example.org", "pw");
                // The account review is done: else the window opens it (modal) once it is online.
                OWConfig.Instance.Flags |= 1;
                OWConfig.Instance.Save();
                // Registers a station for the event's key with offset -1, which the distance
                // assert below relies on.
                using (frmMain main = StartOnStartedEvent(key => PlannerTests.Announce("me@example.org", "pw", "Backyard", 36.4f, 25.7f, -1f, key)))
                using (MainWindowTests.DialogAnswerer answerer = new MainWindowTests.DialogAnswerer(main))
                {
                    // Starts at Abort, so reading None afterwards shows that the first click ran
                    // and left the window open.
                    DialogResult unchosen = DialogResult.Abort;
                    var entry = main.m_Occultations.m_CurrentEventAddinEntry;
                    ReportObservation(main, f =>
                    {
                        if (f is frmReportObservation)
                        {
                            // Send before a status is chosen keeps the window open.
                            Click(f, "btnSendReport");
                            unchosen = f.DialogResult;
                            ((ComboBox)f.Controls.Find("cbReportStatus", true)[0]).SelectedIndex = 0;
                            Click(f, "btnSendReport");
                        }
                        else
                            SaveAs(f, file);
                    });

                    Assert.Equal(DialogResult.None, unchosen);
                    // The add-in read the station's distance on Earth: the plane's offset over the scale factor.
                    OccultWatcher.SDK.IOWOwnSubmittedStation station = ((OccultWatcher.SDK.IOWStationInfo)entry).OwnSubmittedStations.Single();
                    // With offset -1 the expected distance is -1 / VerticalScaleFactor, compared
                    // to 4 decimal places.
                    Assert.Equal(-1 / ((OccultWatcher.SDK.IOWAsteroidEvent2)entry).Occelmnt.VerticalScaleFactor, station.Distance, 4);
                    Assert.Contains("Would you like to prepare your official occultation report now?", answerer.Texts[0]);
                    Assert.Equal(s_Started.ToString("d MMMM yyyy", CultureInfo.InvariantCulture) + "|TYC 1234-00567-1|Testasteroid|1234|NEGATIVE", File.ReadAllText(file));
                    main.Close();
                }
            }
        }

        [Fact]
        public void TemplateWithoutAResultFieldIsRefusedWithTheAddinsError()
        {
            // Asia with a template that lacks the result token; the add-in must refuse it and
            // write no file.
            Region(ReportingRegion.Asia);
            Templates("%EVENT-DATE% %STAR% %ASTEROID% %ASTEROID-NO%");
            string file = Path.Combine(s_Dir, "refused.txt");
            using (frmMain main = StartOnStartedEvent())
            using (MainWindowTests.DialogAnswerer answerer = new MainWindowTests.DialogAnswerer(main))
            {
                ReportObservation(main, f => SaveAs(f, file));
                // The error shows up after the save dialog closes, so this waits up to 5000 ms for
                // it.
                MainWindowTests.Pump(() => answerer.Texts.Count > 0, 5000);

                Assert.Contains("The selected template does not contain all special tokens", answerer.Texts.Single());
                Assert.False(File.Exists(file));
                main.Close();
            }
        }

        [Fact]
        public void TangraReportStaysOfferedUntilEveryEventIsReportedAndOldOnesAreNot()
        {
            // A four-month-old miss, and a current report with two events that must each be
            // marked.
            EventTimesReport old = new EventTimesReport { ReportTime = DateTime.Now.AddMonths(-4), IsThisAMiss = true };
            EventTimesReport two = new EventTimesReport { ReportTime = DateTime.Now, Events = { new OccultationEventInfo { EventId = 0 }, new OccultationEventInfo { EventId = 1 } } };
            TangraReports(old);
            TangraReportsHelper helper = new TangraReportsHelper();
            // With only the old report registered, nothing counts as unused, so old reports are
            // not offered.
            Assert.False(helper.HasUnusedTangraReports());

            TangraReports(old, two);
            // Set to the registered file, so marking writes the event ids back to that file.
            two.OriginalReportFileLocation = two.ReportFileName;
            helper.MarkReportUsed(two, two.Events[0], "event-A");
            // One event of two is marked, so the report is still offered.
            Assert.True(helper.HasUnusedTangraReports());
            helper.MarkReportUsed(two, two.Events[1], "event-B");
            Assert.False(helper.HasUnusedTangraReports());

            // Both event ids were written into the report file, in event order.
            Assert.Equal(new[] { "event-A", "event-B" }, EventTimesReport.LoadReport(two.ReportFileName).Events.Select(e => e.AssociatedOccultWatcherEventId));
            using (RegistryKey used = Registry.CurrentUser.OpenSubKey(USED))
                Assert.Equal(new[] { old.ReportFileName, two.ReportFileName }, used.GetValueNames().OrderBy(n => n).Select(n => used.GetValue(n)));
        }
    }
}
