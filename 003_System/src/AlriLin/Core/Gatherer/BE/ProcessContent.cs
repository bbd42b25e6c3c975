namespace AlriLin.Core.Gatherer.BE {
    using System;
    using System.Xml.Serialization;

    using AlriLin.Core.Data;

    /// <summary>
    /// This node type will process the retrieved content.
    /// </summary>
    [XmlRoot("ProcessContent", Namespace="http://www.wi-alert.com/2007/XMLSchema")]
    public class ProcessContent : ScriptNode {
        /// <summary>
        /// When multiple processing steps where specified while scripting (with the '*' operator) this
        /// number identifier specifies in number which child this is. Lower numbers need to be executed
        /// earlier.
        /// </summary>
        [XmlAttribute]
        public Int32 Step = -1;

        /// <summary>
        /// Initializes process content, not much initialization is required.
        /// </summary>
        public ProcessContent() {
        }

        /// <summary>
        /// Step stays -1 when the attribute is absent. XmlSerializer builds the node with the
        /// parameterless constructor and overwrites only the attributes it finds.
        /// </summary>
        internal override OperationResults PerformOperation(ScriptOperation operation) {
            return operation.VisitProcessContent(this);
        }
    }
}
