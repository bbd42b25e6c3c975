/*
 * Records and filters data-entry events through DataManager, packing each event's fields into one
 * CRLF-separated string and splitting that string when reading it back.
 * RaiseOnDataEntryCreatedEvent builds and stores that string. GetEventTime and GetCurrentEvents
 * parse stored strings into EventEntry objects. GetCurrentEvents reports its progress and results
 * through NotificationManager messages, in the order reset, passed, tick, finished.
 */
using System;
using System.Collections.Generic;
using Shared;
using System.Xml;
using System.Diagnostics;
using Shared.Notification;
using Shared.Data;
using System.Globalization;
using AlriLin.Core.Data;

namespace AlriLin.Core.Events
{
  public class EventManager
  {
    /// <summary>
    /// Shared instance created when the class is first used; the class holds no instance state of
    /// its own.
    /// </summary>
    public static EventManager Intance = new EventManager();


    public void RaiseOnDataEntryCreatedEvent(string scriptName, XmlDocument dataEntry, int entryVersionNo)
    {
      // Both attributes are read with absolute XPath, so a document lacking either one leaves a
      // null node, and the Value read below throws.
      XmlNode atID = dataEntry.SelectSingleNode("//DataEntry/@Id");
      XmlNode atExpires = dataEntry.SelectSingleNode("//DataEntry/@Expires");

      // The stored data is four lines: the entry Id, the version number, the current local time
      // and the Expires attribute text, with both times in invariant culture.
      DataManager.Instance.CreateEvent(scriptName, 0,
        string.Format("{0}\r\n{1}\r\n{2}\r\n{3}",
          atID.Value,
          entryVersionNo,
          DateTime.Now.ToString(CultureInfo.InvariantCulture),
          atExpires.Value));
    }

    public void RaiseOnDataEntryUpdatedEvent(string scriptName, XmlDocument dataEntry, int entryVersionNo)
    {
    }

    public DateTime GetEventTime(string scriptName, int eventId, string eventData, out string dataEntryId)
    {
      dataEntryId = null;

      if (eventData != null)
      {
        string[] tokens = eventData.Split(new string[] { "\r\n" }, StringSplitOptions.None);

        // Only data of exactly six tokens is parsed: token 0 is an integer, token 1 the entry id,
        // tokens 3 and 4 the start and expiry times.
        if (tokens.Length == 6)
        {
          DateTime dateTimeFrom = DateTime.Parse(tokens[3], CultureInfo.InvariantCulture);
          DateTime expires = DateTime.Parse(tokens[4], CultureInfo.InvariantCulture);

          dataEntryId = tokens[1];

          EventEntry ee = new EventEntry(scriptName, eventId, dataEntryId, Int32.Parse(tokens[0]), dateTimeFrom, expires);
          if (ee.IsValid)
          {
            try
            {
              return ee.DateTimeFrom;
            }
            catch (Exception)
            {
              return ee.Expires;
            }
          }
          else
          {
            // An entry that fails its IsValid check yields MinValue, while null or wrongly sized
            // data falls through to MaxValue.
            return DateTime.MinValue;
          }
        }
      }

      return DateTime.MaxValue;
    }

    public int GetCurrentEvents(string scriptName, int expiringHowManyDaysAhead, int noMoreThanHowManyDaysOld)
    {
      // A negative days-ahead value falls back to the configured default and is then capped at the
      // configured maximum.
      if (expiringHowManyDaysAhead < 0)
      {
        expiringHowManyDaysAhead = OccultWatcher.Core.CoreConfig.EXPIRE_DAYS_AHEAD;
      }

      if (expiringHowManyDaysAhead > OccultWatcher.Core.CoreConfig.MAX_EXPIRE_DAYS_AHEAD)
      {
        expiringHowManyDaysAhead = OccultWatcher.Core.CoreConfig.MAX_EXPIRE_DAYS_AHEAD;
      }

      if (noMoreThanHowManyDaysOld > OccultWatcher.Core.CoreConfig.MAX_EXPIRE_DAYS_OLD)
      {
        noMoreThanHowManyDaysOld = OccultWatcher.Core.CoreConfig.MAX_EXPIRE_DAYS_OLD;
      }

      // The days-old value is capped at the configured maximum and floored at zero.
      if (noMoreThanHowManyDaysOld < 0)
      {
        noMoreThanHowManyDaysOld = 0;
      }

      int counter = 0;
      int eventCounter = 0;

      Stopwatch stopWatch = new Stopwatch();
      stopWatch.Start();
      double dbTime = 0;

      Dictionary<int, string> entries = null;
      try
      {
        // Resets the static EventEntry.s_LoadedBytes counter before the load.
        EventEntry.s_LoadedBytes = 0;

        entries = DataManager.Instance.GetEvents(scriptName, expiringHowManyDaysAhead, noMoreThanHowManyDaysOld);
        stopWatch.Stop();
        dbTime = stopWatch.ElapsedMilliseconds;

        stopWatch.Start();
        NotificationManager.PostMessage(this, (byte)NotificationId.FilterEventsReset, entries.Count, null);

        foreach (int eventId in entries.Keys)
        {
          counter++;
          String eventData = entries[eventId];
          string[] tokens = eventData.Split(new[] { "\r\n" }, StringSplitOptions.None);

          DateTime expires = DateTime.Parse(tokens[4], CultureInfo.InvariantCulture); ;

          try
          {
            // With 3 days ahead, an event expiring in 2 days passes, because now plus 3 days is
            // later than its expiry.
            if (DateTime.Now.AddDays(expiringHowManyDaysAhead).CompareTo(expires) > 0)
            {
              DateTime dateTimeFrom = DateTime.Parse(tokens[3], CultureInfo.InvariantCulture);
              EventEntry ee = new EventEntry(scriptName, eventId, tokens[1], Int32.Parse(tokens[0]), dateTimeFrom, expires);
              if (ee.IsValid)
              {
                // With 1 day old, an entry starting 12 hours ago passes, because its start plus 1
                // day is still in the future.
                if (ee.DateTimeFrom.AddDays(noMoreThanHowManyDaysOld).CompareTo(DateTime.Now) > 0)
                {
                  NotificationManager.PostMessage(this, (byte)NotificationId.FilterEventsPassed, ee, 0);
                  eventCounter++;
                }
              }
            }
          }
          catch (Exception ex0) { Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex0)); }

          // A progress tick is posted after every tenth event examined.
          if (counter % 10 == 0)
          {
            NotificationManager.PostMessage(this, (byte)NotificationId.FilterEventsTick, counter, 0);
          }
        }
      }
      finally
      {
        stopWatch.Stop();
        Trace.WriteLine(
          string.Format("[GetCurrentEvents] Feed:'{0}'; Days Ahead:{1}; Days Old:{2}; Potential Events:{3}; Events to Analyse: {4}; DBTime: {5}ms;  FilterTime: {6}ms",
            scriptName,
            expiringHowManyDaysAhead,
            noMoreThanHowManyDaysOld,
            entries.Count,
            eventCounter,
            dbTime.ToString("0.0"),
            stopWatch.ElapsedMilliseconds.ToString("0.0")));
      }

      NotificationManager.PostMessage(this, (byte)NotificationId.FilterEventsFinished, null, null);

      return eventCounter;
    }
  }
}
