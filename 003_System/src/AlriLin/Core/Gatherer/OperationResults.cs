using System;
using System.Web;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace AlriLin.Core.Gatherer
{
    /// <summary>
    /// summarizes possible outcomes for an embedded xml operation
    /// </summary>
    internal enum OperationResults
    {
        /// <summary>
        /// no result code is available
        /// <para>
        /// code may point to execution problems
        /// </para>
        /// </summary>
        None = 0x0000,
        /// <summary>
        /// everything gone fine, the embedded xml operation can continue nad retrun <see langword="true"/> 
        /// from its <see cref="GathererOperationXmlNode.Execute"/> method
        /// </summary>
        Continue = 0x0001,
        /// <summary>
        /// execution should be stopped (should not fire <see cref="Sgml.DTD.Schema.Fail"/> event)
        /// </summary>
        Abort = 0x0002,
        /// <summary>
        /// an exception has occurred, its text is available in <see cref="GathererOperationBaseInputData.ExportedValue"/> parameter
        /// </summary>
        Exception = 0x0004,
        /// <summary>
        /// a call to embedded xml operation has failed 
        /// </summary>
        /// <remarks>
        /// however the call
        /// should return <see langword="true"/>, thus instructing the schema engine to continue its execution
        /// </remarks>
        ContinueAfterFailure = 0x0100,
        /// <summary>
        /// embedded operation should continue with the next <see cref="GathererIterationXmlNodeSet"/> in the chain
        /// </summary>
        NextForEach = 0x0008,
        /// <summary>
        /// embedded operation should continue with the next <see cref="GathererIterationXmlNodeSet"/> in the chain
        /// but before that method <see cref="Sgml.DTD.Schema.Fail"/> is being fired
        /// </summary>
        NextForEachAfterFailure = 0x0200,
        /// <summary>
        /// the exception carried by <see cref="Exception"/> has been handled
        /// </summary>
        ExceptionProcessed = 0x0010,
        /// <summary>
        /// the children of a for-each node are run again for its next item
        /// </summary>
        RepeatForEach = 0x0020
    }
}
