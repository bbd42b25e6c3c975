/*
 * Declares the read-only views through which the host describes an asteroid occultation event, the
 * observer's site-specific circumstances, the user's display settings and the observer's own
 * reported stations. The numbered interfaces such as IOWAsteroidEvent2 do not inherit from
 * IOWAsteroidEvent, so an add-in tests the same object for them with an as-cast and falls back to
 * the base members when the cast gives null, as ReportingAddin.GetEventId does. IOccelmntData is
 * exposed through IOWAsteroidEvent2.Occelmnt.
 */
using System;

namespace OccultWatcher.SDK
{
    public interface IOWAsteroidEvent
    {
        string DetailsUrl { get; }
        string AsteroidName { get; }
        /// <summary>
        /// A long here, while IOccelmntData.AsteroidNumber is an int, so putting this value into
        /// that type needs an explicit cast.
        /// </summary>
        long AsteroidNumber { get; }
        string Constellation { get; }
        string StarName { get; }
        double StarMagnitude { get; }
        /// <summary>
        /// Right ascension in hours, unlike MoonRADeg in IOccelmntData, which is in degrees;
        /// multiply by 15 to compare, so 6 h is 90°.
        /// </summary>
        double StarRAInHours { get; }
        double StarDEInDeg { get; }
        double MaxDuration { get; }
        double MagnitudeDrop { get; }
        int EventRank { get; }
        /// <summary>
        /// Without an Occelmnt, ReportingAddin builds its event id from AsteroidNumber and this
        /// time as yyyyMMddHHmmss, so asteroid 433 gives "433-" followed by 14 digits.
        /// </summary>
        DateTime DateTimeFrom { get; }
        DateTime DateTimeTo { get; }
        int MoonDistance { get; }
        int MoonSunLit { get; }
        int SunDistance { get; }
    }

    public interface IOWAsteroidEvent2
    {
        double ErrorInTime { get; }
        string FeedName { get; }
        /// <summary>
        /// May be null; ReportingAddin checks it before reading UniqueId.
        /// </summary>
        IOccelmntData Occelmnt { get; }
    }

    public interface IOWAsteroidEvent3
    {
        double CombinedMagnitude { get; }
    }

    public interface IOWAsteroidEvent4
    {
        string AsteroidNameOnly { get; }
    }

    public interface IOWLocalEventData
    {
        DateTime EventTime { get; }
        double CenterDistance { get; }
        double PathNDistance { get; }
        double PathSDistance { get; }
        double Sigma1NDistance { get; }
        double Sigma1SDistance { get; }
        double PathWidth { get; }
        double Sigma1Width { get; }
        double StarAltitude { get; }
        double StarAzimuth { get; }
        double SunAltitude { get; }
        double SiteLongitude { get; }
        double SiteLatitude { get; }
    }

    public interface IOWLocalEventData2
    {
        double TravelDistance { get; }
        int ChordOffset { get; }
        double MoonAltitude { get; }
        double Probability { get; }
    }

    public interface IOWUserConfig
    {
        bool TimesInUT { get; }
        bool DistancesInMeters { get; }
        bool AzimuthsInDegrees { get; }
    }

    public interface IOWAsteroidEventHelper
    {
        string ReplaceTokens(string templateString);
    }

    public interface IOWStationInfo
    {
        IOWOwnSubmittedStation[] OwnSubmittedStations { get; }
        IOWOwnSubmittedStation NewlyReportedStation { get; }
        int CurrentStation { get; }
    }

    public interface IOWOwnSubmittedStation
    {
        int StationId { get; }
        string SiteName { get; }
        float Distance { get; }
        float DistanceFP { get; }
        float Longitude { get; }
        float Latitude { get; }
        string ObservingMethod { get; }
        string TimingMethod { get; }
        /// <summary>
        /// Compare with ObserverReportedStatus.Negative and Positive or the OWStationReportedStatus
        /// values; no other value has a name in either.
        /// </summary>
        int ReportedStatus { get; }
        float ReportedDuration { get; }
        string ReportedComment { get; }
    }

    /// <summary>
    /// The host's report status codes (frmReportObservation): 1 a miss, 4 an occultation.
    /// </summary>
    public enum OWStationReportedStatus
    {
        owsrsReportedMiss = 1,
        owsrsReportedPositiveEvent = 4
    }

    public interface IOccelmntData
    {
        double AsteroidDiameter { get; }
        string AsteroidName { get; }
        int AsteroidNumber { get; }
        double BessX { get; }
        double BessXPrim { get; }
        double BessXSec { get; }
        double BessY { get; }
        double BessYPrim { get; }
        double BessYSec { get; }
        double CombinedMagnitude { get; }
        double EarthSemiDuration { get; }
        double ErrorInTimeInSec { get; }
        DateTime EventDateTime { get; }
        DateTime EventDateTimeFrom { get; }
        DateTime EventDateTimeTo { get; }
        double FPlaneDec { get; }
        double FPlaneRA { get; }
        double HalfWidthAugmentation { get; }
        double MagnitudeDrop { get; }
        double MagnitudeDropR { get; }
        double MaxDuration { get; }
        double MidTimeUT { get; }
        double MoonDE { get; }
        double MoonDistance { get; }
        double MoonElongation { get; }
        double MoonPhase { get; }
        double MoonRADeg { get; }
        string RawLines { get; }
        double StarDEDeg { get; }
        double StarMr { get; }
        double StarMv { get; }
        string StarName { get; }
        double StarRAHours { get; }
        double SubSolarLat { get; }
        double SubSolarLong { get; }
        double SubStellarLat { get; }
        double SubStellarLong { get; }
        double SunDistance { get; }
        /// <summary>
        /// ReportingAddin passes this to TangraReportsHelper.MarkReportUsed as the key of the event
        /// a Tangra report was used for, in preference to the asteroid-and-time id.
        /// </summary>
        string UniqueId { get; }
        double VerticalScaleFactor { get; }
    }
}
