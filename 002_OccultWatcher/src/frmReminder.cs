/*
 * Shows occultation events that are coming due in a list, ordered by time until the event, and
 * lets the user snooze, dismiss or view them. Messages from Reminder add rows, clear the list and
 * refresh due times each minute. A message from ucReminder reloads the snooze choices.
 * UpdateWeatherInfoAndShow copies the event keys and hands them to a worker thread, which asks the
 * planning service for cloud cover and posts the results back to this form as a message. The
 * handler for that message splits events that have several own positions into one row per site,
 * fills the Clouds column, sorts the rows and shows the window. Every row keeps its new-style key
 * in Tag, its EventEntry in SubItems[0].Tag and its due TimeSpan in SubItems[1].Tag; access to the
 * list is serialised on m_SyncRoot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using OccultWatcher.Config;
using Shared.Notification;
using OccultWatcher.Config.Translations;
using AlriLin.Core.Events;
using static OccultWatcher.Math.PathInterpolator;
using System.Threading;
using OccultWatcher.AdvancedSettings;
using AlriLin.Core.Profiles;
using OccultWatcher.Workers;

namespace OccultWatcher
{
    /// <summary>
    /// Prompt for events that are due
    /// </summary>
    public partial class frmReminder : System.Windows.Forms.Form, INotificationReceiver, IComparer
    {
        /// <summary>
        /// Message id the weather worker posts with this form as sender; the handler checks both
        /// the sender type and the id, so the value only has to be unique among frmReminder's own
        /// messages.
        /// </summary>
        internal static byte MSG_REMINDER_WEATHER_UPDATED = 1;

        private static long JD2000_TICKS = new DateTime(2000, 1, 1).Ticks;

        /// <summary>
        /// Lock held by every handler that reads or changes lvEvents items, so adding, clearing,
        /// ticking and weather updates do not interleave on the list.
        /// </summary>
        private object m_SyncRoot = new object();

        public frmReminder()
        {
            // Controls must exist before the translated texts below overwrite the designer
            // defaults.
            InitializeComponent();

            LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);

            // Subscribing to all three sender types routes the Reminder, ucReminder and
            // self-posted weather messages into ReceieveMessage; without the frmReminder
            // subscription the worker's results would never arrive.
            NotificationManager.Subscribe(this, typeof(Reminder));
            NotificationManager.Subscribe(this, typeof(ucReminder));
            NotificationManager.Subscribe(this, typeof(frmReminder));

            lblEventTime.Text = LanguageManagerFactory.LanguageManager.GetString("frmReminder.lblEventTime");
            lblStation.Text = LanguageManagerFactory.LanguageManager.GetString("frmReminder.lblLocation");
            lblSnoozeInfo.Text = LanguageManagerFactory.LanguageManager.GetString("frmReminder.lblSnoozeInfo");

            btnDismiss.Text = LanguageManagerFactory.LanguageManager.GetString("frmReminder.btnDismiss");
            btnSettings.Text = LanguageManagerFactory.LanguageManager.GetString("frmReminder.btnSettings");
            btnSnooze.Text = LanguageManagerFactory.LanguageManager.GetString("frmReminder.btnSnooze");
            btnViewEvent.Text = LanguageManagerFactory.LanguageManager.GetString("frmReminder.btnViewEvent");
            
            lvEvents.Columns[0].Text = LanguageManagerFactory.LanguageManager.GetString("frmReminder.lvEvents.0");
            lvEvents.Columns[1].Text = LanguageManagerFactory.LanguageManager.GetString("frmReminder.lvEvents.1");
            // The Clouds column takes its header from the station list's translation table, not
            // from this form's keys.
            lvEvents.Columns[2].Text = LanguageManagerFactory.LanguageManager.GetString("StationSort.lvStations.11.Short");

            // Replaces the designer's fixed snooze list with translated entries sized by the
            // configuration.
            FillSnoozeTimes();

            btnSnooze.Focus();
        }

        /// <summary>
        /// Fills the snooze combo with translation keys 1 to maxIndex, so combo index k shows key
        /// k+1. btnSnooze_Click reads STANDARD_REMINDER_TIMES[k] for that entry, so the two tables
        /// must keep the same order. With maxIndex 4 the combo holds keys .1 to .4 at indexes 0 to
        /// 3. If maxIndex is below 1, the combo is left empty.
        /// </summary>
        private void FillSnoozeTimes()
        {
            cbxNewRemiderTime.Items.Clear();           

            int maxIndex = OWConfig.Instance.GetCurrentMaxStandardReminderTimeIndex();
            
            for (int i = 1; i <= maxIndex; i++)
            {
                cbxNewRemiderTime.Items.Add(LanguageManagerFactory.LanguageManager.GetString(string.Format("frmReminder.cbxNewReniderTime.Items.{0}", i)));
            }
        }

        /// <summary>
        /// Starts the weather lookup only when a planner account name is set and the list has at
        /// least one event; otherwise it returns without showing the form. In that flow the window
        /// is shown by the handler for MSG_REMINDER_WEATHER_UPDATED.
        /// </summary>
        public void UpdateWeatherInfoAndShow()
        {
            if (!string.IsNullOrEmpty(OWConfig.Instance.PlannerAccountName))
            {
                var eventDict = new Dictionary<string, long>();

                // The keys are copied while the lock is held, so the worker thread receives its
                // own dictionary and never reads the list view.
                lock (m_SyncRoot)
                {
                    foreach (ListViewItem item in lvEvents.Items)
                    {
                        EventEntry evt = item.SubItems[0].Tag as EventEntry;

                        if (null != evt)
                        {
                            // The old-style key is what the planning service expects; list rows
                            // are tagged with the new-style key, so the weather handler has to
                            // recompute old keys to match rows.
                            string key = Planning.Service.GetEventKey(evt, Planning.Service.EventKeyType.Old);

                            // Rows that map to the same old key, such as per-site rows added by an
                            // earlier weather update, contribute one entry, holding the first
                            // row's start time.
                            if (!eventDict.ContainsKey(key))
                            {
                                eventDict.Add(key, evt.DateTimeFrom.Ticks);
                            }
                        }
                    }
                }

                if (eventDict.Keys.Count > 0)
                {
                    // A separate thread keeps the per-event service calls and the forecast lookup
                    // off the caller's thread.
                    Thread t = new Thread(UpdateWeatherInfoAsync);

                    t.Start(eventDict);
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. On entry each value is an event start in ticks; on exit each
        /// value is cloud cover in tenths (0 to 10), or -1 where none was found. An event with more
        /// than one own position is replaced by entries keyed "key#PositionId#SiteName", one per
        /// position that has a forecast. For key K with own positions 3 at site A (forecast 4) and
        /// 5 at site B (forecast -1), the result holds only "K#3#A" = 4. The finished dictionary is
        /// posted back as MSG_REMINDER_WEATHER_UPDATED.
        /// </summary>
        private void UpdateWeatherInfoAsync(object state)
        {
            var eventDict = state as Dictionary<string, long>;

            if (null != eventDict)
            {
                if (TraceSwitches.Reminder.TraceInfo)
                    Trace.WriteLine(string.Format("Retreiving weather info for {0} reminder events",eventDict.Count));

                Planning.Service service = new Planning.Service();

                // The keys are copied to an array because the loop adds and removes dictionary
                // entries, which a live key enumeration would not allow.
                String[] ids = new string[eventDict.Keys.Count];

                eventDict.Keys.CopyTo(ids, 0);

                foreach (string key in ids)
                {
                    Planning.SubmittedPossion[] possitions = service.SubmittedPositionsNoPredictionUpdatesCheck(key, false);

                    bool foundPosition = false;

                    Double longitude = double.NaN;
                    Double latitude = double.NaN;

                    // The start time is read before the entry is overwritten, because the fallback
                    // forecast below needs it.
                    long dtTicksFrom = eventDict[key];

                    // -1 means no forecast yet; the handler shows "-" for it.
                    eventDict[key] = -1;

                    int positionsCount = 0;

                    if (null != possitions)
                    {

                        // Only the user's own positions are counted; the count decides between a
                        // single entry and per-site entries.
                        foreach (Planning.SubmittedPossion possition in possitions)
                        {
                            if (possition.IsOwnPosition)
                            {
                                positionsCount++;
                            }
                        }

                        // we have more than one position in a group addition so we remove the event of the group addition and its positions as we cannot show them
                        if (positionsCount > 1)
                        {
                            // With several own positions, the plain key is removed so that only
                            // per-site entries describe this event.
                            if (eventDict.ContainsKey(key))
                            {
                                eventDict.Remove(key);
                            }

                            foreach (Planning.SubmittedPossion possition2 in possitions)
                            {
                                if (possition2.IsOwnPosition)
                                {
                                    eventDict.Remove(String.Format("{0}#{1}#{2}", key, possition2.PositionId, possition2.SiteName));
                                }
                            }
                        }

                        // Each own position that has a forecast stores it under its key. With one
                        // position this overwrites the plain key's -1. The coordinates of the last
                        // own position seen are kept for the fallback.
                        foreach (Planning.SubmittedPossion possition in possitions)
                        {
                            if (possition.IsOwnPosition)
                            {
                                string newKey = key;

                                if (positionsCount > 1)
                                {
                                    newKey = String.Format("{0}#{1}#{2}", key, possition.PositionId, possition.SiteName);
                                }

                                longitude = possition.Longitude;
                                latitude = possition.Latitude;

                                if (possition.CloudCoverForecast > -1)
                                {
                                    if (!eventDict.ContainsKey(newKey))
                                    {
                                        eventDict.Add(newKey, -1);
                                    }

                                    eventDict[newKey] = possition.CloudCoverForecast;

                                    foundPosition = true;
                                }
                            }
                        }
                    }

                    // The fallback applies only to a single own position with coordinates and no
                    // stored forecast. It asks the 7Timer-named helper for cloud cover at the
                    // event start and writes it under the plain key.
                    if (!foundPosition && positionsCount == 1 && !Double.IsNaN(longitude) && !Double.IsNaN(latitude))
                    {
                        DateTime dtFrom = new DateTime(dtTicksFrom);

                        int cloudCover;
                        int liftedIndex;
                        int airTemp;
                        int wind;

                        Planning.SevenTimerWeather.WeatherForcasteForLocation(longitude, latitude, dtFrom,
                            out cloudCover,
                            out liftedIndex,
                            out airTemp,
                            out wind);

                        eventDict[key] = cloudCover;
                    }
                }

                // Posting with this as sender sends the result through NotificationManager to the
                // weather branch of ReceieveMessage.
                NotificationManager.PostMessage(this, MSG_REMINDER_WEATHER_UPDATED, eventDict, null);
            }
        }

        /// <summary>
        /// Refreshes or inserts the row for eventKey and keeps the rows in ascending due-time
        /// order. Rows whose Tag starts with eventKey get a new due text and are removed once past.
        /// A row for a duplicate event may take over the new key and event, and then the scan
        /// stops. Otherwise the row with the latest due time still before the new event is found,
        /// and the new row goes after it. With rows due in 10, 30 and 60 minutes and a new event
        /// due in 45, the row due in 30 at index 1 is found and the new row is inserted at index 2.
        /// </summary>
        private void EnsureEventAdded(string eventKey, EventEntry evt)
        {
            PathDistances cr = evt.PathDistances as PathDistances;
            long eventUTCTime = cr.ClosestEntry.UT.Ticks;

            // The due time is the closest path entry's UT minus the current UTC time; a negative
            // value means the event has passed.
            TimeSpan dueTime = new TimeSpan(eventUTCTime - DateTime.Now.ToUniversalTime().Ticks);

            TimeSpan minDueTime = TimeSpan.MinValue;

            int maximalIndex = -1;

            bool eventAlreadyExists = false;

            lock (m_SyncRoot)
            {
                foreach (ListViewItem item in lvEvents.Items)
                {
                    // The cast requires every row's Tag to be a string key, which both code paths
                    // that add rows set.
                    if (((string)item.Tag).StartsWith(eventKey))
                    {
                        item.SubItems[1].Text = GetDueTimeToDisplay(dueTime);

                        if (dueTime.TotalMinutes < 0)
                        {
                            lvEvents.Items.Remove(item);
                        }

                        eventAlreadyExists = true;
                    }
                    else
                    {
                        EventEntry existingEvt = item.SubItems[0].Tag as EventEntry;

                        if (EventsFilter.IsDuplicateEvent(existingEvt, evt))
                        {
                            // Only the key and the event are replaced; the row keeps its caption,
                            // icon and due-time tag.
                            if (existingEvt.ShouldEventBeOverwrittenBy(evt))
                            {
                                item.Tag = eventKey;
                                item.SubItems[0].Tag = evt;
                            }
                            eventAlreadyExists = true;

                            break;
                        }

                        // The unboxing cast requires SubItems[1].Tag to hold a TimeSpan on every
                        // row.
                        TimeSpan td = (TimeSpan)item.SubItems[1].Tag;

                        if (td < dueTime)
                        {
                            // Keeps the largest due time that is still smaller than the new
                            // event's, so the new row lands directly after it.
                            if (minDueTime == TimeSpan.MinValue || (td > minDueTime))
                            {
                                minDueTime = td;
                                maximalIndex = lvEvents.Items.IndexOf(item);
                            }
                        }
                    }
                }
            }


            // Past events and events already in the list are not inserted; the scan above has
            // already refreshed or replaced their rows.
            if (dueTime.TotalMinutes < 0)
                return;

            if (eventAlreadyExists)
                return;

            // Inserting after the row found above; when none was found, -1 becomes 0 and the new
            // row goes at the top.
            maximalIndex++;
            

            lock (m_SyncRoot)
            {
                // Rows removed during the scan can leave the index past the end, and Insert
                // accepts at most Count.
                if (lvEvents.Items.Count < maximalIndex)
                    maximalIndex--;

                LimitType limitType = (LimitType)evt.LimitType;

                ListViewItem it1 = lvEvents.Items.Insert(maximalIndex, string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.txtCaption"), evt.AsteroidName, evt.StarName));
                it1.ImageIndex = GetImageIndex(limitType);
                it1.SubItems.Add(GetDueTimeToDisplay(dueTime));

                it1.Tag = eventKey;
                it1.SubItems[0].Tag = evt;
                // This due-time tag is what Compare sorts by and what
                // SetNextAppropriateSnoozeTimeIndex reads.
                it1.SubItems[1].Tag = dueTime;
                // An empty Clouds cell ensures SubItems[2] exists for the weather handler.
                it1.SubItems.Add(string.Empty);

                // Selecting the first row raises SelectedIndexChanged, which fills the event time
                // and station labels.
                lvEvents.Items[0].Selected = true;                
            }
        }

        /// <summary>
        /// Under 120 minutes, the value is truncated minutes. Under 48 hours, it is rounded hours.
        /// Beyond that, it is rounded days. System.Math.Round rounds halves to even, so 150 minutes shows
        /// 2 hours and 84 hours shows 4 days. Negative spans fall into the minutes branch.
        /// </summary>
        private string GetDueTimeToDisplay(TimeSpan time)
        {
            const double hoursTolerance = 2;
            const double daysTolerance = 2; // days

            if (time.TotalMinutes < (hoursTolerance * 60))
            {
                return string.Format(LanguageManagerFactory.LanguageManager.GetString("frmReminder.DueInXMinutes"), (int)(time.TotalMinutes));
            }
            else if (time.TotalHours < (daysTolerance * 24))
            {
                // For example, 47 hours 40 minutes gives 2860 / 60 = 47.67, which is shown as 48
                // hours; from 48 hours on, the days branch shows 2.
                return string.Format(LanguageManagerFactory.LanguageManager.GetString("frmReminder.DueInXHours"), (int)System.Math.Round((time.TotalMinutes / 60d)));
            }

            return string.Format(LanguageManagerFactory.LanguageManager.GetString("frmReminder.DueInXDays"), (int)System.Math.Round((time.TotalHours / 24)));
        }

        /// <summary>
        /// Maps a limit type to a base image index, shifted by ColorSchemeImagesOffset. The
        /// designer image list holds two blocks of eight images, indexes 0 to 7 and 8 to 15, so an
        /// offset of 8 selects the second block. With offset 0, OneSigma gives 1, the "red3.bmp"
        /// key, and with offset 8 it gives 9. Limit types not listed get 3.
        /// </summary>
        private int GetImageIndex(LimitType limitType)
        {
            if (limitType == LimitType.EventIncludedAsMyEvent)
            {
                return 5 + OWConfig.Instance.ColorSchemeImagesOffset;
            }
            else if (limitType == LimitType.IncludedAsSateliteCouldPassTheFilter)
            {
                return 6 + OWConfig.Instance.ColorSchemeImagesOffset;
            }
            else if (limitType == LimitType.MustTravelToSeeIt)
            {
                return 7 + OWConfig.Instance.ColorSchemeImagesOffset;
            }
            else if (limitType == LimitType.EventIncludedFromAnotherFeed)
            {
                return 4 + OWConfig.Instance.ColorSchemeImagesOffset;
            }
            else if (limitType == LimitType.ShadowLine)
            {
                return OWConfig.Instance.ColorSchemeImagesOffset;
            }
            else if (limitType == LimitType.OneSigma)
            {
                return 1 + OWConfig.Instance.ColorSchemeImagesOffset;
            }
            else
            {
                return 3 + OWConfig.Instance.ColorSchemeImagesOffset;
            }
        }

        #region INotificationReceiver Members

        /// <summary>
        /// Each branch tests the sender type and the message id separately rather than as an
        /// else-if chain; a message matches at most one of them because the pairs differ.
        /// </summary>
        void INotificationReceiver.ReceieveMessage(NotificationMessage message, MessageDeliveryOptions deliveryFlags)
        {
            if (message.Sender is Reminder && message.MessageId == Reminder.MSG_ID_CLEAR_REMINDER_EVENTS)
            {
                if (TraceSwitches.Reminder.TraceVerbose)
                    Trace.WriteLine("MSG_ID_CLEAR_REMINDER_EVENTS Received", "OccultWatcher");

                lock (m_SyncRoot)
                {
                    lvEvents.Items.Clear();
                }
            }

            if (message.Sender is Reminder && message.MessageId == Reminder.MSG_ID_ADD_REMINDER_EVENT)
            {
                EventEntry evt = message.Argument as EventEntry;
                // Rows are keyed by the new-style key, while weather lookups use the old style.
                string eventKey = Planning.Service.GetEventKey(evt, Planning.Service.EventKeyType.New);

                if (TraceSwitches.Reminder.TraceVerbose)
                    Trace.WriteLine("MSG_ID_ADD_REMINDER_EVENT Received", "OccultWatcher");

                EnsureEventAdded(eventKey, evt);
            }

            // Recomputes every row's due time. Rows are collected first and removed after the
            // loop, so the collection is not changed while it is being enumerated. Rows without an
            // event or path keep their previous due-time tag.
            if (message.Sender is Reminder && message.MessageId == Reminder.MSG_ID_MINUTE_TICK)
            {
                lock (m_SyncRoot)
                {
                    if (lvEvents.Items.Count > 0)
                    {
                        List<ListViewItem> itemsToRemove = new List<ListViewItem>();

                        foreach (ListViewItem item in lvEvents.Items)
                        {
                            EventEntry evt = item.SubItems[0].Tag as EventEntry;

                            if (null != evt)
                            {
                                PathDistances cr = evt.PathDistances as PathDistances;

                                if (null != cr)
                                {
                                    TimeSpan dueTime = new TimeSpan(cr.ClosestEntry.UT.Ticks - DateTime.Now.ToUniversalTime().Ticks);

                                    item.SubItems[1].Tag = dueTime;
                                    item.SubItems[1].Text = GetDueTimeToDisplay(dueTime);

                                    if (dueTime.TotalMinutes < 0)
                                    {
                                        itemsToRemove.Add(item);
                                    }
                                }
                            }
                        }

                        foreach (ListViewItem item in itemsToRemove)
                        {
                            lvEvents.Items.Remove(item);
                        }

                        // Re-picks the snooze choice, since the due time it is based on has just
                        // changed.
                        SetNextAppropriateSnoozeTimeIndex();
                    }
                }
            }

            // New reminder settings can change how many snooze choices exist, so the combo is
            // rebuilt; a visible reminder is then hidden and emptied.
            if (message.Sender is ucReminder && message.MessageId == ucReminder.MSG_REMINDER_SETTINGS_UPDATED)
            {
                FillSnoozeTimes();

                if (Visible)
                {
                    Hide();

                    lock (m_SyncRoot)
                    {
                        lvEvents.Items.Clear();
                    }
                }
            }

            // weather info update
            if (message.Sender is frmReminder && message.MessageId == MSG_REMINDER_WEATHER_UPDATED)
            {
                // Keys of the form "oldKey#PositionId#SiteName" turn each matching row into one
                // row per site; plain keys keep their row. The Clouds column of every row is then
                // filled, the rows are re-sorted by due time, and the form is shown if hidden.
                var weatherInfo = message.Message as Dictionary<string,long>;

                if (null != weatherInfo)
                {
                    lock (m_SyncRoot)
                    {
                        Dictionary<string, EventEntry> dict = new Dictionary<string, EventEntry>();

                        foreach (string eventKey in weatherInfo.Keys)
                        {
                            // Splitting with a count of 3 keeps any '#' inside the site name in
                            // the third part.
                            var memberNames = eventKey.Split(new char[] { '#' }, 3);
                            if (memberNames.Length == 3)
                            {
                                EventEntry evt = null;
                                // The dictionary records each old key once, so the original rows
                                // are removed and looked up only for the first position key of an
                                // event; later positions reuse the stored event.
                                if (!dict.TryGetValue(memberNames[0], out evt))
                                {
                                    // Walking backwards lets rows be removed without shifting the
                                    // indexes still to be visited.
                                    for (int itemNum = lvEvents.Items.Count - 1; itemNum >= 0;itemNum--)
                                    {
                                        var it = lvEvents.Items[itemNum];

                                        var itemEvt = it.SubItems[0].Tag as EventEntry;

                                        if (null != itemEvt)
                                        {

                                            var key = Planning.Service.GetEventKey(itemEvt, Planning.Service.EventKeyType.Old);

                                            if (key == memberNames[0])
                                            {
                                                evt = itemEvt;
                                                lvEvents.Items.Remove(it);
                                            }
                                        }
                                    }

                                    // A null event is stored too, so later position keys for the
                                    // same old key skip the search and add no row.
                                    dict.Add(memberNames[0],evt);
                                }

                                if (null != evt)
                                {
                                    // The per-site caption is "SiteName - caption"; the row is
                                    // appended, and the sort below puts it in place.
                                    ListViewItem item = lvEvents.Items.Add(String.Format("{1} - {0}", String.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.txtCaption"), evt.AsteroidName, evt.StarName), memberNames[2]));

                                    LimitType limitType = (LimitType)evt.LimitType;

                                    item.ImageIndex = GetImageIndex(limitType);

                                    PathDistances cr = evt.PathDistances as PathDistances;

                                    TimeSpan dueTime = new TimeSpan(cr.ClosestEntry.UT.Ticks - DateTime.Now.ToUniversalTime().Ticks);

                                    item.SubItems.Add(GetDueTimeToDisplay(dueTime));
                                    item.Tag = Planning.Service.GetEventKey(evt, Planning.Service.EventKeyType.New);
                                    item.SubItems[0].Tag = evt;
                                    item.SubItems[1].Tag = dueTime;

                                    item.SubItems.Add(String.Empty);

                                    // The composite key on the Clouds cell is how the loop below
                                    // finds this row's forecast.
                                    item.SubItems[2].Tag = eventKey;
                                }
                            }
                        }

                        foreach (ListViewItem item in lvEvents.Items)
                        {
                            EventEntry evt = item.SubItems[0].Tag as EventEntry;

                            if (null != evt)
                            {
                                string key = Planning.Service.GetEventKey(evt, Planning.Service.EventKeyType.Old);

                                string key2 = item.SubItems[2].Tag as string;

                                if (weatherInfo.ContainsKey(key) || (null != key2 && weatherInfo.ContainsKey(key2)))
                                {
                                    // Forecast values are tenths, so 4 is shown as "40%"; values
                                    // outside 0 to 10, including -1, show "-".
                                    int cloudsPercentage = weatherInfo.ContainsKey(key)
                                                               ? (int)weatherInfo[key] : (int)weatherInfo[key2];

                                    if (cloudsPercentage > -1 && cloudsPercentage <= 10)
                                    {
                                        string textForCouds = String.Format("{0}%", cloudsPercentage * 10);

                                        // The text is assigned only when it differs, which avoids
                                        // redrawing unchanged cells.
                                        if (textForCouds != item.SubItems[2].Text)
                                            item.SubItems[2].Text = textForCouds;
                                    }
                                    else
                                    {
                                        item.SubItems[2].Text = "-";
                                    }
                                }
                                else
                                {
                                    item.SubItems[2].Text = "-";
                                }
                            }
                            else
                            {
                                item.SubItems[2].Text = "-";
                            }
                        }

                        lvEvents.Sorting = SortOrder.Ascending;

                        // The form itself is the comparer, so rows sort by the due-time TimeSpan
                        // in SubItems[1].Tag.
                        lvEvents.ListViewItemSorter = this;

                        lvEvents.Sort();
                    }

                    if (!Visible)
                    {
                        Show();
                        // Show alone may leave the window behind others; the native foreground
                        // call, the restore from minimized and BringToFront raise it for the user.
                        frmMain.SetForegroundWindow(Handle);
                        WindowState = FormWindowState.Normal;
                        BringToFront();
                        Select();
                        Focus();
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Opens the settings dialog modally, owned by this form.
        /// </summary>
        private void btnSettings_Click(object sender, EventArgs e)
        {
            frmReminderSettings settings = new frmReminderSettings();

            settings.ShowDialog(this);
        }

        /// <summary>
        /// Acts only when exactly one row is selected. The event time is shown in UT or local time
        /// according to the configuration. The station label shows the configured home site's saved
        /// name for every row. If the event has no path, both data labels are cleared but the
        /// caption stays.
        /// </summary>
        private void lvEvents_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lvEvents.SelectedItems.Count == 1)
            {
                EventEntry evt = lvEvents.SelectedItems[0].SubItems[0].Tag as EventEntry;

                if (null != evt)
                {
                    lblEventInfo.Text = lvEvents.SelectedItems[0].Text;

                    PathDistances cr = evt.PathDistances as PathDistances;

                    if (null == cr)
                    {
                        lblEventTimeData.Text = "";
                        lblStationData.Text = "";
                        return;
                    }

                    if (OWConfig.Instance.UseUniversalTime)
                    {
                        lblEventTimeData.Text = cr.ClosestEntry.UT.ToString("dddd, dd MMM yyyy HH:mm:ss")
                                         + " " + LanguageManagerFactory.LanguageManager.GetString("UT");
                    }
                    else
                    {
                        lblEventTimeData.Text = cr.ClosestEntry.UT.ToLocalTime().ToString("dddd, dd MMM yyyy HH:mm:ss")
                                         + " " + LanguageManagerFactory.LanguageManager.GetString("loc.time");
                    }

                    lblStationData.Text = OWConfig.Instance.HomeSite.SavedAsName;
                }
            }
        }

        /// <summary>
        /// Uses the selected row when exactly one is selected, otherwise the first row. It posts
        /// MSG_ID_VIEW_EVENT with the row key and event, and then minimizes the form instead of
        /// hiding it.
        /// </summary>
        private void btnViewEvent_Click(object sender, EventArgs e)
        {
            EventEntry eventEntry = null;
            string eventKey = null;

            if (lvEvents.SelectedItems.Count == 1)
            {
                eventEntry = lvEvents.SelectedItems[0].SubItems[0].Tag as EventEntry;

                eventKey = lvEvents.SelectedItems[0].Tag as string;
            }
            else if (lvEvents.Items.Count > 0)
            {
                eventEntry = lvEvents.Items[0].SubItems[0].Tag as EventEntry;

                eventKey = lvEvents.Items[0].Tag as string;
            }

            if (null != eventEntry)
            {
                NotificationManager.PostMessage(this, Reminder.MSG_ID_VIEW_EVENT, eventKey, eventEntry);
                WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// Applies the chosen snooze to every row, not only the selected one. A negative table
        /// value is counted back from the event's closest-approach time and stored as type "B";
        /// otherwise it is counted forward from now and stored as type "I". For -60 and an event at
        /// 22:00 UT, the next reminder is 21:00 UT. It is saved only if that time is still in the
        /// future, together with a cleared dismissed flag. A snooze choice must be selected,
        /// because SelectedIndex indexes the table directly.
        /// </summary>
        private void btnSnooze_Click(object sender, EventArgs e)
        {
            int reminderTime = OWConfig.STANDARD_REMINDER_TIMES[cbxNewRemiderTime.SelectedIndex];

            lock (m_SyncRoot)
            {
                foreach (ListViewItem item in lvEvents.Items)
                {
                    EventEntry evt = item.SubItems[0].Tag as EventEntry;

                    if (null != evt)
                    {
                        PathDistances cr = evt.PathDistances as PathDistances;

                        if (null != cr)
                        {
                            DateTime nextReminderTime = DateTime.MinValue;

                            if (reminderTime < 0)
                            {
                                nextReminderTime = cr.ClosestEntry.UT.AddMinutes(reminderTime);
                            }
                            else
                            {
                                nextReminderTime = DateTime.Now.ToUniversalTime().AddMinutes(reminderTime);
                            }

                            // Both sides are compared in local time; a time already past is only
                            // traced, not saved.
                            if (DateTime.Now < nextReminderTime.ToLocalTime())
                            {
                                // The event's properties are looked up in the profile by script
                                // name and event id; rows without stored properties are skipped.
                                GathererEvents gathererEvents = Config.OWProfile.ProfileEventProps(evt.ScriptName);

                                EventProperties props = null != gathererEvents ? gathererEvents[evt.EventId] : null;

                                if (null != props)
                                {
                                    props[Reminder.KEY_NEXT_SNOOZE_TIME_UT] = nextReminderTime;
                                    props[Reminder.KEY_SNOOZE_TIME_TYPE] = reminderTime < 0 ? "B" : "I";
                                    props[Reminder.KEY_REMINDER_DISMISSED] = false;
                                    props.Save();

                                    Trace.WriteLine(string.Format("Saved: EventId {0}, KEY_NEXT_SNOOZE_TIME_UT = {1}", evt.EventId, props[Reminder.KEY_NEXT_SNOOZE_TIME_UT]), "OccltWatcherReminder");
                                }
                                else Trace.WriteLine("Could not find eventProps", "OccltWatcherReminder");
                            }
                            else
                            {
                                Trace.WriteLine(string.Format("nextReminderTime {0} not in future!", nextReminderTime.ToString("HH:mm:ss")), "OccltWatcherReminder");
                            }
                        }
                        else Trace.WriteLine("Could not find path", "OccltWatcherReminder");
                    }
                    else Trace.WriteLine("Could not find evt", "OccltWatcherReminder");
                }
            }

            this.Hide();
        }

        /// <summary>
        /// Marks every listed event as dismissed in its profile properties and hides the form; the
        /// rows stay in the list until cleared.
        /// </summary>
        private void btnDismiss_Click(object sender, EventArgs e)
        {
            lock (m_SyncRoot)
            {
                foreach (ListViewItem item in lvEvents.Items)
                {
                    EventEntry evt = item.SubItems[0].Tag as EventEntry;

                    if (null != evt)
                    {
                        GathererEvents gathererEvents = Config.OWProfile.ProfileEventProps(evt.ScriptName);
                        EventProperties props = null != gathererEvents ? gathererEvents[evt.EventId] : null;

                        if (null != props)
                        {
                            props[Reminder.KEY_REMINDER_DISMISSED] = true;
                            props.Save();
                        }
                    }
                }
            }

            Hide();
        }

        /// <summary>
        /// When true, the snooze choice is fixed at combo index 2 instead of being derived from the
        /// due time.
        /// </summary>
        internal bool IsDailyReminder = false;

        /// <summary>
        /// Until set to true elsewhere, closing the form only hides it.
        /// </summary>
        internal bool m_Closing = false;

        private void frmReminder_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing by Task Manager or Windows shutdown is never cancelled, so the application
            // can end.
            if (e.CloseReason == CloseReason.TaskManagerClosing || e.CloseReason == CloseReason.WindowsShutDown)
            {
                e.Cancel = false;
                return;
            }

            if (!m_Closing)
            {
                Hide();
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Re-picks the snooze choice each time the form gains focus.
        /// </summary>
        private void frmReminder_Activated(object sender, EventArgs e)
        {
            lock (m_SyncRoot)
            {
                SetNextAppropriateSnoozeTimeIndex();
            }
        }

        /// <summary>
        /// Chooses the default snooze entry. It uses index 2 for a daily reminder; otherwise it
        /// starts at index 6 and derives the entry from the selected row's due time, or the first
        /// row's. Scanning from index 3, it stops at the first table entry whose magnitude exceeds
        /// the due minutes and selects the entry before it. A row due in 50 minutes, with magnitude
        /// 60 at index 3, selects index 2. If no entry is larger, index 6 stays. The combo must
        /// hold at least seven entries for these fixed indexes.
        /// </summary>
        private void SetNextAppropriateSnoozeTimeIndex()
        {
            if (IsDailyReminder)
            {
                cbxNewRemiderTime.SelectedIndex = 2;
            }
            else
            {
                cbxNewRemiderTime.SelectedIndex = 6;

                TimeSpan dueTime = TimeSpan.MinValue;
                if (lvEvents.SelectedItems.Count == 1)
                {
                    // The cast relies on the TimeSpan stored in SubItems[1].Tag by both code paths
                    // that add rows.
                    dueTime = (TimeSpan)lvEvents.SelectedItems[0].SubItems[1].Tag;
                }
                else if (lvEvents.Items.Count > 0)
                {
                    dueTime = (TimeSpan)lvEvents.Items[0].SubItems[1].Tag;
                }

                // set the next reminder time as the previous one
                if (dueTime != TimeSpan.MinValue)
                {
                    for (int rTimeIndex = 3; rTimeIndex < OWConfig.STANDARD_REMINDER_TIMES.Length; rTimeIndex++)
                    {
                        if (dueTime.TotalMinutes < System.Math.Abs(OWConfig.STANDARD_REMINDER_TIMES[rTimeIndex]))
                        {
                            cbxNewRemiderTime.SelectedIndex = System.Math.Max(0, rTimeIndex - 1);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders rows by the TimeSpan in SubItems[1].Tag, earliest due first. A null tag sorts
        /// before a set one. Rows with fewer than two cells, or with tags that are not TimeSpans,
        /// compare as equal.
        /// </summary>
        public int Compare(object x, object y)
        {
            ListViewItem itemX = x as ListViewItem;
            ListViewItem itemY = y as ListViewItem;

            if ((null != itemX) && (null != itemY))
            {
                if ((itemX.SubItems.Count < 2) || (itemY.SubItems.Count < 2))
                {
                    return 0;
                }

                if ((null == itemX.SubItems[1].Tag) && (null == itemY.SubItems[1].Tag))
                {
                    return 0;
                }

                if (null == itemX.SubItems[1].Tag)
                {
                    return -1;
                }

                if (null == itemY.SubItems[1].Tag)
                {
                    return 1;
                }

                if ((itemX.SubItems[1].Tag is TimeSpan) && (itemY.SubItems[1].Tag is TimeSpan))
                {
                    return (((TimeSpan)itemX.SubItems[1].Tag).CompareTo((TimeSpan)itemY.SubItems[1].Tag));
                }
            }

            return 0; // null or different values       
        }
    }
}
