/*
 * Parser rules for the LEGEND element. It must have an end tag, takes no nested elements, counts
 * as inline, and belongs to neither head-level nor structure-module elements. Its reset and ignore
 * tag lists are static, so every LEGEND instance returns the same two list objects.
 */
using System;

namespace System.Html.Specialized.Html401
{
    /// <summary>
    /// html LEGEND tag
    /// </summary>
    /// <remarks>
    /// <para>
    /// defines the position of fieldset legend
    /// </para>
    /// <para>
    /// The LEGEND element allows authors to assign a caption to a FIELDSET.
    /// </para>
    /// </remarks>
    [HtmlTagAttributesMapper(TagName = "LEGEND")]
    public sealed class FieldsetLegend : HtmlElement
    {
        /// <summary>
        /// Takes no arguments of its own and hands all of them to the HtmlElement base.
        /// </summary>
        internal FieldsetLegend
        (
            string prefix,
            string localName,
            string namespaceURI,
            HtmlDocument doc,
            bool isEmptyTag,
            NodePosition parsedPosition) :
            base(prefix, localName, namespaceURI, doc, isEmptyTag, parsedPosition)
        { }

        #region Method inheriting
        internal override ElementClosingTagRequirement ClosingTagRequirement
        {
            get 
            {
                return ElementClosingTagRequirement.Required; 
            }
        }

        /// <summary>
        /// Returns false, unlike Form, which returns true for the same property.
        /// </summary>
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

        /// <summary>
        /// Null goes with the None mode above, since that mode has no tags to consult.
        /// </summary>
        internal override string[] OptionalClosingTagSpecifiedTags
        {
            get { return null; }
        }


        /// <summary>
        /// Splitting on single spaces gives 22 uppercase names. The getter returns this list itself
        /// rather than a copy, so a change made through it affects every LEGEND.
        /// </summary>
        static System.Collections.Generic.List<string> s_ResetTags = new System.Collections.Generic.List<string>(
            "ADDRESS BLOCKQUOTE CENTER DIR DIV DL FIELDSET FORM H1 H2 H3 H4 H5 H6 LI MENU NOFRAMES OL P UL HR ISINDEX".Split(' '));

        internal override System.Collections.Generic.List<string> ResetTags
        {
            get { return s_ResetTags; }
        }

        static System.Collections.Generic.List<string> s_IgnoreTags = new System.Collections.Generic.List<string>(
            "AREA CAPTION COL COLGROUP OPTGROUP OPTION TBODY TD TFOOT TH THEAD TR".Split(' '));

        /// <summary>
        /// Holds the 12 table and option names, the same set Form uses.
        /// </summary>
        internal override System.Collections.Generic.List<string> IgnoreTags
        {
            get { return s_IgnoreTags; }
        }
        #endregion
    }
}
