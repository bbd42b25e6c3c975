/*
 * Describes how the APPLET tag behaves in the HTML 4.01 element model by overriding the
 * HtmlElement rule properties with fixed answers: a closing tag is required, nested elements are
 * not allowed, and the element counts as inline rather than head-level or structure-module. The
 * two tag lists live in static fields filled once by the static constructor, so every Applet
 * instance hands out the same list objects.
 */
namespace System.Html.Specialized.Html401 {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Associate images or other data with an executable program (a Java applet).
    /// </summary>
    [HtmlTagAttributesMapper(TagName="APPLET")]
    public sealed class Applet : HtmlElement {
        private static List<String> s_ResetTags;
        private static List<String> s_IgnoreTags;

        /// <summary>
        /// Only passes its arguments to the base constructor; all per-element behaviour comes from
        /// the constant property overrides below.
        /// </summary>
        internal Applet(String prefix, String localName, String namespaceURI, HtmlDocument doc, Boolean isEmptyTag,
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
        /// Returns null rather than an empty array, matching OptionalClosingTagMode of None.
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
        /// Runs once, before the first Applet is used; the reset list stays empty while the ignore
        /// list names thirteen table, form-option, legend and area tags in upper case.
        /// </summary>
        static Applet() {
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
