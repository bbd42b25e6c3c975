namespace Shared.VizieR.Lib
{
	/// <summary>
	/// One star row from a VizieR catalogue. Numbers are kept as the catalogue gives them, so read
	/// them only together with the matching unit_ and desc_ strings and the Epoch, Equinox and
	/// System fields. Example: pmRA 10 with unit mas/cy means 0.1 mas/yr. An Equinox of 1950.0 is
	/// below 1984.0, so it is Besselian; 2000.0 is Julian. All fields are public and nothing checks
	/// them.
	/// </summary>
	public class StarEntry
	{
		public CatalogConfigEntry CatalogParserInfo;
		/*
		 * Star-Name on VizieR WEB site.
		 * Shown in headline when choosing a catalog.
		 */
		public string StarName;
		/// <summary>
		/// Kept apart from CatalogId, which holds one of these two names.
		/// </summary>
		public string CatalogName;
		public string DataSetName;

		/*
		 * The catalog Id either catalog Name of a dataSetName
		 */
		public string CatalogId;
		
		/*			
		 * flag determines whether whole catalog worked 
		 * normally	- i.e. no parsing-errors-> true
		 *			otherwise			      -> false
		 */
		public bool CatalogOutputIsTested;



		/*
		   Epoch of Observation in Julian Years
		 */
		public double EpochRA;

		/*
		   Epoch of Observation in Julian Years
		 */
		public double EpochDE;

		/*
		   Equinox in Julian Years, Besselian year if less than 1984.0
		 */
		public double Equinox;

		/*
		   Reference system J2000, fk4, ...
		 */
		public ReferenceSystem System;




		/*
		 * values of standard VizieR-catalog-config
		 */

		/*
		   Right Ascension in HH MM SS.ss;for output only.
		 */
		public double RAJ2000_2000;
		/*
		   Declination in DD MM SS in J2000 reference system;for output only.
		 */
		public double DEJ2000_2000;

		/*
		  original    Right Ascension corresponding to Eoch and Equinox
		 */
		public double RACat;

		/*
		  original    Declination corresponding to Eoch and Equinox
		 */
		public double DECat;

		/*
		   Relative proper motion in right ascension 
		 */
		public double pmRA;

		/*
		   Relative proper motion in declination 
		 */
		public double pmDEC;
		/*
		   mean error on RA RACat.
		 */
		public double e_RA;

		/*
		   mean error on DEC DECat.
		 */
		public double e_DEC;

		/*
		   mean error on pmRA 
		 */
		public double e_pmRA;

		/*
		   mean error on pmDEC 
		 */
		public double e_pmDEC;

		/*
		   Units for RA (all decimal values);hours,deg,rad	 
		 */
		public string unit_RA;
		/*
		   Units for DE;deg,rad 
		 */
		public string unit_DEC;

		/*
		   Unit pmRA;mas/yr,mas/cy 
		 */
		public string unit_pmRA;

		/*
		   Unit pmDEC;mas/yr,mas/cy 
		 */
		public string unit_pmDEC;

		/*
		   Units for e_RA (all decimal values);mas,0.1mas,rad	 
		 */
		public string unit_e_RA;

		/*
		   Units for e_DE (all decimal values);mas,0.1mas,rad	 
		 */
		public string unit_e_DEC;

		/*
		   Unit e_pmRA;mas/yr,mas/cy 
		 */
		public string unit_e_pmRA;

		/*
		   Unit e_pmDEC;mas/yr,mas/cy 
		 */
		public string unit_e_pmDEC;

		/*
		   unit for columns EpochRA 
		 */
		public string unit_EpochRA;

		/*
		   unit for columns EpochDE 
		 */
		public string unit_EpochDE;

		/*
		   Description of RACat 
		 */
		public string desc_RACat;

		/*
		   Description of  DECat 
		 */
		public string desc_DECat;

		/*
		   Description of RAJ2000_2000 
		 */
		public string desc_RAJ2000_2000;

		/*
		   Description of DEJ2000_2000 
		 */
		public string desc_DEJ2000_2000;

		/*
		   Description of pmRA 
		 */
		public string desc_pmRA;

		/*
		   Description of pmDEC 
		 */
		public string desc_pmDEC;

		/*
		   Description of e_RA 
		 */
		public string desc_e_RA;

		/*
		   Description of e_DEC 
		 */
		public string desc_e_DEC;

		/*
		   Description of e_pmRA 
		 */
		public string desc_e_pmRA;

		/*
		   Description of e_pmDEC 
		 */
		public string desc_e_pmDEC;

		/*
		   description of columns EpochRA 
		 */
		public string desc_EpochRA;

		/*
		   description of columns EpochDE 
		 */
		public string desc_EpochDE;
	}

  
}
