/*
 * Loads feed weight definitions from two XML sources into static lists: an XML string passed to
 * Initialize fills the server list, and an optional FeedWeights.xml under the install path fills
 * the user list. Each /FeedWeighting/FeedWeights/Feed element becomes a FeedWeightEntry. Its
 * constructor reads the Id, Weight, Flags, Region, RegionWeight and center coordinate attributes,
 * and keeps defaults for missing ones. Both sources are read under one lock. A failure in either
 * is traced and leaves that source's document null without affecting the other.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using OccultWatcher.Config;
using System.IO;
using System.Windows.Forms;

namespace OccultWatcher.Feeds
{
    class FeedWeightingManager
    {
        /// <summary>
        /// These hold the parsed documents after a successful load and are set back to null when
        /// loading or parsing throws. Each keeps its previous value when its source is skipped,
        /// either because serverXml is null or because the local file does not exist.
        /// </summary>
        private static XmlDocument s_ServerConfig = null;
        private static XmlDocument s_LocalConfig = null;
        private static object s_SyncRoot = new object();

        /// <summary>
        /// Entries are only ever appended, never cleared, so each further call to Initialize adds
        /// its entries after those already loaded.
        /// </summary>
        private static List<FeedWeightEntry> s_ServerWeights = new List<FeedWeightEntry>();
        private static List<FeedWeightEntry> s_UserWeights = new List<FeedWeightEntry>();

        /// <summary>
        /// A null serverXml skips the server part entirely, but the local file is still read if it
        /// is present.
        /// </summary>
        internal static void Initialize(string serverXml)
        {
            string weightsPath;
            lock (s_SyncRoot)
            {
                if (serverXml != null)
                {
                    s_ServerConfig = new XmlDocument();
                    // A null resolver stops the XmlDocument from fetching external DTDs or
                    // entities referenced by the text.
                    s_ServerConfig.XmlResolver = null;
                    try
                    {
                        s_ServerConfig.LoadXml(serverXml);

                        foreach (XmlNode node in s_ServerConfig.SelectNodes("/FeedWeighting/FeedWeights/Feed"))
                        {
                            s_ServerWeights.Add(new FeedWeightEntry(node));
                        }
                    }
                    catch (Exception err)
                    {
                        // Any entries already added stay in s_ServerWeights; only the document
                        // reference is cleared.
                        System.Diagnostics.Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(err));
                        s_ServerConfig = null;
                    }
                }
                
                // The file name is appended with a backslash, and GetFullPath turns the result
                // into an absolute path, so a relative InstallPath resolves against the current
                // directory.
                weightsPath = System.IO.Path.GetFullPath(OWConfig.Instance.InstallPath + "\\FeedWeights.xml");
                if (File.Exists(weightsPath))
                {
                    s_LocalConfig = new XmlDocument();
                    s_LocalConfig.XmlResolver = null;

                    try
                    {
                        s_LocalConfig.Load(weightsPath);

                        foreach (XmlNode node in s_LocalConfig.SelectNodes("/FeedWeighting/FeedWeights/Feed"))
                        {
                            s_UserWeights.Add(new FeedWeightEntry(node));
                        }
                    }
                    catch (Exception err)
                    {
                        System.Diagnostics.Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(err));
                        s_LocalConfig = null;
                    }
                }
            }
        }
    }

    /// <summary>
    ///   A feed weight entry.
    /// </summary>
    class FeedWeightEntry
    {
        /// <summary>
        /// Defaults apply only when the attribute is absent. If it is present but does not parse,
        /// TryParse writes 0 into the field, so Weight="abc" gives 0 rather than 20.
        /// </summary>
        private int m_Id = -1;
        private int m_Weight = 20;
        private string m_Flags = string.Empty;
        private List<WeightingFlag> m_FlagsParsed = new List<WeightingFlag>();

        private int m_Region = -1;
        private int m_RegionWeight = -1;

        /// <summary>
        /// NaN marks a missing center coordinate. As with the integers, a present but unparsable
        /// value becomes 0.
        /// </summary>
        private double m_CenterLong = Double.NaN;
        private double m_CenterLat = Double.NaN;

        /// <summary>
        ///   Gets the feed ID.
        /// </summary>
        public int Id
        {
            get { return m_Id; }
        }

        /// <summary>
        ///   Gets the feed weight.
        /// </summary>
        public int Weight
        {
            get { return m_Weight; }
        }

        /// <summary>
        ///   Gets flags that control the computation of a weight for a given
        ///   feed.
        /// </summary>
        public string FlagsString
        {
            get { return m_Flags; }
        }

        /// <summary>
        ///   Gets the parsed flags.
        /// </summary>
        public IEnumerable<WeightingFlag> Flags
        {
            get { return m_FlagsParsed; }
        }

        /// <summary>
        ///   Gets the region for the feed.
        /// </summary>
        public int Region
        {
            get { return m_Region; }
        }

        /// <summary>
        ///   Gets the weight for the region.
        /// </summary>
        public int RegionWeight
        {
            get { return m_RegionWeight; }
        }

        /// <summary>
        ///   Gets the center-of-the-region longitude.
        /// </summary>
        public double CenterLong
        {
            get { return m_CenterLong; }
        }

        /// <summary>
        ///   Gets the center of the region latitude.
        /// </summary>
        public double CenterLat
        {
            get { return m_CenterLat; }
        }

        /// <summary>
        ///   Initializes a new instance of the FeedWeightEntry class.
        /// </summary>
        /// <param name="node">The XML node describing the feed.</param>
        public FeedWeightEntry(XmlNode node)
        {
            if (node.Attributes["Id"] != null)
            {
                int.TryParse(node.Attributes["Id"].Value, out m_Id);
            }

            if (node.Attributes["Weight"] != null)
            {
                int.TryParse(node.Attributes["Weight"].Value, out m_Weight);
            }

            if (node.Attributes["Flags"] != null)
            {
                m_Flags = node.Attributes["Flags"].Value;
                if (m_Flags != null)
                {
                    // Codes are matched exactly and case-sensitively after splitting on ';', with
                    // no trimming. Pieces such as " r", "R" or an empty piece are ignored. A
                    // repeated code is added again each time it appears.
                    string[] splitted = m_Flags.Split(new char[] { ';' });
                    foreach (string curr in splitted)
                    {
                        if ("r".Equals(curr))
                        {
                            m_FlagsParsed.Add(WeightingFlag.FeedRegion);
                        }

                        if ("w".Equals(curr))
                        {
                            m_FlagsParsed.Add(WeightingFlag.FeedWeight);
                        }

                        if ("e".Equals(curr))
                        {
                            m_FlagsParsed.Add(WeightingFlag.PredictionError);
                        }

                        if ("o".Equals(curr))
                        {
                            m_FlagsParsed.Add(WeightingFlag.OrbitFitSource);
                        }

                        if ("s".Equals(curr))
                        {
                            m_FlagsParsed.Add(WeightingFlag.StarCoordinatesSource);
                        }

                        if ("d".Equals(curr))
                        {
                            m_FlagsParsed.Add(WeightingFlag.DateComputed);
                        }

                        if ("g".Equals(curr))
                        {
                            m_FlagsParsed.Add(WeightingFlag.GeographicalDistance);
                        }

                    }

                    // Once a Flags attribute exists, FeedWeight is always in the parsed list; if
                    // it is not listed, it is put first. For example, "r;e" yields FeedWeight,
                    // FeedRegion, PredictionError, while "r;w" keeps FeedWeight second. With no
                    // Flags attribute the parsed list stays empty.
                    if (m_FlagsParsed.IndexOf(WeightingFlag.FeedWeight) == -1)
                    {
                        m_FlagsParsed.Insert(0, WeightingFlag.FeedWeight);
                    }
                }
            }

            if (node.Attributes["Region"] != null)
            {
                int.TryParse(node.Attributes["Region"].Value, out m_Region );
            }

            if (node.Attributes["RegionWeight"] != null)
            {
                int.TryParse(node.Attributes["RegionWeight"].Value, out m_RegionWeight);
            }

            if (node.Attributes["CenterLong"] != null)
            {
                // InvariantCulture makes '.' the decimal separator whatever the user's locale, so
                // "12.5" reads as 12.5. NumberStyles.Any also admits signs, thousands separators
                // and surrounding whitespace.
                double.TryParse(node.Attributes["CenterLong"].Value, System.Globalization.NumberStyles.Any,
                                System.Globalization.CultureInfo.InvariantCulture, out m_CenterLong);
            }

            if (node.Attributes["CenterLat"] != null)
            {
                double.TryParse(node.Attributes["CenterLat"].Value, System.Globalization.NumberStyles.Any,
                                System.Globalization.CultureInfo.InvariantCulture, out m_CenterLat);
            }
        }
    }
}
