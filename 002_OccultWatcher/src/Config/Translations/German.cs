using OccultWatcher.Core;
using OccultWatcher.Config.Translations;

namespace OccultWatcher.Config.Translations {
	/// <summary>
	/// This class handles German based resources managment.
	/// </summary>
	internal class German : LanguageManagerBase {
		#region Static Members
		public static ILanguageManager Instance = new German();
		#endregion

		#region Constructor
		/// <summary>
		/// Initializes a new German instance.
		/// </summary>
		internal German() : base(OWConfig.Language.German, 800) {
			// English defaults first; the note and embedded translations overwrite matching names.
			LoadEnglishResources();
			AddResource("AboutForm.lblTranslationNote", "Translation to German by Jan Beispiel");
			LoadFromEmbeddedResource("German.bin");
			// Set last so it overrides any root "translated" attribute in German.bin.
			m_LanguageName = "Deutsch";
		}
		#endregion
	}
}
