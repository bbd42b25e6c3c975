/*
 * Builds the Polish language manager: English strings are loaded first as a fallback, then the
 * embedded Polish table and individually added strings are layered on top.
 */
using OccultWatcher.Core;

namespace OccultWatcher.Config.Translations
{
  class Polish : LanguageManagerBase
  {
    internal Polish()
      : base(OWConfig.Language.Polish, 1000)
    {
      LoadEnglishResources();
      AddResource("AboutForm.lblTranslationNote", "Translation to Polish by Adam Nowicki");

      //Call LoadFromEmbeddedResource
      //Then add any value that wasn't translated using AddResource
      LoadFromEmbeddedResource("Polish.bin");

      AddResource("frmChooseEventColumns.clbColumns.24", "Jasność sumaryczna");
    }
    /// <summary>
    /// Created once when the type initialises, and shared by every caller.
    /// </summary>
    public static ILanguageManager Instance = new Polish();
  }

}
