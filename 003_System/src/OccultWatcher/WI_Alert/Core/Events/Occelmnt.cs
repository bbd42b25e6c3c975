/*
 * Parses one ten-line occultation prediction record of fixed-column text and derives the event's
 * timing, geometry and Moon data from it. The constructor passes each line to its own ParseLineN
 * method in order. Each parser fills private fields; on any exception it posts a high-priority
 * notification and clears the validity flag instead of throwing. After parsing, the constructor
 * converts the star to an apparent position, shifts the sub-stellar longitude, and computes the
 * visibility window, the timing error and the Moon parameters. Its last step wraps the instance in
 * a RawOccelmntData view. Several magnitude and elongation properties are computed on first read
 * and cached in fields that start as NaN.
 */
using System;
using System.Globalization;
using System.Xml;
using Shared.Notification;


namespace OccultWatcher.WI_Alert.Core.Events {
	/// <summary>
	/// Apart from the lazily cached magnitude and elongation fields, instances are only read after
	/// construction; the attribute also covers the nested RawOccelmntData view, which holds a
	/// reference back to this object.
	/// </summary>
	[System.SerializableAttribute()]
	public class Occelmnt {
		/// <summary>
		/// Equals 180/π: multiplying converts radians to degrees and dividing converts degrees to
		/// radians.
		/// </summary>
		private const double Radian = 57.29577951308232;
		/// <summary>
		/// The constructor sets these to the event mid-time minus and plus the Earth semi-duration;
		/// both equal the mid-time when that duration is zero.
		/// </summary>
		private DateTime m_EventDateTimeFrom, m_EventDateTimeTo;

		private int m_AsteroidNumber;
		private string m_AsteroidName;
		private double m_StarRAHours;
		private double m_StarDEDeg;
		private string m_StarName;
		private double m_AsteroidMagn;
		private double m_AsteroidDia;
		private double m_MaxDuration;
		private double m_GeocentDist;
		private double m_HourlyChangeRA;
		private double m_HourlyChangeDE;
		private double m_SubStellarLong;
		private double m_SubStellarLat;
		private double m_SubSolarLong;
		private double m_SubSolarLat;

		/// <summary>
		/// Hours after midnight of m_EventDate; the constructor can raise it by 24.
		/// </summary>
		private double m_MidTimeUT;
		private double m_BessX;
		private double m_BessY;
		/// <summary>
		/// Never zero after ParseLine7, which replaces a zero with a tiny positive value.
		/// </summary>
		private double m_BessXPrim;
		private double m_BessYPrim;
		private double m_BessXSec;
		private double m_BessYSec;

		private double m_AstOrbEq;
		private double m_AstOrbMA;

		private int m_AstOrbEpochYear;
		private int m_AstOrbEpochMonth;
		private double m_AstOrbEpochday;

		private double m_AstOrbPeri;
		private double m_AstOrbNode;
		private double m_AstOrbInc;
		private double m_AstOrbEcc;
		private double m_AstOrbSemiMaj;
		private double m_AstOrbPeriDist;

		private double m_AstOrbMagH0;
		private double m_AstOrbMagLogFact;
		private double m_AstOrbMagG;

		private double m_AstOrbMARate;
		private double m_AstOrbPeriRate;
		private double m_AstOrbNodeRate;
		private double m_AstOrbIncRate;
		private double m_AstOrbEccRate;
		private double m_AstOrbSemiMajRate;
		private double m_AstOrbPeriDistRate;

		private string m_ErrorType;

		private double m_ErrorMajorAxis;
		private double m_ErrorMinorAxis;
		private double m_ErrorPAMajor;
		private double m_ErrorWidth;
		private double m_Error1Sigma;
		private double m_MJDOfPrediction;
		private string m_UniqueId;
		private double m_ErrorInTimeInSec;
		private bool m_ProblemsFlagSet;
		/// <summary>
		/// Same rule as m_ProblemsFlagSet, applied to column 73.
		/// </summary>
		private bool m_ProblemsFlagUCAC3Set;
		/// <summary>
		/// Holds the apparent star RA in degrees (catalogue hours × 15, adjusted) once the
		/// constructor finishes.
		/// </summary>
		private double m_FPlaneRA;
		private double m_FPlaneDec;
		/// <summary>
		/// Julian date of the event day at midnight, computed before the mid-time is added;
		/// MoonParameters adds m_MidTimeUT / 24 itself.
		/// </summary>
		private double m_EventJD;
		/// <summary>
		/// Equals sqrt(1 − d²), where d is the distance of the Bessel point from the origin, or
		/// 0.05 when d ≥ 0.9988.
		/// </summary>
		private double m_VerticalScaleFactor;
		private double m_EarthSemiDuration;
		private double m_HalfWidthAugmentation;

		private double m_MoonElongation;
		private double m_MoonPhase;
		private double m_MoonLongitude;
		private double m_MoonLatitude;
		/// <summary>
		/// The ten input lines, each stripped of trailing CR/LF and rejoined with CRLF, including a
		/// final CRLF.
		/// </summary>
		private string m_RawLines;
		/// <summary>
		/// Created as the constructor's last step, so every field is already filled when the view
		/// is built.
		/// </summary>
		private RawOccelmntData m_RawDataWrapper;
		#region Public Members

		public string AsteroidName
		{
			get { return m_AsteroidName; }
		}

		public int AsteroidNumber
		{
			get
			{
				if (m_AsteroidNumber < 0)
					return 0;
				return m_AsteroidNumber;
			}
		}

		public double AsteroidDiameter
		{
			get
			{
				if (m_StellarDiameter > 0)
					return m_AsteroidDia - (m_StellarDiameter / 3600000 / Radian) * (m_GeocentDist) * 149600000;
				return m_AsteroidDia;
			}
		}

		public double AsteroidDiameterAugmented
		{
			get { return m_AsteroidDia; }
		}

		public double StellarDiameter
		{
			get { return m_StellarDiameter; }
		}

		public string StarName
		{
			get { return m_StarName; }
		}

		public double StarMv
		{
			get { return m_StarMv; }
		}

		public double StarMr
		{
			get { return m_StarMr; }
		}

		public double StarRAHours
		{
			get { return m_StarRAHours; }
		}

		public double StarDEDeg
		{
			get { return m_StarDEDeg; }
		}

		public double MaxDuration
		{
			get { return m_MaxDuration; }
		}

		public DateTime EventDateTime
		{
			get { return m_EventDate; }
		}

		public double BessX
		{
			get { return m_BessX; }
		}
		public double BessY
		{
			get { return m_BessY; }
		}
		public double BessXPrim
		{
			get { return m_BessXPrim; }
		}
		public double BessYPrim
		{
			get { return m_BessYPrim; }
		}
		public double BessXSec
		{
			get { return m_BessXSec; }
		}
		public double BessYSec
		{
			get { return m_BessYSec; }
		}


		public double SubStellarLong
		{
			get { return m_SubStellarLong; }
		}
		public double SubStellarLat
		{
			get { return m_SubStellarLat; }
		}
		public double SubSolarLong
		{
			get { return m_SubSolarLong; }
		}
		public double SubSolarLat
		{
			get { return m_SubSolarLat; }
		}

		public DateTime EventDateTimeFrom
		{
			get { return m_EventDateTimeFrom; }
		}

		public DateTime EventDateTimeTo
		{
			get { return m_EventDateTimeTo; }
		}

		

		public double MidTimeUT
		{
			get { return m_MidTimeUT; }
		}

		public double VerticalScaleFactor
		{
			get { return m_VerticalScaleFactor; }
		}
		public double EarthSemiDuration
		{
			get { return m_EarthSemiDuration; }
		}

		public double ErrorInTimeInSec
		{
			get { return m_ErrorInTimeInSec; }
		}

		public double MoonElongation
		{
			get { return m_MoonElongation; }
		}

		public double MoonPhase
		{
			get { return m_MoonPhase; }
		}
		/// <summary>
		/// Converts the radian value stored by MoonParameters to degrees.
		/// </summary>
		public double MoonRADeg
		{
			get { return (180 * m_MoonLongitude / System.Math.PI); }
		}

		public double MoonDE
		{
			get { return (180 * m_MoonLatitude / System.Math.PI); }
		}
		public string UniqueId
		{
			get { return m_UniqueId; }
		}
		public string RawLines
		{
			get { return m_RawLines; }
		}

		/// <summary>
		/// Becomes false once any ParseLineN catches an exception; nothing sets it back to true.
		/// </summary>
		public bool IsValid
		{
			get { return m_Valid; }
		}

		public RawOccelmntData RawData
		{
			get { return m_RawDataWrapper; }
		}
		#endregion


		public double GeocentDist
		{
			get { return m_GeocentDist; }
		}

		#region Constructors
		/// <summary>
		/// The array must hold at least startIndex + 10 entries; indexing past the end throws
		/// IndexOutOfRangeException, which is not caught here. ParseLine1 runs first because
		/// everything after parsing depends on m_EventDate.
		/// </summary>
		public Occelmnt(string[] lines, int startIndex)
		{
			System.Text.StringBuilder _stdata = new System.Text.StringBuilder();
			ParseLine1(lines[startIndex]);
			ParseLine2(lines[1 + startIndex]);
			ParseLine3(lines[2 + startIndex]);
			ParseLine4(lines[3 + startIndex]);
			ParseLine5(lines[4 + startIndex]);
			ParseLine6(lines[5 + startIndex]);
			ParseLine7(lines[6 + startIndex]);
			ParseLine8(lines[7 + startIndex]);
			ParseLine9(lines[8 + startIndex]);
			ParseLine10(lines[9 + startIndex]);

			// TrimEnd also removes a '\r' left over when the XmlNode constructor splits text on
			// '\n' only.
			_stdata.Append(lines[startIndex].TrimEnd(NEW_LINE_CHARS));
			_stdata.Append("\r\n");
			_stdata.Append(lines[1 + startIndex].TrimEnd(NEW_LINE_CHARS));
			_stdata.Append("\r\n");
			_stdata.Append(lines[2 + startIndex].TrimEnd(NEW_LINE_CHARS));
			_stdata.Append("\r\n");
			_stdata.Append(lines[3 + startIndex].TrimEnd(NEW_LINE_CHARS));
			_stdata.Append("\r\n");
			_stdata.Append(lines[4 + startIndex].TrimEnd(NEW_LINE_CHARS));
			_stdata.Append("\r\n");
			_stdata.Append(lines[5 + startIndex].TrimEnd(NEW_LINE_CHARS));
			_stdata.Append("\r\n");
			_stdata.Append(lines[6 + startIndex].TrimEnd(NEW_LINE_CHARS));
			_stdata.Append("\r\n");
			_stdata.Append(lines[7 + startIndex].TrimEnd(NEW_LINE_CHARS));
			_stdata.Append("\r\n");
			_stdata.Append(lines[8 + startIndex].TrimEnd(NEW_LINE_CHARS));
			_stdata.Append("\r\n");
			_stdata.Append(lines[9 + startIndex].TrimEnd(NEW_LINE_CHARS));
			_stdata.Append("\r\n");
			m_RawLines = _stdata.ToString();
			// Calculate the fundamental plane positions:

			m_EventJD = AstroUtilities.DateTimeToJD(m_EventDate);
			// Converts catalogue RA hours to degrees and then radians, the form
			// ApparentStarPosition takes by ref and updates in place.
			m_FPlaneRA = m_StarRAHours * 15 / FundPlane.RADIAN;
			m_FPlaneDec = m_StarDEDeg / FundPlane.RADIAN;
			AstroUtilities.ApparentStarPosition(ref m_FPlaneRA, ref m_FPlaneDec, 0, 0, 2000, m_EventJD);

			// Adds apparent RA minus catalogue RA, both in degrees. Example: 359.9 + 0.2 = 360.1,
			// which wraps to 0.1. Only one 360 correction is applied on each side.
			m_SubStellarLong = m_SubStellarLong + Radian * m_FPlaneRA - (m_StarRAHours * 15);
			if (m_SubStellarLong > 360)
				m_SubStellarLong -= 360;
			if (m_SubStellarLong < 0)
				m_SubStellarLong += 360;
			// Converts the apparent coordinates from radians back to degrees for FPlaneRA and
			// FPlaneDec.
			m_FPlaneRA = m_FPlaneRA * FundPlane.RADIAN;
			m_FPlaneDec = m_FPlaneDec * FundPlane.RADIAN;
			double DistEarth = System.Math.Sqrt(m_BessX * m_BessX + m_BessY * m_BessY);
			// Example: BessX 0.3 and BessY 0.4 give d = 0.5, so the factor is sqrt(0.75) ≈ 0.866.
			// BessX 0.6 and BessY 0.8 give d = 1.0, so the factor is 0.05.
			if (DistEarth < 0.9988)
				m_VerticalScaleFactor = System.Math.Sqrt(1 - (DistEarth * DistEarth));
			else
				m_VerticalScaleFactor = 0.05;

			double VelEarth = System.Math.Sqrt(m_BessXPrim * m_BessXPrim + m_BessYPrim * m_BessYPrim);
			// DistEarth is compared against this threshold: 1 widened by m_AsteroidDia / 12756.
			double DistMax = 1 + (m_AsteroidDia / 12756.0);

			// This runs after m_EventJD was computed, so the JD stays at midnight of the event day
			// while EventDateTime gains the mid-time.
			m_EventDate = m_EventDate.AddHours(m_MidTimeUT);
			if (DistEarth < DistMax)
			{
				// Example: a diameter of 0 gives DistMax 1; with DistEarth 0.6 and VelEarth 0.4
				// this is sqrt(1 − 0.36) / 0.4 = 2 hours, so the window spans ±2 h.
				m_EarthSemiDuration = System.Math.Sqrt(DistMax * DistMax - DistEarth * DistEarth) / VelEarth;
				// This is to fix errors if EM date/time is actually 1 day early. Bugs in Find_Orb.
				if (m_MidTimeUT - m_EarthSemiDuration < 0)
				{
					// Moving the mid-time up a day and the JD back a day keeps m_EventJD +
					// m_MidTimeUT / 24 unchanged for MoonParameters; m_EventDate is not altered
					// here.
					m_MidTimeUT += 24;
					m_EventJD -= 1.0;
				}
				// The window spans EarthSemiDuration either side of the mid-time.
				m_EventDateTimeFrom = m_EventDate.AddHours(-m_EarthSemiDuration);
				m_EventDateTimeTo = m_EventDate.AddHours(m_EarthSemiDuration);
			}
			else
			{
				// A miss gives a zero-length window, with From and To both equal to m_EventDate.
				m_EarthSemiDuration = 0;
				m_EventDateTimeFrom = m_EventDate.AddHours(-m_EarthSemiDuration);
				m_EventDateTimeTo = m_EventDate.AddHours(m_EarthSemiDuration);
			}
			// Example: ErrorWidth 1.5 gives 2.0, and ErrorWidth 0.5 gives 0.
			m_HalfWidthAugmentation = 2 * m_ErrorWidth - 1;

			// Example: ErrorMajorAxis 0.1 and GeocentDist 1.5 give 0.01706; with VelEarth 0.5 that
			// is 0.0341 h × 3600 ≈ 122.8 s.
			double ErrMeters = ((m_ErrorMajorAxis / 8.794) * m_GeocentDist);
			m_ErrorInTimeInSec = (ErrMeters / VelEarth) * 3600;

			// Must run after the one-day adjustment, because it reads the final m_EventJD and
			// m_MidTimeUT.
			MoonParameters(out m_MoonElongation, out m_MoonPhase);
			m_RawDataWrapper = new RawOccelmntData(this);
		}
		/// <summary>
		/// Calculates the StarMoonElongation and MoonPhase paramaters.
		/// </summary>
		/// <param name="StarMoonElongation">The star moon elongation.</param>
		/// <param name="MoonPhase">The moon phase.</param>
		private void MoonParameters(out double StarMoonElongation, out double MoonPhase)
		{

			// Scratch outputs; m is overwritten by each call and never read.
			double v, d, vm, vp, ep, m;
			double PhaseAngle;
			// Moon
			AstroUtilities.QuickMoon(m_EventJD + m_MidTimeUT / 24,
				out v, out d, out vp, out m_MoonLongitude, out m_MoonLatitude);

			// A second body position from QuickPlanet (body argument 3) at the same instant; its
			// angular distance from the Moon becomes PhaseAngle.
			AstroUtilities.QuickPlanet(m_EventJD + m_MidTimeUT / 24, 3, true, out vm, out m, out ep);
			AstroUtilities.Distance(v, d, vm, m, out PhaseAngle, out m);
			// The star is converted from hours and degrees to radians for Distance; the next line
			// turns the result back into degrees.
			AstroUtilities.Distance(v, d, m_StarRAHours * 15 / Radian, m_StarDEDeg / Radian, out StarMoonElongation, out m);
			StarMoonElongation = StarMoonElongation * Radian;
			// PhaseAngle is used in radians: 0 gives 0 and π gives 100, so MoonPhase lies between
			// 0 and 100.
			MoonPhase = 50 * (1 - (System.Math.Cos(PhaseAngle))); 
		}
		public Occelmnt(string[] lines)
			: this(lines, 0)
		{ }
		/// <summary>
		/// The record must start at the first line of the node's inner text.
		/// </summary>
		public Occelmnt(XmlNode node)
			: this(node.InnerText.Split('\n'))
		{ }
		#endregion


		#region Implementation
		// m_Valid == false means one or more critical error found in the parsing
		private bool m_Valid = true;


		// ####################### LINE 0 ###########################
		private DateTime m_EventDate = DateTime.MinValue;
		// ####################### LINE 3 ###########################
		private double m_StarMv = double.NaN;
		private double m_StarMb = double.NaN;
		// Mr can be System.Double.NaN
		private double m_StarMr = double.NaN;


		/// <summary>
		/// The negative sentinel makes AsteroidDiameter skip its correction; ParseLine10 restores
		/// it when the column does not parse.
		/// </summary>
		private double m_StellarDiameter = -0.00001;
		// ####################### LINE 9 ###########################
		// ------------------- CALCULATED
		// Combined magnitude recalclulated
		private double m_CombinedMag = double.NaN;
		/// <summary>
		/// NaN means not yet computed; CombinedMagnitudeR fills it on first use.
		/// </summary>
		private double m_CombinedMagR = double.NaN;

		/// <summary>
		/// Like m_MoonDistance below, it stays NaN until the matching property is first read.
		/// </summary>
		private double m_SunDistance = double.NaN;
		private double m_MoonDistance = double.NaN;


		#endregion
		#region Parsers
		private void ParseLine1(string line)
		{
			try
			{
				// Column ranges are zero-based and inclusive, so (1, 4) reads four characters. A
				// blank year yields int.MinValue, which makes the DateTime constructor throw and
				// marks the record invalid.
				int year = ParseInt(line, 1, 4);
				string month = ParseString(line, 6, 8);
				// Upper-cased because StrToMonth compares against exact upper-case abbreviations.
				int imonth = StrToMonth(month.ToUpper());
				int day = ParseInt(line, 10, 11);
				m_EventDate = new DateTime(year, imonth, day);
			}
			catch (Exception ex)
			{
				NotificationManager.PostMessage(this, NotificationManager.Priority.High, ex, line);
				m_Valid = false;
			}
		}
		private int StrToMonth(string mth)
		{
			if (mth.Equals("JAN")) return 1;
			if (mth.Equals("FEB")) return 2;
			if (mth.Equals("MAR")) return 3;
			if (mth.Equals("APR")) return 4;
			if (mth.Equals("MAY")) return 5;
			if (mth.Equals("JUN")) return 6;
			if (mth.Equals("JUL")) return 7;
			if (mth.Equals("AUG")) return 8;
			if (mth.Equals("SEP")) return 9;
			if (mth.Equals("OCT")) return 10;
			if (mth.Equals("NOV")) return 11;
			if (mth.Equals("DEC")) return 12;
			// An unknown or empty abbreviation falls back to January instead of failing.
			return 1;
		}

		private void ParseLine2(string line)
		{
			try
			{
				// A blank number gives int.MinValue, which the AsteroidNumber property reports as
				// 0.
				m_AsteroidNumber = ParseInt(line, 0, 5);
				m_AsteroidName = ParseString(line, 7, 21);
			}
			catch (Exception ex)
			{
				NotificationManager.PostMessage(this, NotificationManager.Priority.High, ex, line);
				m_Valid = false;
			}
		}
		private void ParseLine3(string line)
		{
			try
			{
				int hh = ParseInt(line, 0, 1);
				double dhh = ParseDouble(line, 4, 7);
				int mm = (int)((dhh - ((int)dhh)) * 60);
				int ss = ((int)dhh);
				if (mm == 60)
				{
					ss++;
					mm = 0;
				}
				if (ss == 60)
				{
					hh++;
					ss = 0;
				}
				

				if (hh == 24)
				{ ss = 59; mm = 59; }
				else if (hh > 24)
				{
					hh -= 24;
					System.Diagnostics.Trace.Assert(false,
						string.Format("Report error code 'HR-24' to Alex Morgan.\r\n\r\nAsteroid: ({0}){1}\r\nDate: {2}\r\n\r\nPress 'Ignore' to continue.", m_AsteroidNumber, m_AsteroidName, m_EventDate.ToString("dd MMM yyyy")));
				}
				
			}
			catch (Exception ex)
			{ 
				NotificationManager.PostMessage(this, NotificationManager.Priority.High, ex, line);
				m_Valid = false;
			}
		}
		private void ParseLine4(string line)
		{
			try
			{
				m_StarMv = ParseDouble(line, 2, 5);
				m_StarMb = ParseDouble(line, 55, 58);
				// Mb counts as missing only when it reads exactly 0 and lies more than 3 from Mv,
				// which makes Mr NaN too. Otherwise Mr = 1.54·Mv − 0.54·Mb; for example, Mv 10 and
				// Mb 11 give 9.46. A blank Mb is NaN, which makes Mr NaN through the arithmetic.
				if ((m_StarMb == 0) && (System.Math.Abs(m_StarMb - m_StarMv) > 3))
				{
					m_StarMb = double.NaN;
					m_StarMr = double.NaN;
				}
				else
				{
					m_StarMr = 1.54 * m_StarMv - 0.54 * m_StarMb;
				}

				m_StarName = ParseString(line, 33, 52);
				int RADegree, RAMinute;
				double RASecond;
				int DEDegree, DEMinute;
				double DESecond;
				// A default of 0 makes a blank sub-field count as zero rather than int.MinValue.
				// Example: 5 h 30 m 36 s gives 5 + 0.5 + 0.01 = 5.51 hours.
				RADegree = ParseInt(line, 9, 10, 0);
				RAMinute = ParseInt(line, 12, 13, 0);
				RASecond = ParseDouble(line, 15, 20, 0);
				m_StarRAHours = RADegree + RAMinute / 60.0 + RASecond / 3600.0;

				DEDegree = ParseInt(line, 22, 23, 0);
				DEMinute = ParseInt(line, 25, 26, 0);
				DESecond = ParseDouble(line, 28, 32, 0);
				m_StarDEDeg = DEDegree + DEMinute / 60.0 + DESecond / 3600.0;

				// The sign has its own column because a degree field of "-00" parses to 0 and
				// would lose it, as in −0°30′.
				if (ParseString(line, 21, 21) == "-")
					m_StarDEDeg = -m_StarDEDeg;

			}
			catch (Exception ex)
			{ 
				NotificationManager.PostMessage(this, NotificationManager.Priority.High, ex, line);
				m_Valid = false;
			}
		}
		private void ParseLine5(string line)
		{
			try
			{
				// These fields have no default, so a blank column yields NaN.
				m_AsteroidMagn = ParseDouble(line, 0, 3);
				m_AsteroidDia = ParseDouble(line, 4, 10);
				m_MaxDuration = ParseDouble(line, 11, 17);
				m_GeocentDist = ParseDouble(line, 18, 25);
				m_HourlyChangeRA = ParseDouble(line, 26, 35);
				m_HourlyChangeDE = ParseDouble(line, 36, 45);
			}
			catch (Exception ex)
			{ 
				NotificationManager.PostMessage(this, NotificationManager.Priority.High, ex, line);
				m_Valid = false;
			}
		}
		private void ParseLine6(string line)
		{
			try
			{
				m_SubStellarLong = ParseDouble(line, 0, 8);
				m_SubStellarLat = ParseDouble(line, 9, 16);
				m_SubSolarLong = ParseDouble(line, 17, 25);
				m_SubSolarLat = ParseDouble(line, 26, 33);
			}
			catch (Exception ex)
			{ 
				NotificationManager.PostMessage(this, NotificationManager.Priority.High, ex, line);
				m_Valid = false;
			}
		}
		private void ParseLine7(string line)
		{
			try
			{
				m_MidTimeUT = ParseDouble(line, 0, 7);
				m_BessX = ParseDouble(line, 8, 16);
				m_BessY = ParseDouble(line, 17, 25);
				m_BessXPrim = ParseDouble(line, 26, 34);
				// The substitute keeps VelEarth non-zero, so the constructor's divisions by
				// VelEarth never divide by zero.
				if (m_BessXPrim == 0)
					m_BessXPrim = 0.000000100000001168610;
				m_BessYPrim = ParseDouble(line, 35, 43);
				m_BessXSec = ParseDouble(line, 44, 52);
				m_BessYSec = ParseDouble(line, 53, 61);
			}
			catch (Exception ex)
			{ 
				NotificationManager.PostMessage(this, NotificationManager.Priority.High, ex, line);
				m_Valid = false;
			}
		}
		private void ParseLine8(string line)
		{
			try
			{
				m_AstOrbEq = ParseDouble(line, 0, 7);
				m_AstOrbMA = ParseDouble(line, 8, 17);
				// These epoch parts are reassembled into a DateTime by
				// RawOccelmntData.AstOrbEpoch.
				m_AstOrbEpochYear = ParseInt(line, 18, 21);
				m_AstOrbEpochMonth = ParseInt(line, 22, 23);
				m_AstOrbEpochday = ParseDouble(line, 24, 31);
				m_AstOrbPeri = ParseDouble(line, 32, 41);
				m_AstOrbNode = ParseDouble(line, 42, 51);
				m_AstOrbInc = ParseDouble(line, 52, 61);
				m_AstOrbEcc = ParseDouble(line, 62, 71);
				m_AstOrbSemiMaj = ParseDouble(line, 72, 81);
				m_AstOrbPeriDist = ParseDouble(line, 82, 91);
				m_AstOrbMagH0 = ParseDouble(line, 92, 95);
				m_AstOrbMagLogFact = ParseDouble(line, 96, 99);
				m_AstOrbMagG = ParseDouble(line, 100, 103);
			}
			catch (Exception ex)
			{ 
				NotificationManager.PostMessage(this, NotificationManager.Priority.High, ex, line);
				m_Valid = false;
			}
		}
		private void ParseLine9(string line)
		{
			try
			{
				m_AstOrbMARate = ParseDouble(line, 4, 13);
				m_AstOrbPeriRate = ParseDouble(line, 14, 22);
				m_AstOrbNodeRate = ParseDouble(line, 23, 31);
				m_AstOrbIncRate = ParseDouble(line, 32, 40);
				m_AstOrbEccRate = ParseDouble(line, 41, 50);
				m_AstOrbSemiMajRate = ParseDouble(line, 51, 60);
				m_AstOrbPeriDistRate = ParseDouble(line, 61, 70);
			}
			catch (Exception ex)
			{ 
				NotificationManager.PostMessage(this, NotificationManager.Priority.High, ex, line);
				m_Valid = false;
			}
		}
		private void ParseLine10(string line)
		{
			try
			{
				m_ErrorType = ParseString(line, 0, 4);
				m_ErrorMajorAxis = ParseDouble(line, 5, 10);
				m_ErrorMinorAxis = ParseDouble(line, 11, 16);
				m_ErrorPAMajor = ParseDouble(line, 17, 22);
				m_ErrorWidth = ParseDouble(line, 23, 28);
				m_Error1Sigma = ParseDouble(line, 29, 34);
				// ParseString returns an empty string when the line is too short for the range.
				m_MJDOfPrediction = ParseDouble(line, 75, 82);
				m_UniqueId = ParseString(line, 83, 97);
				 
				// Direct indexing throws when the line has fewer than 75 characters; the catch
				// below then marks the record invalid.
				char _flag = line[73];
				m_ProblemsFlagUCAC3Set = !(_flag == '0' || _flag == ' ');
				
				_flag = line[74];
				m_ProblemsFlagSet = !(_flag == '0' || _flag == ' ');

				// TryParse writes 0 on failure, so the sentinel has to be restored explicitly.
				if (!Double.TryParse(line.Substring(67, 2), out m_StellarDiameter))
					m_StellarDiameter = -0.00001;
			}
			catch (Exception ex) 
			{ 
				NotificationManager.PostMessage(this, NotificationManager.Priority.High, ex, line);
				m_Valid = false;
			}
		}
		#endregion
		#region Parsing assisting methods

		private int ParseInt(string token, int posFrom, int posTo)
		{
			return ParseInt(token, posFrom, posTo, int.MinValue);
		}
		private int ParseInt(string token, int posFrom, int posTo, int defaultValue)
		{
			// posTo must fall inside the token, otherwise the default is returned. Only
			// FormatException is caught, so an OverflowException reaches the calling ParseLineN's
			// catch.
			if (posFrom > -1 && posTo < token.Length)
			{
				string intStr = token.Substring(posFrom, posTo - posFrom + 1).Trim();
				try
				{
					return Int32.Parse(intStr);
				}
				catch (System.FormatException)
				{
					return defaultValue;
				}
			}
			else
				return defaultValue;
		}
		private double ParseDouble(string token, int posFrom, int posTo)
		{
			return ParseDouble(token, posFrom, posTo, double.NaN);
		}
		/// <summary>
		/// InvariantCulture makes '.' the decimal separator whatever the machine culture.
		/// </summary>
		private double ParseDouble(string token, int posFrom, int posTo, double defaultValue)
		{
			if (posFrom > -1 && posTo < token.Length)
			{
				string doubleStr = token.Substring(posFrom, posTo - posFrom + 1).Trim();
				try
				{
					return double.Parse(doubleStr, CultureInfo.InvariantCulture);
				}
				catch (System.FormatException)
				{
					return defaultValue;
				}
			}
			else
				return defaultValue;
		}
		private string ParseString(string token, int posFrom, int posTo)
		{
			if (posFrom > -1 && posTo < token.Length)
				return token.Substring(posFrom, posTo - posFrom + 1).Trim();
			else
				return string.Empty;
		}
		#endregion

		/// <summary>
		/// EventTick starts at 0, and GetTforMinimumDistance updates it to an offset in hours from
		/// EventDateTime. Asin converts the returned z and zSun into star and Sun altitudes in
		/// degrees. The Moon's altitude is then computed at that same instant.
		/// </summary>
		public FundamentalPlanPosition GetInterpolatedValueByLongAndLat
		(double siteLongitude, double siteLatitude)
		{
			double EventTick = 0;
			double x, y;
			double hourAngle, minDistance;
			double z, zSun;

			FundPlane.GetTforMinimumDistance(this,
			siteLongitude, siteLatitude, 0, ref EventTick, out hourAngle, out minDistance, out x, out y, out z, out zSun);
			double starAltitude = System.Math.Asin(z) * 180 / System.Math.PI;
			double sunAltitude = System.Math.Asin(zSun) * 180 / System.Math.PI;
			DateTime EventTickDateTime = EventDateTime.AddHours(EventTick);

			double moonRA, moonDE;
			double altitude, azimuth;
			xephem.GetMoonPosition(EventTickDateTime, out moonRA, out moonDE);

			xephem.AltAzCoords(moonRA, moonDE,
				siteLatitude, siteLongitude, EventTickDateTime,
				out altitude, out azimuth);

			return new FundamentalPlanPosition(siteLongitude, siteLatitude, this, EventTick,
				hourAngle, minDistance, starAltitude, sunAltitude, altitude);
		}


		/// <summary>
		/// Adds the fluxes of the two magnitudes. Example: 14 and 10 give 10^−5.6 + 10^−4 ≈
		/// 1.025e-4, so the combined magnitude is about 9.97. NaN inputs give NaN, which is
		/// recomputed on every read.
		/// </summary>
		public double CombinedMagnitude
		{
			get
			{
				if (Double.IsNaN(m_CombinedMag))
				{
					m_CombinedMag = -2.5 * System.Math.Log10(System.Math.Pow(10, m_AsteroidMagn / -2.5) + System.Math.Pow(10, m_StarMv / -2.5));
				}
				return m_CombinedMag;
			}
		}
		public double AsteroidMagnitude
		{
			get { return m_AsteroidMagn; }
		}

		/// <summary>
		/// Example: an asteroid magnitude of 14 and a combined magnitude of 9.97 give about 4.03.
		/// </summary>
		public double MagnitudeDrop
		{
			get { return m_AsteroidMagn - CombinedMagnitude; }
		}
		/// <summary>
		/// Computed only when StarMr is known; the asteroid magnitude is reduced by 0.45 before
		/// being combined.
		/// </summary>
		public double CombinedMagnitudeR
		{
			get
			{
				if (Double.IsNaN(m_CombinedMagR) && !Double.IsNaN(m_StarMr))
				{
					m_CombinedMagR = -2.5 * System.Math.Log10(System.Math.Pow(10, (m_AsteroidMagn - 0.45) / -2.5) + System.Math.Pow(10, m_StarMr / -2.5));
				}
				return m_CombinedMagR;
			}
		}
		public double MagnitudeDropR
		{
			get
			{
				// Returns NaN whenever StarMr is missing, because the combined value then stays
				// NaN.
				if (Double.IsNaN(this.CombinedMagnitudeR))
					return double.NaN;
				return m_AsteroidMagn - 0.45 - this.CombinedMagnitudeR;
			}
		}

		public double HalfWidthAugmentation
		{
			get { return m_HalfWidthAugmentation; }
		}
		public double ErrorWidth
		{
			get { return m_ErrorWidth; }
		}

		public double FPlaneRA
		{
			get { return m_FPlaneRA; }
		}
		public double FPlaneDec
		{
			get { return m_FPlaneDec; }
		}

		public bool ProblemsFlagSet
		{
			get { return m_ProblemsFlagSet; }
		}
		public bool ProblemsFlagUCAC3Set
		{
			get { return m_ProblemsFlagUCAC3Set; }
		}
		/// <summary>
		/// Gets the elongation of the sun from the target star.
		/// </summary>
		public double SunDistance
		{
			get
			{
				// Computed once from m_EventDate, which already includes the mid-time after
				// construction; the star RA is converted from hours to degrees.
				if (Double.IsNaN(m_SunDistance))
				{
					double sasun, desun;
					xephem.GetSunPosition(m_EventDate, out sasun, out desun);
					m_SunDistance = xephem.Elongation(sasun, desun,
						(m_StarRAHours * 15), m_StarDEDeg);
				} 
				return m_SunDistance;
			}
		}

		public double MoonDistance
		{
			get
			{
				// Works like SunDistance, but uses the Moon's position at m_EventDate.
				if (Double.IsNaN(m_MoonDistance))
				{
					double sasun, desun;
					xephem.GetMoonPosition(m_EventDate, out sasun, out desun);
					m_MoonDistance = xephem.Elongation(sasun, desun,
						(m_StarRAHours * 15), m_StarDEDeg);
				}
				return m_MoonDistance;
			}
		}
		
		/// <summary>
		/// Static, so it is initialised before any constructor uses it in TrimEnd.
		/// </summary>
		private static char[] NEW_LINE_CHARS = new char[]{'\r', '\n'};

		[System.SerializableAttribute()]
		public class RawOccelmntData {
			/// <summary>
			/// Holds the owning instance rather than a copy; as a nested type it can read that
			/// instance's private fields, so values track the owner.
			/// </summary>
			Occelmnt m_Occ;

			public RawOccelmntData(Occelmnt occ) {
				m_Occ = occ;
			}



			public double AstOrbEcc {
				get { return m_Occ.m_AstOrbEcc; }
			}

			public DateTime AstOrbEpoch {
				// Splits the fractional day: 15.75 gives day 15 at 18:00:00. Any invalid
				// combination, such as an unparsed int.MinValue month, makes the constructor
				// throw, and DateTime.MinValue is returned instead.
				get {
					try {
						double abday = m_Occ.m_AstOrbEpochday;
						int day = (int)(abday);
						double temp = (abday - day) * 24;
						int hour = (int)temp;
						temp = (temp - hour) * 60;
						int min = (int)(temp);
						int sec = (int)((temp - min) * 60);

						return new DateTime(
							m_Occ.m_AstOrbEpochYear,
							m_Occ.m_AstOrbEpochMonth,
							day, hour, min, sec);
					}
					catch (Exception) {
						return DateTime.MinValue;
					}
				}
			}

			public double AstOrbMA {
				get { return m_Occ.m_AstOrbMA; }
			}
			public double AstOrbEq {
				get { return m_Occ.m_AstOrbEq; }
			}
			public double AstOrbPeri {
				get { return m_Occ.m_AstOrbPeri; }
			}
			public double AstOrbNode {
				get { return m_Occ.m_AstOrbNode; }
			}
			public double AstOrbInc {
				get { return m_Occ.m_AstOrbInc; }
			}
			public double AstOrbSemiMaj {
				get { return m_Occ.m_AstOrbSemiMaj; }
			}


			public double Error1Sigma {
				get { return m_Occ.m_Error1Sigma; }
			}

			public double ErrorWidth {
				get { return m_Occ.m_ErrorWidth; }
			}
			public double ErrorMajorAxis {
				get { return m_Occ.m_ErrorMajorAxis; }
			}
			public double ErrorMinorAxis {
				get { return m_Occ.m_ErrorMinorAxis; }
			}
			public double ErrorPAMajor {
				get { return m_Occ.m_ErrorPAMajor; }
			}

			public string ErrorType {
				get { return m_Occ.m_ErrorType; }
			}
		}
	}
}
