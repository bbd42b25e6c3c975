/*
 * Drives the reminder engine by hand, using reflection on its private members, to check that
 * reminders appear, can be snoozed or dismissed, and still hold after a restart. The tests also
 * cover the calendar appointments the engine writes and the once-a-day reminder. FollowUpEvent
 * saves a parsed sample entry and builds an event whose closest approach lies a given number of
 * minutes ahead. StartEngine rebuilds the engine and registers the events, then waits until the
 * engine's watch list holds all of them. Check then runs one timer pass. The reminder window, the
 * settings dialog and the notifications the engine sends are then examined. Each test changes the
 * shared configuration, and the constructor and Dispose save and restore it around the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using AlriLin.Core.Data;
using AlriLin.Core.Events;
using AlriLin.Core.Profiles;
using OccultWatcher;
using OccultWatcher.Config;
using OccultWatcher.Math;
using OccultWatcher.Planning;
using OccultWatcher.Workers;
using Shared.Notification;
using Xunit;
using AppointmentData = Microsoft.Office.Interop.Outlook.AppointmentData;
using OutlookStandIn = Microsoft.Office.Interop.Outlook.OutlookStandIn;

namespace Tests
{
    /// <summary>
    /// The reminder engine (Config/Reminder.cs) with events of the user's (follow-up events of
    /// MyEventsCache) placed at now + N minutes. The engine's timer thread is stopped: a test runs
    /// the check the timer would run at the next minute. The reminder window is driven through
    /// ReminderHost, as the main window holds it.
    /// </summary>
    [Collection("DataManager")]
    public class ReminderTests : IDisposable
    {
        /// <summary>
        /// Data source name used both to save the sample entries and to read their stored reminder
        /// properties through OWProfile.ProfileEventProps.
        /// </summary>
        private const string Script = "ReminderTests";
        /// <summary>
        /// Counter shared by all instances and advanced with Interlocked.Increment, so every event
        /// built in a test run gets its own id and asteroid number.
        /// </summary>
        private static int s_NextId = 0;

        private readonly OWConfig m_Cfg = OWConfig.Instance;
        /// <summary>
        /// Configuration values read before the test changes them, and written back in Dispose.
        /// </summary>
        private readonly int m_OldType, m_OldBefore, m_OldDaily;
        private readonly bool m_OldEnabled, m_OldOutlook;
        /// <summary>
        /// Every event made by FollowUpEvent, so that Dispose can take it off the follow-up list
        /// and clear its stations.
        /// </summary>
        private readonly List<EventEntry> m_Events = new List<EventEntry>();

        static ReminderTests()
        {
            // Runs once for the class, before any test. With the thread aborted, a check runs only
            // when a test calls Check.
            Reminder.s_TimerThread.Abort();
        }

        public ReminderTests()
        {
            m_OldEnabled = m_Cfg.ReminderEnabled;
            m_OldType = m_Cfg.RemindType;
            m_OldBefore = m_Cfg.RemindMinutesBefore;
            m_OldDaily = m_Cfg.RemindDailyMinutes;
            m_OldOutlook = m_Cfg.OutlookReminder;
            m_Cfg.ReminderEnabled = true;
            m_Cfg.RemindType = 2;
            m_Cfg.RemindMinutesBefore = 60;
            m_Cfg.OutlookReminder = false;
            m_Cfg.PlannerAccountName = null;
            // Each test instance gets a new calendar file in the temp folder, so appointments
            // written by one test are not found by the next.
            OutlookStandIn.CalendarFile = Path.Combine(Path.GetTempPath(), "ow-outlook-" + Guid.NewGuid().ToString("N") + ".xml");
        }

        /// <summary>
        /// Undoes the test: releases its events, stops the engine, then puts back the saved
        /// settings.
        /// </summary>
        public void Dispose()
        {
            foreach (EventEntry evt in m_Events)
            {
                MyEventsCache.Instance.ResetFollowUpEvent(evt);
                MyEventsCache.Instance.ClearEventOwnStations(evt);
            }
            // The engine is reinitialised while disabled before the old settings return, so a
            // running engine does not outlive the test.
            m_Cfg.ReminderEnabled = false;
            Reminder.Initialize();
            m_Cfg.ReminderEnabled = m_OldEnabled;
            m_Cfg.RemindType = m_OldType;
            m_Cfg.RemindMinutesBefore = m_OldBefore;
            m_Cfg.RemindDailyMinutes = m_OldDaily;
            m_Cfg.OutlookReminder = m_OldOutlook;
        }

        /// <summary>
        /// Stores the sample OCCELMNT event for an asteroid numbered anew and places its closest
        /// approach `minutes` from now, as the events filter leaves it.
        /// </summary>
        private EventEntry FollowUpEvent(double minutes)
        {
            // For example, the third event made in a run gets id 3, entry id "REM-3" and asteroid
            // number 2003, written as "  2003 Testasteroid". This keeps the original six-character
            // width of "  1234".
            int id = Interlocked.Increment(ref s_NextId);
            var doc = new XmlDocument();
            doc.LoadXml(string.Format("<DataEntry Id='REM-{0}' TimeStamp='3/1/2024 10:00:00'/>", id));
            var parse = new ParseOCCELMNT();
            parse.SetParameterValue("DataEntryXmlElement", doc.DocumentElement);
            parse.SetParameterValue("TextData", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "occelmnt_sample.txt"))
                .Replace("  1234 Testasteroid", string.Format("{0,6} Testasteroid", 2000 + id)));
            // The parser fills the entry element, and only then is the entry saved under Script.
            // The EventEntry below reads it by that id.
            parse.Invoke();
            DataManager.Instance.SaveDataEntry(Script, doc);
            var evt = new EventEntry(Script, id, "REM-" + id, 0, DateTime.Now, DateTime.Now.AddDays(30));
            evt.LimitType = LimitType.ShadowLine;
            // Only the closest approach time counts here, so its coordinates are left as NaN. The
            // time is in UTC, so FollowUpEvent(30) puts the event half an hour after the current
            // instant.
            evt.PathDistances = new PathInterpolator.PathDistances { ClosestEntry = new PathInterpolator.PathEntry(double.NaN, double.NaN) { UT = DateTime.UtcNow.AddMinutes(minutes) } };
            m_Events.Add(evt);
            return evt;
        }

        /// <summary>
        /// The engine's private static instance, read again on each access. It therefore refers to
        /// whichever engine the latest Initialize created.
        /// </summary>
        private static object Engine
        {
            get { return typeof(Reminder).GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
        }

        /// <summary>
        /// A fresh engine (as after a start) that is told about the events and has them in its
        /// watch list.
        /// </summary>
        private static void StartEngine(params EventEntry[] events)
        {
            // Disabling and then enabling, with an Initialize after each step, throws away the
            // current engine and starts a new one. Events are registered only after the new engine
            // exists.
            OWConfig.Instance.ReminderEnabled = false;
            Reminder.Initialize();
            OWConfig.Instance.ReminderEnabled = true;
            Reminder.Initialize();
            foreach (EventEntry evt in events)
                MyEventsCache.Instance.RegisterFollowUpEvent(evt);
            // The engine's private watch list. Registration reaches it after a delay, so the
            // method polls until the count matches. A timeout is not reported here; the assertions
            // after Check show it.
            var watched = (System.Collections.IDictionary)typeof(Reminder).GetField("m_MonitoredEvents", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Engine);
            WaitFor(() => watched.Count == events.Length);
        }

        /// <summary>The check the engine's timer runs once a minute.</summary>
        private static void Check()
        {
            // The private last-checked time is set to DateTime.MinValue before every run, and then
            // the private check method is called on the current engine.
            typeof(Reminder).GetField("m_LastCheckedTimeUT", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Engine, DateTime.MinValue);
            typeof(Reminder).GetMethod("CheckEventsAndUpdateReminders", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Engine, null);
        }

        /// <summary>
        /// Polls every 20 ms until the condition holds or the time runs out. Application.DoEvents
        /// lets queued window messages run on the test thread while it waits. The condition is
        /// evaluated once more at the end, so a condition that becomes true at the deadline still
        /// counts.
        /// </summary>
        private static bool WaitFor(Func<bool> condition, int ms = 5000)
        {
            DateTime until = DateTime.Now.AddMilliseconds(ms);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>What the engine asks of the main window (show the reminder or the daily reminder).</summary>
        private sealed class Asked : INotificationReceiver, IDisposable
        {
            /// <summary>
            /// Ids of the accepted messages in order of arrival. Got reads the list while messages
            /// are being added, so both use a lock.
            /// </summary>
            public readonly List<byte> Ids = new List<byte>();
            /// <summary>
            /// Subscribes to messages sent on behalf of the Reminder type, for as long as the
            /// object lives. Dispose unsubscribes.
            /// </summary>
            public Asked() { NotificationManager.Subscribe(this, typeof(Reminder)); }
            void INotificationReceiver.ReceieveMessage(NotificationMessage message, MessageDeliveryOptions deliveryFlags)
            {
                // Messages with other ids are ignored, so Got only looks for the two show
                // requests.
                if (message.MessageId == Reminder.MSG_ID_SHOW_REMINDER || message.MessageId == Reminder.MSG_ID_SHOW_DAILY_REMINDER)
                    lock (Ids) Ids.Add(message.MessageId);
            }
            /// <summary>
            /// A short ms, such as 500, is used to show that a message did not come. The full 5 s
            /// is used when it should come.
            /// </summary>
            public bool Got(byte id, int ms = 5000) { return WaitFor(() => { lock (Ids) return Ids.Contains(id); }, ms); }
            public void Dispose() { NotificationManager.Unsubscribe(this); }
        }

        /// <summary>
        /// Searches the control's children at every depth and casts the first match. With no match,
        /// indexing the empty result throws.
        /// </summary>
        private static T Find<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// The reminder window is a private field of the host and is created with it. Tests hold it
        /// before the engine starts and watch its Visible flag.
        /// </summary>
        private static frmReminder Window(ReminderHost host)
        {
            return (frmReminder)typeof(ReminderHost).GetField("m_Reminder", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(host);
        }

        [Fact]
        public void EventWithinTheReminderTimeIsShownAndCanBeViewed()
        {
            EventEntry soon = FollowUpEvent(30);
            EventEntry later = FollowUpEvent(90);
            string viewed = null;
            using (var host = new ReminderHost((key, evt) => viewed = key))
            {
                frmReminder window = Window(host);
                // Only the 30-minute event is within the 60-minute lead time set in the
                // constructor. The 90-minute event must stay out of the list.
                StartEngine(soon, later);
                Check();
                Assert.True(WaitFor(() => window.Visible));
                Assert.False(window.IsDailyReminder);
                ListView list = Find<ListView>(window, "lvEvents");
                Assert.Single(list.Items);
                // Each list row carries its event in the Tag of its first sub-item.
                Assert.Same(soon, list.Items[0].SubItems[0].Tag);

                Find<Button>(window, "btnViewEvent").PerformClick();
                Assert.True(WaitFor(() => viewed != null));
                // The View button passes the event's key to the callback given to ReminderHost.
                // Here that key is compared with the key built the same way from the event.
                Assert.Equal(Service.GetEventKey(soon, Service.EventKeyType.New), viewed);

                // The reminder time raised to 5 days while the program runs: an event 94 hours
                // ahead is shown with "3 days before" chosen (the snooze list follows the settings).
                using (var settings = new frmReminderSettings())
                {
                    settings.Show();
                    // Index 2 of the unit list together with the value 5 gives the 5-day lead time
                    // described above.
                    Find<ComboBox>(settings, "cbxMinHrDays").SelectedIndex = 2;
                    Find<NumericUpDown>(settings, "nudIndividualValue").Value = 5;
                    ((Button)settings.AcceptButton).PerformClick();
                }
                // Accepting the settings hides the reminder window before the second round begins.
                Assert.True(WaitFor(() => !window.Visible));
                MyEventsCache.Instance.ResetFollowUpEvent(soon);
                MyEventsCache.Instance.ResetFollowUpEvent(later);
                // 94 hours is 5640 minutes ahead: inside 5 days, and past the 60 minutes used
                // before.
                EventEntry far = FollowUpEvent(94 * 60);
                StartEngine(far);
                Check();
                Assert.True(WaitFor(() => window.Visible && list.Items.Count == 1));
                // Activated, as the window manager activates the shown window.
                typeof(Form).GetMethod("OnActivated", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { EventArgs.Empty });
                // Choosing the snooze entry happens when the window is activated, so the test
                // raises activation itself before reading the index.
                Assert.Equal(9, Find<ComboBox>(window, "cbxNewRemiderTime").SelectedIndex);
                Find<Button>(window, "btnSnooze").PerformClick();
                Assert.False(window.Visible);
                // The snooze choice is stored as "B" in the profile properties of the event, keyed
                // by its EventId.
                Assert.Equal("B", OWProfile.ProfileEventProps(Script)[far.EventId][Reminder.KEY_SNOOZE_TIME_TYPE]);
            }
        }

        /// <summary>
        /// Snoozed to 15 minutes before the event, which is a few seconds away: no reminder until
        /// then, also after a restart (a fresh profile read from the store); then it comes again.
        /// </summary>
        [Fact]
        public void SnoozeDelaysTheReminderAlsoAfterARestart()
        {
            // 15 + 15/60.0 is 15.25 minutes, so the event is 15 min 15 s away. Snoozing to 15
            // minutes before it leaves about 15 s.
            EventEntry evt = FollowUpEvent(15 + 15 / 60.0);
            using (var host = new ReminderHost(null))
            using (var asked = new Asked())
            {
                frmReminder window = Window(host);
                StartEngine(evt);
                Check();
                Assert.True(WaitFor(() => window.Visible));
                Find<ComboBox>(window, "cbxNewRemiderTime").SelectedIndex = 0;
                // Index 0 of the standard snooze times is -15, which is where the 15 minutes
                // before the event comes from.
                Assert.Equal(-15, OWConfig.STANDARD_REMINDER_TIMES[0]);
                Find<Button>(window, "btnSnooze").PerformClick();
                Assert.False(window.Visible);
                // The snooze end the engine should have stored: the closest approach in UT minus
                // 15 minutes.
                DateTime snoozedTill = ((PathInterpolator.PathDistances)evt.PathDistances).ClosestEntry.UT.AddMinutes(-15);

                // A new UserProfile replaces the profile in memory, so the values below must come
                // from the stored copy.
                OWProfile.DefaultProfile = new UserProfile(new string[0]);
                EventProperties stored = OWProfile.ProfileEventProps(Script)[evt.EventId];
                Assert.Equal("B", stored[Reminder.KEY_SNOOZE_TIME_TYPE]);
                // A tolerance of one second on each side allows for the time that passed between
                // the click and this calculation.
                Assert.InRange(stored.GetDateTime(Reminder.KEY_NEXT_SNOOZE_TIME_UT, DateTime.MinValue), snoozedTill.AddSeconds(-1), snoozedTill.AddSeconds(1));

                asked.Ids.Clear();
                StartEngine(evt);
                Check();
                // Under the new engine, a reminder must not arrive within 500 ms while the snooze
                // is still running.
                Assert.False(asked.Got(Reminder.MSG_ID_SHOW_REMINDER, 500));

                // Waits up to 20 s until a second after the snooze ends, which is about 16 s from
                // the click. The next Check must then ask for the reminder again.
                Assert.True(WaitFor(() => DateTime.UtcNow > snoozedTill.AddSeconds(1), 20000));
                Check();
                Assert.True(asked.Got(Reminder.MSG_ID_SHOW_REMINDER));
            }
        }

        [Fact]
        public void DismissStopsTheReminderAlsoAfterARestart()
        {
            EventEntry evt = FollowUpEvent(20);
            using (var host = new ReminderHost(null))
            using (var asked = new Asked())
            {
                frmReminder window = Window(host);
                StartEngine(evt);
                Check();
                Assert.True(WaitFor(() => window.Visible));
                Find<Button>(window, "btnDismiss").PerformClick();

                OWProfile.DefaultProfile = new UserProfile(new string[0]);
                // Dismiss is stored as a boolean property of the event, and it is read here from
                // the reloaded profile.
                Assert.True(OWProfile.ProfileEventProps(Script)[evt.EventId].GetBoolean(Reminder.KEY_REMINDER_DISMISSED));
                asked.Ids.Clear();
                StartEngine(evt);
                Check();
                Assert.False(asked.Got(Reminder.MSG_ID_SHOW_REMINDER, 500));
            }
        }

        /// <summary>
        /// With Outlook reminders the engine puts each event in the calendar (once) and shows no
        /// window of its own; an event no longer followed up leaves the calendar.
        /// </summary>
        [Fact]
        public void OutlookRemindersFollowTheEvents()
        {
            // Turned on before StartEngine, so the new engine starts with calendar reminders.
            m_Cfg.OutlookReminder = true;
            EventEntry first = FollowUpEvent(180);
            EventEntry second = FollowUpEvent(300);
            using (var asked = new Asked())
            {
                StartEngine(first, second);
                Check();
                // A second check still gives two appointments, so one that already exists is not
                // added again.
                Check();
                List<AppointmentData> calendar = OutlookStandIn.Load().Appointments;
                Assert.Equal(2, calendar.Count);
                foreach (EventEntry evt in new[] { first, second })
                {
                    string key = Service.GetEventKey(evt, Service.EventKeyType.New);
                    // Each appointment is matched to its event by the event key, which is stored
                    // as a user property.
                    AppointmentData item = calendar.Single(a => a.UserProperties.Single(p => p.Name == "OccultWatcherEventKey").Value == key);
                    // The appointment start is in local time, so the UT of the closest approach is
                    // converted before comparing. One minute of tolerance is allowed either way.
                    DateTime at = ((PathInterpolator.PathDistances)evt.PathDistances).ClosestEntry.UT.ToLocalTime();
                    Assert.InRange(item.Start, at.AddMinutes(-1), at.AddMinutes(1));
                    // 60 is the RemindMinutesBefore value set in the constructor.
                    Assert.Equal(60, item.ReminderMinutesBeforeStart);
                    Assert.True(item.ReminderSet);
                }
                Assert.False(asked.Got(Reminder.MSG_ID_SHOW_REMINDER, 500));

                MyEventsCache.Instance.ResetFollowUpEvent(first);
                // Removal follows the reset without a further Check, but not at once, so the test
                // polls for it.
                Assert.True(WaitFor(() => OutlookStandIn.Load().Appointments.Count == 1));
                Assert.Equal(Service.GetEventKey(second, Service.EventKeyType.New), OutlookStandIn.Load().Appointments[0].UserProperties[0].Value);

                // Clearing the calendar shows Outlook: a window is opened when it has none, never a second.
                while (OutlookHelper.RemoveAllEventReminders() > 0) { }
                Assert.Empty(OutlookStandIn.Load().Appointments);
                // After the calendar is cleared, exactly one explorer window must exist.
                Assert.Equal(1, new Microsoft.Office.Interop.Outlook.Application().Explorers.Count);
            }
        }

        [Fact]
        public void DailyReminderComesOnceADayAtTheSetMinute()
        {
            // Type 1 means the daily reminder only, with no reminder for each event.
            m_Cfg.RemindType = 1;
            EventEntry evt = FollowUpEvent(120);
            using (var asked = new Asked())
            {
                DateTime now = DateTime.Now;
                // Five minutes after the current minute of the day, wrapped past midnight. For
                // example, at 23:57: 1437 + 5 = 1442, and 1442 % 1440 = 2, which is 00:02.
                m_Cfg.RemindDailyMinutes = (now.Hour * 60 + now.Minute + 5) % 1440;
                StartEngine(evt);
                Check();
                Assert.False(asked.Got(Reminder.MSG_ID_SHOW_DAILY_REMINDER, 500));

                // The current minute of the day, so the very next check falls on the set time.
                m_Cfg.RemindDailyMinutes = now.Hour * 60 + now.Minute;
                StartEngine(evt);
                Check();
                Assert.True(asked.Got(Reminder.MSG_ID_SHOW_DAILY_REMINDER));
                asked.Ids.Clear();
                // A second check in the same minute must not send the daily reminder again.
                Check();
                Assert.False(asked.Got(Reminder.MSG_ID_SHOW_DAILY_REMINDER, 500));
            }
        }

        /// <summary>
        /// The reminder window's settings: the reminder page saves the daily time, the lead time
        /// in the chosen unit and the Outlook choice, and the engine restarts with them.
        /// </summary>
        [Fact]
        public void ReminderSettingsAreSaved()
        {
            // The planner service URL is changed for this test and put back in the finally block.
            string oldUrl = m_Cfg.PlannerWebServiceUrl;
            m_Cfg.PlannerWebServiceUrl = "http://127.0.0.1:9/OccultPlanner/Service.asmx";
            try
            {
                using (var settings = new frmReminderSettings())
                {
                    settings.Show();
                    Find<CheckBox>(settings, "cbxDailyReminder").Checked = true;
                    Find<CheckBox>(settings, "cbxIndividualReminder").Checked = true;
                    Find<ComboBox>(settings, "cbxMinHrDays").SelectedIndex = 1;
                    Find<NumericUpDown>(settings, "nudIndividualValue").Value = 3;
                    NumericUpDown hour = Find<NumericUpDown>(settings, "nudDailyHr");
                    ComboBox ampm = Find<ComboBox>(settings, "cbxAMPM");
                    // The AM/PM box is visible only with a 12-hour clock. Either way the time is
                    // 21:45, which is 21 * 60 + 45 = 1305 minutes.
                    if (ampm.Visible)
                    {
                        hour.Value = 9;
                        ampm.SelectedIndex = 1;
                    }
                    else
                        hour.Value = 21;
                    Find<NumericUpDown>(settings, "nudDailyMin").Value = 45;
                    Find<RadioButton>(settings, "rbOutlook").Checked = true;

                    // OK and Cancel stand below the reminder page, whole inside the window.
                    Button ok = (Button)settings.AcceptButton;
                    // OK must sit below the reminder page, and both buttons must fit inside the
                    // client area.
                    Assert.True(ok.Top >= Find<Control>(settings, "ucReminder").Bottom);
                    Assert.True(ok.Bottom <= settings.ClientSize.Height && ((Button)settings.CancelButton).Right <= settings.ClientSize.Width);
                    ok.PerformClick();
                    Assert.Equal(DialogResult.OK, settings.DialogResult);
                }
                // With both the daily and the individual reminder checked, the saved type is 3.
                Assert.Equal(3, m_Cfg.RemindType);
                // Unit index 1 with the value 3 is saved as 180 minutes, that is 3 hours.
                Assert.Equal(180, m_Cfg.RemindMinutesBefore);
                Assert.Equal(21 * 60 + 45, m_Cfg.RemindDailyMinutes);
                Assert.True(m_Cfg.OutlookReminder);
                // After saving, an engine instance exists again.
                Assert.NotNull(Engine);
            }
            finally
            {
                m_Cfg.PlannerWebServiceUrl = oldUrl;
            }
        }
    }
}
