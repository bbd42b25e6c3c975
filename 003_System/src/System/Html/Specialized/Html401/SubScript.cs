/*
 * Describes the SUB element to the HTML 4.01 handling in HtmlElement. The attribute binds the
 * class to the tag name, and each override returns a fixed answer that the base class reads.
 * Together they mark SUB as an inline element that needs a closing tag, takes no nested elements
 * and has no optional-closing rule.
 */
using System.Collections.Generic;

namespace System.Html.Specialized.Html401
{
    [HtmlTagAttributesMapper(TagName = "SUB")]
    public sealed class SubScript : HtmlElement
    {
        private static List<string> s_ResetTags = new List<string>(new string[0]);
        /// <summary>
        /// These are table-structure and form-list tag names. Both lists are static, so every
        /// SubScript instance returns the same List objects, and a change made through ResetTags or
        /// IgnoreTags is seen by all of them.
        /// </summary>
        private static List<string> s_IgnoreTags = new List<string>(new string[]
        {
            "AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION",
            "TBODY", "TD", "TFOOT", "TH", "THEAD", "TR"
        });

        internal SubScript(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition)
            : base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
        {
        }

        internal override ElementClosingTagRequirement ClosingTagRequirement
        {
            get { return ElementClosingTagRequirement.Required; }
        }

        internal override bool AllowNestedElements
        {
            get { return false; }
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
