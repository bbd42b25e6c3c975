/*
 * Holds one gatherer's event settings for one user profile, loaded from DataManager at
 * construction, and hands out an EventProperties per event id, creating and remembering a default
 * entry for ids not yet present.
 */
using System;
using System.Collections.Generic;
using AlriLin.Core.Gatherer;
using AlriLin.Core.Data;

namespace AlriLin.Core.Profiles
{
    public class GathererEvents
    {
        private readonly string m_GathererName;
        private readonly string m_ProfileName;
        internal readonly Dictionary<int, EventProperties> EventsData;
        private object m_SyncRoot = new object();

        // CTOR
        public GathererEvents(string gathererName, UserProfile profile)
        {
            m_GathererName = gathererName;
            m_ProfileName = profile.ProfileName;
            EventsData = DataManager.Instance.GetProfileEventProperties(m_GathererName, m_ProfileName);
        }

        public EventProperties this[Int32 eventId]
        {
            get
            {
                // Lookup and insert run under one lock, so two callers cannot both add the same
                // id; direct use of EventsData elsewhere is not guarded by it.
                lock (m_SyncRoot)
                {
                    EventProperties Result;
                    try
                    {
                        Result = this.EventsData[eventId];
                    }
                    catch (KeyNotFoundException)
                    {
                        Result = new EventProperties(m_ProfileName, m_GathererName, eventId);
                        this.EventsData.Add(eventId, Result);
                    }
                    return Result;
                }
            }
        }
    }
}
