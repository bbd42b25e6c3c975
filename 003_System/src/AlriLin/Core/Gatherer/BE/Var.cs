using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer.BE
{
    /// <summary>
    /// Sets a script variable to the string value of an XPath expression.
    /// </summary>
    [XmlRoot("Var", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
    public class Var : ScriptNode
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Value;

        [XmlAttribute]
        public string TargetContent;

        public Var()
        {
        }

        internal override OperationResults PerformOperation(ScriptOperation operation)
        {
            return operation.VisitVar(this);
        }
    }
}
