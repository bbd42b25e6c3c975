/*
 * Computes approximate positions for the Moon, the Sun, stars and observer sites, and names the
 * constellation of a place. ApparentStarPosition chains proper motion, the private Precess and
 * Nutation, then uses the Sun from QuickPlanet for annual aberration. GetConstellation precesses a
 * J2000 place to B1875 and scans a boundary table. That table and the list of names are built
 * lazily from the BOUNDS and NAMES strings on first use. DateFromJD and DateTimeToJD convert
 * between DateTime and Julian dates counted in days from JD 2451545.0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using OccultWatcher.StarCatalogues;

namespace OccultWatcher
{
    /// <summary>
    /// Low-precision positional astronomy in the form Occult uses it: angles in radians, times as
    /// Julian dates (UT is used for TT; the 1-minute difference is below the precision here).
    /// </summary>
    internal static class AstroUtilities
    {
        /// <summary>
        /// Degrees per radian, about 57.2958: dividing degrees by it gives radians, and multiplying
        /// radians by it gives degrees.
        /// </summary>
        private const double Radian = 180 / System.Math.PI;
        /// <summary>
        /// One arcsecond in radians, about 4.848e-6, used to turn the arcsecond series below into
        /// radians.
        /// </summary>
        private const double ArcSecond = 1 / 3600.0 / Radian;

        public static double DateTimeToJD(DateTime dateTime)
        {
            // The time of day is folded into a fractional day, so 18:00 on day 5 is passed as
            // 5.75. DateTime.Kind is ignored, so callers must pass UT.
            return OccultUtilities.JD_from_Date(dateTime.Year, dateTime.Month, dateTime.Day + dateTime.TimeOfDay.TotalDays);
        }

        /// <summary>
        /// Nutation in longitude and obliquity in arcseconds, and the true obliquity in radians
        /// (Meeus, Astronomical Algorithms ch. 22, the short series good to 0.5").
        /// </summary>
        public static void Nutation(double JD, out double dLongitude_arc, out double dObliquity_arc, out double ObliquityRad)
        {
            // T counts Julian centuries of 36525 days from JD 2451545.0; for example, JD 2460310.5
            // gives T ≈ 0.24. The angles below are built in degrees and divided by Radian before
            // the trig calls.
            var T = (JD - 2451545.0) / 36525.0;
            var Omega = (125.04452 - 1934.136261 * T) / Radian;
            var L = (280.4665 + 36000.7698 * T) / Radian;
            var L1 = (218.3165 + 481267.8813 * T) / Radian;
            // Both series are in arcseconds. The leading terms reach ±17.2" in longitude and ±9.2"
            // in obliquity, and Omega's rate of 1934.136° per century gives them an 18.6-year
            // period.
            dLongitude_arc = -17.20 * System.Math.Sin(Omega) - 1.32 * System.Math.Sin(2 * L) - 0.23 * System.Math.Sin(2 * L1) + 0.21 * System.Math.Sin(2 * Omega);
            dObliquity_arc = 9.20 * System.Math.Cos(Omega) + 0.57 * System.Math.Cos(2 * L) + 0.10 * System.Math.Cos(2 * L1) - 0.09 * System.Math.Cos(2 * Omega);
            // Mean obliquity and its nutation are added in arcseconds and converted to radians
            // once. At T = 0 the mean value is 84381.448", about 23.439°.
            ObliquityRad = (MeanObliquity_arc(T) + dObliquity_arc) * ArcSecond;
        }

        private static double MeanObliquity_arc(double T)
        {
            // A cubic in T, in arcseconds, that falls by about 46.8" per century.
            return 84381.448 - 46.8150 * T - 0.00059 * T * T + 0.001813 * T * T * T;
        }

        /// <summary>
        /// Geocentric apparent place of the Moon from ApproximateEphemeris: RA and Dec, its
        /// horizontal parallax and its ecliptic longitude and latitude, all in radians.
        /// </summary>
        public static void QuickMoon(double JD, out double RA, out double Dec, out double Parallax, out double MoonLongitude, out double MoonLatitude)
        {
            double raDeg, decDeg;
            // ApproximateEphemeris takes a DateTime and answers in degrees, so the JD goes back
            // through DateFromJD and both angles are divided by Radian.
            ApproximateEphemeris.MoonRADEC(DateFromJD(JD), out raDeg, out decDeg);
            RA = CatalogHelper.Range(raDeg, 360) / Radian;
            Dec = decDeg / Radian;

            var T = (JD - 2451545.0) / 36525.0;
            var eps = MeanObliquity_arc(T) * ArcSecond;
            // Converts from equatorial to ecliptic using the mean obliquity. Atan2 keeps the
            // quadrant and the result is moved into 0..2π. Latitude needs no wrap, since Asin
            // returns -π/2..π/2.
            MoonLongitude = System.Math.Atan2(System.Math.Sin(RA) * System.Math.Cos(eps) + System.Math.Tan(Dec) * System.Math.Sin(eps), System.Math.Cos(RA));
            if (MoonLongitude < 0) MoonLongitude += 2 * System.Math.PI;
            MoonLatitude = System.Math.Asin(System.Math.Sin(Dec) * System.Math.Cos(eps) - System.Math.Cos(Dec) * System.Math.Sin(eps) * System.Math.Sin(RA));

            // The Astronomical Almanac's low-precision series for the horizontal parallax (degrees).
            Parallax = (0.9508
                + 0.0518 * System.Math.Cos((134.9 + 477198.85 * T) / Radian)
                + 0.0095 * System.Math.Cos((259.2 - 413335.38 * T) / Radian)
                + 0.0078 * System.Math.Cos((235.7 + 890534.23 * T) / Radian)
                + 0.0028 * System.Math.Cos((269.9 + 954397.70 * T) / Radian)) / Radian;
        }

        /// <summary>
        /// Geocentric place of a planet, in radians, and its distance in AU. The callers only ask
        /// for planet 3, the Earth, whose geocentric counterpart is the Sun (Meeus ch. 25, good to
        /// 0.01 degree); Equatorial picks RA/Dec, otherwise ecliptic longitude/latitude.
        /// </summary>
        public static void QuickPlanet(double JD, int Planet, bool Equatorial, out double Longitude, out double Latitude, out double Distance)
        {
            // Any planet number other than 3 throws NotSupportedException.
            if (Planet != 3)
                throw new NotSupportedException("QuickPlanet computes the Earth (3) only.");

            var T = (JD - 2451545.0) / 36525.0;
            var L0 = 280.46646 + 36000.76983 * T + 0.0003032 * T * T;
            var M = (357.52911 + 35999.05029 * T - 0.0001537 * T * T) / Radian;
            var e = 0.016708634 - 0.000042037 * T;
            // The equation of centre C, in degrees, is added to the mean longitude L0 and to the
            // anomaly M. At M = 90° and T = 0 it is about +1.914°.
            var C = (1.914602 - 0.004817 * T - 0.000014 * T * T) * System.Math.Sin(M)
                    + (0.019993 - 0.000101 * T) * System.Math.Sin(2 * M)
                    + 0.000289 * System.Math.Sin(3 * M);
            var nu = M + C / Radian;
            // Radius vector from the true anomaly nu. With e ≈ 0.0167, Distance runs from about
            // 0.983 AU at nu = 0 to 1.017 AU at nu = π.
            Distance = 1.000001018 * (1 - e * e) / (1 + e * System.Math.Cos(nu));

            // Apparent longitude: aberration and nutation through the node of the Moon's orbit.
            var Omega = (125.04 - 1934.136 * T) / Radian;
            // lambda stays in degrees until the division. The -0.00569° and -0.00478·sin Omega
            // terms turn the true longitude into the apparent one.
            var lambda = (L0 + C - 0.00569 - 0.00478 * System.Math.Sin(Omega)) / Radian;
            if (!Equatorial)
            {
                // Ecliptic output sets Latitude to 0. Distance has already been filled for both
                // modes.
                Longitude = CatalogHelper.Range(lambda * Radian, 360) / Radian;
                Latitude = 0;
                return;
            }

            // The obliquity gets a 0.00256°·cos Omega correction to match the apparent longitude.
            // In this mode Longitude holds RA in 0..2π and Latitude holds Dec.
            var eps = MeanObliquity_arc(T) * ArcSecond + 0.00256 * System.Math.Cos(Omega) / Radian;
            Longitude = System.Math.Atan2(System.Math.Cos(eps) * System.Math.Sin(lambda), System.Math.Cos(lambda));
            if (Longitude < 0) Longitude += 2 * System.Math.PI;
            Latitude = System.Math.Asin(System.Math.Sin(eps) * System.Math.Sin(lambda));
        }

        /// <summary>
        /// Angular distance between two points and the position angle of the second from the
        /// first (from north through east), all in radians.
        /// </summary>
        public static void Distance(double RA1, double Dec1, double RA2, double Dec2, out double Distance, out double PA)
        {
            // Haversine form, which stays accurate for small separations where the cosine formula
            // loses digits. Min(1, a) stops rounding from pushing Asin past 1 for nearly opposite
            // points.
            var dRA = RA2 - RA1;
            var sinHalfDec = System.Math.Sin((Dec2 - Dec1) / 2);
            var sinHalfRA = System.Math.Sin(dRA / 2);
            var a = sinHalfDec * sinHalfDec + System.Math.Cos(Dec1) * System.Math.Cos(Dec2) * sinHalfRA * sinHalfRA;
            Distance = 2 * System.Math.Asin(System.Math.Sqrt(System.Math.Min(1, a)));
            // For example, a second point due east on the equator (dRA = 0.01, both Dec 0) gives
            // Atan2(positive, 0), so PA = π/2.
            PA = System.Math.Atan2(System.Math.Sin(dRA) * System.Math.Cos(Dec2),
                System.Math.Cos(Dec1) * System.Math.Sin(Dec2) - System.Math.Sin(Dec1) * System.Math.Cos(Dec2) * System.Math.Cos(dRA));
            if (PA < 0) PA += 2 * System.Math.PI;
        }

        /// <summary>
        /// Moves a catalogue place (radians, proper motions in radians per year) from the equinox
        /// of the given year to the apparent place at JD: proper motion, precession (Meeus ch. 21),
        /// nutation and annual aberration (Meeus ch. 23).
        /// </summary>
        public static void ApparentStarPosition(ref double RA, ref double Dec, double PM_RA, double PM_Dec, int Equinox, double JD)
        {
            // The equinox year becomes a JD at 365.25 days per year from 2000, so 1950 gives
            // 2433282.5. Proper motion is then applied over the same span measured in years.
            var jdEquinox = 2451545.0 + (Equinox - 2000) * 365.25;
            RA += PM_RA * (JD - jdEquinox) / 365.25;
            Dec += PM_Dec * (JD - jdEquinox) / 365.25;
            // Precession has to follow proper motion and come before nutation and aberration,
            // which act on the mean place of date.
            Precess(jdEquinox, JD, ref RA, ref Dec);

            double dPsi, dEps, eps;
            Nutation(JD, out dPsi, out dEps, out eps);
            var cosRA = System.Math.Cos(RA);
            var sinRA = System.Math.Sin(RA);
            var tanDec = System.Math.Tan(Dec);
            // Nutation corrections in arcseconds. The tan Dec factors make them grow near the
            // poles.
            var dRA = (System.Math.Cos(eps) + System.Math.Sin(eps) * sinRA * tanDec) * dPsi - cosRA * tanDec * dEps;
            var dDec = System.Math.Sin(eps) * cosRA * dPsi + sinRA * dEps;

            var T = (JD - 2451545.0) / 36525.0;
            double sunLong, sunLat, sunDist;
            // Ecliptic mode is requested, so sunLong is the Sun's apparent longitude in radians.
            QuickPlanet(JD, 3, false, out sunLong, out sunLat, out sunDist);
            // The Sun's true longitude: the apparent one less aberration and nutation.
            sunLong += (0.00569 + 0.00478 * System.Math.Sin((125.04 - 1934.136 * T) / Radian)) / Radian;
            var e = 0.016708634 - 0.000042037 * T;
            var pi = (102.93735 + 1.71946 * T) / Radian;
            // k is the constant of aberration in arcseconds. The e·k terms use the variable pi, an
            // angle in radians, not Math.PI.
            const double k = 20.49552;
            var cosEps = System.Math.Cos(eps);
            var cosDec = System.Math.Cos(Dec);
            dRA += -k * (cosRA * System.Math.Cos(sunLong) * cosEps + sinRA * System.Math.Sin(sunLong)) / cosDec
                   + e * k * (cosRA * System.Math.Cos(pi) * cosEps + sinRA * System.Math.Sin(pi)) / cosDec;
            dDec += -k * (System.Math.Cos(sunLong) * cosEps * (System.Math.Tan(eps) * cosDec - sinRA * System.Math.Sin(Dec)) + cosRA * System.Math.Sin(Dec) * System.Math.Sin(sunLong))
                    + e * k * (System.Math.Cos(pi) * cosEps * (System.Math.Tan(eps) * cosDec - sinRA * System.Math.Sin(Dec)) + cosRA * System.Math.Sin(Dec) * System.Math.Sin(pi));

            // Every correction so far is in arcseconds and is converted to radians once. RA is
            // then wrapped into 0..2π, while Dec is not clamped.
            RA += dRA * ArcSecond;
            Dec += dDec * ArcSecond;
            if (RA < 0) RA += 2 * System.Math.PI;
            if (RA >= 2 * System.Math.PI) RA -= 2 * System.Math.PI;
        }

        /// <summary>
        /// Rigorous precession of a mean place between two epochs (Meeus 21.2-21.4), radians.
        /// </summary>
        private static void Precess(double jdFrom, double jdTo, ref double RA, ref double Dec)
        {
            var T = (jdFrom - 2451545.0) / 36525.0;
            // T is the start epoch and t the span, both in Julian centuries. From J2000 to B1875,
            // t is about -1.25, and the same series handles that backward span.
            var t = (jdTo - jdFrom) / 36525.0;
            var zeta = ((2306.2181 + 1.39656 * T - 0.000139 * T * T) * t + (0.30188 - 0.000344 * T) * t * t + 0.017998 * t * t * t) * ArcSecond;
            var z = ((2306.2181 + 1.39656 * T - 0.000139 * T * T) * t + (1.09468 + 0.000066 * T) * t * t + 0.018203 * t * t * t) * ArcSecond;
            var theta = ((2004.3109 - 0.85330 * T - 0.000217 * T * T) * t - (0.42665 + 0.000217 * T) * t * t - 0.041833 * t * t * t) * ArcSecond;

            var A = System.Math.Cos(Dec) * System.Math.Sin(RA + zeta);
            var B = System.Math.Cos(theta) * System.Math.Cos(Dec) * System.Math.Cos(RA + zeta) - System.Math.Sin(theta) * System.Math.Sin(Dec);
            var C = System.Math.Sin(theta) * System.Math.Cos(Dec) * System.Math.Cos(RA + zeta) + System.Math.Cos(theta) * System.Math.Sin(Dec);
            // Adding z after Atan2 can leave RA outside 0..2π, hence the wrap below. Asin keeps
            // Dec within ±π/2.
            RA = System.Math.Atan2(A, B) + z;
            Dec = System.Math.Asin(C);
            if (RA < 0) RA += 2 * System.Math.PI;
            if (RA >= 2 * System.Math.PI) RA -= 2 * System.Math.PI;
        }

        /// <summary>
        /// The observer's distance from the Earth's axis (Rcos) and from the equator plane (Rsin)
        /// on the WGS84 ellipsoid (Meeus ch. 11): in Earth equatorial radii, or in km when
        /// InEarthRadii is false. Datum 0 is WGS84, the only one used; GeoidHeight, in metres,
        /// is added to Height_meters.
        /// </summary>
        public static void GetGeodetic(double Latitude, double Height_meters, bool InEarthRadii, out double Rcos, out double Rsin, int Datum, ref double GeoidHeight)
        {
            // a is the equatorial radius in km, and u, from ba·tan(Latitude), is the reduced
            // latitude. Latitude must be in radians.
            const double a = 6378.137;
            const double ba = 0.99664719;   // polar over equatorial radius
            var u = System.Math.Atan(ba * System.Math.Tan(Latitude));
            // Height in equatorial radii: 1000 m with GeoidHeight 0 gives h ≈ 0.000157.
            var h = (Height_meters + GeoidHeight) / 1000.0 / a;
            Rsin = ba * System.Math.Sin(u) + h * System.Math.Sin(Latitude);
            // At latitude 0 and height 0, Rcos is 1 and Rsin is 0. At a pole Rsin is ba, about
            // 0.9966.
            Rcos = System.Math.Cos(u) + h * System.Math.Cos(Latitude);
            if (!InEarthRadii)
            {
                // Km output simply scales both values by a, so a sea-level point on the equator
                // gets Rcos = 6378.137.
                Rsin *= a;
                Rcos *= a;
            }
        }

        /// <summary>
        /// The constellation holding a J2000 place (RA in hours, Dec in degrees): the place is
        /// precessed to B1875 and looked up in the IAU boundaries (Roman 1987, CDS VI/42).
        /// Returns the full name; ShortForm gets the IAU abbreviation.
        /// </summary>
        public static string GetConstellation(double RAHours, double DecDeg, out string ShortForm)
        {
            // RA in hours times 15 gives degrees, then radians, as Precess expects.
            var ra = RAHours * 15 / Radian;
            var dec = DecDeg / Radian;
            Precess(2451545.0, B1875, ref ra, ref dec);
            // Boundary rows hold RA and Dec in units of 1/24 degree.
            var raUnits = ra * Radian * 24;
            // After Precess, RA lies in 0..2π, so raUnits is in 0..8640, and decUnits is in
            // -2160..2160.
            var decUnits = dec * Radian * 24;
            // Rows are checked in table order, and the first row whose Dec edge is at or below the
            // place and whose RA span holds it wins, so row order matters.
            foreach (var b in Boundaries.Value)
            {
                if (b[3] <= decUnits && b[1] <= raUnits && raUnits < b[2])
                {
                    // b[0] indexes the NAMES list in its written order. Key is the three-letter
                    // abbreviation and Value the full name.
                    ShortForm = Names.Value[b[0]].Key;
                    return Names.Value[b[0]].Value;
                }
            }
            // When no row matches, both results are null.
            ShortForm = null;
            return null;
        }

        /// <summary>
        /// The B1875 epoch as a Julian date, the equinox that the boundary rows use.
        /// </summary>
        private const double B1875 = 2405889.258550475;

        internal static DateTime DateFromJD(double JD)
        {
            // Counts days from JD 2451545.0 at 12:00. A JD outside the DateTime range makes
            // AddDays throw.
            return new DateTime(2000, 1, 1, 12, 0, 0).AddDays(JD - 2451545.0);
        }

        // Each row: constellation index, RA from, RA to, Dec lower edge (units as above).
        private static readonly Lazy<List<int[]>> Boundaries = new Lazy<List<int[]>>(() =>
        {
            // Lazy runs this once, on the first GetConstellation call, even with concurrent
            // callers. Each ';'-separated row splits on single spaces into four ints, and a
            // malformed number would make int.Parse throw at that first use.
            var list = new List<int[]>();
            foreach (var row in BOUNDS.Split(';'))
                list.Add(Array.ConvertAll(row.Split(' '), s => int.Parse(s, CultureInfo.InvariantCulture)));
            return list;
        });

        private static readonly Lazy<List<KeyValuePair<string, string>>> Names = new Lazy<List<KeyValuePair<string, string>>>(() =>
        {
            var list = new List<KeyValuePair<string, string>>();
            // Each ','-separated entry has the abbreviation in its first three characters and the
            // full name from index 4 on. An entry's position in the list is the index that
            // boundary rows refer to.
            foreach (var pair in NAMES.Split(','))
                list.Add(new KeyValuePair<string, string>(pair.Substring(0, 3), pair.Substring(4)));
            return list;
        });

        private const string NAMES =
            "And:Andromeda,Ant:Antlia,Aps:Apus,Aql:Aquila,Aqr:Aquarius,Ara:Ara,Ari:Aries,Aur:Auriga," +
            "Boo:Bootes,Cae:Caelum,Cam:Camelopardis,Cap:Capricornus,Car:Carina,Cas:Cassiopeia,Cen:Centaurus," +
            "Cep:Cepheus,Cet:Cetus,Cha:Chamaeleon,Cir:Circinus,CMa:Canis Major,CMi:Canis Minor,Cnc:Cancer," +
            "Col:Columba,Com:Coma Berenices,CrA:Corona Australis,CrB:Corona Borealis,Crt:Crater,Cru:Crux," +
            "Crv:Corvus,CVn:Canes Venatici,Cyg:Cygnus,Del:Delphinus,Dor:Dorado,Dra:Draco,Equ:Equuleus," +
            "Eri:Eridanus,For:Fornax,Gem:Gemini,Gru:Grus,Her:Hercules,Hor:Horologium,Hya:Hydra,Hyi:Hydrus," +
            "Ind:Indus,Lac:Lacerta,Leo:Leo,Lep:Lepus,Lib:Libra,LMi:Leo Minor,Lup:Lupus,Lyn:Lynx,Lyr:Lyra," +
            "Men:Mensa,Mic:Microscopium,Mon:Monoceros,Mus:Musca,Nor:Norma,Oct:Octans,Oph:Ophiuchus,Ori:Orion," +
            "Pav:Pavo,Peg:Pegasus,Per:Perseus,Phe:Phoenix,Pic:Pictor,PsA:Pisces Austrinus,Psc:Pisces," +
            "Pup:Puppis,Pyx:Pyxis,Ret:Reticulum,Scl:Sculptor,Sco:Scorpius,Sct:Scutum,Ser:Serpens,Sex:Sextans," +
            "Sge:Sagitta,Sgr:Sagittarius,Tau:Taurus,Tel:Telescopium,TrA:Triangulum Australe,Tri:Triangulum," +
            "Tuc:Tucana,UMa:Ursa Major,UMi:Ursa Minor,Vel:Vela,Vir:Virgo,Vol:Volans,Vul:Vulpecula";

        /// <summary>
        /// Rows use the layout described above Boundaries. Their order is significant to
        /// GetConstellation's first-match scan.
        /// </summary>
        private const string BOUNDS =
            "83 0 8640 2112;83 2880 5220 2076;83 7560 8280 2068;83 6480 7560 2064;15 0 2880 2040;" +
            "10 3300 3840 1968;15 0 1800 1920;10 3840 5220 1920;83 6300 6480 1920;33 7260 7560 1920;" +
            "15 0 1263 1848;10 4140 4890 1848;83 5952 6300 1800;15 7260 7440 1800;10 2868 3300 1764;" +
            "33 3300 4080 1764;83 4680 5952 1680;13 1116 1230 1632;33 7350 7440 1608;33 4080 4320 1596;" +
            "15 0 120 1584;83 5040 5640 1584;15 8490 8640 1584;33 4320 4860 1536;33 4860 5190 1512;" +
            "15 8340 8490 1512;10 2196 2520 1488;33 7200 7350 1476;10 2520 2868 1440;82 2868 3030 1440;" +
            "33 7116 7200 1428;15 8232 8340 1418;13 0 876 1404;33 6990 7116 1392;13 612 687 1380;" +
            "13 876 1116 1368;10 1116 1140 1368;15 8034 8232 1350;10 1800 2196 1344;82 5052 5190 1332;" +
            "33 5190 6990 1332;10 1140 1200 1320;15 7968 8034 1320;15 7416 7908 1316;13 0 612 1296;" +
            "50 2196 2340 1296;82 4350 4860 1272;33 5490 5670 1272;15 7908 7968 1266;10 1200 1800 1260;" +
            "13 8232 8400 1260;33 5670 6120 1236;62 735 906 1212;33 6120 6564 1212;13 0 492 1200;" +
            "62 492 600 1200;50 2340 2448 1200;13 8400 8640 1200;82 4860 5052 1164;13 0 402 1152;" +
            "13 8490 8640 1152;39 6543 6564 1140;33 6564 6870 1140;30 6870 6900 1140;62 600 735 1128;" +
            "82 3030 3300 1128;13 60 312 1104;82 4320 4350 1080;50 2448 2652 1068;30 7887 7908 1056;" +
            "30 7875 7887 1050;30 6900 6984 1044;82 3300 3660 1008;82 3660 3882 960;8 5556 5670 960;" +
            "39 5670 5880 960;50 3330 3450 954;0 0 906 882;62 906 924 882;51 6969 6984 876;62 1620 1689 864;" +
            "30 7824 7875 864;44 7875 7920 864;7 2352 2652 852;50 2652 2790 852;0 0 720 840;44 7920 8214 840;" +
            "44 8214 8232 828;0 8232 8460 828;62 924 978 816;82 3882 3960 816;29 4320 4440 816;" +
            "50 2790 3330 804;48 3330 3558 804;0 258 507 792;8 5466 5556 792;0 8460 8550 770;" +
            "29 4440 4770 768;0 8550 8640 752;29 5025 5052 738;80 870 978 736;62 978 1620 736;" +
            "7 1620 1710 720;51 6543 6969 720;82 3960 4320 696;30 7080 7530 696;7 1710 2118 684;" +
            "48 3558 3780 684;29 4770 5025 684;0 0 24 672;80 507 600 672;7 2118 2352 672;37 2838 2880 672;" +
            "30 7530 7824 672;30 6933 7080 660;80 690 870 654;25 5820 5880 648;8 5430 5466 624;" +
            "25 5466 5820 624;51 6612 6792 624;48 3870 3960 612;51 6792 6933 612;80 600 690 600;" +
            "66 258 306 570;48 3780 3870 564;87 7650 7710 564;77 2052 2118 548;0 24 51 528;73 5730 5772 528;" +
            "37 2118 2238 516;87 7140 7290 510;87 6792 6930 506;0 51 306 504;87 7290 7404 492;" +
            "37 2811 2838 480;87 7404 7650 468;87 6930 7140 460;6 1182 1212 456;75 6792 6840 444;" +
            "59 2052 2076 432;37 2238 2271 420;75 6840 7140 388;77 1788 1920 384;39 5730 5790 384;" +
            "75 7140 7290 378;77 1662 1788 372;77 1920 2016 372;23 4620 4860 360;39 6210 6570 344;" +
            "23 4272 4620 336;37 2700 2811 324;39 6030 6210 308;61 0 51 300;77 2016 2076 300;" +
            "37 2520 2700 300;61 7602 7680 300;37 2271 2496 288;39 6570 6792 288;31 7515 7578 284;" +
            "61 7578 7602 284;45 4146 4272 264;59 2247 2271 240;37 2496 2520 240;21 2811 2853 240;" +
            "61 8580 8640 240;6 600 1182 238;31 7251 7308 204;8 4860 5430 192;61 8190 8580 180;" +
            "21 2853 3330 168;45 3330 3870 168;31 7500 7515 144;20 2520 2526 132;73 6570 6633 108;" +
            "39 5790 6030 96;58 6570 6633 72;61 7728 7800 66;66 0 720 48;73 6690 6792 48;31 7308 7500 48;" +
            "34 7500 7680 48;61 7680 7728 48;61 7920 8190 48;61 7800 7920 42;20 2526 2592 36;77 1290 1662 0;" +
            "59 1662 1680 0;20 2592 2910 0;85 5280 5430 0;58 6420 6570 0;16 954 1182 -42;77 1182 1290 -42;" +
            "73 5430 5856 -78;59 1680 1830 -96;59 2100 2247 -96;73 6420 6468 -96;73 6570 6690 -96;" +
            "3 6690 6792 -96;66 8190 8580 -96;45 3870 4146 -144;85 4146 4260 -144;66 0 120 -168;" +
            "66 8580 8640 -168;85 5130 5280 -192;58 5730 5856 -192;3 7200 7392 -216;4 7680 7872 -216;" +
            "58 6180 6468 -240;54 2100 2910 -264;35 1770 1830 -264;59 1830 2100 -264;41 2910 3012 -264;" +
            "74 3450 3870 -264;85 4260 4620 -264;58 6330 6360 -280;35 1740 1770 -348;4 7392 7680 -360;" +
            "73 6180 6570 -384;72 6570 6792 -384;41 3012 3090 -408;58 5856 5895 -438;41 3090 3270 -456;" +
            "26 3870 3900 -456;71 5856 5895 -462;47 5640 5730 -480;28 4530 4620 -528;85 4620 5130 -528;" +
            "41 3270 3510 -576;26 3900 4260 -588;28 4260 4530 -588;47 5130 5370 -588;58 5856 6030 -590;" +
            "16 0 600 -612;11 7680 7872 -612;4 7872 8580 -612;16 8580 8640 -612;41 3510 3690 -636;" +
            "35 1692 1740 -654;46 1740 2202 -654;11 7200 7680 -672;41 3690 3810 -700;41 4530 5370 -708;" +
            "47 5370 5640 -708;71 5640 5760 -708;35 1650 1692 -720;58 6030 6336 -720;76 6336 6420 -720;" +
            "41 3810 3900 -748;19 2202 2652 -792;41 4410 4530 -792;41 3900 4410 -840;36 1260 1350 -864;" +
            "68 3012 3372 -882;35 1536 1650 -888;76 6420 6900 -888;65 7680 8280 -888;70 8280 8400 -888;" +
            "36 1080 1260 -950;1 3372 3960 -954;70 0 600 -960;36 600 1080 -960;35 1392 1536 -960;" +
            "70 8400 8640 -960;14 5100 5370 -1008;49 5640 5760 -1008;9 1740 1800 -1032;22 1800 2370 -1032;" +
            "67 2880 3012 -1032;35 1230 1392 -1056;24 6420 6900 -1092;76 6900 7320 -1092;53 7320 7680 -1092;" +
            "35 1080 1230 -1104;9 1620 1740 -1116;49 5520 5640 -1152;63 0 840 -1156;35 960 1080 -1176;" +
            "40 1470 1536 -1176;9 1536 1620 -1176;38 7680 7920 -1200;67 2160 2880 -1218;84 2880 2940 -1218;" +
            "35 870 960 -1224;40 1380 1470 -1224;63 0 660 -1236;12 2160 2220 -1260;84 2940 3042 -1272;" +
            "40 1260 1380 -1276;32 1380 1440 -1276;63 0 570 -1284;35 780 870 -1296;64 1620 1800 -1296;" +
            "49 5418 5520 -1296;84 3042 3180 -1308;12 2220 2340 -1320;14 4260 4620 -1320;49 5100 5418 -1320;" +
            "56 5418 5520 -1320;32 1440 1560 -1356;84 3180 3960 -1356;14 3960 4050 -1356;5 6300 6480 -1368;" +
            "78 6480 7320 -1368;38 7920 8400 -1368;40 1152 1260 -1380;64 1800 1980 -1380;12 2340 2460 -1392;" +
            "63 0 480 -1404;35 480 780 -1404;63 8400 8640 -1404;32 1560 1650 -1416;43 7320 7680 -1440;" +
            "64 1980 2160 -1464;18 5460 5520 -1464;18 5370 5460 -1526;5 5970 6030 -1526;64 2160 2460 -1536;" +
            "12 2460 3252 -1536;14 4050 4260 -1536;27 4260 4620 -1536;14 4620 5232 -1536;18 4860 4920 -1560;" +
            "5 6030 6060 -1560;40 780 1152 -1620;69 1152 1650 -1620;18 5310 5370 -1620;5 6060 6300 -1620;" +
            "60 6300 6480 -1620;81 7920 8400 -1620;32 1650 2370 -1680;18 4920 5310 -1680;79 5310 6120 -1680;" +
            "81 0 480 -1800;42 1260 1650 -1800;86 2370 3252 -1800;12 3252 4050 -1800;55 4050 4920 -1800;" +
            "60 6480 7680 -1800;43 7680 8400 -1800;81 8400 8640 -1800;81 270 480 -1824;42 0 1260 -1980;" +
            "17 2760 4920 -1980;2 4920 6480 -1980;52 1260 2760 -2040;57 0 8640 -2160";
    }
}
