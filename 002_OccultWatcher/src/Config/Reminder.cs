/*
 * Keeps a set of watched occultation events and, once per minute, decides whether to post messages
 * asking for per-event reminder dialogs, Outlook reminders or a daily summary dialog. The static
 * constructor starts a background thread that polls every half second. Each time the local clock
 * minute changes, it runs the check on the live instance under the class lock and posts a minute
 * tick. The instance learns which events to watch from MyEventsCache messages, and it pauses
 * checking while frmMain reports that events are being reloaded. Initialize creates or removes the
 * live instance from the configuration; until it does, the thread still ticks but nothing is
 * checked.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.Win32;

using AlriLin;
using AlriLin.Core;
using AlriLin.Core.Events;
using AlriLin.Core.Profiles;
using OccultWatcher.Addins;
using static OccultWatcher.Math.PathInterpolator;
using OccultWatcher.Planning;
using Notification = Shared.Notification;

namespace OccultWatcher.Config
{
    internal sealed class Reminder : IDisposable, Notification.INotificationReceiver
    {
        // Notification and message IDs...
        public static byte MSG_ID_MINUTE_TICK = 1;
        /// <summary>
        /// Message IDs posted through NotificationManager. The minute tick is sent with the
        /// placeholder instance as sender; the clear, add and show messages are sent with the live
        /// instance.
        /// </summary>
        public static byte MSG_ID_SHOW_REMINDER = 2;

        public static byte MSG_ID_SHOW_DAILY_REMINDER = 3;
        public static byte MSG_ID_CLEAR_REMINDER_EVENTS = 4;

        public static byte MSG_ID_ADD_REMINDER_EVENT = 5;
        public static byte MSG_ID_VIEW_EVENT = 6;

        /// <summary>
        /// Keys read from an event's profile properties. A true dismissed flag stops that event's
        /// own reminders. The snooze time is a UT date after which the event is due again. A snooze
        /// type equal to "I" makes a due event open the daily dialog as well as the event dialog.
        /// </summary>
        public static string KEY_REMINDER_DISMISSED = "ReminderDismissed";
        public static string KEY_NEXT_SNOOZE_TIME_UT = "NextSnoozeTimeUT";
        public static string KEY_SNOOZE_TIME_TYPE = "SnoozeType";

        /// <summary>
        /// Guards s_Instance and thread creation. The worker holds this lock during a check, so
        /// Initialize and AddAllOutlookReminders wait for any check in progress.
        /// </summary>
        private static object s_SyncRoot = new object();
        private static Reminder s_Instance = null;
        /// <summary>
        /// Lead time in minutes before an event's closest-approach UT at which its per-event
        /// reminder becomes due. It keeps this default of 120 until Initialize copies the
        /// configured value.
        /// </summary>
        private static int s_RemindMinutesBefore = 120;
        /// <summary>
        /// Placeholder sender for the minute tick, built with the constructor that does not
        /// subscribe. As a static field initializer it exists before the static constructor starts
        /// the thread.
        /// </summary>
        private static Reminder s_ReminderFakeInstance = new Reminder(true);

        /// <summary>
        /// Cleared by Initialize just before disposal so the worker stops checking this instance.
        /// </summary>
        private bool m_ReminderIsActive = true;
        private object m_SyncRoot = new object();
        /// <summary>
        /// Starting at MinValue lets the first check pass the 30-second gate at once.
        /// </summary>
        private DateTime m_LastCheckedTimeUT = DateTime.MinValue;

        /// <summary>
        /// True while the last check found the clock outside the daily window. The daily reminder
        /// fires only when a check moves from outside to inside, so once per window.
        /// </summary>
        private bool m_LastCheckWasBeforeCfgFixedTime = true;

        /// <summary>
        /// Maps the event key built by Service.GetEventKey (New form) to the most reliable
        /// prediction for that event.
        /// </summary>
        private Dictionary<string, EventEntry> m_MonitoredEvents = new Dictionary<string, EventEntry>();
        /// <summary>
        /// Keys already sent to Outlook in the check loop. Cleared on reload and when an event is
        /// re-added, so its reminder is sent again.
        /// </summary>
        private Dictionary<string, bool> m_AddedToOutlook = new Dictionary<string, bool>();

        internal static System.Threading.Thread s_TimerThread = null;

        /// <summary>
        /// True between MSG_LOADING_EVENTS and MSG_EVENTS_LOADED; checks return at once during that
        /// time.
        /// </summary>
        private bool m_EventsAreBeingReloaded = false;
        private bool m_Disposed = false;

        private Reminder(bool fake) {}

        /// <summary>
        /// Subscribes to messages whose sender is of type MyEventsCache or frmMain; ReceieveMessage
        /// filters on the sender type.
        /// </summary>
        private Reminder()
        {
            Notification.NotificationManager.Subscribe(this, typeof(MyEventsCache));
            Notification.NotificationManager.Subscribe(this, typeof(frmMain));
            m_ReminderIsActive = true;

            if (TraceSwitches.Reminder.TraceInfo)
                Trace.WriteLine("Reminder engine initialized.", "Reminder");
        }

        /// <summary>
        /// The timer thread starts the first time the class is touched, independent of whether
        /// reminders are enabled; it is a background thread and never exits its loop.
        /// </summary>
        static Reminder()
        {
            if (s_TimerThread == null)
            {
                lock (s_SyncRoot)
                {
                    if (s_TimerThread == null)
                    {
                        s_TimerThread = new System.Threading.Thread(ReminderWorker);
                        s_TimerThread.IsBackground = true;
                        s_TimerThread.Start();
                    }
                }
            }
        }

        public static void Initialize()
        {
            lock (s_SyncRoot)
            {
                if (OWConfig.Instance.ReminderEnabled)
                {
                    s_RemindMinutesBefore = OWConfig.Instance.RemindMinutesBefore;
                    if (s_Instance == null)
                        s_Instance = new Reminder();

                    s_Instance.m_LastCheckWasBeforeCfgFixedTime = true;
                }
                else if (s_Instance != null)
                {
                    s_Instance.m_ReminderIsActive = false;
                    System.Threading.Thread.Sleep(10);
                    s_Instance.Dispose();
                    s_Instance = null;
                }
            }
        }

        /// <summary>
        /// Ticks once per change of the local minute number; with a 500 ms poll, each tick lands
        /// within about half a second of the minute boundary. The loop never ends normally, so the
        /// finally block runs only if an exception escapes.
        /// </summary>
        private static void ReminderWorker(object state)
        {
            try
            {
                if (TraceSwitches.Reminder.TraceInfo)
                    Trace.WriteLine("Timer thread started", "OccultWatcher");

                // At thread start the class has only just been touched, so this runs only if an
                // instance already exists at that moment.
                if (s_Instance != null)
                    Notification.NotificationManager.PostMessage(s_Instance, MSG_ID_CLEAR_REMINDER_EVENTS, null, null);

                int currentMinute = DateTime.Now.Minute;
                while (true)
                {
                    System.Threading.Thread.Sleep(500);

                    if (currentMinute != DateTime.Now.Minute)
                    {
                        currentMinute = DateTime.Now.Minute;
                        lock(s_SyncRoot)
                            if (s_Instance != null && s_Instance.m_ReminderIsActive)
                                s_Instance.CheckEventsAndUpdateReminders();
                        // The tick is posted every minute, whether or not an instance exists or
                        // reminders are active.
                        Notification.NotificationManager.PostMessage(s_ReminderFakeInstance, MSG_ID_MINUTE_TICK, null, null);
                    }
                }
            }
            finally
            {
                if (TraceSwitches.Reminder.TraceInfo)
                    Trace.WriteLine("Timer thread shut down", "OccultWatcher");
            }
        }

        /// <summary>
        /// Runs once per minute from the worker. It first decides whether the daily fixed-time
        /// reminder is due, then, if per-event or daily reminders apply, walks the future monitored
        /// events. It posts an add message for each event that should appear, then a single show
        /// message. Everything runs under the instance lock, so incoming add and remove messages
        /// wait.
        /// </summary>
        private void CheckEventsAndUpdateReminders()
        {
            lock(m_SyncRoot)
            {
                if (m_EventsAreBeingReloaded)
                    return;

                DateTime now = DateTime.Now.ToUniversalTime();
                bool showReminder = false;

                // RemindType is a bit set: bit 2 enables per-event lead-time reminders and bit 1
                // enables the daily fixed-time reminder.
                bool EmailRemType = (OWConfig.Instance.RemindType & 2) == 2;

                const double CHECK_SECONDS_FACTOR = 30.0;
                if (m_LastCheckedTimeUT.AddSeconds(CHECK_SECONDS_FACTOR).CompareTo(now) < 0)
                {
                    if ((OWConfig.Instance.RemindType & 1) != 0)
                    {
                        // RemindDailyMinutes counts minutes after local midnight; for example,
                        // 1290 gives 21:30 and a window of 21:30 to 22:30. The window does not
                        // wrap: with 1410 the end is 24:30, which the time of day never reaches,
                        // so the window is 23:30 to midnight.
                        int remind_min = OWConfig.Instance.RemindDailyMinutes % 60;
                        int remind_hr = OWConfig.Instance.RemindDailyMinutes / 60;

                        TimeSpan reminderTime = new TimeSpan(remind_hr, remind_min, 0);
                        TimeSpan reminderTimeWindow = reminderTime.Add(new TimeSpan(1, 0, 0));

                        DateTime localNow = DateTime.Now;
                        TimeSpan current = new TimeSpan(localNow.Hour, localNow.Minute, localNow.Second);
                        bool inFixedTimeWindow = current >= reminderTime && current < reminderTimeWindow;

                        if (m_LastCheckWasBeforeCfgFixedTime)
                        {
                            if (inFixedTimeWindow)
                            {
                                if (TraceSwitches.Reminder.TraceVerbose)
                                    Trace.WriteLine("Will check for fixed time of the day reminders now", "OccultWatcher");
                                showReminder = true;
                            }
                        }

                        m_LastCheckWasBeforeCfgFixedTime = !inFixedTimeWindow;
                    }

                    // The event loop runs only when per-event reminders are enabled or the daily
                    // reminder has just become due.
                    if (EmailRemType || showReminder)
                    {
                        if (TraceSwitches.Reminder.TraceVerbose)
                            Trace.WriteLine("CheckEventsAndUpdateReminders", "OccultWatcher");

                        bool displayEventDialog = false;
                        bool displayDailyReminderDialog = false;

                        foreach (string key in m_MonitoredEvents.Keys)
                        {
                            EventEntry eventEntry = m_MonitoredEvents[key].MostReliablePrediction;
                            PathDistances entryDist = eventEntry.PathDistances as PathDistances;
                            // Events whose closest approach is already past are skipped entirely.
                            if (entryDist.ClosestEntry.UT > now)
                            {
                                // Each key is sent to Outlook at most once until m_AddedToOutlook
                                // is cleared.
                                if (OWConfig.Instance.OutlookReminder && !m_AddedToOutlook.ContainsKey(key))
                                {
                                    Utils.EnsureOutlookInteropAssembly();
                                    OutlookHelper.AddReminder(key, eventEntry);
                                    m_AddedToOutlook.Add(key, true);
                                }

                                // Either lookup may yield null; with no properties, the event
                                // counts as not dismissed and not snoozed.
                                GathererEvents profileEvents = OWProfile.ProfileEventProps(eventEntry.ScriptName);
                                EventProperties profileEventProps = profileEvents == null ? null : profileEvents[eventEntry.EventId];

                                bool dismissed = profileEventProps != null && profileEventProps.GetBoolean(Reminder.KEY_REMINDER_DISMISSED);
                                if (dismissed == false)
                                {
                                    // Due when per-event reminders are on, Outlook is not used,
                                    // and now has reached the lead time. For example, closest
                                    // approach at 22:00 UT with 120 minutes gives true from 20:00
                                    // UT.
                                    bool remind_now = EmailRemType && !OWConfig.Instance.OutlookReminder ?
                                        entryDist.ClosestEntry.UT.AddMinutes(- s_RemindMinutesBefore).CompareTo(now) <= 0 : false;

                                    DateTime snooze_time = DateTime.MinValue;
                                    bool remind_daily = true;
                                    // A stored snooze time replaces the lead-time rule; with no
                                    // snooze type stored, remind_daily becomes true.
                                    if (profileEventProps != null && profileEventProps[KEY_NEXT_SNOOZE_TIME_UT] != null)
                                    {
                                        snooze_time = profileEventProps.GetDateTime(KEY_NEXT_SNOOZE_TIME_UT, DateTime.MinValue);
                                        remind_daily = !"I".Equals(profileEventProps[KEY_SNOOZE_TIME_TYPE]);
                                    }

                                    // Due when a stored snooze time has passed, or when nothing is
                                    // snoozed and the lead-time rule fires.
                                    if ((snooze_time != DateTime.MinValue && snooze_time < now) ||
                                        (snooze_time == DateTime.MinValue && remind_now != false))
                                    {
                                        // A lead-time or "I"-type event gets the event dialog; "I"
                                        // also sets the daily dialog. Other due snoozed events
                                        // appear only in a daily reminder that is due now.
                                        if (remind_now || !remind_daily)
                                        {
                                            // Display these messages regardless of the trace output settings, will help troubleshooting the reminder
                                            Trace.WriteLine(string.Format("Reminder: EventId {0},  StarName: {1},  AsteroidNumber: {2},  Version: {3}, ScriptName: {4}, OtherFeedsListingThisEvent: {5}",
                                                eventEntry.EventId, eventEntry.StarName, eventEntry.AsteroidNumber, eventEntry.Version, eventEntry.ScriptName, eventEntry.OtherFeedsListingThisEvent.Count), "OccultWatcher");
                                            Trace.WriteLine(string.Format("Reminder: KEY_SNOOZE_TIME_TYPE: {0}; KEY_NEXT_SNOOZE_TIME_UT: {1}",
                                                profileEventProps == null ? null : profileEventProps[KEY_SNOOZE_TIME_TYPE], profileEventProps == null ? null : profileEventProps[KEY_NEXT_SNOOZE_TIME_UT]), "OccultWatcher");

                                            displayEventDialog = true;
                                            displayDailyReminderDialog = !remind_daily;
                                            Notification.NotificationManager.PostMessage(this, MSG_ID_ADD_REMINDER_EVENT, null, eventEntry);
                                        }
                                        else if (showReminder)
                                        {
                                            displayDailyReminderDialog = true;
                                            Notification.NotificationManager.PostMessage(this, MSG_ID_ADD_REMINDER_EVENT, null, eventEntry);
                                        }
                                    }
                                }

                                // When the daily reminder is due, every future event within the
                                // next 24.5 hours is added, including dismissed or snoozed ones.
                                // An event may therefore be added twice in one pass.
                                if (showReminder)
                                { // Can also display other and already occurred for the same day known predictions
                                    if (entryDist.ClosestEntry.UT.AddMinutes(+ 30).CompareTo(now) > 0 &&
                                        entryDist.ClosestEntry.UT.CompareTo(now.AddHours(24.5)) < 0)
                                    {
                                        displayDailyReminderDialog = true;
                                        Notification.NotificationManager.PostMessage(this, MSG_ID_ADD_REMINDER_EVENT, null, eventEntry);
                                    }
                                }
                            }
                        }

                        // The event dialog is not shown when Outlook reminders are used; when both
                        // dialogs apply, only the daily one is requested. The pauses add about 5.5
                        // seconds while the instance and class locks are held, so the worker and
                        // any waiting callers stall for that long.
                        if ((displayEventDialog && !OWConfig.Instance.OutlookReminder) || displayDailyReminderDialog)
                        {
                            System.Threading.Thread.Sleep(500);
                            System.Threading.Thread.Sleep(5000);

                            if (displayDailyReminderDialog)
                                Notification.NotificationManager.PostMessage(this, MSG_ID_SHOW_DAILY_REMINDER, null, null);
                            else if (displayEventDialog)
                                Notification.NotificationManager.PostMessage(this, MSG_ID_SHOW_REMINDER, null, null);
                        }
                    }

                    m_LastCheckedTimeUT = DateTime.Now.ToUniversalTime();
                }
            }
        }

        /// <summary>
        /// Does nothing when reminders are disabled, because no instance then exists.
        /// </summary>
        internal static void AddAllOutlookReminders(int minInAdvance)
        {
            lock (s_SyncRoot)
            {
                if (s_Instance != null)
                    s_Instance.AddAllOutlookRemindersInternal(minInAdvance);
            }
        }

        /// <summary>
        /// Keeps m_MonitoredEvents in step with MyEventsCache add and remove messages, and sets the
        /// reload flag from frmMain loading messages. Messages whose payload is not an EventEntry
        /// are ignored.
        /// </summary>
        void Notification.INotificationReceiver.ReceieveMessage(Notification.NotificationMessage message, Notification.MessageDeliveryOptions deliveryFlags)
        {
            if (message.Sender is MyEventsCache)
            {
                EventEntry eventEntry = message.Message as EventEntry;
                if (eventEntry != null)
                {
                    PathDistances pathDists = eventEntry.PathDistances as PathDistances;
                    string key = Service.GetEventKey(eventEntry, Service.EventKeyType.New);
                    // The add, follow-up and register branches differ only in their trace label.
                    // Each replaces any entry under the key with the most reliable prediction and
                    // forgets the Outlook flag, so the next check sends it to Outlook again.
                    if (message.MessageId == MyEventsCache.MSG_ID_ADD_MY_EVENT)
                    {
                        lock (m_SyncRoot)
                        {
                            if (m_MonitoredEvents.ContainsKey(key))
                                m_MonitoredEvents.Remove(key);

                            GathererEvents profileEvents = OWProfile.ProfileEventProps(eventEntry.MostReliablePrediction.ScriptName);
                            EventProperties profileEventProps = profileEvents == null ? null : profileEvents[eventEntry.MostReliablePrediction.EventId];

                            m_MonitoredEvents.Add(key, eventEntry.MostReliablePrediction);
                            if (m_AddedToOutlook.ContainsKey(key))
                                m_AddedToOutlook.Remove(key);

                            if (TraceSwitches.Reminder.TraceInfo)
                                Trace.WriteLine(string.Format("ADDED MY {2}: {0} occults {1} [{3}]", eventEntry.AsteroidName, eventEntry.StarName, pathDists.ClosestEntry.UT.ToLocalTime().ToString("dd MMM yyyy HH:mm:ss"), key), "Reminder");
                        }
                    }
                    else if (message.MessageId == MyEventsCache.MSG_ID_ADD_FOLLOWUP_EVENT)
                    {
                        lock (m_SyncRoot)
                        {
                            if (m_MonitoredEvents.ContainsKey(key))
                                m_MonitoredEvents.Remove(key);

                            GathererEvents profileEvents = OWProfile.ProfileEventProps(eventEntry.MostReliablePrediction.ScriptName);
                            EventProperties profileEventProps = profileEvents == null ? null : profileEvents[eventEntry.MostReliablePrediction.EventId];

                            m_MonitoredEvents.Add(key, eventEntry.MostReliablePrediction);
                            if (m_AddedToOutlook.ContainsKey(key))
                                m_AddedToOutlook.Remove(key);

                            if (TraceSwitches.Reminder.TraceInfo)
                                Trace.WriteLine(string.Format("ADDED FU {2}: {0} occults {1} [{3}]", eventEntry.AsteroidName, eventEntry.StarName, pathDists.ClosestEntry.UT.ToLocalTime().ToString("dd MMM yyyy HH:mm:ss"), key), "Reminder");
                        }
                    }
                    else if (message.MessageId == MyEventsCache.MSG_ID_REGISTER_MY_EVENT)
                    {
                        lock (m_SyncRoot)
                        {
                            if (m_MonitoredEvents.ContainsKey(key))
                                m_MonitoredEvents.Remove(key);

                            GathererEvents profileEvents = OWProfile.ProfileEventProps(eventEntry.MostReliablePrediction.ScriptName);
                            EventProperties profileEventProps = profileEvents == null ? null : profileEvents[eventEntry.MostReliablePrediction.EventId];

                            m_MonitoredEvents.Add(key, eventEntry.MostReliablePrediction);
                            if (m_AddedToOutlook.ContainsKey(key))
                                m_AddedToOutlook.Remove(key);

                            if (TraceSwitches.Reminder.TraceInfo)
                                Trace.WriteLine(string.Format("ADDED SV {2}: {0} occults {1} [{3}]", eventEntry.AsteroidName, eventEntry.StarName, pathDists.ClosestEntry.UT.ToLocalTime().ToString("dd MMM yyyy HH:mm:ss"), key), "Reminder");
                        }
                    }
                    else if (message.MessageId == MyEventsCache.MSG_ID_REMOVE_MY_EVENT)
                    {
                        // When Outlook reminders are on, the Outlook reminder is removed before
                        // the event is dropped. A key that is not present is ignored.
                        lock (m_SyncRoot)
                        {
                            if (OWConfig.Instance.OutlookReminder)
                            {
                                Utils.EnsureOutlookInteropAssembly();
                                OutlookHelper.RemoveReminder(key, eventEntry);
                            }

                            if (m_MonitoredEvents.ContainsKey(key))
                                m_MonitoredEvents.Remove(key);
                        }

                        if (TraceSwitches.Reminder.TraceInfo)
                            Trace.WriteLine(string.Format("REMOVED MY {2}: {0} occults {1} [{3}]", eventEntry.AsteroidName, eventEntry.StarName, pathDists.ClosestEntry.UT.ToLocalTime().ToString("dd MMM yyyy HH:mm:ss"), key), "Reminder");
                    }
                    else if (message.MessageId == MyEventsCache.MSG_ID_REMOVE_FOLLOWUP_EVENT)
                    {
                        lock (m_SyncRoot)
                        {
                            if (OWConfig.Instance.OutlookReminder)
                            {
                                Utils.EnsureOutlookInteropAssembly();
                                OutlookHelper.RemoveReminder(key, eventEntry);
                            }

                            if (m_MonitoredEvents.ContainsKey(key))
                                m_MonitoredEvents.Remove(key);
                        }

                        if (TraceSwitches.Reminder.TraceInfo)
                            Trace.WriteLine(string.Format("REMOVED FU {2}: {0} occults {1} [{3}]", eventEntry.AsteroidName, eventEntry.StarName, pathDists.ClosestEntry.UT.ToLocalTime().ToString("dd MMM yyyy HH:mm:ss"), key), "Reminder");
                    }
                }
            }
            if (message.Sender is frmMain)
            {
                if (message.MessageId == EventReceiversManager.MSG_LOADING_EVENTS)
                {
                    lock (m_SyncRoot)
                    {
                        // The Outlook set is cleared at reload start, so every event still
                        // monitored after the reload is sent to Outlook again.
                        m_EventsAreBeingReloaded = true;
                        m_AddedToOutlook.Clear();
                    }
                }
                else if (message.MessageId == EventReceiversManager.MSG_EVENTS_LOADED)
                {
                    lock (m_SyncRoot)
                    {
                        m_EventsAreBeingReloaded = false;
                    }
                }
            }
        }

        /// <summary>
        /// Sends every monitored event to Outlook with the given lead time. It neither checks nor
        /// updates m_AddedToOutlook, so the check loop may later send the same keys again.
        /// </summary>
        private void AddAllOutlookRemindersInternal(int minInAdvance)
        {
            lock (m_SyncRoot)
            {
                Utils.EnsureOutlookInteropAssembly();
                foreach (string key in m_MonitoredEvents.Keys)
                    OutlookHelper.AddReminder(key, m_MonitoredEvents[key], minInAdvance);
            }
        }

        /// <summary>
        /// Unsubscribes once; later calls do nothing. It does not stop the timer thread, which
        /// keeps running and ticking.
        /// </summary>
        public void Dispose()
        {
            if (!m_Disposed)
            {
                Notification.NotificationManager.Unsubscribe(this);

                m_Disposed = true;
                if (TraceSwitches.Reminder.TraceInfo)
                    Trace.WriteLine("Reminder engine shut down.", "Reminder");
            }
        }
    }
}
