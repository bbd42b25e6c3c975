/*
 * Tells the HTML parser how to treat the OBJECT element. The element needs a closing tag, is
 * marked as not allowing nested elements and is not inline. It is neither a head-level element nor
 * a structure-module element, and it has no optional-closing mode. Its reset list is empty, and
 * its ignore list holds the same 13 table, list-option, legend and area tags.
 */
using System;
using System.Collections.Generic;
using System.Html;
using System.Security.Cryptography;

namespace System.Html.Specialized.Html401 {
    [HtmlTagAttributesMapper(TagName = "OBJECT")]
    public sealed class Object : HtmlElement {
        internal Object(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition) : base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition) { }

        internal override ElementClosingTagRequirement ClosingTagRequirement {
            get { return ElementClosingTagRequirement.Required; }
        }

        /// <summary>
        /// OBJECT is the one element in this group that returns false here; BIG and CENTER return
        /// true.
        /// </summary>
        internal override bool AllowNestedElements{
            get{return false;}
        }

        internal override bool IsHeadLevelElement {
            get { return false; }
        }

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
        /// Created once for the type; ResetTags returns an empty list rather than null.
        /// </summary>
        static List<string> s_ResetTags = new List<string>(new string[0] {});

        internal override List<string> ResetTags {
            get { return s_ResetTags; }
        }

        /// <summary>
        /// Static and built once, so every Object instance returns this same list object.
        /// </summary>
        static List<string> s_IgnoreTags = new List<string>(new string[13] {"AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION", "TBODY", "TD", "TFOOT", "TH", "THEAD", "TR"});

        internal override List<string> IgnoreTags {
            get { return s_IgnoreTags; }
        }
    }
}
