/*
 * Turns a search around a sky position into one or two RA/Dec rectangles in degrees. GetZones
 * first clamps the declination band at the poles. It then widens the RA half-width by 1/cos of the
 * band edge farthest from the equator, and splits the RA range in two where it crosses 0/360.
 * SearchZone holds each rectangle and gives its RA bounds as indexes of 1.5-degree (0.1-hour)
 * strips.
 */
using System;
using System.Collections.Generic;


namespace OccultWatcher.StarCatalogues
{
    /// <summary>
    /// One RA/Dec rectangle in degrees; GetZones builds its zones so that RAFrom is not greater
    /// than RATo, because wrapping ranges are split.
    /// </summary>
    class SearchZone
    {
        internal double RAFrom;
        internal double RATo;
        internal double DEFrom;
        internal double DETo;

        public SearchZone(double raFrom, double raTo, double deFrom, double deTo)
        {
            this.RAFrom = raFrom;
            this.RATo = raTo;
            this.DEFrom = deFrom;
            this.DETo = deTo;
        }

        /// <summary>
        /// Index of the 1.5-degree strip holding RAFrom; 360 / 1.5 gives 240 strips, so RAFrom
        /// 358.9 maps to 239.
        /// </summary>
        internal int RADeciHoursFrom
        {
            get { return (int)(RAFrom / 1.5); }
        }
        internal int RADeciHoursTo
        {
            // Exclusive upper strip index, one past the strip holding RATo: RATo 3.06 gives 2 + 1
            // = 3, while RATo 360 gives 241, which is capped to 240.
            get { return System.Math.Min((int)(RATo / 1.5) + 1, 240); }
        }
    }

    static class CatalogHelper
    {
        internal static List<SearchZone> GetZones(
            double raDeg, double deDeg, double radiusDeg)
        {
            // Brings the centre RA into 0..360 so that the wrap checks below only need to test
            // raFrom < 0 and raTo > 360.
            raDeg = Range(raDeg, 360);

            List<SearchZone> zones = new List<SearchZone>();

            // radiusDeg is used as the full height of the band, with half of it on each side of
            // deDeg.
            double deFrom = deDeg - radiusDeg / 2;
            double deTo = deDeg + radiusDeg / 2;
            // [-90;-80] && (-0.5deg) -> [-89.5;-80]
            if (deFrom < -90.0)
            {
                // The band is pinned to the pole and grows upward by at least half the height:
                // deDeg -89.5 with radiusDeg 2 gives deFrom -90.5, which becomes [-90, -88.5].
                deTo = deDeg + System.Math.Max(System.Math.Abs(deFrom + 90.0), radiusDeg / 2);
                deFrom = -90.0;
            }
            // [+90;+80] && (+0.5deg) -> [+89.5;+80]
            else if (deTo > 90.0)
            {
                deFrom = 90.0 - System.Math.Max(System.Math.Abs(deTo - 90.0), radiusDeg / 2);
                deTo = 90.0;
            }

            // The RA widening uses the band edge closest to a pole; capping it at 89.5 keeps the
            // cosine above zero so the division below stays finite.
            double cyl_half_rng = System.Math.Max(System.Math.Abs(deFrom), System.Math.Abs(deTo));
            if (cyl_half_rng > 89.5) cyl_half_rng = 89.5;

                //At the south pole the cylinder converges to a single point
                //so the region is cheated slightly to include that point
                //(and a search at exactly 90 should return entire sky).
                //At the poles this program requests a search across all r.a.

            double cosCylHalf = System.Math.Cos(cyl_half_rng * System.Math.PI / 180.0);
            // Worked case: deDeg 60 and radiusDeg 2 give a band of 59..61 and cos(61°) ≈ 0.485, so
            // the RA half-width is about 2.06; with raDeg 1 this gives -1.06..3.06.
            double raFrom = raDeg - (radiusDeg / 2) / cosCylHalf;
            double raTo = raDeg + (radiusDeg / 2) / cosCylHalf;

            // A width over a full circle means every RA lies within reach, so one 0..360 zone is
            // used and neither wrap branch below is taken.
            if (raTo - raFrom > 360)
            {
                // For near-pole calculations, the calculations are "cheated"
                //  The result shall be see the entire belt 
                raFrom = 0;
                raTo = 360;
            }

            if (raFrom < 0)
            {
                // Continuing the example, -1.06 becomes 358.94, which produces the zones [358.94,
                // 360] and [0, 3.06].
                raFrom = Range(raFrom, 360);
                zones.Add(new SearchZone(raFrom, 360, deFrom, deTo));
                zones.Add(new SearchZone(0, raTo, deFrom, deTo));
            }
            else if (raTo > 360)
            {
                // The range runs past 360, so the excess wraps to the start: raTo 362 becomes 2,
                // which produces the zones [raFrom, 360] and [0, 2].
                raTo = Range(raTo, 360);
                zones.Add(new SearchZone(raFrom, 360, deFrom, deTo));
                zones.Add(new SearchZone(0, raTo, deFrom, deTo));
            }
            else
            {
                zones.Add(new SearchZone(raFrom, raTo, deFrom, deTo));
            }

            return zones;
        }

        //http://code.activestate.com/recipes/577101/
        public static double Range(double value, double maxVal)
        {
            while (value > maxVal) value -= maxVal;
            while (value < 0.0) value += maxVal;
            // The loops only add or subtract whole periods, so the result lies in [0, maxVal] and
            // maxVal itself is left as is: -5 becomes 355 and 725 becomes 5.
            return value;
        }
    }
}
