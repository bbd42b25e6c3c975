/*
 * Models a user horizon as a polyline of azimuth/altitude points, with one straight segment per
 * consecutive pair, and classifies a star position against it. CheckUserHorizon walks the segments
 * in order: the first one whose altitude at the star's azimuth is at or above the star ends the
 * check as obstructed. Otherwise the segment nearest in degrees decides whether the star is within
 * the threshold and how close it is. Cases where the horizon altitude there is zero are reported
 * separately with no comment.
 */
using System;
using System.Collections.Generic;
using OccultWatcher.Math;
using OccultWatcher.Config;


namespace OccultWatcher.Workers
{
    class UserHorizonConfiguration
    {
        public readonly string Name;
        public readonly int[] Azimuths;
        public readonly int[] Altitudes;
        public readonly string[] Comments;
        public readonly List<LineEquation> LineEquations = new List<LineEquation>();

        /// <summary>
        /// N points give N-1 segments, and the altitudes and comments lists need at least as many
        /// entries as azimuths because index i+1 is read; fewer than two points give no segments at
        /// all.
        /// </summary>
        internal UserHorizonConfiguration(string name, List<int> azimuths, List<int> altitudes, List<string> comments)
        {
            Name = name;
            Azimuths = azimuths.ToArray();
            Altitudes = altitudes.ToArray();
            Comments = comments.ToArray();
            for (int i = 0; i < Azimuths.Length - 1; i++)
            {
                var le = new LineEquation(Azimuths[i], Altitudes[i], Azimuths[i + 1], Altitudes[i + 1], Comments[i], Comments[i+1]);
                LineEquations.Add(le);
            }
        }

        public HorizonCheckResult CheckUserHorizon(double altitude, double azimuth, double threasholdValue, out string userHorizonComment)
        {
            // 180 acts as the starting maximum; with no segments the result is OK unless the
            // threshold exceeds 180.
            var closestDistance = 180.0;
            bool isBehindObsticale;
            double horizonAltAtStarAz;
            double maxAltAtClosestPoint = 0;
            string closestComment = null;

            foreach (var le in LineEquations)
            {
                var distanceFromObsticle = le.GetDistanceFromPoint(azimuth, altitude, out isBehindObsticale, out horizonAltAtStarAz);
                if (isBehindObsticale)
                {
                    // A zero horizon altitude at or above the star means the star is at or below
                    // 0°, which is reported as its own result without a comment.
                    if (horizonAltAtStarAz == 0)
                    {
                        userHorizonComment = null;
                        return HorizonCheckResult.ObstructedByZeroHorizon;
                    }
                    userHorizonComment = le.Comment;
                    return HorizonCheckResult.Obstructed;
                }
                // Strict less-than keeps the earliest segment on ties; a closest segment lying
                // outside its azimuth span leaves a NaN altitude, which never equals zero below.
                if (distanceFromObsticle < closestDistance)
                {
                    closestDistance = distanceFromObsticle;
                    maxAltAtClosestPoint = horizonAltAtStarAz;
                    closestComment = le.Comment;
                }
            }
            // For example, threshold 10 with a warning setting of 5 and a closest distance of 3.6
            // gives "4° from user horizon obstruction." plus the comment on a new line and
            // CloseToBeObstructed; a distance of 7 gives TooClose.
            if (closestDistance < threasholdValue)
            {
                if (maxAltAtClosestPoint == 0)
                {
                    userHorizonComment = null;
                    return HorizonCheckResult.TooCloseToZeroHorizon;
                }
                userHorizonComment = String.Format("{0}° from user horizon obstruction.{1}", ((int)System.Math.Round(closestDistance)).ToString(), closestComment);
                if(closestDistance<=OWConfig.Instance.UserHorizonWarnCloseToObstruct)
                    return HorizonCheckResult.CloseToBeObstructed;
                return HorizonCheckResult.TooClose;
            }
            userHorizonComment = null;
            return HorizonCheckResult.OK;
        }

        /// <summary>
        /// Represents one segment as altitude = a * azimuth + b, valid only over the inclusive span
        /// AzimuthFrom to AzimuthTo.
        /// </summary>
        internal class LineEquation
        {
            internal readonly double a;
            internal readonly double b;
            internal readonly int AzimuthFrom;
            internal readonly int AzimuthTo;
            internal readonly int AltitudeFrom;
            internal readonly int AltitudeTo;
            private readonly double sqrta2plus1;
            internal readonly string Comment1;
            internal readonly string Comment2;
            /// <summary>
            /// Each form starts with a line break so it can be appended directly after the distance
            /// message; with both comments null it is just the line break.
            /// </summary>
            internal string Comment
            {
                get
                {
                    if (Comment1!=null && Comment2!=null) return String.Format("\r\n{0}; {1}",Comment1, Comment2);
                    if (Comment1 != null) return "\r\n" + Comment1;
                    return "\r\n"+Comment2;
                }
            }

            internal LineEquation(int az1, int alt1, int az2, int alt2, string comment1, string comment2)
            {
                // A segment crossing north is unwrapped: 350°→10° becomes 350°→370°, giving a =
                // (10 - 20) / (350 - 370) = 0.5 and b = 10 - 350 * 0.5 = -165, so azimuth 360 has
                // altitude 15.
                if (az2 < az1) az2 += 360;

                // Equal azimuths give a flat line at the higher of the two altitudes, so a is 0
                // and the distance denominator becomes 1.
                if (az1 == az2)
                {
                    this.a = 0;
                    this.b = System.Math.Max(alt1, alt2);
                }
                else
                {
                    a = (double)(alt1 - alt2) / (double)(az1 - az2);
                    b = alt1 - az1 * a;
                }
                sqrta2plus1 = System.Math.Sqrt(a * a + 1);
                AzimuthFrom = az1;
                AzimuthTo = az2;
                AltitudeFrom = alt1;
                AltitudeTo = alt2;
                Comment1 = comment1;
                Comment2 = comment2;
            }

            /// <summary>
            /// Returns NaN for any azimuth outside the segment's inclusive span.
            /// </summary>
            internal double GetAltitude(double azimuth)
            {
                if (azimuth >= this.AzimuthFrom && azimuth <= this.AzimuthTo)
                {
                    return this.a * azimuth + this.b;
                }
                return Double.NaN;
            }

            //        a*x          -y + b = 0
            //a is y2-y1/x2-x1 b= y1-x1a
            public double GetDistanceFromPoint(double az, double alt, out bool isBehindObsticle, out double horizonAltAtStarAz)
            {
                // Outside the span, the result is the straight distance in degrees to the nearer
                // endpoint, and the star is never counted as behind this segment.
                if (az < this.AzimuthFrom || az > this.AzimuthTo)
                {
                    var d1 = System.Math.Sqrt((az - AzimuthFrom) * (az - AzimuthFrom) + (alt - AltitudeFrom) * (alt - AltitudeFrom));
                    var d2 = System.Math.Sqrt((az - AzimuthTo) * (az - AzimuthTo) + (alt - AltitudeTo) * (alt - AltitudeTo));
                    isBehindObsticle = false;
                    horizonAltAtStarAz = Double.NaN;
                    return System.Math.Min(d1, d2);
                }

                horizonAltAtStarAz = GetAltitude(az);

                isBehindObsticle = (az >= this.AzimuthFrom && az <= this.AzimuthTo && horizonAltAtStarAz >= alt);
                // This is the perpendicular distance from the point to the line a*az - alt + b =
                // 0; for the 350°→370° example, a star at (360, 25) gives |25 - 15| / sqrt(1.25) ≈
                // 8.94.
                return System.Math.Abs((alt - horizonAltAtStarAz) / (sqrta2plus1));
            }
        }
    }
}
