/*
 * Builds the single Russian language manager. It loads the English resources, adds an about-box
 * note and Cyrillic compass abbreviations, then loads an embedded resource file.
 */
using System.Resources;
using OccultWatcher.Core;

namespace OccultWatcher.Config.Translations
{
    class Russian : LanguageManagerBase
    {
        public static ILanguageManager Instance = new Russian();

        internal Russian()
            : base(OWConfig.Language.Russian, 1100)
        {
            LoadEnglishResources();

            AddResource("AboutForm.lblTranslationNote", "Translation to Russian by Oleg Marin");

            // Each of the eight direction keys gets its Cyrillic abbreviation before the embedded
            // resource is read.
            AddResource("direction.N", "С");
            AddResource("direction.NE", "СВ");
            AddResource("direction.E", "В");
            AddResource("direction.SE", "ЮВ");
            AddResource("direction.S", "Ю");
            AddResource("direction.SW", "ЮЗ");
            AddResource("direction.W", "З");
            AddResource("direction.NW", "СЗ");

            LoadFromEmbeddedResource("Russian.bin");
        }
    }
}
