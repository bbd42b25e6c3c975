/*
 * Loads the video camera configuration from VideoCameras.xml and refreshes that file from the
 * update server, asking only for a copy newer than the local one. It uses each camera's colour
 * transformations to turn catalogue magnitudes into instrumental ones. CamerasConfig loads lazily
 * through PrepareVideoCameraData, which falls back to a built-in basic configuration and sorts the
 * cameras by name. CalculateInstrumentalMagnitudes drives the magnitude path: it gets the star's
 * value through CalculateInstrumentalMagnitudeStar, which first caches the star's colours in the
 * event's properties. It then transforms the asteroid's magnitude and combines both into a
 * combined magnitude and a drop. The static lock s_SyncRoot orders downloads and reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using OccultWatcher.Config;
using System.Diagnostics;
using OccultWatcher;
using Shared;
using System.Net.Cache;
using System.Net;
using AlriLin.Core.Events;
using OccultWatcher.StarCatalogues;
using OccultWatcher.StarCatalogues.UCAC4;
using OccultWatcher.WI_Alert.Core.Events;

namespace OccultWatcher.WebQueries
{
    public class VideoCameraDataManager
    {
        /// <summary>
        /// Set only by PrepareVideoCameraData; callers inside this class take s_SyncRoot before
        /// calling it.
        /// </summary>
        static VideoCameraConfig s_CamerasConfig = null;

        /// <summary>
        /// Guards both the download and write of VideoCameras.xml and the reloads of
        /// s_CamerasConfig.
        /// </summary>
        static object s_SyncRoot = new object();
        /// <summary>
        /// Event-property key that marks star colours as stored; its value is accepted as either
        /// the boolean true or the string "True", since both forms are checked everywhere it is
        /// read.
        /// </summary>
        public static string EVENT_PROPS_KEY_COLOUR_AVAILABLE = "InstrMagStarDataAvailable";

        public static VideoCameraConfig CamerasConfig
        {
            get
            {
                // The null check sits outside the lock, so two threads on a first read can each
                // run PrepareVideoCameraData in turn, and the second load replaces the first.
                if (s_CamerasConfig == null)
                {
                    lock (s_SyncRoot)
                    {
                        PrepareVideoCameraData();
                    }
                }
                return s_CamerasConfig;
            }
        }

        public static void PrepareVideoCameraData()
        {
            try
            {
                string path = Path.GetFullPath(OWConfig.DATABASE_PATH + "\\VideoCameras.xml");
                XmlSerializer serializer = new XmlSerializer(typeof(VideoCameraConfig));
                using (TextReader reader = new StreamReader(path))
                {
                    s_CamerasConfig = (VideoCameraConfig)serializer.Deserialize(reader);
                }

                // A local file whose LastUpdated is earlier than the embedded configuration's date
                // is dropped in favour of the built-in basic configuration.
                if (s_CamerasConfig.LastUpdated < VideoCameraConfig.LastEmbeddedConfigDate)
                {
                    s_CamerasConfig = VideoCameraConfig.GetVeryBasicConfiguration();
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
                // Any failure, such as a missing or malformed file, also switches to the basic
                // configuration, so the sort below runs on that instead.
                s_CamerasConfig = VideoCameraConfig.GetVeryBasicConfiguration();
            }
            // Cameras end up ordered by DisplayName whichever source was loaded.
            s_CamerasConfig.VideoCameras.Sort(new VideoCameraDataComparer());
        }

        internal class VideoCameraDataComparer : Comparer<VideoCameraData>
        {
            public override int Compare(VideoCameraData x, VideoCameraData y)
            {
                // string.CompareTo compares using the current culture's rules.
                return x.DisplayName.CompareTo(y.DisplayName);
            }
        }

        /// <summary>
        /// First time app is run, the VideoCameras.xml file will not be present.
        /// We require it to update instrumental magnitudes, so let's go grab the latest one.
        /// </summary>
        public static void InitVideoCameraDataFileFirstTime()
        {
            string path = Path.GetFullPath(OWConfig.DATABASE_PATH + "\\VideoCameras.xml");
            if (!File.Exists(path))
                DownloadLatestVideoCameraDataUpdate();
        }

        public static void DownloadLatestVideoCameraDataUpdate()
        {
            // The download and the reload each take s_SyncRoot separately, and the reload reads
            // whatever file is on disk afterwards, whether or not anything was downloaded.
            DownloadLatestVideoCameraDataUpdate_DownloadOnly();
            lock (s_SyncRoot)
            {
                PrepareVideoCameraData();
            }
        }

        private static void DownloadLatestVideoCameraDataUpdate_DownloadOnly()
        {
            lock (s_SyncRoot)
            {
                VideoCameraConfig tempCamerasConfig = null;
                XmlSerializer serializer = new XmlSerializer(typeof(VideoCameraConfig));
                // Default If-Modified-Since value; a readable local file replaces it with its own
                // LastUpdated.
                DateTime lastKnownDBUpdate = new DateTime(2013, 1, 1);

                string path = Path.GetFullPath(OWConfig.DATABASE_PATH + "\\VideoCameras.xml");
                if (File.Exists(path))
                {
                    try
                    {
                        using (TextReader reader = new StreamReader(path))
                        {
                            tempCamerasConfig = (VideoCameraConfig)serializer.Deserialize(reader);
                        }

                        if (tempCamerasConfig != null)
                            lastKnownDBUpdate = tempCamerasConfig.LastUpdated;
                    }
                    catch(Exception ex)
                    {
                        Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
                        // For future reference, this can only mean that the app is getting loaded for the first time, and we still don't have
                        // the information from the server about the whole catalogue of Video Cameras supported.
                        try
                        {
                            // An unreadable file is overwritten with the basic configuration, so
                            // later loads find a parseable file. lastKnownDBUpdate keeps its
                            // default, and errors during this rewrite are ignored.
                            tempCamerasConfig = VideoCameraConfig.GetVeryBasicConfiguration();
                            using (TextWriter writer = new StreamWriter(path))
                            {
                                serializer.Serialize(writer, tempCamerasConfig);
                            }
                        }
                        catch { }
                    }
                }

                Uri url = new Uri(OWConfig.Instance.UpdateLocation + "/VideoCameras.xml");
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.Method = "GET";
                // HttpWebRequest.Timeout is in milliseconds, so this allows 30 seconds.
                httpWebRequest.Timeout = 30000;
                httpWebRequest.Proxy = AlriLin.Core.Gatherer.WebProxy.Proxy;
                // Revalidate makes any cached copy be checked with the server rather than served
                // directly.
                httpWebRequest.CachePolicy = new HttpRequestCachePolicy(HttpRequestCacheLevel.Revalidate);
                // This holds unless the file's LastUpdated is DateTime.MinValue, so the server is
                // normally asked only for a copy newer than the known date.
                if (lastKnownDBUpdate != DateTime.MinValue)
                    httpWebRequest.IfModifiedSince = lastKnownDBUpdate;

                HttpWebResponse response = null;
                // The same id is passed when stopping the usage notice in the finally block below.
                InternetUsageTracker.IndicateUsingInternet(5003, "Checking for video camera data updates");
                try
                {
                    try
                    {
                        response = (HttpWebResponse)httpWebRequest.GetResponse();
                    }
                    catch (WebException ex)
                    {
                        // A 304 Not Modified reply surfaces as a WebException from GetResponse. It
                        // is recognised by its message text and ends the method with the local
                        // file untouched, while other web errors propagate to the caller.
                        if (ex.Message.IndexOf("(304)", StringComparison.InvariantCulture) != -1)    // "304: Not modified"
                            return;
                        throw;
                    }

                    // Only a 200 reply writes the file. The body is saved as text without parsing,
                    // so its content is checked only at the next PrepareVideoCameraData, which
                    // falls back to the basic configuration if it cannot be read.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            using (TextReader reader = new StreamReader(stream))
                            {
                                string fileText = reader.ReadToEnd();
                                // File.WriteAllText replaces the local file as a whole.
                                File.WriteAllText(path, fileText);
                            }
                        }
                    }
                }
                finally
                {
                    // Runs on the 304 return and on exceptions too, so the response is closed and
                    // the usage notice ended on every path.
                    if (response != null)
                        response.Close();
                    InternetUsageTracker.IndicateStoppedUsingInternet(5003);
                }
            }
        }

        #region Instrumental magnitudes

        public static bool RequiresUpdateOfColoursToCalculateInstrumentalMagnitudes(EventEntry data)
        {
            // Properties are found per script through OWProfile, then per event id; with no
            // properties, no colour update is reported as needed.
            AlriLin.Core.Profiles.GathererEvents events = OccultWatcher.Config.OWProfile.ProfileEventProps(data.ScriptName);
            AlriLin.Core.Profiles.EventProperties props = events != null ? events[data.EventId] : null;
            if (props != null)
            {
                // True when the flag is neither boolean true nor the string "True", for example
                // when it is false.
                return !true.Equals(props[EVENT_PROPS_KEY_COLOUR_AVAILABLE]) && !"True".Equals(props[EVENT_PROPS_KEY_COLOUR_AVAILABLE]);
            }
            return false;
        }

        public static double CalculateInstrumentalMagnitudeStar(double raDeg2000, double deDeg2000, double catalogueMag, EventEntry data, int selectedCameraId, bool localUCAC4, bool updateColoursIfNeeded, out TransformationContext context)
        {
            context = null;
            AlriLin.Core.Profiles.GathererEvents events = OccultWatcher.Config.OWProfile.ProfileEventProps(data.ScriptName);
            AlriLin.Core.Profiles.EventProperties props = events != null ? events[data.EventId] : null;
            if (props != null)
            {
                if (updateColoursIfNeeded)
                {
                    // Same test as RequiresUpdateOfColoursToCalculateInstrumentalMagnitudes, so
                    // colours are fetched at most once per event and the stored values are reused
                    // afterwards.
                    if (!true.Equals(props[EVENT_PROPS_KEY_COLOUR_AVAILABLE]) && !"True".Equals(props[EVENT_PROPS_KEY_COLOUR_AVAILABLE]))
                    {
                        // Colours not available yet, let's populate the event props with the colours
                        if (!localUCAC4)
                        {
                            UCAC4OnlineEntry foundStar = null;
                            UCAC4VOTABLE voTable = UCAC4VotableResolver.GetUCAC4Stars(raDeg2000, deDeg2000);
                            if (voTable != null)
                            {
                                foreach (UCAC4OnlineEntry entry in voTable.FoundStars)
                                {
                                    // A star matches when its fMag is within 0.5 of catalogueMag,
                                    // and a second match clears the choice and stops the loop.
                                    // Example: catalogueMag 11.2 with stars at 11.0 and 11.6 gives
                                    // two matches and no result.
                                    if (System.Math.Abs(entry.fMag - catalogueMag) < 0.5)
                                    {
                                        if (foundStar == null)
                                            foundStar = entry;
                                        else
                                        {
                                            // we end up tie, not worth using this entry
                                            foundStar = null;
                                            break;
                                        }
                                    }
                                }
                            }

                            // With no unique match nothing is stored and the flag stays unset, so
                            // the lookup is tried again on the next call that allows updates.
                            if (foundStar != null)
                            {
                                props[EVENT_PROPS_KEY_COLOUR_AVAILABLE] = true;
                                props["StarMagV"] = foundStar.VMag;
                                props["StarMagB"] = foundStar.BMag;
                                // Online UCAC4 Votable does not have R mag.
                                props["StarMagR"] = double.NaN;
                                props["StarMagJ"] = foundStar.JMag;
                                props["StarMagK"] = foundStar.KMag;
                                props["UCAC4Number"] = foundStar.StarName;
                                props.Save();
                                Trace.WriteLine("Retrieved Online B-V/J-K colours for 4U " + props["UCAC4Number"]);
                            }
                        }
                        else
                        {
                            IStar foundLocalStar = null;
                            StarCatalogueFacade facade = new StarCatalogueFacade(StarCatalog.UCAC4);
                            // 2.0 / 3600 is 2 arcseconds expressed in degrees.
                            var stars = facade.GetStarsInRegion(raDeg2000, deDeg2000, 2.0 / 3600, catalogueMag + 1, 2000f);
                            foreach (IStar star in stars)
                            {
                                // The local path allows a wider 1.5 magnitude difference than the
                                // online path's 0.5, with the same rule that a second match
                                // discards the choice.
                                if (System.Math.Abs(star.Mag - catalogueMag) < 1.5)
                                {
                                    if (foundLocalStar == null)
                                        foundLocalStar = star;
                                    else
                                    {
                                        // we end up tie, not worth using this entry
                                        foundLocalStar = null;
                                        break;
                                    }
                                }
                            }

                            if (foundLocalStar != null)
                            {
                                props[EVENT_PROPS_KEY_COLOUR_AVAILABLE] = true;
                                props["StarMagV"] = foundLocalStar.MagV;
                                props["StarMagB"] = foundLocalStar.MagB;
                                props["StarMagR"] = foundLocalStar.MagR;
                                props["StarMagJ"] = foundLocalStar.MagJ;
                                props["StarMagK"] = foundLocalStar.MagK;
                                props["UCAC4Number"] = foundLocalStar.GetStarDesignation(StarDesignation.UCAC4);
                                props.Save();
                                Trace.WriteLine("Retrieved B-V/J-K colours for 4U " + props["UCAC4Number"]);
                            }
                        }

                    }
                }
                // Runs even when no colours could be stored; CalculateInstrumentalMagnitude then
                // returns NaN unless a stored colour pair converts to numbers below 25.
                double instrMag = CalculateInstrumentalMagnitude(props["StarMagV"], props["StarMagB"], props["StarMagJ"], props["StarMagK"], selectedCameraId, out context);
                if (context != null)
                {
                    // CalculateInstrumentalMagnitude always assigns context before returning, so
                    // these fields are filled whenever that call returns.
                    context.StarNumber = Convert.ToString(props["UCAC4Number"]);
                    // This mirrors the availability flag, so it is true when colours were stored.
                    context.ColoursAvailable = true.Equals(props[EVENT_PROPS_KEY_COLOUR_AVAILABLE]) || "True".Equals(props[EVENT_PROPS_KEY_COLOUR_AVAILABLE]);
                }
                return instrMag;
            }

            // we can't calculate it, no props
            return double.NaN;
        }
        /// <summary>
        /// Records which colour pair produced a magnitude and the inputs it used; only the used
        /// pair's fields are set, and the others stay zero.
        /// </summary>
        public class TransformationContext
        {
            public double V;
            public double B;
            public double J;
            public double K;
            public MagnitudeColour UsedTransform;
            public string StarNumber;
            public bool ColoursAvailable;
        }
        /// <summary>
        /// Magnitudes arrive as objects because they come from event properties, where they may be
        /// doubles or strings. Any non-double is converted with the invariant culture, and a
        /// conversion error just skips that colour pair.
        /// </summary>
        public static double CalculateInstrumentalMagnitude(object magVobj, object magBobj, object magJobj, object magKobj, int selectedCameraId, out TransformationContext context)
        {
            context = new TransformationContext();
            VideoCameraData cameraData = CamerasConfig.GetVideoCameraConfigForId(selectedCameraId);
            if (cameraData != null)
            {
                // Prefer BV colour if present
                double transformedMagnitudeBV = double.NaN;
                // B-V is tried first. If its transform or values are missing, fail to convert, are
                // NaN, or are 25 or fainter, the J-K transform is tried.
                CameraColourTransformation transBV = cameraData.GetBVTransformation();
                if (transBV != null && magVobj != null && magBobj != null)
                {
                    try
                    {
                        double magV = magVobj is double ? (double)magVobj : Convert.ToDouble(magVobj, System.Globalization.CultureInfo.InvariantCulture);
                        double magB = magBobj is double ? (double)magBobj : Convert.ToDouble(magBobj, System.Globalization.CultureInfo.InvariantCulture);
                        if (!double.IsNaN(magV) && !double.IsNaN(magB) && magV < 25 && magB < 25)
                        {
                            context.B = magB;
                            context.V = magV;
                            context.UsedTransform = MagnitudeColour.BV;
                            // Example: V 10.0, B 10.8, ColourCoeff 0.5 and BVZeroPoint 0.6 give
                            // 10.0 + 0.5 × (0.8 − 0.6) = 10.1.
                            transformedMagnitudeBV = magV + transBV.ColourCoeff * ((magB - magV) - CamerasConfig.BVZeroPoint);
                            return transformedMagnitudeBV;
                        }
                    }
                    catch { }
                }
                CameraColourTransformation transJK = cameraData.GetJKTransformation();
                if (transJK != null && magJobj != null && magKobj != null)
                {
                    try
                    {
                        double magJ = magJobj is double ? (double)magJobj : Convert.ToDouble(magJobj, System.Globalization.CultureInfo.InvariantCulture);
                        double magK = magKobj is double ? (double)magKobj : Convert.ToDouble(magKobj, System.Globalization.CultureInfo.InvariantCulture);
                        if (!double.IsNaN(magJ) && !double.IsNaN(magK) && magJ < 25 && magK < 25)
                        {
                            context.J = magJ;
                            context.K = magK;
                            context.UsedTransform = MagnitudeColour.JK;
                            // V = K + cV*((J-K)-ZP)
                            double transformedMagnitudeJK = magK + transJK.ColourCoeff * ((magJ - magK) - CamerasConfig.JKZeroPoint);
                            return transformedMagnitudeJK;
                        }
                    }
                    catch { }
                }
            }
            // NaN when the camera id is unknown or neither pair is usable; context is then still
            // the new, empty instance.
            return double.NaN;
        }

        public static void CalculateInstrumentalMagnitudes(EventEntry data, LCDBEntry lcdbEntry, bool updateColoursIfNeeded, ref double starMagnitude, ref double asteroidMagnitude, ref double combinedMagnitude, ref double magnitudeDrop, ref bool usesInstrumentalStarMag, ref bool usesInstrumentalCombMag, ref bool usesInstrumentalMagDrop)
        {
            double stMag = double.NaN;
            TransformationContext context;
            try
            {
                // Right ascension is turned from hours into degrees by multiplying by 15, for
                // example 6.5 h becomes 97.5°.
                stMag = CalculateInstrumentalMagnitudeStar(data.StarRAInHours * 15, data.StarDEInDeg, data.StarMagnitude, data, OWConfig.Instance.InstumentalMagsSelectedCameraId, OWConfig.Instance.InstumentalMagsUseLocalUCAC4Catalogue, updateColoursIfNeeded, out context);
            }
            catch (Exception ex)
            {
                // A failure here is only traced and leaves stMag NaN, so every ref output keeps
                // its incoming value.
                Trace.WriteLine(ex);
            }
            if (!double.IsNaN(stMag))
            {
                // If we can get the star's instrumental magnitude, we can also transform the combined magnitude.
                usesInstrumentalStarMag = true;
                // starMagnitude is replaced even if the asteroid transform below fails; in that
                // case only usesInstrumentalStarMag is set.
                starMagnitude = stMag;

                // Without a light-curve database entry, the asteroid's B-V colour is taken as
                // 0.75.
                double colour = lcdbEntry != null ? lcdbEntry.GetEffectiveBVColour() : 0.75;    // Average
                double vEstimate = asteroidMagnitude;
                // The asteroid has only a V estimate, so B is built as V plus the colour and J and
                // K are null, leaving only the B-V transform usable. Example: V 14.0 with colour
                // 0.75 passes B 14.75.
                double astMag = CalculateInstrumentalMagnitude(vEstimate, vEstimate + colour, null, null, OWConfig.Instance.InstumentalMagsSelectedCameraId, out context);
                if (!double.IsNaN(astMag))
                {
                    asteroidMagnitude = astMag;
                    // We're happy to use instrumental magnitudes, since we've now transformed everything.
                    usesInstrumentalMagDrop = true;
                    usesInstrumentalCombMag = true;
                    // Brightnesses add as fluxes: each magnitude m becomes 10^(m/−2.5), and the
                    // sum is turned back into a magnitude. Example: star 10.0 and asteroid 12.5
                    // give fluxes 1e-4 and 1e-5, a combined magnitude of about 9.90 and a drop of
                    // about 2.60.
                    combinedMagnitude = -2.5 * System.Math.Log10(System.Math.Pow(10, asteroidMagnitude / -2.5) + System.Math.Pow(10, starMagnitude / -2.5));
                    magnitudeDrop = asteroidMagnitude - combinedMagnitude;
                }
            }
        }

        #endregion
    }
}
