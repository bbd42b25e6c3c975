/*
 * Holds the regular-expression pattern strings for reading labelled values out of text, as static
 * fields that stay null until LoadCustomParserEntries fills them from a registry key. Each field
 * takes the string stored under the value name that matches the field's name, or a built-in
 * default pattern when that name is absent. Most fields come in pairs. The first default matches a
 * label together with its value, and the "2" default matches only the bare value.
 */
using Microsoft.Win32;

namespace OccultWatcher.LinOccult
{
    class LinOccParserConfig
    {
        /// <summary>
        /// Set to true as the first step of loading. It therefore means loading has run, not that
        /// the key actually overrode any default.
        /// </summary>
        public static bool HasCustomConfig = false;
        public static string AsteroidRegex;
        public static string AsteroidRegex2;
        public static string StarRegex;
        public static string StarRegex2;
        public static string MVRegex;
        public static string MVRegex2;
        public static string StarRARegex;
        public static string StarRARegex2;
        public static string StarDERegex;
        public static string StarDERegex2;
        public static string DiameterRegex;
        public static string DiameterRegex2;
        public static string MaxDurRegex;
        public static string MaxDurRegex2;
        public static string AstMagRegex;
        public static string AstMagRegex2;
        public static string DeltaRegex;
        public static string DeltaRegex2;
        public static string UncertaintyRegex;
        public static string UncertaintyRegex2;
        public static string UncertaintyRegex3;
        public static string SunDistRegex;
        public static string SunDistRegex2;
        public static string MoonDistRegex;
        public static string MoonDistRegex2;
        public static string MoonPhaseRegex;
        public static string MoonPhaseRegex2;
        public static string DateTimeRegex;

        /// <summary>
        /// GetValue returns the given default only when the value name is missing. The string cast
        /// throws InvalidCastException if a value is stored as a non-string kind such as a DWORD. A
        /// null key fails at the first GetValue, after HasCustomConfig has already been set to
        /// true.
        /// </summary>
        public static void LoadCustomParserEntries(RegistryKey linOccParserKey)
        {
            HasCustomConfig = true;
            AsteroidRegex = (string)linOccParserKey.GetValue("AsteroidRegex", "Asteroid:\\s*.+");
            AsteroidRegex2 = (string)linOccParserKey.GetValue("AsteroidRegex2", "\\s.+");
            StarRegex = (string)linOccParserKey.GetValue("StarRegex", "Star:\\s*.+Mv\\s*=");
            StarRegex2 = (string)linOccParserKey.GetValue("StarRegex2", "\\s.+[^(Mv\\s*=)]");
            // On "Mv = -12.3" the first default matches the whole text, and MVRegex2 applied to
            // that match yields "-12.3". The leading \-* allows a minus sign.
            MVRegex = (string)linOccParserKey.GetValue("MVRegex", "Mv\\s*=\\s*\\-*[\\d\\.]+");
            MVRegex2 = (string)linOccParserKey.GetValue("MVRegex2", "\\-*[\\d\\.]+");
            StarRARegex = (string)linOccParserKey.GetValue("StarRARegex", "RA\\s*=\\s*[\\d\\.]+\\s*Dec");
            StarRARegex2 = (string)linOccParserKey.GetValue("StarRARegex2", "[\\d\\.]+");
            // Unlike the RA pattern, this default needs a line feed directly after the number, so
            // it only matches a value that ends its line.
            StarDERegex = (string)linOccParserKey.GetValue("StarDERegex", "Dec\\s*=\\s*\\-*[\\d\\.]+\\n");
            StarDERegex2 = (string)linOccParserKey.GetValue("StarDERegex2", "\\-*[\\d\\.]+");
            DiameterRegex = (string)linOccParserKey.GetValue("DiameterRegex", "Diameter\\s*=\\s*[\\d\\.]+");
            DiameterRegex2 = (string)linOccParserKey.GetValue("DiameterRegex2", "[\\d\\.]+");
            MaxDurRegex = (string)linOccParserKey.GetValue("MaxDurRegex", "MaxDuration\\s*=\\s*[\\d\\.]+\\n");
            MaxDurRegex2 = (string)linOccParserKey.GetValue("MaxDurRegex2", "[\\d\\.]+");
            AstMagRegex = (string)linOccParserKey.GetValue("AstMagRegex", "Brightness\\s*=\\s*\\-*[\\d\\.]+");
            AstMagRegex2 = (string)linOccParserKey.GetValue("AstMagRegex2", "\\-*[\\d\\.]+");
            DeltaRegex = (string)linOccParserKey.GetValue("DeltaRegex", "Delta\\s*=\\s*[\\d\\.]+");
            DeltaRegex2 = (string)linOccParserKey.GetValue("DeltaRegex2", "[\\d\\.]+");
            // On "Uncertainty = 0.5 (12)" the first default matches the whole text, including any
            // trailing whitespace or newlines. UncertaintyRegex2 then finds "0.5" first, and
            // UncertaintyRegex3 finds "(12)".
            UncertaintyRegex = (string)linOccParserKey.GetValue("UncertaintyRegex", "Uncertainty\\s*=\\s*[\\d\\(\\)\\.\\s]+");
            UncertaintyRegex2 = (string)linOccParserKey.GetValue("UncertaintyRegex2", "[\\d\\.]+");
            UncertaintyRegex3 = (string)linOccParserKey.GetValue("UncertaintyRegex3", "\\(\\s*\\d+\\s*\\)");
            SunDistRegex = (string)linOccParserKey.GetValue("SunDistRegex", "Sun dist\\s*=\\s*[\\d\\.]+");
            SunDistRegex2 = (string)linOccParserKey.GetValue("SunDistRegex2", "[\\d\\.]+");
            MoonDistRegex = (string)linOccParserKey.GetValue("MoonDistRegex", "Moon dist\\s*=\\s*[\\d\\.]+");
            MoonDistRegex2 = (string)linOccParserKey.GetValue("MoonDistRegex2", "[\\d\\.]+");
            MoonPhaseRegex = (string)linOccParserKey.GetValue("MoonPhaseRegex", "Moon phase\\s*=\\s*[\\d\\.]+");
            MoonPhaseRegex2 = (string)linOccParserKey.GetValue("MoonPhaseRegex2", "[\\d\\.]+");
            // The default expects four, two and two digits separated by slashes, one whitespace
            // character, and then three two-digit groups separated by colons.
            DateTimeRegex = (string)linOccParserKey.GetValue("DateTimeRegex", "\\d\\d\\d\\d/\\d\\d/\\d\\d\\s\\d\\d:\\d\\d:\\d\\d");
        }
    }
}
