using System;
using System.IO;
using System.Linq;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using OccultWatcher.Core;
using Xunit;

namespace Tests
{
    [Collection("OWConfig")]
    public class LanguageTests
    {
        [Fact]
        public void ChosenLanguageFallsBackToEnglishAndTheTestFileOverrides()
        {
            string testFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TranslationTest.xml");
            File.WriteAllText(testFile,
                "<OWTranslation translated=\"Test\"><T name=\"AdvancedForm.Planner.lblHomeSite\" translated=\"Heimstatt\" /></OWTranslation>");
            // An earlier test's first use of the language managers may have built the test
            // translation before this file existed.
            TestTranslation.Instance.Reload();
            try
            {
                OWConfig.Instance.OWLanguage = (int)OWConfig.Language.German;
                ILanguageManager german = LanguageManagerFactory.LanguageManager;
                Assert.Equal((int)OWConfig.Language.German, german.Language);
                Assert.Equal("Deutsch", german.LanguageName);
                Assert.Equal("Cancel", german.GetString("CANCEL"));
                Assert.Equal("Home Site", german.GetString("AdvancedForm.Planner.lblHomeSite"));
                Assert.Equal("no.such.key", german.GetString("no.such.key"));

                OWConfig.Instance.OWLanguage = (int)OWConfig.Language.TestTranslation;
                ILanguageManager test = LanguageManagerFactory.LanguageManager;
                Assert.Equal("Test", test.LanguageName);
                Assert.Equal("Heimstatt", test.GetString("AdvancedForm.Planner.lblHomeSite"));
                Assert.Equal("Cancel", test.GetString("CANCEL"));
            }
            finally
            {
                OWConfig.Instance.OWLanguage = (int)OWConfig.Language.English;
                File.Delete(testFile);
            }
        }

        [Fact]
        public void EveryBuiltInLanguageLoadsAndTheyAreOfferedInOrder()
        {
            ILanguageManager[] languages = LanguageManagerFactory.AvailableLanguages.ToArray();
            Assert.Equal(11, languages.Length);
            Assert.Equal(languages.OrderBy(l => l.Order).Select(l => l.Language), languages.Select(l => l.Language));
            Assert.All(languages, l => Assert.Equal("OK", l.GetString("OK")));
        }
    }
}
