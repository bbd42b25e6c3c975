/*
 * Resolves names in the XPath expressions of a running script. Functions are looked up in three
 * places in order: first the built-in OWFunctions table by prefix and name, then, for unprefixed
 * names only, the functions defined on the execution context, and last the static extra context.
 * Every variable reference is read from the execution context as a string. Each instance is bound
 * to one execution context, and the nested function and variable wrappers call back into it when
 * an expression is evaluated.
 */
using System.Collections.Generic;
using System.Html.XPath;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace AlriLin.Core.Gatherer.BLL
{
    /// <summary>
    /// The XPath context of a running script: $name reads a script variable; the str:, reg-ex: and
    /// date: functions are those of <see cref="OWFunctions"/>; an unprefixed name is a function the
    /// script defined; anything else goes to the XsltContext a script may add.
    /// </summary>
    internal class GathererXsltContext : System.Xml.Xsl.XsltContext
    {
        /// <summary>
        /// Set by a script's XsltContext element.
        /// </summary>
        internal static System.Xml.Xsl.XsltContext AdditonalContext;

        private readonly GathererExecutionContext m_ExecutionContext;

        private GathererXsltContext(NameTable nameTable, GathererExecutionContext executionContext)
            : base(nameTable)
        {
            m_ExecutionContext = executionContext;
            // Registers each built-in prefix as urn:prefix unless it is already bound, so
            // expressions using those prefixes compile. A prefix listed more than once is added
            // only once.
            foreach (XsltFunctionEntry entry in OWFunctions.FUNCTIONS)
            {
                if (LookupNamespace(entry.Prefix) == null)
                {
                    AddNamespace(entry.Prefix, "urn:" + entry.Prefix);
                }
            }
        }

        internal static GathererXsltContext GetInstance(NameTable nameTable, GathererExecutionContext executionContext)
        {
            // A null name table is replaced by a new NameTable, so callers may pass null.
            return new GathererXsltContext(nameTable ?? new NameTable(), executionContext);
        }

        public override IXsltContextFunction ResolveFunction(string prefix, string name, XPathResultType[] ArgTypes)
        {
            foreach (XsltFunctionEntry entry in OWFunctions.FUNCTIONS)
            {
                if (entry.Prefix == prefix && entry.FunctionName == name)
                {
                    return new OWFunctions(entry);
                }
            }

            // Only unprefixed names reach the script's own functions. A name the context does not
            // know throws KeyNotFoundException, which is swallowed so the lookup falls through to
            // the extra context.
            if (string.IsNullOrEmpty(prefix))
            {
                try
                {
                    return new ScriptFunction(m_ExecutionContext.ResolveFunction(name), m_ExecutionContext);
                }
                catch (KeyNotFoundException)
                {
                }
            }

            // With no extra context set, an unresolved function gives null.
            return (AdditonalContext != null) ? AdditonalContext.ResolveFunction(prefix, name, ArgTypes) : null;
        }

        public override IXsltContextVariable ResolveVariable(string prefix, string name)
        {
            // The prefix is ignored and no lookup happens yet, so $a and $p:a both bind to
            // variable a, which is read only at evaluation.
            return new ScriptVariable(name, m_ExecutionContext);
        }

        public override int CompareDocument(string baseUri, string nextbaseUri)
        {
            return string.CompareOrdinal(baseUri, nextbaseUri);
        }

        public override bool PreserveWhitespace(XPathNavigator node)
        {
            // Whitespace-only text nodes are kept under every node.
            return true;
        }

        public override bool Whitespace
        {
            get { return true; }
        }

        /// <summary>
        /// A function defined by the script as an XPath expression.
        /// </summary>
        private class ScriptFunction : XsltContextFunctionBase
        {
            private readonly GathererExecutionContext m_ExecutionContext;

            internal ScriptFunction(XsltFunctionEntry functionDef, GathererExecutionContext executionContext)
                : base(functionDef)
            {
                m_ExecutionContext = executionContext;
            }

            public override object Invoke(System.Xml.Xsl.XsltContext xsltContext, object[] args, XPathNavigator docContext)
            {
                return m_ExecutionContext.InvokeCustomXPathFunction(m_FunctionDef, xsltContext, args, docContext);
            }
        }

        private class ScriptVariable : IXsltContextVariable
        {
            private readonly string m_Name;
            private readonly GathererExecutionContext m_ExecutionContext;

            internal ScriptVariable(string name, GathererExecutionContext executionContext)
            {
                m_Name = name;
                m_ExecutionContext = executionContext;
            }

            public bool IsLocal
            {
                get { return false; }
            }

            public bool IsParam
            {
                get { return false; }
            }

            public XPathResultType VariableType
            {
                // The variable is declared as a string whatever ResolveVariable returns.
                get { return XPathResultType.String; }
            }

            public object Evaluate(System.Xml.Xsl.XsltContext xsltContext)
            {
                return m_ExecutionContext.ResolveVariable(m_Name);
            }
        }
    }
}
