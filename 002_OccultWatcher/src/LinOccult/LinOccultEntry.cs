/*
 * Parses one LinOccult text record into typed occultation fields. FindCurrentDataVersion reads the
 * log header first and records a file-format number in static state, which Parse later checks when
 * choosing how to read each record. Parsing uses pairs of static regexes: the first finds a
 * labelled field in the raw text and the second pulls the value out of that match. The regexes are
 * static, so every entry shares them, and they are rebuilt from the built-in patterns or from
 * LinOccParserConfig before each parse. Derived values such as UniqueId and UncertaintySeconds are
 * computed on demand from the parsed fields.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Security.Cryptography;

namespace OccultWatcher.LinOccult {
	class LinOccultEntry {
		
		/// <summary>
		/// Shared by every entry and set by FindCurrentDataVersion; it stays at 1 if the header is
		/// never read.
		/// </summary>
		static int s_FileVersion = 1;
		private string m_RawText;
		/// <summary>
		/// From starts at MaxValue and To at MinValue, and they keep these values when the text
		/// contains no timestamp.
		/// </summary>
		private DateTime m_EventDateFromUT = DateTime.MaxValue;
		private DateTime m_EventDateToUT = DateTime.MinValue;
		private string m_AsteroidName;
		private int m_AsteroidNumber;
		private string m_StarName;
		private double m_StarMag;
		private double m_StarRAHours;
		private double m_StarDEDeg;
		private double m_Diameter;
		private double m_MaxDuration;
		private double m_AsteroidMag;
		private double m_Delta;
		private double m_Uncertainty;
		private int m_UncertaintyInt;
		private double m_SunDistance;
		private double m_MoonDistance;
		private double m_MoonPhase;
		private string m_UniqueId;

		public static void FindCurrentDataVersion(string rawText)
		{
			// The 10 characters skipped below are the length of "LinOccult " with its trailing
			// space. The version is taken as the first space-separated token within the next 20
			// characters.
			int headerIdx = rawText.IndexOf("LinOccult ");
			if(headerIdx > -1) {
				string hdr = rawText.Substring(headerIdx + 10, 20);
				string[] parts = hdr.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);

				string[] subParts = parts[0].Split(new char[]{'.'});
				if(subParts.Length == 3) {
					// Packs a dotted version into one number: "2.1.0" gives 2*1000 + 1*10 + 0 =
					// 2010.
					int version = int.Parse(subParts[0])*1000 + int.Parse(subParts[1])*10 + int.Parse(subParts[2]);
					s_FileVersion = FileVersionForOccultVersion(version);
				} else
					throw new InvalidOperationException("Cannot locate the LinOccult version in the header.");
			} else
				throw new InvalidOperationException("Cannot locate the LinOccult header.");
		}

		private static int FileVersionForOccultVersion(int linOccultVersion)
		{
			// Every packed version from 2010 upward maps to file format 1. Anything older throws,
			// so the caller learns the header is unsupported before any records are parsed.
			if(linOccultVersion >= 2010)
				return 1;
			else
				throw new InvalidOperationException("This version of LinOccult log files is not supported");
		}

		public static LinOccultEntry Parse(string rawText)
		{
			LinOccultEntry instance = new LinOccultEntry(rawText);

			// A format other than 1 leaves the entry unparsed, so every field keeps its default.
			if(s_FileVersion == 1) {
				instance.ParseVesrion1Variant1();
			}

			return instance;
		}

		private LinOccultEntry(string rawText)
		{
			m_RawText = rawText;
		}

		#region Public Attributes

		public string UniqueId {
			get {
				// Computed once and cached. Reading it before Parse has filled the fields would
				// hash null names and the MaxValue date, and that value would then stay cached.
				if(m_UniqueId == null) {
					// The asteroid name here has already had any leading number removed, and only
					// the date part of the start time is used. Two records with the same asteroid,
					// star and UT day therefore get the same id.
					string id = m_AsteroidName + "|" + m_StarName + "|" + m_EventDateFromUT.ToString("yyyyMMdd");
					using(SHA1Managed hashAlgorithm = new SHA1Managed()) {
						byte[] shaSum = hashAlgorithm.ComputeHash(ASCIIEncoding.ASCII.GetBytes(id));
						// Base64 can contain '/', which is swapped for '-'; '+' and '=' are kept.
						m_UniqueId = Convert.ToBase64String(shaSum).Replace('/', '-');
					}
				}

				return m_UniqueId;
			}
		}

		public string AsteroidName {
			get { return m_AsteroidName; }
		}

		public int AsteroidNumber {
			get { return m_AsteroidNumber; }
		}

		public string StarName {
			get { return m_StarName; }
		}

		public double StarMag {
			get { return m_StarMag; }
		}

		public double StarRAHours {
			get { return m_StarRAHours; }
		}

		public double StarDEDeg {
			get { return m_StarDEDeg; }
		}

		public double Diameter {
			get { return m_Diameter; }
		}

		public double MaxDuration {
			get { return m_MaxDuration; }
		}

		public double AsteroidMag {
			get { return m_AsteroidMag; }
		}

		public double Delta {
			get { return m_Delta; }
		}

		public double UncertaintyArcSecs {
			get { return m_Uncertainty; }
		}

		public int UncertaintyKms {
			get { return m_UncertaintyInt; }
		}

		public double UncertaintySeconds {
			get {
				// When the angular uncertainty is zero but the parenthesised integer is positive,
				// the duration is scaled by that integer over the diameter: 10 s * (50 / 100) = 5
				// s.
				if(m_Uncertainty == 0.0 && m_UncertaintyInt > 0)
					return m_MaxDuration * (m_UncertaintyInt / m_Diameter);
				else
					return m_MaxDuration * System.Math.Tan(System.Math.PI * (m_Uncertainty / 648000.0)) * m_Delta * 149.0E6 / m_Diameter;
			}
		}

		public int UncertaintyInt {
			get { return m_UncertaintyInt; }
		}

		public double SunDistance {
			get { return m_SunDistance; }
		}

		public double MoonDistance {
			get { return m_MoonDistance; }
		}

		public double MoonPhase {
			get { return m_MoonPhase; }
		}

		public DateTime EventDateFromUT {
			get { return m_EventDateFromUT; }
		}

		public DateTime EventDateToUT {
			get { return m_EventDateToUT; }
		}
		#endregion

		#region Parsing Regular Expressions
		/// <summary>
		/// Each field has an outer pattern that finds the labelled text and an inner "2" pattern
		/// that extracts the value from it. When the outer pattern finds nothing, the inner one
		/// runs on an empty string. These initial values are the same patterns InitRegexType1 sets.
		/// </summary>
		private static Regex s_AsteroidRegex  = new Regex(@"Asteroid:\s*.+");
		private static Regex s_AsteroidRegex2 = new Regex(@"\s.+");
		private static Regex s_StarRegex      = new Regex(@"Star:\s*.+Mv\s*=");
		private static Regex s_StarRegex2     = new Regex(@"\s.+[^(Mv\s*=)]");
		private static Regex s_MVRegex        = new Regex(@"Mv\s*=\s*\-*[\d\.]+");
		private static Regex s_MVRegex2       = new Regex(@"\-*[\d\.]+");
		private static Regex s_StarRARegex    = new Regex(@"RA\s*=\s*[\d\.]+\s*Dec");
		private static Regex s_StarRARegex2   = new Regex(@"[\d\.]+");
		private static Regex s_StarDERegex    = new Regex(@"Dec\s*=\s*\-*[\d\.]+\n");
		private static Regex s_StarDERegex2   = new Regex(@"\-*[\d\.]+");
		private static Regex s_DiameterRegex  = new Regex(@"Diameter\s*=\s*[\d\.]+");
		private static Regex s_DiameterRegex2 = new Regex(@"[\d\.]+");
		private static Regex s_MaxDurRegex    = new Regex(@"MaxDuration\s*=\s*[\d\.]+\n");
		private static Regex s_MaxDurRegex2   = new Regex(@"[\d\.]+");
		private static Regex s_AstMagRegex    = new Regex(@"Brightness\s*=\s*\-*[\d\.]+");
		private static Regex s_AstMagRegex2   = new Regex(@"\-*[\d\.]+");
		private static Regex s_DeltaRegex     = new Regex(@"Delta\s*=\s*[\d\.]+");
		private static Regex s_DeltaRegex2    = new Regex(@"[\d\.]+");
		private static Regex s_UncertaintyRegex  = new Regex(@"Uncertainty\s*=\s*[\d\(\)\.\s]+");
		private static Regex s_UncertaintyRegex2 = new Regex(@"[\d\.]+");
		/// <summary>
		/// Matches the integer in parentheses that follows the first uncertainty number.
		/// </summary>
		private static Regex s_UncertaintyRegex3 = new Regex(@"\(\s*\d+\s*\)");
		private static Regex s_SunDistRegex   = new Regex(@"Sun dist\s*=\s*[\d\.]+");
		private static Regex s_SunDistRegex2  = new Regex(@"[\d\.]+");
		private static Regex s_MoonDistRegex  = new Regex(@"Moon dist\s*=\s*[\d\.]+");
		private static Regex s_MoonDistRegex2 = new Regex(@"[\d\.]+");
		private static Regex s_MoonPhaseRegex = new Regex(@"Moon phase\s*=\s*[\d\.]+");
		private static Regex s_MoonPhaseRegex2 = new Regex(@"[\d\.]+");
		private static Regex s_DateTimeRegex   = new Regex(@"\d\d\d\d/\d\d/\d\d\s\d\d:\d\d:\d\d");
		/// <summary>
		/// Records which pattern set this instance last installed: 1 for the built-in set, -1 for
		/// the custom set. Each new entry starts at 1.
		/// </summary>
		private int m_CurrRegexType = 1;
		#endregion

		private void ParseVesrion1Variant1()
		{
			// A new entry always starts at 1, so when a custom config exists the shared regexes
			// are rebuilt from it on every Parse. Otherwise nothing is rebuilt, because the
			// built-in set is assumed to be in place already.
			if(LinOccParserConfig.HasCustomConfig && m_CurrRegexType != -1)
				InitRegexCustom();
			else if(m_CurrRegexType != 1)
				InitRegexType1();
			DoRegexBasedParse();
		}

		private void InitRegexType1()
		{                       
			// Overwrites the shared static regexes, so this affects every entry parsed after it.
			s_AsteroidRegex  = new Regex(@"Asteroid:\s*.+");
			s_AsteroidRegex2 = new Regex(@"\s.+");
			s_StarRegex      = new Regex(@"Star:\s*.+Mv\s*=");
			s_StarRegex2     = new Regex(@"\s.+[^(Mv\s*=)]");
			s_MVRegex        = new Regex(@"Mv\s*=\s*\-*[\d\.]+");
			s_MVRegex2       = new Regex(@"\-*[\d\.]+");
			s_StarRARegex    = new Regex(@"RA\s*=\s*[\d\.]+\s*Dec");
			s_StarRARegex2   = new Regex(@"[\d\.]+");
			s_StarDERegex    = new Regex(@"Dec\s*=\s*\-*[\d\.]+\n");
			s_StarDERegex2   = new Regex(@"\-*[\d\.]+");
			s_DiameterRegex  = new Regex(@"Diameter\s*=\s*[\d\.]+");
			s_DiameterRegex2 = new Regex(@"[\d\.]+");
			s_MaxDurRegex    = new Regex(@"MaxDuration\s*=\s*[\d\.]+\n");
			s_MaxDurRegex2   = new Regex(@"[\d\.]+");
			s_AstMagRegex    = new Regex(@"Brightness\s*=\s*\-*[\d\.]+");
			s_AstMagRegex2   = new Regex(@"\-*[\d\.]+");
			s_DeltaRegex     = new Regex(@"Delta\s*=\s*[\d\.]+");
			s_DeltaRegex2    = new Regex(@"[\d\.]+");
			s_UncertaintyRegex  = new Regex(@"Uncertainty\s*=\s*[\d\(\)\.\s]+");
			s_UncertaintyRegex2 = new Regex(@"[\d\.]+");
			s_UncertaintyRegex3 = new Regex(@"\(\s*\d+\s*\)");
			s_SunDistRegex   = new Regex(@"Sun dist\s*=\s*[\d\.]+");
			s_SunDistRegex2  = new Regex(@"[\d\.]+");
			s_MoonDistRegex  = new Regex(@"Moon dist\s*=\s*[\d\.]+");
			s_MoonDistRegex2 = new Regex(@"[\d\.]+");
			s_MoonPhaseRegex = new Regex(@"Moon phase\s*=\s*[\d\.]+");
			s_MoonPhaseRegex2 = new Regex(@"[\d\.]+");
			s_DateTimeRegex  = new Regex(@"\d\d\d\d/\d\d/\d\d\s\d\d:\d\d:\d\d");

			m_CurrRegexType = 1;
		}

		private void InitRegexType2()
		{
		}

		private void InitRegexCustom()
		{
			// Builds each pattern from the config strings. An invalid pattern makes the Regex
			// constructor throw ArgumentException, and the regexes already replaced stay replaced.
			s_AsteroidRegex  = new Regex(LinOccParserConfig.AsteroidRegex);
			s_AsteroidRegex2 = new Regex(LinOccParserConfig.AsteroidRegex2);
			s_StarRegex      = new Regex(LinOccParserConfig.StarRegex);
			s_StarRegex2     = new Regex(LinOccParserConfig.StarRegex2);
			s_MVRegex        = new Regex(LinOccParserConfig.MVRegex);
			s_MVRegex2       = new Regex(LinOccParserConfig.MVRegex2);
			s_StarRARegex    = new Regex(LinOccParserConfig.StarRARegex);
			s_StarRARegex2   = new Regex(LinOccParserConfig.StarRARegex2);
			s_StarDERegex    = new Regex(LinOccParserConfig.StarDERegex);
			s_StarDERegex2   = new Regex(LinOccParserConfig.StarDERegex2);
			s_DiameterRegex  = new Regex(LinOccParserConfig.DiameterRegex);
			s_DiameterRegex2 = new Regex(LinOccParserConfig.DiameterRegex2);
			s_MaxDurRegex    = new Regex(LinOccParserConfig.MaxDurRegex);
			s_MaxDurRegex2   = new Regex(LinOccParserConfig.MaxDurRegex2);
			s_AstMagRegex    = new Regex(LinOccParserConfig.AstMagRegex);
			s_AstMagRegex2   = new Regex(LinOccParserConfig.AstMagRegex2);
			s_DeltaRegex     = new Regex(LinOccParserConfig.DeltaRegex);
			s_DeltaRegex2    = new Regex(LinOccParserConfig.DeltaRegex2); 
			s_UncertaintyRegex  = new Regex(LinOccParserConfig.UncertaintyRegex); 
			s_UncertaintyRegex2 = new Regex(LinOccParserConfig.UncertaintyRegex2);
			s_UncertaintyRegex3 = new Regex(LinOccParserConfig.UncertaintyRegex3);
			s_SunDistRegex   = new Regex(LinOccParserConfig.SunDistRegex);
			s_SunDistRegex2  = new Regex(LinOccParserConfig.SunDistRegex2);
			s_MoonDistRegex  = new Regex(LinOccParserConfig.MoonDistRegex); 
			s_MoonDistRegex2 = new Regex(LinOccParserConfig.MoonDistRegex2);
			s_MoonPhaseRegex = new Regex(LinOccParserConfig.MoonPhaseRegex); 
			s_MoonPhaseRegex2 = new Regex(LinOccParserConfig.MoonPhaseRegex2);
			s_DateTimeRegex  = new Regex(LinOccParserConfig.DateTimeRegex);

			m_CurrRegexType = -1;
		}

		private void DoRegexBasedParse()
		{
			m_AsteroidName = s_AsteroidRegex2.Match(s_AsteroidRegex.Match(m_RawText).Value).Value.Trim();
			// Splits into at most two parts, so "123 Some Name" gives 123 and "Some Name". If the
			// first part is not an integer, the whole text stays the name and the number stays 0.
			string[] numberOrName = m_AsteroidName.Split(new char[]{' '}, 2, StringSplitOptions.RemoveEmptyEntries);
			m_AsteroidNumber = 0;
			if(numberOrName.Length == 2) {
				try {
					m_AsteroidNumber = int.Parse(numberOrName[0]);
					m_AsteroidName = numberOrName[1];
				} catch(FormatException) {
				}
			}
			m_StarName = s_StarRegex2.Match(s_StarRegex.Match(m_RawText).Value).Value.Trim();
			// Each double.Parse throws FormatException when its field is missing, because the
			// inner match is then empty. This aborts the whole parse, with MaxDuration as the only
			// exception.
			m_StarMag = double.Parse(s_MVRegex2.Match(s_MVRegex.Match(m_RawText).Value).Value.Trim(), CultureInfo.InvariantCulture);
			// RA is read in degrees and divided by 15 to get hours: 180° becomes 12 h.
			m_StarRAHours = double.Parse(s_StarRARegex2.Match(s_StarRARegex.Match(m_RawText).Value).Value.Trim(), CultureInfo.InvariantCulture) / 15.0;
			m_StarDEDeg = double.Parse(s_StarDERegex2.Match(s_StarDERegex.Match(m_RawText).Value).Value.Trim(), CultureInfo.InvariantCulture);
			m_Diameter = double.Parse(s_DiameterRegex2.Match(s_DiameterRegex.Match(m_RawText).Value).Value.Trim(), CultureInfo.InvariantCulture);
			try {
				m_MaxDuration = double.Parse(s_MaxDurRegex2.Match(s_MaxDurRegex.Match(m_RawText).Value).Value.Trim(), CultureInfo.InvariantCulture);
			} catch(FormatException) {
				// A missing or unreadable MaxDuration becomes NaN instead of aborting the parse.
				// NaN then carries through UncertaintySeconds.
				m_MaxDuration = double.NaN;
			}
			m_AsteroidMag = double.Parse(s_AstMagRegex2.Match(s_AstMagRegex.Match(m_RawText).Value).Value.Trim(), CultureInfo.InvariantCulture);
			m_Delta = double.Parse(s_DeltaRegex2.Match(s_DeltaRegex.Match(m_RawText).Value).Value.Trim(), CultureInfo.InvariantCulture);
			// For "Uncertainty = 0.05 (30)", the first number is 0.05 and the parenthesised
			// integer is 30.
			string uncertaintyStr = s_UncertaintyRegex.Match(m_RawText).Value.Trim();
			m_Uncertainty = double.Parse(s_UncertaintyRegex2.Match(uncertaintyStr).Value, CultureInfo.InvariantCulture);
			// The surrounding parentheses and spaces are trimmed before parsing. If the text has
			// no parenthesised integer, int.Parse gets an empty string and throws.
			m_UncertaintyInt = int.Parse(s_UncertaintyRegex3.Match(uncertaintyStr).Value.Trim(new char[]{'(', ' ', ')'}), CultureInfo.InvariantCulture);
			m_SunDistance = double.Parse(s_SunDistRegex2.Match(s_SunDistRegex.Match(m_RawText).Value).Value.Trim(), CultureInfo.InvariantCulture);
			m_MoonDistance = double.Parse(s_MoonDistRegex2.Match(s_MoonDistRegex.Match(m_RawText).Value).Value.Trim(), CultureInfo.InvariantCulture);
			m_MoonPhase = double.Parse(s_MoonPhaseRegex2.Match(s_MoonPhaseRegex.Match(m_RawText).Value).Value.Trim(), CultureInfo.InvariantCulture);

			MatchCollection dateMatches = s_DateTimeRegex.Matches(m_RawText);
			if(dateMatches.Count > 0) {
				// The first timestamp in the text is taken as the start of the window and the last
				// one as its end. When there is only one timestamp, both are the same.
				m_EventDateFromUT = DateTime.ParseExact(dateMatches[0].Value, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
				m_EventDateToUT = DateTime.ParseExact(dateMatches[dateMatches.Count-1].Value, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
			}
		}
	}
}
