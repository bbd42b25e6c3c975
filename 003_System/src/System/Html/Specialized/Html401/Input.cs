/*
 * Describes how the parser treats an INPUT element. Its closing tag is forbidden and it accepts no
 * nested elements. It is not head-level, not inline and not a structure-module element, and it has
 * no optional-closing mode.
 */
namespace System.Html.Specialized.Html401
{
  using System.Collections.Generic;

  [HtmlTagAttributesMapper(TagName = "INPUT")]
  public sealed class Input : HtmlElement
  {
    internal Input(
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
            get { return ElementClosingTagRequirement.Forbidden; }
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
      get { return null; }
    }

    /// <summary>
    /// Fills both lists once for all instances. ResetTags stays empty, and IgnoreTags names area,
    /// caption, column, option and table-section tags. These names are upper-case, matching the
    /// TagName style in the mapper attribute.
    /// </summary>
    static Input()
    {
      s_ResetTags = new List<String>(new String[] { });

      String[] iTags = new String[]
      {
        "AREA", "CAPTION", "COL", "COLGROUP", "OPTGROUP", "OPTION",
        "TBODY", "TD", "TFOOT", "TH", "THEAD", "TR"
      };
      s_IgnoreTags = new List<String>(iTags);
    }

    /// <summary>
    /// Assigned only in the static constructor, which runs before any instance can read it.
    /// </summary>
    private static List<String> s_ResetTags;

    internal override List<String> ResetTags
    {
      get { return s_ResetTags; }
    }

    private static List<String> s_IgnoreTags;

    internal override List<String> IgnoreTags
    {
      get { return s_IgnoreTags; }
    }
  }
}
