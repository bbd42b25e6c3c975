using System.Collections.Generic;

namespace System.Html.Specialized.Html401
{
	/// <summary>
	/// Summary description for HeadingLevel6.
	/// </summary>
	[HtmlTagAttributesMapper(TagName="H6")]
	public sealed class HeadingLevel6 : HtmlElement
	{

        /// <summary>
        /// Any heading start tag from H1 to H6, and PARAM, is a reset tag for H6.
        /// </summary>
        static private List<string> s_ResetTags = new List<string>(
            new string[] { "H1", "H2", "H3", "H4", "H5", "H6", "PARAM" });

        /// <summary>
        /// These are the same thirteen names as in SmallFont and Div.
        /// </summary>
        static private List<string> s_IgnoreTags = new List<string>(new string[] {
            "AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION",
            "TBODY", "TD", "TFOOT", "TH", "THEAD", "TR" });

        /// <summary>
        /// The constructor is internal, so only code in this assembly can create an H6 element.
        /// </summary>
        internal HeadingLevel6(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition):
            base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
        {

        }

		/// <summary>
		/// The Element could contain only formation Elements, which do not require closing tags and they are 
		/// not matching the start and ending tags of the text element.
		/// </summary>
		internal override ElementClosingTagRequirement ClosingTagRequirement
		{
			get
			{
				return ElementClosingTagRequirement.Required;
			}
		}

		/// <summary>
		/// Shows if the Element can have child elements.
		/// </summary>
		internal override bool AllowNestedElements
		{
			get
			{
				// Children are not allowed, even though a closing tag is required, unlike DIV and
				// SMALL.
				return false;
			}
		}

		/// <summary>
		/// Indicates if this element can be head level element.
		/// </summary>
		internal override bool IsHeadLevelElement
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Indicates if this element is inline element.
		/// </summary>
		internal override bool IsInlineElement
		{
			get
			{
				// H6 reports itself as inline, unlike DIV.
				return true;
			}
		}

		/// <summary>
		/// Indicates if this element is structure module element or not.
		/// </summary>
		internal override bool IsStructureModuleElement
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Returns a value showing how the element can have optional closing tag.
		/// </summary>
		internal override OptionalClosingTagType OptionalClosingTagMode
		{
			get
			{
				//there are no optional closing tags for this element
				return OptionalClosingTagType.None;
			}
		}

		internal override string[] OptionalClosingTagSpecifiedTags
		{
			get
			{
				// This is null rather than an empty array, matching the None mode.
				return null;
			}
		}

		internal override List<string> ResetTags
		{
			get
			{
				return s_ResetTags;
			}
		}

	    internal override List<string> IgnoreTags
		{
			get
			{
				return s_IgnoreTags;
			}
		}
	}
}
