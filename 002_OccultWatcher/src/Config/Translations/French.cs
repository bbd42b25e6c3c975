/*
 * Builds the French language manager as a static singleton, loading English resources first, then
 * a translation credit string, then the embedded French.bin resource.
 */
using OccultWatcher.Core;

namespace OccultWatcher.Config.Translations
{
    internal class French : LanguageManagerBase
    {
        public static ILanguageManager Instance= new French();

        internal French()
            : base(OWConfig.Language.French,700)
        {
            LoadEnglishResources();
            AddResource("AboutForm.lblTranslationNote", "Translation to French by Alex Martin");
            LoadFromEmbeddedResource("French.bin");
  }
    }
}
