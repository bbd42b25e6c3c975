/*
 * Describes the TABLE element to HtmlElement through fixed override values. TABLE is a block
 * element, not inline or head-level or a structure-module element, with a required closing tag, no
 * nested-element permission and no optional-closing rule.
 */
using System.Collections.Generic;

namespace System.Html.Specialized.Html401
{
    [HtmlTagAttributesMapper(TagName = "TABLE")]
    public sealed class Table : HtmlElement
    {
        /// <summary>
        /// Both lists are empty and static, so Table reports no reset or ignore tags. All instances
        /// share these two List objects, so adding to one through its property changes it for every
        /// table.
        /// </summary>
        private static List<string> s_ResetTags = new List<string>(new string[0]);
        private static List<string> s_IgnoreTags = new List<string>(new string[0]);

        internal Table(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition)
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
            get { return false; }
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
