/*
 * Describes the INS element to the HTML parser as an inline element that needs a closing tag, has
 * no optional closing-tag rules and is neither head-level nor a structure-module element. The
 * reset and ignore lists are static, so every INS element returns the same two list objects.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;

namespace System.Html.Specialized.Html401
{
    //http://www.w3schools.com/tags/tag_INS.asp
    /// <summary>  
    /// Object model HTML 4.01 INS  
    /// </summary>  
    [HtmlTagAttributesMapper(TagName = "INS")]
    public sealed class InsertedText : HtmlElement
    {
        /// <summary>
        /// Empty and shared by all instances, so anything added through ResetTags changes the
        /// result for every INS element at once.
        /// </summary>
        private static System.Collections.Generic.List<string> s_ResetTags = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Built once when the class is initialized and returned by IgnoreTags; it names table
        /// parts, AREA, LEGEND and the option tags.
        /// </summary>
        private static System.Collections.Generic.List<string> s_IgnoreTags = new System.Collections.Generic.List<string>(new string[]{
            "AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION", "TBODY", "TD", "TFOOT", "TH", "THEAD", "TR"
        });

        /// <summary>  
        /// Create new HTML Inserted element object  instance  
        /// </summary>  
        /// <param name="prefix"></param>  
        /// <param name="localName"></param>  
        /// <param name="namespaceURI"></param>  
        /// <param name="doc"></param>  
        internal InsertedText(
            string prefix, string localName, string namespaceURI,
            HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition)
            : base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
        {
        }

        internal override ElementClosingTagRequirement ClosingTagRequirement
        {
            get { return ElementClosingTagRequirement.Required; }
        }

        internal override bool AllowNestedElements
        {
            get { return false; }
        }

        internal override bool IsHeadLevelElement
        {
            get { return false; }
        }

        internal override bool IsInlineElement
        {
            get { return true; }
        }

        internal override bool IsStructureModuleElement
        {
            get { return false; }
        }

        internal override OptionalClosingTagType OptionalClosingTagMode
        {
            get { return OptionalClosingTagType.None; }
        }

        internal override string[] OptionalClosingTagSpecifiedTags
        {
            // Null is returned because OptionalClosingTagMode is None, so there are no tags to
            // list for an optional closing tag.
            get { return null; }
        }

        internal override System.Collections.Generic.List<string> ResetTags
        {
            get { return s_ResetTags; }
        }

        internal override System.Collections.Generic.List<string> IgnoreTags
        {
            get { return s_IgnoreTags; }
        }
    }
}
