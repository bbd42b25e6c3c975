/*
 * Tells the HTML parser how to treat the CENTER element. The element needs a closing tag, may hold
 * nested elements and is block-level rather than inline. It is neither a head-level element nor a
 * structure-module element, and it has no optional-closing mode. Its reset list holds one tag, and
 * its ignore list holds the same 13 table, list-option, legend and area tags as the other element
 * classes here.
 */
using System.Collections.Generic;
using System.Html;
using System.Security.Cryptography;

namespace System.Html.Specialized.Html401 {
    [HtmlTagAttributesMapper(TagName = "CENTER")]
    public sealed class Center : HtmlElement {
        internal Center(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition) : base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition) { }

        internal override ElementClosingTagRequirement ClosingTagRequirement {
            get { return ElementClosingTagRequirement.Required; }
        }

        internal override bool AllowNestedElements{
            get{return true;}
        }

        internal override bool IsHeadLevelElement {
            get { return false; }
        }

        /// <summary>
        /// Unlike BIG, CENTER is not inline.
        /// </summary>
        internal override bool IsInlineElement {
            get { return false; }
        }

        internal override bool IsStructureModuleElement {
            get { return false; }
        }

        internal override OptionalClosingTagType OptionalClosingTagMode {
            get { return OptionalClosingTagType.None; }
        }

        internal override string[] OptionalClosingTagSpecifiedTags {
            get { return null; }
        }

        /// <summary>
        /// Unlike BIG and OBJECT, CENTER has a non-empty reset list, holding the single tag PARAM.
        /// </summary>
        static List<string> s_ResetTags = new List<string>(new string[1] {"PARAM"});

        internal override List<string> ResetTags {
            get { return s_ResetTags; }
        }

        /// <summary>
        /// Static, so every Center instance shares this one list object through IgnoreTags.
        /// </summary>
        static List<string> s_IgnoreTags = new List<string>(new string[13] {"AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION", "TBODY", "TD", "TFOOT", "TH", "THEAD", "TR"});

        internal override List<string> IgnoreTags {
            get { return s_IgnoreTags; }
        }
    }
}
