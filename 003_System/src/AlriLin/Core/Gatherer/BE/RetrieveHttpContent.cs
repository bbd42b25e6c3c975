/*
 * Describes one script step that fetches content over HTTP, read from XML attributes that give the
 * protocol, method, address, target content and failure handling. An operation visits the step
 * through PerformOperation. FinalizeOperation sends the step to the operation's finaliser only
 * when the result is not a failure-continuation or an abort. The Type attribute decides whether
 * the content counts as text, HTML, XML or binary.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer.BE {
    [XmlRoot("RetrieveHttpContent", Namespace="http://www.wi-alert.com/2007/XMLSchema")]
    public class RetrieveHttpContent : ScriptNode {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Type;

        [XmlAttribute]
        public string Protocol;

        [XmlAttribute]
        public string Method;

        [XmlAttribute]
        public string TargetContent;

        [XmlAttribute]
        public string Address;

        [XmlAttribute]
        public string OnFailure;

        /// <summary>
        /// -1 is the value kept when the Step attribute is absent from the XML.
        /// </summary>
        [XmlAttribute]
        public int Step = -1;

        public RetrieveHttpContent(){}

        internal override OperationResults PerformOperation(ScriptOperation operation) {
            return operation.VisitRetrieveHttpContent(this);
        }

        internal override void FinalizeOperation(ScriptOperation operation, ref OperationResults result) {
            // Finalisation is skipped after NextForEachAfterFailure, ContinueAfterFailure or
            // Abort. Any other result goes by ref, so the finaliser can replace it.
            if(result != OperationResults.NextForEachAfterFailure && result != OperationResults.ContinueAfterFailure && result != OperationResults.Abort)
                operation.FinaliseRetrieveHttpContent(this, ref result);
        }

        /// <summary>
        /// These checks are exact and case-sensitive, so a null Type or a differently cased one
        /// such as "text" makes all four properties false.
        /// </summary>
        public bool IsTextContent {
            get { return ("Text".Equals(this.Type)); }
        }

        public bool IsHtmlContent {
            get { return ("Html".Equals(this.Type)); }
        }

        public bool IsXmlContent {
            get { return ("Xml".Equals(this.Type)); }
        }

        public bool IsBinaryContent {
            get { return ("Binary".Equals(this.Type)); }
        }
    }
}
