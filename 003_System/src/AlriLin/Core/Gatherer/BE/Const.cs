using System.Xml;
using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer.BE
{
    /// <summary>
    /// Shares the script XML namespace with Parameter; a mismatch leaves Const elements unread.
    /// </summary>
    [XmlRoot("Const", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
    public class Const : ScriptNode
    {
        [XmlAttribute] public string Name;

        /// <summary>
        /// Stored as raw attribute text; any conversion is left to the visiting operation.
        /// </summary>
        [XmlAttribute] public string Value;

        /// <summary>
        /// Constructor
        /// </summary>
        public Const()
        {

        }

        /// <summary>
        /// Perform the script operation on the constant
        /// </summary>
        /// <param name="operation">The contextual operation to perform</param>
        /// <returns>The status of the operation's visit</returns>
        internal override OperationResults PerformOperation(ScriptOperation operation)
        {
            // Dispatches to the operation's constant handler, keeping per-operation behaviour out
            // of the node.
            return operation.VisitConst(this);
        }
    }
}
