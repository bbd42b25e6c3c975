namespace OccultWatcher.Feeds
{
    /// <summary>
    /// Bodies of the planet-satellite plots. Mars to Neptune carry their order from the Sun, as
    /// the codes SatWatcherHandler gives (5 Jupiter, 6 Saturn); the others take free numbers
    /// below 10.
    /// </summary>
    public enum Planet
    {
        Ceres = 1,
        Pallas = 2,
        Mars = 4,
        Jupiter = 5,
        Saturn = 6,
        Uranus = 7,
        Neptune = 8,
        Comet = 9
    }
}
