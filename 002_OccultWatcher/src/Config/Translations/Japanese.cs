/*
 * Defines two language managers, each exposed as a static Instance built by a field initializer.
 * English loads the English resources and sets its display name. Japanese loads the English
 * resources first, then a translation note and the strings in the embedded Japanese.bin.
 */
using System.Resources;
using OccultWatcher.Core;
using Shared;

namespace OccultWatcher.Config.Translations
{
  internal class Japanese : LanguageManagerBase
  {
    #region Variables
    public static ILanguageManager Instance = new Japanese();
    #endregion

    #region Methods

    internal Japanese() : base(OWConfig.Language.Japanese, 900)
    {
      this.LoadEnglishResources();
      AddResource("AboutForm.lblTranslationNote", "Translation to Japanese by Hana Sato");
      LoadFromEmbeddedResource("Japanese.bin");
    }
    #endregion
  }

  internal class English: LanguageManagerBase
  {
    #region Variables
    public static ILanguageManager Instance = new English();
    #endregion

    #region Methods

    internal English()
      : base(OWConfig.Language.English, 600)
    {
      m_LanguageName = "English";

      this.LoadEnglishResources();
    }
    #endregion
  }
}
