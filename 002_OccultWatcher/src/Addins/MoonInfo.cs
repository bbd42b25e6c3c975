/*
 * Groups three mutable double fields, Altitude, Azimuth and Phase, with no logic.
 */
namespace OccultWatcher.Addins
{
    internal class MoonInfo
    {
        internal double Altitude;
        internal double Azimuth;
        internal double Phase;
    }
}
