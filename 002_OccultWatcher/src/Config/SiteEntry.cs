/*
 * Holds one observing site's name, longitude, latitude, display formats and favourite flag, and
 * for a home site a link to the saved site it matches. SavedAsName and ToString read that link,
 * SetSameSiteAs sets it, and IsTheSameSiteAs compares positions rather than names.
 */
using System;

namespace OccultWatcher.Config
{
    /// <summary>
    /// Storage class for site location.
    /// </summary>
    class SiteEntry
    {
        public readonly bool IsHomeSite;

        SiteEntry m_SavedAs;
        public SiteEntry SavedAs
        {
            get { return m_SavedAs; }
        }

        public string SavedAsName
        {
            get
            {
                // With no link the entry's own Name is used; the parameterless constructor links
                // an entry to itself, which gives the same result.
                return (m_SavedAs != null ? m_SavedAs.Name : Name);
            }
        }
        public string Name;

        public double Longitude, Latitude;
        public int LongitudeFormat = 2;
        public int LatitudeFormat = 2;
        public bool FavoriteMobileLocation;

        internal SiteEntry Clone()
        {
            SiteEntry se = new SiteEntry(IsHomeSite);
            if (this.m_SavedAs != null)
            {
                // The link is copied as a reference, so a clone of a self-linked entry points back
                // to the original, not to itself.
                se.m_SavedAs = m_SavedAs;
            }
            se.Name = Name;
            se.Longitude = Longitude;
            se.Latitude = Latitude;
            se.LongitudeFormat = LongitudeFormat;
            se.LatitudeFormat = LatitudeFormat;
            se.FavoriteMobileLocation = FavoriteMobileLocation;

            return se;
        }

        public static SiteEntry Dummy = new SiteEntry();

        internal SiteEntry()
        {
            m_SavedAs = this;
        }
        internal SiteEntry(bool isHomeSite)
        {
            this.IsHomeSite = isHomeSite;
        }

        /// <summary>
        /// Returns the name of the site.
        /// </summary>
        public override string ToString()
        {
            if (IsHomeSite &&
                m_SavedAs != null)
            {
                // Example: a home site named "Current" linked to a saved site "Backyard" shows as
                // "Backyard (Current)".
                return string.Format("{1} ({0})", Name, m_SavedAs.Name);
            }
            else
            {
                return Name;
            }
        }

        internal void SetSameSiteAs(SiteEntry savedSite)
        {
            if (IsHomeSite)
            {
                m_SavedAs = savedSite;
            }
        }

        public bool IsTheSameSiteAs(SiteEntry compareTo)
        {
            return IsTheSameSiteAs(compareTo.Longitude, compareTo.Latitude);
        }
        public bool IsTheSameSiteAs(double longitude, double latitude)
        {
            // Both coordinates must differ by less than 0.00001; 10.000004 against 10.0 counts as
            // the same site.
            return 
                (System.Math.Abs(longitude - Longitude) < 0.00001) &&
                (System.Math.Abs(latitude - Latitude) < 0.00001);
        }
    }
}
