/*
 * Keeps a small snapshot of an event's asteroid, star and date fields that can be stored through
 * .NET custom serialization. Instances are built either from an EventEntry or from a
 * SerializationInfo. GetObjectData writes the same six keys that the serialization constructor
 * reads back. The follow-up flag is the only field that can change after construction.
 */
using System;
using System.Runtime.Serialization;

using AlriLin.Core.Events;

namespace OccultWatcher.Planning
{
    [Serializable]
    class MyEventEntry : ISerializable
    {
        private long m_AsteroidNumber;
        private string m_AsteroidName;

        /// <summary>
        /// Filled from DateTimeFrom exactly as given; nothing here strips the time part.
        /// </summary>
        private DateTime m_EventDateNoTime;

        private string m_StarName;
        private long m_ReducedStarNumber;
        private bool m_IsFollowUpEvent;

        public long AsteroidNumber { get { return m_AsteroidNumber; } }
        public string AsteroidName { get { return m_AsteroidName; } }
        public DateTime EventDateNoTime { get { return m_EventDateNoTime; } }
        public string StarName { get { return m_StarName; } }
        public long ReducedStarNumber { get { return m_ReducedStarNumber; } }
        public bool IsFollowUpEvent { get { return m_IsFollowUpEvent; } }

        /// <summary>
        /// The only mutator: it clears the flag so the entry stops counting as a follow-up.
        /// </summary>
        internal void ResetFollowUpEvent()
        {
            m_IsFollowUpEvent = false;
        }

        public MyEventEntry(EventEntry evt) : this( evt, false ) { }

        public MyEventEntry(EventEntry evt, bool isFollowUp)
        {
            m_EventDateNoTime = evt.DateTimeFrom;

            m_AsteroidNumber = evt.AsteroidNumber;
            m_AsteroidName = evt.AsteroidName;

            m_StarName = evt.StarName;
            m_ReducedStarNumber = evt.ReducedStarNumber;
            m_IsFollowUpEvent = isFollowUp;
        }

        /// <summary>
        /// Key names here must match GetObjectData exactly. If any of the first five keys is
        /// missing, its Get call throws and the load fails.
        /// </summary>
        public MyEventEntry(SerializationInfo info, StreamingContext context)
        {
            m_AsteroidNumber = info.GetInt64("AsteroidNumber");
            m_AsteroidName = info.GetString("AsteroidName");
            m_StarName = info.GetString("StarName");
            m_EventDateNoTime = info.GetDateTime("EventDateNoTime");
            m_ReducedStarNumber = info.GetInt64("ReducedStarNumber");

            // A stream written without the IsFollowUpEvent key still loads, with the flag set to
            // false.
            try
            {
                m_IsFollowUpEvent = info.GetBoolean("IsFollowUpEvent");
            }
            catch (Exception)
            {
                // Bad serialization => defaulting to false
                m_IsFollowUpEvent = false;
            }
        }

        #region ISerializable Members

        /// <summary>
        /// Explicit implementation, so callers reach it only through ISerializable, as a formatter
        /// does.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("AsteroidNumber", m_AsteroidNumber);
            info.AddValue("AsteroidName", m_AsteroidName);
            info.AddValue("StarName", m_StarName);
            info.AddValue("EventDateNoTime", m_EventDateNoTime);
            info.AddValue("ReducedStarNumber", m_ReducedStarNumber);

            info.AddValue("IsFollowUpEvent", m_IsFollowUpEvent);
        }

        #endregion

    }
}
