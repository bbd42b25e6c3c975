namespace OccultWatcher.Math
{
    /// <summary>
    /// Chances from a normally distributed cross-track error of the predicted path.
    /// </summary>
    internal static class NormalPDF
    {
        /// <summary>
        /// Chance that a site at the given distance from the predicted centre line sees the
        /// occultation, when the true centre line lies off by an error of standard deviation
        /// sigma (same units as distance and the full path width). 0..1.
        /// </summary>
        public static double SingleObserverProbability(double distance, double pathWidth, double sigma)
        {
            return CumulativeNormal((distance + pathWidth / 2) / sigma) - CumulativeNormal((distance - pathWidth / 2) / sigma);
        }

        /// <summary>
        /// The chance, in percent, of an occultation on the centre line, from sigma over the
        /// path width.
        /// </summary>
        public static int GetEventRank(double sigmaOverPathWidth)
        {
            return (int)System.Math.Round(100 * SingleObserverProbability(0, 1, sigmaOverPathWidth));
        }

        private static double CumulativeNormal(double x)
        {
            return 0.5 * (1 + Erf(x / System.Math.Sqrt(2)));
        }

        /// <summary>
        /// Abramowitz and Stegun 7.1.26, error below 1.5e-7.
        /// </summary>
        private static double Erf(double x)
        {
            var t = 1 / (1 + 0.3275911 * System.Math.Abs(x));
            var y = 1 - ((((1.061405429 * t - 1.453152027) * t + 1.421413741) * t - 0.284496736) * t + 0.254829592) * t * System.Math.Exp(-x * x);
            return x < 0 ? -y : y;
        }
    }
}
