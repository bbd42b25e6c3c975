/*
 * Holds a read-only snapshot of an occultation event as seen from one observer location, at an
 * offset in hours from the event's reference time. Three constructors fill it in different ways.
 * The first computes the fundamental-plane distance and the star and Sun altitudes at a given
 * offset, and also records a second point, a limit id and a travel distance. The second copies
 * values already computed. The third searches for the offset of minimum distance. The two
 * computing constructors also work out the Moon's altitude at the event time, and every
 * constructor copies the observer altitudes into StarAltitude and SunAltitude.
 */
using System;

namespace OccultWatcher.WI_Alert.Core.Events {
    [Serializable]
    public class FundamentalPlanPosition {
        /// <summary>
        /// Set only by the first constructor, so it stays 0 when the object is built any other way.
        /// </summary>
        internal readonly double LongitudePoint;
        internal readonly double LatitudePoint;
        internal readonly double LongitudeObs;
        internal readonly double LatitudeObs;
        /// <summary>
        /// Offset in hours from occ.EventDateTime, so EventTimeUT is that time shifted by this
        /// amount; for example, 0.5 gives 30 minutes later.
        /// </summary>
        internal readonly double DeltaT;
        internal readonly DateTime EventTimeUT;

        internal readonly double ObserverStarAltitude;
        internal readonly double ObserverSunAltitude;
        internal readonly double StarAltitude;
        internal readonly double SunAltitude;
        /// <summary>
        /// Initializers run before each constructor body, and every constructor assigns this field,
        /// so this NaN is always replaced.
        /// </summary>
        internal readonly double MoonAltitude = double.NaN;

        internal readonly double MinDistance;
        internal readonly double H1;
        /// <summary>
        /// Only the first constructor records a distance; the other two leave it NaN.
        /// </summary>
        internal readonly double TravelDistanceToLimit = double.NaN;
        internal readonly Occelmnt Occelmnts;

        /// <summary>
        /// Left at 0 by the second and third constructors.
        /// </summary>
        internal readonly int LimitId;

        internal FundamentalPlanPosition(double longitudeObs, double latitudeObs, double longitudePoint, double latitudePoint, Occelmnt occ, double ta, int limitId, double distance) {
            this.LongitudeObs = longitudeObs;
            this.LatitudeObs = latitudeObs;
            this.LongitudePoint = longitudePoint;
            this.LatitudePoint = latitudePoint;
            this.TravelDistanceToLimit = distance;
            this.LimitId = limitId;
            this.DeltaT = ta;
            this.EventTimeUT = occ.EventDateTime.AddHours(this.DeltaT);
            this.Occelmnts = occ;

            double separation, x, y, z, zSun;
            // The call returns the distance at offset ta and writes H1 straight into the read-only
            // field through out, which is allowed inside a constructor; z and zSun feed the
            // altitudes below.
            this.MinDistance = FundPlane.GetFPDistanceForTime(occ, longitudeObs, latitudeObs, 0, ta, out separation, out this.H1, out x, out y, out z, out zSun);
            // z is used as the sine of the altitude, so asin gives radians, which are then turned
            // into degrees; for example, z = 0.5 gives π/6, which is 30°.
            this.ObserverStarAltitude = System.Math.Asin(z) * 180 / System.Math.PI;
            this.ObserverSunAltitude = System.Math.Asin(zSun) * 180 / System.Math.PI;
            this.StarAltitude = ObserverStarAltitude;
            this.SunAltitude = ObserverSunAltitude;
            

            double mra, mdecl, az;
            // The Moon's right ascension and declination at the event time become an altitude for
            // this observer, and the azimuth is thrown away; note that AltAzCoords takes latitude
            // before longitude.
            xephem.GetMoonPosition(this.EventTimeUT, out mra, out mdecl);
            xephem.AltAzCoords(mra, mdecl, latitudeObs, longitudeObs, this.EventTimeUT, out this.MoonAltitude, out az);
        }

        /// <summary>
        /// Rebuilds a position from values computed earlier, so no fundamental-plane or Moon
        /// calculation runs; the point coordinates, LimitId and TravelDistanceToLimit keep their
        /// defaults.
        /// </summary>
        internal FundamentalPlanPosition(double longitudeObs, double latitudeObs, Occelmnt occ, double ta, double h1, double minDist, double starAltitude, double sunAltitude, double moonAltitude) {
            this.LongitudeObs = longitudeObs;
            this.LatitudeObs = latitudeObs;
            this.DeltaT = ta;
            this.EventTimeUT = occ.EventDateTime.AddHours(this.DeltaT);
            this.ObserverStarAltitude = starAltitude;
            this.ObserverSunAltitude = sunAltitude;
            this.MoonAltitude = moonAltitude;
            this.H1 = h1;
            this.Occelmnts = occ;
            this.MinDistance = minDist;
            this.StarAltitude = ObserverStarAltitude;
            this.SunAltitude = ObserverSunAltitude;
        }

        /// <summary>
        /// Finds the offset of closest approach itself instead of taking it as an argument.
        /// </summary>
        internal FundamentalPlanPosition(double longitudeObs, double latitudeObs, Occelmnt occ, FundamentalPlanPositionType postType) {
            this.LongitudeObs = longitudeObs;
            this.LatitudeObs = latitudeObs;
            this.Occelmnts = occ;

            double minTaHr = 0; // this value will be obtained after the call
            double x, y, z, zSun;
            // minTaHr goes in by ref as 0; the same call also fills H1 and MinDistance.
            FundPlane.GetTforMinimumDistance(occ, longitudeObs, latitudeObs, 0, ref minTaHr, out this.H1, out this.MinDistance, out x, out y, out z, out zSun);
            // This must come after the search, because EventTimeUT and the Moon position below
            // depend on it.
            this.DeltaT = minTaHr;
            this.EventTimeUT = occ.EventDateTime.AddHours(this.DeltaT);
            this.ObserverStarAltitude = System.Math.Asin(z) * 180 / System.Math.PI;
            this.ObserverSunAltitude = System.Math.Asin(zSun) * 180 / System.Math.PI;
            this.StarAltitude = ObserverStarAltitude;
            this.SunAltitude = ObserverSunAltitude;

            double mra, mdecl, az;
            xephem.GetMoonPosition(this.EventTimeUT, out mra, out mdecl);
            xephem.AltAzCoords(mra, mdecl, latitudeObs, longitudeObs, this.EventTimeUT, out this.MoonAltitude, out az);
        }
    }
}
