using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Html.Specialized;

namespace System.Html
{
    /// <summary>
    /// A node of a parsed HTML document. Every node has a mirror node in an XmlDocument that points
    /// back to it (<see cref="XmlRefElement"/>); XPath runs on the mirror and its results are mapped
    /// back to HTML nodes.
    /// </summary>
    public class HtmlNode
    {
        private readonly XmlNodeType m_NodeType;
        private readonly HtmlDocument m_OwnerDocument;
        private readonly NodePosition m_NodePosition;

        /// <summary>
        /// The mirror of this node in the document's XmlDocument.
        /// </summary>
        internal XmlNode XmlNode;

        internal HtmlNode(XmlNodeType nodeType, string value, HtmlDocument ownerDocument, NodePosition parsedPosition)
        {
            m_NodeType = nodeType;
            m_OwnerDocument = ownerDocument;
            m_NodePosition = parsedPosition;

            if (nodeType == XmlNodeType.Text)
            {
                XmlNode = new XmlRefText(value, ownerDocument.XmlDocument, this);
            }
        }

        internal XmlNodeType NodeType
        {
            get { return m_NodeType; }
        }

        internal NodePosition NodePosition
        {
            get { return m_NodePosition; }
        }

        public HtmlDocument OwnerDocument
        {
            get { return (m_OwnerDocument != null) ? m_OwnerDocument : this as HtmlDocument; }
        }

        /// <summary>
        /// The text of this node and all its descendants, as it stands in the HTML (entities are
        /// not decoded).
        /// </summary>
        public string InnerText
        {
            get { return XmlNode.InnerText; }
        }

        public HtmlNode NextSibling
        {
            get { return FromXmlNode(XmlNode.NextSibling); }
        }

        public HtmlNodeList SelectNodes(string xpath, XsltContext context)
        {
            return new HtmlNodeList(context == null ? XmlNode.SelectNodes(xpath) : XmlNode.SelectNodes(xpath, context));
        }

        public HtmlNode SelectSingleNode(string xpath)
        {
            return SelectSingleNode(xpath, null);
        }

        public HtmlNode SelectSingleNode(string xpath, XsltContext context)
        {
            return FromXmlNode(context == null ? XmlNode.SelectSingleNode(xpath) : XmlNode.SelectSingleNode(xpath, context));
        }

        /// <summary>
        /// Evaluates an XPath expression with this node as the context node. A string, number or
        /// boolean result is returned as it is; a node-set gives the string value of its first
        /// node, or null when it is empty.
        /// </summary>
        public object EvaluateXPath(string xpath, XsltContext context)
        {
            XPathNavigator navigator = XmlNode.CreateNavigator();
            XPathExpression expression = navigator.Compile(xpath);
            if (context != null)
            {
                expression.SetContext(context);
            }

            object result = navigator.Evaluate(expression);
            XPathNodeIterator nodes = result as XPathNodeIterator;
            if (nodes != null)
            {
                return nodes.MoveNext() ? nodes.Current.Value : null;
            }
            return result;
        }

        internal static HtmlNode FromXmlNode(XmlNode node)
        {
            IHtmlNodeReferenceHolder holder = node as IHtmlNodeReferenceHolder;
            return (holder != null) ? holder.HtmlNodeReference : null;
        }
    }
}
