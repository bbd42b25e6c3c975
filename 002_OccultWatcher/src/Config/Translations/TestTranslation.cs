/*
 * Builds a language manager that starts from the English resources and then reads
 * TranslationTest.xml from the application's base directory.
 */
using System;
using System.IO;
using System.Resources;

namespace OccultWatcher.Config.Translations
{
    class TestTranslation : LanguageManagerBase
    {
        public static LanguageManagerBase Instance = new TestTranslation();

        public TestTranslation()
            : base(OWConfig.Language.TestTranslation, 100000)
        {
            LoadEnglishResources();

            // The base directory and the file name are joined with a backslash, and GetFullPath
            // normalises the result.
            string fileName = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + @"\TranslationTest.xml");

            LoadFromXml(fileName);
        }

        /// <summary>
        /// The English resources are reloaded before the base reload, so each reload starts from
        /// English again.
        /// </summary>
        internal override void Reload()
        {
            LoadEnglishResources();

            base.Reload();
        }
    }
}
