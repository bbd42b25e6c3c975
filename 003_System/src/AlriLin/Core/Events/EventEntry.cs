/*
 * Wraps one predicted occultation event from a named data feed, holding its identity fields and
 * loading the event's XML document only when a data property is first read. The document is
 * fetched by EnsureDataEntry from DataManager, and its Occelmnt child is parsed when it has one.
 * Most data properties try sources in a fixed order: the parsed Occelmnt element, then a handler
 * type named in the XML (for some properties), then raw DataEntry attributes, then a fixed
 * default. The class also ranks feeds by reliability, so that among several feeds listing the same
 * event MostReliablePrediction can pick one. Several derived values are cached in fields that use
 * -1, 0 or null to mean "not yet computed".
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Serialization;
using System.Xml;

using OccultWatcher.Core;
using OccultWatcher.Core.Events;
using AlriLin.Core.Data;
using OccultWatcher.WI_Alert.Core.Events;
using OccultWatcher;
using System.Text.RegularExpressions;

namespace AlriLin.Core.Events
{
    /// <summary>
    /// Binary serialization keeps only the identity fields and the custom rank. After
    /// deserialization the XML, the handler and every cache start empty and are rebuilt on demand.
    /// </summary>
    [Serializable]
    public class EventEntry : ISerializable
    {
        /// <summary>
        /// Lock shared by all instances so that concurrent EnsureDataEntry calls can update
        /// s_LoadedBytes.
        /// </summary>
        private static object s_SyncRoot = new object();
        /// <summary>
        /// Running total across all instances of the OuterXml length of every document loaded
        /// through EnsureDataEntry. This is a count of characters, not encoded bytes. Documents
        /// attached by the version constructor are not added to it.
        /// </summary>
        internal static long s_LoadedBytes = 0;

        /// <summary>
        /// Feed name; with DataEntryId it is the key passed to DataManager to fetch this event's
        /// XML and its versions.
        /// </summary>
        public readonly string ScriptName;
        public readonly int EventId;
        public readonly string DataEntryId;
        public readonly int EventType;
        public readonly DateTime Created;
        public readonly DateTime Expires;

        /// <summary>
        /// Public mutable flag. Nothing in this class reads or sets it.
        /// </summary>
        public bool AlertNeeded;

        /// <summary>
        /// For feed that copy events from other feeds, such as the ChicagoFeed
        /// </summary>
        private string m_OriginalScriptName = null;

        /// <summary>
        /// For the "CommunityEvents" feed this returns the OriginalFeed attribute captured by
        /// EnsureDataEntry. It does not load the document itself, so it stays null until some other
        /// member has triggered the load.
        /// </summary>
        public string OriginatingScriptName
        {
            get
            {
                // Every other feed reports its own ScriptName, even if its document carries an
                // OriginalFeed attribute.
                if (ScriptName == "CommunityEvents")
                    return m_OriginalScriptName;
                else
                    return ScriptName;
            }
        }

        /// <summary>
        /// Extra stuff carried along
        /// </summary>
        internal object Tag;
        
        /// <summary>
        /// Null means not loaded yet. EnsureDataEntry replaces a missing entry with an empty
        /// document, so after the first load this field is never null again.
        /// </summary>
        private XmlDocument m_XmlDoc;
        /// <summary>
        /// Set only when the document has a DataEntry/Occelmnt node; when present, it takes
        /// priority over attributes in most properties.
        /// </summary>
        private OccultWatcher.WI_Alert.Core.Events.Occelmnt m_Occelmnt;
        /// <summary>
        /// Created lazily by the Handler getter; it stays null when no handler type is declared or
        /// resolved.
        /// </summary>
        private IEventEntryHandler m_Handler;
        /// <summary>
        /// Cache for AllEventVersions, filled once on first call.
        /// </summary>
        private List<EventEntry> m_AllVersions;

        /// <summary>
        /// Zero means "no override", so EventRank cannot be forced to zero through this field.
        /// </summary>
        private int m_CustomEventRank = 0;
        private string m_AsteroidNameOnly;

        /// <summary>
        /// -1 marks "not computed yet"; failed parses store 0 instead.
        /// </summary>
        private long m_AsteroidNumber = -1;

        //
        // additional fields for use by the SnapshotManager
        //
        internal OccultWatcher.Math.PathInterpolator.PathDistances PathDistances;
        internal OccultWatcher.Config.LimitType LimitType;
        /// <summary>
        /// -1 marks "not computed yet"; the cached value can come from the handler or from the
        /// digits of StarName.
        /// </summary>
        private long m_ReducedStarNumber = -1;
        /// <summary>
        /// Applied to the reversed star name: a run of non-letters followed by a run of word
        /// characters, the latter captured as Desig.
        /// </summary>
        private static Regex REGEX_CAT_DESIG = new Regex("[^a-zA-Z]+(?<Desig>[\\w\\d]+)");
        private string m_ReducedStarCataologDesignation;

        /// <summary>
        /// Any other feeds listing the same occultation, generally used when overwriteing painting the map with the 
        /// most reliable predictions
        /// </summary>
        public readonly List<EventEntry> OtherFeedsListingThisEvent = new List<EventEntry>();
        /// <summary>
        /// Zero marks "not computed", so a result of exactly zero days is recomputed on each read.
        /// </summary>
        private long m_EventDaySince2000;

        /// <summary>
        /// Creates a lightweight entry holding only identity fields. No XML is loaded until a data
        /// property is read.
        /// </summary>
        public EventEntry(string scriptName, int eventId, string dataEntryId, int eventType, DateTime created, DateTime expires)
        {
            this.ScriptName = scriptName;
            this.EventId = eventId;
            this.DataEntryId = dataEntryId;
            this.EventType = eventType;
            this.Created = created;
            this.Expires = expires;
        }

        /// <summary>
        /// Builds one historical version: identity fields come from the current entry, but the data
        /// comes from the given document. Because m_XmlDoc is already set, EnsureDataEntry will not
        /// overwrite it with the latest document.
        /// </summary>
        private EventEntry(EventEntry latestEntry, XmlDocument versionXml)
        {
            m_XmlDoc = versionXml;
            // The XPath searches the whole document, so the first DataEntry/Occelmnt found
            // anywhere is used.
            XmlNode occNode = m_XmlDoc.SelectSingleNode("//DataEntry/Occelmnt");
            if (occNode != null)
            {
                m_Occelmnt = new OccultWatcher.WI_Alert.Core.Events.Occelmnt(occNode);
            }

            this.ScriptName = latestEntry.ScriptName;
            this.EventId = latestEntry.EventId;
            this.DataEntryId = latestEntry.DataEntryId;
            this.EventType = latestEntry.EventType;
            this.Created = latestEntry.Created;
            this.Expires = latestEntry.Expires;

        }

        /// <summary>
        /// Deserialization constructor matching GetObjectData. The key names must stay identical
        /// between the two methods, or GetString/GetInt32 will fail to find the values.
        /// </summary>
        public EventEntry(SerializationInfo info, StreamingContext context)
        {
            this.ScriptName = info.GetString("ScriptName");
            this.EventId = info.GetInt32("EventId");
            this.DataEntryId = info.GetString("DataEntryId");
            this.EventType = info.GetInt32("EventType");
            this.Created = info.GetDateTime("Created");
            this.Expires = info.GetDateTime("Expires");
            // Restores a rank that was set through the EventRank setter, so a manual rank survives
            // a round trip.
            this.m_CustomEventRank = info.GetInt32("CustomEventRank");
        }

        #region ISerializable Members

        /// <summary>
        /// Writes exactly the seven values the deserialization constructor reads back.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ScriptName", this.ScriptName);
            info.AddValue("EventId", this.EventId);
            info.AddValue("DataEntryId", this.DataEntryId);
            info.AddValue("EventType", this.EventType);
            info.AddValue("Created", this.Created);
            info.AddValue("Expires", this.Expires);
            info.AddValue("CustomEventRank", this.m_CustomEventRank);
        }

        #endregion

        /// <summary>
        /// Events without an Occelmnt element always count as valid; only parsed elements can
        /// report invalid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                EnsureDataEntry();
                return (m_Occelmnt == null || m_Occelmnt.IsValid);
            }
        }

        /// <summary>
        /// True only when an Occelmnt exists and either of its two problem flags is set.
        /// </summary>
        public bool ProblemsFlagSet
        {
            get
            {
                EnsureDataEntry();
                return m_Occelmnt != null && (m_Occelmnt.ProblemsFlagSet || m_Occelmnt.ProblemsFlagUCAC3Set);
            }
        }

        public OccultWatcher.WI_Alert.Core.Events.Occelmnt Occelmnts
        {
            get
            {
                EnsureDataEntry();
                return m_Occelmnt;
            }
        }

        /// <summary>
        /// Resolves the handler type named by the DataEntry __ow_event_handler attribute. It
        /// searches the executing, calling and entry assemblies in that order, and then tries the
        /// assembly named in __ow_event_handler_assembly. The result is cached only when non-null,
        /// so events without a handler repeat this lookup on every access.
        /// </summary>
        internal IEventEntryHandler Handler
        {
            get
            {
                if (m_Handler == null)
                {
                    EnsureDataEntry();
                    if (this.DataEntry != null && this.DataEntry.SelectSingleNode("//DataEntry/@__ow_event_handler") != null)
                    {
                        string typeName = this.DataEntry.SelectSingleNode("//DataEntry/@__ow_event_handler").Value;
                        // Assembly.GetType returns null rather than throwing for unknown names,
                        // which allows falling through to the next assembly.
                        Type t = Assembly.GetExecutingAssembly().GetType(typeName);

                        if (t == null)
                            t = Assembly.GetCallingAssembly().GetType(typeName);

                        if (t == null)
                            t = Assembly.GetEntryAssembly().GetType(typeName);

                        if (t != null)
                        {
                            // A type that is found but does not implement IEventEntryHandler
                            // leaves m_Handler null. In that case the explicit-assembly fallback
                            // is not tried.
                            if (typeof(IEventEntryHandler).IsAssignableFrom(t))
                                m_Handler = Activator.CreateInstance(t) as IEventEntryHandler;
                        } else
                        {
                            if (this.DataEntry.SelectSingleNode("//DataEntry/@__ow_event_handler_assembly") != null)
                            {
                                // Any load or construction failure is swallowed, so an
                                // unresolvable handler behaves like having none.
                                try
                                {
                                    string assemblyName = this.DataEntry.SelectSingleNode("//DataEntry/@__ow_event_handler_assembly").Value;
                                    Type handlerType = Assembly.Load(assemblyName).GetType(typeName);
                                    if (handlerType != null && typeof(IEventEntryHandler).IsAssignableFrom(handlerType))
                                    {
                                        m_Handler = Activator.CreateInstance(handlerType) as IEventEntryHandler;
                                    }
                                }
                                catch (Exception)
                                {
                                    m_Handler = null;
                                }
                            }
                        }

                        // The handler receives the whole document before first use; the
                        // CombinedMagnitude, EventRank and other delegating getters rely on this
                        // context.
                        if (m_Handler != null)
                            m_Handler.SetContext(this.DataEntry);

                    }
                }
                return m_Handler;
            }
        }

        /// <summary>
        /// Event data is loaded when needed for performance improvements
        /// </summary>
        private void EnsureDataEntry()
        {

            // Loads only once per instance. An entry that DataManager cannot supply becomes an
            // empty XmlDocument, so later XPath queries return null and properties fall back to
            // their defaults instead of reloading.
            if (m_XmlDoc == null)
            {
                this.m_XmlDoc = AlriLin.Core.Data.DataManager.Instance.GetDataEntry(ScriptName, DataEntryId);
                if (m_XmlDoc != null && m_XmlDoc.OuterXml != null)
                {
                    // The static counter is shared across threads, so the addition is guarded.
                    lock (s_SyncRoot)
                    {
                        s_LoadedBytes += m_XmlDoc.OuterXml.Length;
                    }

                    XmlNode occNode = m_XmlDoc.SelectSingleNode("//DataEntry/Occelmnt");
                    if (occNode != null)
                    {
                        m_Occelmnt = new OccultWatcher.WI_Alert.Core.Events.Occelmnt(occNode);
                    }

                    // OriginalFeed is read from the root element. It feeds OriginatingScriptName
                    // and the reliability comparison for feeds that copy events from other feeds.
                    if (m_XmlDoc.DocumentElement.Attributes["OriginalFeed"] != null)
                        this.m_OriginalScriptName = m_XmlDoc.DocumentElement.Attributes["OriginalFeed"].Value;
                    else
                        this.m_OriginalScriptName = null;
                }
                else
                {
                    this.m_XmlDoc = new XmlDocument();
                }
            }
        }

        /// <summary>
        /// Returns one EventEntry per stored version of this entry, in the order DataManager
        /// returns the documents. Later calls return the same cached list without refetching.
        /// </summary>
        internal List<EventEntry> AllEventVersions()
        {
            if (m_AllVersions == null)
            {
                m_AllVersions = new List<EventEntry>();
                List<XmlDocument> documents = AlriLin.Core.Data.DataManager.Instance.GetDataEntryVersions(ScriptName, DataEntryId);
                foreach (XmlDocument doc in documents)
                {
                    this.m_AllVersions.Add(new EventEntry(this, doc));
                }
            }
            return this.m_AllVersions;
        }

        /// <summary>
        /// Forces the lazy load and never returns null after it, though the document may be empty.
        /// </summary>
        public XmlDocument DataEntry
        {
            get
            {
                EnsureDataEntry();
                return m_XmlDoc;
            }
        }

        /// <summary>
        /// Falls back to "." when the entry has no DetailsUrl attribute.
        /// </summary>
        public string DetailsUrl
        {
            get
            {
                if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@DetailsUrl") != null)
                {
                    return DataEntry.SelectSingleNode("//DataEntry/@DetailsUrl").Value;
                }
                else
                {
                    return ".";
                }
            }
        }

        /// <summary>
        /// With an Occelmnt, a non-zero number is prefixed in parentheses: number 1234 and name
        /// Ceres give "(1234) Ceres". Otherwise the AsteroidName attribute is used with trailing
        /// '*' and spaces removed, or "N/A" when absent.
        /// </summary>
        public string AsteroidName
        {
            get
            {
                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    if (m_Occelmnt.AsteroidNumber == 0)
                        return m_Occelmnt.AsteroidName;
                    else
                        return string.Format("({0}) {1}", m_Occelmnt.AsteroidNumber, m_Occelmnt.AsteroidName);
                }
                if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@AsteroidName") != null)
                {
                    return DataEntry.SelectSingleNode("//DataEntry/@AsteroidName").Value.TrimEnd('*', ' ');
                }
                else
                {
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// When the attribute branch does not return, the constellation is computed by
        /// AstroUtilities from StarRAInHours and StarDEInDeg. Its short form is discarded.
        /// </summary>
        public string Constellation
        {
            get
            {
                EnsureDataEntry();
                if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@Constellation") != null && DataEntry.SelectSingleNode("//DataEntry/@Constellation").Equals("N/A"))
                {
                    return DataEntry.SelectSingleNode("//DataEntry/@Constellation").Value;
                }
                string shortForm;
                return AstroUtilities.GetConstellation(StarRAInHours, StarDEInDeg, out shortForm);
            }
        }

        /// <summary>
        /// Order: Occelmnt star name, then the StarName attribute, then "N/A". ReducedStarNumber
        /// and ReducedStarCataologDesignation parse this value.
        /// </summary>
        public string StarName
        {
            get
            {
                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    return m_Occelmnt.StarName;
                }
                if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@StarName") != null)
                {
                    return DataEntry.SelectSingleNode("//DataEntry/@StarName").Value;
                }
                else
                {
                    return "N/A";
                }
            }
        }

        /// <summary>
        /// Order: Occelmnt, handler, then flux sum of the two magnitude attributes, then
        /// StarMagnitude alone.
        /// </summary>
        public double CombinedMagnitude
        {
            get
            {
                EnsureDataEntry();
                if (this.m_Occelmnt != null)
                {
                    return this.m_Occelmnt.CombinedMagnitude;
                }

                if (this.Handler != null)
                {
                    return this.Handler.CombinedMagnitude;
                }

                // Both attributes must exist; each is parsed with invariant culture, and a
                // malformed value throws FormatException to the caller.
                if (DataEntry.SelectSingleNode("//DataEntry/@AsteroidMagnitude") != null && DataEntry.SelectSingleNode("//DataEntry/@StarMagnitude") != null)
                {
                    double asteroidMagnitude = double.Parse(DataEntry.SelectSingleNode("//DataEntry/@AsteroidMagnitude").Value, System.Globalization.CultureInfo.InvariantCulture);
                    double starMagnitude = double.Parse(DataEntry.SelectSingleNode("//DataEntry/@StarMagnitude").Value, System.Globalization.CultureInfo.InvariantCulture);

                    /*convert from magnitudes to positive fluxes*/
                    double starFlux = Math.Pow(10.0, starMagnitude / -2.5);
                    // Worked example: star 10 and asteroid 12 give fluxes 1e-4 and about 1.585e-5.
                    // Their sum is about 1.1585e-4, so the combined magnitude is about 9.84,
                    // slightly brighter than the star alone.
                    double asteroidFlux = Math.Pow(10.0, asteroidMagnitude / -2.5);

                    /*the combined flux*/
                    double combinedFlux = asteroidFlux + starFlux;

                    /*convert back to magnitudes*/
                    double combinedMagnitude = -2.5 * Math.Log10(combinedFlux);

                    return combinedMagnitude;
                }
                else
                {
                    return this.StarMagnitude;
                }
            }
        }


        /// <summary>
        /// from the preprocessed data currently only available from AlriLin/Occamnt
        /// </summary>
        public double AsteroidMagnitude
        {
            // Unlike the other fallbacks there is no handler step here. NaN signals that no
            // asteroid magnitude is known.
            get
            {
                EnsureDataEntry();
                if (this.m_Occelmnt != null)
                {
                    return this.m_Occelmnt.AsteroidMagnitude;
                }

                if (this.DataEntry.SelectSingleNode("//DataEntry/@AsteroidMagnitude") != null)
                {
                    double asteroidMagnitude = double.Parse(DataEntry.SelectSingleNode("//DataEntry/@AsteroidMagnitude").Value, System.Globalization.CultureInfo.InvariantCulture);

                    return asteroidMagnitude;
                } else
                {
                    return double.NaN;
                }
            }
        }

        /// <summary>
        /// The attribute is passed through SafeFloatNumber so text such as "11.2v" parses as 11.2.
        /// The default when absent is 10.
        /// </summary>
        public double StarMagnitude
        {
            get
            {
                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    return m_Occelmnt.StarMv;
                }
                if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@StarMagnitude") != null)
                {
                    return double.Parse(SafeFloatNumber(DataEntry.SelectSingleNode("//DataEntry/@StarMagnitude").Value), System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    return 10;
                }
            }
        }

        /// <summary>
        /// Right ascension in hours, used by Constellation. NaN when neither source has it.
        /// </summary>
        public double StarRAInHours
        {
            get
            {
                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    return m_Occelmnt.StarRAHours;
                }
                else if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@StarRA") != null)
                {
                    return double.Parse(SafeFloatNumber(DataEntry.SelectSingleNode("//DataEntry/@StarRA").Value), System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        /// <summary>
        /// Declination in degrees. NaN when neither source has it.
        /// </summary>
        public double StarDEInDeg
        {
            get
            {
                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    return m_Occelmnt.StarDEDeg;
                }
                else if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@StarDE") != null)
                {
                    return double.Parse(SafeFloatNumber(DataEntry.SelectSingleNode("//DataEntry/@StarDE").Value), System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    return double.NaN;
                }
            }
        }

        /// <summary>
        /// Only the attribute path catches FormatException, returning NaN. A missing attribute
        /// returns 1 rather than NaN.
        /// </summary>
        public double MaxDuration
        {
            get
            {
                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    return m_Occelmnt.MaxDuration;
                }

                if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@MaxDuration") != null)
                {
                    double ret;
                    try
                    {
                        ret = double.Parse(SafeFloatNumber(DataEntry.SelectSingleNode("//DataEntry/@MaxDuration").Value), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (FormatException)
                    {
                        ret = double.NaN;
                    }
                    return ret;
                }
                else
                {
                    return 1;
                }
            }
        }


        /// <summary>
        /// Order: Occelmnt seconds, handler, then TimeUncertanty attribute (that spelling is what
        /// is queried). Returns -1 when none is available.
        /// </summary>
        public double ErrorInTime
        {
            get
            {
                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    return m_Occelmnt.ErrorInTimeInSec;
                }

                if (this.Handler != null)
                {
                    return this.Handler.ErrorInTime;
                }


                // This value is not run through SafeFloatNumber, so any trailing text makes
                // double.Parse throw.
                if (DataEntry.SelectSingleNode("//DataEntry/@TimeUncertanty") != null)
                {
                    return double.Parse(DataEntry.SelectSingleNode("//DataEntry/@TimeUncertanty").Value, System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Occelmnt drops are rounded to 2 decimals; attribute values are returned as parsed.
        /// Returns 5.0 when no source exists.
        /// </summary>
        public double MagnitudeDrop
        {
            get
            {
                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    return System.Math.Round(m_Occelmnt.MagnitudeDrop, 2);
                }
                else if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@MagnitudeDrop") != null)
                {
                    return double.Parse(SafeFloatNumber(DataEntry.SelectSingleNode("//DataEntry/@MagnitudeDrop").Value), System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (DataEntry.SelectSingleNode("//DataEntry/@AsteroidMagnitude") != null && DataEntry.SelectSingleNode("//DataEntry/@StarMagnitude") != null)
                {
                    double asteroidMagnitude = double.Parse(DataEntry.SelectSingleNode("//DataEntry/@AsteroidMagnitude").Value, System.Globalization.CultureInfo.InvariantCulture);
                    double starMagnitude = double.Parse(DataEntry.SelectSingleNode("//DataEntry/@StarMagnitude").Value, System.Globalization.CultureInfo.InvariantCulture);

                    /*convert from magnitudes to positive fluxes*/
                    double starFluxOriginal = Math.Pow(10.0, starMagnitude / -2.5);
                    double asteroidFlux = Math.Pow(10.0, asteroidMagnitude / -2.5);

                    /*the combined flux*/
                    double combinedFlux = asteroidFlux + starFluxOriginal;

                    /*convert back to magnitudes*/
                    double combinedMagnitude = -2.5 * Math.Log10(combinedFlux);

                    // The result is the asteroid magnitude minus the combined magnitude. With
                    // asteroid 12 and star 10 the combined value is about 9.84, so this returns
                    // about 2.16.
                    return asteroidMagnitude - combinedMagnitude;
                }
                else
                {
                    return 5.0;
                }
            }
        }

        /// <summary>
        /// A non-zero value set through the setter overrides everything. Entries with an Occelmnt
        /// otherwise rank 0; then comes the handler, then the EventRank attribute, then 0.
        /// </summary>
        public int EventRank
        {
            get
            {
                if (m_CustomEventRank != 0)
                    return m_CustomEventRank;

                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    return 0;
                }
                if (this.Handler != null)
                {
                    return this.Handler.EventRank;
                }
                if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@EventRank") != null && !String.IsNullOrEmpty(DataEntry.SelectSingleNode("//DataEntry/@EventRank").Value))
                {
                    // The attribute is parsed without SafeIntNumber, so a non-integer value throws
                    // FormatException.
                    return int.Parse(DataEntry.SelectSingleNode("//DataEntry/@EventRank").Value);
                }
                else
                {
                    return 0;
                }
            }
            // Setting 0 removes the override and returns the getter to the computed rank.
            set
            {
                m_CustomEventRank = value;
            }
        }

        /// <summary>
        /// Returned verbatim as text; an empty string means the attribute is missing.
        /// </summary>
        public string LastUpdated
        {
            get
            {
                if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@LastUpdated") != null)
                {
                    return DataEntry.SelectSingleNode("//DataEntry/@LastUpdated").Value;
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Parse errors in EventTimeFrom are swallowed and give DateTime.MinValue, the same as a
        /// missing value.
        /// </summary>
        public DateTime DateTimeFrom
        {
            get
            {
                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    return m_Occelmnt.EventDateTimeFrom;
                }
                if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@EventTimeFrom") != null)
                {
                    try
                    {
                        return DateTime.Parse(DataEntry.SelectSingleNode("//DataEntry/@EventTimeFrom").Value, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    { }
                }

                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Unlike DateTimeFrom, a malformed EventTimeTo throws. A missing one gives
        /// DateTime.MaxValue, so the event window is open-ended.
        /// </summary>
        public DateTime DateTimeTo
        {
            get
            {
                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    return m_Occelmnt.EventDateTimeTo;
                }
                if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@EventTimeTo") != null)
                {
                    return DateTime.Parse(DataEntry.SelectSingleNode("//DataEntry/@EventTimeTo").Value, System.Globalization.CultureInfo.InvariantCulture);
                }
                return DateTime.MaxValue;
            }
        }

        /// <summary>
        /// Fractional distances from Occelmnt or the handler are rounded to the nearest integer.
        /// The attribute path keeps only the first run of digits; the default is 90.
        /// </summary>
        public int MoonDistance
        {
            get
            {
                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    return (int)Math.Round(m_Occelmnt.MoonDistance);
                }

                if (this.Handler != null)
                {
                    return (int)Math.Round(this.Handler.MoonDistance);
                }

                if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@MoonDistance") != null)
                {
                    return int.Parse(SafeIntNumber(DataEntry.SelectSingleNode("//DataEntry/@MoonDistance").Value));
                }
                else
                {
                    return 90;
                }
            }
        }

        /// <summary>
        /// Percentage lit of the Moon, rounded. A handler returning NaN triggers the local
        /// computation below from DateTimeFrom; with no source at all the result is 100.
        /// </summary>
        public int MoonSunLit
        {
            get
            {
                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    return (int)Math.Round(m_Occelmnt.MoonPhase);
                }
                if (this.Handler != null)
                {
                    double percentLit = this.Handler.MoonPhase;

                    if (double.IsNaN(percentLit))
                    {
                        // Julian date of the event start, used as the time input for both position
                        // calls.
                        double jd = AstroUtilities.DateTimeToJD(this.DateTimeFrom);
                        double dummyEarthGeoLong, dummyEarthGeoLatitude, dummymoonGeoLongitude, earthMoonDistance, moonGeoLatitude;
                        dummyEarthGeoLong = dummyEarthGeoLatitude = dummymoonGeoLongitude = moonGeoLatitude = earthMoonDistance = 0.0; /*in the units returned by quickplanet*/
                        double earthSunDistance, phaseAngle;
                        dummyEarthGeoLong = dummyEarthGeoLatitude = dummymoonGeoLongitude = moonGeoLatitude = 0.0; /*in the units returned by quickplanet*/
                        double earthGeoLong, earthGeoLatitude, percentSunlit;
                        double sunGeoLong, sunGeoLatitude;
                        dummyEarthGeoLatitude = dummyEarthGeoLong = dummymoonGeoLongitude = 0.0;
                        dummymoonGeoLongitude = earthMoonDistance = dummyEarthGeoLong = earthGeoLatitude = 0.0; /*in the units returned by quickplanet*/

                        // The first longitude/latitude pair from QuickMoon and the first pair from
                        // QuickPlanet are passed to Distance. Its first output, an angle, is
                        // turned into a fraction lit by 50*(1-cos).
                        AstroUtilities.QuickMoon(jd, out earthGeoLong, out earthGeoLatitude, out dummyEarthGeoLong, out moonGeoLatitude, out dummymoonGeoLongitude);
                        AstroUtilities.QuickPlanet(jd, 3, true, out dummyEarthGeoLong, out dummyEarthGeoLatitude, out sunGeoLatitude);
                        AstroUtilities.Distance(earthGeoLong, earthGeoLatitude, dummyEarthGeoLong, dummyEarthGeoLatitude, out earthSunDistance, out phaseAngle);
                        // Worked values: an angle of 0 gives 0, pi/2 radians gives 50, and pi
                        // radians gives 100.
                        percentLit = 50d * (1d - Math.Cos(earthSunDistance));
                    }

                    return (int)Math.Round(percentLit);
                }

                if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@MoonSunLit") != null)
                {
                    // Digits are extracted first, so "45%" parses as 45. A value with no digits
                    // leaves an empty string that int.Parse rejects.
                    return int.Parse(SafeIntNumber(DataEntry.SelectSingleNode("//DataEntry/@MoonSunLit").Value));
                }

                return 100;
            }
        }

        /// <summary>
        /// Same rounding and digit extraction as MoonDistance, but the default when nothing is
        /// known is 0.
        /// </summary>
        public int SunDistance
        {
            get
            {
                EnsureDataEntry();
                if (m_Occelmnt != null)
                {
                    return (int)Math.Round(m_Occelmnt.SunDistance);
                }

                if (this.Handler != null)
                {
                    return (int) Math.Round( this.Handler.SunDistance);
                }

                if (DataEntry != null && DataEntry.SelectSingleNode("//DataEntry/@SunDistance") != null)
                {
                    return int.Parse(SafeIntNumber(DataEntry.SelectSingleNode("//DataEntry/@SunDistance").Value));
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Reads the document without calling EnsureDataEntry directly; the DataEntry getter
        /// performs the load. The default is 1 when there is no Version attribute.
        /// </summary>
        public int Version
        {
            get
            {
                XmlAttribute xmlAttr = (XmlAttribute)DataEntry.SelectSingleNode("//DataEntry/@Version");
                if (xmlAttr != null)
                {
                    return int.Parse(xmlAttr.Value);
                }
                else
                {
                    return 1;
                }
            }
        }

        /// <summary>
        /// Keeps only the first contiguous run of ASCII digits. For example, "  45 deg" gives "45",
        /// and "12a3" gives "12" because the loop stops at the first non-digit after digits start.
        /// Input without digits gives an empty string.
        /// </summary>
        private string SafeIntNumber(string input)
        {
            // Non-ASCII characters encode as '?', so they are skipped before the number or end the
            // run after it.
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(input);

            List<byte> goodBytes = new List<byte>();

            bool foundValid = false;

            foreach (byte b in bytes)
            {
                if (b >= 48 && b <= 57) //0..9
                {
                    foundValid = true;
                    goodBytes.Add(b);
                }
                else if (foundValid)
                {
                    break;
                }
            }

            return System.Text.Encoding.ASCII.GetString(goodBytes.ToArray());
        }

        /// <summary>
        /// Like SafeIntNumber, but ASCII 45 and 46 ('-' and '.') also count as part of the number.
        /// For example, "-12.5 mag" gives "-12.5" and "~3.2s" gives "3.2". Repeated signs or points
        /// are kept, as in "1.2.3", and double.Parse then rejects them.
        /// </summary>
        private string SafeFloatNumber(string input)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(input);

            List<byte> goodBytes = new List<byte>();

            bool foundValid = false;

            foreach (byte b in bytes)
            {
                if (b == 45 || b == 46 || (b >= 48 && b <= 57)) //0..9
                {
                    foundValid = true;
                    goodBytes.Add(b);
                }
                else if (foundValid)
                {
                    break;
                }
            }

            return System.Text.Encoding.ASCII.GetString(goodBytes.ToArray());
        }

        /// <summary>
        /// Extract the asteroid number from the asteroid name
        /// </summary>
        public long AsteroidNumber
        {
            // Uses the Occelmnt number when the document is already loaded. Otherwise it parses
            // the text between the first "(" and the first ")" of AsteroidName, so "(1234) Ceres"
            // gives 1234. Names without parentheses or with unparseable contents cache 0.
            get
            {
                if (m_Occelmnt != null)
                    return m_Occelmnt.AsteroidNumber;

                if (m_AsteroidNumber == -1)
                {
                    try
                    {
                        // Reading AsteroidName triggers EnsureDataEntry. If the document has an
                        // Occelmnt, the formatted "(n) name" string is parsed, giving the same
                        // number.
                        if (this.AsteroidName.IndexOf("(") > -1)
                        {
                            int startIndex = this.AsteroidName.IndexOf("(");
                            int endIndex = this.AsteroidName.IndexOf(")");
                            string number = this.AsteroidName.Substring(startIndex + 1, endIndex - startIndex - 1);

                            m_AsteroidNumber = long.Parse(number.Trim());
                        }
                        else
                        {
                            m_AsteroidNumber = 0;
                        }
                    }
                    catch (Exception)
                    {
                        m_AsteroidNumber = 0;
                    }
                }

                return m_AsteroidNumber;
            }
        }

        /// <summary>
        /// Trim off some of the fat from the asteroid name
        /// </summary>
        public string AsteroidNameOnly
        {
            // Cached after the first non-null result. The handler's DisplayName wins; otherwise
            // everything after the first ")" is kept and trimmed, so "(1234) Ceres" gives "Ceres".
            get
            {
                if (m_AsteroidNameOnly == null)
                {
                    if (this.Handler != null)
                    {
                        this.m_AsteroidNameOnly = this.Handler.DisplayName;
                    }
                    else
                    {

                        try
                        {
                            // A ")" missing while "(" is present makes IndexOf return -1, so
                            // Substring(0) keeps the whole name.
                            if (this.AsteroidName.IndexOf("(") > -1)
                            {
                                int number = this.AsteroidName.IndexOf(")");
                                m_AsteroidNameOnly = this.AsteroidName.Substring(number + 1).Trim();
                            }
                            else
                            {
                                m_AsteroidNameOnly = this.AsteroidName;
                            }
                        }
                        catch (Exception)
                        {
                            m_AsteroidNameOnly = this.AsteroidName;
                        }
                    }
                }

                return m_AsteroidNameOnly;
            }
        }

        /// <summary>
        /// Concatenates every digit anywhere in the name, not just the first run: "1181-00021 0
        /// Cet" gives 1181000210. A null name, or more digits than fit in a long, raises an
        /// exception that is mapped to 0, the same as a name with no digits.
        /// </summary>
        public static long ReducedStarNumberInternal(string starName)
        {
            try
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                foreach (char c in starName.ToCharArray())
                {
                    if ("0123456789".IndexOf(c) != -1)
                    {
                        builder.Append(c);
                    }
                }

                string numberAsString = builder.ToString();
                if (numberAsString.Length > 0)
                {
                    return long.Parse(numberAsString);
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Finds the last word-like token that is preceded by non-letters by reversing the name,
        /// matching the first such token, and reversing it back. For example, "ZC 3175" reverses to
        /// "5713 CZ"; the regex consumes "5713 " and captures "CZ", which reverses to "ZC".
        /// </summary>
        public static string ReducedStarCataologDesignationInternal(string starName)
        {
            /*this requires so "tweaking" 
                         *  "7058Ocz7 Leo";
                         *  1181-00021 0 Cet
                         *  3742Cca4177 7 Sco
                         *  4095Cca4177 30 Sco
                         *  ZC 3175
                         **/



            string retval = null;
            try
            {
                retval = string.Empty;
                string rev = Reverse(starName);
                // With no match, the Desig group value is an empty string, so the method returns
                // an empty string rather than null.
                Match m = REGEX_CAT_DESIG.Match(rev);
                try
                {
                    string val = m.Groups["Desig"].Value;
                    retval = Reverse(val);
                }
                catch
                {
                }

            }
            catch (Exception)
            {
                // Reached for a null name, because Reverse throws on it. Callers see null, and the
                // cached property will retry on the next read.
                retval = null;
            }

            return retval;
        }

        /// <summary>
        /// Reverses by UTF-16 code units; ReducedStarCataologDesignationInternal relies on this to
        /// scan the name from its end.
        /// </summary>
        public static string Reverse(string s)
        {
            char[] charArray = s.ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        /// <summary>
        /// Cached after the first read unless the result is -1. The handler's value is preferred;
        /// otherwise the digits of StarName are used through ReducedStarNumberInternal.
        /// </summary>
        public long ReducedStarNumber
        {
            get
            {
                if (m_ReducedStarNumber == -1)
                {
                    if (this.Handler != null)
                    {
                        this.m_ReducedStarNumber = this.Handler.ReducedStarNumber;
                    }
                    else
                    {
                        m_ReducedStarNumber = ReducedStarNumberInternal(this.StarName);
                    }
                }

                return m_ReducedStarNumber;
            }
        }

        /// <summary>
        /// The cache is keyed on null, so a successful empty-string result is stored, while a null
        /// result is recomputed on every read.
        /// </summary>
        public string ReducedStarCataologDesignation
        {
            get
            {
                if (m_ReducedStarCataologDesignation == null)
                {
                    m_ReducedStarCataologDesignation = ReducedStarCataologDesignationInternal(this.StarName);
                }

                return m_ReducedStarCataologDesignation;
            }
        }

        private static readonly DateTime DT2000 = new DateTime(2000, 1, 1);

        /// <summary>
        /// Whole days from DT2000 to DateTimeFrom, truncated toward zero by TimeSpan.Days. A start
        /// ten and a half days after DT2000 gives 10, and an earlier start gives a negative count.
        /// </summary>
        public long EventDaySince2000
        {
            get
            {
                if (this.m_EventDaySince2000 == 0)
                {
                    TimeSpan ts = new TimeSpan(this.DateTimeFrom.Ticks - DT2000.Ticks);
                    this.m_EventDaySince2000 = ts.Days;
                }

                return this.m_EventDaySince2000;
            }
        }

        /// <summary>
        /// this event has died, this preferred event has a better chance of occuring
        /// </summary>
        /// <param name="preferredEventInQuestion"></param>
        public bool ShouldEventBeOverwrittenBy(EventEntry preferredEventInQuestion)
        {
            // Both BaseFeedReliability calls run EnsureDataEntry on their entries. This loads the
            // m_OriginalScriptName values that the personal-feed checks below read directly.
            int baseFeedReliability = this.BaseFeedReliability;
            int feedReliability = preferredEventInQuestion.BaseFeedReliability;

            // When personal overwrite rules are configured, "Personal" entries compare by the
            // configured list instead of by numeric reliability. Two personal entries never
            // replace each other.
            if (CoreConfig.PersonalPredictionsFeedsOverwriteSet)
            {
                string thisFeed = m_OriginalScriptName ?? ScriptName;
                string thatFeed = preferredEventInQuestion.m_OriginalScriptName ?? preferredEventInQuestion.ScriptName;
                if ("Personal".Equals(thisFeed))
                {
                    if ("Personal".Equals(thatFeed))
                    {
                        return false;
                    }
                    // A personal entry is replaced only by a feed listed in
                    // PersonalPredictionsFeedsOverwrite.
                    return CoreConfig.PersonalPredictionsFeedsOverwrite.Contains(thatFeed);
                }
                if ("Personal".Equals(thatFeed))
                {
                    // A non-personal entry yields to a personal one unless its own feed is in the
                    // overwrite list.
                    return !CoreConfig.PersonalPredictionsFeedsOverwrite.Contains(thisFeed);
                }
            }

            // Strictly greater is required, so equal reliabilities such as "NAmer" and "TT14"
            // (both 40) keep the current entry. "EAON" (38) is replaced by "NAmer" (40).
            return feedReliability > baseFeedReliability;
        }

        /// <summary>
        /// if multiple events exist for the same prediction, which one should be used?
        /// </summary>
        private int BaseFeedReliability
        {
            get
            {
                this.EnsureDataEntry();

                // The OriginalFeed attribute takes precedence, so a copied event is ranked by the
                // feed it came from rather than by the feed that copied it.
                string feedName = (m_OriginalScriptName != null) ? m_OriginalScriptName : ScriptName;

                if ("Asteroid Occultations".Equals(feedName))
                {
                    return 100;
                }
                else if ("TNOExtras".Equals(feedName))
                {
                    return 99;
                }
                else if ("NAmer".Equals(feedName))
                {
                    return 40;
                }
                else if ("TT14".Equals(feedName))
                {
                    return 40;
                }
                else if ("NALowMag".Equals(feedName))
                {
                    return 39;
                }
                else if ("EAON".Equals(feedName))
                {
                    return 38;
                }
                else if ("CommunityEvents".Equals(feedName))
                {
                    return 10;
                }
                else if ("LinOccultP".Equals(feedName))
                {
                    return 9;
                }
                else if ("Personal".Equals(feedName))
                {
                    return 0;
                }

                //
                // default to zero unless otherwise
                return 0;
            }
        }

        /// <summary>
        /// True when there is no handler; otherwise the handler decides.
        /// </summary>
        public bool IsAsteroidalEvent
        {
            get
            {
                return (this.Handler == null || this.Handler.IsAsteroidalEvent);
            }
        }

        /// <summary>
        /// Loop though a list of the other feeds listing the same event and find the most reliable
        /// of them.  This algorithm will tend to return a "personal" prediction unless one of the 
        /// feeds has decided to overwrite it.
        /// </summary>
        public EventEntry MostReliablePrediction
        {
            get
            {
                // Walks the list in order, comparing the current best against each alternate. The
                // outcome can depend on list order, because each comparison starts from whichever
                // entry won the previous one. With an empty list this entry itself is returned.
                EventEntry mostReliablePrediction = this;
                foreach (EventEntry alternate in this.OtherFeedsListingThisEvent)
                {
                    if (mostReliablePrediction.ShouldEventBeOverwrittenBy(alternate))
                    {
                        mostReliablePrediction = alternate;
                    }
                }
                return mostReliablePrediction;
            }


        }
    }
}
