/*
 * Describes how the MENU tag behaves in the HTML 4.01 element model: a closing tag is required,
 * nested elements are not allowed, and it is neither inline, head-level nor part of the structure
 * module. Its static tag lists are built once in the static constructor and shared by all MenuList
 * instances; unlike the Applet and B classes, its reset list is not empty.
 */
namespace System.Html.Specialized.Html401 {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Defines a menu list
    ///   <!DOCTYPE PUBLIC "-//Sun Microsystems Corp.//DTD HotJava HTML//EN">
    /// </summary>
    [HtmlTagAttributesMapper(TagName="MENU")]
    public sealed class MenuList : HtmlElement {
        private static List<String> s_ResetTags;
        private static List<String> s_IgnoreTags;

        internal MenuList(String prefix, String localName, String namespaceURI, HtmlDocument doc, Boolean isEmptyTag,
                          NodePosition parsedPosition) : base(prefix, localName, namespaceURI, doc, isEmptyTag,
                                                              parsedPosition) {
        }
        
        internal override ElementClosingTagRequirement ClosingTagRequirement {
            get{
                return ElementClosingTagRequirement.Required;
            }
        }

        internal override Boolean AllowNestedElements {
            get{
                return false;
            }
        }

        internal override Boolean IsHeadLevelElement {
            get{
                return false;
            }
        }

        /// <summary>
        /// False, which sets MENU apart from the inline APPLET and B elements.
        /// </summary>
        internal override Boolean IsInlineElement {
            get{
                return false;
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
        /// Null because OptionalClosingTagMode is None.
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

        /// <summary>
        /// Returns the shared static list itself, not a copy.
        /// </summary>
        internal override List<String> IgnoreTags {
            get {
                return s_IgnoreTags;
            }
        }

        /// <summary>
        /// Fills the reset list with the single entry PARAM and the ignore list with the same
        /// thirteen upper-case tag names used by Applet and BoldFont.
        /// </summary>
        static MenuList() {
            s_ResetTags = new List<String>(new String[]{
                "PARAM"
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
