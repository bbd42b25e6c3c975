using System;
using System.IO;
using System.Xml;
using AlriLin.Core.Data;
using AlriLin.Core.Events;
using OccultWatcher;
using OccultWatcher.Config;
using OccultWatcher.Math;
using OccultWatcher.WebQueries;
using OccultWatcher.WI_Alert.Core.Events;
using OccultWatcher.Workers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Published values are from J. Meeus, Astronomical Algorithms (2nd ed.), examples as named.
    /// </summary>
    [Collection("DataManager")]
    public class AstronomyTests
    {
        private static string DataFile(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        [Fact]
        public void JulianDatesAndSiderealTime()
        {
            // 7.a: 1957 Oct 4.81 is JD 2436116.31; MJD 0 is 1858 Nov 17 0h.
            Assert.Equal(2436116.31, xephem.JD(new DateTime(1957, 10, 4).AddDays(0.81)), 6);
            Assert.Equal(0, xephem.GetMJD(new DateTime(1858, 11, 17)), 6);
            // 12.b: 1987 Apr 10 19:21 UT, mean sidereal time 8h34m57.0896s.
            Assert.Equal(128.7378734, xephem.SiderealTime_deg(xephem.JD_from_Date(new DateTime(1987, 4, 10, 19, 21, 0))), 4);
        }

        [Fact]
        public void SunAndMoonPositions()
        {
            double ra, dec;
            // 25.a: the Sun on 1992 Oct 13.0.
            xephem.GetSunPosition(new DateTime(1992, 10, 13), out ra, out dec);
            Assert.InRange(ra, 198.38083 - 0.01, 198.38083 + 0.01);
            Assert.InRange(dec, -7.78507 - 0.01, -7.78507 + 0.01);
            // 47.a: the Moon on 1992 Apr 12.0, to the low precision of ApproximateEphemeris.
            xephem.GetMoonPosition(new DateTime(1992, 4, 12), out ra, out dec);
            Assert.InRange(ra, 134.688470 - 0.2, 134.688470 + 0.2);
            Assert.InRange(dec, 13.768368 - 0.2, 13.768368 + 0.2);
            // The Moon's elongation from the Sun gives its phase: 1992 Apr 12 is 9 days after new Moon.
            double raM, decM, par, lon, lat, raS, decS, distS, elong, pa;
            var jd = AstroUtilities.DateTimeToJD(new DateTime(1992, 4, 12));
            AstroUtilities.QuickMoon(jd, out raM, out decM, out par, out lon, out lat);
            AstroUtilities.QuickPlanet(jd, 3, true, out raS, out decS, out distS);
            AstroUtilities.Distance(raM, decM, raS, decS, out elong, out pa);
            Assert.InRange(lon * 180 / System.Math.PI, 133.162655 - 0.2, 133.162655 + 0.2);
            Assert.InRange(par * 180 / System.Math.PI, 0.991990 - 0.01, 0.991990 + 0.01);
            Assert.InRange(50 * (1 - System.Math.Cos(elong)), 67.9 - 1, 67.9 + 1);
        }

        [Fact]
        public void AltitudeAndAzimuthForASite()
        {
            // 13.b: Venus from Washington (38°55'17" N, 77°03'56" W), 1987 Apr 10 19:21 UT;
            // azimuth 68.0337° from the south is 248.0337° from the north.
            double alt, az;
            xephem.AltAzCoords(347.3193375, -6.7198917, 38.9213889, -77.0655556, new DateTime(1987, 4, 10, 19, 21, 0), out alt, out az);
            Assert.Equal(15.1249, alt, 2);
            Assert.Equal(248.0337, az, 2);
        }

        [Fact]
        public void MoonPhasesNutationAndApparentPlace()
        {
            // 49.a: new Moon 1977 Feb 18 3:37:42 TD.
            DateTime newMoon, fullMoon;
            xephem.GetMoonPhases(new DateTime(1977, 2, 15), out newMoon, out fullMoon);
            Assert.InRange((newMoon - new DateTime(1977, 2, 18, 3, 37, 42)).TotalMinutes, -10, 10);
            Assert.InRange((fullMoon - newMoon).TotalDays, 13.5, 16);

            // 22.a: 1987 Apr 10 0h.
            double dPsi, dEps, eps;
            AstroUtilities.Nutation(2446895.5, out dPsi, out dEps, out eps);
            Assert.InRange(dPsi, -3.788 - 0.5, -3.788 + 0.5);
            Assert.InRange(dEps, 9.443 - 0.5, 9.443 + 0.5);
            Assert.Equal(23.4435694, eps * 180 / System.Math.PI, 4);

            // 23.a: theta Persei at 2028 Nov 13.19, proper motion 0.03425 s and -0.0895" a year.
            var arcsec = System.Math.PI / 180 / 3600;
            var ra = 41.0499417 * System.Math.PI / 180;
            var dec = 49.2284667 * System.Math.PI / 180;
            AstroUtilities.ApparentStarPosition(ref ra, ref dec, 0.03425 * 15 * arcsec, -0.0895 * arcsec, 2000, 2462088.69);
            Assert.InRange(ra * 180 / System.Math.PI, 41.5599583 - 0.0005, 41.5599583 + 0.0005);
            Assert.InRange(dec * 180 / System.Math.PI, 49.3520694 - 0.0005, 49.3520694 + 0.0005);
        }

        [Fact]
        public void ConstellationOfAPlace()
        {
            string abbreviation;
            Assert.Equal("Leo", AstroUtilities.GetConstellation(10.0, 20.0, out abbreviation));
            Assert.Equal("Mensa", AstroUtilities.GetConstellation(5.5, -70.0, out abbreviation));
            Assert.Equal("Men", abbreviation);
        }

        /// <summary>
        /// tests/data/occelmnt_sample.txt: a made-up asteroid passing a J2000 star at 10h, +20°
        /// on 2024 Mar 15 at 20h UT, shadow axis 0.1 Earth radii north of the Earth's centre,
        /// moving east, 100 km wide. Expected places come from intersecting that axis with the
        /// WGS84 ellipsoid, with the star's place of date (19.88483°, RA +0.33395°) taken from
        /// the astronomy-engine library.
        /// </summary>
        [Fact]
        public void OccelmntBlockGivesPathCentreLimitsAndDistances()
        {
            var occ = new Occelmnt(File.ReadAllLines(DataFile("occelmnt_sample.txt")));
            Assert.True(occ.IsValid);
            Assert.Equal(1234, occ.AsteroidNumber);
            Assert.Equal("Testasteroid", occ.AsteroidName);
            Assert.Equal(new DateTime(2024, 3, 15, 20, 0, 0), occ.EventDateTime);
            Assert.Equal(2 * occ.EarthSemiDuration, (occ.EventDateTimeTo - occ.EventDateTimeFrom).TotalHours, 4);
            Assert.InRange(occ.FPlaneDec, 19.88483 - 0.003, 19.88483 + 0.003);

            bool valid;
            double lat, lon;
            FundPlane.CentrePathByTime(occ, 0, 0, out valid, out lat, out lon);
            Assert.True(valid);
            Assert.InRange(lat, 25.7780 - 0.01, 25.7780 + 0.01);
            Assert.InRange(lon, 36.4233 - 0.01, 36.4233 + 0.01);
            FundPlane.CentrePathByTime(occ, 0, -1, out valid, out lat, out lon);
            Assert.InRange(lat, 26.2319 - 0.01, 26.2319 + 0.01);
            FundPlane.CentrePathByTime(occ, 0, 1, out valid, out lat, out lon);
            Assert.InRange(lat, 25.3245 - 0.01, 25.3245 + 0.01);
            // A line one shadow radius out lies half the (augmented) diameter further on the plane.
            Assert.Equal(FundPlane.GetFPDistanceForTime(occ, 36.4233, 25.7780, 0, 0) + occ.AsteroidDiameterAugmented / 2,
                FundPlane.GetFPDistanceForTime(occ, 36.4233, 25.7780, 1, 0), 3);

            // A site on the north limit is half the 100 km width from the centre line, one on the
            // south limit as far on the other side; the star stands high for both.
            var north = occ.GetInterpolatedValueByLongAndLat(36.4233, 26.2319);
            var south = occ.GetInterpolatedValueByLongAndLat(36.4233, 25.3245);
            Assert.InRange(System.Math.Abs(north.MinDistance), 49, 51);
            Assert.InRange(System.Math.Abs(south.MinDistance), 49, 51);
            Assert.True(north.MinDistance * south.MinDistance < 0);
            Assert.InRange(north.StarAltitude, 80, 90);
            Assert.False(double.IsNaN(north.MoonAltitude));
        }

        /// <summary>
        /// The same block as a feed delivers it: ParseOCCELMNT puts it into the DataEntry, the
        /// entry is stored, and the event reads it back; then the closest positions as
        /// EventsFilter asks for them. Sites on the north and south limits are about 50 km from
        /// the centre line on opposite sides, and next to the limit they stand on.
        /// </summary>
        [Fact]
        public void PathDistancesOfAnEventForSitesNorthAndSouth()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<DataEntry Id='OCC-1234' TimeStamp='3/1/2024 10:00:00'/>");
            var parse = new ParseOCCELMNT();
            parse.SetParameterValue("DataEntryXmlElement", doc.DocumentElement);
            parse.SetParameterValue("TextData", File.ReadAllText(DataFile("occelmnt_sample.txt")));
            parse.Invoke();
            Assert.True((bool)parse.GetParameterValue("IsSectionFound"));
            DataManager.Instance.SaveDataEntry("AstronomyTests", doc);
            var evt = new EventEntry("AstronomyTests", 1, "OCC-1234", 0, DateTime.Now, DateTime.Now.AddDays(30));
            Assert.Equal("(1234) Testasteroid", evt.AsteroidName);

            var interpolator = new PathInterpolator(evt);
            var north = interpolator.GetClosestPositionToLatLongAtMinAltitude(36.4233, 26.2319, evt, 10);
            var south = interpolator.GetClosestPositionToLatLongAtMinAltitude(36.4233, 25.3245, evt, 10);
            Assert.InRange(north.ClosestCenterPosition.Latitude, 25.7766 - 0.005, 25.7766 + 0.005);
            Assert.InRange(north.ClosestCenterPosition.Longitude, 36.4233 - 0.01, 36.4233 + 0.01);
            Assert.InRange(north.ClosestCenterPosition.UT, new DateTime(2024, 3, 15, 19, 59, 50), new DateTime(2024, 3, 15, 20, 0, 10));
            Assert.InRange(System.Math.Abs(north[0].OnEarthDistance), 50, 51);
            Assert.InRange(System.Math.Abs(south[0].OnEarthDistance), 50, 51);
            Assert.True(north[0].OnEarthDistance * south[0].OnEarthDistance < 0);
            // North is the left limit (-1), south the right one (1); the other limit is a path width away.
            Assert.InRange(north[-1].TravelDistanceFromObserver, 0, 0.5);
            Assert.InRange(north[1].TravelDistanceFromObserver, 99, 102);
            Assert.InRange(south[1].TravelDistanceFromObserver, 0, 0.5);
            Assert.InRange(north[0].ObserverStarAltitude, 80, 90);
        }

        /// <summary>
        /// A path given as Path nodes, for an event late on the last day of a month: the path
        /// times past midnight, written from 24 hours on, fall on the first of the next month.
        /// </summary>
        [Fact]
        public void PathTimesPastMidnightAtAMonthEndFallOnTheNextMonth()
        {
            var doc = new XmlDocument();
            doc.LoadXml("<DataEntry Id='PATH-1' TimeStamp='1/1/2024 10:00:00' EventTimeFrom='2024-01-31T23:55:00' EventTimeTo='2024-02-01T00:05:00'>" +
                "<Path UT='23 59 00'><Center Longitude='10' Latitude='20'/></Path>" +
                "<Path UT='24 01 00'><Center Longitude='11' Latitude='20'/></Path></DataEntry>");
            DataManager.Instance.SaveDataEntry("AstronomyTests", doc);
            var evt = new EventEntry("AstronomyTests", 2, "PATH-1", 0, DateTime.Now, DateTime.Now.AddDays(30));

            var interpolator = new PathInterpolator(evt, true);
            Assert.Equal(2, interpolator.PathEntries.Count);
            Assert.Equal(new DateTime(2024, 2, 1, 0, 1, 0), interpolator.PathEntries.Last.Value.UT);
        }

        [Fact]
        public void ChanceOfSeeingTheOccultation()
        {
            // 100 km path, 20 km sigma: the centre line sees it unless the path is off by more
            // than 2.5 sigma; a site on the edge has about even chances.
            Assert.Equal(0.98758, NormalPDF.SingleObserverProbability(0, 100, 20), 4);
            Assert.Equal(0.5, NormalPDF.SingleObserverProbability(50, 100, 20), 4);
            Assert.Equal(0.0062, NormalPDF.SingleObserverProbability(100, 100, 20), 4);
            Assert.Equal(99, NormalPDF.GetEventRank(0.2));
        }

        [Fact]
        public void SexagesimalTextBothWays()
        {
            Assert.Equal("10h 30m 45.0s", AstroConvert.ToStringValue(10.5125, "HHh MMm SS.Ts"));
            Assert.Equal("-05° 15' 00\"", AstroConvert.ToStringValue(-5.25, "+DD° MM' SS\""));
            Assert.Equal("02:00:00", AstroConvert.ToStringValue(1.9999999, "HH:MM:SS"));

            double value;
            int parsedTo;
            Assert.True(AstroConvert.ReadObserverCoord("+12 30 36", true, out value, out parsedTo));
            Assert.Equal(12.51, value, 9);
            Assert.Equal(3, parsedTo);
            Assert.True(AstroConvert.ReadObserverCoord("-0:30", true, out value, out parsedTo));
            Assert.Equal(-0.5, value, 9);
            Assert.False(AstroConvert.ReadObserverCoord("12.5", true, out value, out parsedTo));
            Assert.False(AstroConvert.ReadObserverCoord("+12 x", true, out value, out parsedTo));
        }

        [Fact]
        public void BinaryAsteroidList()
        {
            // The repeated Sylvia line ends the reading: Elektra, after it, is not taken.
            DoubleAsteroidEntry.DOUBLE_ASTEROIDS_FILE_NAME = DataFile("DoubleAsteroids.txt");
            int distance;
            Assert.True(DoubleAsteroidEntry.FurtherestSateliteDistance(87, out distance));
            Assert.Equal(1356, distance);
            Assert.True(DoubleAsteroidEntry.FurtherestSateliteDistance(4337, out distance));
            Assert.Equal(-1, distance);
            Assert.False(DoubleAsteroidEntry.FurtherestSateliteDistance(130, out distance));
            Assert.True(DoubleAsteroidEntry.IsDoubleAsteroid(0, "2009 ab").Suspected);
        }
    }

    /// <summary>
    /// tests/data/UserHorizon.txt, beside the program as UserHorizon reads it, for the home site
    /// saved as "Home": 10° all round, an oak at 40° from azimuth 90 to 110.
    /// </summary>
    [Collection("OWConfig")]
    public class UserHorizonTests
    {
        private static readonly string s_File = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + @"\UserHorizon.txt");

        /// <summary>The settings with the home site saved as "Home".</summary>
        private static OWConfig HomeSavedAsHome()
        {
            OWConfig cfg = OWConfig.Instance;
            cfg.Load();
            SiteEntry home = new SiteEntry();
            home.Name = "Home";
            cfg.SavedSites.Add(home);
            cfg.HomeSite.SetSameSiteAs(home);
            return cfg;
        }

        /// <summary>Reads UserHorizon.txt again, as a start does.</summary>
        private static void ReadHorizon()
        {
            typeof(UserHorizon).GetField("Instance").SetValue(null, Activator.CreateInstance(typeof(UserHorizon), true));
        }

        [Fact]
        public void StarAgainstTheUserHorizonOfTheHomeSite()
        {
            OWConfig cfg = HomeSavedAsHome();
            cfg.ThresholdStarAltitude = 5;
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "UserHorizon.txt"), s_File, true);
            // The horizon is read when UserHorizon is first used; another test may have used it already.
            ReadHorizon();

            Assert.True(UserHorizon.Instance.IsDefinedForCurrentSite);
            string comment;
            Assert.Equal(HorizonCheckResult.Obstructed, UserHorizon.Instance.CheckUserHorizon(30, 100, cfg.ThresholdStarAltitude, out comment));
            Assert.Contains("Oak tree", comment);
            Assert.Equal(HorizonCheckResult.Obstructed, UserHorizon.Instance.CheckUserHorizon(5, 200, cfg.ThresholdStarAltitude, out comment));
            Assert.Equal(HorizonCheckResult.OK, UserHorizon.Instance.CheckUserHorizon(20, 200, cfg.ThresholdStarAltitude, out comment));
            Assert.Null(comment);
            // 3° above the horizon, inside the 5° threshold: how close counts as nearly obstructed is a setting.
            cfg.UserHorizonWarnCloseToObstruct = 3;
            Assert.Equal(HorizonCheckResult.CloseToBeObstructed, UserHorizon.Instance.CheckUserHorizon(13, 200, cfg.ThresholdStarAltitude, out comment));
            Assert.StartsWith("3° from user horizon obstruction.", comment);
            cfg.UserHorizonWarnCloseToObstruct = 2;
            Assert.Equal(HorizonCheckResult.TooClose, UserHorizon.Instance.CheckUserHorizon(13, 200, cfg.ThresholdStarAltitude, out comment));

            // Another configuration with comments of its own before it leaves the oak's comment in place.
            File.WriteAllText(s_File, "Name = Other\n0,20 # Wall\n360,20 # Wall\n" + File.ReadAllText(s_File));
            ReadHorizon();
            Assert.Equal(HorizonCheckResult.Obstructed, UserHorizon.Instance.CheckUserHorizon(30, 100, cfg.ThresholdStarAltitude, out comment));
            Assert.Contains("Oak tree", comment);

            // A home site with no configuration in the file is not checked.
            SiteEntry other = new SiteEntry();
            other.Name = "Away";
            cfg.SavedSites.Add(other);
            cfg.HomeSite.SetSameSiteAs(other);
            Assert.False(UserHorizon.Instance.IsDefinedForCurrentSite);
            Assert.Equal(HorizonCheckResult.OK, UserHorizon.Instance.CheckUserHorizon(5, 200, cfg.ThresholdStarAltitude, out comment));
            cfg.Load();
        }

        /// <summary>
        /// At the first start, with no UserHorizon.txt, the template is written for the user to edit,
        /// named after the home site's saved site, with an open horizon that the next start reads.
        /// </summary>
        [Fact]
        public void FirstStartWritesAnOpenHorizonTemplateForTheHomeSite()
        {
            OWConfig cfg = HomeSavedAsHome();
            File.Delete(s_File);
            typeof(UserHorizon).TypeInitializer.Invoke(null, null);
            Assert.Contains("Name = Home", File.ReadAllText(s_File));

            // The next start reads it.
            ReadHorizon();
            Assert.True(UserHorizon.Instance.IsDefinedForCurrentSite);
            string comment;
            Assert.Equal(HorizonCheckResult.OK, UserHorizon.Instance.CheckUserHorizon(20, 200, cfg.ThresholdStarAltitude, out comment));
            File.Delete(s_File);
            cfg.Load();
        }
    }
}
