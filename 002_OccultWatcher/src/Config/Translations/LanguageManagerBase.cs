using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;

using OccultWatcher.Config.Translations;
using Shared;
using OccultWatcher.Core;

namespace OccultWatcher.Config.Translations {
	/// <summary>
	/// Base class for language resources managers.
	/// </summary>
	internal class LanguageManagerBase : ILanguageManager {
		#region Private Members
		protected bool m_RightToLeft;
		private Dictionary<string, string> m_StringResources = new Dictionary<string, string>();
		protected string m_LanguageName = "N/A";
		private int m_Language = 1;
		private long m_LanguageOrder = -1;
		private string m_XmlFile;
		private object m_SyncRoot = new object();
		#endregion

		#region Constructor
		protected LanguageManagerBase(OWConfig.Language language, long order) {
			m_Language = (int) language;
			m_LanguageOrder = order;
		}
		#endregion

		#region Main resource loading methods
		/// <summary>
		/// Main assembly first, then the additional assembly, so its entries overwrite those with
		/// the same name.
		/// </summary>
		internal void LoadFromEmbeddedResource(string fileName) {
			LoadFromOWEmbeddedResource(fileName);
			if (LanguageManagerFactory.s_AdditionalResourcesAssembly != null) {
				LoadFromLangResEmbeddedResource(fileName);
			}
		}
		
		/// <summary>
		/// Unlike the additional assembly, failures here are not caught.
		/// </summary>
		private void LoadFromOWEmbeddedResource(string fileName) {
			string translationXml = AssemblyHelper.GetEmbededResource("OccultWatcher.Config.Translations", fileName, System.Text.Encoding.UTF8, System.Text.Encoding.UTF8);
			LoadResourcesFromXmlString(translationXml);
		}

		private void LoadFromLangResEmbeddedResource(string fileName) {
			lock (m_SyncRoot) {
				try {
					string translationXml = AssemblyHelper.GetEmbededResource(LanguageManagerFactory.s_AdditionalResourcesAssembly, "OccultWatcher.LangRes.Translations", fileName, System.Text.Encoding.UTF8, System.Text.Encoding.UTF8);
					LoadResourcesFromXmlString(translationXml);
				} catch (MissingMemberException) {
				//	translations not included in language resources
				} catch (Exception ex) {
					// Other failures are traced so the main-assembly translations still stand.
					System.Diagnostics.Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
				}
			}
		}

		private void LoadResourcesFromXmlString(string translationXml) {
			XmlDocument doc = new XmlDocument();
			// Without a resolver no external DTD or entity is fetched while parsing.
			doc.XmlResolver = null;
			doc.LoadXml(translationXml);

			// A root "translated" attribute replaces the display name; entries lacking "name" or
			// "translated" are skipped.
			if (doc.DocumentElement.Attributes["translated"] != null) {
				m_LanguageName = doc.DocumentElement.Attributes["translated"].Value;
			}
			foreach (XmlNode node in doc.SelectNodes("/OWTranslation/T")) {
				if (node.Attributes["name"] != null && node.Attributes["translated"] != null) {
					AddResource(node.Attributes["name"].Value, node.Attributes["translated"].Value);
				}
			}
		}

		/// <summary>
		/// Load language settings from an external xml file.
		/// If the file does no exist the manager will continue to use the
		/// English resources.
		/// </summary>
		/// <param name="xmlFile">The full path to the xml file</param>
		internal void LoadFromXml(string xmlFile) {
			lock (m_SyncRoot) {
				try {
					XmlDocument doc = new XmlDocument();
					doc.XmlResolver = null;
					try {
                        // A missing file is also an IOException, so it ends in the outer catch and
                        // the English entries stay.
                        doc.Load(xmlFile);
					} catch (System.IO.IOException) {
					//	occurs if file is locked
						Thread.Sleep(2000);
						// A second failure reaches the outer catch and is swallowed; XML errors
						// propagate and leave m_XmlFile unchanged.
						doc.Load(xmlFile);	//	give it a second chance, if still fail throw it
					}

					if (doc.DocumentElement.Attributes["translated"] != null) {
						m_LanguageName = doc.DocumentElement.Attributes["translated"].Value;
					}
					if (doc.DocumentElement.Attributes["righttoleft"] != null) {
						// Case-sensitive: only exactly "true" enables it; an absent attribute
						// keeps the previous setting.
						m_RightToLeft = ("true".Equals(doc.DocumentElement.Attributes["righttoleft"].Value));
					}

					foreach (XmlNode node in doc.SelectNodes("/OWTranslation/T")) {
						if (node.Attributes["name"] != null && node.Attributes["translated"] != null) {
							AddResource(node.Attributes["name"].Value, node.Attributes["translated"].Value);
						}
					}
				}
				catch (System.IO.IOException) {
				}
				// Recorded even after an IOException so Reload can retry the file.
				m_XmlFile = xmlFile;
			}
		}

		internal virtual void Reload() {
			// Overlays without clearing, so names dropped from the file keep their earlier values.
			if (m_XmlFile != null) {
				this.LoadFromXml(m_XmlFile);
			}
		}

		internal void SaveXml()
		{
			lock (m_SyncRoot)
			{
				var doc = new XmlDocument();
				XmlElement el = doc.CreateElement("OWTranslation"); 
				doc.AppendChild(el);
				foreach (string key in m_StringResources.Keys)
				{
					XmlElement tel = doc.CreateElement("T");
					el.AppendChild(tel);
					XmlAttribute attr = doc.CreateAttribute("name");
					attr.Value = key;
					tel.Attributes.Append(attr);
					attr = doc.CreateAttribute("english");
					attr.Value = m_StringResources[key];
					tel.Attributes.Append(attr);
					attr = doc.CreateAttribute("translated");
					attr.Value = m_StringResources[key];
					tel.Attributes.Append(attr);
				}
				doc.Save(@"C:\Text.xml");
			}
		}
		#endregion

		#region ILanguageManager overrides
		/// <summary>
		/// Later loads overwrite earlier values, which is how translations replace the English
		/// defaults.
		/// </summary>
		public void AddResource(string name, string value) {
			if (m_StringResources.ContainsKey(name)) {
				m_StringResources[name] = value;
			} else {
				m_StringResources.Add(name, value);
			}
		}

		/// <summary>
		/// Returns the translated string if it exists, or
		/// defaultValue otherwise.
		/// </summary>
		/// <param name="resourceName">The name of the translation needed</param>
		/// <param name="defaultValue">The value if no translation exists</param>
		/// <returns>The translation or defaultValue</returns>
		public string GetString(string resourceName, string defaultValue) {
			// A null resourceName throws ArgumentNullException, which is not caught.
			try {
				return m_StringResources[resourceName];
			} catch (KeyNotFoundException) {
				return defaultValue;
			}
		}

		/// <summary>
		/// Returns the translated string if it exists, or the
		/// original value otherwise.
		/// </summary>
		/// <param name="resourceName">The name of the translation needed</param>
		/// <returns>The translation or the original value</returns>
		public string GetString(string resourceName) {
			try {
				return m_StringResources[resourceName];
			} catch (KeyNotFoundException) {
				return resourceName;
			}
		}

        public string LanguageName
        {
			get {return m_LanguageName;}
		}

        public int Language
        {
			get {return m_Language;}
		}

        public bool RightToLeft
        {
			get {return m_RightToLeft;}
		}

        public long Order
        {
			get {return m_LanguageOrder;}
		}
		#endregion

		#region Helper methods
		protected void LoadEnglishResources() {
			// Clears first so loading starts only from English defaults before any overlay.
			m_StringResources.Clear();
			BaseLanguageResource.Instance.LoadEnglishResources(this);
		}

		/// <summary>
		/// Configures the language's forms right to left order.
		/// </summary>
		/// <param name="rootForm">The root Form the function will iterate it's controlls
		/// and configure the right to left order for them</param>
		public void ConfigureRightToLeft(System.Windows.Forms.Form rootForm) {
 			if (rootForm != null) {
				ConfigureRightToLeftControlRecursive(rootForm);
			}
		}
		/// <summary>
		/// Configures the language's control right to left order.
		/// </summary>
		/// <param name="control">
		/// the control to be configured. Then it iterates though it's sub controlls 
		/// and configues them as well.
		/// </param>
		private void ConfigureRightToLeftControlRecursive(System.Windows.Forms.Control control) {
			// Controls that reject RightToLeft are skipped, but their children are still visited.
			try {
				control.RightToLeft = m_RightToLeft ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No;
			} catch (NotSupportedException) {
			//	ignore
			}
			
			foreach(System.Windows.Forms.Control ctrl in control.Controls) {
				ConfigureRightToLeftControlRecursive(ctrl);
			}
		}

		#endregion

	}
}
