/*
 * Describes the U element to HtmlElement with fixed override values. U is inline and not
 * head-level, its closing tag is required, and it has no optional-closing rule.
 */
using System.Collections.Generic;

namespace System.Html.Specialized.Html401
{
    [HtmlTagAttributesMapper(TagName = "U")]
    public sealed class UnderlinedFont : HtmlElement
    {
        private static List<string> s_ResetTags = new List<string>(new string[0]);
        /// <summary>
        /// This holds the same thirteen table and form-list names that SubScript ignores. The list
        /// is static and shared by every instance, as is the empty reset list.
        /// </summary>
        private static List<string> s_IgnoreTags = new List<string>(new string[]
        {
            "AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION",
            "TBODY", "TD", "TFOOT", "TH", "THEAD", "TR"
        });

        internal UnderlinedFont(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition)
            : base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
        {
        }

        internal override ElementClosingTagRequirement ClosingTagRequirement
        {
            get { return ElementClosingTagRequirement.Required; }
        }

        internal override bool AllowNestedElements
        {
            // U answers true here where SubScript answers false, and this is the only override in
            // which the two classes differ.
            get { return true; }
        }

        internal override bool IsHeadLevelElement
        {
            get { return false; }
        }

        internal override bool IsInlineElement
        {
            get { return true; }
        }

        internal override bool IsStructureModuleElement
        {
            get { return false; }
        }

        internal override OptionalClosingTagType OptionalClosingTagMode
        {
            get { return OptionalClosingTagType.None; }
        }

        internal override string[] OptionalClosingTagSpecifiedTags
        {
            get { return null; }
        }

        internal override List<string> ResetTags
        {
            get { return s_ResetTags; }
        }

        internal override List<string> IgnoreTags
        {
            get { return s_IgnoreTags; }
        }
    }
}
