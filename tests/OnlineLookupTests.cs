/*
 * Starts a local HTTP server on a free loopback port, serving a temporary copy of data/server, and
 * points the program's service addresses at it. The lookup code under test then runs unchanged
 * against canned responses. One fixture serves the whole test class, and each test's constructor
 * re-points the settings, because some tests aim them at a closed port to exercise the failure
 * paths. Weather requests have no address setting, so a registered request creator sends their
 * fixed prefix through the server as a proxy. The tests check the parsed results: catalogue
 * cross-references and fields, UCAC4 magnitudes, forecasts, the light-curve database, marker
 * images, small-body pages and instrumental magnitudes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;
using OccultWatcher.Config;
using OccultWatcher.Planning;
using OccultWatcher.StarCatalogues;
using OccultWatcher.StarCatalogues.UCAC4;
using OccultWatcher.WebQueries;
using OccultWatcher.Workers;
using StandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The stand-in server with the VizieR, small-body and weather services, on a free
    /// 127.0.0.1 port, serving a copy of data/server; the program is pointed at it through its
    /// settings. The weather service has no setting: its fixed address goes through the stand-in as
    /// the proxy, as http_proxy sends it.
    /// </summary>
    public class StandInFixture : IDisposable
    {
        /// <summary>
        /// Gives the tests BaseUrl, for re-pointing the settings, and DataFolder, where some tests
        /// drop extra files for the server to hand out.
        /// </summary>
        internal readonly StandInServer Server;
        /// <summary>
        /// Static because the prefix registration is process-wide and made once; each fixture only
        /// moves Target through PointAt.
        /// </summary>
        private static readonly Redirect s_Weather = new Redirect();

        /// <summary>
        /// Request factory that keeps the requested URI but adds a proxy. The request then reaches
        /// the local server with the original absolute address on its request line.
        /// </summary>
        private class Redirect : IWebRequestCreate
        {
            internal Uri Target;
            public WebRequest Create(Uri uri)
            {
                // CreateDefault picks its creator by scheme alone, so this call does not come back
                // into this creator for the registered prefix.
                WebRequest request = WebRequest.CreateDefault(uri);
                request.Proxy = new WebProxy(Target);
                return request;
            }
        }

        static StandInFixture()
        {
            // The static constructor runs once per process, while the fixture constructor may run
            // once per test class that uses it.
            WebRequest.RegisterPrefix("http://7timer.y234.cn/", s_Weather);
        }

        public StandInFixture()
        {
            // Each fixture gets its own uniquely named folder, so tests that write into it (the
            // zip and marker images) never change data/server, and Dispose removes everything.
            string data = Path.Combine(Path.GetTempPath(), "ow-server-" + Guid.NewGuid().ToString("N"));
            foreach (string file in Directory.GetFiles("data/server", "*", SearchOption.AllDirectories))
            {
                // Strips the source prefix, which has the same length with either separator, so
                // subfolders such as OccultPlanner keep their relative place in the copy.
                string target = Path.Combine(data, file.Substring("data/server/".Length));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            Server = new StandInServer(FreePort(), data);
            Server.AddHandler(new VizierHandler());
            Server.AddHandler(new SmallBodyHandler());
            Server.AddHandler(new WeatherHandler());
            Server.Start();
            PointAt(Server.BaseUrl);
        }

        internal static int FreePort()
        {
            // Binding to port 0 lets the system pick an unused port; stopping the listener frees
            // it for the server. The failure tests use the same call to get an address that
            // nothing listens on.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>Every service address of the settings (and the weather's) to baseUrl.</summary>
        internal static void PointAt(string baseUrl)
        {
            OWConfig.Instance.VizierUrl = baseUrl + "viz-bin/votable";
            OWConfig.Instance.JPLSmallBodyDBUrl = baseUrl + "sbdb.cgi";
            OWConfig.Instance.PlannerWebServiceUrl = baseUrl + "OccultPlanner/Service.asmx";
            s_Weather.Target = new Uri(baseUrl);
        }

        public void Dispose()
        {
            Server.Dispose();
            // Runs after the server is disposed, so the server no longer holds the files it
            // served.
            Directory.Delete(Server.DataFolder, true);
        }
    }

    /// <summary>
    /// Tests in one xUnit collection never run in parallel, and every class here changes the shared
    /// OWConfig.Instance.
    /// </summary>
    [Collection("OWConfig")]
    public class OnlineLookupTests : IClassFixture<StandInFixture>
    {
        private readonly StandInFixture m_Fixture;

        public OnlineLookupTests(StandInFixture fixture)
        {
            m_Fixture = fixture;
            // xUnit builds a new instance for each test, so this undoes any closed-port address
            // left by an earlier test in the class.
            StandInFixture.PointAt(fixture.Server.BaseUrl);
        }

        [Fact]
        public void NomadCrossReferenceOfAStar()
        {
            string nomad, usnob, ucac2, tycho2;
            // RA is given in hours: 5.5125 h × 15 = 82.6875°, the same star the UCAC4 tests use.
            OnlineNOMADResolver.FindCrossReference(5.5125, 22.258333, out nomad, out usnob, out ucac2, out tycho2);
            Assert.Equal(new[] { "NOMAD 1122-0091234", "USNO-B1 1122-0091234", "UCAC2 40112345", "TYC 1301-00123-1" },
                new[] { nomad, usnob, ucac2, tycho2 });

            // the same under a culture that writes decimal commas
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // Under de-DE the coordinates would format as "5,5125". Repeating the lookup shows
            // that the query text does not follow the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                OnlineNOMADResolver.FindCrossReference(5.5125, 22.258333, out nomad, out usnob, out ucac2, out tycho2);
            }
            finally
            {
                // Restored in finally so a failure cannot leave later tests running under the
                // German culture.
                Thread.CurrentThread.CurrentCulture = culture;
            }
            Assert.Equal("NOMAD 1122-0091234", nomad);

            // a Tycho-2 column without a hyphen is a Hipparcos number; "0" is no entry
            OnlineNOMADResolver.FindCrossReference(86.93912 / 15, 1.421944, out nomad, out usnob, out ucac2, out tycho2);
            // 86.93912 / 15 ≈ 5.796 h. Only NOMAD, UCAC2 and the Tycho-2/HIP slot are checked; the
            // USNO-B value is not asserted here.
            Assert.Equal(new[] { "NOMAD 0914-0067112", null, "HIP 26727" }, new[] { nomad, ucac2, tycho2 });

            // two stars within the 2" radius: ambiguous, no alias
            OnlineNOMADResolver.FindCrossReference(8.0, 9.9, out nomad, out usnob, out ucac2, out tycho2);
            // Only the NOMAD output is checked for the ambiguous position.
            Assert.Null(nomad);
        }

        [Fact]
        public void FullNomadRecordListsTheDataWithoutTheIdentifiers()
        {
            NomadVOTABLEEntry entry = OnlineNOMADResolver.GetFullNOMADRecord(5.5125, 22.258333);

            Assert.Equal("1301-00123-1", entry.Tycho2No);
            // ToDictionary throws on a repeated name, so this also shows that each data row name
            // appears once.
            Dictionary<string, NomadVOTABLEEntry.VOTABLEEntry> data = entry.Data.ToDictionary(d => d.Name);
            Assert.DoesNotContain("NOMAD1", data.Keys);
            Assert.Equal("UCAC2", data["Position Source"].Value);
            // The expected text is built with the current culture, so the record's values are
            // compared as formatted for that culture; the unit keeps its leading space.
            Assert.Equal(9.87.ToString(), data["Vmag"].Value);
            Assert.Equal(" mag", data["Vmag"].Unit);
            Assert.Equal("FK5", data["System"].Value);
            Assert.Equal("J2000", data["Equinox"].Value);
        }

        [Fact]
        public void SaoFieldIsQueriedWithAllItsOutputColumns()
        {
            // RA in hours: SAO 1 stands at 0.021238 deg, +82.69495 deg; SAO 94027 at 83 deg, +22.29 deg.
            XmlDocument field = new SAO().GetFieldByRADEC(0.021238 / 15, 82.69495, 4);

            // local-name() matches the VOTable elements whatever namespace the response declares.
            XmlNodeList names = field.SelectNodes("//*[local-name() = 'FIELD']/@name");
            Assert.Equal(new[] { "_r", "SAO", "RAB1950", "DEB1950" }, names.Cast<XmlNode>().Select(n => n.Value));
            XmlNodeList rows = field.SelectNodes("//*[local-name() = 'TR']");
            // ChildNodes[1] is the second cell of each row, the SAO column after _r. Both expected
            // rows come back in catalogue order.
            Assert.Equal(new[] { "1", "2" }, rows.Cast<XmlNode>().Select(r => r.ChildNodes[1].InnerText));
            // 83 / 15 ≈ 5.533 h. With a radius of 1 only SAO 94027 is returned.
            rows = new SAO().GetFieldByRADEC(83.0 / 15, 22.29, 1).SelectNodes("//*[local-name() = 'TR']");
            Assert.Equal(new[] { "94027" }, rows.Cast<XmlNode>().Select(r => r.ChildNodes[1].InnerText));
        }

        [Fact]
        public void Ucac4ColoursOfAStarOnline()
        {
            UCAC4VOTABLE table = UCAC4VotableResolver.GetUCAC4Stars(82.6875, 22.258333);

            Assert.Equal(2, table.FoundStars.Count);
            UCAC4OnlineEntry star = table.FoundStars[0];
            Assert.Equal("562-012345", star.StarName);
            // Exact double comparison: the parsed values must equal these literals as written in
            // the response.
            Assert.Equal(new[] { 9.912, 10.512, 9.870, 8.611, 8.247 }, new[] { star.fMag, star.BMag, star.VMag, star.JMag, star.KMag });
            // The second star has no B magnitude, and that comes back as NaN instead of zero.
            Assert.True(double.IsNaN(table.FoundStars[1].BMag));
        }

        [Fact]
        public void Ucac4ColoursOfAStarFromTheLocalCatalogue()
        {
            // Builds a minimal local UCAC4 tree in a unique temporary folder, removed in the
            // finally block.
            string root = Path.Combine(Path.GetTempPath(), "ucac4-" + Guid.NewGuid().ToString("N"));
            string u4b = Path.Combine(root, "u4b");
            Directory.CreateDirectory(u4b);
            // Empty first and last zone files beside z562; the test expects the location check to
            // accept a folder laid out this way.
            File.WriteAllBytes(Path.Combine(u4b, "z001"), new byte[0]);
            File.WriteAllBytes(Path.Combine(u4b, "z900"), new byte[0]);
            // zone 562 holds Dec +22.2 to +22.4; records sorted by RA
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(u4b, "z562"))))
            {
                // The first and last records bracket the target in RA by several degrees, so a
                // search in RA order has stars on both sides to pass over.
                WriteUcac4Record(w, 80.0, 22.3, 11000, 0, 0, 20000, 20000, 20000);
                WriteUcac4Record(w, 82.6875, 22.258333, 9912, 8611, 8247, 10512, 9870, 9600);
                // 0.0001° of RA × cos 22.26° ≈ 0.33″ from the target, inside the 2″ radius, but at
                // 15.5 mag it is fainter than the 10.9 limit.
                WriteUcac4Record(w, 82.6876, 22.258400, 15500, 14000, 13600, 20000, 20000, 20000);
                WriteUcac4Record(w, 90.0, 22.3, 11000, 0, 0, 20000, 20000, 20000);
            }
            try
            {
                string path = Path.Combine(root, "u4");
                // No u4 folder exists, so this check fails. Given the root, the check passes and
                // rewrites path through ref to the u4b subfolder.
                Assert.False(StarCatalogueFacade.IsValidCatalogLocation(StarCatalog.UCAC4, ref path));
                path = root;
                Assert.True(StarCatalogueFacade.IsValidCatalogLocation(StarCatalog.UCAC4, ref path));
                Assert.Equal(u4b, path);
                OWConfig.Instance.InstumentalMagsLocalUCAC4Path = path;

                // 2" around the star down to one magnitude fainter: the 15.5 mag neighbour is left out
                List<IStar> stars = new StarCatalogueFacade(StarCatalog.UCAC4).GetStarsInRegion(82.6875, 22.258333, 2.0 / 3600, 10.9, 2000f);

                IStar star = Assert.Single(stars);
                // The designation is the zone and the record's 1-based position in it: the second
                // record of z562 gives 562-000002.
                Assert.Equal("562-000002", star.GetStarDesignation(StarDesignation.UCAC4));
                // Magnitudes are stored as millimagnitudes in shorts (9912 → 9.912, r 9600 →
                // 9.600). Rounding to three places drops float conversion noise.
                Assert.Equal(new[] { 9.912, 10.512, 9.870, 9.600, 8.611, 8.247 },
                    new[] { star.Mag, star.MagB, star.MagV, star.MagR, star.MagJ, star.MagK }.Select(m => Math.Round(m, 3)));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        private static void WriteUcac4Record(BinaryWriter w, double ra, double de, short mag, short j, short k, short b, short v, short r)
        {
            // Writes one 78-byte record in the machine's byte order, leaving unset bytes zero. RA
            // is in milliarcseconds (82.6875° → 297,675,000), and Dec in milliarcseconds from the
            // south pole ((22.258333 + 90) × 3,600,000 → 404,129,999).
            byte[] record = new byte[78];
            BitConverter.GetBytes((int)Math.Round(ra * 3600000)).CopyTo(record, 0);
            BitConverter.GetBytes((int)Math.Round((de + 90) * 3600000)).CopyTo(record, 4);
            BitConverter.GetBytes(mag).CopyTo(record, 8);
            // The same value fills both magnitude slots at offsets 8 and 10; the asserts read the
            // first one as Mag.
            BitConverter.GetBytes(mag).CopyTo(record, 10);
            BitConverter.GetBytes(j).CopyTo(record, 34);
            BitConverter.GetBytes(k).CopyTo(record, 38);
            BitConverter.GetBytes(b).CopyTo(record, 46);
            BitConverter.GetBytes(v).CopyTo(record, 48);
            BitConverter.GetBytes(r).CopyTo(record, 52);
            w.Write(record);
        }

        [Fact]
        public void WeatherForATimeBetweenTwoForecastSteps()
        {
            int cloud, liftedIndex, temperature, wind;
            // 4:00 UT is nearest to the 3:00 step of the grid point nearest to Sydney
            SevenTimerWeather.WeatherForcasteForLocation(151.2, -33.9, new DateTime(2024, 1, 15, 4, 0, 0), out cloud, out liftedIndex, out temperature, out wind);
            // Output order is cloud, lifted index, temperature, wind.
            Assert.Equal(new[] { 2, -2, 21, 2 }, new[] { cloud, liftedIndex, temperature, wind });

            // 5:00 UT takes the 6:00 step; its cloud cover 5 of 8 gives 6 of 10
            SevenTimerWeather.WeatherForcasteForLocation(151.2, -33.9, new DateTime(2024, 1, 15, 5, 0, 0), out cloud, out liftedIndex, out temperature, out wind);
            Assert.Equal(new[] { 6, 2, 18, 3 }, new[] { cloud, liftedIndex, temperature, wind });

            // a time the forecast does not reach
            SevenTimerWeather.WeatherForcasteForLocation(151.2, -33.9, new DateTime(2024, 1, 16, 0, 0, 0), out cloud, out liftedIndex, out temperature, out wind);
            // Out of range, every output takes its no-value marker: int.MinValue for temperature,
            // -1 for the rest.
            Assert.Equal(new[] { -1, -1, int.MinValue, -1 }, new[] { cloud, liftedIndex, temperature, wind });
        }

        [Fact]
        public void UnreachableServicesTakeTheErrorPaths()
        {
            // Nothing listens on this fresh port. The next test's constructor re-points the
            // settings at the server.
            StandInFixture.PointAt("http://127.0.0.1:" + StandInFixture.FreePort() + "/");

            int cloud, liftedIndex, temperature, wind;
            SevenTimerWeather.WeatherForcasteForLocation(151.2, -33.9, new DateTime(2024, 1, 15, 4, 0, 0), out cloud, out liftedIndex, out temperature, out wind);
            Assert.Equal(new[] { -1, -1, int.MinValue, -1 }, new[] { cloud, liftedIndex, temperature, wind });

            // NOMAD and UCAC4 lookups answer a failed request with null, while the SAO query lets
            // the WebException through.
            Assert.Null(OnlineNOMADResolver.GetFullNOMADRecord(5.5125, 22.258333));
            Assert.Null(UCAC4VotableResolver.GetUCAC4Stars(82.6875, 22.258333));
            Assert.Throws<WebException>(() => new SAO().GetFieldByRADEC(0, 0, 4));
        }

        [Fact]
        public void LightCurveDatabaseIsDownloadedUnpackedAndRead()
        {
            // the two published files, fixed columns, parsed as the builder of LCDB-OW.zip does
            string summary = "Asteroid Lightcurve Data File: Mar 12, 2013\n" +
                SummaryLine(4, 5.342, 0.12, 0.32, ' ') + "\n" + SummaryLine(87, 5.184, 0.05, 0.57, 'B') + "\n";
            string colours = ColourHeader(4) + "\n" +
                ColourLine("Old et al. 1990", "0.780", "", "0.440") + "\n" +
                ColourLine("Newer et al. 2005", "", "", "0.420") + "\n" +
                ColourLine("Last et al. 2010", "0.720", "1.250", "0.450") + "\n" +
                ColourHeader(87) + "\n" + ColourLine("Only et al. 2001", "", "", "0.440") + "\n";
            // Fills an LCDB in memory through the same parsers the program uses on the published
            // files.
            LCDB built = new LCDB();
            AsteroidLightcurveDB.ParseLC_SUM_PUB(summary, built);
            AsteroidLightcurveDB.ParseLC_COLORINDEX_PUB(colours, built);
            // LastUpdated is taken from the date on the summary file's header line.
            Assert.Equal(new DateTime(2013, 3, 12), built.LastUpdated);

            // The zip goes into the server's OccultPlanner folder, so the download below receives
            // the database built here.
            string zip = Path.Combine(m_Fixture.Server.DataFolder, "OccultPlanner", "LCDB-OW.zip");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(archive.CreateEntry("LCDB-OW.xml").Open()))
                new XmlSerializer(typeof(LCDB)).Serialize(writer, built);

            // The asserts read LCDBDataManager.Database after this call, so the download must
            // leave the unpacked data loaded there.
            LCDBDataManager.DownloadLatestLCDBUpdate();

            LCDBEntry vesta = LCDBDataManager.Database.GetByNumber(4);
            Assert.Equal(5.342, vesta.PeriodInHours);
            // MaxAmplitude is the second amplitude column (0.32), not the first (0.12).
            Assert.Equal(0.32, vesta.MaxAmplitude);
            // The flag column: a blank gives a single body, 'B' a double.
            Assert.False(vesta.IsDouble);
            // of the references with B-V the later one is taken
            Assert.Equal("Last et al. 2010", vesta.ColourReference);
            // Vesta has B-V in the 1990 and 2010 rows; the 2005 row has V-R only. The 2010 value
            // 0.720 is used.
            Assert.Equal(0.72, vesta.GetEffectiveBVColour());
            LCDBEntry sylvia = LCDBDataManager.Database.GetByNumber(87);
            Assert.True(sylvia.IsDouble);
            // Sylvia has only V-R 0.44, so B-V is derived: (0.44 − 0.01) / 0.57 ≈ 0.754386.
            Assert.Equal((0.44 - 0.01) / 0.57, sylvia.GetEffectiveBVColour(), 6);
            // Number 5 appears in neither file, so no entry exists for it.
            Assert.Null(LCDBDataManager.Database.GetByNumber(5));
        }

        private static string SummaryLine(int number, double period, double aMin, double aMax, char flag)
        {
            // Fixed 170-column summary line: the number right-aligned in columns 0–6, the period
            // right-aligned in 11 columns from 116 (5.342 → "      5.342"), amplitudes at 148 and
            // 153, and the flag at 167.
            char[] line = new string(' ', 170).ToCharArray();
            Put(line, 0, number.ToString().PadLeft(7));
            // Invariant culture keeps a decimal point whatever culture the test runs under.
            Put(line, 116, period.ToString("0.000", System.Globalization.CultureInfo.InvariantCulture).PadLeft(11));
            Put(line, 148, aMin.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            Put(line, 153, aMax.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
            line[167] = flag;
            return new string(line);
        }

        private static string ColourHeader(int number)
        {
            // Header that starts each asteroid's block in the colour file: the number
            // right-aligned in seven columns.
            return number.ToString().PadLeft(7) + "  Asteroid";
        }

        private static string ColourLine(string reference, string bv, string br, string vr)
        {
            // Fixed 85-column colour line: the reference from 10, B-V left-aligned at 61, and B-R
            // and V-R right-aligned in seven-column fields at 68 and 75. An empty value leaves its
            // field blank.
            char[] line = new string(' ', 85).ToCharArray();
            Put(line, 10, reference);
            Put(line, 61, bv);
            Put(line, 68, br.PadLeft(7));
            Put(line, 75, vr.PadLeft(7));
            return new string(line);
        }

        private static void Put(char[] line, int at, string text)
        {
            // Overwrites the blanks in place; text running past the line's end makes CopyTo throw.
            text.CopyTo(0, line, at, text.Length);
        }

        [Fact]
        public void MapMarkerImagesAreLoadedFromThePlannerSite()
        {
            string folder = Path.Combine(m_Fixture.Server.DataFolder, "OccultPlanner");
            // Blank PNGs of different sizes, so the size of each loaded marker shows which file it
            // came from.
            using (Bitmap marker = new Bitmap(20, 34)) marker.Save(Path.Combine(folder, "marker1.png"), System.Drawing.Imaging.ImageFormat.Png);
            using (Bitmap marker = new Bitmap(24, 30)) marker.Save(Path.Combine(folder, "marker2.png"), System.Drawing.Imaging.ImageFormat.Png);

            // The responses stay open with their images; under Mono each holds one of the two
            // connections a host gets by default until it is collected.
            ServicePointManager.FindServicePoint(new Uri(m_Fixture.Server.BaseUrl)).ConnectionLimit = 3;
            GMCursorTypes cursors = new GMCursorTypes(1);
            cursors.LoadCursors();
            // Polls ImagesLoaded up to 100 × 100 ms = 10 s, because the loading finishes after
            // LoadCursors returns.
            for (int i = 0; i < 100 && !cursors.ImagesLoaded; i++) System.Threading.Thread.Sleep(100);

            Assert.True(cursors.ImagesLoaded);
            Assert.Equal(new Size(20, 34), cursors.MarkerMySubmittedStationImage.Size);
            Assert.Equal(new Size(24, 30), cursors.MarkerOtherSubmittedStationImage.Size);
        }

        [Fact]
        public void AsteroidDetailsAreReadFromItsSmallBodyPage()
        {
            SmallBodyInfo vesta = JPLSmallBodyDB.GetAsteroidInfo("4 Vesta");

            Assert.False(vesta.Error);
            Assert.Equal("Main-belt Asteroid", vesta.Classification);
            Assert.Equal("3.20", vesta.AbsoluteMagnitude);
            Assert.Equal("525.4 km", vesta.Diameter);
            Assert.Equal("5.342 h", vesta.RotationPeriod);
            Assert.Equal("1807-Mar-29", vesta.DiscoveredOn);
            Assert.Equal("H. W. Olbers at Bremen", vesta.DiscoveredBy);
            // The alternate designations keep the spaces they have on the page.
            Assert.Equal(new[] { "A807 FA ", " 1827 RA" }, vesta.AlternateDesignations);

            // Round trip through the object's own serialized form; diameter and designations must
            // survive it.
            SmallBodyInfo back = SmallBodyInfo.Deserialize(vesta.Serialize());
            Assert.Equal(vesta.Diameter, back.Diameter);
            Assert.Equal(vesta.AlternateDesignations, back.AlternateDesignations);
        }

        [Fact]
        public void MissingSmallBodyDataAndMissingBodiesGiveNA()
        {
            // a page without diameter and period
            SmallBodyInfo hencke = JPLSmallBodyDB.GetAsteroidInfo("2005");
            // Looked up by number alone. Fields the page lacks come back as "N/A".
            Assert.Equal(new[] { "12.2", "N/A", "N/A" }, new[] { hencke.AbsoluteMagnitude, hencke.Diameter, hencke.RotationPeriod });

            SmallBodyInfo none = JPLSmallBodyDB.GetAsteroidInfo("Nowhere");
            // An unknown body is no error; Error is set only when the request fails, as the
            // closed-port call below shows.
            Assert.False(none.Error);
            Assert.Equal(new[] { "N/A", "N/A", "" }, new[] { none.Classification, none.Diameter, none.DiscoveredOn });
            // the discovery section alone keeps the error's text
            Assert.NotEqual("N/A", none.DiscoveredBy);
            Assert.Null(none.AlternateDesignations);

            StandInFixture.PointAt("http://127.0.0.1:" + StandInFixture.FreePort() + "/");
            Assert.True(JPLSmallBodyDB.GetAsteroidInfo("4 Vesta").Error);
        }

        [Fact]
        public void InstrumentalMagnitudesOfAStarForACamera()
        {
            // Fetches the camera configuration from the local server; version 3 is the served
            // file's.
            VideoCameraDataManager.DownloadLatestVideoCameraDataUpdate();
            Assert.Equal(3, VideoCameraDataManager.CamerasConfig.Version);

            UCAC4OnlineEntry star = UCAC4VotableResolver.GetUCAC4Stars(82.6875, 22.258333).FoundStars[0];
            VideoCameraDataManager.TransformationContext context;

            // B-V first: V + c * ((B - V) - ZP)
            double mag = VideoCameraDataManager.CalculateInstrumentalMagnitude(star.VMag, star.BMag, star.JMag, star.KMag, 0, out context);
            Assert.Equal(MagnitudeColour.BV, context.UsedTransform);
            // 9.870 − 0.248 × (0.642 − 0.85) = 9.870 + 0.051584 = 9.921584.
            Assert.Equal(9.870 - 0.248 * ((10.512 - 9.870) - 0.85), mag, 6);

            // a camera with J-K only: K + c * ((J - K) - ZP)
            mag = VideoCameraDataManager.CalculateInstrumentalMagnitude(star.VMag, star.BMag, star.JMag, star.KMag, 7, out context);
            Assert.Equal(MagnitudeColour.JK, context.UsedTransform);
            // 8.247 + 3.010 × (0.364 + 0.17) = 8.247 + 1.60734 = 9.85434.
            Assert.Equal(8.247 + 3.010 * ((8.611 - 8.247) + 0.17), mag, 6);

            // no colours, or an unknown camera
            Assert.True(double.IsNaN(VideoCameraDataManager.CalculateInstrumentalMagnitude(double.NaN, 10.5, null, null, 0, out context)));
            Assert.True(double.IsNaN(VideoCameraDataManager.CalculateInstrumentalMagnitude(star.VMag, star.BMag, star.JMag, star.KMag, 42, out context)));
        }
    }
}
