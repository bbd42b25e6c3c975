/*
 * Creates element objects by tag name. On first use, the assembly is scanned for HtmlElement
 * subclasses that carry HtmlTagAttributesMapperAttribute, and their constructors are kept in a map
 * keyed by upper-case tag name. Create looks the tag up and calls the mapped constructor with
 * arguments shaped to its parameter count, or falls back to GenericHtmlElement. Each element also
 * creates its node in the document's XML mirror, and subclasses state their closing-tag and
 * nesting rules through the abstract members.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Html.Specialized;

namespace System.Html
{
    /// <summary>
    /// An HTML element. A tag with a class marked by <see cref="HtmlTagAttributesMapperAttribute"/>
    /// gets an instance of that class; any other tag gets a <see cref="GenericHtmlElement"/>.
    /// </summary>
    public abstract class HtmlElement : HtmlNode
    {
        /// <summary>
        /// One empty list is handed out by every element that does not override ResetTags or
        /// IgnoreTags, so all of them share its contents.
        /// </summary>
        private static readonly List<string> s_NoTags = new List<string>();
        private static Dictionary<string, ConstructorInfo> s_TagClasses;
        private static readonly object s_SyncRoot = new object();

        private readonly bool m_IsEmptyTag;

        internal HtmlElement(string prefix, string localName, string namespaceURI, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition)
            : base(System.Xml.XmlNodeType.Element, null, doc, parsedPosition)
        {
            m_IsEmptyTag = isEmptyTag;
            // The document's XML mirror must already exist, since the element's node is created in
            // it.
            XmlNode = new XmlRefElement(prefix, localName, namespaceURI, doc.XmlDocument, this);
        }

        internal bool IsEmptyTag
        {
            get { return m_IsEmptyTag; }
        }

        internal abstract ElementClosingTagRequirement ClosingTagRequirement { get; }
        internal abstract bool AllowNestedElements { get; }
        internal abstract bool IsHeadLevelElement { get; }
        internal abstract bool IsInlineElement { get; }
        internal abstract bool IsStructureModuleElement { get; }
        internal abstract OptionalClosingTagType OptionalClosingTagMode { get; }
        internal abstract string[] OptionalClosingTagSpecifiedTags { get; }

        internal virtual List<string> ResetTags
        {
            get { return s_NoTags; }
        }

        internal virtual List<string> IgnoreTags
        {
            get { return s_NoTags; }
        }

        internal virtual bool IsDeprecated
        {
            get { return false; }
        }

        /// <summary>
        /// Creates the element for a tag name, whatever its case.
        /// </summary>
        internal static HtmlElement Create(HtmlDocument doc, string tagName, bool isEmptyTag, NodePosition parsedPosition)
        {
            ConstructorInfo ctor;
            // A tag written "td", "Td" or "TD" finds the same entry.
            if (TagClasses.TryGetValue(tagName.ToUpper(CultureInfo.InvariantCulture), out ctor))
            {
                // BODY's constructor takes no namespace.
                object[] args = (ctor.GetParameters().Length == 5)
                    ? new object[] { string.Empty, tagName, doc, isEmptyTag, parsedPosition }
                    : new object[] { string.Empty, tagName, string.Empty, doc, isEmptyTag, parsedPosition };
                // The argument array has to match the chosen constructor in order and types; a
                // mapped class whose constructor has any other shape fails here.
                return (HtmlElement)ctor.Invoke(args);
            }
            return new GenericHtmlElement(tagName, doc, isEmptyTag, parsedPosition);
        }

        private static Dictionary<string, ConstructorInfo> TagClasses
        {
            get
            {
                // The lock is taken on every access, and the map is published only once it is
                // complete.
                lock (s_SyncRoot)
                {
                    if (s_TagClasses == null)
                    {
                        Dictionary<string, ConstructorInfo> tagClasses = new Dictionary<string, ConstructorInfo>();
                        // Only classes in this assembly are scanned.
                        foreach (Type type in typeof(HtmlElement).Assembly.GetTypes())
                        {
                            if (!type.IsSubclassOf(typeof(HtmlElement))) continue;
                            // The attribute must sit on the class itself; one on a base class is
                            // not inherited here.
                            object[] mappers = type.GetCustomAttributes(typeof(HtmlTagAttributesMapperAttribute), false);
                            if (mappers.Length == 0) continue;
                            ConstructorInfo[] ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                            // Only the first constructor that reflection returns is kept, so a
                            // mapped class needs a single constructor. When two classes map the
                            // same tag, the one met last wins.
                            tagClasses[((HtmlTagAttributesMapperAttribute)mappers[0]).TagName.ToUpper(CultureInfo.InvariantCulture)] = ctors[0];
                        }
                        s_TagClasses = tagClasses;
                    }
                    return s_TagClasses;
                }
            }
        }
    }

    /// <summary>
    /// An element whose tag has no class of its own (HTML, HEAD, P, A, TR, TD, FONT ...).
    /// </summary>
    public sealed class GenericHtmlElement : HtmlElement
    {
        internal GenericHtmlElement(string localName, HtmlDocument doc, bool isEmptyTag, NodePosition parsedPosition)
            : base(string.Empty, localName, string.Empty, doc, isEmptyTag, parsedPosition)
        {
        }

        internal override ElementClosingTagRequirement ClosingTagRequirement
        {
            // A tag parsed as empty, such as br, forbids a closing tag and holds no children; any
            // other tag requires a closing tag.
            get { return IsEmptyTag ? ElementClosingTagRequirement.Forbidden : ElementClosingTagRequirement.Required; }
        }

        internal override bool AllowNestedElements
        {
            get { return !IsEmptyTag; }
        }

        internal override bool IsHeadLevelElement
        {
            get { return false; }
        }

        internal override bool IsInlineElement
        {
            get { return false; }
        }

        internal override bool IsStructureModuleElement
        {
            get { return false; }
        }

        internal override OptionalClosingTagType OptionalClosingTagMode
        {
            get { return OptionalClosingTagType.None; }
        }

        internal override string[] OptionalClosingTagSpecifiedTags
        {
            get { return null; }
        }
    }
}
