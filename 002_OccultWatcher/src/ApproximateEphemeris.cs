using System;

namespace OccultWatcher
{
	/// <summary>
    /// An approximate algorithm for calculating moon ephemeris based on
    /// Jean Meeus "Astronomical Algorithms"
	/// </summary>
	class ApproximateEphemeris
	{
        public static void MoonRADEC(DateTime moment, out double ra, out double dec)
        {
            // Days from J2000.0 (2000-01-01 12:00) to the moment; the DateTime Kind is not looked at, so the
            // caller must pass the intended time scale.
            TimeSpan span = new TimeSpan(moment.Ticks - new DateTime(2000, 1, 1, 12, 0, 0).Ticks);
            // Example: a moment 36525 days after the epoch gives T = 1.
            double T = span.TotalDays / 36525.0;																	// centuries since epoch J2000.0

            /*
             Note all angles are in degrees
             =============================
            */

            // Mean anomaly of the sun
            double Ms = range(357.529 + 35999.0 * T - 0.0001536 * T * T + (T * T * T) / 24490000.0);							

            // mean inclination of Earth's axis
            double Eps = ((84381.448 - 46.815 * T) / 3600.0);

            // Moon's argument of latitude
            double Om = range(93.2721 + 483202.0 * T - 0.003403 * T * T - (T * T * T) / 3526000.0);								

            // Moon's mean longitude referenced from J2000.0									
            double Lm = range(218.316 + 481268.0 * T);

            // Moon's mean anomaly referenced from perigee
            double Ms1 = range(134.963 + 477199.0 * T + 0.008997 * T * T + (T * T * T) / 69700.0);							

            // Moon's mean elongnation referenced from J2000.0
            double D = range(297.85 + 445267.0 * T - 0.00163 * T * T + (T * T * T) / 545900.0);							
            double D2 = 2.0 * D;

            // Latitude
            double B = 5.128 * dsin(Om) + 0.2806 * dsin(Ms1 + Om) + 0.2777 * dsin(Ms1 - Om) + 0.1732 * dsin(D2 - Om);

            // Longitude
            double l = 6.289 * dsin(Ms1) + 1.274 * dsin(D2 - Ms1) + 0.6583 * dsin(D2) + 0.2136 * dsin(2.0 * Ms1) - 0.1851 * dsin(Ms) - 0.1143 * dsin(2.0 * Om) +
                  0.0588 * dsin(D2 - 2.0 * Ms1) + 0.0572 * dsin(D2 - Ms - Ms1) + 0.0533 * dsin(D2 + Ms1);
            // The periodic terms are corrections added to the mean longitude.
            l += Lm;

            // ra comes out in degrees from -180 to 180 as given by atan2, not wrapped to 0..360
            // and not in hours.
            ra = datan2(dsin(l) * dcos(Eps) - dtan(B) * dsin(Eps), dcos(l));
            dec = dasin(dsin(B) * dcos(Eps) + dcos(B) * dsin(Eps) * dsin(l));
        }        

        /// <summary>
        /// Reduces an angle to 0..360, e.g. 725 gives 5 and -30 gives 330.
        /// </summary>
        private static double range(double x)
        {
            double b, r;
            b = x / 360.0;
            r = 360.0 * (b - (int)b);
            if (r < 0) r += 360.0;
            return r;
        }

        private static double dsin(double x)
        {
            return System.Math.Sin(x * System.Math.PI / 180.0);
        }

        private static double dcos(double x)
        {
            return System.Math.Cos(x * System.Math.PI / 180.0);
        }

        private static double dtan(double x)
        {
            return System.Math.Tan(x * System.Math.PI / 180.0);
        }

        private static double datan2(double x, double y)
        {
            return System.Math.Atan2(x, y) * 180.0 / System.Math.PI;
        }

        private static double dasin(double x)
        {
            return System.Math.Asin(x) * 180.0 / System.Math.PI;
        }
    }
}
