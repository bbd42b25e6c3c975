namespace Shared.VizieR.Lib
{
    /// <summary>
    /// Tells which catalogue's output a <see cref="StarEntry"/> was read from.
    /// </summary>
    public class CatalogConfigEntry
    {
        public string CatalogName;

        public CatalogConfigEntry(string catalogName)
        {
            CatalogName = catalogName;
        }
    }
}
