/*
 * Holds one fixed-column header record of a .sli file. Decode cuts the line at fixed character
 * offsets into numeric fields, and ToString writes the same fields back at the same widths, so
 * decoding ToString's output lands every value on the offsets Decode reads. Any field that fails
 * to parse becomes zero. The exception is four conjunction values (separation, position angle and
 * the two deviations), whose *_Set flags record whether parsing succeeded so that ToString can
 * write blanks instead of a number. Most properties carry one-letter XmlAttribute names for
 * XmlSerializer; NullHeader has no setter and is only set by Decode.
 */
using System;
using System.Xml.Serialization;
using System.Text;

namespace OccultWatcher.Occult
{
    public class HeaderLine3
    {
        private int year_Conj;
        private int month_Conj;
        private double day_Conj;
        private double referenceUT;
        private double x_Geo_atEvent;
        private double y_Geo_atEvent;
        private double x_Geo_atConj;
        private double y_Geo_atConj;
        private double sep_km_atConj;
        private double sep_Conj;
        /// <summary>
        /// Each *_Set flag pairs with the value above it and decides whether ToString prints that
        /// value or a blank column of the same width.
        /// </summary>
        private bool sep_Conj_Set;
        private double pA_Conj;
        private bool pA_Conj_Set;
        private double sdev_Sep_Conj;
        private bool sdev_Sep_Conj_Set;
        private double sdev_T_Conj;
        private bool sdev_T_Conj_Set;
        private int number_Chords;
        /// <summary>
        /// True when Decode saw fewer than 10 non-blank characters; Decode and ToString both ignore
        /// it.
        /// </summary>
        private bool nullHeader;

        /// <summary>
        /// Decodes the header line record.
        /// </summary>
        public void Decode(String InLine)
        {
            //Initialise the event header, but give a flag of null header if its empty
            if (InLine.Trim().Length < 10)
            {
                // Decode carries on parsing even here, and the last read is Substring(140, 4), so
                // the line must be at least 144 characters or Substring throws
                // ArgumentOutOfRangeException.
                this.nullHeader = true;
            }
            else
            {
                this.nullHeader = false;
            }
            //Read reference UT
            if (!Double.TryParse(InLine.Substring(1, 11), out referenceUT))
            {
                // Column 0 is skipped because ToString writes a '^' marker there. The default
                // number styles of Double.TryParse accept the leading spaces of the right-aligned
                // column. Parsing uses the current culture, as does ToString's formatting.
                referenceUT = 0;
            }
            // The first six fields sit back to back with widths 11, 9, 8, 10, 8 and 8, so columns
            // 1 to 54 are covered with no gaps, matching ToString's format widths.
            if (!Double.TryParse(InLine.Substring(12, 9), out x_Geo_atEvent))
            {
                x_Geo_atEvent = 0;
            }
            if (!Double.TryParse(InLine.Substring(21, 8), out y_Geo_atEvent))
            {
                y_Geo_atEvent = 0;
            }
            if (!Double.TryParse(InLine.Substring(29, 10), out x_Geo_atConj))
            {
                x_Geo_atConj = 0;
            }
            if (!Double.TryParse(InLine.Substring(39, 8), out y_Geo_atConj))
            {
                y_Geo_atConj = 0;
            }
            if (!Double.TryParse(InLine.Substring(47, 8), out sep_km_atConj))
            {
                sep_km_atConj = 0;
            }
            //Conjunction year
            if (!Int32.TryParse(InLine.Substring(61, 4), out year_Conj))
            {
                // Columns 55 to 60 hold the "  T = " label that ToString writes, so the year
                // starts at 61.
                year_Conj = 0;
            }
            //Conjunction month
            if (!Int32.TryParse(InLine.Substring(66, 2), out month_Conj))
            {
                // ToString writes the month right-aligned in three columns (65 to 67); reading 66
                // and 67 skips the leading pad space.
                month_Conj = 0;
            }
            //Conjunction day
            if (!Double.TryParse(InLine.Substring(69, 10), out day_Conj))
            {
                // The day is written in 11 columns from 68; reading from 69 drops the first
                // column, which is a pad space for any day below 100 given seven decimals.
                day_Conj = 0;
            }

            //Conjunction separation
            sep_Conj_Set = Double.TryParse(InLine.Substring(85, 8), out sep_Conj);

            //Conjunction position angle
            pA_Conj_Set = Double.TryParse(InLine.Substring(98, 8), out pA_Conj);

            //Conjunction separation deviation
            sdev_Sep_Conj_Set = Double.TryParse(InLine.Substring(113, 6), out sdev_Sep_Conj);

            //Conjunction time deviation
            sdev_T_Conj_Set = Double.TryParse(InLine.Substring(126, 9), out sdev_T_Conj);

            //Number of chords
            if (!Int32.TryParse(InLine.Substring(140, 4), out number_Chords))
            {
                // ToString left-aligns the chord count, so these four columns may end in spaces,
                // which TryParse accepts.
                number_Chords = 0;
            }
        }

        /// <summary>
        /// Encodes a string containing Occult-compliant header line
        /// </summary>
        /// <returns>String containing the Occult compliant data object</returns>
        public override String ToString()
        {
            // Return a 'String' which can be written to a .sli file
            // Occult requires an exact format
            StringBuilder sb = new StringBuilder();

            // Column 0 marker, which Decode skips.
            sb.Append("^");
            sb.AppendFormat("{0,11:F6}", referenceUT);
            sb.AppendFormat("{0,9:F1}", x_Geo_atEvent);
            sb.AppendFormat("{0,8:F1}", y_Geo_atEvent);
            sb.AppendFormat("{0,10:F1}", x_Geo_atConj);
            sb.AppendFormat("{0,8:F1}", y_Geo_atConj);
            sb.AppendFormat("{0,8:F1}", sep_km_atConj);
            // For a year of 2024 and a month of 3 this pair writes "  T = 2024" then "  3"; F0 on
            // an integer just prints its digits.
            sb.AppendFormat("  T = {0,4:F0}", year_Conj);
            sb.AppendFormat("{0,3:F0}", month_Conj);
            // Reads the field through its property; the value is the same as day_Conj.
            sb.AppendFormat("{0,11:F7}", Day_Conj);
            // When a flag is false, the literal of spaces keeps the column exactly as wide as the
            // formatted branch, so every later column stays at the offset Decode reads. Decoding
            // that blank gives a false flag back, so the blank survives a round trip.
            if (sep_Conj_Set)
                sb.AppendFormat(" Sep ={0,8:F4}", sep_Conj); else
                sb.Append(" Sep =        ");
            if (pA_Conj_Set)
                sb.AppendFormat(" PA ={0,8:F3}", pA_Conj); else
                sb.Append(" PA =        ");
            if (sdev_Sep_Conj_Set)
                sb.AppendFormat(" dSep ={0,6:F1}", sdev_Sep_Conj); else
                sb.Append(" dSep =      ");
            // An uncertainty of 0.0012345 formats with F7 as "0.0012345", exactly the nine columns
            // Decode reads from 126.
            if (sdev_T_Conj_Set)
                sb.AppendFormat(" dUT = {0,9:F7}", sdev_T_Conj); else
                sb.Append(" dUT =          ");
            // Left-aligned: 12 chords become "12  " in columns 140 to 143, where Decode reads
            // them.
            sb.AppendFormat(" N = {0,-4:F0}", number_Chords);
            sb.AppendFormat("".PadRight(5));
            return sb.ToString();
        }
        /// <summary>
        /// Returns the '.sli' format string that contains the date of the conjunction
        /// </summary>
        public String ConjunctionDate
        {
            // Gives the same 18 characters that ToString writes after "  T = ". For example, year
            // 2024, month 3 and day 15.5 give "2024  3 15.5000000".
            get { return String.Format("{0,4:F0}", year_Conj) + String.Format("{0,3:F0}", month_Conj) + String.Format("{0,11:F7}", Day_Conj); }
        }
        #region Properties
        /// <summary>
        /// Day of the conjunction
        /// </summary>
        [XmlAttribute("a")]
        public Double Day_Conj
        {
            get
            {
                return day_Conj;
            }
            set
            {
                day_Conj = value;
            }
        }
        /// <summary>
        /// Exact month of occurrence
        /// </summary>
        [XmlAttribute("b")]
        public Int32 Month_Conj
        {
            get
            {
                return month_Conj;
            }
            set
            {
                month_Conj = value;
            }
        }
        /// <summary>
        /// Flag to show if this is a null header record
        /// </summary>
        public Boolean NullHeader
        {
            // Has no setter, so XmlSerializer does not write it and it comes back false after XML
            // deserialization.
            get
            {
                return nullHeader;
            }
        }
        /// <summary>
        /// Exact number of chords observed
        /// </summary>
        [XmlAttribute("c")]
        public Int32 Number_Chords
        {
            get
            {
                return number_Chords;
            }
            set
            {
                number_Chords = value;
            }
        }

        /// <summary>
        /// Position angle in degrees
        /// </summary>
        [XmlAttribute("d")]
        public Double PA_Conj
        {
            get
            {
                return pA_Conj;
            }
            set
            {
                pA_Conj = value;
            }
        }
        /// <summary>
        /// If true the conjunction PA is set
        /// </summary>
        [XmlAttribute("e")]
        public bool PA_Conj_Set
        {
            // Can be set apart from PA_Conj. Clearing it makes ToString write a blank column even
            // when PA_Conj holds a value.
            get
            {
                return pA_Conj_Set;
            }
            set
            {
                pA_Conj_Set = value;
            }
        }
        /// <summary>
        /// Reference UT
        /// </summary>
        [XmlAttribute("f")]
        public Double ReferenceUT
        {
            get
            {
                return referenceUT;
            }
            set
            {
                referenceUT = value;
            }
        }
        /// <summary>
        /// Only printed by ToString when Sdev_Sep_Conj_Set is true, with one decimal in six
        /// columns.
        /// </summary>
        [XmlAttribute("g")]
        public Double Sdev_Sep_Conj
        {
            get
            {
                return sdev_Sep_Conj;
            }
            set
            {
                sdev_Sep_Conj = value;
            }
        }
        /// <summary>
        /// Controls whether ToString writes Sdev_Sep_Conj or a blank column.
        /// </summary>
        [XmlAttribute("h")]
        public bool Sdev_Sep_Conj_Set
        {
            get
            {
                return sdev_Sep_Conj_Set;
            }
            set
            {
                sdev_Sep_Conj_Set = value;
            }
        }
        /// <summary>
        /// Only printed by ToString when Sdev_T_Conj_Set is true, with seven decimals in nine
        /// columns.
        /// </summary>
        [XmlAttribute("i")]
        public Double Sdev_T_Conj
        {
            get
            {
                return sdev_T_Conj;
            }
            set
            {
                sdev_T_Conj = value;
            }
        }
        /// <summary>
        /// Controls whether ToString writes Sdev_T_Conj or a blank column.
        /// </summary>
        [XmlAttribute("j")]
        public bool Sdev_T_Conj_Set
        {
            get
            {
                return sdev_T_Conj_Set;
            }
            set
            {
                sdev_T_Conj_Set = value;
            }
        }
        /// <summary>
        /// Only printed by ToString when Sep_Conj_Set is true, with four decimals in eight columns.
        /// </summary>
        [XmlAttribute("k")]
        public Double Sep_Conj
        {
            get
            {
                return sep_Conj;
            }
            set
            {
                sep_Conj = value;
            }
        }
        /// <summary>
        /// Controls whether ToString writes Sep_Conj or a blank column.
        /// </summary>
        [XmlAttribute("l")]
        public bool Sep_Conj_Set
        {
            get
            {
                return sep_Conj_Set;
            }
            set
            {
                sep_Conj_Set = value;
            }
        }
        /// <summary>
        /// Unlike the flagged values, this is always printed, as 0.0 when Decode could not parse
        /// it.
        /// </summary>
        [XmlAttribute("m")]
        public Double Sep_km_atConj
        {
            get
            {
                return sep_km_atConj;
            }
            set
            {
                sep_km_atConj = value;
            }
        }
        /// <summary>
        /// Written with one decimal in ten columns, the widest of the position fields.
        /// </summary>
        [XmlAttribute("n")]
        public Double X_Geo_atConj
        {
            get
            {
                return x_Geo_atConj;
            }
            set
            {
                x_Geo_atConj = value;
            }
        }
        [XmlAttribute("o")]
        public Double X_Geo_atEvent
        {
            get
            {
                return x_Geo_atEvent;
            }
            set
            {
                x_Geo_atEvent = value;
            }
        }
        [XmlAttribute("p")]
        public Double Y_Geo_atConj
        {
            get
            {
                return y_Geo_atConj;
            }
            set
            {
                y_Geo_atConj = value;
            }
        }
        [XmlAttribute("q")]
        public Double Y_Geo_atEvent
        {
            get
            {
                return y_Geo_atEvent;
            }
            set
            {
                y_Geo_atEvent = value;
            }
        }
        /// <summary>
        /// Event exact year
        /// </summary>   
        [XmlAttribute("r")]
        public Int32 Year_Conj
        {
            // Written in four columns; a year of more than four digits would widen the line and
            // shift every later column away from the offsets Decode reads.
            get
            {
                return year_Conj;
            }
            set
            {
                year_Conj = value;
            }
        }
        #endregion
    }
}
