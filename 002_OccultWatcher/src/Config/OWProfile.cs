/*
 * Builds one shared default user profile, the first time the class is used, from the script names
 * of the enabled feeds. It then looks up per-script event settings in that profile, creating a
 * script's entry when the lookup finds no key.
 */
using System;
using System.Collections.Generic;
using OccultWatcher.Feeds;
using AlriLin.Core.Profiles;
using AlriLin.Core;
using OccultWatcher.WI_Alert.Core.Events;
using AlriLin.Core.Events;

namespace OccultWatcher.Config
{
    class OWProfile
    {
        public static AlriLin.Core.Profiles.UserProfile DefaultProfile;

        static OWProfile()
        {
            try
            {
                List<string> scriptNames = new List<string>();
                foreach (FeedEntry entry in FeedManager.Instance.Feeds)
                {
                    if (OWConfig.Instance.IsFeedEnabled(entry.ID))
                    {
                        // IndexOf keeps each script name only once, even when several enabled
                        // feeds share it.
                        if (scriptNames.IndexOf(entry.ScriptName) == -1)
                            scriptNames.Add(entry.ScriptName);
                    }
                }

                DefaultProfile = new AlriLin.Core.Profiles.UserProfile(scriptNames.ToArray());
            }
            catch (Exception)
            {
                throw;
            }
        }

        public static GathererEvents ProfileEventProps(string scriptName)
        {
            try
            {
                return DefaultProfile.GathererEvents[scriptName];
            }
            catch (KeyNotFoundException)
            {
                // Reached when the dictionary has no key for the script; the result of
                // EnsureProfile is returned in place of the lookup.
                return DefaultProfile.EnsureProfile(scriptName);
            }
        }
    }
}
