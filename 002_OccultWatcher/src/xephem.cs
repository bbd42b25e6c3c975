using System;
using OccultWatcher.StarCatalogues;

namespace OccultWatcher
{
    /// <summary>
    /// Sun and Moon places, horizon coordinates and Moon phases for a UT moment, in degrees, to
    /// the low precision the program needs (about 0.01 degree for the Sun, 0.1 for the Moon).
    /// Longitudes are east positive, azimuths run from north through east.
    /// </summary>
    internal static class xephem
    {
        private const double Radian = 180 / System.Math.PI;

        public static double JD(DateTime dateTime)
        {
            return JD_from_Date(dateTime);
        }

        /// <summary>
        /// Modified Julian date, JD - 2400000.5.
        /// </summary>
        public static double GetMJD(DateTime dateTime)
        {
            return JD(dateTime) - 2400000.5;
        }

        public static double JD_from_Date(DateTime dateTime)
        {
            return AstroUtilities.DateTimeToJD(dateTime);
        }

        /// <summary>
        /// Greenwich mean sidereal time in degrees, 0..360.
        /// </summary>
        public static double SiderealTime_deg(double jd)
        {
            return CatalogHelper.Range(OccultUtilities.SiderealTime_deg(jd, false), 360);
        }

        /// <summary>
        /// Brings value into 0..period.
        /// </summary>
        public static void range(ref double value, double period)
        {
            value = CatalogHelper.Range(value, period);
        }

        public static void GetSunPosition(DateTime dateTime, out double ra, out double dec)
        {
            double dist;
            AstroUtilities.QuickPlanet(JD(dateTime), 3, true, out ra, out dec, out dist);
            ra *= Radian;
            dec *= Radian;
        }

        public static void GetMoonPosition(DateTime dateTime, out double ra, out double dec)
        {
            ApproximateEphemeris.MoonRADEC(dateTime, out ra, out dec);
            range(ref ra, 360);
        }

        /// <summary>
        /// Altitude and azimuth of a place (RA and Dec in degrees) seen from a site at a UT
        /// moment; geometric, without refraction.
        /// </summary>
        public static void AltAzCoords(double ra, double dec, double latitude, double longitude, DateTime dateTime, out double altitude, out double azimuth)
        {
            var H = (SiderealTime_deg(JD(dateTime)) + longitude - ra) / Radian;
            var phi = latitude / Radian;
            var delta = dec / Radian;
            altitude = Radian * System.Math.Asin(System.Math.Sin(phi) * System.Math.Sin(delta) + System.Math.Cos(phi) * System.Math.Cos(delta) * System.Math.Cos(H));
            azimuth = Radian * System.Math.Atan2(-System.Math.Cos(delta) * System.Math.Sin(H),
                System.Math.Sin(delta) * System.Math.Cos(phi) - System.Math.Cos(delta) * System.Math.Sin(phi) * System.Math.Cos(H));
            range(ref azimuth, 360);
        }

        /// <summary>
        /// Angular distance in degrees between two places given in degrees.
        /// </summary>
        public static double Elongation(double ra1, double dec1, double ra2, double dec2)
        {
            double distance, pa;
            AstroUtilities.Distance(ra1 / Radian, dec1 / Radian, ra2 / Radian, dec2 / Radian, out distance, out pa);
            return distance * Radian;
        }

        /// <summary>
        /// The two longitudes (-180..180) on a latitude where a body at raHours/dec stands at the
        /// given altitude at that moment: the returned one on the side where it rises, longitude2
        /// where it sets. Both are NaN when the body never reaches that altitude there.
        /// </summary>
        public static double LongitudeForAltitudeAndLatitude(DateTime dateTime, double altitude, double latitude, double raHours, double dec, out double longitude2)
        {
            var phi = latitude / Radian;
            var delta = dec / Radian;
            var cosH = (System.Math.Sin(altitude / Radian) - System.Math.Sin(phi) * System.Math.Sin(delta)) / (System.Math.Cos(phi) * System.Math.Cos(delta));
            if (!(System.Math.Abs(cosH) <= 1))
            {
                longitude2 = double.NaN;
                return double.NaN;
            }

            var H = Radian * System.Math.Acos(cosH);
            var lst0 = raHours * 15 - SiderealTime_deg(JD(dateTime));
            var longitude1 = CatalogHelper.Range(lst0 - H + 180, 360) - 180;
            longitude2 = CatalogHelper.Range(lst0 + H + 180, 360) - 180;
            return longitude1;
        }

        /// <summary>
        /// The new Moon nearest the moment and the full Moon after it (Meeus ch. 49, main terms,
        /// good to a few minutes).
        /// </summary>
        public static void GetMoonPhases(DateTime dateTime, out DateTime newMoon, out DateTime fullMoon)
        {
            var k = System.Math.Round((JD(dateTime) - 2451550.09766) / 29.530588861);
            newMoon = AstroUtilities.DateFromJD(MoonPhaseJD(k, true));
            fullMoon = AstroUtilities.DateFromJD(MoonPhaseJD(k + 0.5, false));
        }

        private static double MoonPhaseJD(double k, bool isNew)
        {
            var T = k / 1236.85;
            var jde = 2451550.09766 + 29.530588861 * k + 0.00015437 * T * T;
            var E = 1 - 0.002516 * T;
            var M = (2.5534 + 29.10535670 * k) / Radian;
            var M1 = (201.5643 + 385.81693528 * k + 0.0107582 * T * T) / Radian;
            var F = (160.7108 + 390.67050284 * k - 0.0016118 * T * T) / Radian;
            if (isNew)
                jde += -0.40720 * System.Math.Sin(M1) + 0.17241 * E * System.Math.Sin(M) + 0.01608 * System.Math.Sin(2 * M1)
                       + 0.01039 * System.Math.Sin(2 * F) + 0.00739 * E * System.Math.Sin(M1 - M) - 0.00514 * E * System.Math.Sin(M1 + M)
                       + 0.00208 * E * E * System.Math.Sin(2 * M);
            else
                jde += -0.40614 * System.Math.Sin(M1) + 0.17302 * E * System.Math.Sin(M) + 0.01614 * System.Math.Sin(2 * M1)
                       + 0.01043 * System.Math.Sin(2 * F) + 0.00734 * E * System.Math.Sin(M1 - M) - 0.00515 * E * System.Math.Sin(M1 + M)
                       + 0.00209 * E * E * System.Math.Sin(2 * M);
            return jde;
        }
    }
}
