/*
 * Drives the planner's site dialogs and the main window's event details panel through their
 * buttons, menu items and private handlers, then checks what ends up in OWConfig, the saved sites
 * file, MyEventsCache and the planner server. PlannerFormTests fills the site dialogs with Type,
 * which finds controls by their index. PlannerWindowTests starts a local planner with
 * PlannerTests.StartPlanner, logs accounts in and announces stations for the first listed event.
 * It then waits with MainWindowTests.Pump while the window fetches those stations. Both classes
 * join the OWConfig collection, so xUnit never runs them in parallel with other tests that change
 * the shared configuration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using AlriLin.Core.Events;
using OccultWatcher;
using OccultWatcher.Config;
using OccultWatcher.Planning;
using OccultWatcher.SavedCoordinatorUsers;
using StandIn;
using Xunit;

namespace Tests
{
    /// <summary>The planner's site dialogs, driven through their own buttons.</summary>
    [Collection("OWConfig")]
    public class PlannerFormTests
    {
        /// <summary>
        /// Fills the name, longitude and latitude boxes by their index in Controls and presses the
        /// button at index 4. Both site dialogs must keep this control order, or the text lands in
        /// the wrong box.
        /// </summary>
        private static void Type(Form form, string name, string longitude, string latitude)
        {
            form.Controls[1].Text = name;
            form.Controls[2].Text = longitude;
            form.Controls[3].Text = latitude;
            ((Button)form.Controls[4]).PerformClick();
        }

        /// <summary>
        /// First pass: add a valid site and a nameless one, then close without OK, so nothing may
        /// survive. Second pass: add the same site and press the accept button, which must append
        /// exactly one entry.
        /// </summary>
        [Fact]
        public void SavedSitesAreKeptOnlyOnOk()
        {
            // Counted first because the configuration may already hold sites; the asserts compare
            // against this count, not an absolute one.
            int before = OWConfig.Instance.SavedSites.Count;
            using (frmSavedSites form = new frmSavedSites())
            {
                form.Show();
                Type(form, "Ridge", "-70.5", "-30.25");
                Type(form, "", "1", "2");
                form.Close();
            }
            Assert.Equal(before, OWConfig.Instance.SavedSites.Count);

            using (frmSavedSites form = new frmSavedSites())
            {
                form.Show();
                Type(form, "Ridge", "-70.5", "-30.25");
                ((Button)form.AcceptButton).PerformClick();
            }
            // The new site is expected at the end of the list, and its latitude is compared to 6
            // decimal places.
            SiteEntry ridge = OWConfig.Instance.SavedSites.Last();
            Assert.Equal(before + 1, OWConfig.Instance.SavedSites.Count);
            Assert.Equal("Ridge", ridge.Name);
            Assert.Equal(-30.25, ridge.Latitude, 6);
            // Removes the site and saves again, so the shared configuration ends as it started for
            // the other tests in the collection.
            OWConfig.Instance.SavedSites.Remove(ridge);
            OWConfig.Instance.Save();
        }

        /// <summary>
        /// Both typed rows must be written to the sites file, but only the ticked row comes back in
        /// SelectedSites.
        /// </summary>
        [Fact]
        public void CoordinatedSitesAreSavedAndTheTickedOnesChosen()
        {
            // Deleting the file first means the reloaded list holds only the two sites typed here,
            // so it can be compared as an exact array.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "coordinatedSites.dat"));
            using (frmIOTAUsers form = new frmIOTAUsers())
            {
                form.Show();
                // The longitude is given as degrees, minutes and seconds: 10 + 30/60 = 10.5, the
                // value the final check expects after reloading.
                Type(form, "Anna", "10 30 00", "45");
                Type(form, "Ben", "11", "-46");
                ((ListView)form.Controls[0]).Items[1].Checked = true;
                ((Button)form.AcceptButton).PerformClick();
                // Read before the using block disposes the form; only the second row was ticked.
                Assert.Equal(new[] { "Ben" }, form.SelectedSites.Select(s => s.Name).ToArray());
            }
            // LoadUserSites reads the file back, showing both entries were saved in the order
            // typed, with "11" read as 11 degrees.
            Assert.Equal(new[] { 10.5, 11 }, SavedSitesManager.LoadUserSites().Select(s => s.Longitude).ToArray());
        }
    }

    /// <summary>
    /// The details panel of the main window over the sample store, with stations held by the
    /// stand-in planner (V2) for the listed event.
    /// </summary>
    [Collection("OWConfig")]
    public class PlannerWindowTests : MainWindowState, IDisposable
    {
        /// <summary>
        /// Planner server for this test, started in the constructor and disposed in Dispose.
        /// </summary>
        private readonly StandInServer m_Server;

        public PlannerWindowTests()
        {
            // Prepares the sample settings and event store. StartPlanner then points OWConfig's
            // planner URL at the new server and selects service version 2.
            MainWindowTests.PrepareSampleSettingsAndStore();
            m_Server = PlannerTests.StartPlanner();
        }

        void IDisposable.Dispose()
        {
            // Stops the server, then runs the inherited Dispose, and clears the cached account
            // info so nothing cached here carries into the next test.
            m_Server.Dispose();
            Dispose();
            Service.s_LastAccountInfo = null;
        }

        private static void Call(object owner, string method, params object[] args)
        {
            // Invokes a private instance handler by name so the test can fire events it cannot
            // reach. A misspelled name makes GetMethod return null, and the call then throws.
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
        }

        /// <summary>
        /// Two accounts each announce a station for the first listed event. The second account is
        /// the configured one, so its station counts as own.
        /// </summary>
        [Fact]
        public void StationsShowInThePathBarAndStationSortAndAnOwnOneIsCancelled()
        {
            PlannerTests.LogIn("other@example.org", "pw1");
            // The second LogIn leaves this account configured, so its station becomes the own one.
            PlannerTests.LogIn("me@example.org", "pw2");
            // The account review is done: else the window opens it (modal) once it is online.
            OWConfig.Instance.Flags |= 1;
            OWConfig.Instance.Save();
            // The using blocks unwind in reverse order, so the answerer is disposed before the
            // window.
            using (frmMain main = new frmMain())
            using (MainWindowTests.DialogAnswerer answerer = new MainWindowTests.DialogAnswerer(main))
            {
                main.Show();
                Occultations occ = main.m_Occultations;
                // Waits until the event list has filled from the sample store.
                MainWindowTests.Pump(() => occ.lvEvents.Items.Count > 0);
                EventEntry evt = ((EventEntry)occ.lvEvents.Items[0].Tag).MostReliablePrediction;
                // Old-style key, the form both the announcements and the later direct station
                // query use.
                string key = Service.GetEventKey(evt, Service.EventKeyType.Old);
                // Keeps the id of the other account's station, which is the one expected to
                // survive the cancellation.
                int other = PlannerTests.Announce("other@example.org", "pw1", "Hilltop", 36.5f, 25.9f, 40f, key);
                PlannerTests.Announce("me@example.org", "pw2", "Backyard", 36.4f, 25.7f, -10f, key);
                // Followed up before: its own station moves it to my events.
                MyEventsCache.Instance.RegisterFollowUpEvent(evt);

                // Reads the field anew on each call because the window sets it when a fetch
                // finishes; null means nothing has been fetched yet.
                Func<SubmittedPossion[]> stations = () => PlannerTests.Field<SubmittedPossion[]>(occ, "m_SubmittedPositions");
                occ.lvEvents.Items[0].Selected = true;
                MainWindowTests.Pump(() => stations() != null);
                Assert.Equal(2, stations().Length);
                // Once the event has an own station it counts as mine and no longer as a
                // follow-up.
                Assert.True(MyEventsCache.Instance.IsMyEvent(evt) && !MyEventsCache.Instance.IsFollowUpEvent(evt));
                occ.SetEventGroup(occ.lvEvents.Items[0], evt);
                Assert.Equal("My Events", occ.lvEvents.Items[0].Group.Header);
                // Moved to another group, the row is selected anew and its stations fetched again.
                MainWindowTests.Pump(() => stations() != null);

                // The path bar marks each station, with its tooltip.
                Control bar = PlannerTests.Field<Panel>(occ, "pnlColorPath");
                // Refresh forces a paint, after which submittedPosCoor holds a rectangle and a
                // tooltip for each drawn station.
                bar.Refresh();
                var marks = PlannerTests.Field<Dictionary<Rectangle, Dictionary<SubmittedPossion, string>>>(occ, "submittedPosCoor");
                string[] tips = marks.Values.SelectMany(d => d.Values).ToArray();
                Assert.Equal(2, tips.Length);
                Assert.Contains(tips, t => t.Contains("Hilltop"));
                Assert.Contains(tips, t => t.Contains("Backyard"));

                // Station sort: the stations among the limit lines by distance, copied as shown.
                List<string> rows = null;
                // The handler call below returns only after the dialog is closed. The dialog is
                // therefore worked from a timer tick that looks for it among the open forms.
                int columns = 0, fewerColumns = 0;
                string copied = null;
                Timer timer = new Timer { Interval = 200 };
                timer.Tick += delegate
                {
                    frmStationSort sort = Application.OpenForms.OfType<frmStationSort>().FirstOrDefault();
                    // Ticks that fire before the dialog is visible return early. The timer stops
                    // at the first visible dialog, so this work runs only once.
                    if (sort == null || !sort.Visible) return;
                    timer.Stop();
                    ListView list = PlannerTests.Field<ListView>(sort, "lvStations");
                    // Keeps the third column's text of each row; the checks below need Hilltop
                    // listed before Backyard.
                    rows = list.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToList();
                    PlannerTests.Field<Button>(sort, "btnCopy").PerformClick();
                    copied = Clipboard.GetText();
                    columns = list.Columns.Count;
                    // The column menu item hides one column, so the later check expects exactly
                    // one fewer.
                    PlannerTests.Field<ToolStripMenuItem>(sort, "miColumn4").PerformClick();
                    fewerColumns = list.Columns.Count;
                    sort.Close();
                };
                timer.Start();
                Call(occ, "imgStationSort_Click", occ, EventArgs.Empty);
                timer.Dispose();
                // The row count includes the limit lines as well as the two stations.
                Assert.Equal(11, rows.Count);
                Assert.True(rows.FindIndex(r => r.Contains("Hilltop")) < rows.FindIndex(r => r.Contains("Backyard")));
                Assert.Equal(columns - 1, fewerColumns);
                // IndexOf above zero also means Hilltop is not at the very start of the copied
                // text.
                Assert.True(copied.IndexOf("Hilltop") > 0 && copied.IndexOf("Hilltop") < copied.IndexOf("Backyard"));

                // Right-click on the own station: delete it.
                Rectangle own = marks.First(m => m.Value.Keys.Any(p => p.IsOwnPosition)).Key;
                // Right-clicks a few pixels inside the top-left corner of the own station's
                // rectangle, which opens the own-site menu.
                Call(occ, "pnlColorPath_MouseClick", bar, new MouseEventArgs(MouseButtons.Right, 1, own.X + 3, own.Y + 1, 0));
                ContextMenuStrip popup = PlannerTests.Field<ContextMenuStrip>(occ, "ownSitePopUp");
                // The last item of the own-site menu is taken as the delete action.
                popup.Items[popup.Items.Count - 1].PerformClick();
                popup.Close();
                // Waits until the refetched list holds one station. It must be the other
                // account's, the server must agree when queried directly, and losing its own
                // station takes the event out of my events.
                MainWindowTests.Pump(() => stations() != null && stations().Length == 1);
                Assert.Equal(other, stations()[0].PositionId);
                Assert.Single(new Service().SubmittedPositionsNoPredictionUpdatesCheck(key, true));
                Assert.False(MyEventsCache.Instance.IsMyEvent(evt));
                main.Close();
            }
        }

        /// <summary>
        /// Service Monitor under V2, which has no service trace: the failure is reported as the
        /// options report the service's failures, and the program goes on.
        /// </summary>
        [Fact]
        public void ServiceMonitorWithoutATraceReportsTheFailure()
        {
            PlannerTests.LogIn("admin@example.org", "pw3");
            OWConfig.Instance.Flags |= 1;
            OWConfig.Instance.Save();
            using (frmMain main = new frmMain())
            using (MainWindowTests.DialogAnswerer answerer = new MainWindowTests.DialogAnswerer(main))
            {
                // Item 5 of the second top-level menu opens the Service Monitor. Exactly one
                // message is expected, and the window still closes normally afterwards.
                main.Show();
                ((ToolStripMenuItem)main.MainMenuStrip.Items[1]).DropDownItems[5].PerformClick();
                Assert.Single(answerer.Texts);
                main.Close();
            }
        }

        /// <summary>
        /// Three stations are announced, two of them by the configured account. After cancel-all
        /// the counts read 1 in total and 0 mine, so only the configured account's stations are
        /// removed.
        /// </summary>
        [Fact]
        public void StationCountsComeWithTheListAndCancellingAllShowsTheNewOnes()
        {
            PlannerTests.LogIn("other@example.org", "pw1");
            PlannerTests.LogIn("me@example.org", "pw2");
            // The planner's store names coordinators.
            string file = Path.Combine(m_Server.DataFolder, "planner.xml");
            XmlDocument store = new XmlDocument();
            store.Load(file);
            ((XmlElement)store.SelectSingleNode("//Account[@Email='me@example.org']")).SetAttribute("Coordinator", "1");
            store.Save(file);
            OWConfig.Instance.Flags |= 1;
            // Both station columns are made visible so that shown can find them by column type.
            OWConfig.Instance.EventsListViewColumnsVisible.AddRange(new[] { EventColumn.COL_SUBMITTED_STATIONS, EventColumn.COL_MY_SUBMITTED_STATIONS });
            OWConfig.Instance.Save();
            using (frmMain main = new frmMain())
            using (new MainWindowTests.DialogAnswerer(main))
            {
                main.Show();
                Occultations occ = main.m_Occultations;
                // Returns the row-0 text in the column tagged with the given EventColumn type, or
                // null while the list is empty. If the column is hidden, FindIndex gives -1 and
                // the indexer throws.
                Func<int, string> shown = type => occ.lvEvents.Items.Count == 0 ? null : occ.lvEvents.Items[0].SubItems[
                    occ.lvEvents.Columns.Cast<ColumnHeader>().ToList().FindIndex(c => c.Tag is EventColumn && ((EventColumn)c.Tag).ColumnType == type)].Text;
                // Waits until both the list and the coordinator flag are set.
                MainWindowTests.Pump(() => occ.lvEvents.Items.Count > 0 && occ.m_CurrentUserIsCoordinator);
                Assert.True(occ.m_CurrentUserIsCoordinator);
                EventEntry evt = ((EventEntry)occ.lvEvents.Items[0].Tag).MostReliablePrediction;
                string key = Service.GetEventKey(evt, Service.EventKeyType.Old);
                PlannerTests.Announce("other@example.org", "pw1", "Hilltop", 36.5f, 25.9f, 40f, key);
                PlannerTests.Announce("me@example.org", "pw2", "Backyard", 36.4f, 25.7f, -10f, key);
                PlannerTests.Announce("me@example.org", "pw2", "Roof", 36.41f, 25.75f, -5f, key);

                // Listed again, as at the start: the counts come without any planner action.
                main.LoadEvents(0);
                MainWindowTests.Pump(() => shown(EventColumn.COL_SUBMITTED_STATIONS) == "3");
                Assert.Equal("2", shown(EventColumn.COL_MY_SUBMITTED_STATIONS));

                occ.lvEvents.Items[0].Selected = true;
                MainWindowTests.Pump(() => PlannerTests.Field<SubmittedPossion[]>(occ, "m_SubmittedPositions") != null);
                // Runs only after the selected row's stations have been fetched, hence the wait
                // just above.
                Call(occ, "miCancelAllStations_Click", occ, EventArgs.Empty);
                MainWindowTests.Pump(() => shown(EventColumn.COL_SUBMITTED_STATIONS) == "1");
                Assert.Equal("0", shown(EventColumn.COL_MY_SUBMITTED_STATIONS));
                Assert.False(MyEventsCache.Instance.IsMyEvent(evt));
                main.Close();
            }
        }
    }
}
