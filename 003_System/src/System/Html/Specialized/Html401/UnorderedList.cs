using System.Collections.Generic;

namespace System.Html.Specialized.Html401
{
    /// <summary>
    /// Represents an Unordered HTML List.
    /// </summary>
    [HtmlTagAttributesMapper(TagName = "UL")]
    public sealed class UnorderedList : HtmlElement
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Html.Specialized.Html401.UnorderedList"/> class.
        /// </summary>
        /// <param name="prefix">The prefix of the new element.</param>
        /// <param name="localName">The local name of the new element.</param>
        /// <param name="namespaceURI">The namespace URI of the new element.</param>
        /// <param name="doc">The <see cref="T:System.Html.Specialized.HtmlDocument"/> on which the new element is created.</param>
        /// <param name="isEmptyTag"><b>true</b>, if this is a self-closed empty tag; <b>false</b> otherwise.</param>
        /// <param name="parsedPosition">The position of the element in the parsed html document.</param>
        internal UnorderedList(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition)
            :base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
        {
        }

        #endregion

        #region Properties

        #region Overridden

        /// <summary>
        /// A UL must be closed explicitly. Its end is never inferred from sibling tags.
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
            get
            {
                return true;
            }
        }

        internal override bool IsHeadLevelElement
        {
            get
            {
                return false;
            }
        }

        internal override bool IsInlineElement
        {
            get
            {
                return false;
            }
        }

        internal override bool IsStructureModuleElement
        {
            get
            {
                return false;
            }
        }

        internal override OptionalClosingTagType OptionalClosingTagMode
        {
            get
            {
                return OptionalClosingTagType.None;
            }
        }

        internal override string[] OptionalClosingTagSpecifiedTags
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The PARAM tag is listed in ResetTags for a UL. This list is shared by every instance and
        /// must not be changed.
        /// </summary>
        private static List<string> s_ResetTags = new List<string>(new string[] { "PARAM" });
        internal override List<string> ResetTags
        {
            get
            {
                return s_ResetTags;
            }
        }

        /// <summary>
        /// These table, form and map tags are listed in IgnoreTags for a UL. The list is static and
        /// shared by all instances.
        /// </summary>
        private static List<string> s_IgnoreTags = new List<string>(new string[] { "AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION", "TBODY", 
            "TD", "TFOOT", "TH", "THEAD", "TR" });
		
        internal override List<string> IgnoreTags
        {
            get
            {
                return s_IgnoreTags;
            }
        }

        #endregion

        #endregion
    }
}
