/*
 * LoadHtml stores the source text, starts a fresh XML mirror and parses with HtmlAgilityPack. It
 * then copies the parsed tree depth-first through AppendParsedNode, which creates the matching
 * HtmlElement, HtmlAttribute and HtmlTextElement objects and hangs their XML nodes under the
 * parent's. The structure fixups run only once the whole tree is in place.
 */
using System.Collections.Generic;
using System.Xml;
using System.Html.Specialized;
using Hap = HtmlAgilityPack;

namespace System.Html
{
    /// <summary>
    /// An HTML document. HtmlAgilityPack does the parsing; the tree it gives is copied into
    /// <see cref="HtmlNode"/>s (an element class per tag, see <see cref="HtmlTagAttributesMapperAttribute"/>)
    /// and their XML mirror. Comments are left out. When the page has no single HTML root element,
    /// one is put around its top-level nodes.
    /// </summary>
    public class HtmlDocument : HtmlNode
    {
        private string m_RawHtml = string.Empty;

        public HtmlDocument()
            : base(XmlNodeType.Document, null, null, NodePosition.ReadOnly)
        {
            XmlNode = new XmlRefDocument(this);
        }

        internal string RawHtml
        {
            get { return m_RawHtml; }
        }

        internal XmlDocument XmlDocument
        {
            get { return (XmlDocument)XmlNode; }
        }

        public void LoadHtml(string html)
        {
            m_RawHtml = html;
            // A new mirror document replaces any earlier tree, so loading again starts from empty.
            XmlNode = new XmlRefDocument(this);

            Hap.HtmlDocument parsed = new Hap.HtmlDocument();
            parsed.LoadHtml(html);

            Hap.HtmlNode htmlRoot = null;
            int elementsCount = 0;
            // Only element children are counted; text and comments at the top level are not.
            foreach (Hap.HtmlNode node in parsed.DocumentNode.ChildNodes)
            {
                if (node.NodeType == Hap.HtmlNodeType.Element)
                {
                    elementsCount++;
                    if ("html".Equals(node.Name)) htmlRoot = node;
                }
            }

            // For "<html>…</html>" with only whitespace around it, the parsed root is used as it
            // is and the surrounding text is dropped. For "<p>a</p><p>b</p>", the two elements
            // lead to an inserted root that holds every top-level node.
            if (elementsCount == 1 && htmlRoot != null)
            {
                AppendParsedNode(XmlNode, htmlRoot);
            }
            else
            {
                HtmlElement root = HtmlElement.Create(this, "html", false, NodePosition.Inserted);
                XmlNode.AppendChild(root.XmlNode);
                foreach (Hap.HtmlNode node in parsed.DocumentNode.ChildNodes)
                {
                    AppendParsedNode(root.XmlNode, node);
                }
            }

            RenvatiaHtmlStructureFixups.ApplyFixups(this);
        }

        private void AppendParsedNode(XmlNode parent, Hap.HtmlNode node)
        {
            NodePosition position = new NodePosition();
            position.NodeStartPos = node.StreamPosition;
            // The node spans from its stream position over its full outer length, tags included.
            position.NodeEndPos = node.StreamPosition + node.OuterLength;

            // Nodes that are neither text nor elements are not copied, and neither is anything
            // beneath them.
            if (node.NodeType == Hap.HtmlNodeType.Text)
            {
                HtmlTextElement text = new HtmlTextElement(this, ((Hap.HtmlTextNode)node).Text, position);
                parent.AppendChild(text.XmlNode);
            }
            else if (node.NodeType == Hap.HtmlNodeType.Element)
            {
                HtmlElement element = HtmlElement.Create(this, node.Name, Hap.HtmlNode.IsEmptyElement(node.Name), position);
                parent.AppendChild(element.XmlNode);

                foreach (Hap.HtmlAttribute attribute in node.Attributes)
                {
                    NodePosition attributePosition = new NodePosition();
                    attributePosition.NameStartPos = attribute.StreamPosition;
                    attributePosition.ValueStartPos = attribute.ValueStartIndex;
                    attributePosition.ValueEndPos = attribute.ValueStartIndex + attribute.ValueLength;

                    HtmlAttribute htmlAttribute = new HtmlAttribute(this, attribute.Name, attribute.Value, attributePosition);
                    element.XmlNode.Attributes.Append((XmlAttribute)htmlAttribute.XmlNode);
                }

                // Children are appended in source order, after the attributes.
                foreach (Hap.HtmlNode child in node.ChildNodes)
                {
                    AppendParsedNode(element.XmlNode, child);
                }
            }
        }
    }
}
