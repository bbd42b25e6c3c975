/*
 * Script node serialized under the XML root name ContinueForEachNode; it carries no data and hands
 * itself to the operation's matching visit method.
 */
using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer.BE
{
    [XmlRoot("ContinueForEachNode", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
    public class ContinueForEachNode : ScriptNode
    {
        // CTOR
        public ContinueForEachNode() { }

        internal override OperationResults PerformOperation(ScriptOperation operation)
        {
            return operation.VisitContinueForEachNode(this);
        }
    }
}
