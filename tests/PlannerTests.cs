/*
 * Exercises the planner client Service against a local planner server opened on a free loopback
 * port. The tests cover accounts, station announcements, listing, counting and cancelling, the
 * follow-up cache and the account dialog. The constructor saves the planner URL, service version,
 * account name and password hash from OWConfig. Dispose writes those values back and stops the
 * server, so each test has its own server and leaves the configuration as it found it. LogIn,
 * Announce, Field and StartPlanner are shared with PlannerWindowTests.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using AlriLin.Core.Events;
using OccultWatcher;
using OccultWatcher.Config;
using OccultWatcher.Planning;
using Shared;
using StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The planner jobs through Planning.Service and the V2 proxy, against the stand-in planner
    /// service on 127.0.0.1.
    /// </summary>
    [Collection("OWConfig")]
    public class PlannerTests : IDisposable
    {
        private readonly StandInServer m_Server;
        /// <summary>
        /// OWConfig values from before the test, written back in Dispose.
        /// </summary>
        private readonly string m_OldUrl, m_OldAccount, m_OldHash;
        private readonly int m_OldVersion;

        public PlannerTests()
        {
            OWConfig cfg = OWConfig.Instance;
            m_OldUrl = cfg.PlannerWebServiceUrl;
            m_OldVersion = cfg.UseServiceVersion;
            m_OldAccount = cfg.PlannerAccountName;
            m_OldHash = cfg.PlannerPasswordHash;
            m_Server = StartPlanner();
        }

        /// <summary>Starts the stand-in planner on 127.0.0.1 and points the V2 proxy at it.</summary>
        internal static StandInServer StartPlanner()
        {
            // Binding port 0 lets the system pick a free port, which is read and then released for
            // the server.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Each server gets a fresh folder under the temp path, named by a new GUID, so no data
            // carries over between servers.
            StandInServer server = new StandInServer(port, Path.Combine(Path.GetTempPath(), "ow-planner-" + Guid.NewGuid().ToString("N")));
            // The handler is given the same pass that Service encrypts with, so the server can
            // read credentials built on the client side.
            server.AddHandler(new PlannerService(Service.OCCULT_PLANNER_PASS));
            server.Start();

            // Version 2 selects the V2 proxy, and clearing the cached account info keeps an
            // earlier account out of the test.
            OWConfig.Instance.PlannerWebServiceUrl = server.BaseUrl + "OccultPlanner/Service.asmx";
            OWConfig.Instance.UseServiceVersion = 2;
            Service.s_LastAccountInfo = null;
            return server;
        }

        public void Dispose()
        {
            OWConfig cfg = OWConfig.Instance;
            cfg.PlannerWebServiceUrl = m_OldUrl;
            cfg.UseServiceVersion = m_OldVersion;
            cfg.PlannerAccountName = m_OldAccount;
            cfg.PlannerPasswordHash = m_OldHash;
            Service.s_LastAccountInfo = null;
            m_Server.Dispose();
        }

        /// <summary>Creates an account on the stand-in and makes it the configured one.</summary>
        internal static void LogIn(string email, string password)
        {
            // Creates the account on the server first. The password then goes into
            // PlannerPasswordHash, encrypted with OCCULT_PLANNER_PASS.
            Assert.True(new Service().AddOrUpdateUserAccount(email, "Observer", null, password, true));
            string hash;
            CryptoHelper.EncryptSymetric(password, Service.OCCULT_PLANNER_PASS, out hash);
            OWConfig.Instance.PlannerAccountName = email;
            OWConfig.Instance.PlannerPasswordHash = hash;
            // Cleared after each login so account info cached for an earlier account is not
            // reused.
            Service.s_LastAccountInfo = null;
        }

        [Fact]
        public void AccountIsCreatedAndItsSettingsReadBack()
        {
            LogIn("jane@example.org", "secret");
            // Settings written through UpdateAccountSettings come back by key in AccountInfo, and
            // a fresh account is not an admin.
            Service service = new Service();
            Assert.True(service.IsConnectionAvailable);
            service.UpdateAccountSettings(Service.SETTING_OBSERVER_NAME, "Jane Doe");
            service.UpdateAccountSettings(Service.SETTING_COUNTRY, "Chile");

            Assert.Equal("Jane Doe", service.AccountInfo["ObserverName"]);
            Assert.Equal("Chile", service.AccountInfo["Country"]);
            Assert.False(service.IsAdmin());
        }
    
        [Fact]
        public void WrongPasswordEndsInTheServiceFaultOrAnEmptyAccount()
        {
            LogIn("john@example.org", "right");
            // A wrong password on an existing account raises a SoapException whose detail says the
            // credentials do not match. GetUserAccountInfo throws when its last argument is true
            // and returns an empty result when it is false.
            Service service = new Service();

            SoapException fault = Assert.Throws<SoapException>(() => service.AddOrUpdateUserAccount("john@example.org", "John", "", "wrong", true));
            Assert.Contains("do not match", fault.Detail.InnerText);
            Assert.Throws<SoapException>(() => service.GetUserAccountInfo("john@example.org", "wrong", true));
            Assert.Empty(service.GetUserAccountInfo("john@example.org", "wrong", false));
        }

        /// <summary>
        /// Old-style event key for the station tests; GetAllEventsInfo reports the same event as
        /// "20300305-123-12345678".
        /// </summary>
        private const string KEY = "(123)Foo-UCAC212345678-20300305";

        /// <summary>Announces a station the way V2 can, with the credentials Service builds.</summary>
        internal static int Announce(string email, string password, string site, float lng, float lat, float distance, string eventKey = KEY)
        {
            // A random password, encrypted with OCCULT_PLANNER_PASS, forms the key. The account
            // password is encrypted with that random password, so the server must decrypt the key
            // before it can read the password.
            string random = CryptoHelper.GetRandomPassword(16), key, pass;
            CryptoHelper.EncryptSymetric(random, Service.OCCULT_PLANNER_PASS, out key);
            CryptoHelper.EncryptSymetric(password, random, out pass);
            // Returns the new station's id; the tests expect ids to grow with each announcement.
            return new V2Service().AnnounceSiteEx2(eventKey, email, site, "video", "GPS", lng, lat, distance, pass, key, true);
        }

        /// <summary>
        /// Another account's station comes back with a degraded longitude (-70.123 matches -70.12
        /// to 3 places), while the own one keeps its exact -70.5.
        /// </summary>
        [Fact]
        public void StationsAreListedWithOwnOnesExactAndCancelledByTheirOwner()
        {
            LogIn("other@example.org", "pw1");
            int other = Announce("other@example.org", "pw1", "Hilltop", -70.123f, -30.456f, 12.5f);
            LogIn("me@example.org", "pw2");
            int mine = Announce("me@example.org", "pw2", "Backyard", -70.5f, -30.25f, -3f);
            Assert.True(other > 0 && mine > other);

            Service service = new Service();
            SubmittedPossion[] stations = service.SubmittedPositionsNoPredictionUpdatesCheck(KEY, true);
            Assert.Equal(2, stations.Length);
            SubmittedPossion hill = Array.Find(stations, s => s.PositionId == other);
            SubmittedPossion own = Array.Find(stations, s => s.PositionId == mine);
            Assert.False(hill.IsOwnPosition);
            Assert.Equal(-70.12f, hill.LongitudeDegraded, 3);
            Assert.Equal(12.5f, hill.DistanceFP);
            Assert.Equal("Observer", hill.ObserverName);
            Assert.True(own.IsOwnPosition);
            Assert.Equal(-70.5f, own.Longitude);
            Assert.Equal("video", own.ObservingMethod);
            Assert.Equal(2, service.SubmittedPositionsCount(KEY, true));

            // The event list's station columns use the new-style key.
            AllEventsInfo info = service.GetAllEventsInfo(true)["20300305-123-12345678"];
            Assert.Equal(2, info.AllStations);
            Assert.Equal(1, info.MyStations);

            // Cancelling the other account's station with the configured credentials returns
            // false, so only one station is left after the own one is cancelled.
            Assert.False(service.CancelSubmittedSite("me@example.org", "pw2", KEY, other, true));
            Assert.True(service.CancelSubmittedSite("me@example.org", "pw2", KEY, mine, true));
            Assert.Single(service.SubmittedPositionsNoPredictionUpdatesCheck(KEY, true));
        }

        [Fact]
        public void AnnouncingThroughServiceEndsInTheCodesOwnErrorUnderV2AndV3()
        {
            // Under version 2, AnnounceSite returns -1 and stores nothing. Under version 3 the
            // service counts as unreachable, and AnnounceSite throws a SoapException raised by
            // CheckConnection.
            LogIn("v2@example.org", "pw");
            // V2 has no AnnounceSiteEx4: the result is the code's -1 (credentials do not match).
            Assert.Equal(-1, new Service().AnnounceSite("v2@example.org", "pw", "Home", "video", "GPS", KEY, 1, 2, 3, "2;", null, true));
            Assert.Empty(new Service().SubmittedPositionsNoPredictionUpdatesCheck(KEY, true));

            // V3 answers cannot be read without the redacted key, so the service counts as down.
            OWConfig.Instance.UseServiceVersion = 3;
            Service v3 = new Service();
            Assert.False(v3.IsConnectionAvailable);
            SoapException down = Assert.Throws<SoapException>(() => v3.AnnounceSite("v2@example.org", "pw", "Home", "video", "GPS", KEY, 1, 2, 3, "2;", null, true));
            Assert.Equal("CheckConnection", down.Actor);
        }
    
        /// <summary>
        /// Builds an EventEntry whose XML is set directly through its private field, fixing
        /// asteroid, star and times without a feed; only the date varies between calls.
        /// </summary>
        private static EventEntry SampleEvent(string date)
        {
            EventEntry evt = new EventEntry("TestFeed", 1, "1", 0, DateTime.Now, DateTime.Now.AddDays(30));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<DataEntry AsteroidName='(123) Foo' StarName='UCAC2 12345678' EventTimeFrom='" + date + "T10:00:00' EventTimeTo='" + date + "T10:05:00' />");
            typeof(EventEntry).GetField("m_XmlDoc", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(evt, doc);
            return evt;
        }

        [Fact]
        public void FollowedEventStaysInMyEventsAfterARestartUntilUndone()
        {
            // A different date makes a different event, so later must never count as mine.
            EventEntry evt = SampleEvent("2030-03-05"), later = SampleEvent("2030-04-05");
            MyEventsCache.Instance.RegisterFollowUpEvent(evt);
            MyEventsCache.Instance.Save();

            // Activator with nonPublic true reaches the non-public constructor, giving a second
            // cache that reads what the singleton saved, as after a restart.
            MyEventsCache restarted = (MyEventsCache)Activator.CreateInstance(typeof(MyEventsCache), true);
            Assert.True(restarted.IsMyEvent(evt));
            Assert.True(restarted.IsFollowUpEvent(evt));
            Assert.False(restarted.IsMyEvent(later));

            // The follow-up mark and own stations are both cleared and saved; only then does a
            // fresh cache stop counting the event as mine.
            MyEventsCache.Instance.ResetFollowUpEvent(evt);
            MyEventsCache.Instance.ClearEventOwnStations(evt);
            MyEventsCache.Instance.Save();
            Assert.False(((MyEventsCache)Activator.CreateInstance(typeof(MyEventsCache), true)).IsMyEvent(evt));
        }
    

        internal static T Field<T>(object owner, string name)
        {
            // Reads a private instance field by name. A wrong name gives a null FieldInfo, and
            // GetValue then throws.
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        [Fact]
        public void AccountFormCreatesTheAccountShowsItBackAndKeepsItWhenV2CannotDelete()
        {
            // Starts with no configured account, so the dialog has to create one.
            OWConfig.Instance.PlannerAccountName = string.Empty;
            OWConfig.Instance.PlannerPasswordHash = string.Empty;
            using (frmUserInfo form = new frmUserInfo(new Service(), true))
            using (MainWindowTests.DialogAnswerer answerer = new MainWindowTests.DialogAnswerer(form))
            {
                form.Show();
                Field<TextBox>(form, "tbxEmail").Text = "form@example.org";
                Field<TextBox>(form, "tbxPassword").Text = "pw";
                Field<TextBox>(form, "tbxRepeatPassword").Text = "pw";
                Field<TextBox>(form, "tbxObserverName").Text = "Ann Lee";
                Field<TextBox>(form, "tbxCity").Text = "La Serena";
                // Every tab must be seen before the account is created.
                Field<Button>(form, "btnAccountAction").PerformClick();
                Field<TabControl>(form, "tabControl").SelectedIndex = 2;
                Field<Button>(form, "btnAccountAction").PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(2, answerer.Texts.Count);
            }
            Assert.Equal("form@example.org", OWConfig.Instance.PlannerAccountName);

            // Cleared so the second dialog reads the account afresh.
            Service.s_LastAccountInfo = null;
            using (frmUserInfo form = new frmUserInfo(new Service(), false))
            using (MainWindowTests.DialogAnswerer answerer = new MainWindowTests.DialogAnswerer(form))
            {
                form.Show();
                Assert.Equal("La Serena", Field<TextBox>(form, "tbxCity").Text);
                Assert.Equal("Ann Lee", Field<TextBox>(form, "tbxObserverName").Text);
                // The public-email box is expected ticked, although the test never set it.
                Assert.True(Field<CheckBox>(form, "cbxPublicEmail").Checked);

                // Delete sits in the password box, opened by Reset password. V2 has no
                // DeleteAccount: the code's own error, and the account stays configured.
                Field<CheckBox>(form, "cbxResetPassword").Checked = true;
                // Deleting fails under version 2 with the dialog's own error, and the account name
                // stays in OWConfig.
                Field<Button>(form, "btnDelete").PerformClick();
                Assert.Contains("Error deleting account.", answerer.Texts.Last());
            }
            Assert.Equal("form@example.org", OWConfig.Instance.PlannerAccountName);
        }
    }
}
