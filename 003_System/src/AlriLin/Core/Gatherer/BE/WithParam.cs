/*
 * Holds a serialized parameter node with a name, a value and a direction kept as raw attribute
 * text. Direction turns that text into an enum value, and PerformOperation reports no result.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;


namespace AlriLin.Core.Gatherer.BE
{
	[System.Xml.Serialization.XmlRoot("WithParam", Namespace="http://www.wi-alert.com/2007/XMLSchema")]
	public class WithParam : ScriptNode
	{
		public WithParam() { }

		[XmlAttribute("Direction")]
		public string DirectionString;

		[XmlAttribute()]
		public string Value;

		[XmlAttribute()]
		public string Name;

		internal override OperationResults PerformOperation(ScriptOperation operation)
		{
			return OperationResults.None;
		}

		public enum ParamDirection { In, Out, DataEntry };

		public ParamDirection Direction
		{
			// The match is exact and case-sensitive, so null, "out" or any unknown text falls
			// through to In.
			get
			{
				if("DataEntry".Equals(DirectionString))
					return ParamDirection.DataEntry;
				else if("Out".Equals(DirectionString))
					return ParamDirection.Out;
				else
					return ParamDirection.In;
			}
		}
	}
}
