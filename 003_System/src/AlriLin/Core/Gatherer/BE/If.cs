using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer.BE
{
    /// <summary>
    /// Runs its children only when the Test expression is true.
    /// </summary>
    [XmlRoot("If", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
    public class If : ScriptNode
    {
        [XmlAttribute]
        public string Test;

        [XmlAttribute]
        public string TargetContent;

        public If()
        {
        }

        internal override OperationResults PerformOperation(ScriptOperation operation)
        {
            return operation.VisitIf(this);
        }
    }
}
