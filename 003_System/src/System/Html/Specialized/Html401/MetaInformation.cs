/*
 * Describes how the META tag behaves in the HTML 4.01 element model: the closing tag is forbidden,
 * nothing may be nested inside it, and, unlike APPLET, B and MENU, it is a head-level element. Its
 * reset and ignore lists are empty static lists set by field initializers rather than a static
 * constructor.
 */
namespace System.Html.Specialized.Html401 {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Records name-value properties that the document author wishes to be embedded in the document.
    /// </summary>
    [HtmlTagAttributesMapper(TagName="META")]
    public sealed class MetaInformation : HtmlElement {
        internal MetaInformation(String prefix, String localName, String namespaceURI, HtmlDocument doc, 
                                 Boolean isEmptyTag, NodePosition parsedPosition) : base(prefix, localName,
                                                                                         namespaceURI, doc, isEmptyTag,
                                                                                         parsedPosition) {
        }

        /// <summary>
        /// Forbidden, so unlike the other elements here a META element has no closing tag; this
        /// agrees with AllowNestedElements returning false, since nothing could sit between a start
        /// and an end tag.
        /// </summary>
        internal override ElementClosingTagRequirement ClosingTagRequirement {
            get{
                return ElementClosingTagRequirement.Forbidden;
            }
        }

        internal override Boolean AllowNestedElements {
            get{ // Does not accept nested elements.
                return false;
            }
        }

        internal override Boolean IsHeadLevelElement {
            get{
                return true;
            }
        }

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
        /// Initialized when the type is first used, before the ResetTags and IgnoreTags getters can
        /// return them; both lists start empty and are shared by every META element.
        /// </summary>
        private static List<String> s_ResetTags = new List<String>();
        private static List<String> s_IgnoreTags = new List<String>();
    }
}
