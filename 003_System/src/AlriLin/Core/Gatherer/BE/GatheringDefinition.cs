/*
 * Maps the root element of a gathering script to and from XML, carrying Name, Signature and
 * Version as attributes in the schema namespace, and hands any script operation to the visitor's
 * gathering-definition method.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace AlriLin.Core.Gatherer.BE {
    [XmlRoot("GatheringDefinition", Namespace="http://www.wi-alert.com/2007/XMLSchema")]
    public class GatheringDefinition : ScriptNode {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Signature;

        [XmlAttribute]
        public string Version;
        
        public GatheringDefinition(){}

        /// <summary>
        /// Double dispatch: the operation decides what to do with this node and returns the result.
        /// </summary>
        internal override OperationResults PerformOperation(ScriptOperation operation) {
            return operation.VisitGatheringDefinition(this);
        }
    }
}
