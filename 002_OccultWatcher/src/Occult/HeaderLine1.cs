using System;
using System.Text;
using System.Globalization;
using System.Xml.Serialization;

namespace OccultWatcher.Occult
{
		/// <summary>
		/// A class describing the first line of data for a single occulatation event instance 
		/// Includes serialisation attributes!! 
		/// </summary>

	public class HeaderLine1
		{
		#region Private Variables

		// Declare internal variables
		private string asteroidNumber;
		private string asteroidID;
		private int year;
		private int month;
		private int day;
		private string starID;
		private int rAhrs;
		private int rAmins;
		private double rAsecs;
		private bool dECsign;
		private int dECdeg;
		private int dECmins;
		private double dECsecs;
		private double midT;
		private int editDay;
		private int editMonth;
		private int editYear;
		private int updateDay;
		private int updateMonth;
		private int updateYear;
		private double d2_RA;
		private double d_RA;
		private double d2_Dec;
		private double d_Dec;
		private double parallax;

		// CONSTANTS
		private const double Radian = 57.29577951308232;

		#endregion Private Variables

		#region Standard GET and SET Methods with simple variables

		/// <summary>
		/// <para>Ast name</para>
		/// </summary>
		[XmlAttribute("a")]
		public string AsteroidID
			{
			get { return asteroidID; }
			set { asteroidID = value; }
			}

		/// <summary>
		/// <para>Ast number</para>
		/// </summary>
		[XmlAttribute("b")]
		public string AsteroidNumber
			{
			get { return asteroidNumber; }
			set { asteroidNumber = value; }
			}

		/// <summary>
		/// <para>second diff of Star Dec</para>
		/// </summary>
		[XmlAttribute("c")]
		public double d2Dec
			{
			get { return d2_Dec; }
			set { d2_Dec = value; }
			}

		/// <summary>
		/// <para>second diff of star RA</para>
		/// </summary>
		[XmlAttribute("d")]
		public double d2RA
			{
			get { return d2_RA; }
			set { d2_RA = value; }
			}

		/// <summary>
		/// <para>Day</para>
		/// </summary>
		[XmlAttribute("e")]
		public int Day
			{
			get { return day; }
			set { day = value; }
			}

		/// <summary>
		/// <para>first diff of Star Dec</para>
		/// </summary>
		[XmlAttribute("f")]
		public double dDec
			{
			get { return d_Dec; }
			set { d_Dec = value; }
			}

		/// <summary>
		/// <para>DEC d</para>
		/// </summary>
		[XmlAttribute("g")]
		public int DECdeg
			{
			get { return dECdeg; }
			set { dECdeg = value; }
			}

		/// <summary>
		/// <para>DEC m</para>
		/// </summary>
		[XmlAttribute("h")]
		public int DECmins
			{
			get { return dECmins; }
			set { dECmins = value; }
			}

		/// <summary>
		/// <para>DEC s</para>
		/// </summary>
		[XmlAttribute("i")]
		public double DECsecs
			{
			get { return dECsecs; }
			set { dECsecs = value; }
			}
		
		/// <summary>
		/// <para>True if DEC is +ve</para>
		/// </summary>
		[XmlAttribute("j")]
		public bool DECsign
			{
			get { return dECsign; }
			set { dECsign = value; }
			}

		/// <summary>
		/// <para>first diff of star RA</para>
		/// </summary>
		[XmlAttribute("k")]
		public double dRA
			{
			get { return d_RA; }
			set { d_RA = value; }
			}

		/// <summary>
		/// <para>day (from DB)</para>
		/// </summary>
		[XmlAttribute("l")]
		public int EditDay
			{
			get { return editDay; }
			set { editDay = value; }
			}

		/// <summary>
		/// <para>month (from DB)</para>
		/// </summary>
		[XmlAttribute("m")]
		public int EditMonth
			{
			get { return editMonth; }
			set { editMonth = value; }
			}

		/// <summary>
		/// <para>Year (from DB)</para>
		/// </summary>
		[XmlAttribute("n")]
		public int EditYear
			{
			get { return editYear; }
			set { editYear = value; }
			}

		/// <summary>
		/// <para>mid time</para>
		/// </summary>
		[XmlAttribute("o")]
		public double MidT
			{
			get { return midT; }
			set { midT = value; }
			}

		/// <summary>
		/// <para>month</para>
		/// </summary>
		[XmlAttribute("p")]
		public int Month
			{
			get { return month; }
			set { month = value; }
			}

		/// <summary>
		/// <para>asteroid parallax</para>
		/// </summary>
		[XmlAttribute("q")]
		public double Parallax
			{
			get { return parallax; }
			set { parallax = value; }
			}

		/// <summary>
		/// <para>Star RA h</para>
		/// </summary>
		[XmlAttribute("r")]
		public int RAhrs
			{
			get { return rAhrs; }
			set { rAhrs = value; }
			}

		/// <summary>
		/// <para>Star RA m</para>
		/// </summary>
		[XmlAttribute("s")]
		public int RAmins
			{
			get { return rAmins; }
			set { rAmins = value; }
			}

		/// <summary>
		/// <para>Star RA s</para>
		/// </summary>
		[XmlAttribute("t")]
		public double RAsecs
			{
			get { return rAsecs; }
			set { rAsecs = value; }
			}

		/// <summary>
		/// These one-letter attribute names are the saved XML format; renaming one makes values in
		/// files written earlier load as the default.
		/// </summary>
		[XmlAttribute("u")]
		public string StarID
			{
			get { return starID; }
			set { starID = value; }
			}
		/// <summary>
		/// <para>day (from import file)</para>
		/// </summary>
		[XmlAttribute("v")]
		public int UpdateDay
			{
			get { return updateDay; }
			set { updateDay = value; }
			}

		/// <summary>
		/// <para>month (from import file)</para>
		/// </summary>
		[XmlAttribute("w")]
		public int UpdateMonth
			{
			get { return updateMonth; }
			set { updateMonth = value; }
			}

		/// <summary>
		/// <para>year (from import file)</para>
		/// </summary>
		[XmlAttribute("x")]
		public int UpdateYear
			{
			get { return updateYear; }
			set { updateYear = value; }
			}

		/// <summary>
		/// <para>year</para>
		/// </summary>
		[XmlAttribute("y")]
		public int Year
			{
			get { return year; }
			set { year = value; }
			}

		#endregion Standard GET and SET Methods with simple variables

		#region Public Methods

		#region Decode

		/// <summary>
		/// <para>Breaks each line down into object variables</para>
		/// </summary>
		/// <param name="InLine">Must be a type 1 line, exactly 157 bytes long</param>
		public void Decode(string InLine)
			{
			// Expects the fixed-width layout that ToString writes: column 0 (the '*') and column 7
			// are skipped, and the last field read ends at column 148, so a line shorter than 149
			// characters makes Substring throw and a null line throws before any field is set.
			asteroidNumber = InLine.Substring(1, 6);
			asteroidID = InLine.Substring(8, 13);

			if (!Int32.TryParse(InLine.Substring(21, 4), out year))
				year = 0;

			if (!Int32.TryParse(InLine.Substring(25, 2), out month))
				month = 0;

			if (!Int32.TryParse(InLine.Substring(27, 2), out day))
				day = 0;

			starID = InLine.Substring(30, 13);

			if (!Int32.TryParse(InLine.Substring(43, 2), out rAhrs))
				rAhrs = 0;

			if (!Int32.TryParse(InLine.Substring(45, 2), out rAmins))
				rAmins = 0;
			// Doubles parse with the invariant culture, so the file's decimal separator is a point
			// whatever the machine's locale.
			if (!double.TryParse(InLine.Substring(47, 7), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out rAsecs))
				rAsecs = 0;

			// The sign is kept apart from the degrees because a declination between 0 and -1
			// degree (e.g. -0 30 00) has zero degrees and could not carry its sign there; anything
			// but '-' counts as positive.
			dECsign = !(InLine.Substring(54, 1) == "-");

			if (!Int32.TryParse(InLine.Substring(55, 2), out dECdeg))
				dECdeg = 0;

			if (!Int32.TryParse(InLine.Substring(57, 2), out dECmins))
				dECmins = 0;

			if (!double.TryParse(InLine.Substring(59, 6), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out dECsecs))
				dECsecs = 0;

			if (!double.TryParse(InLine.Substring(65, 6), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out midT))
				midT = 0;

			if (!double.TryParse(InLine.Substring(71, 8), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d_RA))
				this.dRA = 0;
			if (!double.TryParse(InLine.Substring(79, 8), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d2_RA))
				this.d2RA = 0;
			if (!double.TryParse(InLine.Substring(87, 7), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d_Dec))
				this.dDec = 0;
			if (!double.TryParse(InLine.Substring(94, 7), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d2_Dec))
				this.d2Dec = 0;

			// On failure TryParse already leaves 0, so parallax is the only field whose fallback
			// (1) changes the result.
			if (!double.TryParse(InLine.Substring(101, 7), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out parallax))
				parallax = 1;

			if (!Int32.TryParse(InLine.Substring(127, 4), out updateYear))
				updateYear = 0;

			if (!Int32.TryParse(InLine.Substring(131, 3), out updateMonth))
				updateMonth = 0;

			if (!Int32.TryParse(InLine.Substring(134, 3), out updateDay))
				updateDay = 0;

			if (!Int32.TryParse(InLine.Substring(139, 4), out editYear))
				editYear = 0;

			if (!Int32.TryParse(InLine.Substring(143, 3), out editMonth))
				editMonth = 0;

			if (!Int32.TryParse(InLine.Substring(146, 3), out editDay))
				editDay = 0;
			}
		#endregion Decode

		#region Private Methods

		/// <summary>
		/// <para>returns +99 99 9.9 if dECsign is positive else -99 99 9.9</para>
		/// </summary>
		private string FormattedDec()
			{
			if (dECsign)
				return "+" + String.Format("{0,2:F0}{1,3:F0}{2,7:F3}", dECdeg, dECmins, dECsecs);
			return "-" + String.Format("{0,2:F0}{1,3:F0}{2,7:F3}", dECdeg, dECmins, dECsecs);
			}

		/// <summary>
		/// <para>returns  99 99 99.999 if dECsign is positive else - 99 99 99.999</para>
		/// </summary>
		/// <remarks>Spaces have been replaced with zeros</remarks>
		private string FormattedDec_LeadingZeros()
			{
			if (dECsign)
				return "  " + String.Format("{0,2:F0}", this.dECdeg).Replace(' ', '0') + " " + String.Format("{0,2:F0}", this.dECmins).Replace(' ', '0') + " " + String.Format("{0,6:F3}", this.dECsecs).Replace(' ', '0');
			return "- " + String.Format("{0,2:F0}", this.dECdeg).Replace(' ', '0') + " " + String.Format("{0,2:F0}", this.dECmins).Replace(' ', '0') + " " + String.Format("{0,6:F3}", this.dECsecs).Replace(' ', '0');
			}

		/// <summary>
		/// <para>Gets the declination of the star in radians</para>
		/// </summary>
		private double Star_Dec()
			{
			if (dECsign)
				return (this.dECdeg + this.dECmins / 60.0 + this.dECsecs / 3600.0) / Radian;
			// The sign applies to the whole sum, so -0 30 00 gives -0.5 degrees, about -0.00873
			// radians.
			return -(this.dECdeg + this.dECmins / 60.0 + this.dECsecs / 3600.0) / Radian;
			}

		#endregion Private Methods

		#region ToString
		
		/// <summary>
		/// <para>Returns the same as was decoded</para>
		/// </summary>
		/// <remarks>Used to test whether encoding/decoding is stable</remarks>
		public override string ToString()
			{
			System.Text.StringBuilder st = new System.Text.StringBuilder();

			st.Append("*");
			// PadLeft never truncates, so a number longer than 6 characters shifts every later
			// column and Decode would then misread the line.
			st.Append(asteroidNumber.PadLeft(6));
			st.Append((" " + asteroidID).PadRight(14).Substring(0, 14));
			st.AppendFormat("{0,4:F0}", year);
			st.AppendFormat("{0,2:F0}", month);
			st.AppendFormat("{0,2:F0}", day);
			st.Append(" ");
			st.Append(starID.PadRight(13).Substring(0, 13));
			st.AppendFormat("{0,2:F0}", rAhrs);
			st.AppendFormat("{0,2:F0}", rAmins);
			st.AppendFormat(CultureInfo.InvariantCulture, "{0,7:F4}", rAsecs);
			if (dECsign) st.Append(" "); else st.Append("-");
			st.AppendFormat("{0,2:F0}", dECdeg);
			st.AppendFormat("{0,2:F0}", dECmins);
			st.AppendFormat(CultureInfo.InvariantCulture, "{0,6:F3}", dECsecs);
			st.AppendFormat(CultureInfo.InvariantCulture, "{0,5:F1}", midT);
			st.Append(" ");
			// Substring keeps exactly the 8 columns Decode reads; 0.123456 becomes "+0.12346", but
			// a value of 10 or more is cut, e.g. 12.345678 gives "+12.3456".
			st.Append(this.dRA.ToString("+0.00000;-0.00000", CultureInfo.InvariantCulture).Substring(0, 8)); // +0.00000
			st.Append(this.d2RA.ToString("+0.00000;-0.00000", CultureInfo.InvariantCulture).Substring(0, 8)); // +0.00000
			st.Append(this.dDec.ToString("+0.0000;-0.0000", CultureInfo.InvariantCulture).Substring(0, 7)); // +0.0000
			st.Append(this.d2Dec.ToString("+0.0000;-0.0000", CultureInfo.InvariantCulture).Substring(0, 7)); // +0.0000
			st.AppendFormat(CultureInfo.InvariantCulture, "{0,7:F4}", parallax);
			// Columns 108 to 126 are not decoded, so blanks keep the update date at column 127.
			st.Append("".PadRight(19));
			// A zero year means no update date; the 10 blanks keep the edit date at column 139
			// either way.
			if (updateYear != 0)
				{
				st.AppendFormat("{0,4:F0}", updateYear);
				st.AppendFormat("{0,3:F0}", updateMonth);
				st.AppendFormat("{0,3:F0}", updateDay);
				}
			else
				st.Append("".PadRight(10));
			st.Append("  ");
			if (editYear != 0)
				{
				st.AppendFormat("{0,4:F0}", editYear);
				st.AppendFormat("{0,3:F0}", editMonth);
				st.AppendFormat("{0,3:F0}", editDay);
				}
			else
				st.Append("".PadRight(10));
			// The line is 149 characters, matching every offset used in Decode.
			return st.ToString();
			}

		#endregion ToString
		#endregion Public Methods

		#region Formatted Properties

		/// <summary>
		/// <para>Formatted date for main events list</para>
		/// </summary>
		public string FormattedDate
			{
			// The year field is width 2 but a four-digit year widens it: 2024, 3, 5 gives "2024  3
			// 5".
			get { return String.Format("{0,2:F0}{1,3:F0}{2,3:F0}", this.year, this.month, this.day); }
			}

		/// <summary>
		/// <para>Formatted Dec for ephemeris sheet</para>
		/// </summary>
		public string FormattedStarDec
			{
			get { return this.FormattedDec(); }
			}

		/// <summary>
		/// <para>Formatted Dec for ephemeris sheet</para>
		/// </summary>
		public string FormattedStarDec_LeadingZeros
			{
			get { return this.FormattedDec_LeadingZeros(); }
			}

		/// <summary>
		/// <para>Formatted RA for main events list</para>
		/// </summary>
		public string FormattedStarRA
			{
			get { return String.Format("{0,2:F0}{1,3:F0}{2,8:F4}", this.rAhrs, this.rAmins, this.rAsecs); }
			}

		/// <summary>
		/// <para>Formatted RA for ephemeris sheet</para>
		/// </summary>
		public string FormattedStarRA_LeadingZeros
			{
			// Seconds 7.25 format as " 7.2500" and become "07.2500".
			get { return String.Format("{0,2:F0}", this.rAhrs).Replace(' ', '0') + " " + String.Format("{0,2:F0}", this.rAmins).Replace(' ', '0') + " " + String.Format("{0,7:F4}", this.rAsecs).Replace(' ', '0'); }
			}

		/// <summary>
		/// <para>Formatted value for use as a sort key for main events list</para>
		/// </summary>
		public double SortDate
			{
			// Year, month and day pack into one ordered number and midT adds the fraction of a
			// day: 2024-03-05 with midT 18 gives 20240305.75. Order within a day holds only while
			// midT stays below 24.
			get { return this.year * 10000 + this.month * 100 + this.day + this.midT / 24.0; }
			}

		/// <summary>
		/// <para>RA in radians</para>
		/// </summary>
		public double StarRA
			{
			// Hours times 15 give degrees: 6h 30m 0s is 97.5 degrees, about 1.7017 radians.
			get { return (this.rAhrs + this.rAmins / 60.0 + this.rAsecs / 3600.0) * 15.0 / Radian; }
			}

		/// <summary>
		/// <para>Dec in radians</para>
		/// </summary>
		public double StarDec
			{
			get { return Star_Dec(); }
			}

		#endregion Formatted Properties
	}
}
