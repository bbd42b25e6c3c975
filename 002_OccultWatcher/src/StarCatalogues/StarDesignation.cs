namespace OccultWatcher.StarCatalogues
{
    /// <summary>
    /// The catalogue whose number <see cref="IStar.GetStarDesignation"/> gives.
    /// </summary>
    public enum StarDesignation
    {
        UCAC4
    }
}
