/*
 * Pairs an event entry and its limit type with a path entry and its distances, and keeps a list of
 * these pairs on disk in Events.cache under the configured database path. The static CachedEvents
 * property reads or rewrites that file under one lock, with BinaryFormatter writing the event
 * count first and then each event's four objects. The stream constructor must read the four
 * objects in the same order Serialize writes them, since the file holds no field names or
 * per-event lengths.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using AlriLin.Core.Events;

using OccultWatcher.Config;
using static OccultWatcher.Math.PathInterpolator;

using Shared;

namespace OccultWatcher.Workers
{
    /// <summary>
    /// Event holding class. Keeps on-the-disk cache of events.
    /// </summary>
    internal class Event
    {
        #region cached events
        static object s_SyncRoot = new object();
        /// <summary>
        /// On-the-disk cached events collection.
        /// </summary>
        public static IList<Event> CachedEvents
        {
            get
            {
                lock (s_SyncRoot)
                {
                    // Every read opens the file afresh and returns a new list, so changing the
                    // returned list changes nothing on disk until it is assigned back to the
                    // property.
                    List<Event> list = new List<Event>();
                    string filePath = Path.GetFullPath(OWConfig.DATABASE_PATH + "\\Events.cache");
                    // A missing file yields an empty list with no trace output.
                    if (File.Exists(filePath))
                    {
                        try
                        {
                            using (FileStream str = new FileStream(filePath,
                                FileMode.Open, FileAccess.Read))
                            {
                                BinaryFormatter format = new BinaryFormatter();
                                // The leading count says how many events follow; each Event
                                // constructor continues from where the previous one stopped in the
                                // same stream.
                                int count = (int)format.Deserialize(str);
                                for (int i = 0; i < count; i++)
                                {
                                    Event evt = new Event(str);
                                    list.Add(evt);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A read error is only traced; events loaded before the failure stay
                            // in the returned list, so a damaged file gives a partial list rather
                            // than an exception.
                            Trace.WriteLine(DebugHelper.GetFullErrorDescription(e));
                        }
                        if (TraceSwitches.EventsFilter.TraceInfo)
                            Trace.WriteLine(string.Format("{0} entries loaded from the cache file.",
                                list.Count));
                    }
                    return list;
                }
            }
            set
            {
                // Assigning null leaves the existing file untouched.
                if (value == null)
                    return;
                lock (s_SyncRoot)
                {
                    string filePath = Path.GetFullPath(OWConfig.DATABASE_PATH + "\\Events.cache");
                    try
                    {
                        // FileMode.Create truncates an existing file, so the whole cache is
                        // replaced by value, not merged with it.
                        using (FileStream str = new FileStream(filePath,
                            FileMode.Create, FileAccess.Write))
                        {
                            BinaryFormatter format = new BinaryFormatter();
                            format.Serialize(str, value.Count);
                            foreach (Event evt in value)
                            {
                                evt.Serialize(str);
                            }
                            str.Flush();
                        }
                        if (TraceSwitches.EventsFilter.TraceInfo)
                            Trace.WriteLine(string.Format("{0} entries saved to the cache file.",
                                value.Count));
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine(DebugHelper.GetFullErrorDescription(e));
                        // A failed write deletes the file, so the next read finds no cache rather
                        // than a half-written one.
                        File.Delete(filePath);
                    }
                }
            }
        }
        #endregion


        readonly internal EventEntry m_EventEntry;
        readonly internal PathEntry m_PathEntry;
        readonly internal LimitType m_LimitType;
        readonly internal PathDistances m_PathDistances;

        /// <summary>
        /// The first pair supplies the event and its limit type, the second the path and its
        /// distances.
        /// </summary>
        public Event(KeyValuePair<EventEntry, LimitType> data1,
            KeyValuePair<PathEntry, PathDistances> data2)
        {
            m_EventEntry = data1.Key;
            m_LimitType = data1.Value;
            m_PathEntry = data2.Key;
            m_PathDistances = data2.Value;
        }

        /// <summary>
        /// Reads one record from the stream's current position; if the objects come in another
        /// order, the casts throw InvalidCastException.
        /// </summary>
        public Event(Stream str)
        {
            BinaryFormatter format = new BinaryFormatter();
            m_EventEntry = (EventEntry)format.Deserialize(str);
            m_LimitType = (LimitType)format.Deserialize(str);
            m_PathEntry = (PathEntry)format.Deserialize(str);
            m_PathDistances = (PathDistances)format.Deserialize(str);
        }        

        public void Serialize(Stream str)
        {
            BinaryFormatter format = new BinaryFormatter();
            format.Serialize(str, m_EventEntry);
            format.Serialize(str, m_LimitType);
            format.Serialize(str, m_PathEntry);
            format.Serialize(str, m_PathDistances);
        }
    }
}
