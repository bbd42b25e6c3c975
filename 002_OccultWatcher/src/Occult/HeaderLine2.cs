namespace OccultWatcher.Occult
{
    /// <summary>
    /// Second header line of an Occult archive record: the fitted shape of the asteroid.
    /// </summary>
    public class HeaderLine2
    {
        /// <summary>Offset of the fitted centre from the predicted one, km.</summary>
        public double X { get; set; }
        public double Y { get; set; }
        /// <summary>Major and minor axes of the fitted ellipse, km.</summary>
        public double X_Dia { get; set; }
        public double Y_Dia { get; set; }
        /// <summary>Position angle of the ellipse's major axis, degrees.</summary>
        public double PA_Ellipse { get; set; }
        public bool Solve_Circular { get; set; }
        public double AsteroidDiameter { get; set; }
    }
}
