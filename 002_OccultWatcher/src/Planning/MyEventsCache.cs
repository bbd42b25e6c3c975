using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

using AlriLin.Core.Events;
using OccultWatcher.Config;
using Shared;
using Shared.Notification;

namespace OccultWatcher.Planning
{
    /// <summary>
    /// The user's own events: those with own stations announced on the planner and those marked
    /// to follow up. Kept in MyEvents.dat in the data folder. Every change is posted as a
    /// notification (the MSG_ID_* ids) with the event as its message, for the reminder engine.
    /// </summary>
    internal class MyEventsCache
    {
        public const byte MSG_ID_ADD_MY_EVENT = 1;
        public const byte MSG_ID_ADD_FOLLOWUP_EVENT = 2;
        public const byte MSG_ID_REGISTER_MY_EVENT = 3;
        public const byte MSG_ID_REMOVE_MY_EVENT = 4;
        public const byte MSG_ID_REMOVE_FOLLOWUP_EVENT = 5;

        private static readonly object s_SyncRoot = new object();
        private static MyEventsCache s_Instance;

        private readonly List<MyEventEntry> m_Entries = new List<MyEventEntry>();

        public static MyEventsCache Instance
        {
            get
            {
                lock (s_SyncRoot)
                {
                    if (s_Instance == null)
                        s_Instance = new MyEventsCache();
                    return s_Instance;
                }
            }
        }

        private static string FileName
        {
            get { return Path.GetFullPath(OWConfig.DATABASE_PATH + "\\MyEvents.dat"); }
        }

        private MyEventsCache()
        {
            if (File.Exists(FileName))
            {
                try
                {
                    using (FileStream stream = new FileStream(FileName, FileMode.Open, FileAccess.Read))
                        m_Entries.AddRange((List<MyEventEntry>)new BinaryFormatter().Deserialize(stream));
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
                }
            }
        }

        private MyEventEntry Find(EventEntry evt)
        {
            foreach (MyEventEntry entry in m_Entries)
                if (entry.AsteroidNumber == evt.AsteroidNumber &&
                    entry.AsteroidName == evt.AsteroidName &&
                    entry.StarName == evt.StarName &&
                    entry.EventDateNoTime.Date == evt.DateTimeFrom.Date)
                    return entry;
            return null;
        }

        public bool IsMyEvent(EventEntry evt)
        {
            lock (m_Entries)
                return Find(evt) != null;
        }

        public bool IsFollowUpEvent(EventEntry evt)
        {
            lock (m_Entries)
            {
                MyEventEntry entry = Find(evt);
                return entry != null && entry.IsFollowUpEvent;
            }
        }

        public void RegisterFollowUpEvent(EventEntry evt)
        {
            lock (m_Entries)
            {
                MyEventEntry entry = Find(evt);
                if (entry != null)
                    m_Entries.Remove(entry);
                m_Entries.Add(new MyEventEntry(evt, true));
            }
            NotificationManager.PostMessage(this, MSG_ID_ADD_FOLLOWUP_EVENT, evt);
        }

        /// <summary>
        /// Keeps an event found to have own stations on the planner; a follow-up event is moved to
        /// my events. False when it already was one of my events (nothing changed).
        /// </summary>
        public bool RegisterMyEvent(EventEntry evt)
        {
            lock (m_Entries)
            {
                MyEventEntry entry = Find(evt);
                if (entry != null && !entry.IsFollowUpEvent)
                    return false;
                if (entry != null)
                    entry.ResetFollowUpEvent();
                else
                    m_Entries.Add(new MyEventEntry(evt));
            }
            NotificationManager.PostMessage(this, MSG_ID_REGISTER_MY_EVENT, evt);
            return true;
        }

        public void ResetFollowUpEvent(EventEntry evt)
        {
            lock (m_Entries)
            {
                MyEventEntry entry = Find(evt);
                if (entry == null || !entry.IsFollowUpEvent)
                    return;
                entry.ResetFollowUpEvent();
            }
            NotificationManager.PostMessage(this, MSG_ID_REMOVE_FOLLOWUP_EVENT, evt);
        }

        /// <summary>
        /// Forgets the event's own stations; a follow-up event stays.
        /// </summary>
        public void ClearEventOwnStations(EventEntry evt)
        {
            lock (m_Entries)
            {
                MyEventEntry entry = Find(evt);
                if (entry == null || entry.IsFollowUpEvent)
                    return;
                m_Entries.Remove(entry);
            }
            NotificationManager.PostMessage(this, MSG_ID_REMOVE_MY_EVENT, evt);
        }

        /// <summary>
        /// Tells the reminder engine about an event of the user's as the events are loaded (its
        /// PathDistances set): a follow-up event as MSG_ID_ADD_FOLLOWUP_EVENT, one with own stations
        /// as MSG_ID_ADD_MY_EVENT. Other events are not posted.
        /// </summary>
        public void AnnounceLoadedEvent(EventEntry evt)
        {
            bool isFollowUp;
            lock (m_Entries)
            {
                MyEventEntry entry = Find(evt);
                if (entry == null)
                    return;
                isFollowUp = entry.IsFollowUpEvent;
            }
            NotificationManager.PostMessage(this, isFollowUp ? MSG_ID_ADD_FOLLOWUP_EVENT : MSG_ID_ADD_MY_EVENT, evt);
        }

        /// <summary>
        /// Forgets every event and deletes the saved file.
        /// </summary>
        public void Purge()
        {
            lock (m_Entries)
            {
                m_Entries.Clear();
                if (File.Exists(FileName))
                    File.Delete(FileName);
            }
        }

        public void Save()
        {
            lock (m_Entries)
            {
                try
                {
                    Directory.CreateDirectory(OWConfig.DATABASE_PATH);
                    using (FileStream stream = new FileStream(FileName, FileMode.Create, FileAccess.Write))
                        new BinaryFormatter().Serialize(stream, m_Entries);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
                }
            }
        }
    }
}
