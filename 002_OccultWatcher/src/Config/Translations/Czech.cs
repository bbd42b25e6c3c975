using OccultWatcher.Core;

namespace OccultWatcher.Config.Translations
{
    internal class Czech : LanguageManagerBase
    {
        public static ILanguageManager Instance = new Czech();

        internal Czech()
            : base(OWConfig.Language.Czech, 400)
        {
            // English first, so keys Czech.bin lacks keep their English text.
            LoadEnglishResources();
            LoadFromEmbeddedResource("Czech.bin");
        }
    }
}
