/*
 * Describes the TFOOT element to the HTML parser: its closing tag is optional, it allows no nested
 * elements, and it is neither inline nor head-level. Its optional-closing mode limits content to
 * the tags that OptionalClosingTagSpecifiedTags lists, and its reset and ignore lists are empty.
 */
namespace System.Html.Specialized.Html401
{
	[HtmlTagAttributesMapper(TagName="TFOOT")]
	public sealed class TableFooter : HtmlElement
	{
		internal TableFooter(	string prefix,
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
				return ElementClosingTagRequirement.Optional;
			}
		}

		internal override bool AllowNestedElements
		{
			get
			{
				// A table section can never be nested within another table section.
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
				return false;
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
				return OptionalClosingTagType.MustOnlyContainSpecifiedTags;
			}
		}

		internal override string[] OptionalClosingTagSpecifiedTags
		{
			get
			{
				// Only TR is listed. A new array is built on each read, so a caller can change it
				// without affecting later reads.
				return new string[]{"TR"};
			}
		}

		/// <summary>
		/// This list is empty and shared by all instances, so ResetTags names no tag for TFOOT.
		/// </summary>
		private static System.Collections.Generic.List<string> s_ResetTags = new System.Collections.Generic.List<string>(new string[]{});

		internal override System.Collections.Generic.List<string> ResetTags
		{
			get
			{
				return s_ResetTags;
			}
		}

		private static System.Collections.Generic.List<string> s_IgnoreTags = new System.Collections.Generic.List<string>(new string[]{});

		internal override System.Collections.Generic.List<string> IgnoreTags
		{
			get
			{
				return s_IgnoreTags;
			}
		}
	}
}
