/*
 * Describes one prediction feed: its identity, display texts, URLs, script and schema XML,
 * per-language name and description, and where the entry came from. Entries are built from fixed
 * values for the two built-in feeds, from an XML element, by copying another entry, or by
 * deserialization. InitScript attaches the script and schema and takes the version from the
 * script's root element. Update overwrites an entry's data from another entry but keeps its ID,
 * translations and duplicate flag, and the serialized form keeps the scalar fields but not the
 * translations or that flag.
 */
namespace OccultWatcher.Feeds
{
	using System;
	using System.Xml;
	using System.Runtime.Serialization;
	using System.Collections.Generic;
	using Config.Translations;

	[Serializable]
	internal class FeedEntry : ISerializable
	{
		/// <summary>
		/// Readonly, so only constructors set it and Update cannot change it. Zero is the
		/// uncategorized feed's ID, and also what an XML element without an ID attribute gives.
		/// </summary>
		public readonly int ID;

		private int m_Version;
		private string m_Name;
		private string m_ShortName;
		private string m_Title;
		private string m_ScriptName;
		private string m_Description;
		private string m_FeedBaseUrl;
		private string m_FeedUrl;
		private string m_SchemaXml;
		private string m_ScriptXml;
		private string m_Source;
		private string m_Settings;

		#region Translations

		/// <summary>
		/// One language's name and description, found by LangId in NameTranslated and
		/// DescriptionTranslated.
		/// </summary>
		private class TranslatedEntry
		{
			public readonly int LangId;
			public readonly string Name;
			public readonly string Description;

			public TranslatedEntry(int langId, string name, string description)
			{
				this.LangId = langId;
				this.Name = name;
				this.Description = description;
			}
		}
		/// <summary>
		/// Starts as true and is neither serialized nor copied by Update, so a deserialized or
		/// newly copied entry has true.
		/// </summary>
		private bool m_AllowDuplicates = true;

		/// <summary>
		/// Filled only by the XML and internal constructors; Update, copying and serialization do
		/// not carry it over.
		/// </summary>
		private List<TranslatedEntry> m_Translations = new List<TranslatedEntry>();

		#endregion

		#region Properties

		public int Version
		{
			get { return m_Version; }
		}

		public string Source
		{
			get { return this.m_Source; }
			set { this.m_Source = value; }
		}

		public bool AllowDuplicates
		{
			get { return this.m_AllowDuplicates; }
			set { this.m_AllowDuplicates = value; }
		}

		public string Name
		{
			get { return m_Name; }
		}

		public string Title
		{
			get { return m_Title; }
		}

		public string ShortName
		{
			get { return m_ShortName; }
		}

		public string ScriptName
		{
			get { return m_ScriptName; }
		}

		public string Description
		{
			get { return m_Description; }
		}

		public string FeedBaseUrl
		{
			get { return m_FeedBaseUrl; }
		}

		public string FeedUrl
		{
			get { return m_FeedUrl; }
		}

		public string SchemaXml
		{
			get { return m_SchemaXml; }
		}

		public string ScriptXml
		{
			get { return m_ScriptXml; }
		}

		/// <summary>
		/// Returns the first translation whose LangId matches, else the untranslated name, so a
		/// language without a translation falls back without error.
		/// </summary>
		public string NameTranslated(int langId)
		{
			foreach (TranslatedEntry te in m_Translations)
				if (langId == te.LangId) return te.Name;

			return this.m_Name;
		}

		/// <summary>
		/// Same lookup as NameTranslated, applied to the description.
		/// </summary>
		public string DescriptionTranslated(int langId)
		{
			foreach (TranslatedEntry te in m_Translations)
				if (langId == te.LangId) return te.Description;

			return this.m_Description;
		}

		public string Settings
		{
			get { return m_Settings; }
			set {m_Settings = value; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// The title is the display text, so a null Title gives a null string here.
		/// </summary>
		public override string ToString()
		{
			return this.Title;
		}

		#endregion

		#region Initialization

		/// <summary>
		/// Each translation row is {language id, name, description}; o[0] must be a boxed int and
		/// o[1], o[2] strings, or the casts throw. Source is fixed to Embedded, and Version stays 0
		/// until InitScript.
		/// </summary>
		internal FeedEntry(int Id, string scriptName, string feedName, string shortName, string feedTitle, string feedDescr, string feedBaseUrl,
						   string feedUrl, object[][] translation)
		{
			this.ID = Id;
			this.m_ScriptName = scriptName;
			this.m_Name = feedName;
			this.m_ShortName = shortName;
			this.m_Title = feedTitle;
			this.m_Description = feedDescr;
			this.m_FeedBaseUrl = feedBaseUrl;
			this.m_FeedUrl = feedUrl;
			this.m_Source = "Embedded";

			if (translation != null)
				foreach (object[] o in translation)
					m_Translations.Add(new TranslatedEntry((int) o[0], (string) o[1], (string) o[2]));
		}

		/// <summary>
		/// Any missing attribute leaves its field null or 0. If node is null or not an element,
		/// only Source is set. A non-numeric ID, Version or LangId makes int.Parse throw.
		/// </summary>
		public FeedEntry(XmlNode node, string source)
		{
			if (node != null && node is XmlElement)
			{
				XmlElement eNode = node as XmlElement;

				if (eNode.Attributes["ID"] != null)
					this.ID = int.Parse(eNode.Attributes["ID"].Value);
				if (eNode.Attributes["ScriptName"] != null)
					this.m_ScriptName = eNode.Attributes["ScriptName"].Value;
				if (eNode.Attributes["FeedName"] != null)
					this.m_Name = eNode.Attributes["FeedName"].Value;
				// ShortName falls back to FeedName, which may itself be null.
				if (eNode.Attributes["ShortName"] != null)
					this.m_ShortName = eNode.Attributes["ShortName"].Value;
				else
					this.m_ShortName = this.m_Name;
				if (eNode.Attributes["Version"] != null)
					this.m_Version = int.Parse(eNode.Attributes["Version"].Value);
				if (eNode.Attributes["Title"] != null)
					this.m_Title = eNode.Attributes["Title"].Value;
				if (eNode.Attributes["Description"] != null)
					this.m_Description = eNode.Attributes["Description"].Value;
				if (eNode.Attributes["FeedBaseUrl"] != null)
					this.m_FeedBaseUrl = eNode.Attributes["FeedBaseUrl"].Value;
				if (eNode.Attributes["FeedUrl"] != null)
					this.m_FeedUrl = eNode.Attributes["FeedUrl"].Value;
				if (eNode.Attributes["Settings"] != null)
					this.m_Settings = eNode.Attributes["Settings"].Value;

				foreach (XmlNode subNode in eNode.ChildNodes)
				{
					// Only children named exactly Translation are read; other children are
					// ignored.
					if (subNode.Name == "Translation")
					{
						int langId = -1;
						string name = null;
						string description = null;
						if (subNode.Attributes["LangId"] != null)
							langId = int.Parse(subNode.Attributes["LangId"].Value);
						if (subNode.Attributes["Name"] != null)
							name = subNode.Attributes["Name"].Value;
						if (subNode.Attributes["Description"] != null)
							description = subNode.Attributes["Description"].Value;
						// A translation is kept only when all three attributes are present; since
						// -1 marks a missing LangId, an explicit LangId of -1 is dropped too.
						if (langId != -1 && name != null && description != null)
							m_Translations.Add(new TranslatedEntry(langId, name, description));
					}
				}
			}

			this.m_Source = source;
		}

		/// <summary>
		/// ID has to be set here because it is readonly; Update then copies the rest and records
		/// updateSource as the source.
		/// </summary>
		public FeedEntry(FeedEntry copyFrom, string updateSource)
		{
			this.ID = copyFrom.ID;
			this.Update(copyFrom, updateSource);
		}
	 
		/// <summary>
		/// The script must be well-formed XML whose root has a numeric Version attribute, else
		/// LoadXml or the parse throws. Nothing is assigned until the version is parsed, so a
		/// failure leaves the entry unchanged. The schema text is stored as given.
		/// </summary>
		public void InitScript(string scriptXml, string schemaXml)
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(scriptXml);

			this.m_Version = int.Parse(xmlDoc.DocumentElement.Attributes["Version"].Value);

			this.m_ScriptXml = scriptXml;
			this.m_SchemaXml = schemaXml;
		}

		#endregion

		#region Pre-existing Feeds

		private static FeedEntry s_StevePrestonsFeed;
		private static FeedEntry s_UncategorizedFeed;
		private static object s_SyncRoot;

		/// <summary>
		/// Builds the two built-in entries once per application domain; both start with no script,
		/// schema or version.
		/// </summary>
		static FeedEntry()
		{
			s_SyncRoot = new object();

			lock (s_SyncRoot)
			{
				int FeedId = 1;
				const string ScriptName = "Asteroid Occultations";
				const string FeedName = "IOTA Higher Probability Events (Global)";
				const string FeedShortName = "IOTA";
				const string FeedTitle = "IOTA Updates";
				const string FeedDescr =
					"John Smith's predictions from www.occultation-predictions.example. The published predictions are for higher probability events and are computed using recent highly accurate astrometric data. They are generally with very good accuracy, higher probability and small error.";
				const string FeedBaseUrl = "http://www.occultation-predictions.example/";
				const string FeedUrl = "http://www.occultation-predictions.example/";
				// Nine rows, one per bundled language, each in the {language id, name,
				// description} shape that the internal constructor casts.
				object[][] translation = new object[9][];
				translation[0] = new object[3]
				                 	{
				                 		Belarusian.Instance.Language,
				                 		Belarusian.Instance.GetString("Feed.IOTA.Name"),
				                 		Belarusian.Instance.GetString("Feed.IOTA.Description")
				                 	};
				translation[1] = new object[3]
				                 	{
				                 		ChineseTraditional.Instance.Language,
				                 		ChineseTraditional.Instance.GetString("Feed.IOTA.Name"),
				                 		ChineseTraditional.Instance.GetString("Feed.IOTA.Description")
				                 	};
				translation[2] = new object[3]
				                 	{
				                 		ChineseSimplified.Instance.Language,
				                 		ChineseSimplified.Instance.GetString("Feed.IOTA.Name"),
				                 		ChineseSimplified.Instance.GetString("Feed.IOTA.Description")
				                 	};
				translation[3] = new object[3] {Czech.Instance.Language, Czech.Instance.GetString("Feed.IOTA.Name"), Czech.Instance.GetString("Feed.IOTA.Description")};
				translation[4] = new object[3] {French.Instance.Language, French.Instance.GetString("Feed.IOTA.Name"), French.Instance.GetString("Feed.IOTA.Description")};
				translation[5] = new object[3] {German.Instance.Language, German.Instance.GetString("Feed.IOTA.Name"), German.Instance.GetString("Feed.IOTA.Description")};
				translation[6] = new object[3] {Japanese.Instance.Language, Japanese.Instance.GetString("Feed.IOTA.Name"), Japanese.Instance.GetString("Feed.IOTA.Description")};
				translation[7] = new object[3] {Russian.Instance.Language, Russian.Instance.GetString("Feed.IOTA.Name"), Russian.Instance.GetString("Feed.IOTA.Description")};
				translation[8] = new object[3] {Spanish.Instance.Language, Spanish.Instance.GetString("Feed.IOTA.Name"), Spanish.Instance.GetString("Feed.IOTA.Description")};

				s_StevePrestonsFeed = new FeedEntry(FeedId, ScriptName, FeedName, FeedShortName, FeedTitle, FeedDescr, FeedBaseUrl, FeedUrl, translation);

				// ID 0, empty script name, empty texts and no translations.
				s_UncategorizedFeed = new FeedEntry(0, string.Empty, "Uncategorized", "Uncategorized", "Uncategorized", "", "", "", null);
			}
		}

		public static FeedEntry StevePrestonsFeed
		{
			get { return s_StevePrestonsFeed; }
		}

		public static FeedEntry UncategorizedFeed
		{
			get { return s_UncategorizedFeed; }
		}

		#endregion

		#region Update

		/// <summary>
		/// Copies all scalar fields except ID, including the script and schema XML, and sets Source
		/// to updateSource rather than to updateFrom's source.
		/// </summary>
		public void Update(FeedEntry updateFrom, string updateSource)
		{
			this.m_Version = updateFrom.m_Version;
			this.m_Name = updateFrom.m_Name;
			this.m_ShortName = updateFrom.m_ShortName;
			this.m_Title = updateFrom.m_Title;
			this.m_ScriptName = updateFrom.m_ScriptName;
			this.m_Description = updateFrom.m_Description;
			this.m_FeedBaseUrl = updateFrom.m_FeedBaseUrl;
			this.m_FeedUrl = updateFrom.m_FeedUrl;
			this.m_SchemaXml = updateFrom.m_SchemaXml;
			this.m_ScriptXml = updateFrom.m_ScriptXml;
			this.m_Settings = updateFrom.m_Settings;
			this.m_Source = updateSource;
		}

		#endregion

		#region ISerializable Members

		/// <summary>
		/// The first ten keys are required and a missing one throws. The later keys are read inside
		/// try blocks so older streams without them still load: Source defaults to Unknown,
		/// ShortName to Name, Settings to empty.
		/// </summary>
		public FeedEntry(SerializationInfo info, StreamingContext context)
		{
			ID = info.GetInt32("ID");
			m_Version = info.GetInt32("Version");
			m_Name = info.GetString("Name");
			m_Title = info.GetString("Title");
			m_ScriptName = info.GetString("ScriptName");
			m_Description = info.GetString("Description");
			m_FeedBaseUrl = info.GetString("FeedBaseUrl");
			m_FeedUrl = info.GetString("FeedUrl");
			m_SchemaXml = info.GetString("SchemaXml");
			m_ScriptXml = info.GetString("ScriptXml");
			try
			{
				m_Source = info.GetString("Source");
			}
			catch (Exception)
			{
				m_Source = "Unknown";
			}
			try
			{
				// Read and discarded; translations are not restored.
				info.GetString("Translation");
			}
			catch (Exception)
			{
			}
			try
			{
				m_ShortName = info.GetString("ShortName");
			}
			catch (Exception)
			{
				m_ShortName = m_Name;
			}
			try
			{
				m_Settings = info.GetString("Settings");
			}
			catch (Exception)
			{
				m_Settings = string.Empty;
			}
		}

		/// <summary>
		/// Writes the keys the serialization constructor reads. Translation is written as an empty
		/// value only so the key exists.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("ID", ID);
			info.AddValue("Version", m_Version);
			info.AddValue("Name", m_Name);
			info.AddValue("Title", m_Title);
			info.AddValue("ScriptName", m_ScriptName);
			info.AddValue("Description", m_Description);
			info.AddValue("FeedBaseUrl", m_FeedBaseUrl);
			info.AddValue("FeedUrl", m_FeedUrl);
			info.AddValue("SchemaXml", m_SchemaXml);
			info.AddValue("ScriptXml", m_ScriptXml);
			info.AddValue("Source", m_Source);
			info.AddValue("Translation", string.Empty);
			info.AddValue("ShortName", m_ShortName);
			info.AddValue("Settings", m_Settings);
		}

		#endregion
	}
}
