using System;
using System.Runtime.Serialization;

namespace System.Html
{
	/// <summary> HtmlParserException defines custom System.Exception that indicates an error in HTML resource </summary>
	[Serializable]
	public sealed class HtmlParserException : Exception
	{
		#region Constructors

		/// <summary>
		/// The constructors are internal, so only this assembly can raise the exception; other code
		/// can only catch it.
		/// </summary>
		internal HtmlParserException() : base() { }
		internal HtmlParserException(string message) : base(message) { }
		internal HtmlParserException(string message, Exception innerException) : base(message, innerException) { }
		
		#endregion // Constructors

		#region Other

		// Allows serialization (is not inherited from Exception)
		private HtmlParserException(SerializationInfo si, StreamingContext sc) : base(si, sc) { }
		#endregion // Other
	}
	//class HtmlParserException
}
