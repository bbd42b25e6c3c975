using System;

namespace OccultWatcher.Occult
{
    /// <summary>
    /// One observer's line of an Occult archive record: the site, the disappearance (D) and
    /// reappearance (R) times in UT hours with their accuracies and weights, and how they were made.
    /// </summary>
    public class ObserverLine : IComparable
    {
        /// <summary>Sort order of Observations: 0 by sequence number, 1 by Yat0.</summary>
        public static int SortField;

        public int SeqNumber { get; set; }
        public string ObserverID { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public double Altitude { get; set; }
        public string Method { get; set; }
        public string PlotCode { get; set; }
        public double TimeAdjustment { get; set; }

        public string Event_D { get; set; }
        public double T_Disappear { get; set; }
        public double Accuracy_D { get; set; }
        public bool Accuracy_D_Set { get; set; }
        public double Weight_D { get; set; }
        public bool Weight_D_Set { get; set; }

        public string Event_R { get; set; }
        public double T_Reappear { get; set; }
        public double Accuracy_R { get; set; }
        public bool Accuracy_R_Set { get; set; }
        public double Weight_R { get; set; }
        public bool Weight_R_Set { get; set; }

        /// <summary>Offset of the chord from the fitted centre, set by PlotEvent.</summary>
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
