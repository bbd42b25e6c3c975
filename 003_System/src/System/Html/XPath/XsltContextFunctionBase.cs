/*
 * Adapts an XsltFunctionEntry to the IXsltContextFunction contract. The arity and types reported
 * to the XPath engine come from the entry. The explicit interface Invoke rewrites the arguments in
 * place and then passes them to the subclass's Invoke.
 */
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace System.Html.XPath
{
    /// <summary>
    /// Base of the XPath extension functions: the function is described by an
    /// <see cref="XsltFunctionEntry"/>, and its arguments are converted to the types the entry
    /// declares before <see cref="Invoke"/> is called (a node-set to the string value of its first
    /// node, and so on).
    /// </summary>
    internal abstract class XsltContextFunctionBase : IXsltContextFunction
    {
        protected XsltFunctionEntry m_FunctionDef;

        protected XsltContextFunctionBase(XsltFunctionEntry functionDef)
        {
            m_FunctionDef = functionDef;
        }

        public int Minargs
        {
            get { return m_FunctionDef.MinArgs; }
        }

        public int Maxargs
        {
            get { return m_FunctionDef.MaxArgs; }
        }

        public XPathResultType ReturnType
        {
            get { return m_FunctionDef.ReturnType; }
        }

        public XPathResultType[] ArgTypes
        {
            get { return m_FunctionDef.ArgTypes; }
        }

        public abstract object Invoke(XsltContext xsltContext, object[] args, XPathNavigator docContext);

        object IXsltContextFunction.Invoke(XsltContext xsltContext, object[] args, XPathNavigator docContext)
        {
            // Arguments beyond the declared types, and those declared as any type other than
            // String or Number, are passed on unchanged.
            for (int i = 0; i < args.Length && i < m_FunctionDef.ArgTypes.Length; i++)
            {
                switch (m_FunctionDef.ArgTypes[i])
                {
                    case XPathResultType.String:
                        args[i] = ToStringArgument(args[i]);
                        break;
                    case XPathResultType.Number:
                        if (!(args[i] is double))
                        {
                            double number;
                            // A node-set whose first node holds "12.5" becomes 12.5; an empty
                            // node-set, or text such as "abc", becomes NaN.
                            args[i] = double.TryParse(ToStringArgument(args[i]), NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : double.NaN;
                        }
                        break;
                }
            }
            return Invoke(xsltContext, args, docContext);
        }

        private static string ToStringArgument(object value)
        {
            XPathNodeIterator nodes = value as XPathNodeIterator;
            if (nodes != null)
            {
                // Reading moves the iterator past the first node.
                return nodes.MoveNext() ? nodes.Current.Value : string.Empty;
            }
            if (value is bool)
            {
                // Booleans use the XPath spellings rather than .NET's "True" and "False".
                return (bool)value ? "true" : "false";
            }
            if (value is double)
            {
                // XmlConvert writes culture-independent text, with "NaN" and "INF" for the special
                // values.
                return XmlConvert.ToString((double)value);
            }
            // Any other value, strings included, is converted with the invariant culture; null
            // gives an empty string.
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
