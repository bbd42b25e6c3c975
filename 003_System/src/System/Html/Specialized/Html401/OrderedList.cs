/*
 * Parser model of the OL element: a required closing tag, nested elements allowed, and none of the
 * head-level, inline or structure-module classes. Its reset and ignore lists are static and shared
 * by every instance.
 */
using System.Collections.Generic;
using System.Html;

namespace System.Html.Specialized.Html401
{
    /// <summary>
    /// Represents an ordered list within a Web AccessibleForm
    /// </summary>
    [HtmlTagAttributesMapper(TagName = "OL")]
    public sealed class OrderedList : HtmlElement
    {
        /// <summary>
        /// Only DIR and PARAM, far shorter than Address's reset list, which itself contains OL.
        /// </summary>
        static List<string> s_ResetTags = new List<string>(new string[] { "DIR", "PARAM" });
        /// <summary>
        /// Holds the same names as Address's ignore list, but in a separate List object, so a
        /// change to one does not affect the other.
        /// </summary>
        static List<string> s_IgnoreTags = new List<string>(new string[] { "AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION", "TBODY", "TD", "TFOOT", "TH", "THEAD", "TR" });
        internal OrderedList(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition) : base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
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
        /// Null, because OptionalClosingTagMode is None.
        /// </summary>
        internal override string[] OptionalClosingTagSpecifiedTags { get { return null; } }
    }
}
