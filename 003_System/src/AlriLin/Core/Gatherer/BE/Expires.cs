/*
 * An XML-serializable script node whose expiry kind, date and span arrive as string attributes;
 * Type maps the ExpirationType attribute text onto the enum, and PerformOperation dispatches the
 * node to the operation's VisitExpires.
 */
using System;
using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer.BE
{
	/// <summary>
	/// Summary description for Expires.
	/// </summary>
    [XmlRoot("Expires", Namespace = "http://www.wi-alert.com/2007/XMLSchema")]
    public class Expires: ScriptNode
	{
		public enum ExpirationType
		{
			Absolute,
			LiveSpan,
			Never
		}

		[XmlAttribute("ExpirationType")]
		public string Expiration;

		[XmlAttribute()]
		public string DateTime;

		[XmlAttribute()]
		public string LiveSpan;
		
		public Expires()
		{
		}

		internal override OperationResults PerformOperation(ScriptOperation operation)
		{
			return operation.VisitExpires(this);
		}

		public ExpirationType Type
		{
			get
			{
				if ("Absolute".Equals(Expiration))
					return ExpirationType.Absolute;
				if ("LiveSpan".Equals(Expiration))
					return ExpirationType.LiveSpan;
				if ("Never".Equals(Expiration))
					return ExpirationType.Never;
                
				// Any other text, including null or a different casing, fails this debug assertion
				// and then throws IndexOutOfRangeException.
				System.Diagnostics.Debug.Assert(false);
                throw new System.IndexOutOfRangeException();
			}
		}
	}
}
