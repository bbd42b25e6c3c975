/*
 * Parser model of the FRAMESET element: a closing tag is required and nested elements are allowed.
 * It is not classed as head-level, inline or structure-module.
 */
using System.Collections.Generic;

using System.Html;

namespace System.Html.Specialized.Html401
{
    /// <summary>
    /// Stores an HTML frameset element
    /// </summary>
    [HtmlTagAttributesMapper(TagName = "FRAMESET")]
    public sealed class Frameset : HtmlElement
    {
        /// <summary>
        /// Both lists are empty and static, so a Frameset names no reset or ignore tags, and every
        /// instance shares the same two List objects.
        /// </summary>
        static List<string> s_ResetTags = new List<string>(new string[0]);
        static List<string> s_IgnoreTags = new List<string>(new string[0]);
        internal Frameset(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition) : base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
        { 
        }
        internal override ElementClosingTagRequirement ClosingTagRequirement { get { return ElementClosingTagRequirement.Required; } }
        internal override bool AllowNestedElements { get { return true; } }

        internal override System.Collections.Generic.List<string> ResetTags
        {
            get
            {
                return s_ResetTags;
            }
        }

        internal override System.Collections.Generic.List<string> IgnoreTags
        {
            get
            {
                return s_IgnoreTags;
            }
        }
        internal override bool IsHeadLevelElement { get { return false; } }
        internal override bool IsInlineElement { get { return false; } }
        internal override bool IsStructureModuleElement { get { return false; } }
        internal override OptionalClosingTagType OptionalClosingTagMode { get { return OptionalClosingTagType.None; } }
        /// <summary>
        /// No optional closing tag mode applies, so no tag list is returned.
        /// </summary>
        internal override string[] OptionalClosingTagSpecifiedTags { get { return null; } }
    }
}
