using System;
using System.Collections.Generic;
using System.IO;
using OccultWatcher.Config;
using OccultWatcher.StarCatalogues.UCAC4;

namespace OccultWatcher.StarCatalogues
{
    /// <summary>
    /// Region searches in a local star catalogue, in the folder the settings name.
    /// </summary>
    public class StarCatalogueFacade
    {
        private StarCatalog m_Catalog;

        public StarCatalogueFacade(StarCatalog catalog)
        {
            m_Catalog = catalog;
        }

        /// <summary>
        /// True when the folder holds the catalogue's files. A UCAC4 folder holds the zone files
        /// z001 to z900; given the catalogue's root, its u4b sub-folder is taken and path is set
        /// to it.
        /// </summary>
        public static bool IsValidCatalogLocation(StarCatalog catalog, ref string path)
        {
            if (File.Exists(Path.Combine(path, "z001")) && File.Exists(Path.Combine(path, "z900")))
                return true;

            string u4b = Path.Combine(path, "u4b");
            if (File.Exists(Path.Combine(u4b, "z001")) && File.Exists(Path.Combine(u4b, "z900")))
            {
                path = u4b;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The stars of the region (see <see cref="CatalogHelper.GetZones"/>) down to limitMag,
        /// at their positions of the given epoch.
        /// </summary>
        public List<IStar> GetStarsInRegion(double raDeg, double deDeg, double radiusDeg, double limitMag, float epoch)
        {
            List<IStar> stars = new List<IStar>();
            foreach (SearchZone zone in CatalogHelper.GetZones(raDeg, deDeg, radiusDeg))
            {
                foreach (UCAC4Star star in UCAC4Catalogue.GetStarsInZone(OWConfig.Instance.InstumentalMagsLocalUCAC4Path, zone, epoch))
                {
                    if (star.Mag <= limitMag)
                        stars.Add(star);
                }
            }
            return stars;
        }
    }
}
