/*
 * Deserializes an XsltContext element carrying ClassName and Assembly attributes. When an
 * operation runs, the node passes itself to that operation's VisitXsltContext, which decides the
 * result.
 */
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;
using System.Reflection;

namespace AlriLin.Core.Gatherer.BE
{
	/// <summary>
	/// Summary description for XsltContext.
	/// </summary>
	[XmlRoot("XsltContext", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
	public class XsltContext : ScriptNode
	{
		public XsltContext() { }

		[System.Xml.Serialization.XmlAttribute]
		public string ClassName;

		[System.Xml.Serialization.XmlAttribute]
		public string Assembly;

		internal override OperationResults PerformOperation(ScriptOperation operation)
		{
			return operation.VisitXsltContext(this);
		}
	}
}
