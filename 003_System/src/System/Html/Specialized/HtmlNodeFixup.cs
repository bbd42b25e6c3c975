/*
 * Records a change to a parsed node together with its earlier value. For attributes it also
 * records the quote character that surrounded the value in the document's raw HTML.
 */
namespace System.Html.Specialized
{
    internal class HtmlNodeFixup
    {
        internal readonly FixupType Type;
        internal readonly HtmlNode HtmlNode;
        internal string OriginalValue;
        internal char ValueEnclosingCharacter;

        private HtmlNodeFixup()
        {
        }

        internal HtmlNodeFixup(FixupType type, HtmlNode node, string originalValue)
        {
            this.Type = type;
            this.HtmlNode = node;
            OriginalValue = originalValue;

            // Only attributes get a quote. A negative ValueStartPos falls back to a double quote.
            // Otherwise the character just before the value is kept if it is ' or ", and '\0'
            // marks an unquoted value. A start at or past the end of RawHtml leaves the default
            // '\0'.
            if (node is HtmlAttribute)
            {
                if (node.NodePosition.ValueStartPos < 0)
                {
                    ValueEnclosingCharacter = '"';
                    return;
                }

                if (node.OwnerDocument.RawHtml.Length > node.NodePosition.ValueStartPos)
                {
                    ValueEnclosingCharacter = node.OwnerDocument.RawHtml[node.NodePosition.ValueStartPos - 1];
                    if ("'\"".IndexOf(ValueEnclosingCharacter) == -1)
                        ValueEnclosingCharacter = '\0';
                }
            }
        }
    }
}
