namespace OccultWatcher.Config
{
    /// <summary>
    /// The colour index a camera's magnitude transformation uses; the names are kept in VideoCameras.xml.
    /// </summary>
    public enum MagnitudeColour
    {
        BV,
        JK
    }
}
