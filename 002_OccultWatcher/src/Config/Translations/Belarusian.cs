using OccultWatcher.Core;

namespace OccultWatcher.Config.Translations
{
    internal class Belarusian : LanguageManagerBase
    {
        public static ILanguageManager Instance = new Belarusian();

        internal Belarusian()
            : base(OWConfig.Language.Belarusian, 100)
        {
            // English first, so keys Belarusian.bin lacks keep their English text.
            LoadEnglishResources();
            LoadFromEmbeddedResource("Belarusian.bin");
        }
    }
}
