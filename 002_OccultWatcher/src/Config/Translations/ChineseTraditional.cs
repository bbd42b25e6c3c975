using OccultWatcher.Core;

namespace OccultWatcher.Config.Translations
{
    internal class ChineseTraditional : LanguageManagerBase
    {
        public static ILanguageManager Instance = new ChineseTraditional();

        internal ChineseTraditional()
            : base(OWConfig.Language.ChineseTraditional, 300)
        {
            // English first, so keys ChineseTraditional.bin lacks keep their English text.
            LoadEnglishResources();
            LoadFromEmbeddedResource("ChineseTraditional.bin");
        }
    }
}
