/*
 * Handles an event between two satellites of a planet, read from the attributes of a /DataEntry
 * XML element. SetContext must run first: it parses the attributes into fields and builds T1–T7 on
 * the date of EventTimeFrom. It also computes Sun and Moon positions at T4 and their angular
 * distance from the star position. The properties and ShouldIncludeEvent then answer from those
 * fields, caching the combined magnitude and Moon phase. ShowDetails and DrawBar lazily decode the
 * Base64 RawSatData into text lines. GetPlotData turns eleven of those lines into frames, which
 * DrawGraphic draws as a strip of discs with time labels.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.Web;
using System.Drawing;
using System.Windows.Forms;
using OccultWatcher.Core.Events;
using OccultWatcher.WI_Alert.Core.Events;
using System.Drawing.Drawing2D;
using System.Globalization;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;

namespace OccultWatcher.Feeds
{
    class SatWatcherHandler : IEventEntryHandler
    {
        /// <summary>
        /// One plot frame: the first disc's radius, the penumbral and umbral radii, and the offset
        /// (dx, dy) of those two circles from the frame centre. All are multiplied by the pixel
        /// scale in DrawGraphic.
        /// </summary>
        internal struct PositionEntry
        {
            public double moonRadius, penumbralRadius, umbralRadius, dx, dy;
        }

        /// <summary>
        /// Kept after SetContext so EnsurePlotData can read RawSatData later.
        /// </summary>
        private XmlDocument m_XmlDoc;
        internal string m_PlanetName;
        /// <summary>
        /// Sun RA/Dec at T4 from xephem, used for the Sun distance and the Sun altitude.
        /// </summary>
        private double m_RASun, m_DESun;
        private double m_RAMoon, m_DEMoon;
        internal string m_Sat1Name;
        internal string m_Sat2Name;
        internal string m_Typ;
        /// <summary>
        /// Taken from the numeral after the last '(' in each satellite name; -1 when the numeral is
        /// not I–XX.
        /// </summary>
        private int m_Sat1Number, m_Sat2Number;
        /// <summary>
        /// NaN marks an attribute that was absent.
        /// </summary>
        internal double m_Mag1 = double.NaN, m_Mag2 = double.NaN, m_MaxDur = double.NaN;
        private double m_MagCombined = double.NaN;
        internal double m_MagPlanet = double.NaN, m_MagDrop = double.NaN;
        /// <summary>
        /// MinValue marks an absent time; only the date of m_EventTimeFrom is used as the day for
        /// T1–T7.
        /// </summary>
        internal DateTime m_EventTimeFrom = DateTime.MinValue, m_EventTimeTo = DateTime.MinValue;
        /// <summary>
        /// Multiplied by 15 before use, turning hours of RA into degrees.
        /// </summary>
        internal double m_RA = double.NaN, m_DE = double.NaN;
        internal DateTime m_T1 = DateTime.MinValue, m_T2 = DateTime.MinValue, m_T3 = DateTime.MinValue, m_T4 = DateTime.MinValue;
        internal DateTime m_T5 = DateTime.MinValue, m_T6 = DateTime.MinValue, m_T7 = DateTime.MinValue;
        /// <summary>
        /// 5 for Jupiter, 6 for Saturn, 7 for any other planet name; it chooses the error factor,
        /// the drawing scale and the ReducedStarNumber base.
        /// </summary>
        private int m_Planet = 5;
        internal double m_SunDistance = double.NaN, m_MoonDistance = double.NaN, m_Separation = double.NaN;
        internal double m_PlSepar = double.NaN, m_PlDia = double.NaN;
        private string m_DisplayName;
        internal string m_SubType;
        /// <summary>
        /// Filled on first read of MoonPhase.
        /// </summary>
        private double m_MoonPhase = double.NaN;
        /// <summary>
        /// Decoded RawSatData lines; null until EnsurePlotData first runs.
        /// </summary>
        private String[] m_SatPlotData;

        public SatWatcherHandler()
        {
        }

        /// <summary>
        /// Every attribute is optional and leaves its field at the default when absent. Present
        /// numbers and dates are parsed with the invariant culture, so a malformed value throws.
        /// EventTimeFrom must be parsed before T1–T7, because ParseEventTime uses its date.
        /// </summary>
        public void SetContext(XmlDocument data)
        {
            m_XmlDoc = data;

            // Mag1
            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@Sat1Mag") != null)
            {
                m_Mag1 = Double.Parse(m_XmlDoc.SelectSingleNode(@"/DataEntry/@Sat1Mag").Value, CultureInfo.InvariantCulture);
            }

            // DisplayName
            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@AsteroidName") != null)
            {
                // Only the first space-separated word of the trimmed name is shown, e.g. "A B C"
                // gives "A".
                m_DisplayName = m_XmlDoc.SelectSingleNode(@"/DataEntry/@AsteroidName").Value.Trim();

                String[] parts = m_DisplayName.Split(new Char[] { ' ' }, 2);
                if (parts.Length > 0)
                    m_DisplayName = parts[0];
            }

            // Sat1Name
            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@AsteroidName") != null)

                m_Sat1Name = m_XmlDoc.SelectSingleNode(@"/DataEntry/@AsteroidName").Value;

            // StarName (Sat2Name)

            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@StarName") != null)
                m_Sat2Name = m_XmlDoc.SelectSingleNode(@"/DataEntry/@StarName").Value;

            // Typ

            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@Type") != null)
                m_Typ = m_XmlDoc.SelectSingleNode(@"/DataEntry/@Type").Value;

            // Mag2

            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@Sat2Mag") != null)
            {
                m_Mag2 = Double.Parse(m_XmlDoc.SelectSingleNode(@"/DataEntry/@Sat2Mag").Value, CultureInfo.InvariantCulture);
            }

            // MagPlanet
            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@PlanetMag") != null)
            {
                m_MagPlanet = Double.Parse(m_XmlDoc.SelectSingleNode(@"/DataEntry/@PlanetMag").Value, CultureInfo.InvariantCulture);
            }

            // MagDrop
            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@MagnitudeDrop") != null)
            {
                m_MagDrop = Double.Parse(m_XmlDoc.SelectSingleNode(@"/DataEntry/@MagnitudeDrop").Value, CultureInfo.InvariantCulture);
            }

            // MaxDur
            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@MaxDuration") != null)
            {
                m_MaxDur = double.Parse(m_XmlDoc.SelectSingleNode(@"/DataEntry/@MaxDuration").Value, CultureInfo.InvariantCulture);
            }

            // Planet
            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@Planet") != null)
            {
                m_PlanetName = m_XmlDoc.SelectSingleNode(@"/DataEntry/@Planet").Value;
                // Matching ignores case, so "SATURN" gives 6; any name other than Jupiter or
                // Saturn gives 7.
                if ("Jupiter".Equals(m_PlanetName, StringComparison.InvariantCultureIgnoreCase))
                    m_Planet = 5;
                else if ("Saturn".Equals(m_PlanetName, StringComparison.InvariantCultureIgnoreCase))
                    m_Planet = 6;
                else
                    m_Planet = 7;
            }

            // TimeFrom
            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@EventTimeFrom") != null)
            {
                m_EventTimeFrom = DateTime.Parse(m_XmlDoc.SelectSingleNode(@"/DataEntry/@EventTimeFrom").Value, CultureInfo.InvariantCulture);
            }

            // TimeTo
            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@EventTimeTo") != null)
            {
                m_EventTimeTo = DateTime.Parse(m_XmlDoc.SelectSingleNode(@"/DataEntry/@EventTimeTo").Value, CultureInfo.InvariantCulture);
            }

            // StarRA
            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@StarRA") != null)
            {
                m_RA = double.Parse(m_XmlDoc.SelectSingleNode(@"/DataEntry/@StarRA").Value, CultureInfo.InvariantCulture);
            }

            // StarDE
            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@StarDE") != null)
            {
                m_DE = double.Parse(m_XmlDoc.SelectSingleNode(@"/DataEntry/@StarDE").Value, CultureInfo.InvariantCulture);
            }

            // Separation

            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@MinSepar") != null)
            {
                String s = m_XmlDoc.SelectSingleNode(@"/DataEntry/@MinSepar").Value;
                // s_ReadNumber keeps only the first run of digits, so a value of "12.5" gives 12.
                m_Separation = double.Parse(s_ReadNumber.Match(s).Value, CultureInfo.InvariantCulture);
            }

            // PlSepar

            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@PlSepar") != null)
            {
                String s = m_XmlDoc.SelectSingleNode(@"/DataEntry/@PlSepar").Value;
                m_PlSepar = double.Parse(s_ReadNumber.Match(s).Value, CultureInfo.InvariantCulture);
            }

            // PlDia

            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@PlDia") != null)
            {
                String s = m_XmlDoc.SelectSingleNode(@"/DataEntry/@PlDia").Value;
                m_PlDia = double.Parse(s_ReadNumber.Match(s).Value, CultureInfo.InvariantCulture);
            }

            // SubType

            if (m_XmlDoc.SelectSingleNode(@"/DataEntry/@SubType") != null)
                m_SubType = m_XmlDoc.SelectSingleNode(@"/DataEntry/@SubType").Value;


            // T1-T7
            m_T1 = ParseEventTime(@"/DataEntry/@T1");
            // Each time is missing or malformed independently; that time then stays
            // DateTime.MinValue.
            m_T2 = ParseEventTime(@"/DataEntry/@T2");
            m_T3 = ParseEventTime(@"/DataEntry/@T3");
            m_T4 = ParseEventTime(@"/DataEntry/@T4");
            m_T5 = ParseEventTime(@"/DataEntry/@T5");
            m_T6 = ParseEventTime(@"/DataEntry/@T6");
            m_T7 = ParseEventTime(@"/DataEntry/@T7");


            // T4 is the reference instant for the Sun and Moon positions, and later for the star
            // altitude and the Moon phase.
            xephem.GetSunPosition(m_T4, out m_RASun, out m_DESun);

            xephem.GetMoonPosition(m_T4, out m_RAMoon, out m_DEMoon);

            // Angular distances of the star from the Sun and from the Moon, with the star's RA
            // converted to degrees first.
            m_SunDistance = xephem.Elongation(m_RASun, m_DESun, m_RA * 15, m_DE);
            m_MoonDistance = xephem.Elongation(m_RAMoon, m_DEMoon, m_RA * 15, m_DE);

            // Both satellite numbers use GetSecondSatelite, so each reads the numeral after the
            // last '(' in its name, e.g. "X (III)" gives 3.
            m_Sat1Number = GetSecondSatelite(m_Sat1Name);
            m_Sat2Number = GetSecondSatelite(m_Sat2Name);
        }

        /// <summary>
        /// Reads an "h m s" attribute as a time on the day of m_EventTimeFrom. HTML entities are
        /// decoded and the text is trimmed, then split on spaces. Exactly three integer parts are
        /// required; otherwise the result is DateTime.MinValue.
        /// </summary>
        private DateTime ParseEventTime(string attXPath)
        {
            if (m_XmlDoc.SelectSingleNode(attXPath) != null)
            {
                String s = HttpUtility.HtmlDecode(m_XmlDoc.SelectSingleNode(attXPath).Value).Trim();

                if (!string.IsNullOrEmpty(s))
                {
                    String[] parts = s.Split(new Char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 3)
                    {
                        try
                        {
                            int h = int.Parse(parts[0]);
                            int m = int.Parse(parts[1]);
                            int sec = int.Parse(parts[2]);

                            // Only the date part of m_EventTimeFrom is kept, so the clock starts
                            // at midnight.
                            DateTime zeroTime = new DateTime(m_EventTimeFrom.Year, m_EventTimeFrom.Month, m_EventTimeFrom.Day);
                            // "21 5 30" adds 21 + 5/60 + 30/3600 ≈ 21.0917 hours, giving 21:05:30.
                            // Hours of 24 or more roll into the next day.
                            return zeroTime.AddHours(1.0 * h + 1.0 * m / 60 + 1.0 * sec / 3600);
                        }
                        catch (FormatException)
                        {
                        }
                    }
                }
            }
            return DateTime.MinValue;
        }

        #region IEventEntryHandler Members

        /// <summary>
        /// Always false; ShouldIncludeEvent accordingly sets the asteroidal output to null.
        /// </summary>
        public bool IsAsteroidalEvent
        {
            get { return false; }
        }

        public bool HasCustomFiltering
        {
            get { return true; }
        }

        public string DisplayName
        {
            get { return m_DisplayName; }
        }

        public bool HasOwnerDrawBar
        {
            get { return true; }
        }

        /// <summary>
        /// Adds the two brightnesses as fluxes and turns the sum back into a magnitude. For
        /// example, 5.0 and 5.0 give 5 − 2.5·log10(2) ≈ 4.25. A NaN input gives NaN, which is
        /// recomputed on every read because NaN marks "not cached".
        /// </summary>
        public double CombinedMagnitude
        {
            get
            {
                if (double.IsNaN(m_MagCombined))
                {
                    // http://www.britastro.org/asteroidoccs/JupiterHintsNotes.html

                    m_MagCombined = -2.5 * System.Math.Log10(System.Math.Pow(10, m_Mag1 / -2.5) + System.Math.Pow(10, m_Mag2 / -2.5));
                }
                return m_MagCombined;
            }
        }

        /// <summary>
        /// A fixed share of the maximum duration, in its units: 10% for Jupiter, 20% for Saturn,
        /// 30% otherwise. For example, 120 on Saturn gives 24.
        /// </summary>
        public double ErrorInTime
        {
            get
            {
                if (m_Planet == 5)
                    return 0.1 * m_MaxDur;
                else if (m_Planet == 6)
                    return 0.2 * m_MaxDur;
                else
                    return 0.3 * m_MaxDur;
            }
        }

        public int EventRank
        {
            get { return 100; }
        }

        /// <summary>
        /// Packs planet, both satellite numbers and type into one number: planet·10000 + sat1·100 +
        /// sat2, plus 1 for "ecl" or 2 otherwise. For example, Jupiter, II and III with "ecl" give
        /// 50000 + 200 + 3 + 1 = 50204.
        /// </summary>
        public long ReducedStarNumber
        {
            get
            {
                return m_Planet * 10000 + m_Sat1Number * 100 + m_Sat2Number + ("ecl".Equals(m_Typ) ? 1 : 2);
            }
        }

        public double SunDistance
        {
            get { return m_SunDistance; }
        }

        public double MoonDistance
        {
            get { return m_MoonDistance; }
        }

        public bool HasCustomDetails
        {
            get { return true; }
        }

        /// <summary>
        /// Computed once at T4's Julian date from the Moon position and the body that QuickPlanet
        /// returns for index 3. The angular distance between them sets the illuminated percentage:
        /// 0 at 0 radians, 100 at pi.
        /// </summary>
        public double MoonPhase
        {
            get
            {
                if (double.IsNaN(m_MoonPhase))
                {
                    double raM, dM, parallax, moonLongitude, moonLatitude, elongation, positionAngle;

                    double jdT4 = AstroUtilities.DateTimeToJD(m_T4);

                    AstroUtilities.QuickMoon(jdT4, out raM, out dM, out parallax, out moonLongitude, out moonLatitude);

                    double raPlanet = 0.0, dPlanet = 0.0, degrPlanet = 0.0;
                    AstroUtilities.QuickPlanet(jdT4, 3, true, out raPlanet, out dPlanet, out degrPlanet);

                    AstroUtilities.Distance(raM, dM, raPlanet, dPlanet, out elongation, out positionAngle);

                    // Phase percent from elongation, e.g. elongation = pi/2 radians gives 50.
                    m_MoonPhase = 50.0 * (1 - System.Math.Cos(elongation));
                }
                return m_MoonPhase;
            }
        }

        /// <summary>
        /// Always fills the non-asteroidal positions, then decides visibility for the observer. The
        /// event is rejected when twice the planet separation is below the planet diameter; for
        /// example, separation 10 and diameter 25 give 20 &lt; 25, so it is rejected. NaN values
        /// make that comparison false, so missing attributes never reject here.
        /// </summary>
        public bool ShouldIncludeEvent(double latitude, double longitude, out NonAsteroidalEventPositions nonAsteroidals, out FundamentalPlanPosition asteroidals)
        {
            asteroidals = null;
            nonAsteroidals = new NonAsteroidalEventPositions();
            nonAsteroidals.LatitudeObs = latitude;
            nonAsteroidals.LongitudeObs = longitude;
            nonAsteroidals.EventMidTimeUT = m_T4;
            nonAsteroidals.CentralFPSeparation = m_Separation;

            if (2 * m_PlSepar < m_PlDia)
                return false;

            double raHereFrom = m_RA * 15;
            double dHereFrom = m_DE;
            bool shouldDisplay = false;
            double alt, az;

            // The star altitude is checked at both ends of the event window. The event is shown if
            // either altitude exceeds 5 degrees, and the higher of the two is kept as
            // HighestStarAltitude.
            xephem.AltAzCoords(raHereFrom, dHereFrom, latitude, longitude, m_EventTimeFrom, out alt, out az);
            nonAsteroidals.HighestStarAltitude = alt;
            if (alt > 5.0)
                shouldDisplay = true; // at least some portion of a star is above the horizon

            xephem.AltAzCoords(raHereFrom, dHereFrom, latitude, longitude, m_EventTimeTo, out alt, out az);
            if (alt > nonAsteroidals.HighestStarAltitude)
                nonAsteroidals.HighestStarAltitude = alt;
            if (alt > 5.0)
                shouldDisplay = true; // at least some portion of a star is above the horizon

            // Star altitude and azimuth at T4, and the Sun and Moon altitudes, are filled only for
            // events that will be shown.
            if (shouldDisplay)
            {
                xephem.AltAzCoords(raHereFrom, dHereFrom, latitude, longitude, m_T4, out alt, out az);
                nonAsteroidals.LimitType = 10;
                nonAsteroidals.StarAltitude = alt;
                nonAsteroidals.StarAzimuth = az;

                xephem.AltAzCoords(m_RASun, m_DESun, latitude, longitude, m_T4, out alt, out az);
                nonAsteroidals.SunAltitude = alt;

                xephem.AltAzCoords(m_RAMoon, m_DEMoon, latitude, longitude, m_T4, out alt, out az);
                nonAsteroidals.MoonAltitude = alt;
            }

            return shouldDisplay;
        }

        public bool HasCustomPositionText
        {
            get { return true; }
        }

        public string PositionText
        {
            get
            {
                // The localized template receives the planet name as its only argument.
                return string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.txtMutualEventsInfo"), m_PlanetName);
            }
        }

        public bool HasCustomCaptionText
        {
            get { return true; }
        }

        public string CaptionText
        {
            get
            {
                // The comparison is case-sensitive, unlike the planet name; only exactly "ecl"
                // selects the eclipse template. Both templates get the two satellite names.
                if ("ecl".Equals(m_Typ))
                    return string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.txtCaptionEcl"), m_Sat1Name, m_Sat2Name);

                return string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.txtCaption"), m_Sat1Name, m_Sat2Name);
            }
        }

        public void ShowDetails(IWin32Window parentWindow)
        {
            // Plot data must be decoded before the dialog receives the line array.
            EnsurePlotData();
            frmSatInfo dlg = new frmSatInfo(m_SatPlotData, m_Planet, this);
            dlg.Text = CaptionText;
            dlg.ShowDialog(parentWindow);
        }

        /// <summary>
        /// Decodes RawSatData once, as Base64 then ASCII, and splits it on '\n'. The trailing '\r'
        /// is stripped from each line, so CRLF and LF data give the same lines.
        /// </summary>
        private void EnsurePlotData()
        {
            if (m_SatPlotData == null)
            {
                m_SatPlotData = Encoding.ASCII.GetString(
                    Convert.FromBase64String(
                        m_XmlDoc.SelectSingleNode(@"/DataEntry/@RawSatData").Value)).Split('\n');

                for (int ii = 0; ii < m_SatPlotData.Length; ii++)
                    m_SatPlotData[ii] = m_SatPlotData[ii].TrimEnd('\r');
            }
        }

        /// <summary>
        /// T4 is shown in UT or local time per configuration, as fractional hours. For example,
        /// 14:30:00 gives 14.5, and a maximum duration of 180 seconds gives 3 minutes. The
        /// concatenated names and type are what DrawGraphic searches for satellite numerals.
        /// </summary>
        public void DrawBar(Graphics g, int width, int height)
        {
            DateTime t = OWConfig.Instance.UseUniversalTime ? m_T4 : m_T4.ToLocalTime();
            double time = t.Hour + t.Minute / 60.0 + t.Second / 3600.0;
            double durInMin = m_MaxDur / 60;

            DrawGraphic(g, GetPlotData(), width, height, time, durInMin, m_Sat1Name + m_Typ + m_Sat2Name, m_Planet, 0, 0, OWConfig.Instance.UseUniversalTime, false);
        }

        internal PositionEntry[] GetPlotData()
        {
            EnsurePlotData();

            double observerLatitude = double.Parse(m_SatPlotData[3], CultureInfo.InvariantCulture);

            PositionEntry[] result = new PositionEntry[11];

            for (int ii = 4; ii < 15; ii++)
            {
                string line = m_SatPlotData[ii];
                string[] parts = line.Split(new Char[] { '|' });
                result[ii - 4].moonRadius = double.Parse(parts[0], CultureInfo.InvariantCulture);
                result[ii - 4].penumbralRadius = double.Parse(parts[1], CultureInfo.InvariantCulture);
                result[ii - 4].umbralRadius = double.Parse(parts[2], CultureInfo.InvariantCulture);
                result[ii - 4].dx = double.Parse(parts[3], CultureInfo.InvariantCulture);
                result[ii - 4].dy = double.Parse(parts[4], CultureInfo.InvariantCulture);
            }

            return result;
        }

        /// <summary>
        /// Lays out eleven frames width/11 apart around the centre, with the bottom 25 pixels
        /// reserved for time labels. The scale is 0.75·(height − 25), halved for Jupiter, ×5 for
        /// Saturn and ×10 otherwise. For example, height 125 gives 37.5 for Jupiter, 375 for Saturn
        /// and 750 otherwise.
        /// </summary>
        internal void DrawGraphic(Graphics graphics, PositionEntry[] positions, float width, float height, double time, double durInMin, string evtString, int planetId, int startX, int startY,
            bool universalTime, bool print)
        {
            String[] moonNames = { "", "(I)", "(II)", "(III)", "(IV)", "(V)", "(VI)", "(VII)", "(VIII)" };

            // The night colour scheme swaps both disc brushes for the scheme's own.
            Brush brushSat1 = OWConfig.Instance.ColorScheme == OWConfig.DayNightTheme.Night ?
                OWConfig.Instance.CurrentColorScheme.ShadowBlueBrush : s_BrushSat1;

            Brush brushSat2 = OWConfig.Instance.ColorScheme == OWConfig.DayNightTheme.Night ?
                OWConfig.Instance.CurrentColorScheme.SigmaRedBrush : s_BrushSat2;


            float originalSatSizeInPixels = 1.0f;
            float satSizeInPixels = 1.0f;
            float satDelta = 0;
            float arcSecondsPerPixel = 1;
            float testTime = 1;

            float x = width / 2.0f;
            float y = (height - 25) / 2.0f; // the center

            float edgeOfPlanet = (height - 25) * 0.75f;


            if (planetId == 5)
                edgeOfPlanet /= 2;

            float satDistance = width / 11.0f; // x - distance between major verticals

            switch (planetId)
            {
                case 5:
                    originalSatSizeInPixels = edgeOfPlanet;
                    satDelta = 2;
                    break;
                case 6:
                    originalSatSizeInPixels = 5 * edgeOfPlanet;
                    satDelta = 0.4f;
                    break;
                case 7:
                    originalSatSizeInPixels = 10 * edgeOfPlanet;
                    satDelta = 0.2f;
                    break;
            }

            // For Saturn, "(VI)" found at an index above 0 switches to 2.5× scale. A match at
            // index 0 does not count.
            for (int s = 1; s < 9; s++)
            {
                int ts = evtString.IndexOf(moonNames[s]);

                if ((planetId == 6) & s == 6 & ts > 0)
                {
                    originalSatSizeInPixels = 2.5f * edgeOfPlanet;
                    satDelta = 0.8f;
                }
            }

            satSizeInPixels = originalSatSizeInPixels / arcSecondsPerPixel;
            satDelta *= arcSecondsPerPixel;

            // Printing skips the background fill and draws onto the existing page.
            if (!print)
                graphics.FillRectangle(Brushes.Ivory, startX, startY, startY + width, startX + height);
            
            s_Pen.Color = Color.Gray;
            // The grey line marks the vertical centre that every frame sits on.
            graphics.DrawLine(s_Pen, startX, startY + y, startX + width, startY + y);

            // Frames are one seventh of the duration apart, converted from minutes to days and
            // later multiplied by 24 to get hours. For example, 3.5 minutes gives 0.5 minutes, or
            // 30 seconds, per frame, so the strip spans ±150 seconds around the given time.
            double min = durInMin / 7;
            double timeOffsetStep = min / 1440.0 * testTime;

            // print time verticals 

            int tpos = -5;

            foreach (var pos in positions)
            {
                #region print frame
                double sr = pos.moonRadius;
                double pr = pos.penumbralRadius;
                double ur = pos.umbralRadius;
                double dx = pos.dx;
                double dy = pos.dy;
                // A negative umbral radius is clamped so the umbra ellipse has zero size.
                if (ur < 0)
                    ur = 0;

                s_Pen.Color = Color.Black;

                // The first disc is centred on the frame's point on the centre line. It is filled
                // only on screen, but outlined in both modes.
                float radSatInPixels = (float)(sr * satSizeInPixels);
                if (!print)
                    graphics.FillEllipse(brushSat1, startX + (x + (tpos * satDistance) - radSatInPixels), startY + (y - radSatInPixels), 2 * radSatInPixels, 2 * radSatInPixels);
                graphics.DrawEllipse(print ? Pens.Gray : s_Pen, startX + (x + (tpos * satDistance) - radSatInPixels), startY + (y - radSatInPixels), 2 * radSatInPixels, 2 * radSatInPixels);

                // The penumbra is shifted by (−dx, −dy) times the scale. Because screen y grows
                // downward, a positive dy moves it up.
                radSatInPixels = (float)(pr * satSizeInPixels);
                if (!print)
                    graphics.FillEllipse(Brushes.DarkGray, startX + (x + (tpos * satDistance)
                        - (float)dx * satSizeInPixels - radSatInPixels),
                        startY + (y - (float)dy * satSizeInPixels - radSatInPixels), 2 * radSatInPixels, 2 * radSatInPixels);
                graphics.DrawEllipse(print ? Pens.LightGray: s_Pen, startX + (x + (tpos * satDistance)
                    - (float)dx * satSizeInPixels - radSatInPixels),
                    startY + (y - (float)dy * satSizeInPixels - radSatInPixels), 2 * radSatInPixels, 2 * radSatInPixels);

                // Unlike the other circles, the umbra is filled in print mode too, in dark grey.
                radSatInPixels = (float)(ur * satSizeInPixels);
                graphics.FillEllipse(print? Brushes.DarkGray: brushSat2, startX + (x + (tpos * satDistance)
                    - (float)dx * satSizeInPixels - radSatInPixels),
                    startY + (y - (float)dy * satSizeInPixels - radSatInPixels), 2 * radSatInPixels, 2 * radSatInPixels);
                graphics.DrawEllipse(print? Pens.DarkGray : s_Pen, startX + (x + (tpos * satDistance)
                    - (float)dx * satSizeInPixels - radSatInPixels),
                    startY + (y - (float)dy * satSizeInPixels - radSatInPixels), 2 * radSatInPixels, 2 * radSatInPixels);

                // The dashed line joins the frame centre to the shadow centre. s_Pen is shared, so
                // its dash style is set back to solid right after.
                s_Pen.DashStyle = DashStyle.Dash;
                s_Pen.Color = Color.Chocolate;
                graphics.DrawLine(s_Pen, startX + x + tpos * satDistance, startY + y, startX + (x + (tpos * satDistance))
                    - (float)dx * satSizeInPixels, startY + y - (float)dy * satSizeInPixels);

                s_Pen.DashStyle = DashStyle.Solid;
                // Each frame label is the given time plus tpos steps in hours, passed through
                // xephem.range with 24.0 before formatting.
                double testTimePosition = time + tpos * timeOffsetStep * 24.0;

                xephem.range(ref testTimePosition, 24.0);

                // The label sits 20 pixels left of the frame centre and 16 pixels above the bottom
                // edge. It gets the localized UT suffix only in universal-time mode.
                graphics.DrawString(AstroConvert.ToStringValue(testTimePosition, "HH:MM:SS") + (universalTime ? " " + LanguageManagerFactory.LanguageManager.GetString("UT") : ""),
                    s_Font, print? Brushes.Black: Brushes.DarkSlateGray, startX + x + tpos * satDistance - 20, startY + (height - 16));

                #endregion
                tpos++;
            }
        }

        /// <summary>
        /// Static drawing objects are shared by every instance. s_Pen's colour and dash style are
        /// changed while drawing, so each use sets them first.
        /// </summary>
        private static Pen s_PointerLinePen = new Pen(Color.FromArgb(68, 22, 90));
        private static Brush s_BrushSat1 = new SolidBrush(Color.Honeydew);
        private static Brush s_BrushSat2 = new SolidBrush(Color.FromArgb(255, 244, 245, 255));

        /// <summary>
        /// Matches optional leading whitespace and the first run of digits only.
        /// </summary>
        private static Regex s_ReadNumber = new Regex(@"\s*\d+");
        private static Pen s_Pen = new Pen(Color.Black);
        private static Font s_Font = new Font("Times New Roman", 8);
        private static Font s_FontCourier = new Font("Courier New", 8);

        /// <summary>
        /// Reads the numeral before the first ')', trimming parentheses, spaces and tabs; for
        /// example, "(II) x" gives 2. Substring throws ArgumentOutOfRangeException when there is no
        /// ')'.
        /// </summary>
        internal static int GetFirstSatelite(string eventName)
        {
            int lastParen = eventName.IndexOf(')');
            string moon1 = eventName.Substring(0, lastParen).Trim('(', ')', ' ', '\t');
            return RomanToInt(moon1);
        }

        /// <summary>
        /// Reads the numeral after the last '('; for example, "a (I) b (III)" gives "III)", trimmed
        /// to "III", which is 3. With no '(', the whole trimmed name is used.
        /// </summary>
        internal static int GetSecondSatelite(string eventName)
        {
            int lastParen = eventName.LastIndexOf('(');
            string moon2 = eventName.Substring(lastParen + 1).Trim('(', ')', ' ', '\t');
            return RomanToInt(moon2);
        }

        internal static int RomanToInt(string roman)
        {
            if (roman == "I") return 1;
            if (roman == "II") return 2;
            if (roman == "III") return 3;
            if (roman == "IV") return 4;
            if (roman == "V") return 5;
            if (roman == "VI") return 6;
            if (roman == "VII") return 7;
            if (roman == "VIII") return 8;
            if (roman == "IX") return 9;
            if (roman == "X") return 10;
            if (roman == "XI") return 11;
            if (roman == "XII") return 12;
            if (roman == "XIII") return 13;
            if (roman == "XIV") return 14;
            if (roman == "XV") return 15;
            if (roman == "XVI") return 16;
            if (roman == "XVII") return 17;
            if (roman == "XVIII") return 18;
            if (roman == "XIX") return 19;
            if (roman == "XX") return 20;
            return -1;
        }

        #endregion

        #region IEventEntryHandler Members


        public List<string> LabelsToHide()
        {
            // Returns null rather than an empty list.
            return null;
        }

        #endregion
    }
}
