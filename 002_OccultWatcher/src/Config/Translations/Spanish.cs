using OccultWatcher.Core;

namespace OccultWatcher.Config.Translations
{
    internal class Spanish : LanguageManagerBase
    {
        public static ILanguageManager Instance = new Spanish();

        internal Spanish()
            : base(OWConfig.Language.Spanish, 1200)
        {
            // English first, so keys Spanish.bin lacks keep their English text.
            LoadEnglishResources();
            LoadFromEmbeddedResource("Spanish.bin");
        }
    }
}
