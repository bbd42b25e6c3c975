/*
 * Tells the HTML parser how to treat the BIG element. The element needs a closing tag, may hold
 * nested elements and is inline. It is neither a head-level element nor a structure-module
 * element. It has no optional-closing mode and an empty reset list. Its ignore list names 13
 * table, list-option, legend and area tags.
 */
using System.Collections.Generic;
using System.Html;
using System.Security.Cryptography;

namespace System.Html.Specialized.Html401 {
    [HtmlTagAttributesMapper(TagName = "BIG")]
    public sealed class BigFont : HtmlElement {
        /// <summary>
        /// The constructor is internal, so only code in this assembly creates instances; it passes
        /// the parse position and the empty-tag flag through to HtmlElement.
        /// </summary>
        internal BigFont(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition) : base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition) { }

        internal override ElementClosingTagRequirement ClosingTagRequirement {
            get { return ElementClosingTagRequirement.Required; }
        }

        internal override bool AllowNestedElements{
            get{return true;}
        }

        internal override bool IsHeadLevelElement {
            get { return false; }
        }

        internal override bool IsInlineElement {
            get { return true; }
        }

        internal override bool IsStructureModuleElement {
            get { return false; }
        }

        internal override OptionalClosingTagType OptionalClosingTagMode {
            get { return OptionalClosingTagType.None; }
        }

        internal override string[] OptionalClosingTagSpecifiedTags {
            // Returns null rather than an empty array, because OptionalClosingTagMode is None.
            get { return null; }
        }

        /// <summary>
        /// Created once for the type; ResetTags returns an empty list rather than null.
        /// </summary>
        static List<string> s_ResetTags = new List<string>(new string[0] {});

        internal override List<string> ResetTags {
            get { return s_ResetTags; }
        }

        /// <summary>
        /// Built once and shared, so every BigFont instance returns this same list object.
        /// </summary>
        static List<string> s_IgnoreTags = new List<string>(new string[13] {"AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION", "TBODY", "TD", "TFOOT", "TH", "THEAD", "TR"});

        internal override List<string> IgnoreTags {
            get { return s_IgnoreTags; }
        }
    }
}
