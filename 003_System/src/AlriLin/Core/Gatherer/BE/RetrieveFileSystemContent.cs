/*
 * Describes a script step that reads file-system content; the visitor does the work when the step
 * is visited and, unless the walk failed or aborted, finalises it after the children.
 */
using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer.BE
{
    /// <summary>
    /// Reads content through an external file-system Function, given the Path.
    /// </summary>
    [XmlRoot("RetrieveFileSystemContent", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
    public class RetrieveFileSystemContent : ScriptNode
    {
        [XmlAttribute]
        public string Name;

        [XmlAttribute]
        public string Type;

        [XmlAttribute]
        public string Path;

        [XmlAttribute]
        public string Function;

        [XmlAttribute]
        public string TargetContent;

        [XmlAttribute]
        public int Step = -1;

        public RetrieveFileSystemContent()
        {
        }

        internal override OperationResults PerformOperation(ScriptOperation operation)
        {
            return operation.VisitRetrieveFileSystemContent(this);
        }

        internal override void FinalizeOperation(ScriptOperation operation, ref OperationResults result)
        {
            // The finalise step is skipped only when the result equals one of these three values
            // exactly, so a result that combines one of them with other flags still reaches
            // FinaliseRetrieveFileSystemContent.
            if (result != OperationResults.NextForEachAfterFailure && result != OperationResults.ContinueAfterFailure && result != OperationResults.Abort)
                operation.FinaliseRetrieveFileSystemContent(this, ref result);
        }

        /// <summary>
        /// Type is compared case-sensitively, and a null Type gives false for both checks.
        /// </summary>
        public bool IsTextContent
        {
            get { return "Text".Equals(this.Type); }
        }

        public bool IsHtmlContent
        {
            get { return "Html".Equals(this.Type); }
        }
    }
}
