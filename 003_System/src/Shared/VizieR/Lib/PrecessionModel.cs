namespace Shared.VizieR.Lib
{
    /// <summary>
    /// precession model to be used when computing star's coordinates
    /// </summary>
    public enum PrecessionModel
    {
        /// <summary>
        /// precession model is not known for the star
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// iaU1976 model
        /// </summary>
        IAU1976 = 1,

        /// <summary>
        /// Newcomb's model
        /// </summary>
        Newcomb = 2
    }
}
