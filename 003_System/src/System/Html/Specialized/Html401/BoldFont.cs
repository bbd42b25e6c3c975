/*
 * Describes how the B tag behaves in the HTML 4.01 element model: a required closing tag, nested
 * elements allowed, and inline placement outside the head and the structure module. Each rule
 * property returns a constant, and the two tag lists are static, built once by the static
 * constructor and shared by every BoldFont instance.
 */
namespace System.Html.Specialized.Html401 {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Display text in a <b>bold font.</b> (But do you really have to use this element <span title="Editor's
    /// Emphasis">at all?)</span>
    /// </summary>
    [HtmlTagAttributesMapper(TagName="B")]
    public sealed class BoldFont : HtmlElement {
        private static List<String> s_ResetTags;
        private static List<String> s_IgnoreTags;

        internal BoldFont(String prefix, String localName, String namespaceURI, HtmlDocument doc, Boolean isEmptyTag,
                          NodePosition parsedPosition) : base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition) {
        }

        internal override ElementClosingTagRequirement ClosingTagRequirement {
            get{
                return ElementClosingTagRequirement.Required;
            }
        }

        /// <summary>
        /// True here, unlike Applet, so other elements may be placed inside a B element.
        /// </summary>
        internal override Boolean AllowNestedElements {
            get{ // Supports Inline only, which allows anything inline...
                return true;
            }
        }
        
        internal override Boolean IsHeadLevelElement {
            get{
                return false;
            }
        }

        internal override Boolean IsInlineElement {
            get{
                return true;
            }
        }

        internal override Boolean IsStructureModuleElement {
            get{
                return false;
            }
        }

        internal override OptionalClosingTagType OptionalClosingTagMode {
            get {
                return OptionalClosingTagType.None;
            }
        }

        /// <summary>
        /// No optional-closing tag set applies because OptionalClosingTagMode is None, so this
        /// returns null; callers that read it must cope with null rather than an empty array.
        /// </summary>
        internal override String[] OptionalClosingTagSpecifiedTags {
            get{
                return null;
            }
        }

        internal override List<String> ResetTags {
            get {
                return s_ResetTags;
            }
        }

        internal override List<String> IgnoreTags {
            get {
                return s_IgnoreTags;
            }
        }

        /// <summary>
        /// Builds the same thirteen-entry ignore list as Applet and an empty reset list; the
        /// properties return these list objects themselves, so changing a list's contents affects
        /// every B element.
        /// </summary>
        static BoldFont() {
            s_ResetTags = new List<String>(new String[]{
            });
            s_IgnoreTags = new List<String>(new String[]{
                "AREA",
                "CAPTION",
                "COL",
                "COLGROUP",
                "LEGEND",
                "OPTGROUP",
                "OPTION",
                "TBODY",
                "TD",
                "TFOOT",
                "TH",
                "THEAD",
                "TR"
            });
        }
    }
}
