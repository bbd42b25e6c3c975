/*
 * Wraps one parsed attribute; its XML mirror, an XmlRefAttribute with the lower-cased name and the
 * same value, points back to it.
 */
using System.Xml;
using System.Html.Specialized;

namespace System.Html
{
    /// <summary>
    /// An attribute of an HTML element.
    /// </summary>
    public sealed class HtmlAttribute : HtmlNode
    {
        internal HtmlAttribute(HtmlDocument doc, string name, string value, NodePosition parsedPosition)
            : base(XmlNodeType.Attribute, value, doc, parsedPosition)
        {
            XmlNode = new XmlRefAttribute(name, doc.XmlDocument, this);
            XmlNode.Value = value;
        }
    }
}
