/*
 * Builds, once per process, a list of translation managers: the built-in languages plus any
 * ILanguageManager types found in an optional OccultWatcher.LangRes.dll beside the executable,
 * sorted with the comparer from BaseLanguageResource.Instance. LanguageManager returns the manager
 * for OWConfig.Instance.OWLanguage and caches it until that setting changes. When nothing matches,
 * it falls back to English.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using OccultWatcher.Core;

namespace OccultWatcher.Config.Translations
{
	internal class LanguageManagerFactory
	{
		private static ILanguageManager s_CurrLangMngr = null;
		private static int s_CurrLanguage = 1;
		internal static Assembly s_AdditionalResourcesAssembly = null;
		/// <summary>
		/// Keyed by Language, so Add throws on a second manager with the same language; the inner
		/// catch traces that error and skips it.
		/// </summary>
		private static Dictionary<int, ILanguageManager> s_AdditionalLanguages = new Dictionary<int, ILanguageManager>();
		private static object s_SyncRoot = new object();
		private static List<ILanguageManager> s_Languages = new List<ILanguageManager>();

		static LanguageManagerFactory()
		{
			lock (s_SyncRoot)
			{
				try
				{
					string assemblyName = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "\\OccultWatcher.LangRes.dll");
					if (File.Exists(assemblyName))
					{
						s_AdditionalResourcesAssembly = Assembly.Load("OccultWatcher.LangRes");
						Type[] types = s_AdditionalResourcesAssembly.GetTypes();
						if (types.Length > 0)
						{
							IBaseLanguageResource baseLanguageRes = BaseLanguageResource.Instance;
							foreach (Type t in types)
							{
								if (!t.IsAbstract)
								{
									try
									{
										Type iLangType = t.GetInterface("OccultWatcher.Core.ILanguageManager");
										if (iLangType != null)
										{
											// The type needs a constructor taking one
											// IBaseLanguageResource; otherwise the exception is
											// traced and the type skipped.
											object o = Activator.CreateInstance(t, new object[] { baseLanguageRes });
											ILanguageManager lm = o as ILanguageManager;
											if (lm != null)
												s_AdditionalLanguages.Add(lm.Language, lm);
										}
									}
									catch (Exception x)
									{
										System.Diagnostics.Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(x));
									}
								}
							}
						}
					}
				}
				catch
				{
					// Managers already collected before the failure stay in s_AdditionalLanguages
					// and are still added to the list below.
					s_AdditionalResourcesAssembly = null;
				}

				s_Languages.Add(new Belarusian());
				s_Languages.Add(new ChineseTraditional());
				s_Languages.Add(new ChineseSimplified());
				s_Languages.Add(new Czech());
				s_Languages.Add(new German());
				s_Languages.Add(English.Instance);
				s_Languages.Add(new French());
				s_Languages.Add(new Japanese());
				s_Languages.Add(new Polish());
				s_Languages.Add(new Russian());
				s_Languages.Add(new Spanish());

				foreach (ILanguageManager lm in s_AdditionalLanguages.Values)
					s_Languages.Add(lm);

				s_Languages.Sort((IComparer<ILanguageManager>)BaseLanguageResource.Instance);
			}
		}

		internal static ILanguageManager LanguageManager
		{
			get
			{
				// Re-resolves on first use and whenever the configured language differs from the
				// cached number.
				if (s_CurrLangMngr == null || s_CurrLanguage != OWConfig.Instance.OWLanguage)
				{
					s_CurrLanguage = OWConfig.Instance.OWLanguage;
					s_CurrLangMngr = (ILanguageManager)English.Instance;

					// Uses TranslationTest.xml when present, otherwise English stays selected; if
					// TestTranslation.Instance throws, the cached number becomes 1 while the
					// manager stays English.
					if (s_CurrLanguage == 0) //Test language
					{
						string trFile = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "\\TranslationTest.xml");
						if (File.Exists(trFile))
						{
							try
							{
								s_CurrLangMngr = (ILanguageManager)TestTranslation.Instance;
							}
							catch (Exception)
							{
								s_CurrLanguage = 1;
							}
						}
					}
					else
					{
						// Linear search over the sorted list; if no language matches, English
						// stays selected.
						foreach (ILanguageManager lm in s_Languages)
						{
							if (lm.Language == s_CurrLanguage)
							{
								s_CurrLangMngr = lm;
								break;
							}
						}
					}
				}

				return s_CurrLangMngr;
			}
		}

		internal static IEnumerable<ILanguageManager> AvailableLanguages
		{
			get { return s_Languages; }
		}
	}
}
