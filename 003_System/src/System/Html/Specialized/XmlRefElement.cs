using System;
using System.Xml;
using System.Globalization;

namespace System.Html.Specialized
{
    /// <summary>
    /// An XML element that keeps a link back to the HTML node it was built from.
    /// </summary>
    internal sealed class XmlRefElement : XmlElement, IHtmlNodeReferenceHolder
    {
        private HtmlNode m_Reference;

        private string m_CaseSensitiveName;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:System.Html.Specialized.XmlRefElement"/> class.
        /// </summary>
        /// <param name="prefix">The prefix of the new element.</param>
        /// <param name="localName">The local name of the new element.</param>
        /// <param name="namespaceURI">The namespace URI of the new element.</param>
        /// <param name="doc">The <see cref="T:System.Xml.XmlDocument"/> on which the new element is created.</param>
        /// <param name="reference">The HTML node to refer to.</param>
        internal XmlRefElement(string prefix, string localName, string namespaceURI, XmlDocument doc, HtmlNode reference)
            :base(prefix, localName.ToLower(CultureInfo.InvariantCulture), namespaceURI, doc)
        {
            this.m_Reference = reference;

            this.m_CaseSensitiveName = localName;
        }

        #region IHtmlNodeReferenceHolder Members

        HtmlNode IHtmlNodeReferenceHolder.HtmlNodeReference
        {
            get
            {
                return this.m_Reference;
            }
        }

        #endregion        
    }
}
