/*
 * Keeps one GathererEvents per gatherer name, each linked back to this profile, created either up
 * front from a name list or on the first lookup of a name.
 */
using System.Collections.Generic;
using OccultWatcher.Core.Events;
using AlriLin.Core.Gatherer;

namespace AlriLin.Core.Profiles
{
    public class UserProfile
    {
        public readonly Dictionary<string, GathererEvents> GathererEvents = new Dictionary<string, GathererEvents>();
        public readonly string ProfileName = "Default";

        public UserProfile(string[] gathererNames)
        {
            // Dictionary.Add throws ArgumentException if the array repeats a name.
            foreach (var name in gathererNames)
                GathererEvents.Add(name, new GathererEvents(name, this));
        }

        public GathererEvents EnsureProfile(string gathererNames)
        {
            try
            {
                return GathererEvents[gathererNames];
            }
            catch (KeyNotFoundException)
            {
                // A missing name gets a new entry that is stored, so later calls for that name
                // return the same instance.
                var events = new GathererEvents(gathererNames, this);
                GathererEvents.Add(gathererNames, events);
                return events;
            }
        }
    }
}
