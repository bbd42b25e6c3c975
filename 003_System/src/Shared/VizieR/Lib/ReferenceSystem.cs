namespace Shared.VizieR.Lib
{
    /// <summary>
    /// frame system used for computing positions
    /// </summary>
    public enum ReferenceSystem
    {
        /// <summary>
        /// unknown sefrence system
        /// </summary>
        Other = 0,

        /// <summary>
        /// International Celestial Reference Frame (Hipparcos Catalogue). This is the default value for Vizier catalogs
        /// </summary>
        ICRS = 1,

        /// <summary>
        /// FK5-based verion with adjusted designation
        /// </summary>
        FK5BA = 2,

        /// <summary>
        /// FK5-based verion with extended referencing
        /// </summary>
        FK5BXRS = (FK5BA + 1),

        /// <summary>
        /// as FK5BXRS 
        /// </summary>
        FK5FX = (FK5BXRS + 1),

        /// <summary>
        /// <see cref="FK5BA"/>, <see cref="FK5BXRS"/> and <see cref="FK5FX"/> are variants of FK5 
        /// </summary>
        FK5 = FK5BA,

        /// <summary>
        /// FK4, Fourth Fundamental Catalogue
        /// </summary>
        FK4 = (FK5FX + 1),

        /// <summary>
        /// FK3, Third Fundamental Catalogue
        /// </summary>
        FK3 = (FK4 + 1),

        /// <summary>
        /// Principal General Catalogue
        /// </summary>
        PGC,

        /// <summary>
        /// General Catalogue, from Lick Astrographic Observatory
        /// </summary>
        GC,

        /// <summary>
        /// official version of New FK series (N30) published in 2001
        /// </summary>
        N30,

        /// <summary>
        /// NKF (Nomenclature Komission der FK4-Sterne)
        /// </summary>
        NKF,

        /// <summary>
        /// Positions and Proper Motions at Ephemeris Epoch
        /// </summary>
        PPM,

        /// <summary>
        /// FK4 based
        /// </summary>
        Perth70,

        /// <summary>
        /// refined resolution of Astronomische Gesellschaft Katalog 
        /// </summary>
        AGK3R,

        /// <summary>
        /// Astronomische Gesellschaft Katalog
        /// </summary>
        AGK3,

        /// <summary>
        /// Smithsonian Reference System
        /// </summary>
        SRS_FK4,

        /// <summary>
        /// Smithsonian Reference System
        /// </summary>
        SRS_FK5,

        /// <summary>
        /// Carlsberg Meridian Catalog
        /// </summary>
        CPC2,

        /// <summary>
        /// Smithsonian Reference System
        /// </summary>
        IRS_FK4,

        /// <summary>
        /// Smithsonian Reference System
        /// </summary>
        IRS_FK5,

        /// <summary>
        /// Astrographic Catalog Reference System
        /// The Astrographic Catalog of the first epoch is based on The Astrographic Catalogue of Northern and Southern Hemispheres
        /// </summary>
        ACRS,

        /// <summary>
        /// Asto-Geodetic Katalog zweite Version
        /// produced at Pulkovo observatory by calculations from photographic plates
        /// </summary>
        AGK2A,

        /// <summary>
        /// Asto-Geodetic Katalog 
        /// </summary>
        AGK2,

        /// <summary>
        /// Smithsonian Astrophysical Observatory Star Catalog
        /// </summary>
        SAO,
    }
}
