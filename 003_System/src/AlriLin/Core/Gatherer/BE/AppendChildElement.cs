/*
 * An XML-serializable script node with no data of its own; PerformOperation hands it to the given
 * ScriptOperation's VisitAppendChildElement and returns that result.
 */
using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer.BE
{
	/// <summary>
	/// Summary description for AppendChildElement.
	/// </summary>
    [XmlRoot("AppendChildElement", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
    public class AppendChildElement: ScriptNode
	{
		public AppendChildElement()
		{

		}

		internal override OperationResults PerformOperation(ScriptOperation operation)
		{
			return operation.VisitAppendChildElement(this);
		}
	}
}
