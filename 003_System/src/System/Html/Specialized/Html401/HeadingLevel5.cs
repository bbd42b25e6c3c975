/*
 * Describes the H5 element to the HTML parser through overridden properties: its closing tag is
 * required, it allows no nested elements, it counts as inline, and it has no optional-closing
 * rules. Two static lists name the tags that reset it and the tags it ignores.
 */
namespace System.Html.Specialized.Html401
{
	[HtmlTagAttributesMapper(TagName="H5")]
	public sealed class HeadingLevel5 : HtmlElement
	{
		internal HeadingLevel5(string prefix,
							string localName,
							string namespaceURI,
							HtmlDocument doc,
							bool isEmptyTag,
							NodePosition parsedPosition):
			base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
		{
		}

		internal override ElementClosingTagRequirement ClosingTagRequirement
		{
			get
			{
				return ElementClosingTagRequirement.Required;
			}
		}

		internal override bool AllowNestedElements
		{
			get
			{
				return false;
			}
		}

		internal override bool IsHeadLevelElement
		{
			get
			{
				return false;
			}
		}

		internal override bool IsInlineElement
		{
			get
			{
				return true;
			}
		}

		internal override bool IsStructureModuleElement
		{
			get
			{
				return false;
			}
		}

		internal override OptionalClosingTagType OptionalClosingTagMode
		{
			get
			{
				return OptionalClosingTagType.None;
			}
		}

		internal override string[] OptionalClosingTagSpecifiedTags
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// A single list serves every HeadingLevel5, and ResetTags returns that same instance, so
		/// changing its contents changes what every H5 element reports.
		/// </summary>
		private static System.Collections.Generic.List<string> s_ResetTags = new System.Collections.Generic.List<string>(new string[] 
			{
				"H1", "H2",	"H3", "H4",	"H5", "H6",	"PARAM"
			});

		internal override System.Collections.Generic.List<string> ResetTags
		{
			get
			{
				return s_ResetTags;
			}
		}

		/// <summary>
		/// Lists table-structure, option, legend and area tags. IgnoreTags returns this same shared
		/// instance.
		/// </summary>
		private static System.Collections.Generic.List<string> s_IgnoreTags = new System.Collections.Generic.List<string>(new string[]
			{
				"AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION", "TBODY", "TD", "TFOOT", 
				"TH", "THEAD", "TR"
			});

		internal override System.Collections.Generic.List<string> IgnoreTags
		{
			get
			{
				return s_IgnoreTags;
			}
		}
	}
}
