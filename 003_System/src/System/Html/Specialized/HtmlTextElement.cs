namespace System.Html.Specialized
{
	/// <summary>
	/// Represents a element that contains plain text
	/// </summary>
	public sealed class HtmlTextElement : HtmlNode
	{
		/// <summary>
		/// Always created as an XmlNodeType.Text node that carries textData.
		/// </summary>
		internal HtmlTextElement(HtmlDocument htmlDoc, string textData, NodePosition parsedPosition):
			base(System.Xml.XmlNodeType.Text, textData, htmlDoc, parsedPosition)
		{
			
		}

	}
}
