namespace Shared.VizieR.Lib
{
    /// <summary>
    /// used by subsite mirrors
    /// </summary>
    public enum VizierEquinox
    {
        /// <summary>
        /// computes values for the current day
        /// </summary>
        today,
        /// <summary>
        /// computes values for the given year
        /// </summary>
        J2000
    }
}
