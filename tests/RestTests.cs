/*
 * Checks several separate data paths. Past observations come back from a planner service proxy,
 * are deflated and unpacked into event records, and are reduced to chords and plotted. A mutual
 * event of Jupiter's moons is included or dropped depending on the site, drawn as a bar, and
 * printed. Community data is copied into an entry, the events cache is written and read back, and
 * a shift is measured between two saved prediction versions. Parser patterns are loaded from the
 * registry. Deflate64 and SaveOccelmntVersion prepare inputs in the form the production code reads
 * them. The tests share saved entries and static state, such as Event.CachedEvents, the home site
 * and the parser settings, and the ones that change them restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using AlriLin.Core.Data;
using AlriLin.Core.Events;
using AlriLin.Core.Gatherer;
using Microsoft.Win32;
using OccultWatcher.Config;
using OccultWatcher.Core.Events;
using OccultWatcher.Feeds;
using OccultWatcher.LinOccult;
using OccultWatcher.Math;
using OccultWatcher.Occult;
using OccultWatcher.Planning;
using OccultWatcher.WI_Alert.Core.Events;
using OccultWatcher.Workers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Past observations, planet-satellite mutual events, the Meade SAO list, community event data,
    /// the events cache and the LinOccult parser settings.
    /// </summary>
    [Collection("DataManager")]
    public class RestTests
    {
        /// <summary>
        /// The planner service as Service calls it; it answers only the past-observation queries,
        /// the way the web service does (the V2 proxy has no such call, and V3 answers cannot be
        /// read without the redacted key).
        /// </summary>
        private class PastObservationsService : RealProxy
        {
            /// <summary>
            /// The text returned for every past-observation query other than the count query.
            /// </summary>
            private readonly string m_Reply;
            public PastObservationsService(string reply) : base(typeof(IPlannerServiceProxy)) { m_Reply = reply; }
            /// <summary>
            /// A call to GetExtraInformation whose first argument is "rep-obs-cnt" returns "1". Any
            /// other GetExtraInformation call returns the reply, and every other method returns
            /// null. There are no out arguments.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                IMethodCallMessage call = (IMethodCallMessage)msg;
                object result = call.MethodName == "GetExtraInformation" ? ("rep-obs-cnt".Equals(call.InArgs[0]) ? "1" : m_Reply) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// Raw deflate, then Base64. The DeflateStream leaves the MemoryStream open and is disposed
        /// first so that its last block is flushed before ToArray reads the bytes.
        /// </summary>
        private static string Deflate64(string text)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (DeflateStream z = new DeflateStream(ms, CompressionMode.Compress, true))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    z.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        // Three observers 20 km apart across a shadow moving east-west, each timing a 3 s chord.
        private const string ARCHIVE =
            "<Observations><EventRecord>" +
            "<Header1 a='Testasteroid' b='1234' y='2024' p='3' e='15' r='6' s='0' t='0' j='true' g='20' h='0' i='0' o='20' k='2' f='0' d='0' c='0' q='4' />" +
            "<Header2 a='0' b='0' c='40' d='30' e='20' f='false' g='40' /><Header3 /><Observations>" +
            "<ObserverLine a='1' b='North' c='36.42' d='25.96' e='100' f='3' i='D' j='20' o='R' p='20.000833' />" +
            "<ObserverLine a='2' b='Middle' c='36.42' d='25.78' e='100' f='3' i='D' j='20' o='R' p='20.000833' />" +
            "<ObserverLine a='3' b='South' c='36.42' d='25.60' e='100' f='3' i='D' j='20' o='R' p='20.000833' l='true' k='0.5' />" +
            "</Observations></EventRecord></Observations>";

        [Fact]
        public void PastObservationsOfAnAsteroidAreReadAndTheirChordsPlotted()
        {
            // Created without running its constructor, so Service does no setup of its own. The
            // private proxy field and the public IsConnectionAvailable field are then set by hand.
            Service service = (Service)FormatterServices.GetUninitializedObject(typeof(Service));
            typeof(Service).GetField("m_ServiceProxy", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(service, new PastObservationsService("2024-03-16:" + Deflate64(ARCHIVE)).GetTransparentProxy());
            typeof(Service).GetField("IsConnectionAvailable").SetValue(service, true);

            DateTime lastObs;
            // The count is asked for first, and its answer of "1" is passed to the fetch. The
            // reply gives the last observation date before the colon and the compressed archive
            // after it.
            List<EventRecord> records = service.GetOccObsForAsteroid(1234, "Testasteroid", service.GetOccObsCountForAsteroid(1234, "Testasteroid"), out lastObs);
            Assert.Equal(new DateTime(2024, 3, 16), lastObs);
            EventRecord record = Assert.Single(records);
            Assert.Equal(3, record.Observations.Count);
            Assert.Equal(40, record.Header2.X_Dia);
            Assert.True(record.Observations[2].Accuracy_D_Set);

            using (Bitmap bmp = new Bitmap(400, 300))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    record.PlotEvent(g, bmp.Width, bmp.Height, 0, false);
                int drawn = 0;
                // Every second pixel in both directions is sampled, which is 200 × 150 = 30000
                // points. The range below requires something drawn, but not the whole image.
                for (int x = 0; x < bmp.Width; x += 2)
                    for (int y = 0; y < bmp.Height; y += 2)
                        if (bmp.GetPixel(x, y).ToArgb() != Color.FromArgb(45, 45, 45).ToArgb())
                            drawn++;
                Assert.InRange(drawn, 50, 20000);
            }
            Assert.Equal(3, record.Header3.Number_Chords);
            // The sites are 20 km apart on the ground; seen from the star (about 35 degrees up, 4 h west)
            // that is about 18.4 km across the track. The middle chord crosses the centre.
            Assert.InRange(System.Math.Abs(record.Observations[1].Yat0), 0, 1);
            Assert.InRange(System.Math.Abs(record.Observations[0].Yat0), 17, 20);
            // The two outer chords lie on opposite sides of the centre, so their Yat0 values have
            // opposite signs.
            Assert.True(record.Observations[0].Yat0 * record.Observations[2].Yat0 < 0);
            // After sorting with mode 1, the middle observer is in the middle position.
            record.SortObservers(1);
            Assert.Equal("Middle", record.Observations[1].ObserverID);
            Assert.NotEqual("Middle", record.Observations[0].ObserverID);
        }

        /// <summary>
        /// Builds a saved entry whose attribute names the handler class, with the plot text in
        /// RawSatData as Base64 of ASCII.
        /// </summary>
        private static XmlDocument JupiterMutualEvent(string id)
        {
            StringBuilder plot = new StringBuilder("a\nb\nc\n51.5\n");
            // Eleven rows. The sixth has 0.3 in its third field instead of -1, and the last field
            // runs from -1.0 to 1.0 in steps of 0.2.
            for (int i = 0; i < 11; i++)
                plot.AppendFormat("0.5|0.7|{0}|{1}|0\n", i == 5 ? "0.3" : "-1", (i - 5) * 0.2);
            plot.Append("x\n300#200|360#160|420#200|360#240\n\n\n3|2\nFalse|True|True\n360|360|520\n200|200|200\nJupiter|Io|Europa\n");
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(string.Format(
                "<DataEntry Id='{0}' TimeStamp='12/1/2024 10:00:00' __ow_event_handler='OccultWatcher.Feeds.SatWatcherHandler' Planet='Jupiter' AsteroidName='Io (I)' StarName='Europa (II)' " +
                "Type='occ' SubType='partial' Sat1Mag='5.0' Sat2Mag='5.3' PlanetMag='-2.8' MagnitudeDrop='0.4' MaxDuration='300' StarRA='4.88' StarDE='22.0' " +
                "EventTimeFrom='2024-12-07T00:00:00' EventTimeTo='2024-12-07T00:10:00' MinSepar='0' PlSepar='90' PlDia='47' T2='00 02 30' T4='00 05 00' T6='00 07 30' RawSatData='{1}' />",
                id, Convert.ToBase64String(Encoding.ASCII.GetBytes(plot.ToString()))));
            return doc;
        }

        /// <summary>
        /// An event of Jupiter's moons as the SatWatcher feed stores it: the event names its
        /// handler, which decides for each site. Jupiter (RA 4.9h, Dec +22) is near the meridian of
        /// Greenwich at 0h UT on 2024 Dec 7 (opposition) and below the horizon on the other side
        /// of the Earth.
        /// </summary>
        [Fact]
        public void JupiterMutualEventIsKeptWhereThePlanetIsUpAndDroppedWhereItIsSet()
        {
            DataManager.Instance.SaveDataEntry("SatWatcher", JupiterMutualEvent("SAT-1"));
            EventEntry evt = new EventEntry("SatWatcher", 1, "SAT-1", 0, DateTime.Now, DateTime.Now.AddDays(30));
            IEventEntryHandler handler = evt.Handler;
            Assert.IsType<SatWatcherHandler>(handler);

            NonAsteroidalEventPositions up, set;
            FundamentalPlanPosition fp;
            // Latitude 51.5, longitude 0 gives a site where the planet is up, and the midpoint of
            // the event is reported.
            Assert.True(handler.ShouldIncludeEvent(51.5, 0, out up, out fp));
            Assert.InRange(up.StarAltitude, 55, 62);
            Assert.Equal(new DateTime(2024, 12, 7, 0, 5, 0), up.EventMidTimeUT);
            // A site at longitude 180 sees the planet below the horizon for the whole event, so
            // the event is dropped.
            Assert.False(handler.ShouldIncludeEvent(-10, 180, out set, out fp));
            Assert.True(set.HighestStarAltitude < 0);
            Assert.Equal(50104, handler.ReducedStarNumber);
            Assert.Equal(30, handler.ErrorInTime);

            // A moon in front of the planet's disc (separation below the radius) is never shown.
            XmlDocument behind = JupiterMutualEvent("SAT-2");
            // 20 is less than half of the PlDia of 47, which is 23.5.
            behind.DocumentElement.SetAttribute("PlSepar", "20");
            // A handler built straight from the document, without saving the entry first.
            SatWatcherHandler hidden = new SatWatcherHandler();
            hidden.SetContext(behind);
            Assert.False(hidden.ShouldIncludeEvent(51.5, 0, out up, out fp));

            // The time-lapse bar in the list, and the details window's printed page.
            using (Bitmap bar = new Bitmap(330, 60))
            using (Graphics g = Graphics.FromImage(bar))
            {
                handler.DrawBar(g, bar.Width, bar.Height);
                // The corner keeps the ivory background, and the point near the middle shows
                // drawing.
                Assert.Equal(Color.Ivory.ToArgb(), bar.GetPixel(2, 2).ToArgb());
                Assert.NotEqual(Color.Ivory.ToArgb(), bar.GetPixel(165, 17).ToArgb());
            }
            // Reads the plot text back from the saved entry and splits it into the lines the
            // details window takes.
            string[] plotData = Encoding.ASCII.GetString(Convert.FromBase64String(evt.DataEntry.DocumentElement.GetAttribute("RawSatData"))).Split('\n');
            using (frmSatInfo frm = new frmSatInfo(plotData, 5, (SatWatcherHandler)handler))
            using (Bitmap page = new Bitmap(1100, 700))
            using (Graphics g = Graphics.FromImage(page))
            {
                g.Clear(Color.White);
                // The private print handler is called with event args that wrap the bitmap's
                // Graphics. The page is therefore drawn into the bitmap instead of being sent to a
                // printer.
                typeof(frmSatInfo).GetMethod("printDocument_PrintPage", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(frm, new object[] { null, new PrintPageEventArgs(g, new Rectangle(0, 0, 1100, 700), new Rectangle(0, 0, 1100, 700), null) });
                // The planet outline (filled in its colour) and a moon in front of it, drawn black.
                Assert.Equal(Color.Chocolate.ToArgb(), page.GetPixel(340, 200).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), page.GetPixel(360, 200).ToArgb());
            }
        }

        [Fact]
        public void CommunityEventDataFillsTheEntryKeepingItsOwnAttributes()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<DataEntry Id='C-1' AsteroidName='(1) Mine'><Old /></DataEntry>");
            // The function is looked up by its lowercase name through the provider interface.
            IExternalFunction f = ((IExternalFunctionsProvider)new ExternalFunctions()).ResolveFunction("copycommunityeventdata");
            f.SetParameterValue("DataEntryXmlElement", doc.DocumentElement);
            f.SetParameterValue("RawData", Deflate64("<Event AsteroidName='(2) Theirs' Stations='3'><Station Name='A' /></Event>"));
            f.Invoke();
            // The entry's own AsteroidName survives, the Stations attribute it lacked is added,
            // and its child content is replaced, so Old is gone.
            Assert.Equal("(1) Mine", doc.DocumentElement.GetAttribute("AsteroidName"));
            Assert.Equal("3", doc.DocumentElement.GetAttribute("Stations"));
            Assert.Equal("<Station Name=\"A\" />", doc.DocumentElement.InnerXml);
            // Invalid Base64 is rejected as soon as the parameter is set, before Invoke runs.
            Assert.Throws<FormatException>(() => f.SetParameterValue("RawData", "not base64!"));
        }

        [Fact]
        public void IncludedEventsSurviveTheDiskCache()
        {
            SaveOccelmntVersion("OCC-C1", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "occelmnt_sample.txt")));
            EventEntry evt = new EventEntry("RestTests", 7, "OCC-C1", 0, DateTime.Now, DateTime.Now.AddDays(30));
            // The closest point of the path to the site, with the star at least 10 degrees high.
            // Index 0 is the closest entry, and -1 is used below for Path1Distance.
            PathInterpolator.NewStylePathDistances closest = new PathInterpolator(evt).GetClosestPositionToLatLongAtMinAltitude(36.4233, 26.2319, evt, 10);
            // As EventsFilter hands an included event on.
            PathInterpolator.PathDistances distances = new PathInterpolator.PathDistances();
            distances.ClosestEntry = closest[0];
            distances[0] = closest[0].OnEarthDistance;
            distances.Path1Distance = closest[-1].OnEarthDistance;

            // Assigning the list writes the cache, and the getter below reads it back. The test
            // then compares each field of the stored event with the original.
            Event.CachedEvents = new List<Event> { new Event(
                new KeyValuePair<EventEntry, LimitType>(evt, LimitType.ShadowLine),
                new KeyValuePair<PathInterpolator.PathEntry, PathInterpolator.PathDistances>(distances.ClosestEntry, distances)) };
            Event cached = Assert.Single(Event.CachedEvents);
            Assert.Equal("OCC-C1", cached.m_EventEntry.DataEntryId);
            Assert.Equal("(1234) Testasteroid", cached.m_EventEntry.AsteroidName);
            Assert.Equal(LimitType.ShadowLine, cached.m_LimitType);
            Assert.Equal(distances.Path1Distance, cached.m_PathDistances.Path1Distance);
            Assert.Equal(distances.CenterDistance, cached.m_PathDistances.CenterDistance);
            Assert.Equal(distances.ClosestEntry.UT, cached.m_PathEntry.UT);

            // Overwriting the cache file with text that is not a cache makes the getter return an
            // empty list.
            File.WriteAllText(Path.GetFullPath(OWConfig.DATABASE_PATH + "\\Events.cache"), "broken");
            Assert.Empty(Event.CachedEvents);
        }

        /// <summary>
        /// Parses the text into a new entry with the given id and saves it under "RestTests".
        /// Saving the same id again gives a second version of the same prediction.
        /// </summary>
        private static void SaveOccelmntVersion(string id, string text)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<DataEntry Id='" + id + "' TimeStamp='3/1/2024 10:00:00'/>");
            ParseOCCELMNT parse = new ParseOCCELMNT();
            parse.SetParameterValue("DataEntryXmlElement", doc.DocumentElement);
            parse.SetParameterValue("TextData", text);
            parse.Invoke();
            DataManager.Instance.SaveDataEntry("RestTests", doc);
        }

        /// <summary>
        /// A feed update moves the path: Bessel Y 0.100 to 0.101 Earth radii is 6.4 km on the
        /// fundamental plane, about the same on the ground at a home site under the path, where it
        /// runs east-west with the star high in the sky.
        /// </summary>
        [Fact]
        public void ShiftBetweenPredictionVersions()
        {
            // The home site is saved here and restored in the finally block, because ComputeShift
            // measures at the configured home site.
            double lng = OWConfig.Instance.HomeSite.Longitude, lat = OWConfig.Instance.HomeSite.Latitude;
            OWConfig.Instance.HomeSite.Longitude = 36.4233;
            OWConfig.Instance.HomeSite.Latitude = 25.8;
            try
            {
                string text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "occelmnt_sample.txt"));
                SaveOccelmntVersion("OCC-S1", text);
                // A single saved version gives nothing to compare with, so HasShifted is false.
                Assert.False(ShiftCalculator.ComputeShift(new EventEntry("RestTests", 8, "OCC-S1", 0, DateTime.Now, DateTime.Now.AddDays(30))).HasShifted);

                // Only the Bessel Y value changes, from 0.10000 to 0.10100. The difference of
                // 0.001 Earth radii × about 6378 km is about 6.4 km.
                SaveOccelmntVersion("OCC-S1", text.Replace("20.00000  0.00000  0.10000", "20.00000  0.00000  0.10100"));
                ShiftCalculator.Shift shift = ShiftCalculator.ComputeShift(new EventEntry("RestTests", 8, "OCC-S1", 0, DateTime.Now, DateTime.Now.AddDays(30)));
                Assert.True(shift.HasShifted && shift.IsValid);
                Assert.InRange(shift.Value, 6.0, 7.0);
            }
            finally
            {
                OWConfig.Instance.HomeSite.Longitude = lng;
                OWConfig.Instance.HomeSite.Latitude = lat;
            }
        }

        private const string LINOCCULT_ENTRY = "Planetoid: 433 Eros\nStar: TYC 1-2-1 Mv = 10.5\nRA = 180.0 Dec = 20.5\nDiameter = 16.8\n" +
            "MaxDuration = 1.5\nBrightness = 12.1\nDelta = 0.5\nUncertainty = 0.02 (3)\nSun dist = 120\nMoon dist = 45\nMoon phase = 30\n" +
            "2024/03/15 20:00:00\n2024/03/15 20:05:00\n";

        /// <summary>
        /// Parser patterns from HKCU\Software\OccultWatcher\LinOccParser replace the built-in ones
        /// (here the asteroid label); values the key lacks keep the defaults.
        /// </summary>
        [Fact]
        public void LinOccultPatternsComeFromTheRegistry()
        {
            const string KEY = @"Software\OccultWatcher\LinOccParser";
            // With the built-in patterns the asteroid name comes out empty.
            Assert.Equal("", LinOccultEntry.Parse(LINOCCULT_ENTRY).AsteroidName);
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
                {
                    key.SetValue("AsteroidRegex", @"Planetoid:\s*.+");
                    // The patterns are read while the key is open. The parse after it picks up the
                    // new asteroid pattern, while the time pattern it does not set keeps its
                    // default.
                    LinOccParserConfig.LoadCustomParserEntries(key);
                }
                LinOccultEntry entry = LinOccultEntry.Parse(LINOCCULT_ENTRY);
                Assert.Equal("Eros", entry.AsteroidName);
                Assert.Equal(new DateTime(2024, 3, 15, 20, 5, 0), entry.EventDateToUT);
            }
            finally
            {
                // The key is deleted, recreated empty and read once more, so the parser no longer
                // uses the value written above, and then it is deleted again.
                Registry.CurrentUser.DeleteSubKeyTree(KEY, false);
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY))
                    LinOccParserConfig.LoadCustomParserEntries(key);
                Registry.CurrentUser.DeleteSubKeyTree(KEY, false);
                LinOccultEntry.Parse(LINOCCULT_ENTRY);
            }
        }
    }
}
