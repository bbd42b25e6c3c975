/*
 * Describes how the parser treats an IFRAME element. A closing tag is required and no nested
 * elements are allowed. The element is not head-level, not inline and not a structure-module
 * element, and it has no optional-closing mode.
 */
namespace System.Html.Specialized.Html401
{
  using System.Collections.Generic;

  [HtmlTagAttributesMapper(TagName = "IFRAME")]
  public sealed class IFrame : HtmlElement
  {
    internal IFrame(
            string prefix,
            string localName,
            string namespaceURI,
            HtmlDocument doc,
            Boolean isEmptyTag,
            NodePosition parsedPosition)
        : base(
            prefix,
            localName,
            namespaceURI,
            doc,
            isEmptyTag,
            parsedPosition)
    {
    }

        internal override ElementClosingTagRequirement ClosingTagRequirement
        {
            get { return ElementClosingTagRequirement.Required; }
        }

    internal override Boolean AllowNestedElements
    {
      get { return false; }
    }

    internal override Boolean IsHeadLevelElement
    {
      get { return false; }
    }

    internal override Boolean IsInlineElement
    {
      get { return false; }
    }

    internal override Boolean IsStructureModuleElement
    {
      get { return false; }
    }

    internal override OptionalClosingTagType OptionalClosingTagMode
    {
      get { return OptionalClosingTagType.None; }
    }

    internal override String[] OptionalClosingTagSpecifiedTags
    {
      // Returns null, consistent with OptionalClosingTagMode being None.
      get { return null; }
    }

    /// <summary>
    /// Both tag lists are empty. They are held in static fields, so every IFRAME instance shares
    /// the same list objects.
    /// </summary>
    private static List<String> s_ResetTags = new List<String>(new String[] { });

    internal override List<String> ResetTags
    {
      get { return s_ResetTags; }
    }

    private static List<String> s_IgnoreTags = new List<String>(new String[] { });

    internal override List<String> IgnoreTags
    {
      get { return s_IgnoreTags; }
    }
  }
}
