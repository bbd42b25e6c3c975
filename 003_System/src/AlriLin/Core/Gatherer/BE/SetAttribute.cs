using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer.BE
{
    /// <summary>
    /// Sets an attribute of the data entry being built to the value of an XPath expression.
    /// </summary>
    [XmlRoot("SetAttribute", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
    public class SetAttribute : ScriptNode
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Value;

        public SetAttribute()
        {
        }

        internal override OperationResults PerformOperation(ScriptOperation operation)
        {
            return operation.VisitSetAttribute(this);
        }
    }
}
