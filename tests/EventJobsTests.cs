/*
 * Drives user actions on frmMain's events list over the sample store and checks the files and
 * windows they produce. Private handlers and fields of the Occultations control are reached by
 * reflection. FormDriver answers forms, including modal save-file dialogs, by polling open forms
 * on a UI-thread timer. Each test instance saves Positions.xml on construction and works in its
 * own temporary directory. Dispose restores the file, resets the static state a new start would
 * read again from disk, and deletes the directory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using AlriLin.Core.Events;
using OccultWatcher;
using OccultWatcher.Config;
using OccultWatcher.Planning;
using OccultWatcher.Workers;
using StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// What the user does with a listed event, from the control as frmMain hosts it on the sample
    /// store: columns, CSV export, Google Earth file, calendar file.
    /// </summary>
    [Collection("OWConfig")]
    public class EventJobsTests : MainWindowState, IDisposable
    {
        /// <summary>
        /// Saved positions file under the database path; the column test changes it, so it is put
        /// back after each test.
        /// </summary>
        private static readonly string s_PositionsFile = Path.GetFullPath(OWConfig.DATABASE_PATH + "\\Positions.xml");
        /// <summary>
        /// Positions.xml as found before the test, or null when there was none, in which case
        /// Dispose deletes the file instead.
        /// </summary>
        private readonly byte[] m_Positions;
        /// <summary>
        /// A fresh directory per test instance, so exported files never meet those of an earlier
        /// run.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "ow-jobs-" + Guid.NewGuid().ToString("N"));

        public EventJobsTests()
        {
            m_Positions = File.Exists(s_PositionsFile) ? File.ReadAllBytes(s_PositionsFile) : null;
            Directory.CreateDirectory(m_Dir);
        }

        /// <summary>
        /// Hides the base Dispose and calls it explicitly. The file is restored before the state
        /// reset, so anything that reads the positions again sees the restored file.
        /// </summary>
        public new void Dispose()
        {
            if (m_Positions != null) File.WriteAllBytes(s_PositionsFile, m_Positions); else File.Delete(s_PositionsFile);
            NewProcessState();
            base.Dispose();
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// What a new start reads again from disk: the saved positions and the renamed columns.
        /// </summary>
        private static void NewProcessState()
        {
            // Clearing PositionMemento's private static s_Store makes its next use read the
            // positions from disk again.
            typeof(PositionMemento).GetField("s_Store", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // A fresh host drops the renamed column names held in memory.
            EventColumn.RenamedColumnsControlHost.Instance = new EventColumn.RenamedColumnsControlHost();
        }

        private static frmMain Start()
        {
            MainWindowTests.PrepareSampleSettingsAndStore();
            frmMain main = new frmMain();
            main.Show();
            // Waits until EventsFilter has processed at least four events this run, then up to
            // 3000 ms for the list to fill.
            MainWindowTests.Pump(() => EventsFilter.Instance.ProcessedEventsThisRun >= 4);
            MainWindowTests.Pump(() => main.m_Occultations.lvEvents.Items.Count > 0, 3000);
            return main;
        }

        private static Occultations SelectFirst(frmMain main)
        {
            Occultations occ = main.m_Occultations;
            // Selecting the first item shows the details panel; the wait ends when it is visible,
            // or after 5000 ms.
            occ.lvEvents.Items[0].Selected = true;
            MainWindowTests.Pump(() => occ.pnlEventDetails.Visible, 5000);
            return occ;
        }

        private static void Invoke(object target, string method, params object[] args)
        {
            // Finds a private instance method by name; if the name does not match, GetMethod
            // returns null and the call throws.
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Acts on each form of a kind as soon as it shows (modal dialogs included), once.
        /// </summary>
        private sealed class FormDriver : IDisposable
        {
            /// <summary>
            /// A Windows Forms timer ticks on the UI thread, also inside modal message loops, so a
            /// dialog the test is blocked on still gets handled.
            /// </summary>
            private readonly Timer m_Timer = new Timer();
            /// <summary>
            /// Forms already acted on, so each one is handled only once.
            /// </summary>
            private readonly List<Form> m_Done = new List<Form>();

            public FormDriver(Func<Form, bool> match, Action<Form> act)
            {
                m_Timer.Interval = 100;
                m_Timer.Tick += delegate
                {
                    // Copied with ToList because act may close a form while the loop runs.
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        // A form not yet visible is skipped and picked up on a later tick once it
                        // shows.
                        if (!f.Visible || m_Done.Contains(f) || !match(f))
                            continue;
                        // Recorded before act, so a tick that runs inside act, for example while
                        // act's click shows a modal dialog, does not act on the same form again.
                        m_Done.Add(f);
                        act(f);
                    }
                };
                m_Timer.Start();
            }

            public void Dispose()
            {
                // Disposing stops the timer; forms that show afterwards are left alone.
                m_Timer.Dispose();
            }
        }

        /// <summary>
        /// Depth first: each control comes before its own children.
        /// </summary>
        private static IEnumerable<Control> AllControls(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grand in AllControls(child))
                    yield return grand;
            }
        }

        /// <summary>
        /// Answers Mono's save-file dialog: types the full path into its file-name box and saves.
        /// </summary>
        private static FormDriver SaveAs(string path)
        {
            // Mono's save dialog is matched by its form type name, DialogForm.
            return new FormDriver(f => f.GetType().Name == "DialogForm", f =>
            {
                // The file-name box is the first control whose type is exactly ComboBox with the
                // editable DropDown style; the exact type check passes over derived combo boxes.
                ComboBox name = AllControls(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                name.Text = path;
                // The ampersand of a mnemonic is removed, so "&Save" matches too.
                AllControls(f).OfType<Button>().First(b => b.Text.Replace("&", "") == "Save").PerformClick();
            });
        }

        [Fact]
        public void RenamedMovedHiddenAndResizedColumnsStaySoAfterARestart()
        {
            List<int> before;
            using (frmMain main = Start())
            {
                Occultations occ = main.m_Occultations;
                // The column types in their order before any change, used below to build the
                // expected order.
                before = occ.lvEvents.Columns.Cast<ColumnHeader>().Select(c => ((EventColumn)c.Tag).ColumnType).ToList();
                // The third column's width is set directly on the list.
                occ.lvEvents.Columns[2].Width = 77;

                using (new FormDriver(f => f is frmRenameColumn, f =>
                {
                    ((frmRenameColumn)f).tbxDisplayName.Text = "Rock";
                    ((Button)((frmRenameColumn)f).AcceptButton).PerformClick();
                }))
                using (new FormDriver(f => f is frmChooseEventColumns, f =>
                {
                    // Inside the chooser, the first row is renamed to Rock and moved down one
                    // place, and row 3 is unchecked. With columns [a,b,c,d,e,…], this gives
                    // [b,a,c,e,…] with d hidden, which is what the expected list below rebuilds.
                    CheckedListBox clb = Field<CheckedListBox>(f, "clbColumns");
                    clb.SelectedIndex = 0;
                    Field<Button>(f, "btnRename").PerformClick();
                    Field<Button>(f, "btnDown").PerformClick();
                    clb.SetItemChecked(3, false);
                    Field<Button>(f, "btnOK").PerformClick();
                }))
                {
                    // Both drivers stay alive while the handler runs, so the chooser and the
                    // rename dialog it opens are answered from inside their modal loops.
                    Invoke(occ, "miChooseColumns_Click", occ, EventArgs.Empty);
                }
                // The window lists its events again for the new columns (its message 7): that is let
                // finish here, so that neither the message nor the events reach the next window.
                object listed = Field<object>(main, "m_Events");
                // Waits until m_Events has been replaced and the list has filled again.
                MainWindowTests.Pump(() => Field<object>(main, "m_Events") != listed && EventsFilter.Instance.ProcessedEventsThisRun >= 4 && occ.lvEvents.Items.Count > 0);
                main.Close();
            }

            // Resets the static state and reloads the settings, so the second window sees only
            // what was saved.
            NewProcessState();
            OWConfig.Instance.Load();
            using (frmMain main = Start())
            {
                ListView lv = main.m_Occultations.lvEvents;
                // For example, before = [a,b,c,d,e] gives [b,a,c,e].
                List<int> expected = new List<int> { before[1], before[0], before[2] };
                expected.AddRange(before.Skip(4));
                Assert.Equal(expected, lv.Columns.Cast<ColumnHeader>().Select(c => ((EventColumn)c.Tag).ColumnType).ToList());
                // The renamed first column is now second, and its header is Rock.
                Assert.Equal("Rock", lv.Columns[1].Text);
                Assert.Equal(77, lv.Columns[2].Width);
                // That moved column is the one showing the asteroid name, so its cells still hold
                // it under the new heading.
                Assert.Equal("(1234) Testasteroid", lv.Items[0].SubItems[1].Text.Trim());
                main.Close();
            }
        }

        [Fact]
        public void CsvExportHoldsOneRowPerListedEventWithTheColumnsShown()
        {
            string file = Path.Combine(m_Dir, "events.csv");
            using (frmMain main = Start())
            using (SaveAs(file))
            {
                Occultations occ = main.m_Occultations;
                try
                {
                    // The export writes the file first; only the later attempt to open it may
                    // fail.
                    Invoke(occ, "miExportToExcel_Click", occ, EventArgs.Empty);
                }
                catch (TargetInvocationException ex) when (ex.InnerException is Win32Exception)
                {
                    // Mono has no program for .csv files: opening it afterwards fails.
                }

                string[] lines = File.ReadAllLines(file);
                // The header line quotes each column header and puts a comma after every one,
                // including the last, for example "A","B",.
                Assert.Equal(occ.lvEvents.Columns.Cast<ColumnHeader>().Select(c => "\"" + c.Text + "\",").Aggregate("", string.Concat), lines[0]);
                // Data rows are the lines after the header that begin with a quote.
                string[] rows = lines.Skip(1).Where(l => l.StartsWith("\"")).ToArray();
                Assert.Equal(occ.lvEvents.Items.Count, rows.Length);
                Assert.Matches("^\" *\\(1234\\) Testasteroid\",", rows[0]);
                // Each cell ends with a quote and a comma, so the count equals the number of
                // columns.
                Assert.Equal(occ.lvEvents.Columns.Count, Regex.Matches(rows[0], "\",").Count);
                main.Close();
            }
        }

        private static List<double[]> Coordinates(XmlDocument kml, XmlNamespaceManager ns, string style, int index)
        {
            // Takes the index-th LineString of the Placemarks with this style. Each line of the
            // coordinates text is split at commas, and its first two values (longitude, latitude)
            // are parsed with the invariant culture.
            XmlNodeList lines = kml.SelectNodes("//kml:Placemark[kml:styleUrl='" + style + "']/kml:LineString/kml:coordinates", ns);
            return lines[index].InnerText.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(',').Take(2).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToList();
        }

        /// <summary>
        /// The nearest point of a line to the home site, in degrees of latitude (with east-west
        /// shrunk by the cosine), signed by the side of the line north of the site.
        /// </summary>
        private static double Nearest(List<double[]> line, double lon, double lat)
        {
            // Scales the longitude difference by the cosine of the site's latitude and returns the
            // smallest distance in degrees. For example, at latitude 60 a 1° longitude gap counts
            // as 0.5°.
            return line.Min(p => System.Math.Sqrt(System.Math.Pow((p[0] - lon) * System.Math.Cos(lat * System.Math.PI / 180), 2) + System.Math.Pow(p[1] - lat, 2)));
        }

        [Fact]
        public void GoogleEarthFileHoldsThePathCentreAndLimitsOfTheEvent()
        {
            string file = Path.Combine(m_Dir, "path.kml");
            using (frmMain main = Start())
            using (SaveAs(file))
            {
                Occultations occ = SelectFirst(main);
                Invoke(occ, "imgGoogleKMLFile_Click", occ, EventArgs.Empty);

                XmlDocument kml = new XmlDocument();
                kml.Load(file);
                XmlNamespaceManager ns = new XmlNamespaceManager(kml.NameTable);
                // The namespace of the generated KML; the XPath queries need the kml prefix bound
                // to it.
                ns.AddNamespace("kml", "http://earth.google.com/kml/2.0");
                Assert.Contains("(1234) Testasteroid occults", kml.SelectSingleNode("//kml:Document/kml:description", ns).InnerText);

                // The home site (36.4233 E, 25.7780 N) is on the centre line; the shadow edges
                // run on either side of it, as far each, and the 1-sigma limits beyond them.
                double lon = 36.4233, lat = 25.7780;
                // The centre line passes within 0.05° of the home site.
                Assert.True(Nearest(Coordinates(kml, ns, "#cp", 0), lon, lat) < 0.05);
                double left = Nearest(Coordinates(kml, ns, "#path", 0), lon, lat);
                double right = Nearest(Coordinates(kml, ns, "#path", 1), lon, lat);
                // The first shadow edge is between 0.1° and 5° away, and the second is within a
                // factor of 1.25 of that distance, so the two are about equally far.
                Assert.InRange(left, 0.1, 5);
                Assert.InRange(right / left, 0.8, 1.25);
                // Each 1-sigma line lies farther from the site than the shadow edge on its side.
                Assert.True(Nearest(Coordinates(kml, ns, "#1sigma", 0), lon, lat) > left);
                Assert.True(Nearest(Coordinates(kml, ns, "#1sigma", 1), lon, lat) > right);
                main.Close();
            }
        }

        [Fact]
        public void CalendarFileHasTheEventsUtcTime()
        {
            string file = Path.Combine(m_Dir, "event.ics");
            using (frmMain main = Start())
            using (SaveAs(file))
            {
                Occultations occ = SelectFirst(main);
                Invoke(occ, "imgCalendarEvent_Click", occ, EventArgs.Empty);

                string ics = File.ReadAllText(file);
                // 20:00 UT at the Earth's centre, ~10 s earlier at the home site, ten days ahead.
                string day = DateTime.UtcNow.Date.AddDays(10).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                // Calendar lines end in CRLF. DTSTART must be 19:59:40–19:59:59 UT and DTEND
                // 20:14:40–20:14:59 UT on that day.
                Assert.Matches("\r\nDTSTART:" + day + @"T1959[45]\dZ\r\n", ics);
                Assert.Matches("\r\nDTEND:" + day + @"T2014[45]\dZ\r\n", ics);
                Assert.StartsWith("BEGIN:VCALENDAR\r\n", ics);
                main.Close();
            }
        }

        [Fact]
        public void DoubleClickShowsTheDetailsAndAPlannerWithoutPastObservationsLeavesThemOutQuietly()
        {
            // Port 0 lets the system choose a free port; the listener is stopped at once and the
            // number is reused for the local server.
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using (StandInServer server = new StandInServer(port, Path.Combine(m_Dir, "planner")))
            using (frmMain main = Start())
            using (MainWindowTests.DialogAnswerer answerer = new MainWindowTests.DialogAnswerer(main))
            {
                server.AddHandler(new PlannerService(Service.OCCULT_PLANNER_PASS));
                server.Start();
                // The V2 planner answers no extra information: the count of past observations fails to parse.
                OWConfig.Instance.PlannerWebServiceUrl = server.BaseUrl + "OccultPlanner/Service.asmx";
                OWConfig.Instance.UseServiceVersion = 2;
                Occultations occ = SelectFirst(main);

                frmEventInfo shown = null;
                bool pastShown = true;
                // Inside the details window, the driver pumps messages for 2000 ms so the planner
                // query can finish before the past-observations panel is read.
                using (new FormDriver(f => f is frmEventInfo, f =>
                {
                    shown = (frmEventInfo)f;
                    MainWindowTests.Pump(() => false, 2000);
                    pastShown = shown.pnlPastObservations.Visible;
                    f.Close();
                }))
                {
                    // The double-click handler is called with the list as the sender.
                    Invoke(occ, "lvEvents_DoubleClick", occ.lvEvents, EventArgs.Empty);
                }
                Assert.NotNull(shown);
                Assert.Contains("(1234) Testasteroid", shown.tbxDetails.Text);
                // The time at the home site, as the list and the details panel show it.
                Assert.Matches(@"Event time \(UT\): +\d{4} \w{3} \d\d, 19:59:[45]\d", shown.tbxDetails.Text);
                // The past-observations panel stays hidden.
                Assert.False(pastShown);
                // No message box was shown for the failed parse.
                Assert.Empty(answerer.Texts);
                main.Close();
            }
        }
    }
}
