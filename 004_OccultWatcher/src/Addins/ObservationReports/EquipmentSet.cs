namespace OccultWatcher.Addins.ObservationReports
{
	/// <summary>
	/// Observing equipment and site configuration.
	/// </summary>
	internal class EquipmentSet
	{
		#region eq sets handling

		static private EquipmentSet s_NewSet;
		/// <summary>
		/// The static constructor runs once, so every caller of NewSet gets this same shared
		/// instance; it is built read-only, so its setters leave the placeholder as it is.
		/// </summary>
		static EquipmentSet()
		{
			s_NewSet = new EquipmentSet(true);
			// The name is written to the field directly, as the set is read-only.
			s_NewSet.m_ConfigurationName = "< New Configuration >";
		}// EquipmentSet()

		/// <summary>
		/// Placeholder set for creating a new configuration.
		/// </summary>
		public static EquipmentSet NewSet
		{
			get
			{
				return s_NewSet;
			}
		}// NewSet

		#endregion


		/// <summary>
		/// Fixed at construction and never changed, so a set keeps the read-only or editable state
		/// it was created with.
		/// </summary>
		private readonly bool m_IsReadonly;
		/// <summary>
		/// Private constructor.
		/// </summary>
		/// <param name="isReadonly">true for read-only sets.</param>
		private EquipmentSet(bool isReadonly)
		{
			m_IsReadonly = isReadonly;
		}// EquipmentSet()


		/// <summary>
		/// Public constructor, creates new, editable instance.
		/// </summary>
		public EquipmentSet()
			: this(false)
		{
		}// EquipmentSet()


		#region public properties

		public string ConfigurationName
		{
			get
			{
				return m_ConfigurationName;
			}
			set
			{
				// On a read-only set the assignment is silently ignored with no exception, so
				// callers cannot tell from the setter whether a change took effect.
				if (!m_IsReadonly)
				{
					m_ConfigurationName = value;
				}
			}
		}

		public int TelescopeType
		{
			get
			{
				return m_TelescopeType;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_TelescopeType = value;
				}
			}
		}

		public double Aperture
		{
			get
			{
				return m_Aperture;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_Aperture = value;
				}
			}
		}
		public int ApertureUnit
		{
			get
			{
				return m_ApertureUnit;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_ApertureUnit = value;
				}
			}
		}
		public double FocalRatio
		{
			get
			{
				return m_FocalRatio;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_FocalRatio = value;
				}
			}
		}
		public double Magnification
		{
			get
			{
				return m_Magnification;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_Magnification = value;
				}
			}
		}
		public int Timing
		{
			get
			{
				return m_Timing;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_Timing = value;
				}
			}
		}
		public int Method
		{
			get
			{
				return m_Method;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_Method = value;
				}
			}
		}
		public bool IsPermanentSite
		{
			get
			{
				return m_IsPermanentSite;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_IsPermanentSite = value;
				}
			}
		}
		public double Longitude
		{
			get
			{
				return m_Longitude;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_Longitude = value;
				}
			}
		}
		public double Latitude
		{
			get
			{
				return m_Latitude;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_Latitude = value;
				}
			}
		}
		public int Altitude
		{
			get
			{
				return m_Altitude;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_Altitude = value;
				}
			}
		}
		public int AltUnit
		{
			get
			{
				return m_AltUnit;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_AltUnit = value;
				}
			}
		}
		public int AltDatum
		{
			get
			{
				return m_AltDatum;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_AltDatum = value;
				}
			}
		}
		public string NearestTown
		{
			get
			{
				return m_NearestTown;
			}
			set
			{
				if (!m_IsReadonly)
				{
					m_NearestTown = value;
				}
			}
		}

		#endregion

		/// <summary>
		/// Returns the configuration name so list controls display sets by name; this is null for a
		/// set whose name was never assigned.
		/// </summary>
		public override string ToString()
		{
			return ConfigurationName;
		}// ToString()

		#region private fields
		/// <summary>
		/// Reference fields start as null and numeric fields as zero until assigned, so a fresh set
		/// has no name, no town and zero coordinates.
		/// </summary>
		private string m_ConfigurationName;

		private int m_TelescopeType;

		private double m_Aperture;
		private int m_ApertureUnit;
		private double m_FocalRatio;
		private double m_Magnification;

		private int m_Timing;

		private int m_Method;

		private bool m_IsPermanentSite;
		private double m_Longitude;
		private double m_Latitude;
		private int m_Altitude;
		private int m_AltUnit;
		private int m_AltDatum;
		private string m_NearestTown;
		#endregion
	}// class EquipmentSet
}
