using System.Xml;
using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer.BE
{
    /// <summary>
    /// The XML namespace must match the one used in script files, or deserialization will not bind
    /// this element.
    /// </summary>
    [XmlRoot("Parameter", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
    public class Parameter : ScriptNode
    {
        [XmlAttribute] public string Name;

        /// <summary>
        /// Constructor
        /// </summary>
        public Parameter()
        {
        }

        /// <summary>
        /// Perform the script operation on the parameter
        /// </summary>
        /// <param name="operation">The contextual operation to perform</param>
        /// <returns>The status of the operation's visit of the parameter</returns>
        internal override OperationResults PerformOperation(ScriptOperation operation)
        {
            // Double dispatch: the operation decides what a parameter means, so new operations
            // need no change here.
            return operation.VisitParameter(this);
        }
    }
}
