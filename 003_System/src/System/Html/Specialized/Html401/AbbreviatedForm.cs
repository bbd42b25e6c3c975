/*
 * Element type for the ABBR tag, linked to that name by its attribute, that reports fixed parser
 * rules: inline, neither head-level nor structure-module, no nested elements, and a closing tag
 * always required. Its reset and ignore tag lists are static, built once by the static constructor
 * and shared by every instance.
 */
using System.Collections.Generic;
using System.Html;

namespace System.Html.Specialized.Html401
{
    [HtmlTagAttributesMapper(TagName = "ABBR")]
    public sealed class AbbreviatedForm : HtmlElement
    {

        internal AbbreviatedForm(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition) : base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
        {
        }


        #region implementation of abstract properties

        internal override bool AllowNestedElements
        {
            get
            {
                return false;
            }
        }

        internal override ElementClosingTagRequirement ClosingTagRequirement
        {
            get
            {
                return ElementClosingTagRequirement.Required;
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
                return true;
            }
        }

        internal override bool IsStructureModuleElement
        {
            get
            {
                return false;
            }
        }

        internal override System.Html.OptionalClosingTagType OptionalClosingTagMode
        {
            get
            {
                return System.Html.OptionalClosingTagType.None;
            }
        }

        /// <summary>
        /// Returns null, matching OptionalClosingTagMode None above; callers reading it must handle
        /// null.
        /// </summary>
        internal override string[] OptionalClosingTagSpecifiedTags
        {
            get
            {
                return null;
            }
        }

        static System.Collections.Generic.List<string> s_ResetTags;

        static System.Collections.Generic.List<string> s_IgnoreTags;

        /// <summary>
        /// Returns the shared static list itself, not a copy, so any change made through it shows
        /// up for all ABBR elements.
        /// </summary>
        internal override System.Collections.Generic.List<string> ResetTags
        {
            get
            {
                return s_ResetTags;
            }
        }

        internal override System.Collections.Generic.List<string> IgnoreTags
        {
            get
            {
                return s_IgnoreTags;
            }
        }



        #endregion


        #region ' Static Constructor '

        /// <summary>
        /// Runs before the first instance or static member is used, so ResetTags and IgnoreTags are
        /// never null when read; the arrays are copied into lists that hold the tag names in upper
        /// case.
        /// </summary>
        static AbbreviatedForm()
        {
            string[] staticResetTags = { "ADDRESS", "BLOCKQUOTE", "CENTER", "DIR", "DIV", "DL", "FIELDSET", "FORM", "H1", "H2", "H3", "H4", "H5", "H6", "LI", "MENU", "NOFRAMES", "OL", "P", "PRE", "UL", "HR", "ISINDEX", "PARAM" };
            s_ResetTags = new List<string>(staticResetTags);

            string[] staticIgnoreTags = { "AREA", "CAPTION", "COL", "COLGROUP", "LEGEND", "OPTGROUP", "OPTION", "TBODY", "TD", "TFOOT", "TH", "THEAD", "TR" };
            s_IgnoreTags = new List<string>(staticIgnoreTags);
        }

        #endregion


    }


}
