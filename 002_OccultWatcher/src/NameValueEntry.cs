namespace OccultWatcher {
	public class NameValueEntry {
		private string m_Name;
		private string m_Value;
		
		/// <summary>
		/// Holds the name (the key)
		/// </summary>
		public string Name {
			get {return m_Name;}
		}
		
		/// <summary>
		/// The value of the name-value entry.
		/// </summary>
		public string Value {
			get {return m_Value;}
		}

		/// <summary>
		/// Leaves Name and Value null; neither can be set afterwards.
		/// </summary>
		public NameValueEntry() {
		}

		public NameValueEntry(string name, string value) {
			m_Name = name;
			m_Value = value;
		}
	}
}
