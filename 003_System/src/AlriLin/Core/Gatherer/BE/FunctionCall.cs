using System.Collections.Generic;
using System.Web.Caching;
using System.Xml;
using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer.BE
{
	/// <summary>
	/// Node function call script object with support of C# serialization (initialization)
	/// </summary>
	[XmlRoot("FunctionCall", Namespace="http://www.wi-alert.com/2007/XMLSchema")]
	public class FunctionCall : ScriptNode
	{
		[XmlAttribute()]
		public string Name;

		/// <summary>
		/// XmlSerializer ignores non-public fields, so deserialization never fills Parameters. It
		/// starts as an empty list and must be filled elsewhere.
		/// </summary>
		internal List<WithParam> Parameters = new List<WithParam>();

		/// <summary>
		/// Default constructor
		/// </summary>
		public FunctionCall()
		{
		}

		/// <summary>
		/// Performs relevant operations with OS: file system, Registry, Message box, ...
		/// </summary>
		/// <param name="operation">Operation to be performed</param>
		/// <returns>OperationResults</returns>
		internal override OperationResults PerformOperation(ScriptOperation operation)
		{
			// The operation picks its handling by being called back with this node's concrete
			// type.
			return operation.VisitFunctionCall(this);
		}
	}
}
