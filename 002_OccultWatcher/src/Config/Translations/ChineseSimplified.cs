/*
 * Builds the single Simplified Chinese language manager. It loads the English resources first,
 * adds one about-box note, then loads an embedded resource file.
 */
using System.Resources;
using OccultWatcher.Core;

namespace OccultWatcher.Config.Translations
{
    class ChineseSimplified : LanguageManagerBase
    {
        public static ILanguageManager Instance = new ChineseSimplified();

        internal ChineseSimplified()
            : base(OWConfig.Language.ChineseSimplified, 200)
        {
            LoadEnglishResources();

            AddResource("AboutForm.lblTranslationNote", "Translation to Chinese by Lin Hao");

            LoadFromEmbeddedResource("ChineseSimplified.bin");
        }
    }
}
