/*
 * Decides on a background worker which occultation events from feed scripts are posted to the
 * client as included, and which earlier ones are revoked. ReceieveMessage queues events from
 * EventManager, counts finished feeds and resets per-run state when frmMain starts a run. The loop
 * started by the static constructor polls that queue and runs CheckEvent on each event under a
 * lock on s_AlreadyIncludedEvents. CheckEvent picks a custom-handler, old-style or Occelmnts-based
 * check, then applies the day horizon, the "my events" rule and duplicate rules against the run's
 * snapshot lists. MSGID_ALL_EVENTS_DONE follows once every feed reports done.
 */
using System;
using System.Collections.Generic;
using Shared.Notification;
using AlriLin.Core.Events;
using OccultWatcher.Config;
using OccultWatcher.Feeds;
using System.Threading;
using System.Diagnostics;
using OccultWatcher.Math;
using OccultWatcher.Core.Events;
using OccultWatcher.WebQueries;
using OccultWatcher.WI_Alert.Core.Events;

namespace OccultWatcher.Workers
{
    /// <summary>
    /// Class for filtering events sent from specific script and propagating them
    /// to the client if they fit the user search criteria
    /// </summary>
    internal class EventsFilter:INotificationReceiver, IDisposable
    {
        /// <summary>
        /// Message id posted with an included event. The payload is a KeyValuePair of the event and
        /// its LimitType, and the extra argument is a KeyValuePair of the chosen PathEntry and the
        /// PathDistances.
        /// </summary>
        public static byte MSGID_INCLUDE_EVENT = 3;
        /// <summary>
        /// Posted when an earlier included event is withdrawn as a same-feed duplicate. It carries
        /// the withdrawn snapshot's DataEntryId and AsteroidNumber.
        /// </summary>
        public static byte MSGID_REVOKE_EVENT = 5;
        /// <summary>
        /// Posted by the worker, with no payload, after the pass in which the feed-done count
        /// reached the run's total.
        /// </summary>
        public static byte MSGID_ALL_EVENTS_DONE = 4;

        /// <summary>
        /// Guards the two per-run counters behind ProcessedEventsThisRun and InsertedEventsThisRun.
        /// </summary>
        private object m_SyncRoot = new object();
        
        /// <summary>
        /// Guards s_EventsToCheck and s_AllDoneRequested. The included and excluded lists are used
        /// by the worker thread and by ReceieveMessage under a lock on s_AlreadyIncludedEvents.
        /// </summary>
        private static object s_SyncRoot = new object();
        /// <summary>
        /// Queue filled by ReceieveMessage and emptied in whole batches by CheckEvents.
        /// </summary>
        private static List<EventEntry> s_EventsToCheck = new List<EventEntry>();
        /// <summary>
        /// Set when the last feed of a run reports done. The worker reads and clears it in the same
        /// lock in which it takes the queue.
        /// </summary>
        private static bool s_AllDoneRequested;
        /// <summary>
        /// Snapshots of events posted as included during the current run. It is cleared when
        /// frmMain starts a run, and it is searched by IsAlreadyIncluded and by the duplicate loops
        /// in CheckEvent.
        /// </summary>
        private static List<EventInfoStruct> s_AlreadyIncludedEvents = new List<EventInfoStruct>();
        /// <summary>
        /// Snapshots of included events that were later revoked as same-feed duplicates. A new
        /// event that matches one of them is excluded too.
        /// </summary>
        private static List<EventInfoStruct> s_AlreadyExcludedEvents = new List<EventInfoStruct>();

        /// <summary>
        /// Times a single CheckEvent call for the trace lines. It is reset and restarted at the top
        /// of each call, and CheckEvent runs only from the single worker loop, one event at a time.
        /// </summary>
        private Stopwatch m_Profiler = new Stopwatch();

        private int m_ProcessedEventsThisRun;
        /// <summary>
        /// Count of events the worker has taken from the queue. The worker increments the backing
        /// field directly. Nothing in this class resets it between runs; the public setter is the
        /// way to do so.
        /// </summary>
        public int ProcessedEventsThisRun
        {
            get
            {
                lock (m_SyncRoot)
                {
                    return m_ProcessedEventsThisRun;
                }
            }
            set
            {
                lock (m_SyncRoot)
                {
                    this.m_ProcessedEventsThisRun = value;
                }
            }
        }
        private int m_InsertedEventsThisRun;
        /// <summary>
        /// Net count of events posted as included. It goes up with each MSGID_INCLUDE_EVENT and
        /// down with each MSGID_REVOKE_EVENT, both under m_SyncRoot.
        /// </summary>
        public int InsertedEventsThisRun
        {
            get
            {
                lock (m_SyncRoot)
                {
                    return m_InsertedEventsThisRun;
                }
            }
            set
            {
                lock (m_SyncRoot)
                {
                    this.m_InsertedEventsThisRun = value;
                }
            }
        }
        /// <summary>
        /// The total is set by frmMain's start-of-run message, and each done message from
        /// EventManager raises m_NumberFeedsDoneThisRun. When the two are equal, all-done is
        /// requested.
        /// </summary>
        private int m_NumberFeedsTotalThisRun;
        private int m_NumberFeedsDoneThisRun;

        /// <summary>
        /// Single instance used by the static worker. The static field initializers create it
        /// before the static constructor body queues CheckEvents, so the worker never sees it null.
        /// </summary>
        public static EventsFilter Instance = new EventsFilter();

        /// <summary>
        /// When true, events that do carry Occelmnts data are still sent through
        /// CheckOldStyleEvent.
        /// </summary>
        private bool m_ForceOldStyle;

        /// <summary>
        /// Runs once, before the type is first used, and starts the endless CheckEvents loop on a
        /// thread-pool thread. Nothing in this class stops that thread.
        /// </summary>
        static EventsFilter()
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(CheckEvents));
        }

        /// <summary>
        /// Subscribes to messages from EventManager (queued events and feed completion) and from
        /// frmMain (run start). Dispose removes the subscription.
        /// </summary>
        public EventsFilter()
        {
            NotificationManager.Subscribe(this, typeof(EventManager));
            NotificationManager.Subscribe(this, typeof(frmMain));
        }

        /// <summary>
        /// Handles three inputs. An EventEntry from EventManager with id 5 is queued, id 3 from
        /// EventManager counts a finished feed, and an int from frmMain with id 5 starts a new run.
        /// These ids belong to the senders, not to this class's MSGID_ fields, even where the
        /// numbers match. Only the queue and the done flag are touched under s_SyncRoot; the feed
        /// counters are plain fields.
        /// </summary>
        void INotificationReceiver.ReceieveMessage(NotificationMessage message, MessageDeliveryOptions deliveryFlags)
        {
            if (message.Sender is EventManager)
            {
                // This call only queues the event. All filtering happens later on the worker, so
                // no filtering work is done here.
                if (message.MessageId == 5 && message.Message is EventEntry)
                {
                    EventEntry evt = message.Message as EventEntry;
                    lock (s_SyncRoot)
                    {
                        s_EventsToCheck.Add(evt);
                    }
                }
                else if (message.MessageId == 3)  // this means that particular feed is done!
                {
                    // Example: with 4 feeds in the run, the fourth done message brings the count
                    // to 4 and requests all-done.
                    m_NumberFeedsDoneThisRun++;
                    Trace.WriteLineIf(TraceSwitches.EventsFilter.TraceVerbose, 
                        string.Format("EventsFilter: {0}/{1} feeds done", m_NumberFeedsDoneThisRun,m_NumberFeedsTotalThisRun));
                    // Uses equality, so "all done" is requested once, when the count reaches the
                    // total; the worker posts it after the events queued so far are checked.
                    // Extra done messages after that post nothing.
                    if (m_NumberFeedsDoneThisRun == m_NumberFeedsTotalThisRun)
                    {
                        lock (s_SyncRoot)
                        {
                            s_AllDoneRequested = true;
                        }
                    }
                }
            }
            // Start of a run: the int is the number of feeds that will report done. Because the
            // done count and both snapshot lists are reset here, duplicates are detected only
            // within one run.
            if (message.Sender is frmMain && message.MessageId == 5 && message.Message is int)
            {
                m_NumberFeedsTotalThisRun = (int)message.Message;
                m_NumberFeedsDoneThisRun = 0;
                // This locks the same list the worker locks around CheckEvent, so the lists are
                // never cleared in the middle of a check.
                lock (s_AlreadyIncludedEvents)
                {
                    s_AlreadyIncludedEvents.Clear();
                    s_AlreadyExcludedEvents.Clear();
                }
            }
        }

        /// <summary>
        /// Worker loop that never returns. Each pass moves the whole queue into a local batch and
        /// reads the done flag in one lock. It then checks the batch outside s_SyncRoot, so
        /// ReceieveMessage can keep queuing, and posts all-done if it was requested.
        /// </summary>
        private static void CheckEvents(object state)
        {
            List<EventEntry> checkedevents = new List<EventEntry>();
            while (true)
            {
                bool allDone;
                // Reused buffer. It is cleared at the top of each pass so that each event is
                // checked once.
                checkedevents.Clear();
                lock (s_SyncRoot)
                {
                    checkedevents.AddRange(s_EventsToCheck);
                    s_EventsToCheck.Clear();
                    allDone = s_AllDoneRequested;
                    s_AllDoneRequested = false;
                }
                // Each event is checked under the lock on s_AlreadyIncludedEvents. CheckEvent
                // relies on that lock while it reads and changes both snapshot lists.
                foreach (EventEntry ev in checkedevents)
                {
                    lock (s_AlreadyIncludedEvents)
                    {
                        Instance.CheckEvent(ev);
                    }
                    Instance.m_ProcessedEventsThisRun++;
                }
                if (allDone)
                {
                    NotificationManager.PostMessage(Instance, MSGID_ALL_EVENTS_DONE, null, null);
                }
                // Sets the polling pace: a queued event waits for the current pass to finish and
                // for this pause to end before it is checked.
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Turns the numberPointsInInterpolation code into a trace label. -2 is the custom-handler
        /// path, -3 is the Occelmnts path, and zero or more is the old-style interpolator's point
        /// count (5 gives "intrpl 5"). Any other negative value gives "unknown".
        /// </summary>
        private string GetDebugMethod(int numPoints)
        {
            if (numPoints == -2) return "custom";
            if (numPoints == -3) return "occelmnt";
            if (numPoints >= 0) return "intrpl " + numPoints.ToString();
            return "unknown";
        }

        /// <summary>
        /// Decides one event and publishes the outcome. The chosen check sets position, entry,
        /// distances and reason. After that, the day horizon can drop the event, a known "my event"
        /// forces it back in, and matches in the snapshot lists can drop it again and revoke an
        /// earlier copy. An included event gets a rank if it has none, sun (and for non-Occelmnts
        /// events, moon) positions at the closest entry, a MSGID_INCLUDE_EVENT post and a snapshot
        /// in s_AlreadyIncludedEvents.
        /// </summary>
        private void CheckEvent(EventEntry evt)
        {
            
            m_Profiler.Reset();
            m_Profiler.Start();
            int numberPointsInInterpolation = -1;
            // The feed is looked up by the event's script name, and its ID selects the per-feed
            // filter. Each check method reads its magnitude, width, altitude and limit rules from
            // that filter.
            FeedEntry thisFeed = FeedManager.Instance.GetFeedByScriptName(evt.ScriptName);
            OWEventsFilter thisFeedFilter = OWConfig.Instance.FeedFilter(thisFeed.ID);
            bool haveToInclude = false;
            LimitType position;
            PathInterpolator.PathEntry entry;
            PathInterpolator.PathDistances distances;
            EventsFilter.ExcludeReason reason;
            // saving some resources, if it is users event
            bool isKnownMyEvent = Planning.MyEventsCache.Instance.IsMyEvent(evt);

            // A handler with its own filtering takes precedence over both path-based checks, even
            // when Occelmnts data exists.
            if (evt.Handler != null && evt.Handler.HasCustomFiltering)
            {
                numberPointsInInterpolation = -2; // custom
                haveToInclude = CheckCustomHandlerStyleEvent(evt, thisFeed, thisFeedFilter, out position, out entry, out distances, out reason);
            }
            else if (evt.Occelmnts == null || m_ForceOldStyle)
            {
                // Reached when the event has no Occelmnts data or when m_ForceOldStyle is set.
                // This path reports the interpolator's point count for the trace.
                haveToInclude = CheckOldStyleEvent(evt, thisFeed, thisFeedFilter, out position, out entry, out distances, out reason, out numberPointsInInterpolation);
            }
            else
            {
                numberPointsInInterpolation = -3; // occelmnts
                haveToInclude = CheckNewStyleEvent(evt,thisFeed,thisFeedFilter, isKnownMyEvent, out position, out entry,out distances, out reason);
            }
            // Horizon check: an event whose chosen entry is later than UTC now plus
            // HowManyDaysAhead days is dropped. With 30 days set, an entry 31 days out is
            // excluded. A null entry skips the check.
            DateTime now = DateTime.Now;
            DateTime whenIsItTill = now.ToUniversalTime().AddDays(OWConfig.Instance.HowManyDaysAhead);
            if (entry != null && entry.UT > whenIsItTill)
            {
                haveToInclude = false;
            }

            // This runs after the horizon check, so a known "my event" is kept even beyond
            // HowManyDaysAhead or after the geometry check rejected it. reason keeps the value set
            // by the check.
            if (!haveToInclude)
            {
                if(isKnownMyEvent)
                {
                    haveToInclude = true;
                    position = LimitType.EventIncludedAsMyEvent;
                }
            }
            // A duplicate of a previously revoked event from the same originating script is
            // excluded as well. Because of the "CommunityEvents" guard, events carried by that
            // script are never dropped here, whichever side it is on.
            foreach (EventInfoStruct existingEvent in s_AlreadyExcludedEvents)
            {
                if (IsDuplicateEvent(existingEvent, evt))
                {
                    if (existingEvent.OriginatingScriptName == evt.OriginatingScriptName &&
                        existingEvent.ScriptName != "CommunityEvents" &&
                        evt.ScriptName != "CommunityEvents") // community events is a bunch of feeds from one to another :)
                    {
                        haveToInclude = false;
                        reason = ExcludeReason.DuplicateFromTheSameFeed;
                        break;
                    }
                }
            }
            // A duplicate of an already included event from the same originating script revokes
            // the earlier one. Its snapshot moves to the excluded list, the inserted count drops
            // and MSGID_REVOKE_EVENT is posted, and the new event is excluded too. This runs even
            // for "my events" and even when the new event was already excluded.
            foreach (EventInfoStruct existingEvent in s_AlreadyIncludedEvents)
            {
                if (IsDuplicateEvent(existingEvent, evt))
                {
                    if (existingEvent.OriginatingScriptName == evt.OriginatingScriptName &&
                        existingEvent.ScriptName != "CommunityEvents" &&
                        evt.ScriptName != "CommunityEvents") // community events is a bunch of feeds from one to another :)
                    {
                        haveToInclude = false;
                        reason = ExcludeReason.DuplicateFromTheSameFeed;
                        s_AlreadyExcludedEvents.Add(new EventInfoStruct(existingEvent));
                        s_AlreadyIncludedEvents.Remove(existingEvent);
                        lock (m_SyncRoot)
                        {
                            this.m_InsertedEventsThisRun--;
                            NotificationManager.PostMessage(this, MSGID_REVOKE_EVENT, existingEvent.DataEntryId, existingEvent.AsteroidNumber);
                        }
                        // The loop must end right after Remove, because continuing a foreach over
                        // a List<T> that was just modified throws InvalidOperationException.
                        break;
                    }
                }
            }
            m_Profiler.Stop();
            // An included event is posted only when a distances object was produced. When no
            // distances exist, the event falls to the exclusion trace below.
            if (haveToInclude && distances!=null)
            {
                Trace.WriteLineIf(TraceSwitches.EventsFilter.TraceVerbose,
                    string.Format("{0}: [{5}ms {6}] INCL {2} {3} {1}; FilterID: {4}", evt.ScriptName, evt.DateTimeTo, evt.AsteroidName, evt.StarName, thisFeedFilter.FeedID,
                    m_Profiler.ElapsedMilliseconds,GetDebugMethod(numberPointsInInterpolation)));
                if (evt.EventRank == 0)
                {
                    // The rank input is the one-sided sigma margin measured in path widths. For
                    // example, PathWidth 40 and Sigma1Width 100 give (100 - 40) / 80 = 0.75. A
                    // rank the feed already set is kept.
                    evt.EventRank = NormalPDF.GetEventRank((distances.ClosestEntry.Sigma1Width - distances.ClosestEntry.PathWidth)/(2*distances.ClosestEntry.PathWidth));
                }
                // The sun's apparent position at the closest entry's UT is converted to altitude
                // and azimuth for the observer site. These overwrite the values stored on that
                // entry, and the old and new altitudes are traced.
                double sunAngle, sunAzimuth;
                xephem.GetSunPosition(distances.ClosestEntry.UT, out sunAngle, out sunAzimuth);
                Trace.WriteLineIf(TraceSwitches.EventsFilter.TraceVerbose,
                    string.Format("SUN POS: {2} a={0}, d={1}", sunAngle, sunAzimuth, distances.ClosestEntry.UT));
                xephem.AltAzCoords(sunAngle, sunAzimuth, OWConfig.Instance.ObserverSiteLatitude, OWConfig.Instance.ObserverSiteLongitude,
                    distances.ClosestEntry.UT, out sunAngle, out sunAzimuth);
                Trace.WriteLineIf(
                    TraceSwitches.EventsFilter.TraceVerbose,
                    string.Format("SUN ALT: {0} -> {1}", distances.ClosestEntry.SunAltitude,sunAngle));
                distances.ClosestEntry.SunAltitude = sunAngle;
                distances.ClosestEntry.SunAzimuth = sunAzimuth;
                // Moon altitude is filled here only for events without Occelmnts data.
                if (evt.Occelmnts == null)
                {
                    double moonAngle, moonAzimuth;
                    xephem.GetMoonPosition(distances.ClosestEntry.UT, out moonAngle, out moonAzimuth);
                    xephem.AltAzCoords(moonAngle, moonAzimuth, OWConfig.Instance.ObserverSiteLatitude, OWConfig.Instance.ObserverSiteLongitude,
                        distances.ClosestEntry.UT, out moonAngle, out moonAzimuth);
                    distances.ClosestEntry.MoonAltitude = moonAngle;
                }
                // The counter increment and the snapshot insertion follow the post, all inside the
                // worker's lock on s_AlreadyIncludedEvents, so a later duplicate in the same run
                // finds this event.
                NotificationManager.PostMessage(this, MSGID_INCLUDE_EVENT, new KeyValuePair<EventEntry, LimitType>(evt, position),
                    new KeyValuePair<PathInterpolator.PathEntry, PathInterpolator.PathDistances>(entry, distances));

                lock (m_SyncRoot)
                {
                    this.m_InsertedEventsThisRun++;
                }
                s_AlreadyIncludedEvents.Add(new EventInfoStruct(evt));
            }
            else
            {
                Trace.WriteLineIf(TraceSwitches.EventsFilter.TraceVerbose,
                    string.Format("{0}: [{7}ms {8}] EXCL {2} {3} {1}; Reason: {4}; Position: {5}; FilterID: {6}", evt.ScriptName,
                     evt.DateTimeTo, evt.AsteroidName, evt.StarName, reason, position,thisFeedFilter.FeedID,
                    m_Profiler.ElapsedMilliseconds, GetDebugMethod(numberPointsInInterpolation)));
            }

            // Distance details are traced for included and excluded events alike, whenever the
            // check produced distances.
            if (distances != null)
            {
                Trace.WriteLineIf(TraceSwitches.EventsFilter.TraceVerbose,
                    string.Format("UT: {0}; PathWidth: {1}; Sigma1Width: {2}; Distances: {3}; {4}; {5}", distances.ClosestEntry.UT, distances.ClosestEntry.PathWidth,
                    distances.ClosestEntry.Sigma1Width, distances.CenterDistance, distances.Path1Distance, distances.Sigma1Distance));
            }
        }

        /// <summary>
        /// Filter for events with Occelmnts data. The sun-distance, magnitude and shadow-width
        /// rules reject early unless the event is a known "my event"; in that case they only set
        /// reason and checking goes on. PathInterpolator finds the path distances at the observer
        /// site with the feed's star altitude limit, ShouldIncludeNewStyleEvent decides, and a
        /// satellite retry can widen the limit. An event already included from another feed still
        /// yields true. Exceptions are traced and reported, and they yield false with empty
        /// outputs.
        /// </summary>
        private bool CheckNewStyleEvent(EventEntry evt, FeedEntry thisFeed, OWEventsFilter thisFeedFilter, bool isKnownMyEvent, out LimitType position, out PathInterpolator.PathEntry entry,
            out PathInterpolator.PathDistances distances, out EventsFilter.ExcludeReason reason)
        {
            string asteroidname = evt.AsteroidName;
            try
            {
                position = LimitType.None;
                entry = null;
                distances = null;
                // Sun-distance table on CombinedMagnitude, checked in order. Below 20 the
                // magnitude must be under 9, below 15 under 8, below 12 under 7, and below 10
                // under 5. For example, SunDistance 13 with magnitude 8.5 passes the first row but
                // fails the second.
                if (evt.SunDistance < 20 && evt.CombinedMagnitude >= 9)
                {
                    reason = ExcludeReason.TooCloseToSun;
                    if (!isKnownMyEvent) return false;
                }
                if (evt.SunDistance < 15 && evt.CombinedMagnitude >= 8)
                {
                    reason = ExcludeReason.TooCloseToSun;
                    if (!isKnownMyEvent) return false;
                }
                if (evt.SunDistance < 12 && evt.CombinedMagnitude >= 7)
                {
                    reason = ExcludeReason.TooCloseToSun;
                    if (!isKnownMyEvent) return false;
                }
                if (evt.SunDistance < 10 && evt.CombinedMagnitude >= 5)
                {
                    reason = ExcludeReason.TooCloseToSun;
                    if (!isKnownMyEvent) return false;
                }
                // Only feed ID 1 consults the snapshot list. When the event is already included
                // from another feed, the faint-star and small-shadow rules below mark it as
                // included from that feed instead of rejecting it.
                bool atLeastOneOtherFeedIncludedThisEvent = false;
                if (thisFeed.ID == 1) // only linoccult
                {
                    if (IsAlreadyIncluded(evt))
                    {
                        atLeastOneOtherFeedIncludedThisEvent = true;
                    }
                }
                // The magnitude limit is compared with CombinedMagnitude here, while
                // ShouldIncludeEvent on the other paths uses StarMagnitude.
                if (evt.CombinedMagnitude > thisFeedFilter.MagnitudeLimit)
                {
                    if (!atLeastOneOtherFeedIncludedThisEvent)
                    {
                        reason = ExcludeReason.StarTooFaint;
                        if (!isKnownMyEvent) return false;
                    }
                    else
                    {
                        position = LimitType.EventIncludedFromAnotherFeed;
                        reason = ExcludeReason.None;
                        atLeastOneOtherFeedIncludedThisEvent = true;
                    }
                }
                // Here the asteroid diameter from Occelmnts is compared with the shadow width
                // limit; ShouldIncludeEvent compares PathWidth instead.
                if (evt.Occelmnts.AsteroidDiameter < thisFeedFilter.ShadowWidthLimit)
                {
                    if (!atLeastOneOtherFeedIncludedThisEvent)
                    {
                        reason = ExcludeReason.ShadowToSmall;
                        if(!isKnownMyEvent) return false;
                    }
                    else
                    {
                        position = LimitType.EventIncludedFromAnotherFeed;
                        reason = ExcludeReason.None;
                        atLeastOneOtherFeedIncludedThisEvent = true;
                    }
                }
                // One interpolator call finds the centre, limit and sigma positions closest to the
                // observer, honouring the star altitude limit. The result is used by both the
                // first decision and the satellite retry.
                PathInterpolator interpolator = new PathInterpolator(evt);
                PathInterpolator.NewStylePathDistances pathDistances =
                    interpolator.GetClosestPositionToLatLongAtMinAltitude(OWConfig.Instance.ObserverSiteLongitude,
                    OWConfig.Instance.ObserverSiteLatitude, evt, thisFeedFilter.StarAltitudeLimit);
                // The first decision uses no extra distance. entry is set to the centre, limit or
                // sigma position that the limit type selects.
                bool haveToInclude = ShouldIncludeNewStyleEvent(pathDistances, evt, thisFeedFilter, 0,
                    ref position, out reason,out entry);
                // The && keeps entry from being read when the decision is false, which is the only
                // case in which entry can be null.
                if (haveToInclude && entry.ObserverStarAltitude < thisFeedFilter.StarAltitudeLimit)
                {
                    haveToInclude = false;
                    reason = ExcludeReason.StarTooLowByUser;
                }
                int siteliteDistanceExtra = 0;
                // The retry runs only when the event failed at the final distance rule and
                // satellites are enabled. If FurtherestSateliteDistance returns false for the
                // asteroid, nothing changes.
                if (!haveToInclude && OWConfig.Instance.ConsiderAsteroidSatelites && reason == ExcludeReason.TooFarFromLimitByUser)
                {
                    if (DoubleAsteroidEntry.FurtherestSateliteDistance(evt.AsteroidNumber, out siteliteDistanceExtra))
                    {
                        // Example: with AsteroidDiameter 25.7, a -1 becomes (int)257.0 = 257 of
                        // extra distance.
                        if (siteliteDistanceExtra == -1)
                        {
                            // assume the satellite is 10 diameters away
                            siteliteDistanceExtra = (int)(evt.Occelmnts.AsteroidDiameter * 10);
                        }
                        // The retry also needs a star altitude above zero at the closest centre
                        // position. Its position, reason and entry replace those of the first
                        // attempt.
                        haveToInclude = ShouldIncludeNewStyleEvent(pathDistances, evt, thisFeedFilter, siteliteDistanceExtra,
                                                    ref position, out reason,out entry) && pathDistances.ClosestCenterPosition.StarAltitude>0;
                        if (haveToInclude)
                        {
                            position = LimitType.IncludedAsSateliteCouldPassTheFilter;
                        }
                    }
                }
                // PathDistances is filled from the interpolator's indexed results. Key 0 fills the
                // centre value, -1 and 1 fill Path1Distance and Path2Distance, and -2 and 2 fill
                // Sigma1Distance and Sigma2Distance. A missing result becomes NaN.
                distances = new PathInterpolator.PathDistances();
                distances.ClosestEntry = pathDistances[0];
                distances.ClosestEntryByTime = pathDistances.ClosestCenterPositionByTime;
                if (pathDistances[0] != null) distances[0] = pathDistances[0].OnEarthDistance;
                else distances[0] = double.NaN;
                if (pathDistances[-1] != null) distances.Path1Distance = pathDistances[-1].OnEarthDistance;
                else distances.Path1Distance = double.NaN;
                if (pathDistances[1] != null) distances.Path2Distance = pathDistances[1].OnEarthDistance;
                else distances.Path2Distance = double.NaN;
                if (pathDistances[-2] != null) distances.Sigma1Distance = pathDistances[-2].OnEarthDistance;
                else distances.Sigma1Distance = double.NaN;
                if (pathDistances[2] != null) distances.Sigma2Distance = pathDistances[2].OnEarthDistance;
                else distances.Sigma2Distance = double.NaN;

                // An event already included from another feed (checked for feed ID 1 only) is
                // reported as included even when the geometry rejected it, and reason is cleared.
                if (!haveToInclude && atLeastOneOtherFeedIncludedThisEvent)
                {
                    position = LimitType.EventIncludedFromAnotherFeed;
                    reason = ExcludeReason.None;
                    return true;
                }
                else
                {
                    return haveToInclude;
                }
            }
            catch (Exception e)
            {
                // Any exception is traced with its stack and passed to frmMain.ReportError. The
                // method then falls through to the empty outputs and returns false, so one failing
                // event does not end the worker's pass.
                Trace.WriteLine(asteroidname + ": " + e.Message + "\r\n" + e.StackTrace);
                frmMain.ReportError("Error adding event to the list", e);
            }
            // The outputs must be definitely assigned on the catch path as well. Null distances
            // here means CheckEvent does not post the event.
            position = LimitType.None;
            entry = null;
            distances = null;
            reason  = ExcludeReason.None;
            return false;
        }


        /// <summary>
        /// Hands the decision to the event's handler. If the handler supplies custom positions,
        /// they become the closest entry with every limit distance zero, and star altitude is
        /// computed if missing. CheckEventInternal then applies the feed filter, and on success the
        /// handler's own LimitType is reported. If there are no custom positions, the handler's
        /// answer stands but distances stays null.
        /// </summary>
        private bool CheckCustomHandlerStyleEvent(EventEntry evt, FeedEntry thisFeed, OWEventsFilter thisFeedFilter, out LimitType position, out PathInterpolator.PathEntry entry,
            out PathInterpolator.PathDistances distances, out EventsFilter.ExcludeReason reason)
        {
            entry = null;
            position = LimitType.None;
            distances = null;
            reason = ExcludeReason.None;
            
            NonAsteroidalEventPositions customPositions;
            FundamentalPlanPosition fundamentalPlanPositions;
            // The handler is asked with the observer site's latitude and longitude. Below,
            // customPositions is used when it is not null, and fundamentalPlanPositions otherwise.
            bool hz = evt.Handler.ShouldIncludeEvent(OWConfig.Instance.ObserverSiteLatitude, OWConfig.Instance.ObserverSiteLongitude,
                out customPositions, out fundamentalPlanPositions);
            if (hz)
            {
                if (customPositions != null)
                {
                    // RA is multiplied by 15 to turn hours into degrees for AltAzCoords; 6 h
                    // becomes 90°.
                    if (double.IsNaN(customPositions.StarAltitude))
                    {
                        xephem.AltAzCoords(evt.StarRAInHours * 15, evt.StarDEInDeg, customPositions.LatitudeObs, customPositions.LongitudeObs, customPositions.EventMidTimeUT,
                            out customPositions.StarAltitude, out customPositions.StarAzimuth);
                    }
                    // With zero limit distances, a ShadowLine rule in ShouldIncludeEvent reduces
                    // to whether LimitDistance plus the extra distance is above 0.
                    entry = new PathInterpolator.PathEntry(customPositions);
                    position = (LimitType)customPositions.LimitType;
                    distances = new PathInterpolator.PathDistances();
                    distances.ClosestEntry = entry;
                    distances.Path1Distance = 0; 
                    distances.Path2Distance = 0;
                    distances.Sigma1Distance = 0;
                    distances.Sigma2Distance = 0; 
                    // CheckEventInternal overwrites position through its out parameter, so the
                    // handler's LimitType is restored afterwards.
                    bool include = CheckEventInternal(evt, thisFeed, thisFeedFilter, entry, distances,
                        out position, out reason);
                    if (include)
                    {
                        position = (LimitType)customPositions.LimitType;
                    }
                    return include;
                }
                else
                {
                    // entry is still used by CheckEvent's horizon check, even though distances
                    // stays null here.
                    entry = new PathInterpolator.PathEntry(fundamentalPlanPositions);
                }
            }
            return hz;
        }

        /// <summary>
        /// Filter for events without Occelmnts data, or for all events when forced. It interpolates
        /// the path at the observer's longitude and latitude and measures the distance to the
        /// centre and to each limit line. When the centre is within 2000, it rebuilds the
        /// interpolator with its second argument true. The result goes to CheckEventInternal. A
        /// NoMinimumException ends in false silently; other exceptions are traced and reported
        /// first.
        /// </summary>
        private bool CheckOldStyleEvent(EventEntry evt, FeedEntry thisFeed, OWEventsFilter thisFeedFilter, out LimitType position, out PathInterpolator.PathEntry entry,
            out PathInterpolator.PathDistances distances, out EventsFilter.ExcludeReason reason, out int numberPointsInInterpolation)
        {
            numberPointsInInterpolation = 0;
            string asteroidname =null;
            try
            {
                asteroidname = evt.AsteroidName;
                PathInterpolator interpolator = new PathInterpolator(evt);
                // The trace reports the first interpolator's point count, even when the near-path
                // recalculation below builds a second one.
                numberPointsInInterpolation = interpolator.PathEntries.Count;
                
                entry = interpolator.GetInterpolatedValueByLongAndLat(OWConfig.Instance.ObserverSiteLongitude,
                    OWConfig.Instance.ObserverSiteLatitude, asteroidname);
                
                distances = new PathInterpolator.PathDistances();
                // Each line uses the geographic distance from the site when the entry has that
                // line's coordinates. Otherwise it uses the stored fundamental-plane distance, but
                // only for events with Occelmnts, which arrive here through m_ForceOldStyle.
                // Failing both, the field keeps its default.
                if (entry.HasLimit1Data)
                {
                    distances.Path1Distance = PathInterpolator.GetDistance(OWConfig.Instance.ObserverSiteLongitude,
                    OWConfig.Instance.ObserverSiteLatitude, entry.Limit1Longitude, entry.Limit1Latitude);
                }
                else if (evt.Occelmnts != null)
                {
                    distances.Path1Distance = entry.Limit1FPDistance;
                }
                if (entry.HasLimit2Data)
                {
                    distances.Path2Distance = PathInterpolator.GetDistance(OWConfig.Instance.ObserverSiteLongitude,
                    OWConfig.Instance.ObserverSiteLatitude, entry.Limit2Longitude, entry.Limit2Latitude);
                }
                else if (evt.Occelmnts != null)
                {
                    distances.Path2Distance = entry.Limit2FPDistance;
                }
                if (entry.HasLimit3Data)
                {
                    distances.Sigma1Distance = PathInterpolator.GetDistance(OWConfig.Instance.ObserverSiteLongitude,
                    OWConfig.Instance.ObserverSiteLatitude, entry.Limit3Longitude, entry.Limit3Latitude);
                }
                else if (evt.Occelmnts != null)
                {
                    distances.Sigma1Distance = entry.Limit3FPDistance;
                }
                if (entry.HasLimit4Data)
                {
                    distances.Sigma2Distance = PathInterpolator.GetDistance(OWConfig.Instance.ObserverSiteLongitude,
                    OWConfig.Instance.ObserverSiteLatitude, entry.Limit4Longitude, entry.Limit4Latitude);
                }
                else if (evt.Occelmnts != null)
                {
                    distances.Sigma2Distance = entry.Limit4FPDistance;
                }
                if (entry.HasCentralData)
                {
                    distances[0] = PathInterpolator.GetDistance(OWConfig.Instance.ObserverSiteLongitude,
                    OWConfig.Instance.ObserverSiteLatitude, entry.Longitude, entry.Latitude);
                }
                else if (evt.Occelmnts != null)
                {
                    distances[0] = entry.CentralFPDistance;
                }
                if (entry.HasCentralData && distances.CenterDistance < 2000)
                {
                    Trace.WriteLineIf(TraceSwitches.EventsFilter.TraceVerbose, 
                        string.Format("{0}: RECAL {2} {3} {1}", evt.ScriptName,evt.DateTimeTo, evt.AsteroidName, evt.StarName));
                    interpolator = new PathInterpolator(evt, true);
                    entry = interpolator.GetInterpolatedValueByLongAndLat(OWConfig.Instance.ObserverSiteLongitude,
                    OWConfig.Instance.ObserverSiteLatitude, asteroidname);
                    distances[0] = PathInterpolator.GetDistance(OWConfig.Instance.ObserverSiteLongitude,
                    OWConfig.Instance.ObserverSiteLatitude, entry.Longitude, entry.Latitude);
                }
                
                // This entry becomes the closest entry, which CheckEventInternal fills with star
                // and sun positions.
                distances.ClosestEntry = entry;
                bool haveToInclude = CheckEventInternal(evt, thisFeed, thisFeedFilter, entry, distances,
                    out position, out reason);

                return haveToInclude;
            }
            catch (PathInterpolator.NoMinimumException)
            {
                
            }
            catch (Exception e)
            {
                Trace.WriteLine(asteroidname + ": " + e.Message + "\r\n" + e.StackTrace);
                frmMain.ReportError("Error adding event to the list", e);
            }
            // Reached after either catch. NoMinimumException is swallowed without a trace, so such
            // events are excluded quietly with reason None.
            position = LimitType.None;
            entry = null;
            distances = null;
            reason = ExcludeReason.None;
            return false;

        }

        /// <summary>
        /// Applies the feed filter to an already located closest entry. It first fills star and sun
        /// altitude and azimuth for the observer at the entry's UT, then runs ShouldIncludeEvent.
        /// Feed ID 1 may still keep an event that another feed included, and a satellite retry can
        /// widen the limit. An entry without an on-Earth distance that passes is marked
        /// MustTravelToSeeIt, unless the satellite retry claims it.
        /// </summary>
        private bool CheckEventInternal(EventEntry evt, FeedEntry thisFeed, OWEventsFilter thisFeedFilter, PathInterpolator.PathEntry entry, PathInterpolator.PathDistances distances,
            out LimitType position, out EventsFilter.ExcludeReason reason)
        {
            position = LimitType.None;
            double angle = evt.StarRAInHours;
            double azimuth = evt.StarDEInDeg;
            double altitude;
            double direction;
            // Star coordinates are converted only when both RA and Dec are numbers; otherwise the
            // entry keeps its existing star altitude. RA in hours times 15 gives degrees.
            if(!Double.IsNaN(angle) && !Double.IsNaN(azimuth))
            {
                xephem.AltAzCoords(angle * 15, azimuth, OWConfig.Instance.ObserverSiteLatitude,
                    OWConfig.Instance.ObserverSiteLongitude,
                    distances.ClosestEntry.UT, out altitude, out direction);
                distances.ClosestEntry.StarAltitude = altitude;
                distances.ClosestEntry.StarAzimuth = direction;
            }
            // angle and azimuth are reused to hold the sun's coordinates from GetSunPosition, and
            // altitude and direction then receive its horizontal position.
            xephem.GetSunPosition(distances.ClosestEntry.UT, out angle, out azimuth);
            xephem.AltAzCoords(angle, azimuth, OWConfig.Instance.ObserverSiteLatitude, OWConfig.Instance.ObserverSiteLongitude,
                distances.ClosestEntry.UT, out altitude, out direction);
            distances.ClosestEntry.SunAltitude = altitude;
            distances.ClosestEntry.SunAzimuth = direction;
            bool include = ShouldIncludeEvent(distances, evt, thisFeedFilter, 
                0, ref position, out reason);
            if (!include)
            {
                // Only feed ID 1 keeps an event that failed the filter because another feed
                // already included it. reason keeps the failure value.
                if (thisFeed.ID == 1) // only linoccult
                {
                    if (IsAlreadyIncluded(evt))
                    {
                        include = true;
                        position = LimitType.EventIncludedFromAnotherFeed;
                    }
                }
            }
            bool mustTravelToIt = false;
            // A NaN OnEarthDistance on an included entry sets mustTravelToIt. That forces the
            // satellite retry below and, unless the retry succeeds, the MustTravelToSeeIt
            // position.
            if (double.IsNaN(distances.ClosestEntry.OnEarthDistance))
            {
                if (include) mustTravelToIt = true;
            }
            int siteliteDistanceExtra = 0;
            // && binds tighter than ||, so this reads: (not included and too far) or
            // mustTravelToIt.
            if (!include && reason == ExcludeReason.TooFarFromLimitByUser
                ||
                mustTravelToIt)
            {
                if (DoubleAsteroidEntry.FurtherestSateliteDistance(evt.AsteroidNumber, out siteliteDistanceExtra))
                {
                    if (siteliteDistanceExtra == -1)
                    {
                        // Without a known satellite distance, the extra is ten path widths;
                        // PathWidth 12.5 gives (int)125.0 = 125.
                        siteliteDistanceExtra = (int)(distances.ClosestEntry.PathWidth * 10);
                    }
                    // The retry result replaces include. When mustTravelToIt triggered the retry
                    // and an asteroid with satellite data fails it, the event ends excluded even
                    // though the first check passed.
                    include = ShouldIncludeEvent(distances, evt, thisFeedFilter, siteliteDistanceExtra,
                                                ref position, out reason) && distances.ClosestEntry.StarAltitude>0;
                    if (include)
                    {
                        position = LimitType.IncludedAsSateliteCouldPassTheFilter;
                        mustTravelToIt = false;
                    }
                }
            }
            // Also reached when no satellite data exists, in which case include still holds the
            // first, passing result.
            if(mustTravelToIt)
            {
                position = LimitType.MustTravelToSeeIt;
            }
            return include;
        }
        /// <summary>
        /// Linear scan of the run's included snapshots with IsDuplicateEvent. The worker loop holds
        /// the lock on s_AlreadyIncludedEvents while this runs.
        /// </summary>
        private bool IsAlreadyIncluded(EventEntry extraEvent)
        {
            foreach (EventInfoStruct evt in s_AlreadyIncludedEvents)
            {
                if (IsDuplicateEvent(evt, extraEvent)) return true;
            }
            return false;
        }

        /// <summary>
        /// Decides whether a stored snapshot and a new event are the same occultation. If either
        /// comes from "LinOccultP", the LinOccultP side's star number must be a decimal prefix of
        /// the other's, with the same asteroid and EventDaySince2000 values less than 7 apart; RA
        /// and Dec are not compared. Otherwise, asteroid, RA, Dec and day must match within fixed
        /// tolerances. The pair then counts as a duplicate unless both share originating script and
        /// catalog designation but differ in star number.
        /// </summary>
        public static bool IsDuplicateEvent(EventInfoStruct event1, EventEntry event2)
        {
            if (event1.OriginatingScriptName == "LinOccultP" || event2.OriginatingScriptName == "LinOccultP")
            {
                // both parallel and linoccult can combine two stars in 2000609, and combine it with another star in 20006090
                // double star entries starting with the same number
                string star1 = event1.ReducedStarNumber.ToString();
                string star2 = event2.ReducedStarNumber.ToString();
                // Example: a "LinOccultP" snapshot with star 123 and a new event with star 1234,
                // same asteroid, days 5000 and 5004, is a duplicate. With the numbers swapped,
                // only the second test can match, and only if the new event is the "LinOccultP"
                // one.
                if (event1.OriginatingScriptName == "LinOccultP" && event1.AsteroidNumber == event2.AsteroidNumber &&
                    star2.StartsWith(star1) && System.Math.Abs(event1.EventDaySince2000 - event2.EventDaySince2000) < 7)
                {
                    return true;
                }
                if (event2.OriginatingScriptName == "LinOccultP" && event1.AsteroidNumber == event2.AsteroidNumber &&
                    star1.StartsWith(star2) && System.Math.Abs(event1.EventDaySince2000 - event2.EventDaySince2000) < 7)
                {
                    return true;
                }
            }
            else
            {
                // Tolerances: RA within 0.00007, Dec within 0.001, and day numbers less than 7
                // apart. Days 5000 and 5007 differ by 7 and do not match.
                if (
                    event1.AsteroidNumber == event2.AsteroidNumber &&
                    System.Math.Abs(event1.StarRAInHours - event2.StarRAInHours) < 0.00007 &&
                    System.Math.Abs(event1.StarDEInDeg - event2.StarDEInDeg) < 0.001 &&
                    System.Math.Abs(event1.EventDaySince2000 - event2.EventDaySince2000) < 7)
                {
                    // Different originating scripts make a duplicate. So does the same script with
                    // a different catalog designation. With the same script and designation, it is
                    // a duplicate only if the star numbers are equal, so numbers 100 and 101 stay
                    // separate events.
                    if (event1.OriginatingScriptName == event2.OriginatingScriptName)
                    {
                        if (event1.ReducedStarCataologDesignation == event2.ReducedStarCataologDesignation)
                        {
                            // I have decided to treat double stars as the same event is they have the same asteroid and the approximately the same position
                            if (event1.ReducedStarNumber == event2.ReducedStarNumber)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same rules as the EventInfoStruct overload, applied to two live EventEntry objects. Any
        /// change to the rules has to be made in both overloads to keep them in step.
        /// </summary>
        public static bool IsDuplicateEvent(EventEntry event1, EventEntry event2)
        {
            if (event1.OriginatingScriptName == "LinOccultP" || event2.OriginatingScriptName == "LinOccultP")
            {
                // both parallel and linoccult can combine two stars in 2000609, and combine it with another star in 20006090
                // double star entries starting with the same number
                string star1 = event1.ReducedStarNumber.ToString();
                string star2 = event2.ReducedStarNumber.ToString();
                if (event1.OriginatingScriptName == "LinOccultP" && event1.AsteroidNumber == event2.AsteroidNumber &&
                    star2.StartsWith(star1) && System.Math.Abs(event1.EventDaySince2000 - event2.EventDaySince2000) < 7)
                {
                    return true;
                }
                if (event2.OriginatingScriptName == "LinOccultP" && event1.AsteroidNumber == event2.AsteroidNumber &&
                    star1.StartsWith(star2) && System.Math.Abs(event1.EventDaySince2000 - event2.EventDaySince2000) < 7)
                {
                    return true;
                }
            }
            else
            {
                if (event1.AsteroidNumber == event2.AsteroidNumber &&
                    System.Math.Abs(event1.StarRAInHours - event2.StarRAInHours) < 0.00007 &&
                    System.Math.Abs(event1.StarDEInDeg - event2.StarDEInDeg) < 0.001 &&
                    System.Math.Abs(event1.EventDaySince2000 - event2.EventDaySince2000) < 7)
                {
                    if (event1.OriginatingScriptName == event2.OriginatingScriptName)
                    {
                        if (event1.ReducedStarCataologDesignation == event2.ReducedStarCataologDesignation)
                        {
                            // I have decided to treat double stars as the same event is they have the same asteroid and the approximately the same position
                            if (event1.ReducedStarNumber == event2.ReducedStarNumber)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Filter for path-interpolated entries. It first classifies how deep inside the path the
        /// observer is, and returns true at once if AbsolutelyAllEvents is set. It then applies the
        /// magnitude, shadow width, sun-distance, dawn, daylight and star altitude rules in that
        /// order, and finally the limit-distance rule for the feed's LimitType. reason records the
        /// last rule reached, and the incoming position is discarded.
        /// </summary>
        private bool ShouldIncludeEvent(PathInterpolator.PathDistances closestOne, EventEntry eventData, OWEventsFilter thisFeedFilter,
            int extraDistance, ref LimitType position, out ExcludeReason reason)
        {
            reason = ExcludeReason.None;
            position = LimitType.None;
            // New-style entries measure the centre distance on the fundamental plane; others use
            // the PathDistances centre distance. The sign is dropped either way.
            double centerDistance = closestOne.ClosestEntry.IsNewStyleEvent ? System.Math.Abs(closestOne.ClosestEntry.CentralFPDistance) : System.Math.Abs(closestOne.CenterDistance);
            // Tiers use half widths. For example, PathWidth 40 and Sigma1Width 100 give ShadowLine
            // below 20, OneSigma below 50, TenPaths below 400, and no position beyond that.
            if (centerDistance < (closestOne.ClosestEntry.PathWidth / 2))
            {
                position = LimitType.ShadowLine;
            }
            else if (centerDistance < (closestOne.ClosestEntry.Sigma1Width / 2))
            {
                position = LimitType.OneSigma;
            }
            else if (centerDistance < closestOne.ClosestEntry.PathWidth * 10)
            {
                position = LimitType.TenPaths;
            }
            if (OWConfig.Instance.AbsolutelyAllEvents)
            {
                return true;
            }

            // Magnitude here is StarMagnitude. A tie passes; only a strictly fainter star is
            // rejected.
            if (eventData.StarMagnitude > thisFeedFilter.MagnitudeLimit)
            {
                reason = ExcludeReason.StarTooFaint;
                return false;
            }
            if (closestOne.ClosestEntry.PathWidth < thisFeedFilter.ShadowWidthLimit)
            {
                reason = ExcludeReason.ShadowToSmall;
                return false;
            }
            // Same sun-distance table as CheckNewStyleEvent, but on StarMagnitude and without the
            // "my event" exemption.
            if (eventData.SunDistance < 20 && eventData.StarMagnitude >= 9)
            {
                reason = ExcludeReason.TooCloseToSun;
                return false;
            }
            if (eventData.SunDistance < 15 && eventData.StarMagnitude >= 8)
            {
                reason = ExcludeReason.TooCloseToSun;
                return false;
            }
            if (eventData.SunDistance < 12 && eventData.StarMagnitude >= 7)
            {
                reason = ExcludeReason.TooCloseToSun;
                return false;
            }
            if (eventData.SunDistance < 10 && eventData.StarMagnitude >= 5)
            {
                reason = ExcludeReason.TooCloseToSun;
                return false;
            }

            // Stars fainter than magnitude 4 need a sun altitude below -1. They also need it below
            // -9 unless the star altitude is at least 5; for example, sun at -5 with the star at 3
            // is rejected as too low for dawn.
            if (eventData.StarMagnitude > 4)
            {
                if (closestOne.ClosestEntry.SunAltitude > -1.0)
                {
                    reason = ExcludeReason.StarTooFaintForDawnEvent;
                    return false;
                }
                if (closestOne.ClosestEntry.SunAltitude > -9 && closestOne.ClosestEntry.StarAltitude < 5)
                {
                    reason = ExcludeReason.StarTooLowForDawnEvent;
                    return false;
                }
            }

            // Regardless of magnitude, sun altitudes above -4 are rejected unless the feed allows
            // daylight events.
            if (closestOne.ClosestEntry.SunAltitude > -4 && !thisFeedFilter.IncludeDaylightEvents)
            {
                reason = ExcludeReason.NoDayLightEventsByUser;
                return false;
            }
            // Equality counts as too low: a star exactly at the feed's altitude limit is rejected.
            if (closestOne.ClosestEntry.StarAltitude <= thisFeedFilter.StarAltitudeLimit)
            {
                reason = ExcludeReason.StarTooLowByUser;
                return false;
            }
            // A zero LimitType measures from the centre line: the event is included when
            // LimitDistance plus extraDistance exceeds centerDistance, so 100 + 0 > 80 includes.
            if (thisFeedFilter.LimitType == 0)
            {
                reason = ExcludeReason.TooFarFromLimitByUser;
                return thisFeedFilter.LimitDistance +extraDistance > centerDistance;
            }
            // ShadowLine measures to the nearer path limit, using the absolute values of
            // Path1Distance and Path2Distance.
            if (thisFeedFilter.LimitType == LimitType.ShadowLine)
            {
                reason = ExcludeReason.TooFarFromLimitByUser;
                return thisFeedFilter.LimitDistance + extraDistance > System.Math.Min(System.Math.Abs(closestOne.Path1Distance), System.Math.Abs(closestOne.Path2Distance));
            }
            // Observers already inside the shadow, or with position zero, pass. Otherwise the
            // distance beyond the one-sigma line is the centre distance minus half the path width
            // minus the one-sided sigma margin. For example, centre 80, PathWidth 40 and
            // Sigma1Width 100 give 80 - 20 - 30 = 30, which is included with LimitDistance 50.
            if (thisFeedFilter.LimitType == LimitType.OneSigma)
            {
                reason = ExcludeReason.TooFarFromLimitByUser;
                if (position == LimitType.ShadowLine || position == 0) return true;
                double sigma1Distance = System.Math.Abs(closestOne.CenterDistance) - closestOne.ClosestEntry.PathWidth / 2 - System.Math.Abs(
                                            (closestOne.ClosestEntry.Sigma1Width - closestOne.ClosestEntry.PathWidth) / 2);
                return thisFeedFilter.LimitDistance + extraDistance > sigma1Distance;
            }
            // Same as OneSigma, but the margin is doubled and OneSigma positions also pass. With
            // the widths above, centre 150 gives 150 - 20 - 60 = 70.
            if (thisFeedFilter.LimitType == LimitType.TwoSigma)
            {
                reason = ExcludeReason.TooFarFromLimitByUser;
                if (position == LimitType.ShadowLine || position == 0 || position == LimitType.OneSigma) return true;
                double sigma2Distance = System.Math.Abs(closestOne.CenterDistance) - closestOne.ClosestEntry.PathWidth / 2 - 2 * System.Math.Abs(
                                            (closestOne.ClosestEntry.Sigma1Width - closestOne.ClosestEntry.PathWidth) / 2);
                return thisFeedFilter.LimitDistance + extraDistance > sigma2Distance;
            }
            // Three margins: with the same widths, centre 150 gives 150 - 20 - 90 = 40.
            if (thisFeedFilter.LimitType == LimitType.ThreeSigma)
            {
                reason = ExcludeReason.TooFarFromLimitByUser;
                if (position == LimitType.ShadowLine || position == 0 || position == LimitType.OneSigma) return true;
                double sigma3Distance = System.Math.Abs(closestOne.CenterDistance) - closestOne.ClosestEntry.PathWidth / 2 - 3 * System.Math.Abs(
                                            (closestOne.ClosestEntry.Sigma1Width - closestOne.ClosestEntry.PathWidth) / 2);
                return thisFeedFilter.LimitDistance + extraDistance > sigma3Distance;
            }
            // Distance beyond ten path widths from the centre. These two TenPaths branches do not
            // add extraDistance, so a satellite retry cannot change their result.
            if (thisFeedFilter.LimitType == LimitType.TenPaths)
            {
                reason = ExcludeReason.TooFarFromLimitByUser;
                if (position == LimitType.ShadowLine || position == 0 || position == LimitType.OneSigma) return true;
                return thisFeedFilter.LimitDistance > System.Math.Abs(closestOne.CenterDistance) - closestOne.ClosestEntry.PathWidth * 10;
            }
            if (thisFeedFilter.LimitType == LimitType.TenPathsSigma)
            {
                reason = ExcludeReason.TooFarFromLimitByUser;
                if (position == LimitType.ShadowLine || position == 0 || position == LimitType.OneSigma) return true;
                return thisFeedFilter.LimitDistance > System.Math.Abs(closestOne.CenterDistance) -
                    closestOne.ClosestEntry.Sigma1Width / 2 - closestOne.ClosestEntry.PathWidth * 10;
            }
            // None accepts every event that reached this point, with reason left at
            // TooFarFromLimitByUser.
            if (thisFeedFilter.LimitType == LimitType.None)
            {
                reason = ExcludeReason.TooFarFromLimitByUser;
                return true;
            }
            // Any other LimitType value is rejected as unsupported.
            reason = ExcludeReason.UnsupportedLimitZone;
            return false;
        }

        /// <summary>
        /// Decision for Occelmnts events. It chooses on-Earth or fundamental-plane distance and
        /// half-widths. For each limit type, it either marks the observer as inside the zone, or
        /// picks the nearer of that zone's left and right positions and uses its travel distance as
        /// the value to compare with LimitDistance plus extraDistance. Star altitude, position
        /// tiering, dawn and daylight rules follow. entry returns the position the decision was
        /// based on.
        /// </summary>
        private bool ShouldIncludeNewStyleEvent(PathInterpolator.NewStylePathDistances closestPositions, EventEntry eventData, OWEventsFilter thisFeedFilter,
            int extraDistance, ref LimitType position, out ExcludeReason reason, out PathInterpolator.PathEntry entry)
        {
            reason = ExcludeReason.None;
            position = LimitType.None;
            double distance = double.NaN;
            double sigma1Width = double.NaN;
            double shadowWidth = double.NaN;
            double unknown = double.NaN;
            entry = null;
            // When the closest centre point lies on Earth, its ground distance and widths are
            // used; otherwise the fundamental-plane values are used. The widths are halved here,
            // so shadowWidth and sigma1Width are half-widths for the rest of the method.
            if (closestPositions.ClosestCenterPosition.ClosestPointFromCenterLineIsOnEarth)
            {
                distance = System.Math.Abs(closestPositions.ClosestCenterPosition.OnEarthDistance);
                sigma1Width = System.Math.Abs(closestPositions.ClosestCenterPosition.Sigma1Width / 2);
                shadowWidth = System.Math.Abs(closestPositions.ClosestCenterPosition.PathWidth / 2);
            }
            else
            {
                distance = System.Math.Abs(closestPositions.ClosestCenterPosition.CentralFPDistance);
                sigma1Width = System.Math.Abs(closestPositions.ClosestCenterPosition.FPSigmaWidth/2);
                shadowWidth = System.Math.Abs(closestPositions.ClosestCenterPosition.FPPathWidth/2);
            }

            // True when the observer is inside the chosen zone. It makes the method return true
            // once the altitude, dawn and daylight rules pass, skipping the distance limit.
            bool positionSpecified = false;
            // A zero LimitType compares the centre distance itself with the limit and never sets
            // positionSpecified.
            if (thisFeedFilter.LimitType == 0)
            {
                unknown = distance;
                entry = closestPositions.ClosestCenterPosition;
            }
            else if (thisFeedFilter.LimitType == LimitType.ShadowLine)
            {
                // ShadowLine and each sigma zone follow the same pattern. Inside the zone
                // half-width, the centre position is used. Otherwise the nearer limit position
                // with a numeric TravelDistanceFromObserver is chosen, and if both sides are NaN,
                // the distance beyond the zone edge along the centre is used.
                if (distance  < shadowWidth)
                {
                    unknown = distance;
                    entry = closestPositions.ClosestCenterPosition;
                    positionSpecified = true;
                }
                else
                {
                    bool isNaNleft = double.IsNaN(closestPositions.ClosestLeftPathPosition.TravelDistanceFromObserver);
                    bool isNaNright = double.IsNaN(closestPositions.ClosestRightPathPosition.TravelDistanceFromObserver);
                    bool rightEntryIsCloser = false;
                    if (isNaNleft || isNaNright)
                    {
                        if (isNaNleft && isNaNright)
                        {
                            unknown = distance - sigma1Width;
                            entry = closestPositions.ClosestCenterPosition;
                        }
                        else
                        {
                            // With exactly one side NaN, the flag is true when the right side is
                            // NaN, which takes the left entry below, and false when the left side
                            // is NaN, which takes the right. Either way the numeric side is used.
                            rightEntryIsCloser = isNaNright;
                        }
                    }
                    else
                    {
                        // With both sides numeric, the flag is true when the left side is nearer,
                        // and the left entry is then taken, so the nearer side always wins.
                        rightEntryIsCloser = closestPositions.ClosestLeftPathPosition.TravelDistanceFromObserver <
                                             closestPositions.ClosestRightPathPosition.TravelDistanceFromObserver;
                    }
                    // Skipped only when both sides are NaN, where the centre fallback above has
                    // already set unknown and entry.
                    if (!isNaNleft || !isNaNright)
                    {
                        if (rightEntryIsCloser)
                        {
                            unknown = closestPositions.ClosestLeftPathPosition.TravelDistanceFromObserver;
                            entry = closestPositions.ClosestLeftPathPosition;
                        }
                        else
                        {
                            unknown = closestPositions.ClosestRightPathPosition.TravelDistanceFromObserver;
                            entry = closestPositions.ClosestRightPathPosition;
                        }
                    }
                }
            }
            else if (thisFeedFilter.LimitType == LimitType.OneSigma)
            {
                if (distance < sigma1Width)
                {
                    unknown = distance;
                    entry = closestPositions.ClosestCenterPosition;
                    positionSpecified = true;
                }
                else
                {
                    bool isNaNleft = double.IsNaN(closestPositions.ClosestLeftSigma1Position.TravelDistanceFromObserver);
                    bool isNaNright = double.IsNaN(closestPositions.ClosestRightSigma1Position.TravelDistanceFromObserver);
                    bool rightEntryIsCloser = false;
                    if (isNaNleft || isNaNright)
                    {
                        if (isNaNleft && isNaNright)
                        {
                            unknown = distance - sigma1Width;
                            entry = closestPositions.ClosestCenterPosition;
                        }
                        else
                        {
                            rightEntryIsCloser = isNaNright;
                        }
                    }
                    else
                    {
                        rightEntryIsCloser = closestPositions.ClosestLeftSigma1Position.TravelDistanceFromObserver <
                                             closestPositions.ClosestRightSigma1Position.TravelDistanceFromObserver;
                    }
                    if (!isNaNleft || !isNaNright)
                    {
                        if (rightEntryIsCloser)
                        {
                            unknown = closestPositions.ClosestLeftSigma1Position.TravelDistanceFromObserver;
                            entry = closestPositions.ClosestLeftSigma1Position;
                        }
                        else
                        {
                            unknown = closestPositions.ClosestRightSigma1Position.TravelDistanceFromObserver;
                            entry = closestPositions.ClosestRightSigma1Position;
                        }
                    }
                }
            }
            else if (thisFeedFilter.LimitType == LimitType.TwoSigma)
            {
                // The two-sigma half-width is 2*sigma1Width - shadowWidth, so each sigma step adds
                // the margin sigma1Width - shadowWidth. Half-widths 50 and 20 give 80 here, and
                // 3*50 - 2*20 = 110 for ThreeSigma.
                if (distance < (2*sigma1Width-1*shadowWidth))
                {
                    unknown = distance;
                    entry = closestPositions.ClosestCenterPosition;
                    positionSpecified = true;
                }
                else
                {
                    bool isNaNleft = double.IsNaN(closestPositions.ClosestLeftSigma2Position.TravelDistanceFromObserver);
                    bool isNaNright = double.IsNaN(closestPositions.ClosestRightSigma2Position.TravelDistanceFromObserver);
                    bool rightEntryIsCloser = false;
                    if (isNaNleft || isNaNright)
                    {
                        if (isNaNleft && isNaNright)
                        {
                            unknown = distance - (2 * sigma1Width - 1 * shadowWidth);
                            entry = closestPositions.ClosestCenterPosition;
                        }
                        else
                        {
                            rightEntryIsCloser = isNaNright;
                        }
                    }
                    else
                    {
                        rightEntryIsCloser = closestPositions.ClosestLeftSigma2Position.TravelDistanceFromObserver <
                                             closestPositions.ClosestRightSigma2Position.TravelDistanceFromObserver;
                    }
                    if (!isNaNleft || !isNaNright)
                    {
                        if (rightEntryIsCloser)
                        {
                            unknown = closestPositions.ClosestLeftSigma2Position.TravelDistanceFromObserver;
                            entry = closestPositions.ClosestLeftSigma2Position;
                        }
                        else
                        {
                            unknown = closestPositions.ClosestRightSigma2Position.TravelDistanceFromObserver;
                            entry = closestPositions.ClosestRightSigma2Position;
                        }
                    }
                }
            }
            else if (thisFeedFilter.LimitType == LimitType.ThreeSigma)
            {
                // Three-sigma half-width: one more margin than the TwoSigma bound.
                if (distance < (3 * sigma1Width - 2 * shadowWidth))
                {
                    unknown = distance;
                    entry = closestPositions.ClosestCenterPosition;
                    positionSpecified = true;
                }
                else
                {
                    bool isNaNleft = double.IsNaN(closestPositions.ClosestLeftSigma3Position.TravelDistanceFromObserver);
                    bool isNaNright = double.IsNaN(closestPositions.ClosestRightSigma3Position.TravelDistanceFromObserver);
                    bool rightEntryIsCloser = false;
                    if (isNaNleft || isNaNright)
                    {
                        if (isNaNleft && isNaNright)
                        {
                            unknown = distance - (3 * sigma1Width - 2 * shadowWidth);
                            entry = closestPositions.ClosestCenterPosition;
                        }
                        else
                        {
                            rightEntryIsCloser = isNaNright;
                        }
                    }
                    else
                    {
                        rightEntryIsCloser = closestPositions.ClosestLeftSigma3Position.TravelDistanceFromObserver <
                                             closestPositions.ClosestRightSigma3Position.TravelDistanceFromObserver;
                    }
                    if (!isNaNleft || !isNaNright)
                    {
                        if (rightEntryIsCloser)
                        {
                            unknown = closestPositions.ClosestLeftSigma3Position.TravelDistanceFromObserver;
                            entry = closestPositions.ClosestLeftSigma3Position;
                        }
                        else
                        {
                            unknown = closestPositions.ClosestRightSigma3Position.TravelDistanceFromObserver;
                            entry = closestPositions.ClosestRightSigma3Position;
                        }
                    }
                }
            }

            // Only the zero, ShadowLine, OneSigma, TwoSigma and ThreeSigma limit types assign
            // entry. Any other type, such as TenPaths, ends here as unsupported.
            if (entry == null)
            {
                reason = ExcludeReason.UnsupportedLimitZone;
                return false;
            }

            // An event is rejected on altitude only when the chosen position's star altitude is at
            // or below the feed limit while ObserverStarAltitude is positive.
            if (entry.StarAltitude <= thisFeedFilter.StarAltitudeLimit && entry.ObserverStarAltitude>0)
            {
                reason = ExcludeReason.StarTooLowByUser;
                return false;
            }
            else if (distance < shadowWidth)
            {
                position = LimitType.ShadowLine;
            }
            else if (distance < sigma1Width)
            {
                position = LimitType.OneSigma;
            }
            else if (distance < shadowWidth * 20)
            {
                // Position tiers use the half-widths, so shadowWidth * 20 is ten full path widths;
                // a path 40 wide gives TenPaths below 400.
                position = LimitType.TenPaths;
            }
            // Same dawn and daylight thresholds as ShouldIncludeEvent, but read from the chosen
            // entry.
            if (eventData.StarMagnitude > 4)
            {
                if (entry.SunAltitude > -1.0)
                {
                    reason = ExcludeReason.StarTooFaintForDawnEvent;
                    return false;
                }
                if (entry.SunAltitude > -9 && entry.StarAltitude < 5)
                {
                    reason = ExcludeReason.StarTooLowForDawnEvent;
                    return false;
                }
            }
            if (entry.SunAltitude > -4 && !thisFeedFilter.IncludeDaylightEvents)
            {
                reason = ExcludeReason.NoDayLightEventsByUser;
                return false;
            }
            if (positionSpecified)
                return true;
            // A NaN unknown fails this comparison, so an event without a usable distance is
            // rejected as too far. With LimitDistance 100 and unknown 120, extra 0 is rejected and
            // extra 50 passes.
            if (thisFeedFilter.LimitDistance + extraDistance > unknown)
                return true;
            reason = ExcludeReason.TooFarFromLimitByUser;
            return false;
        }

        #region Disposable

        /// <summary>
        /// Disposing removes this instance from NotificationManager. The worker loop keeps running
        /// and keeps using Instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                NotificationManager.Unsubscribe(this);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Finalization goes through the same unsubscribe path as Dispose.
        /// </summary>
        ~EventsFilter()
        {
            Dispose(true);
        }

        #endregion

        /// <summary>
        /// Snapshot of an event. It holds the fields IsDuplicateEvent compares, plus ScriptName and
        /// DataEntryId for the same-feed test and the revoke message. All fields are readonly, so a
        /// stored snapshot does not change after it is recorded.
        /// </summary>
        internal class EventInfoStruct
        {
            public readonly long AsteroidNumber;
            public readonly long ReducedStarNumber;
            public readonly string ReducedStarCataologDesignation;
            public readonly long EventDaySince2000;
            public readonly double StarRAInHours;
            public readonly double StarDEInDeg;
            public readonly string ScriptName;
            public readonly string OriginatingScriptName;
            public readonly string DataEntryId;

            public EventInfoStruct(EventEntry evt)
            {
                this.AsteroidNumber = evt.AsteroidNumber;
                this.ReducedStarNumber = evt.ReducedStarNumber;
                this.ReducedStarCataologDesignation = evt.ReducedStarCataologDesignation;
                this.EventDaySince2000 = evt.EventDaySince2000;
                this.ScriptName = evt.ScriptName;
                this.OriginatingScriptName = evt.OriginatingScriptName;
                this.StarRAInHours = evt.StarRAInHours;
                this.StarDEInDeg = evt.StarDEInDeg;
                this.DataEntryId = evt.DataEntryId;
            }

            /// <summary>
            /// Copy constructor, used when a revoked snapshot moves from the included list to the
            /// excluded one.
            /// </summary>
            public EventInfoStruct(EventInfoStruct clone)
            {
                this.AsteroidNumber = clone.AsteroidNumber;
                this.ReducedStarNumber = clone.ReducedStarNumber;
                this.ReducedStarCataologDesignation = clone.ReducedStarCataologDesignation;
                this.EventDaySince2000 = clone.EventDaySince2000;
                this.ScriptName = clone.ScriptName;
                this.OriginatingScriptName = clone.OriginatingScriptName;
                this.StarRAInHours = clone.StarRAInHours;
                this.StarDEInDeg = clone.StarDEInDeg;
                this.DataEntryId = clone.DataEntryId;
            }

        }

        /// <summary>
        /// Reason recorded by the check methods and shown in the exclusion trace. None is also used
        /// for events kept because another feed included them.
        /// </summary>
        public enum ExcludeReason
        {
            None,
            StarTooFaint,
            TooCloseToSun,
            StarTooFaintForDawnEvent,
            StarTooLowForDawnEvent,
            NoDayLightEventsByUser,
            StarTooLowByUser,
            TooFarFromLimitByUser,
            UnsupportedLimitZone,
            ShadowToSmall,
            DuplicateFromTheSameFeed
        }
    }
}
