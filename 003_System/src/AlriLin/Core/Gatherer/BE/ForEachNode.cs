using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer.BE
{
    /// <summary>
    /// Runs its children once for each node of the NodeList named by Content, with that node as
    /// the current context.
    /// </summary>
    [XmlRoot("ForEachNode", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
    public class ForEachNode : ScriptNode
    {
        [XmlAttribute]
        public string Content;

        /// <summary>
        /// The running loop's id; -1 when no loop runs.
        /// </summary>
        internal int ForEachIndex = -1;

        public ForEachNode()
        {
        }

        internal override OperationResults PerformOperation(ScriptOperation operation)
        {
            OperationResults result = operation.VisitForEachNode(this);
            // An empty node list starts no loop, so the children are not run.
            if (ForEachIndex == -1)
            {
                result &= ~OperationResults.Continue;
            }
            return result;
        }

        internal override void FinalizeOperation(ScriptOperation operation, ref OperationResults result)
        {
            if (ForEachIndex == -1)
            {
                return;
            }
            result |= OperationResults.RepeatForEach;
            operation.FinaliseForEachNode(this, ref result);
            // A request to go on with the next node ends here, at this loop.
            result &= ~(OperationResults.NextForEach | OperationResults.NextForEachAfterFailure);
        }
    }
}
