using System.Web.Caching;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.XPath;
using AlriLin.Core.Gatherer;

namespace AlriLin.Core.Gatherer.BE
{
	/// <summary>
	/// XmlRoot lets XmlSerializer read this node as a document root named NodeList in the script
	/// namespace.
	/// </summary>
	[XmlRoot("NodeList", Namespace="http://www.wi-alert.com/2007/XMLSchema")]
	public class NodeList : ScriptNode
	{
		[XmlAttribute()]
		public string Name;

		[XmlAttribute()]
		public string XPathExpr;

		[XmlAttribute()]
		public string TargetContent;		

		/// <summary>
		/// Default constructor
		/// </summary>
		public NodeList()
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
			return operation.VisitNodeList(this);
		}
	}
}
