using System.Xml;

namespace System.Html.Specialized
{
    /// <summary>
    /// The XML mirror of an <see cref="HtmlDocument"/>.
    /// </summary>
    internal sealed class XmlRefDocument : XmlDocument, IHtmlNodeReferenceHolder
    {
        private readonly HtmlNode m_Reference;

        internal XmlRefDocument(HtmlNode reference)
        {
            m_Reference = reference;
        }

        HtmlNode IHtmlNodeReferenceHolder.HtmlNodeReference
        {
            get { return m_Reference; }
        }
    }

    /// <summary>
    /// The XML mirror of an <see cref="HtmlTextElement"/>.
    /// </summary>
    internal sealed class XmlRefText : XmlText, IHtmlNodeReferenceHolder
    {
        private readonly HtmlNode m_Reference;

        internal XmlRefText(string text, XmlDocument doc, HtmlNode reference)
            : base(text, doc)
        {
            m_Reference = reference;
        }

        HtmlNode IHtmlNodeReferenceHolder.HtmlNodeReference
        {
            get { return m_Reference; }
        }
    }

    /// <summary>
    /// The XML mirror of an <see cref="HtmlAttribute"/>; the name is lower-cased like the
    /// element names.
    /// </summary>
    internal sealed class XmlRefAttribute : XmlAttribute, IHtmlNodeReferenceHolder
    {
        private readonly HtmlNode m_Reference;

        internal XmlRefAttribute(string name, XmlDocument doc, HtmlNode reference)
            : base(string.Empty, name.ToLowerInvariant(), string.Empty, doc)
        {
            m_Reference = reference;
        }

        HtmlNode IHtmlNodeReferenceHolder.HtmlNodeReference
        {
            get { return m_Reference; }
        }
    }
}
