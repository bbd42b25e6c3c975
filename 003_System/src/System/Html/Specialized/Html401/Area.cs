using System.Collections.Generic;

namespace System.Html.Specialized.Html401
{
	/// <summary>
	/// Summary description for Area.
	/// </summary>
	[HtmlTagAttributesMapper(TagName="AREA")]
	public sealed class Area : HtmlElement
	{
        /// <summary>
        /// Both lists are empty. AREA takes no children and has no closing tag, so nothing is
        /// nested in it to reset or ignore.
        /// </summary>
        static private List<string> s_ResetTags = new List<string>(new string[] {  });

        static private List<string> s_IgnoreTags = new List<string>(new string[] { });

        internal Area(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition) :
			base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
		{

		}

		/// <summary>
		/// Indicates if this element is deprecated element or not.
		/// </summary>
		override internal bool IsDeprecated
		{
			get
			{
				// Of the element classes in this group, only AREA overrides IsDeprecated.
				return true;
			}
		}

		/// <summary>
		/// This element's tag has no closing part.
		/// </summary>
		internal override ElementClosingTagRequirement ClosingTagRequirement
		{
			get
			{
				// A forbidden closing tag goes with AllowNestedElements being false, so the start
				// tag alone is the whole element.
				return ElementClosingTagRequirement.Forbidden;
			}
		}

		/// <summary>
		/// Shows if the Element can have child elements.
		/// </summary>
		internal override bool AllowNestedElements
		{
			get
			{
				// This must stay false while the closing tag is Forbidden.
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
				// Inline, like SMALL, although it can hold no content.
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
