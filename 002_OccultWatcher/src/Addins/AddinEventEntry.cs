/*
 * Copies one EventEntry into a fixed snapshot that add-ins read through explicit interface
 * members. The constructor also derives travel distance, chord offset, probability and, when
 * configured, instrumental magnitudes, so none of these are recomputed later. After construction,
 * SetCurrentStationInfo rebuilds the list of the user's own submitted stations, and
 * SetReportedObservationInfo can then lay report data over one of them; it only finds stations
 * loaded by an earlier SetCurrentStationInfo call. IOccelmntDataImpl forwards each property to the
 * wrapped Occelmnt, while IOWOwnSubmittedStationImpl forwards station data but lets report values
 * set later take precedence, and uses the event's element data to scale its distance. Site
 * coordinates, unit choices and resource strings are not part of the snapshot; they are read from
 * configuration or the language manager on each call.
 */
using System;
using System.Collections.Generic;
using System.Text;

using AlriLin.Core.Events;
using OccultWatcher.Core;
using OccultWatcher.Planning;
using OccultWatcher.SDK;
using OccultWatcher.Config;
using OccultWatcher.Addins.EventInfoTokens;
using static OccultWatcher.Math.PathInterpolator;
using OccultWatcher.WebQueries;
using OccultWatcher.Math;
using OccultWatcher.Feeds;
using OccultWatcher.WI_Alert.Core.Events;

namespace OccultWatcher.Addins
{
    /// <summary>
    /// Wraps EventEntry implementation for Add-ins
    /// </summary>
    internal class AddinEventEntry : IOWAsteroidEvent, IOWLocalEventData, IOWLocalEventData2, IOWUserConfig, IOWAsteroidEvent2, IOWAsteroidEvent3, IOWAsteroidEvent4,
        IOWStationInfo, IOWAsteroidEventHelper, IOWResourceProvider
    {
        /// <summary>
        /// Stays null when the source event has no Occelmnts; the same instance is handed to every
        /// station wrapper built in SetCurrentStationInfo, so their Distance falls back to the raw
        /// offset in that case.
        /// </summary>
        private IOccelmntData m_OccelmntData;
        private string m_DetailsUrl;
        private string m_AsteroidName;
        private string m_AsteroidNameOnly;
        private long m_AsteroidNumber;
        private string m_Constellation;
        private string m_StarName;
        private double m_StarMagnitude;
        private double m_StarRAInHours;
        private double m_StarDEInDeg;
        private double m_MaxDuration;
        private double m_MagnitudeDrop;
        private int m_EventRank;
        private DateTime m_DateTimeFrom;
        private DateTime m_DateTimeTo;
        private int m_MoonDistance;
        private int m_MoonSunLit;
        private int m_SunDistance;
        private DateTime m_EventTime;
        private double m_CenterDistance;
        private double m_PathNDistance;
        private double m_PathSDistance;
        private double m_Sigma1NDistance;
        private double m_Sigma1SDistance;
        private double m_PathWidth;
        private double m_Sigma1Width;
        private double m_StarAltitude;
        private double m_StarAzimuth;
        private double m_SunAltitude;
        private double m_ErrorInTime;
        private string m_FeedName;
        private double m_TravelDistance;
        private int m_ChordOffset;
        private double m_MoonAltitude;
        private double m_Probability;
        /// <summary>
        /// -1 means no station has had report data set; SetReportedObservationInfo stores a list
        /// index here and NewlyReportedStation range-checks it before use.
        /// </summary>
        private int m_NewlySubmittedStationIndex = -1;
        private double m_CombinedMagnitude;
        /// <summary>
        /// Holds the site id of the last station matched by SetReportedObservationInfo, or -1 if
        /// none has matched yet.
        /// </summary>
        private int m_CurrentStationId=-1;


        /// <summary>
        /// Holds only wrappers for positions flagged as the user's own; it is cleared and refilled
        /// on each SetCurrentStationInfo call.
        /// </summary>
        private List<IOWOwnSubmittedStationImpl> m_OwnStations= new List<IOWOwnSubmittedStationImpl>();

        /// <summary>
        /// Leaves every field at its default: null strings and element data, zero numbers, default
        /// dates, -1 indices and an empty station list.
        /// </summary>
        internal AddinEventEntry() { }

        internal AddinEventEntry(EventEntry evtData)
        {
            var evt=evtData;
            // A direct cast, so a PathDistances value of any other runtime type throws
            // InvalidCastException before any field is set.
            var distances = (PathDistances)evtData.PathDistances;

            m_DetailsUrl = evt.DetailsUrl;
            m_AsteroidName = evt.AsteroidName;
            m_AsteroidNameOnly = evt.AsteroidNameOnly;
            m_AsteroidNumber = evt.AsteroidNumber;
            m_Constellation = evt.Constellation;
            m_StarName = evt.StarName;
            m_StarMagnitude = evt.StarMagnitude;
            m_StarRAInHours = evt.StarRAInHours;
            m_StarDEInDeg = evt.StarDEInDeg;
            m_MaxDuration = evt.MaxDuration;
            m_MagnitudeDrop = evt.MagnitudeDrop;
            m_EventRank = evt.EventRank;
            m_DateTimeFrom = evt.DateTimeFrom;
            m_DateTimeTo = evt.DateTimeTo;
            m_MoonDistance = evt.MoonDistance;
            m_MoonSunLit = evt.MoonSunLit;
            m_SunDistance = evt.SunDistance;

            // The local circumstances below come from the entry closest by time, while travel
            // distance, chord offset, Moon altitude and probability further down use ClosestEntry
            // instead.
            m_EventTime = distances.ClosestEntryByTime.UT;
            m_CenterDistance = distances.CenterDistance;
            m_PathNDistance = distances.Path1Distance;
            m_PathSDistance = distances.Path2Distance;
            m_Sigma1NDistance = distances.Sigma1Distance;
            m_Sigma1SDistance = distances.Sigma2Distance;
            m_PathWidth = distances.ClosestEntryByTime.PathWidth;
            m_Sigma1Width = distances.ClosestEntryByTime.Sigma1Width;
            m_StarAltitude = distances.ClosestEntryByTime.StarAltitudeDisplay;
            m_StarAzimuth = distances.ClosestEntryByTime.StarAzimuthDisplay;
            m_SunAltitude = distances.ClosestEntryByTime.SunAltitude;
            m_ErrorInTime = evtData.ErrorInTime;
            // The feed's display title is looked up from the event's script name once, here.
            m_FeedName = FeedManager.Instance.GetFeedTitleByScriptName(evtData.ScriptName);
            if (evtData.Occelmnts != null)
            {
                m_OccelmntData = new IOccelmntDataImpl(evtData.Occelmnts);
            }
            m_CombinedMagnitude = evtData.CombinedMagnitude;

            // Travel distance has three cases: with elements and a positive EarthSemiDuration it
            // comes from GetTravelDistance (the bearing is discarded); if that gives NaN while the
            // star is above the horizon, the absolute fundamental-plane distance is used instead,
            // otherwise NaN is kept; with elements but no positive semi-duration it is the
            // absolute fundamental-plane distance; without elements it is the absolute on-Earth
            // distance.
            if (evtData.Occelmnts != null)
            {
                m_TravelDistance = (int)System.Math.Abs(distances.CenterDistance);
                if (evtData.Occelmnts.EarthSemiDuration > 0)
                {
                    double bearing;
                    m_TravelDistance = distances.ClosestEntry.GetTravelDistance(out bearing);
                    if (Double.IsNaN(m_TravelDistance) && distances.ClosestEntry.StarAltitude > 0)
                    {
                        m_TravelDistance = System.Math.Abs(distances.ClosestEntry.CentralFPDistance);
                    }
                }
                else
                {
                    m_TravelDistance = System.Math.Abs(distances.ClosestEntry.CentralFPDistance);
                }
            }
            else
            {
                m_TravelDistance = System.Math.Abs(distances.ClosestEntry.OnEarthDistance);
            }

            // int.MinValue marks that no chord offset exists, either because there are no elements
            // or because the star is at or below the horizon; otherwise the signed
            // fundamental-plane distance is rounded, e.g. -12.6 gives -13.
            if (evtData.Occelmnts != null && distances.ClosestEntry.StarAltitude > 0)
            {
                m_ChordOffset = (int)System.Math.Round(distances.ClosestEntry.CentralFPDistance);
            }
            else
            {
                m_ChordOffset = int.MinValue;
            }

            m_MoonAltitude = distances.ClosestEntry.MoonAltitude;

            // Both branches pass the absolute distance, the path width and a sigma taken as half
            // the gap between the sigma width and the path width, then scale by 100; e.g. path
            // width 40 and sigma width 60 give a sigma of (60 - 40) / 2 = 10. New-style events use
            // fundamental-plane values, older ones the on-Earth or mixed values.
            if (distances.ClosestEntry.IsNewStyleEvent)
            {
                m_Probability = 100 * NormalPDF.SingleObserverProbability(System.Math.Abs(distances.ClosestEntry.CentralFPDistance),
                    distances.ClosestEntry.FPPathWidth, (distances.ClosestEntry.FPSigmaWidth - distances.ClosestEntry.FPPathWidth)/2);

            }
            else
            {
                m_Probability = 100 * NormalPDF.SingleObserverProbability(System.Math.Abs(distances.ClosestEntry.OnEarthDistance),
                    distances.ClosestEntry.PathWidthOldOrFP, (distances.ClosestEntry.Sigma1WidthOldOrFP - distances.ClosestEntry.PathWidthOldOrFP)/2);
            }

            // Both config checks must pass; the call then overwrites the star magnitude, combined
            // magnitude and magnitude drop fields through ref, while the asteroid magnitude copy
            // and the three has-magnitude flags are discarded.
            if (OWConfig.Instance.InstumentalMagsGivenToAddins && OWConfig.Instance.InstumentalMagsHasSelectedCamera())
            {
                // The long asteroid number is cast to int for the light-curve database lookup.
                var lcdbEntry = LCDBDataManager.Database.GetByNumber((int)evt.AsteroidNumber);

                bool hasVMag = false;
                bool hasRMag = false;
                bool hasIMag = false;
                var astMag = evt.AsteroidMagnitude;
                VideoCameraDataManager.CalculateInstrumentalMagnitudes(evt, lcdbEntry, false,
                    ref m_StarMagnitude, ref astMag, ref m_CombinedMagnitude, ref m_MagnitudeDrop,
                    ref hasVMag, ref hasRMag, ref hasIMag);
            }
        }

        /// <summary>
        /// Rebuilds the own-station list from scratch, keeping only positions with IsOwnPosition
        /// set; each wrapper gets the element data captured in the constructor.
        /// </summary>
        internal void SetCurrentStationInfo(SubmittedPossion[] allStations)
        {
            m_OwnStations.Clear();

            foreach(var sp in allStations)
            {
                if(sp.IsOwnPosition)
                {
                    m_OwnStations.Add(new IOWOwnSubmittedStationImpl(sp, m_OccelmntData));
                }
            }
        }

        /// <summary>
        /// Finds the first own station whose StationId equals siteId, attaches the report values to
        /// it and records its id and list index; if none matches, nothing changes, including the
        /// previously recorded index.
        /// </summary>
        internal void SetReportedObservationInfo(int siteId, int status, double duration, string comment)
        {
            foreach(var il in m_OwnStations)
            {
                if(il.StationId==siteId)
                {
                    m_CurrentStationId = siteId;
                    il.SetCustomReportData(status, duration, comment);
                    m_NewlySubmittedStationIndex = m_OwnStations.IndexOf(il);
                    break;
                }
            }
        }

        #region IOWLocalEventData Members

        DateTime IOWLocalEventData.EventTime
        {
            get { return m_EventTime; }
        }

        double IOWLocalEventData.CenterDistance
        {
            get { return m_CenterDistance; }
        }

        double IOWLocalEventData.PathNDistance
        {
            get { return m_PathNDistance; }
        }

        double IOWLocalEventData.PathSDistance
        {
            get { return m_PathSDistance; }
        }

        double IOWLocalEventData.Sigma1NDistance
        {
            get { return m_Sigma1NDistance; }
        }

        double IOWLocalEventData.Sigma1SDistance
        {
            get { return m_Sigma1SDistance; }
        }

        double IOWLocalEventData.PathWidth
        {
            get { return m_PathWidth; }
        }

        double IOWLocalEventData.Sigma1Width
        {
            get { return m_Sigma1Width; }
        }

        double IOWLocalEventData.StarAltitude
        {
            get { return m_StarAltitude; }
        }

        double IOWLocalEventData.StarAzimuth
        {
            get { return m_StarAzimuth; }
        }

        double IOWLocalEventData.SunAltitude
        {
            get { return m_SunAltitude; }
        }

        /// <summary>
        /// Unlike the other local values, the site coordinates are read from configuration on each
        /// access, so they reflect the current settings rather than those at construction.
        /// </summary>
        double IOWLocalEventData.SiteLongitude
        {
            get { return OWConfig.Instance.ObserverSiteLongitude; }
        }

        double IOWLocalEventData.SiteLatitude
        {
            get { return OWConfig.Instance.ObserverSiteLatitude; }
        }
        #endregion

        #region IOWAsteroidEvent Members

        string IOWAsteroidEvent.DetailsUrl
        {
            get { return m_DetailsUrl; }
        }

        string IOWAsteroidEvent.AsteroidName
        {
            get { return m_AsteroidName; }
        }

        long IOWAsteroidEvent.AsteroidNumber
        {
            get { return m_AsteroidNumber; }
        }

        string IOWAsteroidEvent.Constellation
        {
            get { return m_Constellation; }
        }

        string IOWAsteroidEvent.StarName
        {
            get { return m_StarName; }
        }

        double IOWAsteroidEvent.StarMagnitude
        {
            get { return m_StarMagnitude; }
        }

        double IOWAsteroidEvent.StarRAInHours
        {
            get { return m_StarRAInHours; }
        }

        double IOWAsteroidEvent.StarDEInDeg
        {
            get { return m_StarDEInDeg; }
        }

        double IOWAsteroidEvent.MaxDuration
        {
            get { return m_MaxDuration; }
        }

        double IOWAsteroidEvent.MagnitudeDrop
        {
            get { return m_MagnitudeDrop; }
        }

        int IOWAsteroidEvent.EventRank
        {
            get { return m_EventRank; }
        }

        DateTime IOWAsteroidEvent.DateTimeFrom
        {
            get { return m_DateTimeFrom; }
        }

        DateTime IOWAsteroidEvent.DateTimeTo
        {
            get { return m_DateTimeTo; }
        }

        int IOWAsteroidEvent.MoonDistance
        {
            get { return m_MoonDistance; }
        }

        int IOWAsteroidEvent.MoonSunLit
        {
            get { return m_MoonSunLit; }
        }

        int IOWAsteroidEvent.SunDistance
        {
            get { return m_SunDistance; }
        }
        #endregion

        #region IOWAsteroidEvent2 Members

        double IOWAsteroidEvent2.ErrorInTime
        {
            get { return m_ErrorInTime; }
        }

        string IOWAsteroidEvent2.FeedName
        {
            get { return m_FeedName; }
        }

        IOccelmntData IOWAsteroidEvent2.Occelmnt
        {
            get { return m_OccelmntData; }
        }
        #endregion

        #region IOWAsteroidEvent3 Members

        double IOWAsteroidEvent3.CombinedMagnitude
        {
            get { return m_CombinedMagnitude; }
        }
        #endregion


        #region IOWAsteroidEvent4 Members

        string IOWAsteroidEvent4.AsteroidNameOnly
        {
            get { return m_AsteroidNameOnly; }
        }
        #endregion

        #region IOWUserConfig Members

        /// <summary>
        /// Read live from configuration; the meter and degree flags are the negation of the
        /// imperial-units and world-direction settings.
        /// </summary>
        bool IOWUserConfig.TimesInUT
        {
            get { return OWConfig.Instance.UseUniversalTime; }
        }

        bool IOWUserConfig.DistancesInMeters
        {
            get { return !OWConfig.Instance.UseImperialSystem; }
        }

        bool IOWUserConfig.AzimuthsInDegrees
        {
            get { return !OWConfig.Instance.AzimuthAsWorldDirection; }
        }
        #endregion

        #region IOWStationInfo Members

        /// <summary>
        /// ToArray returns a new array on each call, so callers cannot add to or remove from the
        /// internal list, though the station wrappers themselves are shared.
        /// </summary>
        public IOWOwnSubmittedStation[] OwnSubmittedStations
        {
            get { return m_OwnStations.ToArray(); }
        }

        /// <summary>
        /// Returns null unless SetReportedObservationInfo has matched a station and the stored
        /// index still falls inside the current list.
        /// </summary>
        public IOWOwnSubmittedStation NewlyReportedStation
        {
            get
            {
                if (m_OwnStations.Count > 0 && m_NewlySubmittedStationIndex >= 0 &&
                    m_NewlySubmittedStationIndex < m_OwnStations.Count)
                    return m_OwnStations[m_NewlySubmittedStationIndex];
                return null;
            }
        }

        public int CurrentStation
        {
            get { return m_CurrentStationId; }
        }
        #endregion

        #region IOWLocalEventData2 Members

        double IOWLocalEventData2.TravelDistance
        {
            get { return m_TravelDistance; }
        }

        int IOWLocalEventData2.ChordOffset
        {
            get { return m_ChordOffset; }
        }

        double IOWLocalEventData2.MoonAltitude
        {
            get { return m_MoonAltitude; }
        }

        double IOWLocalEventData2.Probability
        {
            get { return m_Probability; }
        }
        #endregion

        #region IOWResourceProvider Members

        /// <summary>
        /// Resource lookups go to whichever language manager the factory currently returns, with
        /// defaultValue passed through unchanged.
        /// </summary>
        string IOWResourceProvider.GetResourceString(string resourceName, string defaultValue)
        {
            return OccultWatcher.Config.Translations.LanguageManagerFactory.LanguageManager.GetString(resourceName, defaultValue);
        }
        #endregion

        #region IOWAsteroidEventHelper Members

        /// <summary>
        /// This entry is passed as both arguments, since it implements the event and the other
        /// interfaces the token manager reads from.
        /// </summary>
        string IOWAsteroidEventHelper.ReplaceTokens(string templateString)
        {
            return TokensManager.ReplaceTokens(this, this, templateString);
        }
        #endregion
    }

    /// <summary>
    /// Wraps Occelmnt for addins
    /// </summary>
    class IOccelmntDataImpl : IOccelmntData
    {
        /// <summary>
        /// Each property reads the wrapped Occelmnt at call time rather than copying it; the
        /// constructor is only reached with a non-null value in AddinEventEntry.
        /// </summary>
        private Occelmnt m_Occelmnts;

        internal IOccelmntDataImpl(Occelmnt occelmnts)
        {
            m_Occelmnts = occelmnts;
        }

        #region IOccelmntData Members

        public double AsteroidDiameter
        {
            get { return m_Occelmnts.AsteroidDiameter; }
        }

        public string AsteroidName
        {
            get { return m_Occelmnts.AsteroidName; }
        }

        public int AsteroidNumber
        {
            get { return m_Occelmnts.AsteroidNumber; }
        }

        public double BessX
        {
            get { return m_Occelmnts.BessX; }
        }

        public double BessXPrim
        {
            get { return m_Occelmnts.BessXPrim; }
        }

        public double BessXSec
        {
            get { return m_Occelmnts.BessXSec; }
        }

        public double BessY
        {
            get { return m_Occelmnts.BessY; }
        }

        public double BessYPrim
        {
            get { return m_Occelmnts.BessYPrim; }
        }

        public double BessYSec
        {
            get { return m_Occelmnts.BessYSec; }
        }

        public double CombinedMagnitude
        {
            get { return m_Occelmnts.CombinedMagnitude; }
        }

        public double EarthSemiDuration
        {
            get { return m_Occelmnts.EarthSemiDuration; }
        }

        public double ErrorInTimeInSec
        {
            get { return m_Occelmnts.ErrorInTimeInSec; }
        }

        public DateTime EventDateTime
        {
            get { return m_Occelmnts.EventDateTime; }
        }

        public DateTime EventDateTimeFrom
        {
            get { return m_Occelmnts.EventDateTimeFrom; }
        }

        public DateTime EventDateTimeTo
        {
            get { return m_Occelmnts.EventDateTimeTo; }
        }

        public double FPlaneDec
        {
            get { return m_Occelmnts.FPlaneDec; }
        }

        public double FPlaneRA
        {
            get { return m_Occelmnts.FPlaneRA; }
        }

        public double HalfWidthAugmentation
        {
            get { return m_Occelmnts.HalfWidthAugmentation; }
        }

        public double MagnitudeDrop
        {
            get { return m_Occelmnts.MagnitudeDrop; }
        }

        public double MagnitudeDropR
        {
            get { return m_Occelmnts.MagnitudeDropR; }
        }

        public double MaxDuration
        {
            get { return m_Occelmnts.MaxDuration; }
        }

        public double MidTimeUT
        {
            get { return m_Occelmnts.MidTimeUT; }
        }

        public double MoonDE
        {
            get { return m_Occelmnts.MoonDE; }
        }

        public double MoonDistance
        {
            get { return m_Occelmnts.MoonDistance; }
        }

        public double MoonElongation
        {
            get { return m_Occelmnts.MoonElongation; }
        }

        public double MoonPhase
        {
            get { return m_Occelmnts.MoonPhase; }
        }

        public double MoonRADeg
        {
            get { return m_Occelmnts.MoonRADeg; }
        }

        public string RawLines
        {
            get { return m_Occelmnts.RawLines; }
        }

        public double StarDEDeg
        {
            get { return m_Occelmnts.StarDEDeg; }
        }

        public double StarMr
        {
            get { return m_Occelmnts.StarMr; }
        }

        public double StarMv
        {
            get { return m_Occelmnts.StarMv; }
        }

        public string StarName
        {
            get { return m_Occelmnts.StarName; }
        }

        public double StarRAHours
        {
            get { return m_Occelmnts.StarRAHours; }
        }

        public double SubSolarLat
        {
            get { return m_Occelmnts.SubSolarLat; }
        }

        public double SubSolarLong
        {
            get { return m_Occelmnts.SubSolarLong; }
        }

        public double SubStellarLat
        {
            get { return m_Occelmnts.SubStellarLat; }
        }

        public double SubStellarLong
        {
            get { return m_Occelmnts.SubStellarLong; }
        }

        public double SunDistance
        {
            get { return m_Occelmnts.SunDistance; }
        }

        public string UniqueId
        {
            get { return m_Occelmnts.UniqueId; }
        }

        public double VerticalScaleFactor
        {
            get { return m_Occelmnts.VerticalScaleFactor; }
        }
        #endregion
    }

    /// <summary>
    /// Wraps SubmittedPosition for addins
    /// </summary>
    class IOWOwnSubmittedStationImpl : IOWOwnSubmittedStation
    {
        private SubmittedPossion m_Position;
        /// <summary>
        /// May be null when the event has no element data, which changes how Distance is computed.
        /// </summary>
        private IOccelmntData m_Occelmnt;
        /// <summary>
        /// Once SetCustomReportData has run, all three Reported properties return the custom
        /// values, even a null comment, instead of those of the submitted position.
        /// </summary>
        private bool m_HasCustomData;
        private int m_CustomStatus;
        private double m_CustomDuration;
        private string m_CustomComment;

        public IOWOwnSubmittedStationImpl(SubmittedPossion position, IOccelmntData occelmnt)
        {
            m_Position = position;
            m_Occelmnt = occelmnt;
        }

        internal void SetCustomReportData(int status, double duration, string comment)
        {
            m_HasCustomData = true;
            m_CustomStatus = status;
            m_CustomDuration = duration;
            m_CustomComment = comment;
        }

        #region IOWOwnSubmittedStation Members

        public int StationId
        {
            get { return m_Position.PositionId; }

        }

        public string SiteName
        {
            get { return m_Position.SiteName; }
        }

        /// <summary>
        /// For example, a DistanceFP of 20 with a vertical scale factor of 0.8 gives 25.
        /// </summary>
        public float Distance
        {
            // The fundamental-plane offset over the vertical scale factor is the distance on Earth,
            // as the station list shows it; without element data the offset itself.
            get { return m_Occelmnt == null ? m_Position.DistanceFP : (float)(m_Position.DistanceFP / m_Occelmnt.VerticalScaleFactor); }
        }

        public float DistanceFP
        {
            get { return m_Position.DistanceFP; }
        }

        public float Longitude
        {
            get { return m_Position.Longitude; }
        }

        public float Latitude
        {
            get { return m_Position.Latitude; }
        }

        public string ObservingMethod
        {
            get { return m_Position.ObservingMethod; }
        }

        public string TimingMethod
        {
            get { return m_Position.TimingMethod; }
        }

        public int ReportedStatus
        {
            get
            {
                if (m_HasCustomData) return m_CustomStatus;
                return m_Position.ReportedStatus;
            }
        }

        public float ReportedDuration
        {
            get
            {
                // The stored double is narrowed to float to match the interface type.
                if (m_HasCustomData) return (float)m_CustomDuration;
                return m_Position.ReportedDuration;
            }
        }

        public string ReportedComment
        {
            get
            {
                if (m_HasCustomData) return m_CustomComment;
                return m_Position.ReportedComment;
            }
        }        
        #endregion
    }
}
