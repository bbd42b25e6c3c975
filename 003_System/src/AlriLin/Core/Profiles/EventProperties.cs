/*
 * Holds the named values a profile stores for one event of one gatherer. Typed helpers read the
 * values back, and Save stores them through DataManager under the profile's name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AlriLin.Core.Data;

namespace AlriLin.Core.Profiles
{
    /// <summary>
    /// The properties a profile keeps for one event of a gatherer (reminders, alerts...). Values
    /// read back from the store are strings.
    /// </summary>
    public class EventProperties
    {
        private readonly string m_ProfileName;
        public readonly string Gatherer;
        public readonly int EventId;
        public readonly Dictionary<string, object> Properties = new Dictionary<string, object>();

        public EventProperties(string profileName, string gatherer, int eventId)
        {
            m_ProfileName = profileName;
            Gatherer = gatherer;
            EventId = eventId;
        }

        /// <summary>
        /// null for a key that is not set.
        /// </summary>
        public object this[string key]
        {
            get
            {
                object value;
                // A missing key gives null instead of throwing KeyNotFoundException.
                return Properties.TryGetValue(key, out value) ? value : null;
            }
            // Setting null stores null under the key, which then reads back the same as an unset
            // key.
            set { Properties[key] = value; }
        }

        public bool GetBoolean(string key)
        {
            object value = this[key];
            // A missing key reads as false. String values must be "True" or "False" in any letter
            // case, and other text throws FormatException.
            return value != null && Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        public DateTime GetDateTime(string key, DateTime defaultValue)
        {
            object value = this[key];
            // A stored DateTime is returned as it is. Anything else is turned to text and parsed
            // with the invariant culture, and a value that does not parse, or a missing key, gives
            // defaultValue.
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            DateTime result;
            if (value != null && DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }
            return defaultValue;
        }

        public void Save()
        {
            DataManager.Instance.SaveProfileEventProperties(m_ProfileName, this);
        }
    }
}
