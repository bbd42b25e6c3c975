using System.Collections.Generic;

namespace System.Html.Specialized.Html401
{
	/// <summary>
	/// Summary description for Div.
	/// </summary>
	[HtmlTagAttributesMapper(TagName="DIV")]
	public sealed class Div:HtmlElement
	{

        /// <summary>
        /// PARAM is the only reset tag for DIV. The SMALL reset list is empty.
        /// </summary>
        static private List<string> s_ResetTags = new List<string>(new string[] { "PARAM" });

        /// <summary>
        /// These are the same thirteen names as in SmallFont and HeadingLevel6.
        /// </summary>
        static private List<string> s_IgnoreTags = new List<string>( new string[]{
            "AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION",
            "TBODY", "TD", "TFOOT", "TH", "THEAD", "TR" });

        /// <summary>
        /// The constructor is internal, so only code in this assembly can create a DIV element.
        /// </summary>
        internal Div(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition):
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
				// Children are allowed, so the reset and ignore lists above are used.
				return true;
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
				// DIV reports false here. SMALL, AREA and H6 all report inline.
				return false;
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
				// This is null, not an empty array, because the mode above is None.
				return null;
			}
		}


        internal override List<string> ResetTags
        {
            get
            {
                // This returns the shared static list, so a change to it affects every DIV
                // instance.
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
