namespace System.Html.Specialized
{
    /// <summary>
    /// Lets a wrapper return the HtmlNode it was built from.
    /// </summary>
    internal interface IHtmlNodeReferenceHolder
    {
        /// <summary>
        /// gets back a reference to the <see cref="HtmlNode"/> source of this instance
        /// </summary>
        HtmlNode HtmlNodeReference { get; }
    }
}
