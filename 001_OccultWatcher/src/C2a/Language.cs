namespace OccultWatcher.C2a
{
    /// <summary>
    /// Class to manage languages in C2a Add-in.
    /// </summary>
    public class Language
    {
        /// <summary>
        /// The language code for English.
        /// </summary>
        const int LANGUAGE_ENGLISH = 1;

        /// <summary>
        /// The language code for Russian.
        /// </summary>
        const int LANGUAGE_RUSSIAN = 2;

        /// <summary>
        /// The language code for German.
        /// </summary>
        const int LANGUAGE_GERMAN = 3;

        /// <summary>
        /// The language code for French.
        /// </summary>
        const int LANGUAGE_FRENCH = 4;

        /// <summary>
        /// The language code for Spanish.
        /// </summary>
        const int LANGUAGE_SPANISH = 5;

        /// <summary>
        /// The language code for Italian.
        /// </summary>
        const int LANGUAGE_ITALIAN = 6;

        /// <summary>
        /// The language code for Czech.
        /// </summary>
        const int LANGUAGE_CZECH = 7;

        /// <summary>
        /// The language code for Polish.
        /// </summary>
        const int LANGUAGE_POLISH = 8;

        /// <summary>
        /// The language code for Japanese.
        /// </summary>
        const int LANGUAGE_JAPANESE = 9;

        /// <summary>
        /// The language code for Simplified Chinese.
        /// </summary>
        const int LANGUAGE_CHINESE_SIMPLIFIED = 10;

        /// <summary>
        /// The language code for Traditional Chinese.
        /// </summary>
        const int LANGUAGE_CHINESE_TRADITIONAL = 11;

        /// <summary>
        /// The language code for Belarusian.
        /// </summary>
        const int LANGUAGE_BELARUSIAN = 12;

        /// <summary>
        /// The language code for Dutch.
        /// </summary>
        const int LANGUAGE_DUTCH = 13;

        /// <summary>
        /// Identifies current language.
        /// </summary>
        public static int currentLanguage;

        /// <summary>
        /// Constructor. Initialize this object.
        /// </summary>
        public Language()
        {
        }

        /// <summary>
        /// Returns true if current language is French.
        /// </summary>
        /// <returns>True if current language is French.</returns>
        public static bool isLanguageFrench()
        {
            // Only the French code is tested; every other language id, including ones outside the
            // listed constants, gets the same default behaviour.
            if (currentLanguage == LANGUAGE_FRENCH)
            {
                // French Language
                return true;
            }
            return false;
        }

        /// <summary>
        /// Defines the language to be used by the add-in.
        /// </summary>
        /// <param name="languageId">The language code.</param>
        public void SetLanguage(int languageId)
        {
            // The id is stored in a static field, so it applies to every instance and to the
            // static lookups, not just to this object.
            currentLanguage = languageId;
        }

        /// <summary>
        /// Gets the content of a string resource in current language.
        /// </summary>
        /// <param name="resourceName">The name of the string resource.</param>
        /// <param name="defaultValue">The value to use if the resource is not found.</param>
        /// <returns>The string resource.</returns>
        public static string GetResource(string resourceName, string defaultValue)
        {
            // Only this one resource name has a French translation here; any other name returns
            // the caller's default unchanged, whatever the language.
            if (resourceName == "C2A.LabelMapType")
            {
                if (isLanguageFrench())
                {
                    return "Type de la carte :";
                }
                else
                {
                    // In a non-French language the caller's default is used as is, so the default
                    // must already be in the wanted wording.
                    return defaultValue;
                }
            }
            else
            {
                return defaultValue;
            }
        }
    } // class Language
}
