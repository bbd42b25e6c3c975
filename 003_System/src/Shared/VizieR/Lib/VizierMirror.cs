namespace Shared.VizieR.Lib
{
    /// <summary>
    /// vizier mirrors available for oubtaining star data
    /// </summary>
    public enum VizierMirror
    {
        /// <summary>
        /// Strasbourg, France
        /// </summary>
        France,

        /// <summary>
        /// Boston, USA
        /// </summary>
        USA,

        /// <summary>
        /// Victoria, Canada
        /// </summary>
        Canada,

        /// <summary>
        /// Tokyo, Japan
        /// </summary>
        Japan,

        /// <summary>
        /// New Delhi, India
        /// </summary>
        India,

        /// <summary>
        /// Chinese National Astronomical Observatories, Beijing, China
        /// </summary>
        China,

        /// <summary>
        /// Leicester, UK
        /// </summary>
        UK,

        /// <summary>
        /// Hamilton, Hawaii, USA
        /// </summary>
        Hawaii,

        /// <summary>
        /// Moscow, Russia
        /// </summary>
        Russia
    }
}
