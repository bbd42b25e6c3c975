namespace OccultWatcher.StarCatalogues.UCAC4
{
    /// <summary>
    /// A UCAC4 star as VizieR gives it (catalogue I/322A). Magnitudes not given are NaN.
    /// </summary>
    public class UCAC4OnlineEntry
    {
        /// <summary>The UCAC4 number, e.g. "425-012345".</summary>
        public string StarName;
        /// <summary>The UCAC fit model magnitude.</summary>
        public double fMag = double.NaN;
        public double BMag = double.NaN;
        public double VMag = double.NaN;
        public double JMag = double.NaN;
        public double KMag = double.NaN;
    }
}
