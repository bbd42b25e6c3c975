using System;

namespace OccultWatcher.SavedCoordinatorUsers
{
    /// <summary>
    /// A site kept in coordinatedSites.dat.
    /// </summary>
    [Serializable]
    public class SavedSite
    {
        public string Name;
        public double Longitude;
        public double Latitude;
    }
}
