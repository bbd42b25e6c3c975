/*
 * Checks how strings are picked for the language set in OWConfig.
 * LanguageManagerFactory.LanguageManager is read again after each change of OWLanguage. Keys
 * without a translation come back in English, and unknown keys come back as themselves. The test
 * language reads its strings from TranslationTest.xml beside the binaries. A second test opens the
 * options form and compares the language names it offers.
 */
using System;
using System.IO;
using System.Linq;
using OccultWatcher;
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
            // The translation file is written beside the test binaries, where the test language
            // reads it, and is deleted in finally.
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
                // German answers this key and CANCEL with the English text, the fallback the
                // test's name describes.
                Assert.Equal("Home Site", german.GetString("AdvancedForm.Planner.lblHomeSite"));
                // An unknown key comes back unchanged.
                Assert.Equal("no.such.key", german.GetString("no.such.key"));

                OWConfig.Instance.OWLanguage = (int)OWConfig.Language.TestTranslation;
                ILanguageManager test = LanguageManagerFactory.LanguageManager;
                Assert.Equal("Test", test.LanguageName);
                Assert.Equal("Heimstatt", test.GetString("AdvancedForm.Planner.lblHomeSite"));
                // Keys the test file does not name still resolve to English.
                Assert.Equal("Cancel", test.GetString("CANCEL"));
            }
            finally
            {
                // Leaves the shared config on English, whatever it held before.
                OWConfig.Instance.OWLanguage = (int)OWConfig.Language.English;
                File.Delete(testFile);
            }
        }

        /// <summary>
        /// Options offers every built-in language by its own name (the root attribute of its
        /// translation table), in the languages' order.
        /// </summary>
        [Fact]
        public void EveryBuiltInLanguageLoadsAndTheyAreOfferedInOrder()
        {
            // Reloads the saved settings before the form is built, replacing what earlier tests
            // set in the singleton.
            OWConfig.Instance.Load();
            using (frmOptions frm = new frmOptions())
            {
                Assert.Equal(new[] { "Беларуская", "简体中文", "繁體中文", "Čeština", "English", "Français", "Deutsch", "日本語", "Polski", "Русский", "Español" },
                    frm.cbLanguage.Items.Cast<object>().Select(l => frm.cbLanguage.GetItemText(l)));
            }
        }
    }
}
