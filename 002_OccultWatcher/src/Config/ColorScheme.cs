/*
 * Holds the colors and ready-made GDI+ pens and brushes used to paint shadow paths, sigma lines,
 * stations, weather and altitude graphs, in two built-in schemes (Pastel and Bright) and in
 * schemes built or rebuilt from a CustomColors set. The static Pastel and Bright instances come
 * from the private constructor, and PastelColors is then copied from Pastel to serve as the
 * reference palette for recoloring images. GetColors copies a scheme's colors into a CustomColors,
 * which can be edited and passed to the internal constructor or to Customize to produce new pens
 * and brushes. SetupCustomImages appends nine entries to an ImageList and, for customized schemes,
 * swaps the pastel reference colors in their pixels for the custom ones. A separate static set of
 * pens and brushes maps a 0–9 cloud cover level to a shade.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Text;
using System;

namespace OccultWatcher.Config
{
    /// <summary>
    /// Exposes color schemes
    /// </summary>
	internal class ColorScheme
    {
        /// <summary>
        /// Only Pastel and Bright fill any fields in the private constructor; a scheme built there
        /// with Custom would keep every color empty and every pen and brush null.
        /// </summary>
        internal enum ColorSchemeType
        {
            Pastel, Bright, Custom
        }

        #region private members
        /// <summary>
        /// Colors kept as plain values. The four colors that exist only as pens (central line,
        /// reported positive, miss and failed) live inside their pens and are read back from them
        /// by CustomColors.
        /// </summary>
        private Color m_ShadowBlue;
        private Color m_SigmaRed;
        private Color m_WeatherBackground;
        private Color m_EventBackgroundGreen;
        private Color m_AllEventsBackground;
        private Color m_StationsColor;
        private Color m_StarAltitude;
        private Color m_SunAltitude;

        /// <summary>
        /// The built-in schemes point several of these at shared system Brushes and Pens objects,
        /// while custom schemes create a new GDI+ object for each.
        /// </summary>
        private Brush m_ShadowBlueBrush;
        private Brush m_SigmaRedBrush;
        private Brush m_WeatherBackgroundBrush;
        private Pen m_WeatherBackgroundPen;

        private Pen m_StationsPen;
        private Pen m_CenralLineGreenPen;
        private Pen m_SigmaRedPen;
        private Pen m_ReportedPositivePen;
        private Pen m_ReportedMissPen;
        private Pen m_ReportedFailedPen;

        /// <summary>
        /// Non-null only after the CustomColors constructor or Customize; SetupCustomImages
        /// recolors images only when it is set, so Pastel and Bright leave the generated images
        /// with their original colors.
        /// </summary>
        private CustomColors m_CustomColors;
        #endregion

        #region cloud cover stuff
        /// <summary>
        /// Eleven shades ordered from overcast to clear, shared by every scheme; each pen has a
        /// brush of the identical color at the same step.
        /// </summary>
        internal static Pen CloudOvercastPen = new Pen(Color.FromArgb(248, 248, 248));
        internal static Pen Cloud90PercentPen = new Pen(Color.FromArgb(226, 226, 226));
        internal static Pen Cloud80PercentPen = new Pen(Color.FromArgb(198, 198, 198));
        internal static Pen Cloud70PercentPen = new Pen(Color.FromArgb(171, 242, 242));
        internal static Pen Cloud60PercentPen = new Pen(Color.FromArgb(145, 214, 214));
        internal static Pen Cloud50PercentPen = new Pen(Color.FromArgb(118, 186, 186));
        internal static Pen Cloud40PercentPen = new Pen(Color.FromArgb(88, 154, 224));
        internal static Pen Cloud30PercentPen = new Pen(Color.FromArgb(63, 128, 196));
        internal static Pen Cloud20PercentPen = new Pen(Color.FromArgb(40, 101, 169));
        internal static Pen Cloud10PercentPen = new Pen(Color.FromArgb(18, 77, 142));
        internal static Pen CloudClearPen = new Pen(Color.FromArgb(0, 53, 116));

        internal static Brush CloudOvercastBrush = new SolidBrush(Color.FromArgb(248, 248, 248));
        internal static Brush Cloud90PercentBrush = new SolidBrush(Color.FromArgb(226, 226, 226));
        internal static Brush Cloud80PercentBrush = new SolidBrush(Color.FromArgb(198, 198, 198));
        internal static Brush Cloud70PercentBrush = new SolidBrush(Color.FromArgb(171, 242, 242));
        internal static Brush Cloud60PercentBrush = new SolidBrush(Color.FromArgb(145, 214, 214));
        internal static Brush Cloud50PercentBrush = new SolidBrush(Color.FromArgb(118, 186, 186));
        internal static Brush Cloud40PercentBrush = new SolidBrush(Color.FromArgb(88, 154, 224));
        internal static Brush Cloud30PercentBrush = new SolidBrush(Color.FromArgb(63, 128, 196));
        internal static Brush Cloud20PercentBrush = new SolidBrush(Color.FromArgb(40, 101, 169));
        internal static Brush Cloud10PercentBrush = new SolidBrush(Color.FromArgb(18, 77, 142));
        internal static Brush CloudClearBrush = new SolidBrush(Color.FromArgb(0, 53, 116));

        /// <summary>
        /// Maps a cloud cover level 0–9 to the pen for that tenth: 0 gives CloudClearPen, 4 gives
        /// Cloud40PercentPen, 9 gives Cloud90PercentPen. Any other value, such as 10 or -1, also
        /// lands on Cloud90PercentPen, so CloudOvercastPen is never returned here.
        /// </summary>
        internal static Pen GetPenForCloudCover(int cloudCover)
        {
            if (cloudCover == 0)
                return CloudClearPen;
            else if (cloudCover == 1)
                return Cloud10PercentPen;
            else if (cloudCover == 2)
                return Cloud20PercentPen;
            else if (cloudCover == 3)
                return Cloud30PercentPen;
            else if (cloudCover == 4)
                return Cloud40PercentPen;
            else if (cloudCover == 5)
                return Cloud50PercentPen;
            else if (cloudCover == 6)
                return Cloud60PercentPen;
            else if (cloudCover == 7)
                return Cloud70PercentPen;
            else if (cloudCover == 8)
                return Cloud80PercentPen;
            else if (cloudCover == 9)
                return Cloud90PercentPen;
            else
                return Cloud90PercentPen;
        }

        /// <summary>
        /// Same mapping as GetPenForCloudCover but returning brushes: for example 3 gives
        /// Cloud30PercentBrush, and 9 or any value outside 0–8 gives Cloud90PercentBrush, so
        /// CloudOvercastBrush is never returned here.
        /// </summary>
        internal static Brush GetBrushForCloudCover(int cloudCover)
        {
            if (cloudCover == 0)
                return CloudClearBrush;
            else if (cloudCover == 1)
                return Cloud10PercentBrush;
            else if (cloudCover == 2)
                return Cloud20PercentBrush;
            else if (cloudCover == 3)
                return Cloud30PercentBrush;
            else if (cloudCover == 4)
                return Cloud40PercentBrush;
            else if (cloudCover == 5)
                return Cloud50PercentBrush;
            else if (cloudCover == 6)
                return Cloud60PercentBrush;
            else if (cloudCover == 7)
                return Cloud70PercentBrush;
            else if (cloudCover == 8)
                return Cloud80PercentBrush;
            else if (cloudCover == 9)
                return Cloud90PercentBrush;
            else
                return Cloud90PercentBrush;
        }
        #endregion

        #region public props
        /// <summary>
        /// Used to paint predicited shadow path on the globe.
        /// </summary>
        public Color ShadowBlue
        {
            get { return m_ShadowBlue; }
        }

        /// <summary>
        /// Used to paint sigma lines around the edges of shadow path on the globe.
        /// </summary>
        public Color SigmaRed
        {
            get { return m_SigmaRed; }
        }

        /// <summary>
        /// Used to paint backround when showing Global Weather
        /// </summary>
        public Color WeatherBackground
        {
            get { return m_WeatherBackground; }
        }

        /// <summary>
        /// Used as background for events, when its weater is in acceptable limits
        /// </summary>
        public Color EventBackgroundGreen
        {
            get { return m_EventBackgroundGreen; }
        }

        /// <summary>
        /// Color used to highlight AllEvents-enabled events services entries.
        /// </summary>
        public Color AllEventsBackground
        {
            get { return m_AllEventsBackground; }
        }

        /// <summary>
        /// Primary station color. Can be used to paint background or
        /// outline a station
        /// </summary>
        public Color StationsColor
        {
            get { return m_StationsColor; }
        }

        /// <summary>
        /// Dark yellow-orange color to mark a known star on star altitude
        /// paintning graph.
        /// </summary>
        public Color StarAltitude
        {
            get { return m_StarAltitude; }
        }

        /// <summary>
        /// Dark blue color to mark the Sun on star-sun altitude paintings graph
        /// </summary>
        public Color SunAltitude
        {
            get { return m_SunAltitude; }
        }

        #region GDI+ props

        /// <summary>
        /// GDI+ brush based on the ShadowBlue <see cref="Color"/>
        /// </summary>
        public Brush ShadowBlueBrush
        {
            get { return m_ShadowBlueBrush; }
        }

        /// <summary>
        /// GDI+ brush based on the SigmaRed <see cref="Color"/>
        /// </summary>
        public Brush SigmaRedBrush
        {
            get { return m_SigmaRedBrush; }
        }

        /// <summary>
        /// GDI+ brush based on the WeatherBackground <see cref="Color"/>
        /// </summary>
        public Brush WeatherBackgroundBrush
        {
            get { return m_WeatherBackgroundBrush; }
        }

        /// <summary>
        /// GDI+ pen based on the WeatherBackground <see cref="Color"/>
        /// </summary>
        public Pen WeatherBackgroundPen
        {
            get { return m_WeatherBackgroundPen; }
        }

        /// <summary>
        /// GDI+ pen based on the StationsColor <see cref="Color"/>
        /// </summary>
        public Pen StationsPen
        {
            get { return m_StationsPen; }
        }

        /// <summary>
        /// GDI+ pen based on the CenralLineGreen <see cref="Color"/>
        /// </summary>
        public Pen CenralLineGreenPen
        {
            // There is no matching Color property for the central line; CustomColors reads that
            // color back from this pen's Color.
            get { return m_CenralLineGreenPen; }
        }

        /// <summary>
        /// Predefined GDI+ pen based on the SigmaRed <see cref="Color"/>
        /// </summary>
        public Pen SigmaRedPen
        {
            get { return m_SigmaRedPen; }
        }

        /// <summary>
        /// GDI+ pen to be used to highlight when a station
        /// reported a positive observation (center line)
        /// Based on <see cref="Color">LawnGreen/LimeGreen</see>
        /// </summary>
        public Pen ReportedPositivePen
        {
            get { return m_ReportedPositivePen; }
        }

        /// <summary>
        /// GDI+ pen to highlight when a station reports a miss
        /// </summary>
        public Pen ReportedMissPen
        {
            get { return m_ReportedMissPen; }
        }

        /// <summary>
        /// GDI+ pen to highlight when a station reports a failure/clouds
        /// </summary>
        public Pen ReportedFailedPen
        {
            get { return m_ReportedFailedPen; }
        }

        #endregion
        #endregion

        #region internal/trusted members
        internal CustomColors GetColors()
        {
            // Returns a new CustomColors filled from this scheme's current values, so editing the
            // result changes nothing here until it is passed to Customize or the internal
            // constructor; its ARGB cache starts empty.
            return new CustomColors(this);
        }
        #endregion

        #region dangerous/"unsafe" members

        #region helper properties
        /// <summary>
        /// Http 24bit color representation of the ShadowBlue property
        /// </summary>
        public string ShadowBlueWebColor
        {
            // These web color strings drop the alpha channel: only R, G and B reach
            // ColorToWebColor's output.
            get { return ColorToWebColor(m_ShadowBlue); }
        }
        /// <summary>
        /// Http 24bit color representation of the SigmaRed property
        /// </summary>
        public string SigmaRedWebColor
        {
            get { return ColorToWebColor(m_SigmaRed); }
        }
        /// <summary>
        /// Http 24bit color representation of the StationsColor property
        /// </summary>
        public string StationWebColor
        {
            get { return ColorToWebColor(m_StationsColor); }
        }
        #endregion

        /// <summary>
        /// Builds a lowercase '#rrggbb' string; for example the Pastel weather background (255,
        /// 219, 183) gives '#ffdbb7'.
        /// </summary>
        private string ColorToWebColor(Color color)
        {
            StringBuilder sb = new StringBuilder("#");
            string str = Convert.ToString(color.R, 16);
            // Convert.ToString gives a single digit for values under 16, so a channel of 5 becomes
            // '05' and the result stays seven characters long.
            if (str.Length == 1) str = "0" + str;
            sb.Append(str);
            str = Convert.ToString(color.G, 16);
            if (str.Length == 1) str = "0" + str;
            sb.Append(str);
            str = Convert.ToString(color.B, 16);
            if (str.Length == 1) str = "0" + str;
            sb.Append(str);
            return sb.ToString();
        }
        #endregion

        #region Pastel and Bright color schemes
        /// <summary>
        /// The Pastel color scheme.
        /// See the static <see cref="ColorScheme(ColorScheme.ColorSchemeType)"/> constructor for this
        /// scheme defenition.
        /// </summary>
		public static ColorScheme Pastel = new ColorScheme(ColorSchemeType.Pastel);

        /// <summary>
        /// The Bright color scheme.
        /// See the static <see cref="ColorScheme(ColorScheme.ColorSchemeType)"/> constructor for this
        /// scheme defenition.
        /// </summary>
		public static ColorScheme Bright = new ColorScheme(ColorSchemeType.Bright);

        /// <summary>
        /// Called only by the static Pastel and Bright initializers. Static initializers run in
        /// textual order, and PastelColors copies Pastel, so Pastel must stay declared above
        /// PastelColors or that copy would read a null scheme. The two branches are separate ifs; a
        /// Custom value matches neither and leaves every field at its default.
        /// </summary>
        private ColorScheme(ColorSchemeType scheme)
        {
            if (scheme == ColorSchemeType.Pastel)
            {
                m_ShadowBlue = Color.PaleTurquoise;
                m_SigmaRed = Color.MistyRose;
                m_WeatherBackground = Color.FromArgb(255, 219, 183);
                m_EventBackgroundGreen = Color.Honeydew;
                // The four-argument FromArgb takes alpha first, so this is an opaque (244, 245,
                // 255).
                m_AllEventsBackground = Color.FromArgb(255, 244, 245, 255);
                m_StationsColor = Color.Gray;
                m_StarAltitude = Color.DarkOrange;
                m_SunAltitude = Color.DarkBlue;

                m_ShadowBlueBrush = Brushes.PaleTurquoise;
                m_SigmaRedBrush = Brushes.MistyRose;
                m_WeatherBackgroundBrush = new SolidBrush(Color.FromArgb(255, 219, 183));
                m_WeatherBackgroundPen = new Pen(Color.FromArgb(255, 219, 183));
                m_StationsPen = Pens.Gray;
                m_CenralLineGreenPen = Pens.LimeGreen;
                // In Pastel the sigma pen is built from (255, 209, 204) rather than from the
                // MistyRose SigmaRed color, so SigmaRedPen and SigmaRed differ in this scheme;
                // CustomColors copies SigmaRed from the Color field, not from this pen.
                m_SigmaRedPen = new Pen(Color.FromArgb(255, 209, 204));
                m_ReportedPositivePen = Pens.LimeGreen;
                m_ReportedMissPen = Pens.Red;
                m_ReportedFailedPen = Pens.Black;
            }
            if (scheme == ColorSchemeType.Bright)
            {
                // Bright shares the event, all-events, star and sun colors and the miss and failed
                // pens with Pastel; the shadow, sigma, weather, station and central line colors
                // differ.
                m_ShadowBlue = Color.MediumTurquoise;
                m_SigmaRed = Color.LightCoral;
                m_WeatherBackground = Color.FromArgb(255, 183, 111);
                m_EventBackgroundGreen = Color.Honeydew;
                m_AllEventsBackground = Color.FromArgb(255, 244, 245, 255);
                m_StationsColor = Color.Navy;
                m_StarAltitude = Color.DarkOrange;
                m_SunAltitude = Color.DarkBlue;

                m_ShadowBlueBrush = Brushes.MediumTurquoise;
                m_SigmaRedBrush = Brushes.LightCoral;
                m_WeatherBackgroundBrush = new SolidBrush(Color.FromArgb(255, 183, 111));
                m_WeatherBackgroundPen = new Pen(Color.FromArgb(255, 183, 111));
                m_StationsPen = Pens.Navy;
                m_CenralLineGreenPen = Pens.LawnGreen;
                m_SigmaRedPen = Pens.LightCoral;
                m_ReportedPositivePen = Pens.LawnGreen;
                m_ReportedMissPen = Pens.Red;
                m_ReportedFailedPen = Pens.Black;
            }
        }
        #endregion

        #region custom colour scheme
        internal ColorScheme(CustomColors custom)
        {
            // Every pen and brush here is a new GDI+ object made from the matching field, and
            // storing custom turns on image recoloring. The CustomColors object is held by
            // reference, so later edits to its fields change what SetupCustomColor returns but not
            // the pens and brushes already made.
            m_CustomColors = custom;
            m_ShadowBlue = custom.ShadowBlue;
            m_SigmaRed = custom.SigmaRed;
            m_WeatherBackground = custom.WeatherBackground;
            m_EventBackgroundGreen = custom.EventBackgroundGreen;
            m_AllEventsBackground = custom.AllEventsBackground;
            m_StationsColor = custom.StationsColor;
            m_StarAltitude = custom.StarAltitude;
            m_SunAltitude = custom.SunAltitude;

            m_ShadowBlueBrush = new SolidBrush(custom.ShadowBlue);
            m_SigmaRedBrush = new SolidBrush(custom.SigmaRed);
            m_WeatherBackgroundBrush = new SolidBrush(custom.WeatherBackground);
            m_WeatherBackgroundPen = new Pen(custom.WeatherBackground);
            m_StationsPen = new Pen(custom.StationsColor);
            m_CenralLineGreenPen = new Pen(custom.CenralLineGreen);
            m_SigmaRedPen = new Pen(custom.SigmaRed);
            m_ReportedPositivePen = new Pen(custom.ReportedPositive);
            m_ReportedMissPen = new Pen(custom.ReportedMiss);
            m_ReportedFailedPen = new Pen(custom.ReportedFailed);
        }

        /// <summary>
        /// Applies the custom colors to this scheme, replacing the existing pens and brushes.
        /// </summary>
        /// <param name="custom"></param>
        public void Customize(CustomColors custom)
        {
            // Does on an existing scheme what the internal constructor does on a new one. Each old
            // pen and brush is disposed just before its replacement is assigned, so anyone still
            // holding one of the old objects from a property holds a disposed object. The ARGB
            // cache of custom is not reset here.
            m_CustomColors = custom;
            m_ShadowBlue = custom.ShadowBlue;
            m_SigmaRed = custom.SigmaRed;
            m_WeatherBackground = custom.WeatherBackground;
            m_EventBackgroundGreen = custom.EventBackgroundGreen;
            m_AllEventsBackground = custom.AllEventsBackground;
            m_StationsColor = custom.StationsColor;
            m_StarAltitude = custom.StarAltitude;
            m_SunAltitude = custom.SunAltitude;

            if (m_ShadowBlueBrush != null) m_ShadowBlueBrush.Dispose();
            m_ShadowBlueBrush = new SolidBrush(custom.ShadowBlue);
            if (m_SigmaRedBrush != null) m_SigmaRedBrush.Dispose();
            m_SigmaRedBrush = new SolidBrush(custom.SigmaRed);
            if (m_WeatherBackgroundBrush != null) m_WeatherBackgroundBrush.Dispose();
            m_WeatherBackgroundBrush = new SolidBrush(custom.WeatherBackground);
            if (m_WeatherBackgroundPen != null) m_WeatherBackgroundPen.Dispose();
            m_WeatherBackgroundPen = new Pen(custom.WeatherBackground);
            if (m_StationsPen != null) m_StationsPen.Dispose();
            m_StationsPen = new Pen(custom.StationsColor);
            if (m_CenralLineGreenPen != null) m_CenralLineGreenPen.Dispose();
            m_CenralLineGreenPen = new Pen(custom.CenralLineGreen);
            if (m_SigmaRedPen != null) m_SigmaRedPen.Dispose();
            m_SigmaRedPen = new Pen(custom.SigmaRed);
            if (m_ReportedPositivePen != null) m_ReportedPositivePen.Dispose();
            m_ReportedPositivePen = new Pen(custom.ReportedPositive);
            if (m_ReportedMissPen != null) m_ReportedMissPen.Dispose();
            m_ReportedMissPen = new Pen(custom.ReportedMiss);
            if (m_ReportedFailedPen != null) m_ReportedFailedPen.Dispose();
            m_ReportedFailedPen = new Pen(custom.ReportedFailed);
        }

        /// <summary>
        /// Setup on-the fly generated images to match the pens colors.
        /// </summary>
        /// <param name="images"></param>
        public void SetupCustomImages(ImageList images)
        {
            // there are 18 standard color images, and 9 images to be generated
            while (images.Images.Count > 18)
            {
                // Trims the list back to the 18 standard images so repeated calls do not keep
                // growing it; index 18 is removed on every pass because later images shift down
                // into it.
                images.Images.RemoveAt(18);
            }
            // Appends images 0–8 again as entries 18–26, the slots that the recoloring step below
            // replaces.
            for (int i = 0; i < 9; i++)
            {
                images.Images.Add(images.Images[i]);
            }

            // recolorize to match pens colors
            if (m_CustomColors != null)
            {
                // Runs only for a customized scheme; for Pastel and Bright, entries 18–26 keep the
                // colors of entries 0–8.
                for (int i = 18; i < 27; i++)
                {
                    // Each entry is read, recolored and then written back through the indexer,
                    // which stores the new image in the list.
                    images.Images[i] = SetupImage(images.Images[i]);
                }
            }
        }

        private Image SetupImage(Image img)
        {
            // Changes the bitmap in place and returns it. The loop variable y walks the width and
            // x the height, and GetPixel and SetPixel take them in that order, so y is the
            // horizontal coordinate.
            Bitmap map = img as Bitmap;
            for (int y = 0; y < map.Width; y++)
                for (int x = 0; x < map.Height; x++)
                {
                    Color c = map.GetPixel(y, x);
                    map.SetPixel(y, x, SetupCustomColor(c));
                }
            return map;
        }

        #region cached custom level argbs
        private Color SetupCustomColor(Color org)
        {
            // Compares the whole ARGB value, alpha included, against the static PastelColors
            // palette rather than this scheme's previous colors, so only pixels painted in exact
            // Pastel colors are replaced. Only four colors are mapped: shadow, sigma, reported
            // failed and all-events background; any other pixel, such as the Pastel stations gray,
            // comes back unchanged. Checks run in order, so if two reference colors were equal the
            // earlier match would win.
            int rgb = org.ToArgb();
            if (rgb == PastelColors.ShadowBlueARGB)
                return m_CustomColors.ShadowBlue;
            if (rgb == PastelColors.SigmaRedARGB)
                return m_CustomColors.SigmaRed;
            if (rgb == PastelColors.ReportedFailedARGB)
                return m_CustomColors.ReportedFailed;
            if (rgb == PastelColors.AllEventsBackgroundARGB)
                return m_CustomColors.AllEventsBackground;
            return org;
        }
        #endregion

        /// <summary>
        /// Mutable set of twelve public colors, used both to read a scheme's values out (GetColors,
        /// PastelColors) and to feed new ones in. Four ARGB values are computed lazily and cached,
        /// with -1 marking an empty slot.
        /// </summary>
        internal class CustomColors
        {
            #region custom strings/argbs
            private int m_ShadowBlueARGB = -1;
            private int m_SigmaRedARGB = -1;
            private int m_ReportedFailedARGB = -1;
            private int m_AllEventsBackgroundARGB = -1;

            /// <summary>
            /// Leaves every color at Color.Empty until the public fields are set.
            /// </summary>
            internal CustomColors() { }

            internal CustomColors(ColorScheme scheme)
            {
                // Requires a fully built scheme: four colors are read from pens (central line,
                // positive, miss, failed), so a null pen would throw a NullReferenceException
                // here.
                ShadowBlue = scheme.m_ShadowBlue;
                SigmaRed = scheme.m_SigmaRed;
                CenralLineGreen = scheme.m_CenralLineGreenPen.Color;
                WeatherBackground = scheme.m_WeatherBackground;
                StarAltitude = scheme.m_StarAltitude;
                SunAltitude = scheme.m_SunAltitude;
                StationsColor = scheme.m_StationsColor;
                ReportedPositive = scheme.m_ReportedPositivePen.Color;
                ReportedMiss = scheme.m_ReportedMissPen.Color;
                ReportedFailed = scheme.m_ReportedFailedPen.Color;
                EventBackgroundGreen = scheme.m_EventBackgroundGreen;
                AllEventsBackground = scheme.m_AllEventsBackground;
            }

            #region cached custom level argbs

            internal void ResetARGBCache()
            {
                // Needed after changing ShadowBlue, SigmaRed, ReportedFailed or
                // AllEventsBackground on an object whose ARGB properties were already read;
                // without it they keep returning the old values.
                m_ShadowBlueARGB = -1;
                m_SigmaRedARGB = -1;
                m_ReportedFailedARGB = -1;
                m_AllEventsBackgroundARGB = -1;
            }

            internal int ShadowBlueARGB
            {
                get
                {
                    // Computed on first read and then kept. A color whose ARGB is itself -1 looks
                    // like an empty slot and is simply recomputed on every read.
                    if (m_ShadowBlueARGB == -1)
                        m_ShadowBlueARGB = ShadowBlue.ToArgb();
                    return m_ShadowBlueARGB;
                }
            }

            internal int SigmaRedARGB
            {
                get
                {
                    if (m_SigmaRedARGB == -1)
                        m_SigmaRedARGB = SigmaRed.ToArgb();
                    return m_SigmaRedARGB;
                }
            }

            internal int ReportedFailedARGB
            {
                get
                {
                    if (m_ReportedFailedARGB == -1)
                        m_ReportedFailedARGB = ReportedFailed.ToArgb();
                    return m_ReportedFailedARGB;
                }
            }

            internal int AllEventsBackgroundARGB
            {
                get
                {
                    if (m_AllEventsBackgroundARGB == -1)
                        m_AllEventsBackgroundARGB = AllEventsBackground.ToArgb();
                    return m_AllEventsBackgroundARGB;
                }
            }
            #endregion

            #endregion
            #region public
            /// <summary>
            /// Writes to these fields reach a scheme's pens and brushes only through the internal
            /// constructor or Customize, and the ARGB properties only after ResetARGBCache.
            /// </summary>
            public Color ShadowBlue;
            public Color SigmaRed;
            public Color CenralLineGreen;           
            public Color WeatherBackground;
            public Color EventBackgroundGreen;
            public Color AllEventsBackground;
            public Color StationsColor;
            public Color ReportedPositive;
            public Color ReportedMiss;
            public Color ReportedFailed;
            public Color StarAltitude;
            public Color SunAltitude;

            #endregion
        }
        #endregion

        #region predefined colour schemes
        #region pastel
		/// <summary>
		/// Predefined pastel colors
		/// </summary>
		public static CustomColors PastelColors = new CustomColors(Pastel);
        #endregion
        #endregion
    }
}
