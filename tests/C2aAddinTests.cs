using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using OccultWatcher.Addins;
using OccultWatcher.C2a;
using OccultWatcher.SDK;
using Xunit;

namespace Tests
{
    // The C2A add-in driven through the SDK interfaces, with the stand-in c2aw (stubs/C2a) as C2A.
    public class C2aAddinTests
    {
        class Host : IOWHost, IOWResourceProvider
        {
            public List<string> Keys = new List<string>();
            public IWin32Window Window => null;
            public int CurrentLanguage => 1;
            public string GetResourceString(string resourceName, string defaultValue) { Keys.Add(resourceName); return null; }
        }

        class SampleEvent : IOWAsteroidEvent, IOWAsteroidEvent2, IOWLocalEventData
        {
            public SampleEvent(string star) { StarName = star; }
            public string StarName { get; }
            public string DetailsUrl => null;
            public string AsteroidName => "(1263) Varsavia";
            public long AsteroidNumber => 1263;
            public string Constellation => "Tau";
            public double StarMagnitude => 10.2;
            public double StarRAInHours => 5.25;
            public double StarDEInDeg => 22.5;
            public double MaxDuration => 3.4;
            public double MagnitudeDrop => 2.1;
            public int EventRank => 80;
            public DateTime DateTimeFrom => EventTime;
            public DateTime DateTimeTo => EventTime;
            public int MoonDistance => 90;
            public int MoonSunLit => 10;
            public int SunDistance => 150;
            public double ErrorInTime => 1.5;
            public string FeedName => "Sample";
            public IOccelmntData Occelmnt => null;
            public DateTime EventTime => new DateTime(2011, 11, 16, 21, 30, 15);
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

        static readonly string s_Dir = AppDomain.CurrentDomain.BaseDirectory;
        static readonly string s_Log = Path.Combine(s_Dir, "c2aw.log");

        static IOWAddin NewAddin(Host host)
        {
            IOWAddin addin = new C2a();
            addin.InitializeAddin(host);
            return addin;
        }

        // Runs a call that opens modal windows of the add-in; each one is handed to answer, which closes it.
        static void WithDialogs(Action call, Action<Form> answer)
        {
            HashSet<Form> seen = new HashSet<Form>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                        if (f.Visible && (f.GetType().Name == "frmC2aConfig" || f.Text == "C2A Add-in for Occult Watcher") && seen.Add(f))
                            answer(f);
                };
                timer.Start();
                call();
            }
        }

        // Sets the C2A path in the add-in's configuration dialog and confirms it.
        static void Configure(IOWAddin addin, string path)
        {
            WithDialogs(() => addin.Configure(null), f =>
            {
                f.Controls.Find("txtC2awPath", true)[0].Text = path;
                ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
            });
        }

        static string WaitForLine(string prefix)
        {
            for (int i = 0; i < 300; i++, Thread.Sleep(100))
            {
                string line = File.Exists(s_Log) ? File.ReadAllLines(s_Log).FirstOrDefault(l => l.StartsWith(prefix)) : null;
                if (line != null)
                    return line;
            }
            throw new TimeoutException("c2aw logged no '" + prefix + "'");
        }

        [Fact]
        public void MapCommandStartsC2aThenReachesTheRunningOneOverTcp()
        {
            Assert.Empty(Process.GetProcessesByName("c2aw"));
            File.Delete(s_Log);
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                IOWAddin addin = NewAddin(new Host());
                Configure(addin, Path.Combine(s_Dir, "c2aw.exe"));
                // The map command is the one the host puts in the events menu.
                OWAddinAction map = addin.SupportedActions().Single(a => a.ActionType == OWAddinActionType.SingleEvent);
                Assert.Equal("Create C2A Occultation Map", map.Title);

                addin.ExecuteAction(map.Id, new SampleEvent("TYC 1858-01466-1"), null, OWEventArguments.Empty);
                string started = WaitForLine("args ");
                Assert.StartsWith("args /ow versionC2aMin=2043;ra=5.25;de=22.5;", started);
                Assert.Contains(";eventTime=16/11/2011 21:30:15;starName=TYC 1858-01466-1;astName=(1263) Varsavia;astNum=1263;lat=48.85;lon=2.35;", started);
                Assert.Contains(";eventInfo=(1263) Varsavia occults TYC 1858-01466-1 mag: 10.2 alt: 40° dir: E *** 16 Nov at 21:30:15 UT", started);

                addin.ExecuteAction(map.Id, new SampleEvent("HIP 12345"), null, OWEventArguments.Empty);
                string sent = WaitForLine("tcp ");
                Assert.Contains(";starName=HIP 12345;astName=(1263) Varsavia;", sent);
                Assert.Contains(";eventInfo=(1263) Varsavia occults HIP 12345  mag: 10.2  alt: 40°  dir: E ***", sent);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
                if (File.Exists(s_Log))
                    Process.GetProcessById(int.Parse(WaitForLine("pid ").Substring(4))).Kill();
            }
        }

        [Fact]
        public void LanguageChangeEventReachesTheAddin()
        {
            IOWAddin addin = NewAddin(new Host());
            // The language action is the one the host hands its events to.
            OWAddinAction receiver = addin.SupportedActions().Single(a => a.ActionType == OWAddinActionType.EventReceiver);

            addin.ExecuteAction(receiver.Id, null, null, new OWEventArguments(OWEventType.LanguageChanged, null, 4));
            Assert.Equal("Type de la carte :", Language.GetResource("C2A.LabelMapType", "Map Type:"));

            addin.ExecuteAction(receiver.Id, null, null, new OWEventArguments(OWEventType.FormMoved, null, 1));
            Assert.True(Language.isLanguageFrench());
        }

        [Fact]
        public void MissingC2aPathShowsTheAddinsErrorAndSendsNothing()
        {
            Host host = new Host();
            IOWAddin addin = NewAddin(host);
            Configure(addin, "");
            File.Delete(s_Log);

            List<string> shown = new List<string>();
            Exception err = null;
            WithDialogs(() => err = Record.Exception(() => addin.ExecuteAction(1, new SampleEvent("TYC 1858-01466-1"), null, OWEventArguments.Empty)),
                f => { shown.Add(f.GetType().Name); f.Close(); });

            Assert.Contains("C2A.Error009", host.Keys);
            Assert.NotEmpty(shown);
            // After the message the add-in opens the C2A web page; where no browser can be started
            // that fails before the configuration dialog (closed here as Cancel) is reached.
            Assert.True(err == null || err is Win32Exception, "" + err);
            Assert.Equal(err == null ? 2 : 1, shown.Count);
            Assert.False(File.Exists(s_Log));
        }
    }
}
