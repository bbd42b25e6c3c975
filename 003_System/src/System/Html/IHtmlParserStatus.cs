using System.Collections.Generic;

namespace System.Html
{
    /// <summary>
    /// interface to a class that has a <see cref="HtmlDocument"/> instance reference
    /// </summary>
    internal interface IHtmlParserStatus
    {
        /// <summary>
        /// reference to a <see cref="HtmlDocument"/> instance
        /// </summary>
        HtmlDocument Document { get; }

        /// <summary>
        /// the element referenced in this property in most cases is the last element added to the document
        /// </summary>
        HtmlNode CurrentNode { get; set; }

        /// <summary>
        /// the element referenced in this property is the element that was opened last but is still 
        /// actually in control, so new elements will usually be added as children to this one
        /// </summary>
        HtmlNode LastAddedElement { get; set; }

        /// <summary>
        /// There is no setter, so callers cannot replace the stack. Pushes and pops go to whatever
        /// instance the getter returns.
        /// </summary>
        Stack<HtmlNode> CurrentNodeStack { get; }
    }
}
