using System;
using System.Xml.Serialization;

namespace OccultWatcher.Occult
{
    /// <summary>
    /// One observer's line of an Occult archive record: the site, the disappearance (D) and
    /// reappearance (R) times in UT hours with their accuracies and weights, and how they were made.
    /// Text fields start blank, as the columns of an archive line do, since PlotEvent compares them.
    /// </summary>
    public class ObserverLine : IComparable
    {
        /// <summary>Sort order of Observations: 0 by sequence number, 1 by Yat0.</summary>
        public static int SortField;

        [XmlAttribute("a")]
        public int SeqNumber { get; set; }
        [XmlAttribute("b")]
        public string ObserverID { get; set; } = string.Empty;
        [XmlAttribute("c")]
        public double Longitude { get; set; }
        [XmlAttribute("d")]
        public double Latitude { get; set; }
        [XmlAttribute("e")]
        public double Altitude { get; set; }
        [XmlAttribute("f")]
        public string Method { get; set; } = string.Empty;
        [XmlAttribute("g")]
        public string PlotCode { get; set; } = string.Empty;
        [XmlAttribute("h")]
        public double TimeAdjustment { get; set; }

        [XmlAttribute("i")]
        public string Event_D { get; set; } = string.Empty;
        [XmlAttribute("j")]
        public double T_Disappear { get; set; }
        [XmlAttribute("k")]
        public double Accuracy_D { get; set; }
        [XmlAttribute("l")]
        public bool Accuracy_D_Set { get; set; }
        [XmlAttribute("m")]
        public double Weight_D { get; set; }
        [XmlAttribute("n")]
        public bool Weight_D_Set { get; set; }

        [XmlAttribute("o")]
        public string Event_R { get; set; } = string.Empty;
        [XmlAttribute("p")]
        public double T_Reappear { get; set; }
        [XmlAttribute("q")]
        public double Accuracy_R { get; set; }
        [XmlAttribute("r")]
        public bool Accuracy_R_Set { get; set; }
        [XmlAttribute("s")]
        public double Weight_R { get; set; }
        [XmlAttribute("t")]
        public bool Weight_R_Set { get; set; }

        /// <summary>Offset of the chord from the fitted centre, set by PlotEvent.</summary>
        [XmlIgnore]
        public double Yat0 { get; set; }

        public string Formatted_T_Disappear
        {
            get { return FormatHours(T_Disappear); }
        }

        public string Formatted_T_Reappear
        {
            get { return FormatHours(T_Reappear); }
        }

        private static string FormatHours(double hours)
        {
            TimeSpan time = TimeSpan.FromHours(hours);
            return string.Format("{0:00}:{1:00}:{2:00.00}", (int)time.TotalHours, time.Minutes, time.Seconds + time.Milliseconds / 1000.0);
        }

        public int CompareTo(object other)
        {
            ObserverLine line = (ObserverLine)other;
            if (SortField == 1)
                return Yat0.CompareTo(line.Yat0);
            return SeqNumber.CompareTo(line.SeqNumber);
        }
    }
}
