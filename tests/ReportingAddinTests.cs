using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using OccultWatcher.Addins;
using OccultWatcher.Reports;
using OccultWatcher.Reports.TangraEvents;
using OccultWatcher.SDK;
using Xunit;

namespace Tests
{
    // The observation-report add-in driven through the SDK interfaces with an event of the test's
    // own; its settings and Tangra reports sit in (Mono's) registry, as the add-in keeps them.
    public class ReportingAddinTests
    {
        class Station : IOWOwnSubmittedStation
        {
            public int ReportedStatus { get; set; }
            public int StationId => 1;
            public string SiteName => "Home";
            public float Distance => 0;
            public float DistanceFP => 0;
            public float Longitude => 0;
            public float Latitude => 0;
            public string ObservingMethod => null;
            public string TimingMethod => null;
            public float ReportedDuration => 0;
            public string ReportedComment => "clear sky";
        }

        class ReportedEvent : IOWAsteroidEvent, IOWAsteroidEvent2, IOWAsteroidEvent4, IOWLocalEventData, IOWStationInfo, IOWAsteroidEventHelper
        {
            public ReportedEvent(int status) { NewlyReportedStation = new Station { ReportedStatus = status }; }
            public IOWOwnSubmittedStation NewlyReportedStation { get; }
            public IOWOwnSubmittedStation[] OwnSubmittedStations => new[] { NewlyReportedStation };
            public int CurrentStation => 1;
            public string ReplaceTokens(string templateString) => templateString.Replace("%FeedName%", FeedName);
            public string DetailsUrl => null;
            public string AsteroidName => "(1263) Varsavia";
            public string AsteroidNameOnly => "Varsavia";
            public long AsteroidNumber => 1263;
            public string Constellation => "Tau";
            public string StarName => "HIP 12345";
            public double StarMagnitude => 9.5;
            public double StarRAInHours => 5.25;
            public double StarDEInDeg => 22.5;
            public double MaxDuration => 6;
            public double MagnitudeDrop => 3;
            public int EventRank => 90;
            public DateTime DateTimeFrom => EventTime;
            public DateTime DateTimeTo => EventTime;
            public int MoonDistance => 90;
            public int MoonSunLit => 10;
            public int SunDistance => 150;
            public double ErrorInTime => 3;
            public string FeedName => "Sample Feed";
            public IOccelmntData Occelmnt => null;
            public DateTime EventTime => new DateTime(2021, 3, 5, 21, 30, 15);
            public double CenterDistance => 5;
            public double PathNDistance => 20;
            public double PathSDistance => -10;
            public double Sigma1NDistance => 40;
            public double Sigma1SDistance => -30;
            public double PathWidth => 30;
            public double Sigma1Width => 70;
            public double StarAltitude => 40;
            public double StarAzimuth => 100;
            public double SunAltitude => -30;
            public double SiteLongitude => 2.35;
            public double SiteLatitude => 48.85;
        }

        static readonly string s_Dir = Path.Combine(Path.GetTempPath(), "ow-reports-" + Guid.NewGuid().ToString("N"));
        static readonly string s_Templates = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Report Templates");
        static ReportingAddinTests()
        {
            Directory.CreateDirectory(s_Dir);
        }

        // Region, observer and equipment sets as the add-in's configuration stores them.
        static void Settings(int region, string setName = "", string setData = "")
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\OccultWatcher"))
            {
                key.SetValue("OWLH_Region", region);
                key.SetValue("OWLH_Observers", "Jane Doe");
                key.SetValue("OWLH_ConfigNames", setName);
                key.SetValue("OWLH_ConfigData", setData);
                key.SetValue("OWLH_CurrentEquipmentSetName", setName);
            }
        }

        // Registers the light-curve reports Tangra left (none clears them).
        static void TangraReports(params EventTimesReport[] reports)
        {
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\OccultWatcherReporting", false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\OccultWatcherReporting\IncomingEventReports"))
                for (int i = 0; i < reports.Length; i++)
                {
                    reports[i].ReportFileName = Path.Combine(s_Dir, "tangra" + i + ".xml");
                    reports[i].Save();
                    key.SetValue("report" + i, reports[i].ReportFileName);
                }
        }

        static void Templates(params string[] bodies)
        {
            Directory.CreateDirectory(s_Templates);
            foreach (string file in Directory.GetFiles(s_Templates))
                File.Delete(file);
            for (int i = 0; i < bodies.Length; i++)
                File.WriteAllText(Path.Combine(s_Templates, "Template" + i + ".txt"), bodies[i]);
        }

        // Runs a call that opens modal windows on this thread; each is handed to answer once.
        static void WithDialogs(Action call, Action<Form> answer)
        {
            HashSet<Form> seen = new HashSet<Form>();
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                        if (f.Visible && !f.InvokeRequired && seen.Add(f))
                            f.BeginInvoke((Action)(() => answer(f)));
                };
                timer.Start();
                call();
            }
        }

        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        static void Click(Form f, string name) => ((Button)f.Controls.Find(name, true)[0]).PerformClick();

        // Answers the save dialog (Mono's own file dialog) with the given path.
        static bool SaveAs(Form f, string path)
        {
            Button save = All(f).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save");
            if (save == null)
                return false;
            All(f).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.GetType() == typeof(ComboBox)).Text = path;
            save.PerformClick();
            return true;
        }

        static IOWAddin NewAddin(out OWAddinAction report)
        {
            IOWAddin addin = new ReportingAddin();
            addin.InitializeAddin(null);
            report = addin.SupportedActions().Single(a => a.ActionType == OWAddinActionType.ReportObservation);
            // The host takes the reporting action only with an id that is a multiple of 7.
            Assert.Equal(0, report.Id % 7);
            return addin;
        }

        [Fact]
        public void MissInEuropeWritesEurasterReportWithTheChosenTangraReport()
        {
            Settings(0);
            Templates("Date: %EVENT-DATE%\nStar: %STAR%\nAsteroid: (%ASTEROID-NO%) %ASTEROID%\nResult: xxxxTIVE\nFeed: %FeedName%\n");
            EventTimesReport miss = new EventTimesReport
            {
                ReportTime = DateTime.Now, IsThisAMiss = true, Provider = "Tangra 3.6",
                AnalysedFromUT = "2021-03-05T21:29:00", AnalysedToUT = "2021-03-05T21:31:00", VideoFilePath = "/v/miss.avi"
            };
            TangraReports(miss);
            string file = Path.Combine(s_Dir, "euraster.txt");
            IOWAddin addin = NewAddin(out OWAddinAction report);

            List<string> shown = new List<string>();
            Exception err = null;
            WithDialogs(() => err = Record.Exception(() => addin.ExecuteAction(report.Id, new ReportedEvent(1), null, OWEventArguments.Empty)), f =>
            {
                shown.Add(f.GetType().Name);
                if (f is frmChooseTangraEvent)
                    Click(f, "btnOK");
                else
                    Assert.True(SaveAs(f, file));
            });

            Assert.Equal("frmChooseTangraEvent", shown[0]);
            Assert.Equal("Date: 5 March 2021\nStar: HIP 12345\nAsteroid: (1263) Varsavia\nResult: NEGATIVE\nFeed: Sample Feed\n", File.ReadAllText(file));
            // The add-in then opens the report; where no program opens text files (Mono without a
            // desktop) that fails, and the Tangra report is not marked used.
            Assert.True(err == null || err is Win32Exception, "" + err);
            Assert.Equal(err == null ? "1263-20210305213015" : null, EventTimesReport.LoadReport(miss.ReportFileName).AssociatedOccultWatcherMissEventId);
        }

        [Fact]
        public void TemplateWithoutAResultFieldIsRefusedWithTheAddinsError()
        {
            Settings(1);
            Templates("%EVENT-DATE% %STAR% %ASTEROID% %ASTEROID-NO%");
            TangraReports();
            string file = Path.Combine(s_Dir, "refused.txt");
            IOWAddin addin = NewAddin(out OWAddinAction report);

            List<string> shown = new List<string>();
            WithDialogs(() => addin.ExecuteAction(report.Id, new ReportedEvent(4), null, OWEventArguments.Empty), f =>
            {
                if (!SaveAs(f, file))
                {
                    shown.Add(f.Text);
                    f.Close();
                }
            });

            Assert.Equal(new[] { "Error" }, shown);
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void ConfigurationKeepsObserverRegionAndNewEquipmentSetInTheRegistry()
        {
            Settings(-1);
            IOWAddin addin = NewAddin(out OWAddinAction report);

            WithDialogs(() => addin.Configure(null), f =>
            {
                if (f is frmSaveConfigAs)
                {
                    f.Controls.Find("tbxName", true)[0].Text = "20cm + Video";
                    Click(f, "btnOK");
                    return;
                }
                f.Controls.Find("tbxObservers", true)[0].Text = "John Smith";
                ((ComboBox)f.Controls.Find("cbxRegion", true)[0]).SelectedIndex = (int)ReportingRegion.SthAmerica;
                f.Controls.Find("tbxLatitude", true)[0].Text = (-33.25).ToString();
                ((CheckBox)f.Controls.Find("cbxPermanentSite", true)[0]).Checked = true;
                Click(f, "btnSaveAs");
                Click(f, "btnOK");
            });

            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\OccultWatcher"))
            {
                Assert.Equal("John Smith", key.GetValue("OWLH_Observers"));
                Assert.Equal(5, key.GetValue("OWLH_Region"));
                Assert.Equal("20cm + Video", key.GetValue("OWLH_ConfigNames"));
                Assert.Equal("20CM + VIDEO", key.GetValue("OWLH_CurrentEquipmentSetName"));
                string[] set = ((string)key.GetValue("OWLH_ConfigData")).Split('\x03');
                Assert.Equal(new[] { "True", "-33.25" }, new[] { set[7], set[9] });
            }
        }

        [Fact]
        public void TangraReportStaysOfferedUntilEveryEventIsReportedAndOldOnesAreNot()
        {
            EventTimesReport old = new EventTimesReport { ReportTime = DateTime.Now.AddMonths(-4), IsThisAMiss = true };
            EventTimesReport two = new EventTimesReport { ReportTime = DateTime.Now, Events = { new OccultationEventInfo { EventId = 0 }, new OccultationEventInfo { EventId = 1 } } };
            TangraReports(old);
            TangraReportsHelper helper = new TangraReportsHelper();
            Assert.False(helper.HasUnusedTangraReports());

            TangraReports(old, two);
            two.OriginalReportFileLocation = two.ReportFileName;
            helper.MarkReportUsed(two, two.Events[0], "event-A");
            Assert.True(helper.HasUnusedTangraReports());
            helper.MarkReportUsed(two, two.Events[1], "event-B");
            Assert.False(helper.HasUnusedTangraReports());

            Assert.Equal(new[] { "event-A", "event-B" }, EventTimesReport.LoadReport(two.ReportFileName).Events.Select(e => e.AssociatedOccultWatcherEventId));
            using (RegistryKey used = Registry.CurrentUser.OpenSubKey(@"Software\OccultWatcherReporting\UsedEventReports"))
                Assert.Equal(new[] { old.ReportFileName, two.ReportFileName }, used.GetValueNames().OrderBy(n => n).Select(n => used.GetValue(n)));
        }

        [Fact]
        public void PositiveInAmericaFillsTheExcelFormWithSiteAndTangraTimes()
        {
            // Aperture, unit, f-ratio, magnification, method, telescope, timing, permanent site,
            // longitude, latitude, altitude, unit, datum, nearest town.
            Settings(4, "Home", string.Join("\x03", "20", "0", "10", "0", "3", "1", "0", "True", "-117.25", "34.5", "1200", "0", "1", "Hesperia"));
            EventTimesReport positive = new EventTimesReport
            {
                ReportTime = DateTime.Now, Provider = "Tangra 3.6", TangraVersion = "Tangra 3.6", ReductionMethod = "Aperture", NoiseMethod = "Background",
                RecordedFromUT = "2021-03-05T21:29:01", RecordedToUT = "2021-03-05T21:31:02",
                AnalysedFromUT = "2021-03-05T21:29:50", AnalysedToUT = "2021-03-05T21:30:40",
                VideoFileFormat = "AAV", VideoFormat = "PAL", CameraName = "WAT-910HX", ExposureDuration = 4, ExposureUnit = "Frames", InstrumentalDelaysApplied = "Yes",
                Events = { new OccultationEventInfo { EventId = 0, DTime = new DateTime(2021, 3, 5, 21, 30, 17, 250), RTime = new DateTime(2021, 3, 5, 21, 30, 20, 500), DTimeErrorMS = 40, RTimeErrorMS = 60 } }
            };
            TangraReports(positive);
            string file = Path.Combine(s_Dir, "report.xls");
            string saved = null;
            List<string> shown = new List<string>();
            IOWAddin addin = NewAddin(out OWAddinAction report);

            WithDialogs(() => addin.ExecuteAction(report.Id, new ReportedEvent(4), null, OWEventArguments.Empty), f =>
            {
                shown.Add(f.Text);
                if (f is frmChooseTangraEvent)
                    Click(f, "btnOK");
                else if (f.Text == "report.xls - Excel")
                {
                    // The workbook as the add-in saved it before showing it; the observer adds
                    // the conditions and closes it.
                    saved = File.ReadAllText(file);
                    TextBox cells = (TextBox)f.Controls.Find("txtCells", true)[0];
                    cells.Text = cells.Text.Replace("_Cloud=", "_Cloud=none").Replace("_Stability=", "_Stability=good");
                    f.Close();
                }
                else if (!SaveAs(f, file))
                    f.Close();
            });

            foreach (string cell in new[] { "_PosNeg=Positive", "_Year=2021", "_Month=March", "_Day=5", "_AstNum=1263", "_AstName=Varsavia",
                "_StarCat=HIP", "_StarNum=12345", "_Observer=Jane Doe", "_Latitude=34 30 00.00", "_Longitude=117 15 00.00", "_NorS=N", "_EorW=W",
                "_Altitude=1200", "_Location=Hesperia", "_Datum=WGS84", "_SOHr=21", "_SOMi=29", "_SOSe=1", "_DHr=21", "_DMi=30", "_DSe=17.25",
                "_RSe=20.50", "_DAcc=0.040", "_RAcc=0.060", "_CamType=WAT910HX", "_CamFormat=AAV-PAL", "_CamX=X 8", "_CamDelApplied=yes", "_Miss=no" })
                Assert.Contains("\n" + cell + "\n", saved);
            Assert.Equal("Reminder", shown.Last());
            Assert.Contains("_Cloud=none", File.ReadAllText(file));
            Assert.Equal("1263-20210305213015", EventTimesReport.LoadReport(positive.ReportFileName).Events[0].AssociatedOccultWatcherEventId);
        }
    }
}
