/*
 * Parser model of the BODY element: the closing tag is optional, nested elements are allowed and
 * it counts as a structure-module element.
 */
using System.Html;

namespace System.Html.Specialized.Html401
{
    /// <summary>
    /// Represents the body element within an HTML document
    /// </summary>
    [HtmlTagAttributesMapper(TagName = "BODY")]
    public sealed class Body : HtmlElement
    {
        /// <summary>
        /// Unlike the other element classes here, it takes no namespace argument and always passes
        /// an empty one to the base.
        /// </summary>
        internal Body(string prefix, string localName, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition) : base(prefix, localName, string.Empty, doc, isEmptyTag, parsedPosition)
        { 
        }
        internal override ElementClosingTagRequirement ClosingTagRequirement { get { return ElementClosingTagRequirement.Optional; } }
        internal override bool AllowNestedElements { get { return true; } }
        internal override bool IsHeadLevelElement { get { return false; } }
        internal override bool IsInlineElement { get { return false; } }
        internal override bool IsStructureModuleElement { get { return true; } }
        internal override OptionalClosingTagType OptionalClosingTagMode { get { return OptionalClosingTagType.MustBeOnlyContainedInsideSpeficiedTags; } }
        /// <summary>
        /// Each call returns a new one-element array naming HTML, the tag list for the
        /// MustBeOnlyContainedInsideSpeficiedTags mode.
        /// </summary>
        internal override string[] OptionalClosingTagSpecifiedTags { get { return new string[] { "HTML" }; } }
    }
}
