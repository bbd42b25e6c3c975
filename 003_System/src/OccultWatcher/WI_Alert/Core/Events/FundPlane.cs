/*
 * Computes shadow path geometry from the polynomial coefficients in an Occelmnt: at a time Ta, X
 * and Y are quadratics in Ta and the hour angle H1 is linear in Ta. From these it either measures
 * an observer's signed cross-track distance from an offset line, or finds where the centre or an
 * offset line meets the Earth as latitude and longitude. CentrePathByTimeEx and
 * GetOnEarthPathLimitEx share the private Zeta helper, while the other methods inline the same
 * terms. Angles enter in degrees and are converted by dividing by RADIAN; distances are worked in
 * Earth radii and scaled to km by EARTH_RADIUS.
 */
using System;
using System.Diagnostics;
 
namespace OccultWatcher.WI_Alert.Core.Events
{
    internal class FundPlane
    {
        internal static Double EarthRadiusInKm = 6378.137;
        /// <summary>
        /// Degrees per radian: dividing degrees by it gives radians, multiplying radians by it
        /// gives degrees.
        /// </summary>
        internal static Double RADIAN = 180 / System.Math.PI;
        /// <summary>
        /// Distance outputs are multiplied by this to convert Earth-radius units to kilometres.
        /// </summary>
        internal static Double EARTH_RADIUS = 6378.137;  

        /// <summary>
        /// Refines Ta in place, starting from the caller's guess, to the time when the observer is
        /// closest to the line offset by ShadowDistance, and reports that signed distance in km
        /// together with H1, X, Y, Z and ZSun. ShadowDistance is subtracted before the km scaling,
        /// so it must be given in Earth radii.
        /// </summary>
        internal static void GetTforMinimumDistance(Occelmnt occ, Double LongObsDeg, Double LatObsDeg,
                                                      Double ShadowDistance, ref Double Ta, out Double H1,
                                                      out Double MinDistance, out Double X, out Double Y, out Double Z, out Double ZSun)
        {
            // Phi, Mag and Z1 depend only on latitude, so they are computed once outside the loop.
            Double Phi = System.Math.Atan(0.996647 * System.Math.Tan((LatObsDeg / RADIAN)));
            Double Mag = System.Math.Cos(Phi);
            Double Z1 = 0.996647 * System.Math.Sin(Phi);

            Double EPS = occ.FPlaneDec / RADIAN;

            Int32 count = 0;
            Double Beta, d1, d2, d3, d4, denom, numer, Zeta, zeta2;

            // Each pass subtracts d4 = (Zeta*d2 + Beta*d3) / (d2² + d3²) from Ta, the step that
            // would reach closest approach if the offset (Zeta, Beta) changed linearly at the rate
            // (d2, d3).
            do
            {
                H1 = -occ.SubStellarLong / RADIAN + 0.2625161 * Ta + LongObsDeg / RADIAN;

                X = occ.BessX + occ.BessXPrim * Ta + occ.BessXSec * Ta * Ta;
                Y = occ.BessY + occ.BessYPrim * Ta + occ.BessYSec * Ta * Ta;

                Zeta = X - Mag * System.Math.Sin(H1);
                Beta = Y - Z1 * System.Math.Cos(EPS) + Mag * System.Math.Cos(H1) * System.Math.Sin(EPS);

                // d2 and d3 are the Ta-derivatives of Zeta and Beta; 0.2625161 is H1's own rate,
                // carried through the chain rule.
                d2 = occ.BessXPrim + 2 * occ.BessXSec * Ta - 0.2625161 * Mag * System.Math.Cos(H1);
                d3 = occ.BessYPrim + 2 * occ.BessYSec * Ta - 0.2625161 * Mag * System.Math.Sin(H1) * System.Math.Sin(EPS);

                zeta2 = d2 * d2 + d3 * d3;
                d1 = System.Math.Sqrt(zeta2);

                // Update  H1
                denom = Zeta * d2 + Beta * d3;
                numer = zeta2;

                d4 = denom / numer;

                // Prevent getting hung, get no update
                if (System.Math.Abs(d4) > 1)
                {
                    // Clamping to ±1 keeps a poor guess or a slow rate from throwing Ta far in one
                    // pass; for example, d4 = -3.7 becomes -1.
                    d4 = System.Math.Sign(d4);
                }

                Ta = Ta - d4;
                // The loop stops at a step of 0.00001 or less, or after 30 passes. H1, X, Y, Zeta
                // and Beta keep the values from the last evaluation, which was taken before the
                // final d4 update.
                count++;

            } while ((System.Math.Abs(d4) > 0.00001) & (count < 30));

            // Minimum distance 0 = center line, positive north of line
            MinDistance = (Zeta * d3 - Beta * d2) / d1 - ShadowDistance;
            // (Zeta*d3 - Beta*d2)/d1 is the part of the offset perpendicular to the rate; after
            // ShadowDistance is subtracted its sign is flipped and the next line scales it, so
            // 0.002 becomes about -12.76 km.
            MinDistance = -MinDistance;
            MinDistance *= EARTH_RADIUS;

            // These computations are at the minimum
            Z = Z1 * System.Math.Sin(EPS) + Mag * System.Math.Cos(H1) * System.Math.Cos(EPS);
            // ZSun mirrors Z, using the sub-solar latitude and H1 shifted by the sub-stellar minus
            // the sub-solar longitude.
            ZSun = Z1 * System.Math.Sin(occ.SubSolarLat / RADIAN) + Mag * System.Math.Cos(H1 + (occ.SubStellarLong - occ.SubSolarLong) / RADIAN) * System.Math.Cos(occ.SubSolarLat / RADIAN);
        }
 
        #region FP Distance stuff

        internal static Double GetFPDistanceForTime(Occelmnt occ, Double LongObsDeg, Double LatObsDeg, Double centralDistanceInShadowRadii, Double ta)
        {
            Double dummy;
            return GetFPDistanceForTime(occ, LongObsDeg, LatObsDeg, centralDistanceInShadowRadii, ta, out dummy);
        }

        /// <summary>
        /// Evaluates at the fixed time ta, with no search, the observer's signed distance in km
        /// from a line offset by centralDistanceInShadowRadii shadow radii, converted with
        /// AsteroidDiameterAugmented / 2 / EARTH_RADIUS; a diameter of 100 and an offset of 1
        /// subtract about 0.00784 Earth radii.
        /// </summary>
        internal static Double GetFPDistanceForTime(Occelmnt occ, Double LongObsDeg, Double LatObsDeg, Double centralDistanceInShadowRadii, Double ta, out Double separation)
        {
            Double Phi = System.Math.Atan(0.996647 * System.Math.Tan((LatObsDeg / RADIAN)));
            Double Mag = System.Math.Cos(Phi);
            Double Z1 = 0.996647 * System.Math.Sin(Phi);

            Double EPS = occ.FPlaneDec / RADIAN;

            Double H1 = -occ.SubStellarLong / RADIAN + 0.2625161 * ta + LongObsDeg / RADIAN;

            Double X = occ.BessX + occ.BessXPrim * ta + occ.BessXSec * ta * ta;
            Double Y = occ.BessY + occ.BessYPrim * ta + occ.BessYSec * ta * ta;

            Double Zeta = X - Mag * System.Math.Sin(H1);
            Double Beta = Y - Z1 * System.Math.Cos(EPS) + Mag * System.Math.Cos(H1) * System.Math.Sin(EPS);

            Double d2 = occ.BessXPrim + 2 * occ.BessXSec * ta - 0.2625161 * Mag * System.Math.Cos(H1);
            Double d3 = occ.BessYPrim + 2 * occ.BessYSec * ta - 0.2625161 * Mag * System.Math.Sin(H1) * System.Math.Sin(EPS);

            Double d1 = System.Math.Sqrt(d2 * d2 + d3 * d3);

            // Minimum distance 0 = center line, positive north of line
            Double MinDistance = (Zeta * d3 - Beta * d2) / d1 - centralDistanceInShadowRadii * occ.AsteroidDiameterAugmented / 2.0 / EARTH_RADIUS;
            MinDistance = -MinDistance;
            
            // update index
            separation = System.Math.Abs(MinDistance * 8.79414 / occ.GeocentDist);
                
            // Must follow the separation line, which uses the Earth-radius value.
            MinDistance *= EARTH_RADIUS;
 
            return MinDistance;
        }

        /// <summary>
        /// Same evaluation as above, also returning H1, X, Y, Z and ZSun at ta.
        /// </summary>
        internal static Double GetFPDistanceForTime(Occelmnt occ, Double LongObsDeg, Double LatObsDeg, Double centralDistanceInShadowRadii, Double ta, out Double separation, out Double H1, out Double X, out Double Y, out Double Z, out Double ZSun)
        {
            Double Phi = System.Math.Atan(0.996647 * System.Math.Tan((LatObsDeg / RADIAN)));
            Double Mag = System.Math.Cos(Phi);
            Double Z1 = 0.996647 * System.Math.Sin(Phi);

            Double EPS = occ.FPlaneDec / RADIAN;

            H1 = -occ.SubStellarLong / RADIAN + 0.2625161 * ta + LongObsDeg / RADIAN;
            X = occ.BessX + occ.BessXPrim * ta + occ.BessXSec * ta * ta;
            Y = occ.BessY + occ.BessYPrim * ta + occ.BessYSec * ta * ta;

            Double Zeta = X - Mag * System.Math.Sin(H1);
            Double Beta = Y - Z1 * System.Math.Cos(EPS) + Mag * System.Math.Cos(H1) * System.Math.Sin(EPS);

            Double d2 = occ.BessXPrim + 2 * occ.BessXSec * ta - 0.2625161 * Mag * System.Math.Cos(H1);
            Double d3 = occ.BessYPrim + 2 * occ.BessYSec * ta - 0.2625161 * Mag * System.Math.Sin(H1) * System.Math.Sin(EPS);

            Double d1 = System.Math.Sqrt(d2 * d2 + d3 * d3);

            // Minimum distance 0 = center line, positive north of line
            Double MinDistance = (Zeta * d3 - Beta * d2) / d1 - centralDistanceInShadowRadii * occ.AsteroidDiameterAugmented / 2.0 / EARTH_RADIUS;
            MinDistance = -MinDistance;

            // update index
            separation = System.Math.Abs(MinDistance * 8.79414 / occ.GeocentDist);

            MinDistance *= EARTH_RADIUS;

            // These computations are at the minimum
            Z = Z1 * System.Math.Sin(EPS) + Mag * System.Math.Cos(H1) * System.Math.Cos(EPS);
            ZSun = Z1 * System.Math.Sin(occ.SubSolarLat / RADIAN) + Mag * System.Math.Cos(H1 + (occ.SubStellarLong - occ.SubSolarLong) / RADIAN) * System.Math.Cos(occ.SubSolarLat / RADIAN);

            return MinDistance;
        }
 
        #endregion

        #region Centre Path
       
        /// <summary>
        /// Gives the latitude and longitude in degrees where the centre line, or a line offset
        /// according to LimitID, meets the Earth at Ta; otherwise Valid is false and both are NaN.
        /// LimitID 0 means no offset and its sign picks the side. Magnitudes 2, 3 and 4 give
        /// HalfWidthAugmentation, 3*HalfWidthAugmentation-2 and 2*HalfWidthAugmentation-1 shadow
        /// radii, as in GetOnEarthPathLimit, while magnitude 1 or above 5 gives one radius.
        /// </summary>
        internal static void CentrePathByTime(Occelmnt occ, Double Ta, Int32 LimitID, out Boolean Valid, out Double LatitudeDeg, out Double LongitudeDeg)
        {
            Double X_Shift = 0.0, Y_Shift = 0.0;
            Double CosD2, b, c, d, F4, F6, DishX, DishY, Zeta2;
            Double OccStardDE, CosD1, H1;
            Double OccStarAlpha;
            Double ShadowRadiusInEarthRadii;

            LongitudeDeg = 0.0;
            LatitudeDeg = 0.0;

            if (LimitID != 0)
            {
                #region Compute Offsets

                //  Calculate cross track corrections
                ShadowRadiusInEarthRadii = occ.AsteroidDiameterAugmented / 2 / EARTH_RADIUS;

                c = occ.BessXPrim + 2 * occ.BessXSec * Ta;
                d = occ.BessYPrim + 2 * occ.BessYSec * Ta;
                // Subtracting pi/2 from the rate direction makes the shift perpendicular to the
                // path; with the rate along +X and LimitID 1, the shift is one radius toward -Y.
                OccStarAlpha = System.Math.Atan2(d, c);
                Y_Shift = ShadowRadiusInEarthRadii * System.Math.Sin(OccStarAlpha - System.Math.PI / 2) * System.Math.Sign(LimitID);
                X_Shift = ShadowRadiusInEarthRadii * System.Math.Cos(OccStarAlpha - System.Math.PI / 2) * System.Math.Sign(LimitID);

                // Path +/- number of adjacent 
                if (System.Math.Abs(LimitID) == 2)
                {
                    // better so that affect is same in total diameter not on just center path
                    Y_Shift = occ.HalfWidthAugmentation * Y_Shift;
                    X_Shift = occ.HalfWidthAugmentation * X_Shift;
                }
                else if (System.Math.Abs(LimitID) == 3)
                {
                    // For example, HalfWidthAugmentation 1.2 gives 3*1.2 - 2 = 1.6 radii.
                    Y_Shift = (3 * occ.HalfWidthAugmentation * ShadowRadiusInEarthRadii - 2 * ShadowRadiusInEarthRadii) * System.Math.Sin(OccStarAlpha - System.Math.PI / 2) * System.Math.Sign(LimitID);
                    X_Shift = (3 * occ.HalfWidthAugmentation * ShadowRadiusInEarthRadii - 2 * ShadowRadiusInEarthRadii) * System.Math.Cos(OccStarAlpha - System.Math.PI / 2) * System.Math.Sign(LimitID);
                }
                else if (System.Math.Abs(LimitID) == 4)
                {
                    Y_Shift = (2 * occ.HalfWidthAugmentation * ShadowRadiusInEarthRadii - ShadowRadiusInEarthRadii) * System.Math.Sin(OccStarAlpha - System.Math.PI / 2) * System.Math.Sign(LimitID);
                    X_Shift = (2 * occ.HalfWidthAugmentation * ShadowRadiusInEarthRadii - ShadowRadiusInEarthRadii) * System.Math.Cos(OccStarAlpha - System.Math.PI / 2) * System.Math.Sign(LimitID);
                }
                else if (System.Math.Abs(LimitID) == 5)
                {
                    Trace.Assert(false);
                    Y_Shift = 21 * Y_Shift;
                    X_Shift = 21 * X_Shift;
                }

                #endregion
            }

            OccStardDE = occ.FPlaneDec / RADIAN;
            b = System.Math.Sin(OccStardDE);
            // Dividing b and F6 by F4 gives the unit pair CosD2, CosD1; F4 also rescales the Y
            // term.
            F6 = 0.996647 * System.Math.Cos(OccStardDE);
            F4 = System.Math.Sqrt(b * b + F6 * F6);
            CosD2 = b / F4;
            CosD1 = F6 / F4;
            H1 = -occ.SubStellarLong / RADIAN + 0.2625161 * Ta; // Hour Angle

            DishX = occ.BessX + occ.BessXPrim * Ta + occ.BessXSec * Ta * Ta + X_Shift;
            DishY = (occ.BessY + occ.BessYPrim * Ta + occ.BessYSec * Ta * Ta + Y_Shift) / F4;

            // A positive value means the shifted point lies inside the unit disk and so reaches
            // the surface; DishX 0.6 and DishY 0.8 give exactly 0, which counts as a miss.
            Zeta2 = 1 - DishX * DishX - DishY * DishY;

            if (Zeta2 > 0)
            {
                Valid = true;

                F6 = System.Math.Sqrt(Zeta2);
                c = DishX;
                d = -DishY * CosD2 + F6 * CosD1;
                b = DishY * CosD1 + F6 * CosD2;

                LatitudeDeg = RADIAN * System.Math.Atan(b / System.Math.Sqrt(c * c + d * d) / 0.996647);
                // Atan2 minus H1 can fall outside ±180, so the loops wrap it: 200 becomes -160.
                LongitudeDeg = RADIAN * (System.Math.Atan2(c, d) - H1);

                while (LongitudeDeg < -180) LongitudeDeg += 360;
                while (LongitudeDeg > 180) LongitudeDeg -= 360;
            }
            else
            {
                Valid = false;
                LatitudeDeg = Double.NaN;
                LongitudeDeg = Double.NaN;
            }
        }

        /// <summary>
        /// Like CentrePathByTime, but takes any signed offset in shadow radii instead of a LimitID
        /// code and uses Zeta for the shift. Zeta's cosD1 lands in CosD2 and its sinD1 in CosD1, so
        /// the d and b formulas give the same terms as in CentrePathByTime.
        /// </summary>
        internal static void CentrePathByTimeEx(Occelmnt occ, Double Ta, Double centralDistanceInShadowRadii, out Boolean Valid, out Double LatitudeDeg, out Double LongitudeDeg)
        {
            Double occStardDE = occ.FPlaneDec / RADIAN;

            Double shadowRadiusInEarthRadii = occ.AsteroidDiameterAugmented / 2 / EARTH_RADIUS;

            // The offset converted to Earth radii; 1.5 radii with AsteroidDiameterAugmented 200
            // gives about 0.0235.
            Double X_Shift = centralDistanceInShadowRadii * shadowRadiusInEarthRadii;
            Double h1, c2, d2, CosD1, CosD2;
            
            
            Double Zeta2 = Zeta(occ, occStardDE, Ta, X_Shift, out c2, out d2, out CosD2, out CosD1, out h1);

            if (Zeta2 > 0)
            {
                Valid = true;
                Double F6 = System.Math.Sqrt(Zeta2);
                Double c = c2;
                Double d = -d2 * CosD1 + F6 * CosD2;
                Double b = d2 * CosD2 + F6 * CosD1;

                LatitudeDeg = RADIAN * System.Math.Atan(b / System.Math.Sqrt(c * c + d * d) / 0.996647);
                LongitudeDeg = RADIAN * (System.Math.Atan2(c, d) - h1);

                while (LongitudeDeg < -180) LongitudeDeg += 360;
                while (LongitudeDeg > 180) LongitudeDeg -= 360;
            }
            else
            {
                Valid = false;
                LatitudeDeg = Double.NaN;
                LongitudeDeg = Double.NaN;
            }
        }
      
        #endregion

        #region Limits
        /// <summary>
        /// Turns LimitID into a signed shadow-radius factor for GetOnEarthPathLimitEx. 0 stays 0,
        /// magnitudes 2, 3 and 4 use the HalfWidthAugmentation formulas, and any other nonzero code
        /// gives 1; LimitID -4 with HalfWidthAugmentation 1.5 gives -(3 - 1) = -2.
        /// </summary>
        internal static void GetOnEarthPathLimit(Occelmnt occ, int LimitID, int directionSign,
                                             out Double TaLimit, out Double LatitudeLimitDeg, out Double LongitudeLimitDeg, Double minAltitude)
        {
            // Observation limits.  The limit call be defined either as a shift from the
            // centre of the shadow (1,2) or with respect to the track width (11,12 represent the top/bottom of the track
            // 13, and 14 represent and calculated on each side using asteroid diameter.

            Double xFactor = 0;
            if (LimitID != 0)
            {
                xFactor = 1.0;
                if (System.Math.Abs(LimitID) == 2)
                {
                    xFactor = occ.HalfWidthAugmentation;
                }
                else if (System.Math.Abs(LimitID) == 3)
                {
                    xFactor = 3 * occ.HalfWidthAugmentation - 2;
                }
                else if (System.Math.Abs(LimitID) == 4)
                {
                    xFactor = 2 * occ.HalfWidthAugmentation - 1;
                }
            }

            //General case with distance factor
            GetOnEarthPathLimitEx(occ, System.Math.Sign(LimitID) * xFactor, directionSign,
                               out TaLimit, out LatitudeLimitDeg, out LongitudeLimitDeg, minAltitude);
        }

        /// <summary>
        /// Passes minAltitude 0, which skips the altitude test because that test runs only above 0.
        /// </summary>
        internal static void GetOnEarthPathLimitEx(Occelmnt occ, Double centralDistanceInShadowRadii, int directionSign, out Double TaLimit, out Double LatitudeLimitDeg, out Double LongitudeLimitDeg)
        {
            GetOnEarthPathLimitEx(occ, centralDistanceInShadowRadii, directionSign, out TaLimit, out LatitudeLimitDeg, out LongitudeLimitDeg, 0);
        }

        /// <summary>
        /// Searches outward from Ta 0, in the direction of directionSign, for the boundary time at
        /// which the offset line still meets the Earth and, when minAltitude is above 0, the
        /// computed star altitude exceeds it. It returns that time with its latitude and longitude,
        /// or NaN for all three. A directionSign of 0 never moves the probe.
        /// </summary>
        internal static void GetOnEarthPathLimitEx(Occelmnt occ, Double centralDistanceInShadowRadii, int directionSign, out Double TaLimit, out Double LatitudeLimitDeg, out Double LongitudeLimitDeg, Double minAltitude)
        {
            Double occStardDE = occ.FPlaneDec / RADIAN;

            Double shadowRadiusInEarthRadii = occ.AsteroidDiameterAugmented / 2 / EARTH_RADIUS;

            Double X_Shift = centralDistanceInShadowRadii * shadowRadiusInEarthRadii;
            Double h1, c2, d2, CosD1, CosD2;

            int sign = System.Math.Sign(directionSign);
            
            // Find limit point using a search 
            Double x = 0.0f;    //start time
            Boolean found = false;
            // The first step is 1.5 times EarthSemiDuration but at least 0.25, and it halves every
            // pass, so probes stay within twice the first step of 0: EarthSemiDuration 0.4 gives
            // 0.6 and a reach of 1.2.
            Double deltaT = System.Math.Max(0.25, occ.EarthSemiDuration * 1.5);
            Double iterations = 0;
            // If no probe qualifies, xLimit stays NaN, so the final Zeta2 is NaN, fails the > 0
            // test, and every output is NaN.
            Double xLimit = double.NaN;
            Double Zeta2 = Zeta(occ, occStardDE, 0, X_Shift, out c2, out d2, out CosD2, out CosD1, out h1);
            do
            {
                if (Zeta2 > 0)
                {
                    found = true;
                    if (minAltitude > 0.0f)
                    {
                        Double F6 = System.Math.Sqrt(Zeta2);
                        Double c = c2;
                        Double d = -d2 * CosD1 + F6 * CosD2;
                        Double b = d2 * CosD2 + F6 * CosD1;

                        Double LatitudeDeg = RADIAN * System.Math.Atan(b / System.Math.Sqrt(c * c + d * d) / 0.996647);
                        Double LongitudeDeg = RADIAN * (System.Math.Atan2(c, d) - h1);

                        // x is added as hours to occ.EventDateTime, so Ta here counts hours from
                        // that moment.
                        DateTime evalDateTime = occ.EventDateTime.AddHours(x);
                        Double evalAltitude;
                        Double evalAzimuth;
                        xephem.AltAzCoords(occ.StarRAHours * 15.0, occ.StarDEDeg, LatitudeDeg, LongitudeDeg, evalDateTime, out evalAltitude, out evalAzimuth);

                        // A point on the Earth but too low is treated as a miss, so the search
                        // steps back.
                        found &= evalAltitude > minAltitude; // Setting this to "greater than"

                    }

                    // Success records x and probes further out, while failure steps back; with
                    // sign +1 and a first step of 0.6, a hit at 0 tries 0.6, a miss there tries
                    // 0.3, and a hit there tries 0.45.
                    if (found)
                    {
                        xLimit = x;
                        x += sign * deltaT;
                    }
                    else
                    {
                        x -= sign * deltaT;
                    }
                }
                else
                {
                    x -= sign * deltaT;
                }
                Zeta2 = Zeta(occ, occStardDE, x, X_Shift, out c2, out d2, out CosD2, out CosD1, out h1);
                deltaT /= 2;
                iterations++;
            } while (iterations < 100);
            
            // Recomputed because the loop's last values belong to the last probe, not to xLimit.
            Zeta2 = Zeta(occ, occStardDE, xLimit, X_Shift, out c2, out d2, out CosD2, out CosD1, out h1);
            
            if (Zeta2 > 0)
            {
                TaLimit = xLimit;
                Double F6 = System.Math.Sqrt(Zeta2);
                Double c = c2;
                Double d = -d2 * CosD1 + F6 * CosD2;
                Double b = d2 * CosD2 + F6 * CosD1;

                LatitudeLimitDeg = RADIAN * System.Math.Atan(b / System.Math.Sqrt(c * c + d * d) / 0.996647);
                LongitudeLimitDeg = RADIAN * (System.Math.Atan2(c, d) - h1);

                while (LongitudeLimitDeg < -180) LongitudeLimitDeg += 360;
                while (LongitudeLimitDeg > 180) LongitudeLimitDeg -= 360;
            }
            else
            {
                LatitudeLimitDeg = Double.NaN;
                LongitudeLimitDeg = Double.NaN;
                TaLimit = Double.NaN;
            }
        }
        #endregion

        /// <summary>
        /// At Ta, shifts the polynomial point perpendicular to the X/Y rate by distInRadii Earth
        /// radii, divides the Y part by F4, and returns 1 - f² - g², which is positive only inside
        /// the unit disk. The declination pair and H1 are returned too, so callers can convert to
        /// latitude and longitude without recomputing.
        /// </summary>
        private static Double Zeta(Occelmnt occ, Double fPlaneDec, Double Ta, Double distInRadii, out Double f, out Double g, out Double cosD1, out Double sinD1, out Double H1)
        {
            Double c = occ.BessXPrim + 2 * occ.BessXSec * Ta;
            Double d = occ.BessYPrim + 2 * occ.BessYSec * Ta;
            Double OccStarAlpha = System.Math.Atan2(d, c);
            Double X_Shift = distInRadii * System.Math.Cos(OccStarAlpha - System.Math.PI / 2);
            Double Y_Shift = distInRadii * System.Math.Sin(OccStarAlpha - System.Math.PI / 2);
                  
            Double b = System.Math.Sin(fPlaneDec);
            Double F6 = 0.996647 * System.Math.Cos(fPlaneDec);
            Double F4 = System.Math.Sqrt(b * b + F6 * F6);
            sinD1 = b / F4;
            cosD1 = F6 / F4;
            H1 = -occ.SubStellarLong / RADIAN + 0.2625161 * Ta; // Hour Angle
            
            f = occ.BessX + occ.BessXPrim * Ta + occ.BessXSec * Ta * Ta + X_Shift;
            g = (occ.BessY + occ.BessYPrim * Ta + occ.BessYSec * Ta * Ta + Y_Shift) / F4;

            Double returnValue = 1 - f * f - g * g;
            return returnValue;
        }

    }
}
