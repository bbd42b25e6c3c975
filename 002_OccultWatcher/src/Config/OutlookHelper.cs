/*
 * Keeps Outlook calendar appointments as reminders for occultation events, each tagged with an
 * "OccultWatcherEventKey" user property holding the event key. AddReminder first looks through
 * Outlook's active reminders for that key and updates the match in place. If none is found, it
 * walks the calendar with FindOutlookReminderByKey and creates a new appointment only when no
 * tagged one exists. Calendar walks apply a named view built from an embedded XML resource, call a
 * callback for each tagged appointment, then restore the previous view. The callbacks exchange
 * data with their callers only through s_ReminderKeyToFind and s_RemindersProcessed, which are set
 * and read under s_SyncRoot.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Marshal = OccultWatcher.Config.ComObjects;
using System.Text;
using Microsoft.Office.Interop.Outlook;
using OccultWatcher.Addins;
using OccultWatcher.Addins.EventInfoTokens;
using OccultWatcher.Config.Translations;
using static OccultWatcher.Math.PathInterpolator;
using OccultWatcher.SDK;
using Shared;
using AlriLin.Core.Events;

namespace OccultWatcher.Config
{
  public static class OutlookHelper
  {
    #region Constants

    /// <summary>
    /// Name of the calendar view made by EnsureOccultWatcherRemindersView and deleted by
    /// RemoveAllEventReminders; it is matched by exact, case-sensitive equality.
    /// </summary>
    static string OW_VIEW_NAME = "Occult Watcher Reminders";
    #endregion

    #region Variables
    /// <summary>
    /// Guards the two fields below while a calendar walk runs, since the callbacks read the key and
    /// bump the counter through them.
    /// </summary>
    static object s_SyncRoot = new Object();

    /// <summary>
    /// Number of tagged appointments the current callback matched: found ones for
    /// FindOutlookReminderByKey, deleted ones for RemoveAllEventRemindersCallback.
    /// </summary>
    static int s_RemindersProcessed = 0;
    /// <summary>
    /// Key the callbacks look for; null makes them match every tagged appointment.
    /// </summary>
    static string s_ReminderKeyToFind = null;

    static string m_OW_OUTLOOK_VIEW_XML = null;

    internal static IOWResourceProvider s_ResourceProvider;
    #endregion

    #region Methods -> Static

    /// <summary>
    /// The first read loads the view XML from the embedded resource; later reads return the cached
    /// string.
    /// </summary>
    static string OW_OUTLOOK_VIEW_XML
    {
      get
      {
        if (m_OW_OUTLOOK_VIEW_XML == null)
        {
          m_OW_OUTLOOK_VIEW_XML = AssemblyHelper.GetEmbededResource("OccultWatcher.Config", "OWOutlookView.bin");
        }
        return m_OW_OUTLOOK_VIEW_XML;
      }
    }

    /// <summary>
    /// Uses the configured RemindMinutesBefore as the reminder lead time.
    /// </summary>
    public static void AddReminder(string key, EventEntry evtEntry)
    {
      AddReminder(key, evtEntry, OWConfig.Instance.RemindMinutesBefore);
    }
    /// <summary>
    /// Does nothing unless PathDistances is a PathDistances whose closest-approach UT is later than
    /// now. For example, an event at 21:00 UT checked at 21:05 UT returns here, and so does one at
    /// exactly the current moment.
    /// </summary>
    public static void AddReminder(string key, EventEntry evtEntry, int minInAdvance)
    {
      PathDistances pathInfo = evtEntry.PathDistances as PathDistances;
      if (pathInfo == null) return;

      //do not waste memory for events that already occured
      if (pathInfo.ClosestEntry.UT.CompareTo(DateTime.Now.ToUniversalTime()) <= 0) return;

      Microsoft.Office.Interop.Outlook.Application outlook = null;
      Microsoft.Office.Interop.Outlook.AppointmentItem appointment=null;
      Microsoft.Office.Interop.Outlook.UserProperties properties=null;
      Microsoft.Office.Interop.Outlook.UserProperty occultWatcherEventKeyUserProperty=null;
      Microsoft.Office.Interop.Outlook.Reminders userReminders = null;
      try
      {
        outlook = new Microsoft.Office.Interop.Outlook.Application();

        userReminders = outlook.Reminders;
        // Outlook collections are 1-based, so the loop runs from 1 to Count.
        for (int i = 1; i <= userReminders.Count; i++)
        {
          Microsoft.Office.Interop.Outlook.Reminder reminder = userReminders[i];
          Microsoft.Office.Interop.Outlook.AppointmentItem reminderAppointment = null;
          Microsoft.Office.Interop.Outlook.UserProperties reminderProperties = null;
          Microsoft.Office.Interop.Outlook.UserProperty reminderEventKeyUserProperty = null;
          try
          {
            // A reminder can belong to an item that is not an appointment; such reminders are
            // skipped.
            reminderAppointment = reminder.Item as Microsoft.Office.Interop.Outlook.AppointmentItem;
            if (reminderAppointment != null)
            {
              reminderProperties = reminderAppointment.UserProperties;
              reminderEventKeyUserProperty = reminderProperties["OccultWatcherEventKey"];
              if (reminderEventKeyUserProperty != null)
              {
                Object propertyValue = reminderEventKeyUserProperty.Value;
                // The key match here ignores case, while the calendar-walk callbacks use plain
                // Equals, which is case-sensitive.
                if (propertyValue is String &&
                      key.Equals((String)propertyValue, StringComparison.InvariantCultureIgnoreCase))
                {
                  // The appointment is saved only when a compared field changed. The return that
                  // follows still runs both finally blocks, which release the COM objects.
                  if (UpdateOutlookAppointmentNoSave(key, evtEntry, pathInfo, reminderAppointment, minInAdvance))
                  {
                    reminderAppointment.Save();
                    if (TraceSwitches.Reminder.TraceInfo) Trace.WriteLine(String.Format("Outlook Reminder Updated: {0}", key));
                  }
                  else
                  {
                    if (TraceSwitches.Reminder.TraceInfo) Trace.WriteLine(String.Format("Outlook Reminder Identical: {0}", key));
                  }
                  return;
                }
              }
            } 
          }
          finally
          {
            if (reminderEventKeyUserProperty != null)
            {
              Marshal.ReleaseComObject(reminderEventKeyUserProperty);
              reminderEventKeyUserProperty = null;
            }

            if (reminderProperties != null)
            {
              Marshal.ReleaseComObject(reminderProperties);
              reminderProperties = null;
            }

            if (reminderAppointment != null)
            {
              Marshal.ReleaseComObject(reminderAppointment);
              reminderAppointment = null;
            }

            // The reminder itself is released on every pass, whether or not it matched.
            Marshal.ReleaseComObject(reminder);
            reminder = null;
          }
        }

        // Reached only when no active reminder carries the key. A tagged appointment still in the
        // calendar is then left alone rather than recreated.
        try
        {
          lock (s_SyncRoot)
          {
            s_RemindersProcessed = 0;
            s_ReminderKeyToFind = key;
            // The callback stops the walk at the first match, so s_RemindersProcessed here is 0 or
            // 1.
            RunCustomActionOnOccultWatcherReminders(outlook, FindOutlookReminderByKey, ReminderCustomActionSettings.None);
            if (s_RemindersProcessed > 0)
            {
              //Already in there.  This appointment was deleted.  User does not want it anymore.
              if (TraceSwitches.Reminder.TraceInfo) Trace.WriteLine(String.Format("Outlook Reminder Dismissed: {0}", key));
              return;
            }
          }
        }
        catch (System.Runtime.InteropServices.COMException ex)
        {
          // Only this error code can skip creation, and only when the reminder time from
          // RemindMinutesBefore has already passed. With 30 minutes and an event at 22:00 UT, a
          // call at 21:40 UT skips while one at 21:20 UT goes on to create the appointment. Other
          // COMExceptions also fall through to creation.
          if (ex.ErrorCode == -2147467259) //0x80004005
          {
            //Outlook was closed.
            if (pathInfo.ClosestEntry.UT.AddMinutes(-1 * OWConfig.Instance.RemindMinutesBefore) < DateTime.Now.ToUniversalTime())
            {
              if (TraceSwitches.Reminder.TraceInfo) Trace.WriteLine(String.Format("Outlook Reminder Not Processed: {0}", key));
              return;
            }
          }
        }

        // A null result from the cast means nothing is created and nothing is traced.
        appointment = outlook.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olAppointmentItem) as Microsoft.Office.Interop.Outlook.AppointmentItem;
        if (appointment != null)
        {
          // The change flag is ignored because a new item is always saved.
          UpdateOutlookAppointmentNoSave(key, evtEntry, pathInfo, appointment, minInAdvance);

          properties = appointment.UserProperties;
          // The tag is what every later scan matches on, so the key must be stored before Save.
          occultWatcherEventKeyUserProperty = properties.Add("OccultWatcherEventKey", Microsoft.Office.Interop.Outlook.OlUserPropertyType.olText, Type.Missing, Type.Missing);
          occultWatcherEventKeyUserProperty.Value = key;
          appointment.Save();
          if (TraceSwitches.Reminder.TraceInfo) Trace.WriteLine(String.Format("Outlook Reminder Created: {0}", key));
        }
      }
      catch (System.Exception ex)
      {
        // Any other failure is reported through frmMain.ReportError and is not rethrown.
        frmMain.ReportError("Error adding Outlook appointment", ex);
      }
      finally
      {
        // Child objects are released before the appointment, the reminders collection and the
        // application.
        if (occultWatcherEventKeyUserProperty != null)
        {
          Marshal.ReleaseComObject(occultWatcherEventKeyUserProperty);
          occultWatcherEventKeyUserProperty = null;
        }

        if (properties != null)
        {
          Marshal.ReleaseComObject(properties);
          properties = null;
        }

        if (appointment != null)
        {
          Marshal.ReleaseComObject(appointment);
          appointment = null;
        }

        if (userReminders != null)
        {
          Marshal.ReleaseComObject(userReminders);
          userReminders = null;
        }

        if (outlook != null)
        {
          Marshal.ReleaseComObject(outlook);
          outlook = null;
        }
      }
    }

    /// <summary>
    /// Writes only the subject, location, start time or lead time that differ, and returns true if
    /// any of them changed. The start counts as changed only when it differs by more than one
    /// minute: a stored 20:00:30 against a computed 20:01:20 is 0.83 minutes apart and is left as
    /// it is.
    /// </summary>
    private static bool UpdateOutlookAppointmentNoSave(string key, EventEntry evtEntry, PathDistances pathInfo, AppointmentItem appointment, int minInAdvance)
    {

      // The caption resource is formatted with the asteroid name as {0} and the star name as {1}.
      String subject = String.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.txtCaption"), evtEntry.AsteroidName, evtEntry.StarName);
      String body = GetOWLHEventString(evtEntry);

      String location = OWConfig.Instance.HomeSite.SavedAsName;
      // Closest approach is held in UT and converted to local time for Outlook.
      DateTime startTime = pathInfo.ClosestEntry.UT.ToLocalTime();

      bool changed = false;
      if (!subject.Equals(appointment.Subject))
      {
        if (TraceSwitches.Reminder.TraceInfo) Trace.WriteLine(String.Format("Outlook Reminder Subject Differs: '{0}' -> '{1}'", appointment.Subject, subject));
        appointment.Subject = subject;
        changed = true;
      }
      if (!location.Equals(appointment.Location))
      {
        if (TraceSwitches.Reminder.TraceInfo) Trace.WriteLine(String.Format("Outlook Reminder Location Differs: '{0}' -> '{1}'", appointment.Location, location));
        appointment.Location = location;
        changed = true;
      }
      if (System.Math.Abs(new TimeSpan(startTime.Ticks - appointment.Start.Ticks).TotalMinutes) > 1)
      {
        if (TraceSwitches.Reminder.TraceInfo) Trace.WriteLine(String.Format("Outlook Reminder Start Time Differs: '{0}' -> '{1}'", appointment.Start, startTime));
        appointment.Start = startTime;
        changed = true;
      }
      // The end, reminder flag, importance and busy status are written on every call and are not
      // counted as changes.
      appointment.End = pathInfo.ClosestEntry.UT.ToLocalTime().AddMinutes(15);
      appointment.ReminderSet = true;
      if (appointment.ReminderMinutesBeforeStart != minInAdvance)
      {
        if (TraceSwitches.Reminder.TraceInfo) Trace.WriteLine(String.Format("Outlook Reminder Minutes Before Differs: '{0}' -> '{1}'", appointment.ReminderMinutesBeforeStart, minInAdvance));
        appointment.ReminderMinutesBeforeStart = minInAdvance;
        changed = true;
      }
      
      //rebuilding the body will cause the appointment to look dirty which ends up sending the
      //updates to Outlook when saved.  We just want to know if the subject, location or start
      //time changed because the body is built off of those things.
      if (changed)
      {
        appointment.Body = body;
      }

      appointment.Importance = OlImportance.olImportanceHigh;
      appointment.BusyStatus = OlBusyStatus.olBusy;

      return changed;
    }
    
    /// <summary>
    /// Deletes every tagged calendar appointment whose key equals this key; evtEntry is used only
    /// to return early when PathDistances is not a PathDistances.
    /// </summary>
    public static void RemoveReminder(string key, EventEntry evtEntry)
    {
      PathDistances pathInfo = evtEntry.PathDistances as PathDistances;
      if (pathInfo == null) return;
      Microsoft.Office.Interop.Outlook.Application outlook = null;
      try
      {
        outlook = new Microsoft.Office.Interop.Outlook.Application();
        lock (s_SyncRoot)
        {
          s_RemindersProcessed = 0;
          s_ReminderKeyToFind = key;
          // RemoveAllEventRemindersCallback never sets the break flag, so the walk covers all
          // items and removes duplicates too.
          RunCustomActionOnOccultWatcherReminders(outlook, RemoveAllEventRemindersCallback, ReminderCustomActionSettings.None);
        }
      }
      catch (System.Exception ex)
      {
        frmMain.ReportError("Error adding Outlook appointment", ex);
      }
      finally
      {
        if (outlook != null)
        {
          Marshal.ReleaseComObject(outlook);
          outlook = null;
        }
      }
    }

    /// <summary>
    /// Replaces the tokens in OWLHFormatString with values from the event wrapped in an
    /// AddinEventEntry.
    /// </summary>
    public static string GetOWLHEventString(EventEntry evtEntry)
    {
      return TokensManager.ReplaceTokens(s_ResourceProvider, new AddinEventEntry(evtEntry), OWConfig.Instance.OWLHFormatString);
    }

    /// <summary>
    /// Called once for each tagged appointment with its key value; setting the ref flag to true
    /// stops the walk after that item.
    /// </summary>
    internal delegate void ReminderCustomAction(String key, AppointmentItem item, ref bool breakFurtherProcessing);

    /// <summary>
    /// Tested with a bitwise AND, so None (0) never forces Outlook to show and ForceShowOutlook (1)
    /// always does.
    /// </summary>
    internal enum ReminderCustomActionSettings
    {
      None,
      ForceShowOutlook
    }

    /// <summary>
    /// Does nothing when action is null. Otherwise it opens the default calendar, optionally shows
    /// Outlook, applies the reminders view, runs the action over its items and restores the view
    /// that was current.
    /// </summary>
    static void RunCustomActionOnOccultWatcherReminders(Microsoft.Office.Interop.Outlook.Application outlookApp, ReminderCustomAction action, ReminderCustomActionSettings settings)
    {
      if (action == null) return;

      Microsoft.Office.Interop.Outlook.NameSpace outlookNamespace = null;
      Microsoft.Office.Interop.Outlook.MAPIFolder calendarFolder = null;
      Microsoft.Office.Interop.Outlook.Items items = null;
      Microsoft.Office.Interop.Outlook.View OWView = null;
      Microsoft.Office.Interop.Outlook.View previousView = null;
      try
      {
        outlookNamespace = outlookApp.GetNamespace("MAPI");
        calendarFolder = outlookNamespace.GetDefaultFolder(Microsoft.Office.Interop.Outlook.
                                          OlDefaultFolders.olFolderCalendar);

        // An Explorer is opened on the calendar only when none is open yet, and it is then
        // minimised in the finally block.
        if (OWConfig.Instance.ForceShowOutlook || (settings & ReminderCustomActionSettings.ForceShowOutlook)!=0)
        {
          Microsoft.Office.Interop.Outlook.Explorers explorers = outlookApp.Explorers;
          Microsoft.Office.Interop.Outlook.Explorer outlook=null;
          try
          {
            if (explorers.Count == 0)
            {
              outlook = explorers.Add(calendarFolder,Microsoft.Office.Interop.Outlook.OlFolderDisplayMode.olFolderDisplayNormal);
              outlook.Activate();
            }
          }
          finally
          {
            if (explorers != null)
            {
              Marshal.ReleaseComObject(explorers);
              explorers = null;
            }

            if (outlook!=null)
            {
              outlook.WindowState = OlWindowState.olMinimized;
              Marshal.ReleaseComObject(outlook);
              outlook = null;
            }
          }
        }
        // A null view, returned when the folder has no Views collection, means no items are
        // visited.
        OWView = EnsureOccultWatcherRemindersView(calendarFolder);
        if (OWView != null)
        {
          // The current view is captured before the reminders view is applied so it can be put
          // back afterwards.
          previousView = calendarFolder.CurrentView;
          try
          {
            OWView.Reset();
            OWView.Apply();

            items = calendarFolder.Items;
            // With recurrences excluded, Count is the number of stored items and indexing stays
            // plain.
            items.IncludeRecurrences = false;

            // Walks from Count down to 1 so that deleting an item in the callback does not shift
            // the items still to be visited. With 3 items, deleting item 3 leaves 1 and 2 where
            // they were.
            for (int i = items.Count; i > 0; i--)
            {
              Object item = (Object)items[i];
              try
              {
                AppointmentItem appointment = item as AppointmentItem;
                if (appointment != null)
                {
                  bool breakFurtherProcessing=false;
                  UserProperties properties=null;
                  UserProperty keyProperty=null;
                  try
                  {
                    properties = appointment.UserProperties;
                    keyProperty = properties["OccultWatcherEventKey"];
                    if (keyProperty != null)
                    {
                      action((String)keyProperty.Value,appointment, ref breakFurtherProcessing);
                    }
                  }
                  finally
                  {
                    if (keyProperty != null)
                    {
                      Marshal.ReleaseComObject(keyProperty);
                      keyProperty = null;
                    }
                    if (properties != null)
                    {
                      Marshal.ReleaseComObject(properties);
                      properties = null;
                    }
                    Marshal.ReleaseComObject(appointment);
                    appointment = null;
                  }
                  // The break is checked only after the properties and appointment are released.
                  if (breakFurtherProcessing) break;
                }
              }
              finally
              {
                if (item != null)
                {
                  Marshal.ReleaseComObject(item);
                  item = null;
                }
              }
            }
          }
          finally
          {
            // A failure while restoring the previous view is only traced, so it does not hide an
            // exception from the walk itself.
            if (previousView != null)
            {
              try
              {
                previousView.Reset();
                previousView.Apply();
              }
              catch (System.Exception ex)
              {
                Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
              }
            }
          }
        }
      }
      finally
      {
        if (previousView != null)
        {
          Marshal.ReleaseComObject(previousView);
          previousView = null;
        }

        if (OWView != null)
        {
          Marshal.ReleaseComObject(OWView);
          OWView = null;
        }

        if (items != null)
        {
          Marshal.ReleaseComObject(items);
          items = null;
        }

        if (calendarFolder != null)
        {
          Marshal.ReleaseComObject(calendarFolder);
          calendarFolder = null;
        }

        if (outlookNamespace != null)
        {
          Marshal.ReleaseComObject(outlookNamespace);
          outlookNamespace = null;
        }
      }
    }

    /// <summary>
    /// Deletes the appointment when no key filter is set or the keys are equal, and counts it.
    /// </summary>
    static void RemoveAllEventRemindersCallback(String key, AppointmentItem item, ref bool breakFurtherProcessing)
    {
      if (s_ReminderKeyToFind == null || s_ReminderKeyToFind.Equals(key))
      {
        item.Delete();
        if (TraceSwitches.Reminder.TraceInfo) Trace.WriteLine(String.Format("Outlook Reminder Deleted: {0}", key));
        s_RemindersProcessed++;
      }
    }

    /// <summary>
    /// Counts the match and stops the walk at the first hit.
    /// </summary>
    static void FindOutlookReminderByKey(String key, AppointmentItem item, ref bool breakFurtherProcessing)
    {
      if (s_ReminderKeyToFind == null || s_ReminderKeyToFind.Equals(key))
      {
        s_RemindersProcessed++;
        breakFurtherProcessing = true;
      }
    }

    /// <summary>
    /// Holds the lock for the whole run. With a null key, the callback deletes every tagged
    /// appointment and forces Outlook to show. The method then deletes the reminders view and
    /// returns the number of deleted appointments.
    /// </summary>
    public static int RemoveAllEventReminders()
    {
      lock (s_SyncRoot)
      {
        s_RemindersProcessed = 0;
        s_ReminderKeyToFind = null;

        Microsoft.Office.Interop.Outlook.Application outlook = null;
        Microsoft.Office.Interop.Outlook.NameSpace outlookNamespace = null;
        Microsoft.Office.Interop.Outlook.MAPIFolder calendarFolder = null;
        Microsoft.Office.Interop.Outlook.Views views = null;
        try
        {
          outlook = new Microsoft.Office.Interop.Outlook.Application();
          RunCustomActionOnOccultWatcherReminders(outlook, RemoveAllEventRemindersCallback, ReminderCustomActionSettings.ForceShowOutlook);

          outlookNamespace = outlook.GetNamespace("MAPI");
          calendarFolder = outlookNamespace.GetDefaultFolder(Microsoft.Office.Interop.Outlook.OlDefaultFolders.olFolderCalendar);
          try
          {
            views = calendarFolder.Views;
            if (views != null)
            {
              for (int i = 1; i <= views.Count; i++)
              {
                Microsoft.Office.Interop.Outlook.View v = views[i];
                try
                {
                  // Only the first view with this name is deleted.
                  if (OW_VIEW_NAME.Equals(v.Name))
                  {
                    v.Delete();
                    break;
                  }
                }
                finally
                {
                  Marshal.ReleaseComObject(v);
                  v = null;
                }
              }
            }
          }
          finally
          {
            if (views != null)
            {
              Marshal.ReleaseComObject(views);
              views = null;
            }
          }
        }
        finally
        {
          if (calendarFolder != null)
          {
            Marshal.ReleaseComObject(calendarFolder);
            calendarFolder = null;
          }
          if (outlookNamespace != null)
          {
            Marshal.ReleaseComObject(outlookNamespace);
            outlookNamespace = null;
          }
          if (outlook != null)
          {
            Marshal.ReleaseComObject(outlook);
            outlook = null;
          }
        }
        return s_RemindersProcessed;
      }
    }

    /// <summary>
    /// Finds the view by name and creates it, for all calendar folders, when it is missing. When it
    /// exists with different XML, it rewrites the XML. Either way it locks user changes and saves.
    /// Returns null when the folder has no Views collection; otherwise the caller owns and releases
    /// the returned view.
    /// </summary>
    static Microsoft.Office.Interop.Outlook.View EnsureOccultWatcherRemindersView(Microsoft.Office.Interop.Outlook.MAPIFolder calendarFolder)
    {
      Microsoft.Office.Interop.Outlook.View v = null;
      Microsoft.Office.Interop.Outlook.Views views = null;
      try
      {
        views = calendarFolder.Views;

        if (views != null)
        {
          for (int i = 1; i <= views.Count; i++)
          {
            v = calendarFolder.Views[i];
            if (OW_VIEW_NAME.Equals(v.Name))
            {
              break;
            }
            // Non-matching views are released right away; only the matching one is kept and
            // returned.
            Marshal.ReleaseComObject(v);
            v = null;
          }

          // v is null here only when the loop found no view with the name.
          if (v == null)
          {
            //if we do not have OW view, then add it
            v = views.Add(OW_VIEW_NAME, Microsoft.Office.Interop.Outlook.OlViewType.olCalendarView, Microsoft.Office.Interop.Outlook.OlViewSaveOption.olViewSaveOptionAllFoldersOfType);
            v.XML = OW_OUTLOOK_VIEW_XML;
            v.LockUserChanges = true;
            v.Save();
          }
          else if (!OW_OUTLOOK_VIEW_XML.Equals(v.XML))
          {
            v.XML = OW_OUTLOOK_VIEW_XML;
            v.LockUserChanges = true;
            v.Save();
          }
        }
      }
      finally
      {
        if (views != null)
        {
          Marshal.ReleaseComObject(views);
          views = null;
        }
      }
      return v;
    }
    #endregion
  }
}
