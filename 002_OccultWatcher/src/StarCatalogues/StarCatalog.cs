namespace OccultWatcher.StarCatalogues
{
    /// <summary>
    /// The local star catalogues a <see cref="StarCatalogueFacade"/> can read.
    /// </summary>
    public enum StarCatalog
    {
        UCAC4
    }
}
