namespace AlriLin.Core.Gatherer.BE {
    using System;
    using System.Xml.Serialization;
    using System.Xml.XPath;

    using AlriLin.Core.Data;

    /// <summary>
    /// Indicates that the content of a element needs to be added to the results of the
    /// current period.
    /// </summary>
    [XmlRoot("DataEntry", Namespace="http://www.wi-alert.com/2007/XMLSchema")]
    public class DataEntry : ScriptNode {
        /// <summary>
        /// Name of the element that was entered.
        /// </summary>
        [XmlAttribute]
        public String ElementName;
        /// <summary>
        /// The unique identifier of the data entry (implies its origin).
        /// </summary>
        [XmlAttribute]
        public String Id;

        /// <summary>
        /// The time when the data entry was picked up (after <code>ProcessContent</code>).
        /// </summary>
        [XmlAttribute]
        public String TimeStamp;
        /// <summary>
        /// Indicates whether the content of a data entry should be used to determine the
        /// notifications for users (the most weekly decisive data sample is used).
        /// </summary>
        internal DataEntryStatus Status = DataEntryStatus.Skip;

        /// <summary>
        /// Initializes this instance (constructor).
        /// </summary>
        public DataEntry() {
        }

        /// <summary>
        /// Dispatches to the visitor method for DataEntry. Status is internal, so XmlSerializer
        /// neither reads nor writes it, and every deserialised entry starts as Skip.
        /// </summary>
        internal override OperationResults PerformOperation(ScriptOperation operation) {
            return operation.VisitDataEntry(this);
        }

        /// <summary>
        /// By ref, so FinaliseDataEntry can swap in a new result. TimeStamp stays a plain string
        /// and is not parsed here.
        /// </summary>
        internal override void FinalizeOperation(ScriptOperation operation, ref OperationResults result) {
            operation.FinaliseDataEntry(this, ref result);
        }
    }
}
