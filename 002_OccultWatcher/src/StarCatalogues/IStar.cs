namespace OccultWatcher.StarCatalogues
{
    /// <summary>
    /// A star read from a local catalogue. Magnitudes the catalogue does not give are NaN.
    /// </summary>
    public interface IStar
    {
        double Mag { get; }
        double MagB { get; }
        double MagV { get; }
        double MagR { get; }
        double MagJ { get; }
        double MagK { get; }
        string GetStarDesignation(StarDesignation designation);
    }
}
