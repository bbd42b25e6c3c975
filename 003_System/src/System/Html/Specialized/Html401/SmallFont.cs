using System.Collections.Generic;

namespace System.Html.Specialized.Html401
{
    /// <summary>
    /// 
    /// Defines the SMALL block.
    /// 
    /// Class Content: HTMLFlow
    /// 
    /// Description: small type or font.
    /// 
    /// Instances of this class are created by the HTMLMapper class.
    /// </summary>
    [HtmlTagAttributesMapper(TagName = "SMALL")]
    public sealed class SmallFont : HtmlElement
    {

        /// <summary>
        /// The property below returns this list itself, not a copy, so one change to it affects
        /// every SMALL element. It is empty, so SMALL lists no reset tags.
        /// </summary>
        static private List<string> s_ResetTags = new List<string>(new string[] { });

        /// <summary>
        /// Table, image-map, legend and option parts. Div and HeadingLevel6 use the same thirteen
        /// names, so a change here may also be wanted there.
        /// </summary>
        static private List<string> s_IgnoreTags = new List<string>(new string[] {
            "AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION",
            "TBODY", "TD", "TFOOT", "TH", "THEAD", "TR" });

        /// <summary>
        /// The constructor is internal, so only code in this assembly can create a SMALL element.
        /// </summary>
        internal SmallFont(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition):
            base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
        {

        }

        /// <summary>
        /// The Element could contain only formation Elements, which do not require 
        /// closing tags and they are not matching the start and ending tags of the text element.
        /// </summary>
        override internal ElementClosingTagRequirement ClosingTagRequirement
        {
            get
            {
                // SMALL is inline but still needs its own closing tag, unlike AREA, which forbids
                // one.
                return ElementClosingTagRequirement.Required;
            }
        }

        /// <summary>
        /// Shows if the Element can have child elements.
        /// </summary>
        override internal bool AllowNestedElements
        {
            get
            {
                // Child elements are allowed, which is why the reset and ignore lists apply to it.
                return true;
            }
        }

        /// <summary>
        /// Indicates if this element can be head level element.
        /// </summary>
        override internal bool IsHeadLevelElement
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Indicates if this element is inline element.
        /// </summary>
        override internal bool IsInlineElement
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Indicates if this element is structure module element or not.
        /// </summary>
        override internal bool IsStructureModuleElement
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a value showing how the element can have optional closing tag.
        /// </summary>
        override internal OptionalClosingTagType OptionalClosingTagMode
        {
            get
            {
                //there are no optional closing tags for this element
                return OptionalClosingTagType.None;
            }
        }

        override internal string[] OptionalClosingTagSpecifiedTags
        {
            get
            {
                // This is null rather than an empty array, matching the None mode above.
                return null;
            }
        }


        override internal List<string> ResetTags
        {
            get
            {
                // This is the shared static list, not a copy.
                return s_ResetTags;
            }
        }

        override internal List<string> IgnoreTags
        {
            get
            {
                return s_IgnoreTags;
            }
        }
    }



}
