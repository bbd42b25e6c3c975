using System;
using System.Xml.XPath;
using System.Html.Specialized;
using System.Collections.Generic;

#pragma warning disable 1591
namespace System.Html.Specialized.Html401
{
    /// <summary>
    /// html F0RM tag
    /// <para>
    /// The &lt;form&gt; element is generally used for capturing information that will be sent to the server. For example, a sign-up sheet for a monthly newsletter on the use of doubly-linked lists is likely to include a form field for a person's name, probably with a label that says "Name:". Because this information is for the server to use, you need to include a URL for sending the form, and this information is stored as an attribute of the FORM element.
    /// </para>
    /// </summary>
    [HtmlTagAttributesMapper(TagName = "FORM")]
    public sealed class Form : HtmlElement
    {
        /// <summary>
        /// Internal, so forms can only be created inside this assembly.
        /// </summary>
        internal Form(
            string prefix,
            string localName,
            string namespaceURI,
            HtmlDocument doc,
            bool isEmptyTag,
            NodePosition parsedPosition) :
            base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
        { }

        #region Method inheriting
        /// <summary>
        /// A FORM is only closed by its own end tag.
        /// </summary>
        internal override ElementClosingTagRequirement ClosingTagRequirement
        {
            get 
            {
                return ElementClosingTagRequirement.Required; 
            }
        }

        internal override bool AllowNestedElements
        {
            // Child elements may be placed inside a form.
            get { return true; }
        }

        internal override bool IsHeadLevelElement
        {
            get { return false; }
        }

        internal override bool IsInlineElement
        {
            get { return false; }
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
            // Null, consistent with the None mode above.
            get { return null; }
        }

        /// <summary>
        /// A static empty list, returned as is by every instance. Adding to it changes every Form
        /// at once.
        /// </summary>
        static List<string> s_ResetTags = new List<string>(
            new string[] { });

        /// <summary>
        /// closing tags for these elements will not close this element 
        /// </summary>
        internal override List<string> ResetTags
        {
            get { return s_ResetTags; }
        }

        /// <summary>
        /// Table-part and option tags are skipped while a form is current. The list is static and
        /// returned directly, so editing it affects every Form.
        /// </summary>
        static List<string> s_IgnoreTags = new List<string>(
            "AREA CAPTION COL COLGROUP OPTGROUP OPTION TBODY TD TFOOT TH THEAD TR".Split(' '));
        
        /// <summary>
        /// if tags in this array are detected while this element is current and parsing is still in progress
        /// they are ignored and the processor keeps theis element as current
        /// </summary>
        internal override List<string> IgnoreTags
        {
            get { return s_IgnoreTags; }
        }

        #endregion
    }
}
