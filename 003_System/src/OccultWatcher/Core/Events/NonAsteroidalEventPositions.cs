/*
 * Plain data holder, with no behaviour, for an event's observer longitude and latitude, mid-time
 * in UT, and sun, star and moon altitudes.
 */
using System;

namespace OccultWatcher.Core.Events
{
    public class NonAsteroidalEventPositions
    {
        public double LongitudeObs;
        public double LatitudeObs;
        public System.DateTime EventMidTimeUT;
        public double SunAltitude;
        public double StarAltitude;
        public double MoonAltitude;
        public double StarAzimuth;
        public int LimitType;
        public double HighestStarAltitude;
        public double CentralFPSeparation;
    }
}
