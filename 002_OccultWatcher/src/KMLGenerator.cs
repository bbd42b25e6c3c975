/*
 * Builds map overlays for an occultation event. GenerateLinesFile computes every curve as an
 * intermediate XML document of <line> elements holding <point lat lon> children. GenerateKMLFile
 * turns selected curves into KML coordinate text inside a copy of an embedded Earth template, and
 * GenerateSkyKMLFile fills an embedded sky template and writes it to disk. Curves come either from
 * PathInterpolator's precomputed entries or, when Occelmnts data exist, from FundPlane samples by
 * time and by offset from the centre line. Recursive helpers add points wherever neighbours lie
 * farther apart than PATH_RESOLUTION, and OWConfig flags decide which optional curves exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Text;
using Shared;
using OccultWatcher.Config;
using OccultWatcher.Math;
using AlriLin.Core.Events;
using SysTrace = System.Diagnostics.Trace;

using OccultWatcher.WI_Alert.Core.Events;
using System.Xml;
using System.Diagnostics;
using OccultWatcher.Planning;


namespace OccultWatcher
{
    /// <summary>
    /// Implements IComparer&lt;XmlElement&gt; only so that the shared Instance can order terminator
    /// points by their numeric "az" attribute; all other members are static.
    /// </summary>
    class KMLGenerator: IComparer<XmlElement>
    {
        /// <summary>
        /// Codes written into each generated line's "no" attribute and parsed back by
        /// GenerateKMLFile. Offset lines use 0 to 10 and the other kinds start at 100.
        /// GenerateKMLFile has a builder only for the centre, edge, 1-sigma, 3-sigma, rise/set and
        /// synchrone codes, so Left2Sigma, Right2Sigma, the 10-path-width lines, Sunrise, Twilight
        /// and Chord are generated but dropped there.
        /// </summary>
        private enum LineType
        {
            Center = 0, LeftShadowEdge = 1, RightShadowEdge = 2, Left1Sigma = 3, Right1Sigma = 4, Left2Sigma = 5,
            Right2Sigma = 6, Left3Sigma = 7, Right3Sigma = 8, Left10PathWidths = 9, Right10PathWidths = 10, StartOnEarthLimit = 100, EndOnEarthLimit = 101,
            InShadowFromSyncrhone = 102, InShadowToSynchrone = 103, InShadowMiddleSynchrone = 104, Sunrise = 105, Twilight = 106,
            Chord = 107
        }

        /// <summary>
        /// Gap threshold compared with PathInterpolator.GetDistance results, which the verbose
        /// trace labels km. When two consecutive points are farther apart than this, the refinement
        /// helpers insert points between them. Chord lines use a fifth of it. Being a mutable
        /// static, a change applies to every later call.
        /// </summary>
        internal static double PATH_RESOLUTION = 500;

        /// <summary>
        /// Reads both embedded templates once, before any static method of the class runs. The
        /// Earth text becomes the skeleton of each GenerateKMLFile result, and the sky text is the
        /// base that GenerateSkyKMLFile fills. The nested using blocks dispose the stream, which
        /// the helper's name leaves to the caller.
        /// </summary>
        static KMLGenerator()
        {
            using (Stream streamEarth = AssemblyHelper.GetEmbededResourceStreamThatClientMustDispose("OccultWatcher", "KML.bin"))
            {
                using (TextReader readerEarth = new StreamReader(streamEarth))
                {
                    s_StartingEarthXML = readerEarth.ReadToEnd().Trim();
                }
            }
            using (Stream streamRise = AssemblyHelper.GetEmbededResourceStreamThatClientMustDispose("OccultWatcher", "SKY.bin"))
            {
                using (TextReader readerRise = new StreamReader(streamRise))
                {
                    s_StartingSkyXML = readerRise.ReadToEnd().Trim();
                }
            }
        }

        private static string s_StartingEarthXML;
        private static string s_StartingSkyXML;

        /// <summary>
        /// Comparer object used when sorting terminator points. Static field initializers run
        /// before the static constructor body, so it exists before the templates are read.
        /// </summary>
        private static KMLGenerator Instance = new KMLGenerator();

        /// <summary>
        /// Converts the intermediate document from GenerateLinesFile into KML. Each mapped line's
        /// points become a block of "lon,lat,10" tuples, and the blocks are written into the
        /// LineString coordinates of a fresh template copy, found by their Placemark's styleUrl. A
        /// null event throws ArgumentNullException. Chords may be null and are only passed through.
        /// </summary>
        public static XmlDocument GenerateKMLFile(EventEntry eventEntry, SubmittedPossion[] chords)
        {
            if (eventEntry == null) 
                throw new System.ArgumentNullException();

            string asteroidName = eventEntry.AsteroidName;
            string starName = eventEntry.StarName;
            // The start and end times are converted to local time but formatted with the invariant
            // culture's default pattern, so the description text does not vary with the machine's
            // locale settings.
            string fromDate = eventEntry.DateTimeFrom.ToLocalTime().ToString(CultureInfo.InvariantCulture);
            string toDate = eventEntry.DateTimeTo.ToLocalTime().ToString(CultureInfo.InvariantCulture);

            // Every block starts with a line break, so a line with no points still yields "\r\n"
            // rather than empty coordinates.
            StringBuilder lineCenter = new StringBuilder("\r\n");
            StringBuilder lineEdgeLeft = new StringBuilder("\r\n");
            StringBuilder lineEdgeRight = new StringBuilder("\r\n");
            StringBuilder line1SigmaLeft = new StringBuilder("\r\n");
            StringBuilder line1SigmaRight = new StringBuilder("\r\n");
            StringBuilder line3SigmaLeft = new StringBuilder("\r\n");
            StringBuilder line3SigmaRight = new StringBuilder("\r\n");
            StringBuilder lineLimitBefore = new StringBuilder("\r\n");
            StringBuilder lineLimitAfter = new StringBuilder("\r\n");
            StringBuilder lineSynchrBefore = new StringBuilder("\r\n");
            StringBuilder lineSynchrAfter = new StringBuilder("\r\n");
            StringBuilder lineSynchrMiddle = new StringBuilder("\r\n");

            XmlDocument xmlDoc = GenerateLinesFile(eventEntry, chords);

            // Each <line> is routed by its "no" code to one builder. Codes without a branch leave
            // line null, and that line's points are ignored.
            foreach (XmlNode lineNode in xmlDoc.SelectNodes("/OccultWatcher/line"))
            {
                // int.Parse throws on a missing or non-numeric "no". Any integer casts to LineType
                // even if it names no member, and then simply matches no branch.
                LineType type = (LineType) int.Parse(lineNode.Attributes["no"].Value, CultureInfo.InvariantCulture);
                StringBuilder line = null;
                if (type == LineType.Center)
                {
                    line = lineCenter;
                }
                else if (type == LineType.LeftShadowEdge)
                {
                    line = lineEdgeLeft;
                }
                else if (type == LineType.RightShadowEdge)
                {
                    line = lineEdgeRight;
                }
                else if (type == LineType.Left1Sigma)
                {
                    line = line1SigmaLeft;
                }
                else if (type == LineType.Right1Sigma)
                {
                    line = line1SigmaRight;
                }
                else if (type == LineType.Left3Sigma)
                {
                    line = line3SigmaLeft;
                }
                else if (type == LineType.Right3Sigma)
                {
                    line = line3SigmaRight;
                }
                else if (type == LineType.StartOnEarthLimit)
                {
                    line = lineLimitBefore;
                }
                else if (type == LineType.EndOnEarthLimit)
                {
                    line = lineLimitAfter;
                }
                else if (type == LineType.InShadowFromSyncrhone)
                {
                    line = lineSynchrBefore;
                }
                else if (type == LineType.InShadowToSynchrone)
                {
                    line = lineSynchrAfter;
                }
                else if (type == LineType.InShadowMiddleSynchrone)
                {
                    line = lineSynchrMiddle;
                }

                if (line != null)
                {
                    // The previous point only feeds the verbose trace of step lengths below and
                    // has no effect on the output.
                    double previousLong = double.NaN;
                    double previousLat = double.NaN;
                    foreach (XmlNode pointNode in lineNode.SelectNodes("./point"))
                    {
                        double lat = double.Parse(pointNode.Attributes["lat"].Value, CultureInfo.InvariantCulture);
                        double lon = double.Parse(pointNode.Attributes["lon"].Value, CultureInfo.InvariantCulture);
                        // NewPointElement writes NaN as "NaN", which double.Parse reads back under
                        // the invariant culture. Such points are skipped here, so the curve joins
                        // the valid points on either side of them.
                        if (!double.IsNaN(lat) && !double.IsNaN(lon))
                        {
                            // KML tuples put longitude first, then latitude, then altitude. Each
                            // tuple has six decimals and a fixed altitude of 10, one tuple per
                            // text line.
                            line.Append(string.Format(CultureInfo.InvariantCulture, "{0:f6},{1:f6},10\r\n", lon, lat));
                            if (!double.IsNaN(previousLong))
                            {
                                double dist = PathInterpolator.GetDistance(previousLong, previousLat, lon, lat);
                                if (TraceSwitches.PathBuilder.TraceVerbose)
                                {
                                    // The step length is cast to int, so a gap under one unit is
                                    // traced as 0.
                                    SysTrace.WriteLine(string.Format("[{3}] {2}km : ({0:f3}, {1:f3})", lon, lat, (int) dist, type));
                                }
                            }
                            previousLong = lon;
                            previousLat = lat;
                        }
                    }
                }
            }

            // A new document is parsed from the cached string on each call, so separate results
            // never share nodes and the template text itself is never modified.
            XmlDocument ret = new XmlDocument();
            ret.LoadXml(s_StartingEarthXML);
            XmlNamespaceManager namespaceManager = new XmlNamespaceManager(ret.NameTable);
            // The prefix is bound to this namespace URI. If the template's elements use a
            // different namespace, none of the queries below match, and the document is returned
            // without generated coordinates.
            namespaceManager.AddNamespace("kml", "http://earth.google.com/kml/2.0");

            // A template without a description element is accepted; the summary text is then
            // simply not written.
            XmlNode descriptionNode = ret.SelectSingleNode("/kml:kml/kml:Document/kml:description", namespaceManager);
            if (descriptionNode != null)
                descriptionNode.InnerText = string.Format("{0} occults {1} on {2} to {3}", asteroidName, starName, fromDate, toDate);

            // Finds the Placemark whose styleUrl text is exactly "#cp", steps up to it from the
            // styleUrl and then down to its LineString coordinates. If no such path exists, the
            // centre line is not written.
            XmlNode centreLinePath = ret.SelectSingleNode("/kml:kml/kml:Document/kml:Placemark/kml:styleUrl[text() = '#cp']/../kml:LineString/kml:coordinates", namespaceManager);
            if (centreLinePath != null)
                centreLinePath.InnerText = lineCenter.ToString();

            // Paired lines are written only when exactly two placemarks match. The first in
            // document order receives the left line and the second the right, so the template's
            // order decides the sides; any other count leaves both untouched.
            XmlNodeList edgesLinePath = ret.SelectNodes("/kml:kml/kml:Document/kml:Placemark/kml:styleUrl[text() = '#path']/../kml:LineString/kml:coordinates", namespaceManager);
            if (edgesLinePath != null && edgesLinePath.Count == 2)
            {
                edgesLinePath[0].InnerText = lineEdgeLeft.ToString();
                edgesLinePath[1].InnerText = lineEdgeRight.ToString();
            }

            // The same two-match rule applies to the 1-sigma placemarks.
            edgesLinePath = ret.SelectNodes("/kml:kml/kml:Document/kml:Placemark/kml:styleUrl[text() = '#1sigma']/../kml:LineString/kml:coordinates", namespaceManager);
            if (edgesLinePath != null && edgesLinePath.Count == 2)
            {
                edgesLinePath[0].InnerText = line1SigmaLeft.ToString();
                edgesLinePath[1].InnerText = line1SigmaRight.ToString();
            }

            // The same rule applies to the 3-sigma placemarks.
            edgesLinePath = ret.SelectNodes("/kml:kml/kml:Document/kml:Placemark/kml:styleUrl[text() = '#3sigma']/../kml:LineString/kml:coordinates", namespaceManager);
            if (edgesLinePath != null && edgesLinePath.Count == 2)
            {
                edgesLinePath[0].InnerText = line3SigmaLeft.ToString();
                edgesLinePath[1].InnerText = line3SigmaRight.ToString();
            }

            // For "#limit" the first placemark gets the rise line (StartOnEarthLimit) and the
            // second the set line.
            edgesLinePath = ret.SelectNodes("/kml:kml/kml:Document/kml:Placemark/kml:styleUrl[text() = '#limit']/../kml:LineString/kml:coordinates", namespaceManager);
            if (edgesLinePath != null && edgesLinePath.Count == 2)
            {
                edgesLinePath[0].InnerText = lineLimitBefore.ToString();
                edgesLinePath[1].InnerText = lineLimitAfter.ToString();
            }

            // Synchrone placemarks need exactly three matches. They are filled in before, after,
            // middle order, not in the before, middle, after order in which GenerateLinesFile
            // creates the lines.
            edgesLinePath = ret.SelectNodes("/kml:kml/kml:Document/kml:Placemark/kml:styleUrl[text() = '#synchr']/../kml:LineString/kml:coordinates", namespaceManager);
            if (edgesLinePath != null && edgesLinePath.Count == 3)
            {
                edgesLinePath[0].InnerText = lineSynchrBefore.ToString();
                edgesLinePath[1].InnerText = lineSynchrAfter.ToString();
                edgesLinePath[2].InnerText = lineSynchrMiddle.ToString();
            }
            return ret;
        }

        /// <summary>
        /// Creates a &lt;line&gt; with its color, width and numeric type code and appends it to the
        /// root at once. The order of AddLineElement calls is therefore the order of lines in the
        /// document. DocumentElement must already exist.
        /// </summary>
        private static XmlElement AddLineElement(XmlDocument xmlDoc, string color, string width, LineType type)
        {
            XmlElement line = xmlDoc.CreateElement("line");

            XmlAttribute attr = xmlDoc.CreateAttribute("color");
            attr.Value = color;
            line.Attributes.Append(attr);

            attr = xmlDoc.CreateAttribute("width");
            attr.Value = width;
            line.Attributes.Append(attr);

            attr = xmlDoc.CreateAttribute("no");
            // The code is written as an invariant integer, matching the int.Parse in
            // GenerateKMLFile.
            attr.Value = ((int)type).ToString(CultureInfo.InvariantCulture);
            line.Attributes.Append(attr);

            xmlDoc.DocumentElement.AppendChild(line);
            return line;            
        }

        /// <summary>
        /// Builds a detached &lt;point&gt;; the caller chooses the line it joins and therefore its
        /// position. Invariant formatting writes NaN as "NaN" and keeps full round-trip precision
        /// for double.Parse later.
        /// </summary>
        private static XmlElement NewPointElement(XmlDocument xmlDoc, double longtitude, double latitude)
        {
            XmlElement ret = xmlDoc.CreateElement("point");
            XmlAttribute attr = xmlDoc.CreateAttribute("lat");
            attr.Value = latitude.ToString(CultureInfo.InvariantCulture);
            ret.Attributes.Append(attr);
            attr = xmlDoc.CreateAttribute("lon");
            attr.Value = longtitude.ToString(CultureInfo.InvariantCulture);
            ret.Attributes.Append(attr);

            return ret;
        }


        /// <summary>
        /// Builds the &lt;OccultWatcher&gt; document, one &lt;line&gt; per curve with points in
        /// drawing order. Without Occelmnts, points come from PathInterpolator entries. Otherwise
        /// each curve is sampled through FundPlane, with offsets from the centre line measured in
        /// shadow radii: 0 is the centre and ±1 are the shadow edges. The OWConfig flags are read
        /// on each call.
        /// </summary>
        public static XmlDocument GenerateLinesFile(EventEntry eventEntry, SubmittedPossion[] chords)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement root = xmlDoc.CreateElement("OccultWatcher");
            xmlDoc.AppendChild(root);

            // The centre, shadow-edge and 1-sigma lines are always created, even if they end up
            // with no points.
            XmlElement lineCenter = AddLineElement(xmlDoc, "#00ff00", "2", LineType.Center);
            XmlElement lineEdgeLeft = AddLineElement(xmlDoc, "#0000ff", "2", LineType.LeftShadowEdge);
            XmlElement lineEdgeRight = AddLineElement(xmlDoc, "#0000ff", "2", LineType.RightShadowEdge);
            XmlElement line1SigmaLeft = AddLineElement(xmlDoc, "#ff0000", "2", LineType.Left1Sigma);
            XmlElement line1SigmaRight = AddLineElement(xmlDoc, "#ff0000", "2", LineType.Right1Sigma);
            XmlElement line2SigmaLeft = null;
            XmlElement line3SigmaLeft = null;
            XmlElement line10WidthLeft = null;
            XmlElement line2SigmaRight = null;
            XmlElement line3SigmaRight = null;
            XmlElement line10WidthRight = null;
            XmlElement lineEdgesSynchrBefore = null;
            XmlElement lineEdgesSynchrAfter = null;
            XmlElement lineEdgesSynchrMiddle = null;
            XmlElement lineEdgesEarthSunriseDusk = null;
            XmlElement lineEdgesEarthTwilight = null;
            XmlElement lineEdgesEarthAstronomicalTwilight = null;

            // The synchrone, 2-sigma, 10-width and terminator elements stay null unless their flag
            // is set. The code that fills them is guarded by the same flags.
            if (OWConfig.Instance.DrawSynchroneLines)
            {
                lineEdgesSynchrBefore = AddLineElement(xmlDoc, "#6666ff", "1", LineType.InShadowFromSyncrhone);
                lineEdgesSynchrMiddle = AddLineElement(xmlDoc, "#6666ff", "1", LineType.InShadowMiddleSynchrone);
                lineEdgesSynchrAfter = AddLineElement(xmlDoc, "#6666ff", "1", LineType.InShadowToSynchrone);
            }
            // The 3-sigma lines are always created. In the PathInterpolator branch, however, they
            // only receive points when DrawSigma2Sigma3And10Path is on.
            line3SigmaLeft = AddLineElement(xmlDoc, "#ff0000", "1", LineType.Left3Sigma);
            line3SigmaRight = AddLineElement(xmlDoc, "#ff0000", "1", LineType.Right3Sigma);
            if (OWConfig.Instance.DrawSigma2Sigma3And10Path)
            {
                line2SigmaLeft = AddLineElement(xmlDoc, "#ff0000", "1", LineType.Left2Sigma);
                line10WidthLeft = AddLineElement(xmlDoc, "#ff8000", "1", LineType.Left10PathWidths);
                line2SigmaRight = AddLineElement(xmlDoc, "#ff0000", "1", LineType.Right2Sigma);
                line10WidthRight = AddLineElement(xmlDoc, "#ff8000", "1", LineType.Right10PathWidths);
            }
            if (OWConfig.Instance.DrawEarthsTerminator)
            {
                lineEdgesEarthSunriseDusk = AddLineElement(xmlDoc, "#ffff00", "1", LineType.Sunrise);
                lineEdgesEarthTwilight = AddLineElement(xmlDoc, "#623999", "1", LineType.Twilight);
                // This curve reuses the Twilight code, and only its color sets it apart from the
                // previous curve.
                lineEdgesEarthAstronomicalTwilight = AddLineElement(xmlDoc, "#2e006c", "1", LineType.Twilight);
            }
            // The interpolator is built in both branches, but its PathEntries are read only when
            // Occelmnts is null.
            PathInterpolator pathInterp = new PathInterpolator(eventEntry, true);
            // Each entry feeds each line independently through its Has*Data flags, so the lines
            // can end up with different point counts.
            if (eventEntry.Occelmnts ==  null)
            {
                foreach (PathInterpolator.PathEntry entry in pathInterp.PathEntries)
                {
                    if (entry.HasCentralData)
                    {
                        lineCenter.AppendChild(NewPointElement(xmlDoc, entry.Longitude, entry.Latitude));
                    }
                    if (entry.HasLimit1Data)
                    {
                        lineEdgeLeft.AppendChild(NewPointElement(xmlDoc, entry.Limit1Longitude, entry.Limit1Latitude));
                    }
                    if (entry.HasLimit2Data)
                    {
                        lineEdgeRight.AppendChild(NewPointElement(xmlDoc, entry.Limit2Longitude, entry.Limit2Latitude));
                    }
                    // Limit3 feeds the left 1-sigma line and is the base from which
                    // GetSigma2Sigma3Limit3 derives the left 2-sigma, 3-sigma and 10-width points.
                    if (entry.HasLimit3Data)
                    {
                        line1SigmaLeft.AppendChild(NewPointElement(xmlDoc, entry.Limit3Longitude, entry.Limit3Latitude));
                        if (OWConfig.Instance.DrawSigma2Sigma3And10Path)
                        {
                            double long2 = 0.0;
                            double lat2 = 0.0;
                            double long3 = 0.0;
                            double lat3 = 0.0;
                            double long10 = 0.0;
                            double lat10 = 0.0;
                            // The derived points are kept only if the call returns true and the
                            // six outputs do not sum to zero. This rejects the case where all six
                            // stay at their 0.0 start values. The three points are added together,
                            // so the three lines keep equal counts.
                            if (PathInterpolator.GetSigma2Sigma3Limit3(entry, ref long2, ref lat2, ref long3, ref lat3, ref long10, ref lat10)
                                && (long2 + lat2 + long3 + lat3 + long10 + lat10) != 0)
                            {
                                line2SigmaLeft.AppendChild(NewPointElement(xmlDoc, long2, lat2));
                                line3SigmaLeft.AppendChild(NewPointElement(xmlDoc, long3, lat3));
                                line10WidthLeft.AppendChild(NewPointElement(xmlDoc, long10, lat10));
                            }
                        }
                    }
                    // Limit4 mirrors Limit3 on the right side, using GetSigma2Sigma3Limit4 for the
                    // derived points.
                    if (entry.HasLimit4Data)
                    {
                        line1SigmaRight.AppendChild(NewPointElement(xmlDoc, entry.Limit4Longitude, entry.Limit4Latitude));
                        if (OWConfig.Instance.DrawSigma2Sigma3And10Path)
                        {
                            double long2 = 0.0;
                            double lat2 = 0.0;
                            double long3 = 0.0;
                            double lat3 = 0.0;
                            double long10 = 0.0;
                            double lat10 = 0.0;
                            if (PathInterpolator.GetSigma2Sigma3Limit4(entry, ref long2, ref lat2, ref long3, ref lat3, ref long10, ref lat10)
                                && (long2 + lat2 + long3 + lat3 + long10 + lat10) != 0)
                            {
                                line2SigmaRight.AppendChild(NewPointElement(xmlDoc, long2, lat2));
                                line3SigmaRight.AppendChild(NewPointElement(xmlDoc, long3, lat3));
                                line10WidthRight.AppendChild(NewPointElement(xmlDoc, long10, lat10));
                            }
                        }
                    }
                }
            }
            else
            {
                // Using OCCEMLNT data
                if (TraceSwitches.PathBuilder.TraceVerbose) SysTrace.WriteLine(string.Format("Generating path lines from OCCELMNT data for event {0}|{1}", eventEntry.AsteroidName, eventEntry.StarName));
                // This state is shared by the loops below. hasOccEntry means a previous valid
                // point exists. minLimit1Long and maxLimit2Long hold times, not longitudes, and
                // bound the synchrone lines. The three nullable flags record the centre line's
                // direction of travel, which later decides the order of the rise/set lines.
                bool hasOccEntry = false;
                double minLimit1Long = double.NaN;
                double maxLimit2Long = double.NaN;
                bool? startOnDarkSide = null;
                bool? endOnDarkSide = null;
                bool? centerIsInMiddle = null;
                double timeFrom, latFrom, longFrom, timeTo, latTo, longTo;
                double prevLatFrom = double.NaN;
                double prevLongFrom = double.NaN;
                double prevLatTo = double.NaN;
                double prevLongTo = double.NaN;
                    
                // Walks DistanceType in declaration order from Left3Sigma to Right3Sigma.
                // LeftShadowEdge is therefore handled before RightShadowEdge, which the
                // time-window update below relies on, and Center after both left lines.
                for (DistanceType distType = DistanceType.Left3Sigma; distType <= DistanceType.Right3Sigma; distType++)
                {
                    double distanceToCentre = 0; // in radii
                    XmlElement pathLine = null;
                    switch (distType)
                    {
                        case DistanceType.Center:
                            pathLine = lineCenter;
                            distanceToCentre = 0;
                            break;
                        case DistanceType.LeftShadowEdge:
                            pathLine = lineEdgeLeft;
                            distanceToCentre = -1;
                            break;
                        case DistanceType.RightShadowEdge:
                            pathLine = lineEdgeRight;
                            distanceToCentre = 1;
                            break;
                        case DistanceType.Left1Sigma:
                            pathLine = line1SigmaLeft;
                            // The 1-sigma offset is HalfWidthAugmentation radii, so it equals the
                            // shadow edge when that value is 1.
                            distanceToCentre = -eventEntry.Occelmnts.HalfWidthAugmentation;
                            break;
                        case DistanceType.Right1Sigma:
                            pathLine = line1SigmaRight;
                            distanceToCentre = eventEntry.Occelmnts.HalfWidthAugmentation;
                            break;
                        case DistanceType.Left3Sigma:
                            pathLine = line3SigmaLeft;
                            // The 3-sigma offset is 3·H−2 radii. With HalfWidthAugmentation 1.5
                            // this gives −2.5, against −1.5 for 1-sigma and −1 for the edge; with
                            // H = 1 all three left offsets equal −1.
                            distanceToCentre = -3 * eventEntry.Occelmnts.HalfWidthAugmentation + 2;
                            break;
                        case DistanceType.Right3Sigma:
                            pathLine = line3SigmaRight;
                            distanceToCentre = 3 * eventEntry.Occelmnts.HalfWidthAugmentation - 2;
                            break;
                    }
                    // Direction −1 and +1 give the time and position where the offset line starts
                    // and ends on Earth. The sampling below uses only the two times.
                    FundPlane.GetOnEarthPathLimitEx(eventEntry.Occelmnts, distanceToCentre, -1, out timeFrom, out latFrom, out longFrom);
                    FundPlane.GetOnEarthPathLimitEx(eventEntry.Occelmnts, distanceToCentre, 1, out timeTo, out latTo, out longTo);
                    // The left edge sets the window to its own start and end times, and the right
                    // edge then narrows it to the later start and the earlier end. Example: left
                    // −0.03 to 0.02 and right −0.025 to 0.025 give −0.025 to 0.02.
                    if (distType == DistanceType.LeftShadowEdge)
                    {
                        minLimit1Long = timeFrom;
                        maxLimit2Long = timeTo;
                    }
                    if (distType == DistanceType.RightShadowEdge)
                    {
                        if (timeFrom > minLimit1Long) minLimit1Long = timeFrom;
                        if (timeTo < maxLimit2Long) maxLimit2Long = timeTo;
                    }
                    if (TraceSwitches.PathBuilder.TraceVerbose) SysTrace.WriteLine(string.Format("Distance[{0}]: {1} radii; Path is on Earth from {2:f6} to {3:f6}.", distType, distanceToCentre, timeFrom, timeTo));

                    // Uses up to 40 intervals over the span |timeTo|+|timeFrom|; there are fewer
                    // only when that span is under 0.0004. Example: −0.03 and 0.02 give
                    // round(5000), capped to 40, with step 0.00125. If nPoints is 0, step is NaN,
                    // but the single pass uses timeTo.
                    int nPoints = System.Math.Min(40, (int)System.Math.Round((System.Math.Abs(timeTo) + System.Math.Abs(timeFrom)) / 0.00001));
                    double step = (System.Math.Abs(timeTo) + System.Math.Abs(timeFrom)) / nPoints;
                    double time = timeFrom;
                    // The previous-point state is reset for each curve, so refinement never
                    // bridges two different lines.
                    prevLatFrom = double.NaN;
                    prevLongFrom = double.NaN;
                    prevLatTo = double.NaN;
                    prevLongTo = double.NaN;
                    hasOccEntry = false;
                    for (int iPt = 0; iPt <= nPoints; iPt++)
                    {
                        // The last sample is pinned to timeTo instead of relying on timeFrom +
                        // nPoints·step.
                        if (iPt == nPoints)
                        {
                            time = timeTo;
                        }
                        else
                        {
                            time = timeFrom + iPt * step;
                        }
                        bool hasData;
                        double lat, lon;
                        // A sample without data is skipped without clearing hasOccEntry, so the
                        // next valid point is compared with the last valid one.
                        FundPlane.CentrePathByTimeEx(eventEntry.Occelmnts, time, distanceToCentre, out hasData, out lat, out lon);
                        if (hasData)
                        {
                            if (hasOccEntry)
                            {
                                double dist = PathInterpolator.GetDistance(prevLongFrom, prevLatFrom, lon, lat);
                                // When two valid samples are farther apart than PATH_RESOLUTION,
                                // BuildPathDetailByTime appends points for times between time−step
                                // and time. This happens before the current point is added, so the
                                // line stays ordered in time.
                                if (dist > PATH_RESOLUTION)
                                {
                                    BuildPathDetailByTime(eventEntry.Occelmnts, time - step, time, distanceToCentre, xmlDoc, pathLine, prevLatFrom, prevLongFrom, lat, lon, PATH_RESOLUTION);
                                }
                                // Only on the centre line, the sign of sin(Δlongitude) says
                                // whether a step heads east (positive) or west, and sin also
                                // handles the ±180 wrap. Example: 179 to −179 gives sin(−358°) =
                                // sin(2°) > 0, which counts as east. The first step stores its
                                // direction in centerIsInMiddle. A later step the other way sets
                                // both dark-side flags to false, which ends the checks.
                                if (distType == DistanceType.Center && !startOnDarkSide.HasValue && !endOnDarkSide.HasValue)
                                {
                                    if (System.Math.Sin((lon - prevLongFrom) * System.Math.PI / 180) > 0)
                                    {
                                        if (!centerIsInMiddle.HasValue)
                                        {
                                            centerIsInMiddle = true;
                                        }
                                        else if (!centerIsInMiddle.Value)
                                        {
                                            startOnDarkSide = false;
                                            endOnDarkSide = false;
                                        }
                                    }
                                    else
                                    {
                                        if (!centerIsInMiddle.HasValue)
                                        {
                                            centerIsInMiddle = false;
                                        }
                                        else if (centerIsInMiddle.Value)
                                        {
                                            startOnDarkSide = false;
                                            endOnDarkSide = false;
                                        }
                                    }
                                }
                            }
                            // Refinement points were already appended above, so the current sample
                            // follows them.
                            pathLine.AppendChild(NewPointElement(xmlDoc, lon, lat));
                            hasOccEntry = true;
                            prevLatFrom = lat;
                            prevLongFrom = lon;
                        }
                    }
                }

                // If the centre line never reversed, startOnDarkSide takes the first direction.
                // endOnDarkSide is always overwritten with its negation, and it stays null when no
                // centre step was seen.
                if (!startOnDarkSide.HasValue && !endOnDarkSide.HasValue) startOnDarkSide = centerIsInMiddle;
                endOnDarkSide = !centerIsInMiddle;

                // Builds the rise/set lines by sweeping offsets across the 3-sigma range. The
                // point where each offset line starts on Earth (−1) goes to lineOnEarthBefore, and
                // the point where it ends (+1) goes to lineOnEarthAfter.
                if (OWConfig.Instance.DrawStarRaiseSetLines)
                {
                    XmlElement lineOnEarthBefore = AddLineElement(xmlDoc, "#999999", "2", LineType.StartOnEarthLimit);
                    XmlElement lineOnEarthAfter = AddLineElement(xmlDoc, "#999999", "2", LineType.EndOnEarthLimit);
                    // Example: HalfWidthAugmentation 1.5 gives maxDelta 2.5 and step 0.125, so the
                    // loop visits 41 offsets from −2.5 to +2.5.
                    double maxDelta = 3 * eventEntry.Occelmnts.HalfWidthAugmentation - 2;
                    double step = maxDelta / 20;

                    prevLatFrom = double.NaN;
                    prevLongFrom = double.NaN;
                    prevLatTo = double.NaN;
                    prevLongTo = double.NaN;
                    hasOccEntry = false;
                    if (TraceSwitches.PathBuilder.TraceVerbose) SysTrace.WriteLine(string.Format("On Earth limits will be computed for distances from -{0:f3} to +{0:f3}", maxDelta));
                    for (int i = 0; i <= 40; i++)
                    {
                        double delta = -maxDelta + i * step;
                        FundPlane.GetOnEarthPathLimitEx(eventEntry.Occelmnts, delta, -1, out timeFrom, out latFrom, out longFrom);
                        FundPlane.GetOnEarthPathLimitEx(eventEntry.Occelmnts, delta, 1, out timeTo, out latTo, out longTo);

                        // Calculate aproximation to the transition point
                        double lat1 = double.NaN;
                        // lat1 and lat2 hold offsets in radii here, not latitudes.
                        double lat2 = double.NaN;
                        if (hasOccEntry)
                        {
                            // The previous start point is NaN and the current one is valid, so the
                            // offset line came onto Earth between delta−step and delta. The
                            // boundary is refined before the current point is appended.
                            if ((double.IsNaN(prevLatFrom) || double.IsNaN(prevLongFrom)) && (!double.IsNaN(latFrom) && !double.IsNaN(longFrom)))
                            {
                                // case dT1\dT0 = on > off; Generate path for dT1\dT0, then for dT1
                                lat1 = delta;
                                lat2 = delta - step;
                                // distanceFrom is the off-Earth offset and distanceTo the on-Earth
                                // one. The current offset's start and end points seed the search.
                                BuildTransitionPathDetail(eventEntry.Occelmnts, lat2, lat1, xmlDoc, lineOnEarthBefore, lineOnEarthAfter, TransitionDirection.FromSpaceToEarth, latFrom, longFrom, latTo, longTo);
                            }
                            else if ((!double.IsNaN(longFrom)) && (!double.IsNaN(latFrom)))
                            {
                                // case dT1\dT0 = off > off; Generate path between dT0 and dT1
                                double dist = PathInterpolator.GetDistance(prevLongFrom, prevLatFrom, longFrom, latFrom);
                                // If both neighbours are on Earth but more than PATH_RESOLUTION
                                // apart, intermediate offsets are added to both lines.
                                if (dist > PATH_RESOLUTION)
                                {
                                    BuildPathDetailByCentralDistance(eventEntry.Occelmnts, delta - step, delta, xmlDoc, lineOnEarthBefore, lineOnEarthAfter, prevLongFrom, prevLatFrom, longFrom, latFrom);
                                }
                            }
                        }
                        if (!double.IsNaN(longFrom) && !double.IsNaN(latFrom))
                        {
                            lineOnEarthBefore.AppendChild(NewPointElement(xmlDoc, longFrom, latFrom));
                        }
                        if (!double.IsNaN(longTo) && !double.IsNaN(latTo))
                        {
                            lineOnEarthAfter.AppendChild(NewPointElement(xmlDoc, longTo, latTo));
                        }
                        if (hasOccEntry)
                        {
                            // The current start point is NaN and the previous one is valid. This
                            // case is handled after the appends, so the boundary points follow the
                            // last valid point. It uses the previous offset's limits as the seed.
                            if ((double.IsNaN(latFrom) || double.IsNaN(longFrom)) && (!double.IsNaN(prevLatFrom) && !double.IsNaN(prevLongFrom)))
                            {
                                // case dT1\dT0 = off > on; Generate path for dT1\dT0, then for dT1
                                lat1 = delta - step;
                                lat2 = delta;
                                BuildTransitionPathDetail(eventEntry.Occelmnts, lat1, lat2, xmlDoc, lineOnEarthBefore, lineOnEarthAfter, TransitionDirection.FromEarthToSpace, prevLatFrom, prevLongFrom, prevLatTo, prevLongTo);
                            }
                        }
                        // The stored values may be NaN, and that NaN is exactly what the
                        // transition tests compare on the next offset.
                        hasOccEntry = true;
                        prevLatFrom = latFrom;
                        prevLongFrom = longFrom;
                        prevLatTo = latTo;
                        prevLongTo = longTo;
                    }

                    // Both lines are reordered only if either flag is true: toward increasing
                    // longitude when startOnDarkSide is true and toward decreasing longitude when
                    // it is false. startOnDarkSide.Value is never null here, because endOnDarkSide
                    // is null whenever centerIsInMiddle is, and startOnDarkSide is only null in
                    // that same case.
                    if ((startOnDarkSide.HasValue && startOnDarkSide.Value) || (endOnDarkSide.HasValue && endOnDarkSide.Value))
                    {
                        ChangePointsDirectionIfNeeded(lineOnEarthBefore, startOnDarkSide.Value);
                        ChangePointsDirectionIfNeeded(lineOnEarthAfter, startOnDarkSide.Value);
                    }
                }

                // Builds the synchrone lines from 51 offsets between −(3H−2) and +(3H−2). Each
                // offset puts one point on the before line at time minLimit1Long, one on the after
                // line at maxLimit2Long and one on the middle line at time 0, so each line joins
                // positions at one fixed instant.
                if (OWConfig.Instance.DrawSynchroneLines)
                {
                    double previous = double.NaN;
                    List<double> toCompute = new List<double>();
                    for (int iFactor = -25; iFactor <= 25; iFactor++)
                    {
                        toCompute.Clear();
                        double factor = iFactor / 25.0 * (3 * eventEntry.Occelmnts.HalfWidthAugmentation - 2);
                        // When the sweep steps across −1 or +1, that exact edge offset is computed
                        // first, so the lines get vertices on the shadow edges. previous starts as
                        // NaN, so the first pass inserts nothing. Landing exactly on ±1 inserts
                        // nothing either. Example: H = 1.6 gives step 0.112, and the step −1.008 →
                        // −0.896 inserts −1.
                        if (previous < -1 && factor > -1)
                        {
                            toCompute.Add(-1);
                        }
                        if (previous < 1 && factor > 1)
                        {
                            toCompute.Add(1);
                        }
                        toCompute.Add(factor);
                        foreach (double halfWidthFactor in toCompute)
                        {
                            double distanceLeft = halfWidthFactor;
                            // A NaN window end, for example an edge that never reached Earth,
                            // suppresses that line's points.
                            if (!double.IsNaN(minLimit1Long))
                            {
                                bool hasData;
                                double lat, lon;
                                FundPlane.CentrePathByTimeEx(eventEntry.Occelmnts, minLimit1Long, distanceLeft, out hasData, out lat, out lon);
                                if (hasData)
                                {
                                    lineEdgesSynchrBefore.AppendChild(NewPointElement(xmlDoc, lon, lat));
                                }
                            }
                            if (!double.IsNaN(maxLimit2Long))
                            {
                                bool hasData;
                                double lat, lon;
                                FundPlane.CentrePathByTimeEx(eventEntry.Occelmnts, maxLimit2Long, distanceLeft, out hasData, out lat, out lon);
                                if (hasData)
                                {
                                    lineEdgesSynchrAfter.AppendChild(NewPointElement(xmlDoc, lon, lat));
                                }
                            }
                            bool hasData1;
                            double lat1, lon1;
                            FundPlane.CentrePathByTimeEx(eventEntry.Occelmnts, 0, distanceLeft, out hasData1, out lat1, out lon1);
                            lineEdgesSynchrMiddle.AppendChild(NewPointElement(xmlDoc, lon1, lat1));
                        }
                        previous = factor;
                    }
                }

                if (OWConfig.Instance.DrawEarthsTerminator)
                {
                    double ra, de, antiSolarLong, antiSolarLat;
                    // Takes the Sun's position at the event start. The anti-solar point has
                    // latitude −de and longitude 180 + ra − sidereal time in degrees, passed
                    // through range with 360. ra is in degrees, since it is divided by 15 below to
                    // pass hours.
                    xephem.GetSunPosition(eventEntry.DateTimeFrom, out ra, out de);
                    antiSolarLat = -de;
                    antiSolarLong = 180 + ra - xephem.SiderealTime_deg(xephem.JD_from_Date(eventEntry.DateTimeFrom));
                    xephem.range(ref antiSolarLong, 360);
                    double lng, lng2, angle;

                    List<XmlElement> sunrise = new List<XmlElement>();
                    List<XmlElement> twilight = new List<XmlElement>();
                    List<XmlElement> astronm = new List<XmlElement>();

                    // For each whole-degree latitude, LongitudeForAltitudeAndLatitude returns up
                    // to two longitudes, lng and lng2, where the Sun stands at 0, −6 or −12
                    // degrees of altitude. A NaN lng means no solution, and that latitude adds
                    // nothing to the curve.
                    for (int int_lat = -90; int_lat <= 90; int_lat++)
                    {
                        lng = xephem.LongitudeForAltitudeAndLatitude(eventEntry.DateTimeFrom, 0, int_lat, ra / 15, de, out lng2);
                        if (!double.IsNaN(lng))
                        {
                            XmlElement point = NewPointElement(xmlDoc, lng, int_lat);
                            // The angle that GetDistance reports between this point and the
                            // anti-solar point is stored as "az"; the points are later sorted on
                            // it.
                            PathInterpolator.GetDistance(antiSolarLong, antiSolarLat, lng, int_lat, out angle);

                            XmlAttribute atr = xmlDoc.CreateAttribute("az");
                            atr.Value = angle.ToString(CultureInfo.InvariantCulture);
                            point.Attributes.Append(atr);
                            sunrise.Add(point);

                            point = NewPointElement(xmlDoc, lng2, int_lat);
                            PathInterpolator.GetDistance(antiSolarLong, antiSolarLat, lng2, int_lat, out angle);

                            atr = xmlDoc.CreateAttribute("az");
                            atr.Value = angle.ToString(CultureInfo.InvariantCulture);
                            point.Attributes.Append(atr);
                            sunrise.Add(point);
                        }

                        lng = xephem.LongitudeForAltitudeAndLatitude(eventEntry.DateTimeFrom, -6, int_lat, ra / 15, de, out lng2);
                        if (!double.IsNaN(lng))
                        {
                            XmlElement point = NewPointElement(xmlDoc, lng, int_lat);
                            PathInterpolator.GetDistance(antiSolarLong, antiSolarLat, lng, int_lat, out angle);

                            XmlAttribute atr = xmlDoc.CreateAttribute("az");
                            atr.Value = angle.ToString(CultureInfo.InvariantCulture);
                            point.Attributes.Append(atr);
                            twilight.Add(point);

                            point = NewPointElement(xmlDoc, lng2, int_lat);
                            PathInterpolator.GetDistance(antiSolarLong, antiSolarLat, lng2, int_lat, out angle);

                            atr = xmlDoc.CreateAttribute("az");
                            atr.Value = angle.ToString(CultureInfo.InvariantCulture);
                            point.Attributes.Append(atr);
                            twilight.Add(point);
                        }

                        lng = xephem.LongitudeForAltitudeAndLatitude(eventEntry.DateTimeFrom, -12, int_lat, ra / 15, de, out lng2);
                        if (!double.IsNaN(lng))
                        {
                            XmlElement point = NewPointElement(xmlDoc, lng, int_lat);
                            PathInterpolator.GetDistance(antiSolarLong, antiSolarLat, lng, int_lat, out angle);

                            XmlAttribute atr = xmlDoc.CreateAttribute("az");
                            atr.Value = angle.ToString(CultureInfo.InvariantCulture);
                            point.Attributes.Append(atr);
                            astronm.Add(point);

                            point = NewPointElement(xmlDoc, lng2, int_lat);
                            PathInterpolator.GetDistance(antiSolarLong, antiSolarLat, lng2, int_lat, out angle);

                            atr = xmlDoc.CreateAttribute("az");
                            atr.Value = angle.ToString(CultureInfo.InvariantCulture);
                            point.Attributes.Append(atr);
                            astronm.Add(point);
                        }
                    }

                    // Sorting on "az" instead of latitude merges the lng and lng2 branches into a
                    // single sequence before the points are attached.
                    sunrise.Sort(Instance);
                    twilight.Sort(Instance);
                    astronm.Sort(Instance);

                    for (int i = 0; i < sunrise.Count; i++) lineEdgesEarthSunriseDusk.AppendChild(sunrise[i]);
                    for (int i = 0; i < twilight.Count; i++) lineEdgesEarthTwilight.AppendChild(twilight[i]);
                    for (int i = 0; i < astronm.Count; i++) lineEdgesEarthAstronomicalTwilight.AppendChild(astronm[i]);
                }

                // Draws one line per submitted position: the offset line that passes through that
                // observer.
                if (chords != null && OWConfig.Instance.DrawChords)
                {
                    foreach (SubmittedPossion chord in chords)
                    {
                        // The line is created before t0 is checked, so a chord whose t0 comes back
                        // NaN leaves an empty Chord line.
                        XmlElement lineChord = AddLineElement(xmlDoc, "#000000", "1", LineType.Chord);

                        double chordDistance, t0, chordLong, chordLat;
                        t0 = 0;
                        // Own positions use exact coordinates; other observers' positions use the
                        // degraded ones.
                        chordLat = chord.IsOwnPosition ? chord.Latitude : chord.LatitudeDegraded;
                        chordLong = chord.IsOwnPosition ? chord.Longitude : chord.LongitudeDegraded;
                        // t0 starts at 0 and is passed by ref. The call returns the time and the
                        // distance of closest approach, and its other outputs are discarded.
                        FundPlane.GetTforMinimumDistance(eventEntry.Occelmnts, chordLong, chordLat, 0, ref t0, out _, out chordDistance, out _, out _, out _, out _);

                        if (!double.IsNaN(t0))
                        {
                            // Dividing by half the augmented diameter converts the distance into
                            // radii, the unit of distanceToCentre. Example: 25 with a diameter of
                            // 100 gives 0.5.
                            chordDistance /= (eventEntry.Occelmnts.AsteroidDiameterAugmented / 2);

                            FundPlane.GetOnEarthPathLimitEx(eventEntry.Occelmnts, chordDistance, -1, out timeFrom, out latFrom, out longFrom);
                            FundPlane.GetOnEarthPathLimitEx(eventEntry.Occelmnts, chordDistance, 1, out timeTo, out latTo, out longTo);
                            // Uses at most 20 intervals, half the count used for the main curves.
                            int nPoints = System.Math.Min(20, (int)System.Math.Round(System.Math.Abs(timeTo - timeFrom) / 0.00001));
                            double step = (System.Math.Abs(timeTo) + System.Math.Abs(timeFrom)) / nPoints;
                            double time = timeFrom;
                            prevLatFrom = double.NaN;
                            prevLongFrom = double.NaN;
                            prevLatTo = double.NaN;
                            prevLongTo = double.NaN;
                            hasOccEntry = false;
                            bool pointExactlyAtT0 = false;
                            double prevTime = double.NaN;
                            for (int iPt = 0; iPt <= nPoints; iPt++)
                            {
                                bool hasData = false;
                                double lat = double.NaN;
                                double lon = double.NaN;
                                bool isT0 = false;
                                if (iPt == nPoints)
                                {
                                    time = timeTo;
                                }
                                else if (iPt == 0)
                                {
                                    time = timeFrom;
                                }
                                else
                                {
                                    time = timeFrom + step * iPt;
                                    // The first interior sample whose time passes t0 is replaced
                                    // by the observer's own position at t0, so the line passes
                                    // exactly through it. If no interior sample passes t0, nothing
                                    // is replaced.
                                    if (!pointExactlyAtT0 && time > t0)
                                    {
                                        pointExactlyAtT0 = true;
                                        isT0 = true;
                                        time = t0;
                                        hasData = true;
                                        lat = chordLat;
                                        lon = chordLong;
                                    }
                                }
                                if (!isT0)
                                {
                                    FundPlane.CentrePathByTimeEx(eventEntry.Occelmnts, time, chordDistance, out hasData, out lat, out lon);
                                }
                                if (hasData)
                                {
                                    if (hasOccEntry)
                                    {
                                        double dist = PathInterpolator.GetDistance(prevLongFrom, prevLatFrom, lon, lat);
                                        if (dist > PATH_RESOLUTION / 5)
                                        {
                                            // Uses prevTime rather than time−step because the
                                            // previous point may be the t0 point. Chord gaps use a
                                            // fifth of PATH_RESOLUTION.
                                            BuildPathDetailByTime(eventEntry.Occelmnts, prevTime, time, chordDistance, xmlDoc, lineChord, prevLatFrom, prevLongFrom, lat, lon, PATH_RESOLUTION / 5);
                                        }
                                    }
                                    lineChord.AppendChild(NewPointElement(xmlDoc, lon, lat));
                                    hasOccEntry = true;
                                    prevLatFrom = lat;
                                    prevLongFrom = lon;
                                    prevTime = time;
                                }
                            }
                        }
                    }
                }
            }
            return xmlDoc;
        }

        /// <summary>
        /// Counts the steps between consecutive points as increasing or decreasing in longitude. If
        /// the majority runs against the wanted direction (inc true means increasing), the points
        /// are reversed. Negative longitudes are first moved into 0 to 360. Equal neighbours count
        /// as decreasing, and a tie leaves the line unchanged. Example: −10, 5, 20 become 350, 5,
        /// 20, giving one decrease and one increase, so nothing changes.
        /// </summary>
        private static void ChangePointsDirectionIfNeeded(XmlElement pathLine, bool inc)
        {
            int lngInc = 0;
            int lngDec = 0;
            for (int iPt = 0; iPt < pathLine.ChildNodes.Count - 1; iPt++)
            {
                double long1 = double.Parse(pathLine.ChildNodes[iPt].Attributes["lon"].Value, CultureInfo.InvariantCulture);
                double long2 = double.Parse(pathLine.ChildNodes[iPt + 1].Attributes["lon"].Value, CultureInfo.InvariantCulture);
                while (long1 < 0) long1 += 360;
                while (long2 < 0) long2 += 360;
                if (long1 < long2) lngInc++;
                else lngDec++;
            }
            bool change = false;
            if (!inc && lngInc > lngDec) change = true;
            if (inc && lngInc < lngDec) change = true;
            if (change)
            {
                // Collecting from the last child backwards and re-appending in that order reverses
                // the line. The same node objects are re-attached, not copied.
                List<XmlNode> points = new List<XmlNode>();
                for (int i = pathLine.ChildNodes.Count - 1; i >= 0; i--)
                {
                    points.Add(pathLine.ChildNodes[i]);
                    pathLine.RemoveChild(pathLine.ChildNodes[i]);
                }
                foreach (XmlNode point in points)
                {
                    pathLine.AppendChild(point);
                }
                // With TraceInfo on, a reversed line whose color is "#ffff00" or "#ff0ff0" is
                // recolored.
                if (TraceSwitches.PathBuilder.TraceInfo)
                {
                    string colorStr = pathLine.Attributes["color"].Value;
                    if ("#ffff00".Equals(colorStr)) pathLine.Attributes["color"].Value = "#fff0f0";
                    if ("#ff0ff0".Equals(colorStr)) pathLine.Attributes["color"].Value = "#ff0f0f";
                }
            }
        }

        /// <summary>
        /// The offsets visited by the Occelmnts loop. Their declaration order, from left 3-sigma to
        /// right 3-sigma, is the order in which the curves are computed.
        /// </summary>
        private enum DistanceType
        {
            Left3Sigma, Left1Sigma, LeftShadowEdge, Center, RightShadowEdge, Right1Sigma, Right3Sigma
        }

        /// <summary>
        /// Tells which side of a refined boundary is off Earth: the lower offset for
        /// FromSpaceToEarth, the higher one for FromEarthToSpace.
        /// </summary>
        private enum TransitionDirection
        {
            FromSpaceToEarth, FromEarthToSpace
        }

        /// <summary>
        /// A start point, an end point and a sort key. Distance is the key: an offset in radii or,
        /// in BuildPathDetailByTime, a time. DistanceDelta is reused as the upper offset bound in
        /// BuildPathDetailByCentralDistance and as the half time-span in BuildPathDetailByTime;
        /// otherwise it is 0.
        /// </summary>
        private class TransitionEntry: IComparer<TransitionEntry>
        {
            private TransitionEntry()
            {
            }

            public TransitionEntry(double lngFrom, double latFrom, double lngTo, double latTo, double dist)
                    : this(lngFrom, latFrom, lngTo, latTo, dist, 0)
            {
            }

            public TransitionEntry(double lngFrom, double latFrom, double lngTo, double latTo, double dist, double distDelta)
            {
                LongFrom = lngFrom;
                LatFrom = latFrom;
                LongTo = lngTo;
                LatTo = latTo;
                Distance = dist;
                DistanceDelta = distDelta;
            }
            internal readonly double LongFrom;
            internal readonly double LatFrom;
            internal readonly double LongTo;
            internal readonly double LatTo;
            internal readonly double Distance;
            internal readonly double DistanceDelta;

            /// <summary>
            /// Built with the private constructor purely to serve as the comparer; its own fields
            /// are never read.
            /// </summary>
            public static TransitionEntry Sorter = new TransitionEntry();

            /// <summary>
            /// Sorts ascending by Distance. List.Sort is not stable, so entries with equal keys may
            /// end up in either order.
            /// </summary>
            public int Compare(TransitionEntry x, TransitionEntry y)
            {
                return x.Distance.CompareTo(y.Distance);
            }
        }

        /// <summary>
        /// Narrows in on the offset where the offset lines leave Earth. It starts at the on-Earth
        /// end, halves the step on every pass and moves toward the boundary while the samples stay
        /// on Earth. Each valid offset adds a start/end pair. The sorted pairs then go to the start
        /// and end lines, with one extra point joining the two lines at the boundary.
        /// </summary>
        private static void BuildTransitionPathDetail(Occelmnt occ, double distanceFrom, double distanceTo, XmlDocument xmlDoc,
                        XmlElement startPath, XmlElement endPath, TransitionDirection type, double earthLatFrom, double earthLongFrom, double earthLatTo, double earthLongTo)
        {
            if (TraceSwitches.PathBuilder.TraceInfo) SysTrace.WriteLine(string.Format("Building {0} transition details from {1:f3} to {2:f3}", type, distanceFrom, distanceTo));
            double timeFrom;
            double timeTo;
            List<TransitionEntry> transitionElements = new List<TransitionEntry>();
            double distance = PathInterpolator.GetDistance(earthLongFrom, earthLatFrom, earthLongTo, earthLatTo);
            double distanceFactor = distanceTo - distanceFrom;
            // coarse1 is the step direction. It points from the on-Earth end toward the off-Earth
            // end and flips back after each off-Earth sample.
            int coarse1 = type == TransitionDirection.FromSpaceToEarth ? -1 : 1;
            double current = type == TransitionDirection.FromSpaceToEarth ? distanceTo : distanceFrom;
            int iter = 0;
            double prevLatFrom = earthLatFrom;
            double prevLongFrom = earthLongFrom;
            double prevCurrent = current;
            // Stops once the start and end points of the latest valid offset lie within
            // PATH_RESOLUTION of each other, or after 30 halvings.
            while (distance > PATH_RESOLUTION && iter < 30)
            {
                distanceFactor /= 2;
                // current moves even when the new offset turns out to be off Earth. Example: from
                // 1.0 to 1.125 the first try is 1.0625. If that is valid the next is 1.03125; if
                // not, the next is 1.09375.
                current = current + coarse1 * distanceFactor;
                FundPlane.GetOnEarthPathLimitEx(occ, current, -1, out timeFrom, out earthLatFrom, out earthLongFrom);
                FundPlane.GetOnEarthPathLimitEx(occ, current, 1, out timeTo, out earthLatTo, out earthLongTo);
                if (!(double.IsNaN(earthLongFrom) || double.IsNaN(earthLatFrom) || double.IsNaN(earthLongTo) || double.IsNaN(earthLatTo)))
                {
                    double dist = PathInterpolator.GetDistance(prevLongFrom, prevLatFrom, earthLongFrom, earthLatFrom);
                    // test whether we must add new elements
                    if (dist > PATH_RESOLUTION)
                    {
                        // Gaps between successive valid offsets are filled with the lower offset
                        // passed first, as the refiner expects.
                        if (coarse1 == 1)
                            BuildPathDetailByCentralDistance(occ, prevCurrent, current, transitionElements, prevLongFrom, prevLatFrom, earthLongFrom, earthLatFrom);
                        else
                            BuildPathDetailByCentralDistance(occ, current, prevCurrent, transitionElements, earthLongFrom, earthLatFrom, prevLongFrom, prevLatFrom);
                    }
                    transitionElements.Add(new TransitionEntry(earthLongFrom, earthLatFrom, earthLongTo, earthLatTo, current));
                    distance = PathInterpolator.GetDistance(earthLongFrom, earthLatFrom, earthLongTo, earthLatTo);
                    coarse1 = type == TransitionDirection.FromSpaceToEarth ? -1 : 1;
                    prevLatFrom = earthLatFrom;
                    prevLongFrom = earthLongFrom;
                    prevCurrent = current;
                }
                else
                {
                    // Off Earth: only the direction flips, so the next, smaller step moves back
                    // toward the on-Earth side.
                    coarse1 = type == TransitionDirection.FromSpaceToEarth ? 1 : -1;
                }
                iter++;
            }
            // After the ascending sort, the first entry is the one nearest the off-Earth side for
            // FromSpaceToEarth. Its end point goes to startPath first, linking the two lines. For
            // FromEarthToSpace, the last entry's start point is appended to endPath after the
            // pairs.
            if (transitionElements.Count > 0)
            {
                transitionElements.Sort(TransitionEntry.Sorter);
                if (type == TransitionDirection.FromSpaceToEarth)
                {
                    startPath.AppendChild(NewPointElement(xmlDoc, transitionElements[0].LongTo, transitionElements[0].LatTo));
                }
                AddPathEntriesAsXmlElements(transitionElements, xmlDoc, startPath, endPath);
                if (type == TransitionDirection.FromEarthToSpace)
                {
                    endPath.AppendChild(NewPointElement(xmlDoc, transitionElements[transitionElements.Count - 1].LongFrom, transitionElements[transitionElements.Count - 1].LatFrom));
                }
            }
        }

        /// <summary>
        /// Fits y = b·x² + c·x + y1 through (0, y1), (x2, y2) and (x3, y3) and evaluates it at
        /// x3/2. The caller passes offsets as y and ground distances as x, so the result estimates
        /// the offset whose point lies halfway along the ground. Example: y 0, 0.5, 1 with x2 10
        /// and x3 20 gives b 0, c 0.05 and 0.5.
        /// </summary>
        private static double FitSecondOrderPolynomialCurve(double y1, double y2, double y3, double x2, double x3)
        {
            double a = y1;
            double b = ((y2 - y1) / x2 - (y3 - y1) / x3) / (x2 - x3);
            double c = (y2 - y1) / x2 - b * x2;
            double x = x3 / 2;
            double z = b * x * x + c * x + a;
            // The result is returned only if it lies strictly between y1 and y3, so y1 must be
            // below y3. An x2 of 0 or equal to x3 produces infinities or NaN, which fail the test
            // and return NaN.
            if (z > y1 & z < y3)
            {
                return z;
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Runs the list-based refiner for one pair of offsets and writes its sorted pairs straight
        /// into the two lines.
        /// </summary>
        private static void BuildPathDetailByCentralDistance(Occelmnt occ, double distanceFrom, double distanceTo, XmlDocument xmlDoc,
                        XmlElement pathLineFrom, XmlElement pathLineTo, double earthLongFrom, double earthLatFrom, double earthLongTo, double earthLatTo)
        {
            List<TransitionEntry> transitionElements = new List<TransitionEntry>();
            BuildPathDetailByCentralDistance(occ, distanceFrom, distanceTo, transitionElements, earthLongFrom, earthLatFrom, earthLongTo, earthLatTo);
            AddPathEntriesAsXmlElements(transitionElements, xmlDoc, pathLineFrom, pathLineTo);
        }

        /// <summary>
        /// Sorts the list in place by Distance, then appends each start point to pathLineFrom and
        /// each end point to pathLineTo. A null line is skipped, and an empty list changes nothing.
        /// </summary>
        private static void AddPathEntriesAsXmlElements(List<TransitionEntry> entries, XmlDocument xmlDoc,
                        XmlElement pathLineFrom, XmlElement pathLineTo)
        {
            if (entries.Count > 0)
            {
                entries.Sort(TransitionEntry.Sorter);
                for (int i = 0; i < entries.Count; i++)
                {
                    TransitionEntry entry = entries[i];
                    if (pathLineFrom != null)
                        pathLineFrom.AppendChild(NewPointElement(xmlDoc, entry.LongFrom, entry.LatFrom));
                    if (pathLineTo != null)
                        pathLineTo.AppendChild(NewPointElement(xmlDoc, entry.LongTo, entry.LatTo));
                }
            }
        }

        /// <summary>
        /// Breadth-first refinement between two offsets, with Distance as the lower bound and
        /// DistanceDelta as the upper. Each segment is split at the quadratic estimate of the
        /// ground midpoint. An estimate inside the bounds adds a pair and queues any half longer
        /// than PATH_RESOLUTION. A failed estimate drops the segment. At most 30 segments are
        /// processed, so one call adds at most 30 entries, left unsorted for the caller.
        /// </summary>
        private static void BuildPathDetailByCentralDistance(Occelmnt occ, double distanceFrom, double distanceTo, List<TransitionEntry> entries,
            double earthLongFrom, double earthLatFrom, double earthLongTo, double earthLatTo)
        {
            if (TraceSwitches.PathBuilder.TraceInfo) SysTrace.WriteLine(string.Format("Building limit details from {0:f3} to {1:f3}", distanceFrom, distanceTo));
            double time;
            double middleLat;
            double middleLon;
            double middleLatR;
            double middleLonR;
            Queue<TransitionEntry> queue = new Queue<TransitionEntry>();
            queue.Enqueue(new TransitionEntry(earthLongFrom, earthLatFrom, earthLongTo, earthLatTo, distanceFrom, distanceTo));
            for (int iter = 0; queue.Count > 0 && iter < 30; iter++)
            {
                TransitionEntry entry = queue.Dequeue();
                // The plain offset midpoint only supplies the third sample for the curve fit; it
                // is not added itself.
                double middleDistance = (entry.Distance + entry.DistanceDelta) / 2;
                FundPlane.GetOnEarthPathLimitEx(occ, middleDistance, -1, out time, out middleLat, out middleLon);
                double distFrom = PathInterpolator.GetDistance(entry.LongFrom, entry.LatFrom, middleLon, middleLat);
                double distTo = PathInterpolator.GetDistance(middleLon, middleLat, entry.LongTo, entry.LatTo);
                // x3 is the ground length from the start through the midpoint to the end, which
                // approximates the segment's length on the ground.
                double aprDist = FitSecondOrderPolynomialCurve(entry.Distance, middleDistance, entry.DistanceDelta, distFrom, distTo + distFrom);
                if (!double.IsNaN(aprDist) && entry.Distance < aprDist && aprDist < entry.DistanceDelta)
                {
                    // Both the start and end points are recomputed at the estimated offset, so
                    // each entry holds a matching pair.
                    FundPlane.GetOnEarthPathLimitEx(occ, aprDist, -1, out time, out middleLat, out middleLon);
                    FundPlane.GetOnEarthPathLimitEx(occ, aprDist, 1, out time, out middleLatR, out middleLonR);
                    entries.Add(new TransitionEntry(middleLon, middleLat, middleLonR, middleLatR, aprDist));
                    distFrom = PathInterpolator.GetDistance(entry.LongFrom, entry.LatFrom, middleLon, middleLat);
                    if (distFrom > PATH_RESOLUTION)
                    {
                        queue.Enqueue(new TransitionEntry(entry.LongFrom, entry.LatFrom, middleLon, middleLat, entry.Distance, aprDist));
                    }
                    distTo = PathInterpolator.GetDistance(middleLon, middleLat, entry.LongTo, entry.LatTo);
                    if (distTo > PATH_RESOLUTION)
                    {
                        queue.Enqueue(new TransitionEntry(middleLon, middleLat, entry.LongTo, entry.LatTo, aprDist, entry.DistanceDelta));
                    }
                }
            }
        }

        /// <summary>
        /// Time-based refinement of one offset line. Distance holds a midpoint time and
        /// DistanceDelta the half-span. Example: 0 to 0.01 starts at 0.005 with 0.005, and its
        /// halves are 0.0025 and 0.0075 with 0.0025. Each processed segment adds its midpoint if it
        /// has data and queues any half longer than minDistance on the ground. At most 10 segments
        /// are processed, and the points are appended to pathLine in time order.
        /// </summary>
        private static void BuildPathDetailByTime(Occelmnt occ, double timeFrom, double timeTo, double centralDistance, XmlDocument xmlDoc,
            XmlElement pathLine, double earthLatFrom, double earthLongFrom, double earthLatTo, double earthLongTo, double minDistance)
        {
            List<TransitionEntry> transitionElements = new List<TransitionEntry>();
            Queue<TransitionEntry> queue = new Queue<TransitionEntry>();
            queue.Enqueue(new TransitionEntry(earthLongFrom, earthLatFrom, earthLongTo, earthLatTo, (timeFrom + timeTo) / 2, (timeTo - timeFrom) / 2));
            for (int iter = 0; queue.Count > 0 && iter < 10; iter++)
            {
                TransitionEntry entry = queue.Dequeue();
                double middleLat;
                double middleLon;
                bool hasData;

                FundPlane.CentrePathByTimeEx(occ, entry.Distance, centralDistance, out hasData, out middleLat, out middleLon);
                if (hasData)
                {
                    // The end coordinates are zeros because only the start point is written, with
                    // a null second line.
                    transitionElements.Add(new TransitionEntry(middleLon, middleLat, 0, 0, entry.Distance));
                }

                double distFrom;
                double distTo;
                distFrom = PathInterpolator.GetDistance(entry.LongFrom, entry.LatFrom, middleLon, middleLat);
                if (distFrom > minDistance)
                {
                    queue.Enqueue(new TransitionEntry(entry.LongFrom, entry.LatFrom, middleLon, middleLat, entry.Distance - entry.DistanceDelta / 2, entry.DistanceDelta / 2));
                }
                distTo = PathInterpolator.GetDistance(middleLon, middleLat, entry.LongTo, entry.LatTo);
                if (distTo > minDistance)
                {
                    queue.Enqueue(new TransitionEntry(middleLon, middleLat, entry.LongTo, entry.LatTo, entry.Distance + entry.DistanceDelta / 2, entry.DistanceDelta / 2));
                }
            }
            AddPathEntriesAsXmlElements(transitionElements, xmlDoc, pathLine, null);
        }

        /// <summary>
        /// Copies the sky template, replaces its %…% placeholders with the event's names, time and
        /// star position, and writes the result to fileName.
        /// </summary>
        public static void GenerateSkyKMLFile(string fileName, EventEntry eventEntry, PathInterpolator.PathEntry closestEntry)
        {
            string fileContents = s_StartingSkyXML;
            // Removes NUL, CR and LF characters from both ends of the template text.
            fileContents = fileContents.Trim(new char[] { '\0', '\r', '\n' });
            fileContents = fileContents.Replace("%ASTEROID-NAME%", eventEntry.AsteroidName)
                .Replace("%STAR-NAME%", eventEntry.StarName)
                .Replace("%EVENT-TIME-UT%", closestEntry.UT.ToString("dd MMM yyyy HH:mm:ss"));

            // Example: an RA of 6 hours gives 90 − 180 = −90.
            double long0 = eventEntry.StarRAInHours * 15 - 180.0;
            fileContents = fileContents.Replace("%LONG%", long0.ToString(CultureInfo.InvariantCulture))
                .Replace("%LAT%", eventEntry.StarDEInDeg.ToString(CultureInfo.InvariantCulture))
                .Replace("%STAR-M%", eventEntry.StarMagnitude.ToString("0.0", CultureInfo.InvariantCulture));

            int j, m;
            double sec;
            // Splits RA into hours, minutes and seconds. Example: 6.5125 gives 06, 30 and 45.0.
            j = (int)eventEntry.StarRAInHours;
            m = (int)((eventEntry.StarRAInHours - System.Math.Abs(j)) * 60);
            sec = ((eventEntry.StarRAInHours - System.Math.Abs(j)) * 60 - m) * 60;
            fileContents = fileContents.Replace("%STAR-A-HR%", j.ToString("00"))
                .Replace("%STAR-A-MN%", m.ToString("00"))
                .Replace("%STAR-A-SC%", sec.ToString("00.0"));
            // Declination minutes and seconds come from the absolute value, and degrees from the
            // truncated signed value; the seconds are rounded. Example: −12.5 gives "-12", "30"
            // and "00".
            double de = System.Math.Abs(eventEntry.StarDEInDeg);
            j = (int)eventEntry.StarDEInDeg;
            m = (int)((de - System.Math.Abs(j)) * 60);
            sec = ((de - System.Math.Abs(j)) * 60 - m) * 60;
            fileContents = fileContents.Replace("%STAR-D-DG%", j.ToString("00"))
                .Replace("%STAR-D-MN%", m.ToString("00"))
                .Replace("%STAR-D-SC%", System.Math.Round(sec).ToString("00"));


            // FileMode.Create creates or overwrites the file. WriteLine adds a trailing line
            // break, and disposing the writer closes the stream.
            using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                using (TextWriter writer = new StreamWriter(fs))
                {
                    writer.WriteLine(fileContents.ToString());
                    writer.Flush();
                }
            }
        }



        /// <summary>
        /// Both elements must carry an "az" attribute, as the terminator points do. A missing
        /// attribute makes Attributes["az"] null, and reading its Value then throws.
        /// </summary>
        public int Compare(XmlElement x, XmlElement y)
        {
            double az1 = double.Parse(x.Attributes["az"].Value, CultureInfo.InvariantCulture);
            double az2 = double.Parse(y.Attributes["az"].Value, CultureInfo.InvariantCulture);
            return az1.CompareTo(az2);
        }
    }
}
