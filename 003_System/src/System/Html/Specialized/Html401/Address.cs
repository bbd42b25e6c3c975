/*
 * Parser model of the ADDRESS element: it requires a closing tag, does not allow nested elements
 * and is classed as inline. Its reset and ignore tag names live in two static lists, so every
 * Address instance returns the same List objects and a change made through one instance shows in
 * all of them.
 */
using System.Collections.Generic;
using System.Html;

namespace System.Html.Specialized.Html401
{
    /// <summary>
    /// Stores an HTML Address element
    /// </summary>
    [HtmlTagAttributesMapper(TagName = "ADDRESS")]
    public sealed class Address : HtmlElement
    {
        /// <summary>
        /// Names are in upper case, the same form as the TagName in the mapper attribute; OL is one
        /// of them.
        /// </summary>
        static List<string> s_ResetTags = new List<string>(new string[] { "BLOCKQUOTE", "CENTER", "DIR", "DIV", "DL", "FIELDSET", "FORM", "H1", "H2", "H3", "H4", "H5", "H6", "LI", "MENU", "NOFRAMES", "OL", "PRE", "UL", "HR", "ISINDEX", "PARAM" }); 
        /// <summary>
        /// The same thirteen names as OrderedList's ignore list, held in a separate List object.
        /// </summary>
        static List<string> s_IgnoreTags = new List<string>(new string[] { "AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION", "TBODY", "TD", "TFOOT", "TH", "THEAD", "TR" });
        internal Address(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition) : base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
        { 
        }
        internal override ElementClosingTagRequirement ClosingTagRequirement { get { return ElementClosingTagRequirement.Required; } }
        internal override bool AllowNestedElements { get { return false; } }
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
        internal override bool IsInlineElement { get { return true; } }
        internal override bool IsStructureModuleElement { get { return false; } }
        internal override OptionalClosingTagType OptionalClosingTagMode { get { return OptionalClosingTagType.None; } }
        /// <summary>
        /// Because OptionalClosingTagMode is None, no tag list is needed and null is returned.
        /// </summary>
        internal override string[] OptionalClosingTagSpecifiedTags { get { return null; } }
    }
}
