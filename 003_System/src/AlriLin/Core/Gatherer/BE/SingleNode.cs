namespace AlriLin.Core.Gatherer.BE {
    using System;
    using System.Xml.Serialization;
    using System.Xml.XPath;

    /// <summary>
    /// This operation inserts a single node, the schema (NUnit Test Cases/Schemas) contains
    /// information about constraints and number of nodes that should be present.
    /// </summary>
    [XmlRoot("SingleNode", Namespace="http://www.wi-alert.com/2007/XMLSchema")]
    public class SingleNode : ScriptNode {
        /// <summary>
        /// Defines the name of the node being entered.
        /// </summary>
        [XmlAttribute]
        public String Name;
        /// <summary>
        /// In order the entered node to be sucessfully read this XPath Expression needs to be 
        /// part of what could could be found in this expression string
        /// </summary>
        [XmlAttribute]
        public String XPathExpr;
        /// <summary>
        /// The content of the node that was inserted.
        /// </summary>
        [XmlAttribute]
        public String TargetContent;

        /// <summary>
        /// Initializes the SingleNode operation node (constructor).
        /// </summary>
        public SingleNode() {
        }

        /// <summary>
        /// Double dispatch: the node passes itself to the visitor method for its own type, so each
        /// ScriptOperation decides how a SingleNode is handled. Name, XPathExpr and TargetContent
        /// are null when the attribute is absent from the XML.
        /// </summary>
        internal override OperationResults PerformOperation(ScriptOperation operation) {
            return operation.VisitSingleNode(this);
        }

        /// <summary>
        /// Is invoked by operations, any code placed here concerns the evaluation of the XmlNode
        /// that was inserted by Xslt replacements. So effectively the contents of SingleNode.TargetContent.
        /// </summary>
        /// <param name="operation">a AlriLin script operation for which this function is called</param>
        /// <param name="result">stores the result for each regex executed</param>
        internal override void FinalizeOperation(ScriptOperation operation, ref OperationResults result) {
            // The result is passed by ref, so FinaliseSingleNode may replace the instance and not
            // only change it.
            operation.FinaliseSingleNode(this, ref result);
        }
    }
}
