using System.Web;
using System.Xml.XPath;
using AlriLin.Core.Gatherer;
using System.Security.Policy;
using AlriLin.Core.Data;

namespace AlriLin.Core.Gatherer
{
    /// <summary>
    /// read-only interface to the script engine operations gathering methods
    /// </summary>
    internal interface IGathererExecutionContext
    {
        /// <summary>
        /// the name of the script at hand
        /// </summary>
        /// <remarks>
        /// must not be <see langword="null"/> or empty string
        /// </remarks>
        string ScriptName { get; }

        /// <summary>
        /// the name in the <see cref="GathererScriptNode"/> derived instance under execution
        /// </summary>
        /// <remarks>
        /// must not be <see langword="null"/> or empty string
        /// </remarks>
        string CurrentScriptNodeName { get; }

        /// <summary>
        /// the type of content from the last received response
        /// <para>
        /// one of <see cref="HttpContentType"/> enum
        /// </para>
        /// </summary>
        /// <remarks>
        /// as a result of the last gathering operation
        /// </remarks>
        HttpContentType ContentType { get; }
    }
}
