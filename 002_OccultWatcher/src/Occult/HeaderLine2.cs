using System.Xml.Serialization;

namespace OccultWatcher.Occult
{
    /// <summary>
    /// Second header line of an Occult archive record: the fitted shape of the asteroid. As with
    /// HeaderLine1 and 3, the single-letter XML attribute names are the stored keys.
    /// </summary>
    public class HeaderLine2
    {
        /// <summary>Offset of the fitted centre from the predicted one, km.</summary>
        [XmlAttribute("a")]
        public double X { get; set; }
        [XmlAttribute("b")]
        public double Y { get; set; }
        /// <summary>Major and minor axes of the fitted ellipse, km.</summary>
        [XmlAttribute("c")]
        public double X_Dia { get; set; }
        [XmlAttribute("d")]
        public double Y_Dia { get; set; }
        /// <summary>Position angle of the ellipse's major axis, degrees.</summary>
        [XmlAttribute("e")]
        public double PA_Ellipse { get; set; }
        [XmlAttribute("f")]
        public bool Solve_Circular { get; set; }
        [XmlAttribute("g")]
        public double AsteroidDiameter { get; set; }
    }
}
