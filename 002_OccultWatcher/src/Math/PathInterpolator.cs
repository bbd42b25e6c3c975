/*
 * Locates an observing site relative to a predicted shadow path. The path comes from one of two
 * sources: a list of timed path points read from an XML event document, or, when the event carries
 * Occelmnt elements, the FundPlane routines applied to those elements. The constructor picks one
 * source. With Occelmnts present, PathEntries stays empty and m_Occelmnt serves the queries;
 * otherwise each usable DataEntry/Path node becomes a PathEntry holding a center point and four
 * limit points. A site query either brackets the closest part of each line between neighbouring
 * entries or searches for it by time. It returns PathEntry results, whose distance, width and sign
 * values PathDistances and NewStylePathDistances read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using OccultWatcher.Config;
using AlriLin.Core.Events;
using OccultWatcher.WI_Alert.Core.Events;
using System.Diagnostics;
using System.Globalization;
using OccultWatcher.Core.Events;

namespace OccultWatcher.Math
{
    /// <summary>
    /// Holds either m_Occelmnt or PathEntries, and its constructors fill only one of the two.
    /// Callers then query it once per site.
    /// </summary>
    class PathInterpolator
    {
        /// <summary>
        /// Set only when the event carries Occelmnts. When set, TimeDirectionCoeff and
        /// GetInterpolatedValueByLongAndLat take the FundPlane route, and
        /// GetClosestPositionToLatLongAtMinAltitude always reads it.
        /// </summary>
        private Occelmnt m_Occelmnt;
        /// <summary>
        /// About 1.618. It is the section ratio used by the golden-section search for the smallest
        /// site distance.
        /// </summary>
        static double GOLDEN_RATIO = (1.0 + System.Math.Sqrt(5)) / 2;
        
        /// <summary>
        /// Mean Earth radius in km, shared by GetDistance, the non-asteroidal path width and the
        /// sigma extrapolation.
        /// </summary>
        private const double EARTH_RADIUS = 6371;

        /// <summary>
        /// Path points in the document order of the Path nodes. The bracketing search walks the
        /// list in this order, and TimeDirectionCoeff compares its first and last UT.
        /// </summary>
        public LinkedList<PathEntry> PathEntries = new LinkedList<PathEntry>();

        /// <summary>
        /// Same as the two-argument form, with Path nodes that lack any of the five children
        /// skipped.
        /// </summary>
        public PathInterpolator(EventEntry evt)
            : this(evt, false)
        {
        }

        public PathInterpolator(EventEntry evt, bool includePartialEntries)
        {
            // Occelmnts take priority: when they are present the XML Path nodes are never read and
            // PathEntries stays empty.
            if (evt.Occelmnts != null)
            {
                InitOccelmntInterpolator(evt.Occelmnts);
                return;
            }

            // The leading // matches DataEntry elements at any depth. With no Path nodes neither
            // source is set, so TimeDirectionCoeff reports 0 and the bracketing search throws
            // NoMinimumException.
            XmlNodeList pathNodes = evt.DataEntry.SelectNodes("//DataEntry/Path");
            if(pathNodes.Count > 0)
                InitPathInterpolator(pathNodes, evt.DataEntry, includePartialEntries);
        }

        private void InitPathInterpolator(XmlNodeList pathNodes, XmlDocument xmlDoc, bool includePartialEntries)
        {
            // EventTimeFrom supplies the date for every entry, because the UT attribute is read
            // only as hour, minute and second. If the attribute is absent, SelectSingleNode yields
            // null and .Value throws before any entry is read.
            String evtTime = xmlDoc.SelectSingleNode("//DataEntry/@EventTimeFrom").Value;
            // Parsed with the invariant culture, so the stored text reads the same under any
            // machine locale.
            DateTime eventTime = DateTime.Parse(evtTime, CultureInfo.InvariantCulture);

            foreach (XmlNode node in pathNodes)
            {
                // Without includePartialEntries, a node is taken only when it has exactly five
                // child nodes. The count covers every child node, not only Center and Limit
                // elements.
                if (includePartialEntries || node.ChildNodes.Count == 5)
                {
                    // Observer coordinates are NaN because these entries describe path points, not
                    // a site. The star altitude and azimuth at the observer are NaN too, so the
                    // display properties fall back to the path values.
                    PathEntry entry = new PathEntry(System.Double.NaN, System.Double.NaN);
                    XmlAttribute utAttribute = node.Attributes["UT"];
                    if (utAttribute != null)
                    {
                        String timestamp = utAttribute.Value;
                        // Splitting on spaces with empty parts removed turns "1 5 30" or "01  05
                        // 30" into three parts, read as hour, minute and second.
                        String[] timestampParts = timestamp.Split(new String[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                        

                        // A parse failure, fewer than three parts, or an out-of-range field all
                        // land in the catch, which marks the entry with DateTime.MaxValue.
                        try
                        {
                            int addDay = 0;
                            // Hours above 23 roll into the next day. Example: "25 10 00" becomes
                            // 01:10:00 on the day after EventTimeFrom, also across month and year
                            // ends.
                            if (Int32.Parse(timestampParts[0]) > 23)
                            {
                                timestampParts[0] = (Int32.Parse(timestampParts[0]) - 24).ToString();
                                addDay = 1;
                            }

                            DateTime entryTime = new DateTime(eventTime.Year,
                                eventTime.Month, eventTime.Day,
                                Int32.Parse(timestampParts[0]),
                                Int32.Parse(timestampParts[1]),
                                Int32.Parse(timestampParts[2])).AddDays(addDay);
                            // An entry whose time lies more than three hours before EventTimeFrom
                            // is moved to the next day. Example: with EventTimeFrom at 23:50, UT
                            // "0 5 0" first gives 00:05 on the same date. Since 00:05 plus 3 h is
                            // 03:05, earlier than 23:50, the entry becomes 00:05 on the next day.
                            if (entryTime.AddHours(3).CompareTo(eventTime) < 0)
                            {
                                entryTime = entryTime.AddDays(1);
                            }
                            entry.UT = entryTime;
                        }
                        catch (System.Exception)
                        {
                            // DateTime.MaxValue marks an unusable time, and such entries are not
                            // added to PathEntries.
                            entry.UT = DateTime.MaxValue;
                        }
                    }
                    else
                        entry.UT = DateTime.MaxValue;

                    // Altitudes and azimuth start at 0, so a missing or bad attribute leaves a
                    // number instead of rejecting the entry.
                    entry.SunAltitude = 0;
                    entry.StarAltitude = 0;
                    entry.StarAzimuth = 0;
                    // The three parses run in order inside one try. A missing attribute or bad
                    // number stops the sequence there, keeping the values parsed before it and
                    // leaving the later ones at 0.
                    try
                    {
                        entry.SunAltitude = Double.Parse(node.Attributes["SunAlt"].Value,
    CultureInfo.InvariantCulture);
                        entry.StarAltitude = Double.Parse(node.Attributes["StarAlt"].Value, CultureInfo.InvariantCulture);
                        entry.StarAzimuth = Double.Parse(node.Attributes["StarAz"].Value, CultureInfo.InvariantCulture);
                    }
                    catch (System.Exception)
                    {
                    }

                    // Only the exact lowercase text "true" sets the flag. The bracketing search
                    // uses it to keep a triple of entries from spanning a change of coordinate
                    // series on the limit lines.
                    if (node.Attributes["LongLatSeriesChangeHere"] != null &&
                        "true".Equals(node.Attributes["LongLatSeriesChangeHere"].Value))
                    {
                        entry.LongLatSeriesChangeHere = true;
                    }

                    // All five flags start false and are set only by the matching child element
                    // below, so a node without a given Limit element reports no data for that
                    // limit.
                    entry.HasCentralData = false;
                    entry.HasLimit1Data = false;
                    entry.HasLimit2Data = false;
                    entry.HasLimit3Data = false;
                    entry.HasLimit4Data = false;

                    // Children are matched by name. A repeated element overwrites the earlier
                    // values, and children with other names are ignored.
                    foreach (XmlNode childNode in node.ChildNodes)
                    {
                        if (childNode.Name == "Center")
                        {
                            // The central flag is true only when both coordinates were present and
                            // non-empty. An absent coordinate keeps its current value, which is 0
                            // for a new entry.
                            bool anyDataMissing = SetNodeData(childNode, ref entry.Longitude, ref entry.Latitude);
                            entry.HasCentralData = !anyDataMissing;
                        }
                        if (childNode.Name == "Limit1")
                        {
                            // Unlike Center, a limit counts as present even when an attribute is
                            // absent. A coordinate equal to 0 after reading, whether absent or
                            // read as 0, is replaced by the center value read so far. This
                            // fallback therefore depends on Center preceding the Limit elements in
                            // the node.
                            SetNodeData(childNode, ref entry.Limit1Longitude, ref entry.Limit1Latitude);
                            if (entry.Limit1Longitude == 0)
                                entry.Limit1Longitude = entry.Longitude;
                            if (entry.Limit1Latitude == 0)
                                entry.Limit1Latitude = entry.Latitude;

                            entry.HasLimit1Data = true;
                        }
                        if (childNode.Name == "Limit2")
                        {
                            SetNodeData(childNode, ref entry.Limit2Longitude, ref entry.Limit2Latitude);
                            if (entry.Limit2Longitude == 0)
                                entry.Limit2Longitude = entry.Longitude;
                            if (entry.Limit2Latitude == 0)
                                entry.Limit2Latitude = entry.Latitude;
                            entry.HasLimit2Data = true;
                        }
                        if (childNode.Name == "Limit3")
                        {
                            bool anyDataMissing = SetNodeData(childNode, ref entry.Limit3Longitude, ref entry.Limit3Latitude);
                            if (entry.Limit3Longitude == 0)
                                entry.Limit3Longitude = entry.Longitude;
                            if (entry.Limit3Latitude == 0)
                                entry.Limit3Latitude = entry.Latitude;
                            entry.HasLimit3Data = true;
                        }
                        if (childNode.Name == "Limit4")
                        {
                            SetNodeData(childNode, ref entry.Limit4Longitude, ref entry.Limit4Latitude);
                            if (entry.Limit4Longitude == 0)
                                entry.Limit4Longitude = entry.Longitude;
                            if (entry.Limit4Latitude == 0)
                                entry.Limit4Latitude = entry.Latitude;
                            entry.HasLimit4Data = true;
                        }
                    }
                    // Only entries with a usable UT reach the list; coordinates alone are not
                    // enough.
                    if(entry.UT != DateTime.MaxValue)
                        PathEntries.AddLast(entry);
                }
            }
        }

        /// <summary>
        /// Only stores the elements; all computation on them happens later, per query.
        /// </summary>
        private void InitOccelmntInterpolator(Occelmnt occelmnt)
        {
            m_Occelmnt = occelmnt;
        }

        /// <summary>
        /// Direction of time along PathEntries. It is 1 for the Occelmnt route, 1 when the first
        /// entry is earlier than the last, -1 when the first is later or equal, and 0 with no
        /// entries. A single entry compares with itself and gives -1. The value is copied into each
        /// result entry's TimeDirectionCoeff, where it sets the sign of CentralDistanceSigned.
        /// </summary>
        public int TimeDirectionCoeff
        {
            get
            {
                if (m_Occelmnt != null)
                    return 1;

                if (this.PathEntries != null && this.PathEntries.Count > 0)
                {
                    if (this.PathEntries.First.Value.UT.CompareTo(this.PathEntries.Last.Value.UT) >= 0)
                        return -1;

                    return 1;
                }

                return 0;
            }
        }


        /// <summary>
        /// Reads the Longitude and Latitude attributes into the given fields and returns true when
        /// either is absent or empty. An absent value leaves its field unchanged. A present but
        /// malformed number throws FormatException, and nothing in InitPathInterpolator catches it.
        /// </summary>
        bool SetNodeData(XmlNode node, ref double longitude, ref double latitude)
        {
            bool anyDataMissing = false;
            if (node.Attributes["Longitude"] != null && !String.IsNullOrEmpty(node.Attributes["Longitude"].Value))
            {
                longitude = Double.Parse(node.Attributes["Longitude"].Value, CultureInfo.InvariantCulture);
            }
            else
                anyDataMissing = true;

            if (node.Attributes["Latitude"] != null && !String.IsNullOrEmpty(node.Attributes["Latitude"].Value))
            {
                latitude = Double.Parse(node.Attributes["Latitude"].Value, CultureInfo.InvariantCulture);
            }
            else
                anyDataMissing = true;
            return anyDataMissing;
        }

        /// <summary>
        /// Maps a limit index to a coordinate: 0 is the center line and 1 to 4 are the Limit
        /// fields; any other index throws ArgumentException. This 0 to 4 numbering differs from the
        /// -4 to 4 offsets used by NewStylePathDistances and FundPlane.
        /// </summary>
        private double GetPathEntryLimitLong(PathEntry entry, int limit)
        {
            switch (limit)
            {
                case 0:
                    return entry.Longitude;
                case 1:
                    return entry.Limit1Longitude;
                case 2:
                    return entry.Limit2Longitude;
                case 3:
                    return entry.Limit3Longitude;
                case 4:
                    return entry.Limit4Longitude;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Latitude counterpart of GetPathEntryLimitLong, with the same 0 to 4 index rule.
        /// </summary>
        private double GetPathEntryLimitLat(PathEntry entry, int limit)
        {
            switch (limit)
            {
                case 0:
                    return entry.Latitude;
                case 1:
                    return entry.Limit1Latitude;
                case 2:
                    return entry.Limit2Latitude;
                case 3:
                    return entry.Limit3Latitude;
                case 4:
                    return entry.Limit4Latitude;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Reports the data flag for a limit index in the same numbering. The bracketing search
        /// skips any entry for which this is false.
        /// </summary>
        private bool HasPathEntryLimit(PathEntry entry, int limit)
        {
            switch (limit)
            {
                case 0:
                    return entry.HasCentralData;
                case 1:
                    return entry.HasLimit1Data;
                case 2:
                    return entry.HasLimit2Data;
                case 3:
                    return entry.HasLimit3Data;
                case 4:
                    return entry.HasLimit4Data;
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Thrown when no pair of entries around the site can be found for a line. This happens
        /// when the search finds no local extremum and the list holds fewer than three entries.
        /// </summary>
        public class NoMinimumException : Exception
        {
            public NoMinimumException()
                : base()
            {
            }
        }

        /// <summary>
        /// Distances of a site from the center line, path edges and sigma lines. When
        /// ClosestEntry.IsNewStyleEvent is true, the OnEarth and signed values are derived from
        /// ClosestEntry's fundamental-plane data; otherwise the stored fields are returned.
        /// </summary>
        [Serializable]
        public class PathDistances : IComparable<PathDistances>, IComparable
        {
            /// <summary>
            /// Written only through indexer slot 0. It supplies the magnitude of the signed center
            /// distance for entries that are not new-style.
            /// </summary>
            double CenterOldStyleDistance;
            public double Path1Distance;
            public double Path2Distance;
            public double Sigma1Distance;
            public double Sigma2Distance;

            /// <remarks>
            /// Only to be used internally by called in PathInterpolator class.
            /// Value is UNRELIABLE when value of ClosestEntry.IsNewStyleEvent == true !!!
            /// </remarks>
            public PathEntry ClosestEntry;
            /// <summary>
            /// Optional override for ClosestEntryByTime; null makes the getter fall back to
            /// ClosestEntry.
            /// </summary>
            PathEntry m_ClosestEntryByTime;

            /// <summary>
            /// For new-style entries, the fundamental-plane distance is turned into a ground
            /// distance by dividing by VerticalScaleFactor. Example: CentralFPDistance -30 with
            /// factor 1.5 gives 20. This getter, like the other OnEarth getters, needs ClosestEntry
            /// to be set.
            /// </summary>
            public double CenterOnEarthDistance
            {
                get
                {
                    if (ClosestEntry.IsNewStyleEvent)
                        return System.Math.Abs(ClosestEntry.CentralFPDistance) / ClosestEntry.VerticalScaleFactor;
                    else
                        return this.CenterOldStyleDistance;
                }
            }

            /// <summary>
            /// The only getter here that accepts a null ClosestEntry; it then returns the magnitude
            /// of the stored center distance.
            /// </summary>
            public double CenterDistance
            {
                get
                {
                    if (ClosestEntry == null)
                        return System.Math.Abs(this.CenterOldStyleDistance);
                    return System.Math.Abs(CentralDistanceSigned);
                }

            }

            /// <summary>
            /// Distance from the path edge: half the path width is subtracted from the center
            /// distance before scaling, so a site inside the path gets a negative value. Example:
            /// |CentralFPDistance| 30, FPPathWidth 40 and factor 1 give 10; a center distance of 10
            /// would give -10.
            /// </summary>
            public double Path1OnEarthDistance
            {
                get
                {
                    if (ClosestEntry.IsNewStyleEvent)
                        return (System.Math.Abs(ClosestEntry.CentralFPDistance) - ClosestEntry.FPPathWidth / 2.0) / ClosestEntry.VerticalScaleFactor;
                    else
                        return this.Path1Distance;
                }
            }

            public double Path2OnEarthDistance
            {
                get
                {
                    if (ClosestEntry.IsNewStyleEvent)
                        return (System.Math.Abs(ClosestEntry.CentralFPDistance) - ClosestEntry.FPPathWidth / 2.0) / ClosestEntry.VerticalScaleFactor;
                    else
                        return this.Path2Distance;
                }
            }

            /// <summary>
            /// Same construction with the sigma width in place of the path width. Example:
            /// |CentralFPDistance| 30, FPSigmaWidth 50 and factor 1 give 5.
            /// </summary>
            public double Sigma1OnEarthDistance
            {
                get
                {
                    if (ClosestEntry.IsNewStyleEvent)
                        return (System.Math.Abs(ClosestEntry.CentralFPDistance) - ClosestEntry.FPSigmaWidth / 2.0) / ClosestEntry.VerticalScaleFactor;
                    else
                        return this.Sigma1Distance;
                }
            }

            public double Sigma2OnEarthDistance
            {
                get
                {
                    if (ClosestEntry.IsNewStyleEvent)
                        return (System.Math.Abs(ClosestEntry.CentralFPDistance) - ClosestEntry.FPSigmaWidth / 2.0) / ClosestEntry.VerticalScaleFactor;
                    else
                        return this.Sigma2Distance;
                }
            }

            /// <summary>
            /// Returns ClosestEntry until the setter stores a separate time-based entry.
            /// </summary>
            public PathEntry ClosestEntryByTime
            {
                get
                {
                    if (m_ClosestEntryByTime == null)
                        return ClosestEntry;

                    return m_ClosestEntryByTime;
                }
                set 
                {
                    m_ClosestEntryByTime = value; 
                }
            }

            // Calculated as:
            //   Sign(LeftRightCoeff) * TimeDirectionCoeff * CenterDistance
            public double CentralDistanceSigned
            {
                // Example for the stored branch: LeftRightCoeff -0.4, TimeDirectionCoeff -1 and a
                // stored distance of 12.3 give +12.3, since only the sign of LeftRightCoeff
                // counts. New-style entries return CentralFPDistance directly, without scaling.
                get
                {
                    if (ClosestEntry.IsNewStyleEvent)
                        return ClosestEntry.CentralFPDistance;
                    else
                        return System.Math.Sign(ClosestEntry.LeftRightCoeff) * ClosestEntry.TimeDirectionCoeff * System.Math.Abs(CenterOldStyleDistance);
                }
            }           

            /// <summary>
            /// Orders by the magnitude of the signed center distance, so sorting puts the site
            /// nearest the center line first, whichever side it is on.
            /// </summary>
            int IComparable<PathInterpolator.PathDistances>.CompareTo(PathInterpolator.PathDistances y)
            {
                return (System.Math.Abs(CentralDistanceSigned)).CompareTo(System.Math.Abs(y.CentralDistanceSigned));
            }

            #region IComparable Members

            /// <summary>
            /// Null or any other type compares as equal and returns 0.
            /// </summary>
            int IComparable.CompareTo(object y)
            {
                if (y is PathInterpolator.PathDistances)
                    return ((IComparable<PathInterpolator.PathDistances>)this).CompareTo(y as PathInterpolator.PathDistances);
                return 0;
            }

            #endregion
            /// <summary>
            /// Slots 0 to 4 are center, Path1, Path2, Sigma1 and Sigma2. Reading any other index
            /// throws IndexOutOfRangeException, while writing one is silently ignored.
            /// </summary>
            public double this[int limit]             
            {
                get
                {
                    switch (limit)
                    {
                        case 0:
                            return CenterOldStyleDistance;
                        case 1:
                            return Path1Distance;
                        case 2:
                            return Path2Distance;
                        case 3:
                            return Sigma1Distance;
                        case 4:
                            return Sigma2Distance;
                        default:
                            throw new IndexOutOfRangeException();
                    }
                }
                set
                {
                    switch (limit)
                    {
                        case 0:
                            CenterOldStyleDistance = value;
                            break;
                        case 1:
                            Path1Distance = value;
                            break;
                        case 2:
                            Path2Distance = value;
                            break;
                        case 3:
                            Sigma1Distance = value;
                            break;
                        case 4:
                            Sigma2Distance = value;
                            break;
                    }
                }
            }
            
        }

        /// <summary>
        /// One point of a path or one result for a site. XML path entries carry coordinates for the
        /// center and four limit lines. Entries built from FundamentalPlanPosition also carry
        /// fundamental-plane distances and widths. Entries for non-asteroidal events place
        /// everything at the observer.
        /// </summary>
        [Serializable]
        public class PathEntry
        {
            /// <summary>
            /// Site coordinates in degrees; NaN for path points read from XML.
            /// </summary>
            public double ObserverLongitude;
            public double ObserverLatitude;
            public double ObserverStarAltitude;
            public double ObserverStarAzimuth;
            /// <summary>
            /// Distance in km from the center point to the observer, rounded to 0.1 and signed by
            /// LeftRightCoeff; NaN when there is no central data.
            /// </summary>
            public double OnEarthDistance;
            public double TravelDistanceFromObserver;
            public double Longitude;
            public double Latitude;
            public DateTime UT;
            public double SunAltitude;
            public double StarAltitude;
            public double StarAzimuth;
            public double MoonAltitude;
            public double Limit1Longitude;
            public double Limit1Latitude;
            public double Limit2Longitude;
            public double Limit2Latitude;
            public double Limit3Longitude;
            public double Limit3Latitude;
            public double Limit4Longitude;
            public double Limit4Latitude;

            public bool HasCentralData;
            public bool HasLimit1Data;
            public bool HasLimit2Data;
            public bool HasLimit3Data;
            public bool HasLimit4Data;

            // For use with 3.2/3.3 events only ===============
            public double CentralFPDistance;
            public double Limit1FPDistance;
            public double Limit2FPDistance;
            public double Limit3FPDistance;
            public double Limit4FPDistance;

            public bool LongLatSeriesChangeHere;

            /// <remarks>
            /// Not to be used outside of this class
            /// </remarks>
            internal double Ta = Double.NaN;
            // end 3.2/3.3 events only =======================

            private double m_SunAzimuth = Double.NaN;
            /// <summary>
            /// Computed on first read from UT and the observer site configured in OWConfig, not
            /// from ObserverLongitude and ObserverLatitude, then cached. NaN in the backing field
            /// means the value has not been computed yet, and the setter can preload it.
            /// </summary>
            public double SunAzimuth
            {
                get
                {
                    if (Double.IsNaN(m_SunAzimuth))
                    {
                        double eq_ra, eq_dec, alt, az;
                        xephem.GetSunPosition(UT, out eq_ra, out eq_dec);
                        xephem.AltAzCoords(eq_ra, eq_dec, OWConfig.Instance.ObserverSiteLatitude, OWConfig.Instance.ObserverSiteLongitude,
                            UT,  out alt, out m_SunAzimuth);
                    }
                    return m_SunAzimuth;
                }
                set
                {
                    m_SunAzimuth = value;
                }
            }

            /// <summary>
            /// Prefers the observer-site value, which only the FundamentalPlanPosition and
            /// non-asteroidal constructors fill; otherwise returns the value at the path point.
            /// </summary>
            public double StarAltitudeDisplay
            {
                get
                {
                    if (!Double.IsNaN(this.ObserverStarAltitude))
                        return this.ObserverStarAltitude;

                    return this.StarAltitude;
                }
            }

            public double StarAzimuthDisplay
            {
                get
                {
                    if (!Double.IsNaN(ObserverStarAzimuth))
                        return ObserverStarAzimuth;

                    return StarAzimuth;
                }
            }

            /// <summary>
            /// Readonly and set in the constructors; true only for entries built from
            /// FundamentalPlanPosition.
            /// </summary>
            public readonly bool IsNewStyleEvent = false;
            private FundamentalPlanPosition m_FundplanPos;

            /// <summary>
            /// Cache for GetTravelDistance, together with the bearing field below.
            /// </summary>
            private double m_TravelDistance = Double.NaN;
            private double m_TravelDistanceBearing = double.NaN;
            public double CentralFPSeparation = double.NaN;
            /// <summary>
            /// NaN unless a fundamental-plane or non-asteroidal constructor sets them. While they
            /// are NaN, PathWidth and Sigma1Width fall back to the limit coordinates.
            /// </summary>
            public double FPPathWidth = Double.NaN;
            public double FPSigmaWidth = Double.NaN;

            /// <summary>
            /// True when the center point has finite coordinates. The FundamentalPlanPosition
            /// constructor sets NaN when the star is not above the horizon, which makes this false
            /// and keeps the vertical scale factor at 1.
            /// </summary>
            public bool ClosestPointFromCenterLineIsOnEarth
            {
                get
                {
                    return !Double.IsNaN(Longitude) && !Double.IsNaN(Latitude) &&
                            !Double.IsInfinity(Longitude) && !Double.IsInfinity(Latitude);
                }
            }

            /// <summary>
            /// Closest approach of the center line to the observer, in km rounded to 0.1. It is
            /// found by sampling the center line across the span between the two bounding times,
            /// and bearing receives the direction in degrees from the observer to that point. Only
            /// entries built from a FundamentalPlanPosition with elements can answer; all others
            /// get NaN for both.
            /// </summary>
            public double GetTravelDistance(out double bearing)
            {
                if (m_FundplanPos == null || m_FundplanPos.Occelmnts == null)
                {
                    bearing = Double.NaN;
                    return Double.NaN;
                }

                if (Double.IsNaN(m_TravelDistance))
                {
                    double tInsideShadow, tOutsideShadow, vLatitude, vLongitude;
                    // Directions -1 and 1 on the center line (limit 0) give the two bounding times
                    // used below. If either is NaN, no sampling is done.
                    FundPlane.GetOnEarthPathLimitEx(m_FundplanPos.Occelmnts, 0, -1, out tInsideShadow, out vLatitude,
                        out vLongitude);
                    FundPlane.GetOnEarthPathLimitEx(m_FundplanPos.Occelmnts, 0, 1, out tOutsideShadow, out vLatitude, out vLongitude);

                    if (Double.IsNaN(tInsideShadow) || Double.IsNaN(tOutsideShadow))
                    {
                        m_TravelDistance = Double.NaN;
                    }
                    else
                    {
                        double sampleDistance;
                        double closestDistance = Double.MaxValue;
                        double closestTimediffTInsideShadow = Double.NaN;

                        // Two passes. The coarse pass scans the whole span in steps of 0.001; the
                        // fine pass scans one coarse step either side of the best sample in steps
                        // of 0.0001. Example: a coarse best at 0.512 leads to a fine scan from
                        // 0.511 to 0.513, about 20 samples.
                        double beginTInterval = tInsideShadow;
                        double endTInterval = tOutsideShadow;
                        double stepTInterval = 0.001;
                        bool otherIntervalDone = false;
                        while (true)
                        {
                            double timediffTInsideShadow = beginTInterval;
                            while (timediffTInsideShadow < endTInterval)
                            {
                                bool isInside;
                                FundPlane.CentrePathByTime(m_FundplanPos.Occelmnts, timediffTInsideShadow, 0, out isInside,
                                    out vLatitude, out vLongitude);
                                // Samples whose center point is off the Earth are skipped, so a
                                // span with no inside sample leaves closestDistance at MaxValue.
                                if (isInside)
                                {
                                    sampleDistance = GetDistance(vLongitude, vLatitude,
                                        m_FundplanPos.LongitudeObs, m_FundplanPos.LatitudeObs);

                                    if (sampleDistance < closestDistance)
                                    {
                                        closestDistance = sampleDistance;
                                        closestTimediffTInsideShadow = timediffTInsideShadow;

                                        // Bearing
                                        m_TravelDistanceBearing = CalcBearing(m_FundplanPos.LongitudeObs * System.Math.PI / 180.0,
                                            m_FundplanPos.LatitudeObs * System.Math.PI / 180.0,
                                            vLongitude * System.Math.PI / 180.0,
                                            vLatitude * System.Math.PI / 180.0) * (180 / System.Math.PI);
                                    }
                                }
                                timediffTInsideShadow += stepTInterval;
                            }

                            // Stops after the coarse pass if nothing was found, and always after
                            // the fine pass. The fine pass compares against the coarse minimum, so
                            // it can only improve on it.
                            if (Double.IsNaN(closestTimediffTInsideShadow) || otherIntervalDone)
                                break;

                            otherIntervalDone = true;
                            beginTInterval = closestTimediffTInsideShadow - stepTInterval;
                            endTInterval = closestTimediffTInsideShadow + stepTInterval;
                            stepTInterval = 0.0001;
                        }
                        // closestDistance still being MaxValue means no sample hit the Earth, so NaN
                        // is stored. NaN in the cache means the next call recomputes.
                        m_TravelDistance = (closestDistance == Double.MaxValue ? Double.NaN : System.Math.Round(closestDistance, 1));
                    }
                }
                // The bearing comes from the field, so a cached distance returns the bearing found
                // together with it.
                bearing = m_TravelDistanceBearing;
                return m_TravelDistance;
            }

                /// <summary>
                /// Entry for an observer or an empty path point. The star altitude and azimuth at
                /// the observer are NaN, so the display properties use the path values.
                /// </summary>
                internal PathEntry(double observerLongitude, double observerLatitude)
            {
                this.IsNewStyleEvent = false;
                this.ObserverLongitude = observerLongitude;
                this.ObserverLatitude = observerLatitude;
                ObserverStarAltitude = double.NaN;
                ObserverStarAzimuth = double.NaN;
                if (this.HasCentralData)
                    OnEarthDistance = System.Math.Sign(LeftRightCoeff) * System.Math.Round(GetDistance(this.Longitude, this.Latitude, this.ObserverLongitude,
    this.ObserverLatitude), 1);
                else
                    OnEarthDistance = double.NaN;
            }

            /// <summary>
            /// Result entry for the XML route. lonXXX and latXXX are the closest point on the
            /// center line, and bearing is the direction from that point to the site, both as
            /// produced by ClosestEntryGreatCircle. The caller fills in OnEarthDistance and the
            /// coefficients.
            /// </summary>
            internal PathEntry(double observerLongitude, double observerLatitude, double lonXXX, double latXXX, double bearing)
            {
                this.IsNewStyleEvent = false;
                this.ObserverLongitude = observerLongitude;
                this.ObserverLatitude = observerLatitude;
                ObserverStarAltitude = double.NaN;
                ObserverStarAzimuth = double.NaN;
                HasCentralData = true;
                Longitude = lonXXX;
                Latitude = latXXX;
                Bearing = bearing;
            }

            /// <summary>
            /// New-style entry from a fundamental-plane position. It copies times and altitudes,
            /// computes the star azimuth at the path point and the star's altitude and azimuth at
            /// the observer, and evaluates the center and limit lines at DeltaT only when the star
            /// is up.
            /// </summary>
            internal PathEntry(FundamentalPlanPosition fundPos)
            {
                IsNewStyleEvent = true;
                ObserverLongitude = fundPos.LongitudeObs;
                ObserverLatitude = fundPos.LatitudeObs;
                // Without a path point, the observer's coordinates are used as the entry's
                // location.
                if (Double.IsNaN(fundPos.LongitudePoint))
                {
                    Longitude = ObserverLongitude;
                    Latitude = ObserverLatitude;
                }
                else
                {
                    Longitude = fundPos.LongitudePoint;
                    Latitude = fundPos.LatitudePoint;
                }
                m_FundplanPos = fundPos;

                TravelDistanceFromObserver = fundPos.TravelDistanceToLimit;
                UT = fundPos.EventTimeUT;
                SunAltitude = fundPos.SunAltitude;
                StarAltitude = fundPos.StarAltitude;
                MoonAltitude = fundPos.MoonAltitude;
                Ta = fundPos.DeltaT;
                // StarRAHours times 15 converts hours of right ascension to degrees, at 15° per
                // hour.
                xephem.AltAzCoords(fundPos.Occelmnts.StarRAHours * 15, fundPos.Occelmnts.StarDEDeg, Latitude, Longitude, 
                    UT, out _, out StarAzimuth);

                xephem.AltAzCoords(fundPos.Occelmnts.StarRAHours * 15, fundPos.Occelmnts.StarDEDeg, ObserverLatitude, ObserverLongitude,
                    UT, out ObserverStarAltitude, out ObserverStarAzimuth);
            
                this.TimeDirectionCoeff = 1;
                // Only the sign of MinDistance is kept: -1, 0 or 1.
                this.LeftRightCoeff = System.Math.Sign(fundPos.MinDistance);

                // Only set center and limit data if the closest point from the center point
                // hits the earth (See Danjon limit discussion)
                if (fundPos.StarAltitude > 0)
                {
                    double latXXX, lonXXX;
                    bool isInside;

                    // The line offsets passed to CentrePathByTime map to fields as 0 center, 1
                    // Limit1, -1 Limit2, 2 Limit3 and -2 Limit4. Each flag records whether that
                    // line's point at DeltaT lies on the Earth.
                    FundPlane.CentrePathByTime(fundPos.Occelmnts, fundPos.DeltaT, 0, out isInside, out latXXX, out lonXXX);
                    HasCentralData = isInside;
                    Longitude = lonXXX;
                    Latitude = latXXX;                

                    FundPlane.CentrePathByTime(fundPos.Occelmnts, fundPos.DeltaT, 1, out isInside, out latXXX, out lonXXX);
                    HasLimit1Data = isInside;
                    Limit1Longitude = lonXXX;
                    Limit1Latitude = latXXX;                   

                    FundPlane.CentrePathByTime(fundPos.Occelmnts, fundPos.DeltaT, -1, out isInside, out latXXX, out lonXXX);
                    HasLimit2Data = isInside;
                    Limit2Longitude = lonXXX;
                    Limit2Latitude = latXXX;                   

                    FundPlane.CentrePathByTime(fundPos.Occelmnts, fundPos.DeltaT, 2, out isInside, out latXXX, out lonXXX);
                    HasLimit3Data = isInside;
                    Limit3Longitude = lonXXX;
                    Limit3Latitude = latXXX;                   

                    FundPlane.CentrePathByTime(fundPos.Occelmnts, fundPos.DeltaT, -2, out isInside, out latXXX, out lonXXX);
                    HasLimit4Data = isInside;
                    Limit4Longitude = lonXXX;
                    Limit4Latitude = latXXX;                  

                    // Fundamental-plane distances from the observer to each line. The outer two
                    // lines use plus or minus HalfWidthAugmentation as their offset, and the
                    // center call also returns CentralFPSeparation.
                    CentralFPDistance = FundPlane.GetFPDistanceForTime(fundPos.Occelmnts, fundPos.LongitudeObs,
                                    fundPos.LatitudeObs, 0, fundPos.DeltaT, out  this.CentralFPSeparation);
                    Limit1FPDistance = FundPlane.GetFPDistanceForTime(fundPos.Occelmnts, fundPos.LongitudeObs,
                                        fundPos.LatitudeObs, 1, fundPos.DeltaT);
                    Limit2FPDistance = FundPlane.GetFPDistanceForTime(fundPos.Occelmnts, fundPos.LongitudeObs,
                                        fundPos.LatitudeObs, -1, fundPos.DeltaT);
                    Limit3FPDistance = FundPlane.GetFPDistanceForTime(fundPos.Occelmnts, fundPos.LongitudeObs,
                                        fundPos.LatitudeObs, fundPos.Occelmnts.HalfWidthAugmentation, fundPos.DeltaT);
                    Limit4FPDistance = FundPlane.GetFPDistanceForTime(fundPos.Occelmnts, fundPos.LongitudeObs,
                                        fundPos.LatitudeObs, -fundPos.Occelmnts.HalfWidthAugmentation, fundPos.DeltaT);
                
                }
                else
                {
                    // When the star is not above the horizon, every line is marked absent and
                    // every coordinate and distance is set to NaN. This later makes
                    // ClosestPointFromCenterLineIsOnEarth false.
                    HasCentralData =
                    HasLimit1Data =
                    HasLimit2Data =
                    HasLimit3Data =
                    HasLimit4Data = false;

                    CentralFPDistance =
                    CentralFPSeparation =
                    Limit1FPDistance =
                    Limit2FPDistance =
                    Limit3FPDistance =
                    Limit4FPDistance = double.NaN;

                    Longitude = double.NaN;
                    Latitude = double.NaN;

                    Limit1Longitude = double.NaN;
                    Limit1Latitude = double.NaN;

                    Limit2Longitude = double.NaN;
                    Limit2Latitude = double.NaN;

                    Limit3Longitude = double.NaN;
                    Limit3Latitude = double.NaN;

                    Limit4Longitude = double.NaN;
                    Limit4Latitude = double.NaN;
                }

                // Widths come from the elements whatever the star altitude. Example:
                // AsteroidDiameterAugmented 40 and HalfWidthAugmentation 1.5 give an FPSigmaWidth
                // of 60.
                FPPathWidth = fundPos.Occelmnts.AsteroidDiameterAugmented;
                FPSigmaWidth = fundPos.Occelmnts.AsteroidDiameterAugmented * fundPos.Occelmnts.HalfWidthAugmentation;

                // VerticalScaleFactor is readonly, so this constructor is the only place it can
                // differ from 1; PathWidth and the OnEarth distances divide by it.
                if (ClosestPointFromCenterLineIsOnEarth)
                    VerticalScaleFactor = m_FundplanPos.Occelmnts.VerticalScaleFactor;
                else
                    VerticalScaleFactor = 1;

                // Signed by LeftRightCoeff, which here is the sign of MinDistance; a MinDistance
                // of 0 gives 0.
                if (HasCentralData)
                    OnEarthDistance = System.Math.Sign(LeftRightCoeff) * System.Math.Round(GetDistance(this.Longitude, this.Latitude, this.ObserverLongitude, this.ObserverLatitude), 1);
                else
                    OnEarthDistance = double.NaN;
            }

            /// <summary>
            /// Not serialized with the entry.
            /// </summary>
            [NonSerialized]
            NonAsteroidalEventPositions m_NonAsteroidalPos;
            /// <summary>
            /// Entry for events without a shadow path. All coordinates sit at the observer, no line
            /// is marked present, and the fundamental-plane distances are 0.
            /// </summary>
            internal PathEntry(NonAsteroidalEventPositions nonAstPos)
            {
                m_NonAsteroidalPos = nonAstPos;
                this.m_FundplanPos = null;

                IsNewStyleEvent = false;
                ObserverLongitude = nonAstPos.LongitudeObs;
                ObserverLatitude = nonAstPos.LatitudeObs;

                Longitude = ObserverLongitude;
                Latitude = ObserverLatitude;

                TravelDistanceFromObserver = 0;
                UT = nonAstPos.EventMidTimeUT;
                SunAltitude = nonAstPos.SunAltitude;
                StarAltitude = nonAstPos.StarAltitude;
                MoonAltitude = nonAstPos.MoonAltitude;
                StarAzimuth = nonAstPos.StarAzimuth;

                ObserverStarAltitude = this.StarAltitude;
                ObserverStarAzimuth = this.StarAzimuth;

                HasCentralData =
                HasLimit1Data =
                HasLimit2Data =
                HasLimit3Data =
                HasLimit4Data = false;

                CentralFPDistance = 0;
                CentralFPSeparation = 0;

                Limit1FPDistance = 0;

                Limit2FPDistance = 0;

                Limit3FPDistance = 0;

                Limit4FPDistance = 0;

                Limit1Longitude = this.Longitude;
                Limit1Latitude = this.Latitude;

                Limit2Longitude = this.Longitude;
                Limit2Latitude = this.Latitude;

                Limit3Longitude = this.Longitude;
                Limit3Latitude = this.Latitude;

                Limit4Longitude = this.Longitude;
                Limit4Latitude = this.Latitude;

                // Equal to the Earth's diameter, 2 × 6371 = 12742 km.
                FPPathWidth = 2 * EARTH_RADIUS;

                FPSigmaWidth = 1;

                OnEarthDistance = 0;
                // Replaces the 0 set above with the separation taken from the positions.
                CentralFPSeparation = nonAstPos.CentralFPSeparation;
                TimeDirectionCoeff = 1;
                LeftRightCoeff = 1;
            }

            /// <summary>
            /// Direction in degrees from the closest point to the site, set by the five-argument
            /// constructor; NaN otherwise.
            /// </summary>
            internal double Bearing = Double.NaN;
            public readonly double VerticalScaleFactor = 1;

            /// <summary>
            /// Same 0 to 4 numbering as GetPathEntryLimitLong, but an unknown index throws
            /// IndexOutOfRangeException.
            /// </summary>
            public double Long(int limit)
            {
                if (limit == 0)
                    return this.Longitude;
                else if (limit == 1)
                    return this.Limit1Longitude;
                else if (limit == 2)
                    return this.Limit2Longitude;
                else if (limit == 3)
                    return this.Limit3Longitude;
                else if (limit == 4)
                    return this.Limit4Longitude;
                throw new IndexOutOfRangeException();
            }

            /// <summary>
            /// Latitude counterpart of Long, with the same index rule.
            /// </summary>
            public double Lat(int limit)
            {
                if (limit == 0)
                    return this.Latitude;
                else if (limit == 1)
                    return this.Limit1Latitude;
                else if (limit == 2)
                    return this.Limit2Latitude;
                else if (limit == 3)
                    return this.Limit3Latitude;
                else if (limit == 4)
                    return this.Limit4Latitude;
                throw new IndexOutOfRangeException();
            }

            /// <summary>
            /// Returns the raw fundamental-plane width when set; otherwise the ground width from
            /// PathWidth. Entries from XML keep FPPathWidth at NaN and take the second route.
            /// </summary>
            public double PathWidthOldOrFP
            {
                get
                {
                    if (!Double.IsNaN(FPPathWidth))
                        return FPPathWidth;
                    return PathWidth;
                }
            }

            /// <summary>
            /// Ground width of the path. A fundamental-plane width is divided by
            /// VerticalScaleFactor. Otherwise the width comes from the Limit1 and Limit2 points,
            /// with 100 when neither limit is present.
            /// </summary>
            public double PathWidth
            {
                get
                {
                    if (!Double.IsNaN(FPPathWidth) && !Double.IsNaN(VerticalScaleFactor))
                        return FPPathWidth / this.VerticalScaleFactor;

                    if (HasLimit1Data && HasLimit2Data)
                    {
                        double limit1Distance = PathInterpolator.GetDistance(this.Limit1Longitude, this.Limit1Latitude,
                                this.Longitude, this.Latitude);
                        double limit2Distance = PathInterpolator.GetDistance(this.Limit2Longitude, this.Limit2Latitude,
                                this.Longitude, this.Latitude);

                        // When both half-widths are non-zero and differ by less than a factor of
                        // two, the direct Limit1-to-Limit2 distance is used; a larger imbalance
                        // takes twice the smaller half. Example: 20 and 25 km give ratio 1.25 and
                        // the direct distance, while 10 and 30 km give ratio 3 and a width of 20
                        // km. A zero half-width falls through to the single-limit rules below.
                        if (limit1Distance * limit2Distance != 0)
                        {
                            double distRatio = 0;
                            if (limit1Distance > limit2Distance)
                                distRatio = limit1Distance / limit2Distance;
                            else
                                distRatio = limit2Distance / limit1Distance;

                            if (distRatio < 2)
                                return PathInterpolator.GetDistance(this.Limit1Longitude, this.Limit1Latitude,
                                    this.Limit2Longitude, this.Limit2Latitude);
                            else
                            {
                                if (limit1Distance < limit2Distance)
                                    return 2 * limit1Distance;
                                return 2 * limit2Distance;
                            }
                        }
                    }

                    if (HasLimit1Data)
                        return 2 * PathInterpolator.GetDistance(this.Limit1Longitude, this.Limit1Latitude,
                                this.Longitude, this.Latitude);
                    if (HasLimit2Data)
                        return 2 * PathInterpolator.GetDistance(this.Limit2Longitude, this.Limit2Latitude,
                                this.Longitude, this.Latitude);
                    return 100;
                }
            }

            /// <summary>
            /// Returns the fundamental-plane sigma width when set; otherwise Sigma1Width.
            /// </summary>
            public double Sigma1WidthOldOrFP
            {
                get
                {
                    if (!Double.IsNaN(FPSigmaWidth))
                        return FPSigmaWidth;
                    return Sigma1Width;
                }
            }

            /// <summary>
            /// Mirrors PathWidth for the sigma lines, using Limit3 and Limit4. With neither
            /// present, it falls back to twice the Limit1-to-Limit2 distance instead of a constant.
            /// </summary>
            public double Sigma1Width
            {
                get
                {
                    if (!Double.IsNaN(FPSigmaWidth) && !Double.IsNaN(VerticalScaleFactor))
                        return FPSigmaWidth / this.VerticalScaleFactor;

                    if (HasLimit3Data && HasLimit4Data)
                    {
                        double limit3Distance = PathInterpolator.GetDistance(this.Limit3Longitude, this.Limit3Latitude,
                                this.Longitude, this.Latitude);
                        double limit4Distance = PathInterpolator.GetDistance(this.Limit4Longitude, this.Limit4Latitude,
                                this.Longitude, this.Latitude);

                        if (limit3Distance * limit4Distance != 0)
                        {
                            double distRatio = 0;
                            if (limit3Distance > limit4Distance)
                                distRatio = limit3Distance / limit4Distance;
                            else
                                distRatio = limit4Distance / limit3Distance;

                            if (distRatio < 2)
                                return PathInterpolator.GetDistance(this.Limit3Longitude, this.Limit3Latitude,
                                    this.Limit4Longitude, this.Limit4Latitude);
                            else
                            {
                                if (limit3Distance < limit4Distance)
                                    return 2 * limit3Distance;
                                return 2 * limit4Distance;
                            }
                        }
                    }

                    if (HasLimit3Data)
                        return 2 * PathInterpolator.GetDistance(this.Limit3Longitude, this.Limit3Latitude,
                                this.Longitude, this.Latitude);
                    if (HasLimit4Data)
                        return 2 * PathInterpolator.GetDistance(this.Limit4Longitude, this.Limit4Latitude,
                                this.Longitude, this.Latitude);
                    return 2 * PathInterpolator.GetDistance(this.Limit1Longitude, this.Limit1Latitude,
                                this.Limit2Longitude, this.Limit2Latitude);
                }
            }

            /// <remarks>
            /// Only to be used internally by called in PathInterpolator class.
            /// Value is UNRELIABLE when value of IsNewStyleEvent == true !!!
            /// </remarks>
            public double LeftRightCoeff;
            /// <summary>
            /// 1 or -1 from the path direction, or 0 with no path entries; the fundamental-plane
            /// and non-asteroidal constructors set it to 1.
            /// </summary>
            public int TimeDirectionCoeff;
        }

        /// <summary>
        /// Closest points of the site on the nine lines evaluated by
        /// GetClosestPositionToLatLongAtMinAltitude, plus the center point found by minimum time.
        /// </summary>
        public class NewStylePathDistances
        {
            public PathEntry ClosestCenterPosition;
            public PathEntry ClosestLeftPathPosition;
            public PathEntry ClosestRightPathPosition;
            public PathEntry ClosestLeftSigma1Position;
            public PathEntry ClosestRightSigma1Position;
            public PathEntry ClosestLeftSigma2Position;
            public PathEntry ClosestRightSigma2Position;
            public PathEntry ClosestLeftSigma3Position;
            public PathEntry ClosestRightSigma3Position;

            public PathEntry ClosestCenterPositionByTime;

            /// <summary>
            /// Offsets -1 and 1 are the path edges, ±2 the Sigma1 lines, ±3 the Sigma3 lines and ±4
            /// the Sigma2 lines. Each offset is the same value passed as the limit to FundPlane,
            /// and any other index throws ArgumentOutOfRangeException.
            /// </summary>
            internal PathEntry this[int index]
            {
                get
                {
                    switch (index)
                    {
                        case -4: return ClosestLeftSigma2Position;
                        case -3: return ClosestLeftSigma3Position;
                        case -2: return ClosestLeftSigma1Position;
                        case -1: return ClosestLeftPathPosition;
                        case 0: return ClosestCenterPosition;
                        case 1: return ClosestRightPathPosition;
                        case 2: return ClosestRightSigma1Position;
                        case 3: return ClosestRightSigma3Position;
                        case 4: return ClosestRightSigma2Position;
                    }
                    throw new ArgumentOutOfRangeException();
                }
                set
                {
                    switch (index)
                    {
                        case -4:
                            ClosestLeftSigma2Position = value;
                            return;
                        case -3:
                            ClosestLeftSigma3Position = value;
                            return;
                        case -2:
                            ClosestLeftSigma1Position = value;
                            return;
                        case -1:
                            ClosestLeftPathPosition = value;
                            return;
                        case 0:
                            ClosestCenterPosition = value;
                            return;
                        case 1:
                            ClosestRightPathPosition = value;
                            return;
                        case 2:
                            ClosestRightSigma1Position = value;
                            return;
                        case 3:
                            ClosestRightSigma3Position = value;
                            return;
                        case 4:
                            ClosestRightSigma2Position = value;
                            return;
                    }
                    throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// For each line offset from -4 to 4, finds the time at which the line passes closest to
        /// the site, using a golden-section search inside the line's on-Earth interval, and stores
        /// the result as a new-style PathEntry. A line whose interval ends are off the Earth gets a
        /// NotInShadow entry instead. Afterwards the center minimum is solved directly by time.
        /// Needs m_Occelmnt, which only the Occelmnts branch of the constructor sets.
        /// </summary>
        public NewStylePathDistances GetClosestPositionToLatLongAtMinAltitude(double siteLongitude, double siteLatitude, EventEntry evt,
            double minAltitude)
        {
            string objName = evt.AsteroidName;

            NewStylePathDistances NSPositions = new NewStylePathDistances();
            bool isInside;
            double latXXX, longXXX;
            double distance;

            for (int limit = -4; limit <= 4; ++limit)
            {
                minAltitude = 0;
                double tInside, tOutside, longInside, longOutside, latInside, latOutside;
                // Directions -1 and 1 give the two ends of the interval in which this line is on
                // the Earth; the search stays between them.
                FundPlane.GetOnEarthPathLimit(m_Occelmnt, limit, -1, out tInside, out latInside, out longInside, minAltitude);
                FundPlane.GetOnEarthPathLimit(m_Occelmnt, limit, 1, out tOutside, out latOutside, out longOutside, minAltitude);
                // Places startT at 0.382 of the interval from tInside. Example: tInside 0 and
                // tOutside 1 give startT 0.382, and startT2 below becomes 0.382 + 0.382/1.618 =
                // 0.618, the usual golden-section pair.
                double startT = (tOutside + GOLDEN_RATIO * tInside) / (1 + GOLDEN_RATIO);

                FundPlane.CentrePathByTime(m_Occelmnt, tInside, limit, out isInside, out latXXX, out longXXX);
                // A NaN end time or an end point off the Earth ends the search for this line with
                // a NotInShadow entry.
                if (!isInside || Double.IsNaN(tInside))
                {
                    NSPositions[limit] = new PathEntry(new FundamentalPlanPosition(
                        siteLongitude, siteLatitude, m_Occelmnt, FundamentalPlanPositionType.NotInShadow));
                    continue;
                }

                double startValue1 = GetDistance(siteLongitude, siteLatitude, longXXX, latXXX);
                FundPlane.CentrePathByTime(m_Occelmnt, tOutside, limit, out isInside, out latXXX, out longXXX);
                if (!isInside || Double.IsNaN(tOutside))
                {
                    NSPositions[limit] = new PathEntry(new FundamentalPlanPosition(
                        siteLongitude, siteLatitude, m_Occelmnt, FundamentalPlanPositionType.NotInShadow));
                    continue;
                }
                double startValue2 = GetDistance(siteLongitude, siteLatitude, longXXX, latXXX);
                double startT2 = startT + (startT - tInside) / GOLDEN_RATIO;

                // find t for minimum distance

                double startValue = startValue2;
                int counter = 0;
                double diff = System.Math.Abs(startValue1 - startValue);
                // Continues while the distance at the lower bracket end and the distance at startT
                // differ by more than 0.1 km, for at most 150 rounds. Each round keeps the side
                // with the smaller distance: the upper end moves to startT2 when startT is nearer;
                // otherwise the lower end moves to startT and startValue1 takes its distance.
                while (diff > 0.1 && counter < 150)
                {
                    FundPlane.CentrePathByTime(m_Occelmnt, startT, limit, out isInside, out latXXX, out longXXX);
                    startValue = GetDistance(siteLongitude, siteLatitude, longXXX, latXXX);

                    FundPlane.CentrePathByTime(m_Occelmnt, startT2, limit, out isInside, out latXXX, out longXXX);
                    double startValue2_ = GetDistance(siteLongitude, siteLatitude, longXXX, latXXX);

                    diff = System.Math.Abs(startValue1 - startValue);
                    // Example on 0..1: if 0.382 is nearer, the bracket becomes 0..0.618 with new
                    // points 0.236 and 0.382; if 0.618 is nearer, it becomes 0.382..1 with points
                    // 0.618 and 0.764.
                    if (startValue < startValue2_)
                    {
                        tOutside = startT2;
                        startValue2 = startValue2_;
                        startT2 = startT;
                        startT = tInside + (startT2 - tInside) / GOLDEN_RATIO;
                    }
                    else
                    {
                        tInside = startT;
                        startT = startT2;
                        startValue1 = startValue;
                        startT2 = startT + (startT - tInside) / GOLDEN_RATIO;
                    }
                    ++counter;
                }

                // The final position is evaluated at startT whether the loop converged or hit the
                // round limit.
                FundPlane.CentrePathByTime(m_Occelmnt, startT, limit, out isInside, out latXXX, out longXXX);
                distance = GetDistance(siteLongitude, siteLatitude, longXXX, latXXX);
                NSPositions[limit] = new PathEntry(new FundamentalPlanPosition(
                    siteLongitude, siteLatitude, longXXX, latXXX, m_Occelmnt, startT, limit, distance));
            }
            double minT = 0;
            double hourAngle, minDistance, x, y, z, zSun;
            // The center line is also solved directly for the time of minimum distance; minT
            // starts at 0 and is updated by reference.
            FundPlane.GetTforMinimumDistance(m_Occelmnt, siteLongitude, siteLatitude, 0, ref minT, out hourAngle, out minDistance,
                out x, out y, out z, out zSun);
            FundPlane.CentrePathByTime(m_Occelmnt, minT, 0, out isInside, out latXXX, out longXXX);
            if (isInside)
            {
                NSPositions.ClosestCenterPositionByTime = new PathEntry(new FundamentalPlanPosition(
                    siteLongitude, siteLatitude, longXXX, latXXX, m_Occelmnt, minT, 0, minDistance));
            }
            else
            {
                // When that point is off the Earth, no time-based entry is made. Instead
                // EventDateTime plus minT hours becomes the UT of the searched center entry, which
                // is the NotInShadow entry if the center interval was not usable.
                NSPositions.ClosestCenterPosition.UT = m_Occelmnt.EventDateTime.AddHours(minT);
            }
            return NSPositions;
        }

        /// <summary>
        /// Routes a site query. Occelmnt events go through the element object, and its result is
        /// wrapped in a PathEntry; XML events use the bracketing search over PathEntries. evt is
        /// only a label for trace output.
        /// </summary>
        public PathEntry GetInterpolatedValueByLongAndLat(double siteLongitude, double siteLatitude, String evt)
        {
            if (m_Occelmnt != null)
                return new PathEntry(m_Occelmnt.GetInterpolatedValueByLongAndLat(siteLongitude, siteLatitude));

            return GetInterpolatedValueByLongAndLatOnThePath(siteLongitude, siteLatitude, evt);
        }

        /// <summary>
        /// Builds the result for an XML event. It brackets the site between two entries of the
        /// center line, finds the closest point on the great circle through them, signs the
        /// distance by the site's side, and interpolates time and altitudes. Each limit line is
        /// then bracketed and projected the same way. Throws NoMinimumException when a line cannot
        /// be bracketed.
        /// </summary>
        private PathEntry GetInterpolatedValueByLongAndLatOnThePath(double siteLongitude, double siteLatitude, String evt)
        {
            Trace.WriteLineIf(TraceSwitches.PathInterpolator.TraceVerbose,
                            String.Format("Determining position of site ({0}, {1}) for {2}",
                            siteLongitude, siteLatitude, evt));

            double closestLatitude;
            double closestLongitude;
            double closestBearing;

            PathEntry A = null;
            PathEntry C = null;

            // A and C are reset and refilled by every call. After this call they are the entries
            // on either side of the center entry nearest the site.
            GetInterpolatedValueByLongAndLatInternal(siteLongitude, siteLatitude, 0, ref A, ref C);

            if (A != null && C != null)
            {
                ClosestEntryGreatCircle(A.Longitude, A.Latitude, C.Longitude, C.Latitude, siteLongitude, siteLatitude,
                    out closestLongitude, out closestLatitude, out closestBearing);

                PathEntry closestEntry = new PathEntry(siteLongitude, 
                    siteLatitude, closestLongitude, closestLatitude, closestBearing);

                // CalcBearing returns radians. The sine of bearingAB minus bearingAC is negative
                // when the site lies counter-clockwise of the path direction seen from A. Example:
                // a path bearing of 90° (east) and a site bearing of 0° (north) give sin(-90°) =
                // -1, a site to the left.
                double bearingAC = CalcBearing(A.Longitude * System.Math.PI / 180.0,
                    A.Latitude * System.Math.PI / 180.0,
                    C.Longitude * System.Math.PI / 180.0,
                    C.Latitude * System.Math.PI / 180.0);

                double bearingAB = CalcBearing(A.Longitude * System.Math.PI / 180.0,
                    A.Latitude * System.Math.PI / 180.0,
                    siteLongitude * System.Math.PI / 180.0,
                    siteLatitude * System.Math.PI / 180.0);

                closestEntry.LeftRightCoeff = System.Math.Sin(bearingAB - bearingAC);
                closestEntry.TimeDirectionCoeff = this.TimeDirectionCoeff;
                // Distance from the closest point to the site, rounded to 0.1 km and signed by the
                // site's side.
                closestEntry.OnEarthDistance = System.Math.Sign(closestEntry.LeftRightCoeff) * System.Math.Round(GetDistance(closestEntry.Longitude, closestEntry.Latitude, closestEntry.ObserverLongitude,
    closestEntry.ObserverLatitude), 1);

                {
                    Trace.WriteLineIf(TraceSwitches.PathInterpolator.TraceVerbose,
                            String.Format("Limit 0: ({0}, {1}) ({2}, {3}) ({4}, {5}) ({6}, {7}, {8})",
                            A.Longitude, A.Latitude, C.Longitude, C.Latitude, closestLongitude, closestLatitude, bearingAB, bearingAC,
                            closestEntry.LeftRightCoeff * closestEntry.TimeDirectionCoeff > 0 ? "R" : "L"));

                    // fraction is the share of the A-to-C distance between A and the closest
                    // point. It is not clamped, so a closest point outside the segment
                    // extrapolates. Example: 3 km from A on a 12 km segment gives 0.25, so times
                    // 10:00:00 and 10:00:08 give 10:00:02.
                    double distAB = PathInterpolator.GetDistance(A.Longitude, A.Latitude, closestLongitude, closestLatitude);
                    double distBC = PathInterpolator.GetDistance(A.Longitude, A.Latitude, C.Longitude, C.Latitude);
                    double fraction = distAB / distBC;

                    // UT is interpolated only when both ends have a real time; otherwise the
                    // result keeps its unset UT.
                    if (C.UT != DateTime.MaxValue && A.UT != DateTime.MaxValue)
                        closestEntry.UT = A.UT.AddTicks((long)(fraction * (C.UT.Ticks - A.UT.Ticks)));

                    closestEntry.StarAltitude = A.StarAltitude + fraction * (C.StarAltitude - A.StarAltitude);
                    closestEntry.StarAzimuth = A.StarAzimuth + fraction * (C.StarAzimuth - A.StarAzimuth);

                    closestEntry.SunAltitude = A.SunAltitude + fraction * (C.SunAltitude - A.SunAltitude);

                }

                // Each limit is bracketed separately, because the entries nearest a limit line can
                // differ from those of the center line. The flag becomes true only when both
                // bracketing entries have that limit, and a failed bracket throws
                // NoMinimumException out of this method.
                closestEntry.HasLimit1Data = false;
                GetInterpolatedValueByLongAndLatInternal(siteLongitude, siteLatitude, 1, ref A, ref C);
                if (A != null && C != null && A.HasLimit1Data && C.HasLimit1Data) {
                    closestEntry.HasLimit1Data = true;
                    ClosestEntryGreatCircle(
                        A.Limit1Longitude, A.Limit1Latitude,
                        C.Limit1Longitude, C.Limit1Latitude,
                        siteLongitude, siteLatitude,
                        out closestLongitude, out closestLatitude, out closestBearing);
                    closestEntry.Limit1Longitude = closestLongitude;
                    closestEntry.Limit1Latitude = closestLatitude;

                    Trace.WriteLineIf(TraceSwitches.PathInterpolator.TraceVerbose,
                            String.Format("Limit 1: ({0}, {1}) ({2}, {3}) ({4}, {5})",
                            A.Limit1Longitude, A.Limit1Latitude, C.Limit1Longitude, C.Limit1Latitude, closestLongitude,
                            closestLatitude));
                    }

                closestEntry.HasLimit2Data = false;
                GetInterpolatedValueByLongAndLatInternal(siteLongitude, siteLatitude, 2, ref A, ref C);
                if (A != null && C != null && A.HasLimit2Data && C.HasLimit2Data)
                {
                    closestEntry.HasLimit2Data = true;
                    ClosestEntryGreatCircle(
                        A.Limit2Longitude, A.Limit2Latitude,
                        C.Limit2Longitude, C.Limit2Latitude,
                        siteLongitude, siteLatitude,
                        out closestLongitude, out closestLatitude, out closestBearing);
                    closestEntry.Limit2Longitude = closestLongitude;
                    closestEntry.Limit2Latitude = closestLatitude;

                    Trace.WriteLineIf(TraceSwitches.PathInterpolator.TraceVerbose,
                            String.Format("Limit 2: ({0}, {1}) ({2}, {3}) ({4}, {5})",
                            A.Limit2Longitude, A.Limit2Latitude, C.Limit2Longitude, C.Limit2Latitude, closestLongitude,
                            closestLatitude));
                }

                closestEntry.HasLimit3Data = false;
                GetInterpolatedValueByLongAndLatInternal(siteLongitude, siteLatitude, 3, ref A, ref C);
                if (A != null && C != null && A.HasLimit3Data && C.HasLimit3Data)
                {
                    closestEntry.HasLimit3Data = true;
                    ClosestEntryGreatCircle(
                        A.Limit3Longitude, A.Limit3Latitude,
                        C.Limit3Longitude, C.Limit3Latitude,
                        siteLongitude, siteLatitude,
                        out closestLongitude, out closestLatitude, out closestBearing);
                    closestEntry.Limit3Longitude = closestLongitude;
                    closestEntry.Limit3Latitude = closestLatitude;

                    Trace.WriteLineIf(TraceSwitches.PathInterpolator.TraceVerbose,
                            String.Format("Limit 3: ({0}, {1}) ({2}, {3}) ({4}, {5})",
                            A.Limit3Longitude, A.Limit3Latitude, C.Limit3Longitude, C.Limit3Latitude, closestLongitude,
                            closestLatitude));
                }

                closestEntry.HasLimit4Data = false;
                GetInterpolatedValueByLongAndLatInternal(siteLongitude, siteLatitude, 4, ref A, ref C);
                if (A != null && C != null && A.HasLimit4Data && C.HasLimit4Data)
                {
                    closestEntry.HasLimit4Data = true;
                    ClosestEntryGreatCircle(
                        A.Limit4Longitude, A.Limit4Latitude,
                        C.Limit4Longitude, C.Limit4Latitude,
                        siteLongitude, siteLatitude,
                        out closestLongitude, out closestLatitude, out closestBearing);
                    closestEntry.Limit4Longitude = closestLongitude;
                    closestEntry.Limit4Latitude = closestLatitude;

                    Trace.WriteLineIf(TraceSwitches.PathInterpolator.TraceVerbose,
                            String.Format("Limit 4: ({0}, {1}) ({2}, {3}) ({4}, {5})",
                            A.Limit4Longitude, A.Limit4Latitude, C.Limit4Longitude, C.Limit4Latitude, closestLongitude,
                            closestLatitude));
                }
                return closestEntry;
            }
            throw new NoMinimumException();
        }

        /// <summary>
        /// Finds three consecutive entries with data for the given line around the site: A before,
        /// and C after, the entry B at which the distance to the site has a local extremum. The
        /// list is walked twice: the first pass remembers the entry that follows the last extremum,
        /// and the second stops at that same entry, so the last extremum in the list wins. Without
        /// any extremum, the three entries at the end nearer the site are used.
        /// </summary>
        private void GetInterpolatedValueByLongAndLatInternal(double longitude, double latitude,
            int limit, ref PathEntry A, ref PathEntry C)
        {
            A = null;
            C = null;

            PathEntry B = null;
            PathEntry Bnext = null;

            PathEntry Aprev = null;

            PathEntry PreviousC = null;

            double distanceC = Double.NaN;
            double distanceB = Double.NaN;
            double distanceBnext = Double.NaN;

            // force the loop to run for the second time,
            // in case the fit was found wrongly.
            bool found = false;

            #region Search for the closest point

            // counter is advanced inside the body, giving exactly two passes unless the second
            // pass breaks early.
            for (int counter = 0; counter < 2; )
            {
                B = null;
                Bnext = null;
                Aprev = null;
                distanceC = Double.NaN;
                distanceB = Double.NaN;
                distanceBnext = Double.NaN;

                found = false;

                ++counter;

                foreach (PathEntry entry in PathEntries)
                {
                    // At a series change on a limit line, the running triple is kept only if the
                    // longitudes of Aprev, B and entry keep moving one way. Example: 10, 11, 12
                    // give (10-11)·(11-12) = 1 > 0 and keep the state, while 10, 11, 10.5 reset
                    // it. The center line ignores the flag.
                    if (entry.LongLatSeriesChangeHere && limit > 0)
                    {
                        bool isOK = false;
                        if (B != null && Aprev != null)
                        {
                            if (((Aprev.Long(limit) - B.Long(limit)) * (B.Long(limit) - entry.Long(limit))) > 0)
                            {
                                isOK = true;
                            }
                        }
                        if (!isOK)
                        {
                            B = null;
                            Bnext = null;
                            Aprev = null;

                            distanceC = Double.NaN;
                            distanceB = Double.NaN;
                            distanceBnext = Double.NaN;

                            found = false;
                        }
                    }

                    if (HasPathEntryLimit(entry, limit))
                    {
                        // The first entry with data only becomes B. At the second entry distanceB
                        // is still NaN, so comparisons start with the third entry.
                        if (B == null)
                        {
                            B = entry;
                            continue;
                        }

                        // Here distanceB is the distance of Aprev, distanceC that of B and
                        // distanceBnext that of the current entry. A product ≤ 0 means the
                        // distance stops falling or rising at B. Example: 5, 3 and 4 km give
                        // (5-3)·(3-4) = -2, a minimum at B.
                        if (!Double.IsNaN(distanceB))
                        {
                            distanceC = GetDistance(B.Long(limit), B.Lat(limit), longitude, latitude);
                            distanceBnext = GetDistance(entry.Long(limit), entry.Lat(limit), longitude, latitude);

                            if ((System.Math.Abs(distanceB) - System.Math.Abs(distanceC)) * (System.Math.Abs(distanceC) - System.Math.Abs(distanceBnext)) <= 0)
                            {
                                // Only the second pass can finish, and only at the entry
                                // remembered by the first pass, matched by UT.
                                if (counter == 2 && PreviousC != null)
                                {
                                    if (PreviousC.UT.Equals(entry.UT))
                                    {
                                        found = true;
                                        Bnext = entry;
                                        break;
                                    }
                                }
                                else
                                    PreviousC = entry;
                            }
                        }

                        // The distance of the current B, taken before B advances, becomes the
                        // previous distance for the next comparison.
                        distanceB = GetDistance(B.Long(limit), B.Lat(limit), longitude, latitude);

                        Aprev = B;
                        B = entry;
                    }
                }
            }

            #endregion

            #region First or last value
            // Needs at least three entries. The end nearer the site supplies the triple, so a site
            // beyond either end of the path is handled with the outermost three entries.
            if (!found && this.PathEntries.Count > 0 && this.PathEntries.Count > 2) {
                PathEntry first = this.PathEntries.First.Value;
                PathEntry last = this.PathEntries.Last.Value;

                double distFirst = GetDistance(first.Long(limit), first.Lat(limit), longitude, latitude);
                double distLast = GetDistance(last.Long(limit), last.Lat(limit), longitude, latitude);

                if (System.Math.Abs(distFirst) < System.Math.Abs(distLast))
                {
                    distanceC = GetDistance(this.PathEntries.First.Value.Long(limit), this.PathEntries.First.Value.Lat(limit), longitude, latitude);
                    distanceB = GetDistance(this.PathEntries.First.Next.Value.Long(limit), this.PathEntries.First.Next.Value.Lat(limit), longitude, latitude);
                    distanceBnext = GetDistance(this.PathEntries.First.Next.Next.Value.Long(limit), this.PathEntries.First.Next.Next.Value.Lat(limit), longitude, latitude);
                    Bnext = this.PathEntries.First.Next.Next.Value;
                    B = this.PathEntries.First.Next.Value;
                    Aprev = this.PathEntries.First.Value;
                }
                else
                {
                    distanceC = GetDistance(this.PathEntries.Last.Previous.Previous.Value.Long(limit), this.PathEntries.Last.Previous.Previous.Value.Lat(limit), longitude, latitude);
                    distanceB = GetDistance(this.PathEntries.Last.Previous.Value.Long(limit), this.PathEntries.Last.Previous.Value.Lat(limit), longitude, latitude);
                    distanceBnext = GetDistance(this.PathEntries.Last.Value.Long(limit), this.PathEntries.Last.Value.Lat(limit), longitude, latitude);
                    Bnext = this.PathEntries.Last.Value;
                    B = this.PathEntries.Last.Previous.Value;
                    Aprev = this.PathEntries.Last.Previous.Previous.Value;
                }
                found = true;
            }
            #endregion

            if (found)
            {
                A = Aprev;
                C = Bnext;
                return;
            }

            throw new NoMinimumException();
        }

        /// <summary>
        /// Projects the site onto the great circle from A to C. It marches along the circle from
        /// the more westerly point in 500 m steps and stops when the distance to the site starts to
        /// grow or the march passes C's longitude. It outputs that point and the bearing from it to
        /// the site, both in degrees.
        /// </summary>
        private void ClosestEntryGreatCircle(double ALongitudeDeg, double ALatitudeDeg,
            double CLongitudeDeg, double CLatitudeDeg,
            double siteLongitude, double siteLatitude,
            out double longitude, out double latitude, out double bearing)
        {
            // Do the assymetrical algorithm for points A and C in a way that point A will have
            // smaller longitude then point C. For point A use interpolated entry with
            // smaller longitude and for point C interpolated entry with bigger longitude.

            // The point with minimal angular distance between them, must be in the smaller area

            // bearing from A to C
            if (CLongitudeDeg < ALongitudeDeg)
            {
                double tmpDouble;
                tmpDouble = CLongitudeDeg;
                double tmpLatitude = CLatitudeDeg;

                CLongitudeDeg = ALongitudeDeg;
                CLatitudeDeg = ALatitudeDeg;

                ALongitudeDeg = tmpDouble;
                ALatitudeDeg = tmpLatitude;
            }

            // Work from here on is in radians, while the site coordinates stay in degrees for
            // GetDistance.
            double ALatitude = ALatitudeDeg * System.Math.PI / 180.0;
            double CLatitude = CLatitudeDeg * System.Math.PI / 180.0;
            double ALongitude = ALongitudeDeg * System.Math.PI / 180.0;
            double CLongitude = CLongitudeDeg * System.Math.PI / 180.0;

            // Initial bearing from A toward C in radians. Every step starts again from A along
            // this bearing, which traces the great circle through A and C.
            bearing = CalcBearing(ALongitude, ALatitude, CLongitude, CLatitude);
            double angularCoverageAC = GetDistance(ALongitude, ALatitude, CLongitude, CLatitude);

            double currentAngularDifference = double.MaxValue;
            double newAngularCoverage = 0;

            double currentLatitude;
            double currentLongitude;
            double tmp;
            int counter = 0;
            double stepDistance = 0;
            double lastLongitude;
            // C's longitude is moved into (0, 2π] and compared with the current longitude in [0,
            // 2π), so the stop test also works across the ±180° meridian.
            double tmpLongitude = (CLongitude > 0 ? CLongitude : CLongitude + 2 * System.Math.PI);

            do
            {
                // The angular distance in radians is stepDistance·π / 2.00016e+07. Example: step
                // 20 is 10 km, which gives about 0.00157 rad.
                stepDistance = counter * 500.0; // 500 m steps

                angularCoverageAC = stepDistance * System.Math.PI / 2.00016e+07;

                // Destination-point formulas on a sphere: from the start latitude, the bearing and
                // the angular distance they give the new latitude and the longitude offset tmp.
                currentLatitude = System.Math.Asin(System.Math.Sin(ALatitude) * System.Math.Cos(angularCoverageAC) +
                    System.Math.Cos(ALatitude) * System.Math.Sin(angularCoverageAC) * System.Math.Cos(bearing));

                tmp = System.Math.Atan2(System.Math.Sin(bearing) * System.Math.Sin(angularCoverageAC) * System.Math.Cos(ALatitude),
                    System.Math.Cos(angularCoverageAC) - System.Math.Sin(ALatitude) * System.Math.Sin(currentLatitude));

                currentLongitude = ALongitude + tmp;

                // Keeps the longitude within (-π, π] after moving east past 180°.
                if (currentLongitude > System.Math.PI)
                    currentLongitude -= 2 * System.Math.PI;

                newAngularCoverage = GetDistance(currentLongitude * 180.0 / System.Math.PI, currentLatitude * 180.0 / System.Math.PI,
                    siteLongitude, siteLatitude);

                // Tracks the minimum so far. The loop condition compares it with the newest
                // distance, so the loop ends on the first step where the distance rises.
                if (newAngularCoverage < currentAngularDifference)
                    currentAngularDifference = newAngularCoverage;

                ++counter;

                // sin(C lon − current lon) > 0 means C still lies east of the current point,
                // within half a turn. Example: C at 0.5 rad and the current point at 0.4 rad give
                // sin 0.1 > 0, so marching continues.
                lastLongitude = (currentLongitude < 0 ? currentLongitude + 2 * System.Math.PI : currentLongitude);

            } while (currentAngularDifference >= newAngularCoverage && System.Math.Sin(tmpLongitude - lastLongitude) > 0);

            // The returned point is the first sample that is farther than the best one, or the
            // first past C. It therefore lies at most one 500 m step beyond the closest sample.
            longitude = 180 * currentLongitude / System.Math.PI;
            latitude = 180 * currentLatitude / System.Math.PI;

            // The bearing output is replaced by the direction from the found point to the site,
            // converted to degrees.
            bearing = CalcBearing(currentLongitude, currentLatitude, siteLongitude * System.Math.PI / 180.0, siteLatitude * System.Math.PI / 180.0 );
            bearing *= (180.0 / System.Math.PI);
        }

        /// <summary>
        /// Initial great-circle bearing from A to C, measured clockwise from north, with inputs and
        /// result in radians. Example: A at (0, 0) and C at (1° E, 0) give a = 0 and acos(0) = π/2,
        /// due east.
        /// </summary>
        private static double CalcBearing(double ALongitude, double ALatitude,
            double CLongitude, double CLatitude)
        {
            double lngDiff = CLongitude - ALongitude;
            double latDiff = CLatitude - ALatitude;

            // Haversine half-chord, rounded to 10 digits and clamped on the next line so Asin
            // receives a value in [-1, 1]; d is the angular distance.
            double h = RoundTo10Digit(
                    System.Math.Sqrt(System.Math.Sin(latDiff / 2) * System.Math.Sin(latDiff / 2) +
                    System.Math.Cos(ALatitude) * System.Math.Cos(CLatitude) *
                    System.Math.Sin(lngDiff / 2) * System.Math.Sin(lngDiff / 2)));

            double d = 2 * System.Math.Asin(System.Math.Max(-1.0, System.Math.Min(1.0, h)));

            double b;
            if (System.Math.Cos(CLatitude) < 1e-15)
            {
                if (CLatitude > 0)
                    b = System.Math.PI;
                else
                    b = 0;
            }
            else
                if (System.Math.Sin(ALongitude - CLongitude) < 0)
                {
                    // The sign of sin(ALon − CLon) selects the eastern half, which takes the acos
                    // result, or the western half, which takes 2π minus it.
                    double a = RoundTo10Digit((System.Math.Sin(CLatitude) - System.Math.Sin(ALatitude) * System.Math.Cos(d)) /
                        (System.Math.Sin(d) * System.Math.Cos(ALatitude)));

                    b = System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, a)));
                }
                else
                {
                    double a = RoundTo10Digit((System.Math.Sin(CLatitude) - System.Math.Sin(ALatitude) * System.Math.Cos(d)) /
                        (System.Math.Sin(d) * System.Math.Cos(ALatitude)));

                    b = 2 * System.Math.PI - System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, a)));
                }
            return b;
        }

        /// <summary>
        /// Removes floating-point noise below 1e-10 from the intermediate terms.
        /// </summary>
        private static double RoundTo10Digit(double val)
        {
            return System.Math.Round(val, 10);
        }

        /// <summary>
        /// Inputs are in degrees. bearing is returned in degrees from the first point toward the
        /// second, and the distance comes from the haversine overload.
        /// </summary>
        public static double GetDistance(double long1, double lat1, double long2, double lat2, out double bearing)
        {
            bearing = 180.0 / System.Math.PI * CalcBearing(long1 * System.Math.PI / 180.0, lat1 * System.Math.PI / 180.0,
                long2 * System.Math.PI / 180.0, lat2 * System.Math.PI / 180.0);

            return GetDistance(long1, lat1, long2, lat2);
        }

        /// <summary>
        /// Haversine distance in km on a sphere of radius EARTH_RADIUS. Inputs are in degrees. The
        /// result is always ≥ 0. Example: 1° of latitude along a meridian ≈
        /// 6371 * π / 180 ≈ 111.2 km.
        /// </summary>
        public static double GetDistance(double long1, double lat1, double long2, double lat2)
        {
            const double R = EARTH_RADIUS; // km
            double dLat = (lat2 - lat1) * System.Math.PI / 180.0;
            double dLon = (long2 - long1) * System.Math.PI / 180.0;
            double a = System.Math.Sin(dLat / 2.0) * System.Math.Sin(dLat / 2.0)
                + System.Math.Cos(lat1 * System.Math.PI / 180.0) * System.Math.Cos(lat2 * System.Math.PI / 180.0)
                * System.Math.Sin(dLon / 2.0) * System.Math.Sin(dLon / 2.0);
            double c = 2 * System.Math.Atan2(System.Math.Sqrt(a), System.Math.Sqrt(1 - a));
            return R * c;        
        }

        /// <summary>
        /// Extrapolates the outer lines on the Limit3 side from the center and Limit3 points.
        /// Returns false and leaves all outputs untouched when either point is absent.
        /// </summary>
        public static bool GetSigma2Sigma3Limit3(PathEntry entry, ref double sigma2Long, ref double sigma2Lat,
            ref double sigma3Long, ref double sigma3Lat, ref double tenLong, ref double tenLat)
        {
            if (!entry.HasLimit3Data || !entry.HasCentralData)
                return false;

            GetSigma2Sigma3Internal(entry, entry.Limit3Longitude, entry.Limit3Latitude, ref sigma2Long, ref sigma2Lat,
                                   ref sigma3Long, ref sigma3Lat, ref tenLong, ref tenLat);
            return true;
        }


        /// <summary>
        /// Same as GetSigma2Sigma3Limit3, on the Limit4 side.
        /// </summary>
        public static bool GetSigma2Sigma3Limit4(PathEntry entry, ref double sigma2Long, ref double sigma2Lat,
            ref double sigma3Long, ref double sigma3Lat, ref double tenLong, ref double tenLat)
        {
            if (!entry.HasLimit4Data || !entry.HasCentralData)
                return false;

            GetSigma2Sigma3Internal(entry, entry.Limit4Longitude, entry.Limit4Latitude, ref sigma2Long, ref sigma2Lat,
                                   ref sigma3Long, ref sigma3Lat, ref tenLong, ref tenLat);
            return true;
        }

        /// <summary>
        /// Scales the center-to-sigma-limit offset out to wider lines. Each latitude and longitude
        /// offset is converted with sin, multiplied by the ratio of the target half-width's sine to
        /// the sigma half-width's sine, and turned back with asin. The target half-widths are
        /// PathWidth/2 plus two and three half-steps of (Sigma1Width − PathWidth), and PathWidth/2
        /// + 10·PathWidth for the ten line.
        /// </summary>
        private static void GetSigma2Sigma3Internal(PathEntry entry, double sigmaLong, double sigmaLat,
            ref double sigma2Long, ref double sigma2Lat, ref double sigma3Long, ref double sigma3Lat,
            ref double tenLong, ref double tenLat)
        {
            double latDiff = sigmaLat - entry.Latitude;
            double longDiff = sigmaLong - entry.Longitude;

            // Example: PathWidth 20 and Sigma1Width 30 km give half-widths of 15 for sigma1, 10 +
            // 10 = 20 for sigma2, 10 + 15 = 25 for sigma3 and 10 + 200 = 210 for the ten line. The
            // sigma2 offsets are therefore scaled by about 20/15.
            double d1 = System.Math.Sin(entry.Sigma1Width / 2 / EARTH_RADIUS);
            double d2 = System.Math.Sin((entry.PathWidth / 2 + 2 * (entry.Sigma1Width - entry.PathWidth) / 2) / EARTH_RADIUS);
            double d3 = System.Math.Sin((entry.PathWidth / 2 + 3 * (entry.Sigma1Width - entry.PathWidth) / 2) / EARTH_RADIUS);
            double d4 = System.Math.Sin((entry.PathWidth/2 + 10 * (entry.PathWidth))/ EARTH_RADIUS);

            double sinLat = System.Math.Sin(latDiff * System.Math.PI / 180.0);
            double sinLong = System.Math.Sin(longDiff * System.Math.PI / 180.0);

            // Asin yields NaN when the scaled sine exceeds 1, which the large ten-line ratio can
            // reach for big offsets. Latitude and longitude are scaled independently of each
            // other.
            sigma2Lat = entry.Latitude + 180 * System.Math.Asin(sinLat * d2 / d1) / System.Math.PI;
            sigma2Long = entry.Longitude + 180 * System.Math.Asin(sinLong * d2 / d1) / System.Math.PI;

            sigma3Lat = entry.Latitude + 180 * System.Math.Asin(sinLat * d3 / d1) / System.Math.PI;
            sigma3Long = entry.Longitude + 180 * System.Math.Asin(sinLong * d3 / d1) / System.Math.PI;

            tenLat = entry.Latitude + 180 * System.Math.Asin(sinLat * d4 / d1) / System.Math.PI;
            tenLong = entry.Longitude + 180 * System.Math.Asin(sinLong * d4 / d1) / System.Math.PI;
        }
    }
}
