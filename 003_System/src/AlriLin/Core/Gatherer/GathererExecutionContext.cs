/*
 * Holds the run-time state of one gathering script run: downloaded HTML and binary content by
 * name, node lists, single nodes, script variables, and user-defined XPath and external functions.
 * XPath queries run against the data context on top of m_NodesContextStack, or against a named
 * content, and fall back to a shared blank HTML document when nothing matches. ForEach loops push
 * one context per node and pop it on each step, while m_NodeExecutionStack tracks which script
 * nodes are executing, for names, attributes and the stack trace. Data entries are built as small
 * XML documents between InitCreateDataEntry or InitUpdateDataEntry and
 * SaveAndCloseCurrentDataEntry, which saves the entry and raises an event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Permissions;
using System.Text;
using System.Reflection;
using System.Runtime.Remoting;
using System.Diagnostics;

using System.Globalization;
using System.Html;
using System.Html.Specialized;
using System.Html.XPath;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;

using AlriLin.Core.Data;
using AlriLin.Core.Debuging;
using AlriLin.Core.Events;
using AlriLin.Core.Gatherer.BE;
using AlriLin.Core.Gatherer.BLL;

namespace AlriLin.Core.Gatherer
{
    /// <summary>
    /// A LinkDemand for a strong-name identity: at JIT time, the immediate caller that links to
    /// this class must be signed with the key whose public key is given here.
    /// </summary>
    [StrongNameIdentityPermissionAttribute(SecurityAction.LinkDemand, PublicKey =
         "0024000004800000940000000602000000240000525341310004000001000100d"
         + "d1c09973d77047fc9308692e3d53dd7bf42eab36e1f179e2c2aff992c818a0f0"
         + "35ca3b448fdaeb492ea202c6a94366ff74bac5fac35e91eef078c4f860b47aad"
         + "1a3ee46b0e677d917bd12ea9cd401157ff953ad873cee15d0f2078c15e9100"
         + "b66b1652a33d09cdc70cf5f50c9a2e37d72051c153e543cb5a5fa5cd4a675e5c0")]
    internal class GathererExecutionContext : IGathererExecutionContext, ICloneable
    {
        internal bool ErrorGettingHTTPContent;
        internal int NumberOfFailedHttpContentRetrievals;

        /// <summary>
        /// One empty document shared by every instance. It is the fallback context whenever no
        /// content or node matches, and ResolveVariable tells it apart from real content by
        /// reference.
        /// </summary>
        private static HtmlDocument s_BlankHtmlDocument;
        static GathererExecutionContext()
        {
            s_BlankHtmlDocument = new HtmlDocument();
            s_BlankHtmlDocument.LoadHtml("<html><head></head><body></body></html>");
        }

        #region private members & constructors
        /// <summary>
        /// Raw text of each content by name. Binary content is stored here as Base64, so this list
        /// holds text for both kinds.
        /// </summary>
        private Dictionary<string, string> m_RawContentList = new Dictionary<string, string>();
        private Dictionary<string, HtmlDocument> m_HtmlContentList = new Dictionary<string, HtmlDocument>();
        /// <summary>
        /// Load times keyed by the hash code of the HtmlDocument object, not by content name, so
        /// ResolveVariable can find the time from the context node alone.
        /// </summary>
        private Dictionary<int, DateTime> m_HtmlContentLastUpdatedList = new Dictionary<int, DateTime>();
        private Dictionary<string, byte[]> m_BinaryContentList = new Dictionary<string, byte[]>();
        /// <summary>
        /// Load times keyed by the hash code of the byte array object, matching the lookup in
        /// ResolveVariable.
        /// </summary>
        private Dictionary<int, DateTime> m_BinaryContentLastUpdatedList = new Dictionary<int, DateTime>();
        private Dictionary<string, HtmlNodeList> m_NodesLists = new Dictionary<string, HtmlNodeList>();
        private Dictionary<string, DataContext> m_SingleNodeList = new Dictionary<string, DataContext>();
        private Dictionary<string, string> m_Variables = new Dictionary<string, string>();
        private Dictionary<string, XPathFunctionEntry> m_XPathFunctions = new Dictionary<string, XPathFunctionEntry>();
        private Dictionary<string, ExternalFunctionEntry> m_ExternalFunctions = new Dictionary<string, ExternalFunctionEntry>();

        /// <summary>
        /// Loops in progress, innermost on top. LoopStep only accepts the loop at the top.
        /// </summary>
        private Stack<ActiveLoopEntry> m_ActiveLoops = new Stack<ActiveLoopEntry>();
        /// <summary>
        /// Data contexts that XPath runs against when no target content is named. Loops and
        /// SetCurrentContent push here, and InitNewStep clears it.
        /// </summary>
        private Stack<DataContext> m_NodesContextStack = new Stack<DataContext>();
        /// <summary>
        /// Script instruction nodes being executed, innermost on top. It is read for the Type and
        /// Name attributes and printed by GetStackTrace.
        /// </summary>
        private Stack<XPathNavigator> m_NodeExecutionStack = new Stack<XPathNavigator>();
        private XmlDocument m_CurrentDataEntry;
        /// <summary>
        /// Skip means no create or update event is raised on save. It is also the value restored
        /// after each save.
        /// </summary>
        private DataEntryStatus m_CurrentDataEntryStatus = DataEntryStatus.Skip;
        public readonly string GatheringScriptName;
        private AlriLin.Core.Gatherer.BE.RetrieveHttpContent m_RetrieveContext;

        /// <summary>
        /// Starts with two built-in variables. Their "__" prefix hides them from GetStackTrace, and
        /// DeclareConstant would throw if a script declared the same names.
        /// </summary>
        internal GathererExecutionContext(string gatheringScriptName)
        {
            GatheringScriptName = gatheringScriptName;
            m_Variables.Add("__NewLine", "\r\n");
            m_Variables.Add("__Tab", "\t");
        }
        #endregion

        #region implement IGathererExecutionContext members

        string IGathererExecutionContext.ScriptName
        {
            get { return GatheringScriptName; }
        }

        /// <summary>
        /// The retrieve context's Type wins; otherwise the Type attribute of the executing script
        /// node is used. The match is case-sensitive, so "xml" or any other text gives Unknown.
        /// </summary>
        HttpContentType IGathererExecutionContext.ContentType
        {
            get
            {
                string contentType = (m_RetrieveContext == null)? null : m_RetrieveContext.Type;
                if (contentType == null)
                {
                    // Peek here is outside the try, so an empty execution stack throws
                    // InvalidOperationException when no retrieve context is set.
                    XPathNavigator node = m_NodeExecutionStack.Peek();
                    contentType = node.GetAttribute("Type", "");
                }
                try
                {
                    if ("Xml".Equals(contentType)) { return HttpContentType.Xml; }
                    if ("Html".Equals(contentType)) { return HttpContentType.Html; }
                    if ("Text".Equals(contentType)) { return HttpContentType.Text; }
                    if ("Binary".Equals(contentType)) { return HttpContentType.Binary; }

                }
                catch (Exception) { }

                return HttpContentType.Unknown;
            }
        }

        internal AlriLin.Core.Gatherer.BE.RetrieveHttpContent RetrieveContext
        {
            get { return m_RetrieveContext; }
            set { m_RetrieveContext = value; }
        }

        /// <summary>
        /// With no retrieve context and an empty execution stack, Peek throws, the catch swallows
        /// it, and an empty string is returned.
        /// </summary>
        string IGathererExecutionContext.CurrentScriptNodeName
        {
            get
            {
                if (m_RetrieveContext != null)
                {
                    return m_RetrieveContext.Name;
                }

                //scrape the current node on the top of the stack for the name
                try
                {
                    XPathNavigator node = m_NodeExecutionStack.Peek();
                    return node.GetAttribute("Name", "");
                }
                catch (Exception) { }

                return string.Empty;
            }
        }

        #endregion

        #region implement IGatheringExecutionContext methods & members

        /// <summary>
        /// Drops every pushed data context so the next step starts from the blank document; the
        /// loop stack is not touched.
        /// </summary>
        public void InitNewStep()
        {
            m_NodesContextStack.Clear();
        }

        /// <summary>
        /// Each push should be paired with PopCurrentNode once the node is done, because
        /// ContentType, CurrentScriptNodeName and GetStackTrace read this stack.
        /// </summary>
        public void PushCurrentNode(XPathNavigator node)
        {
            m_NodeExecutionStack.Push(node);
        }

        public void PopCurrentNode()
        {
            m_NodeExecutionStack.Pop();
        }

        /// <summary>
        /// Stores the raw text and the parsed document under one name, replacing any earlier
        /// content of that name, and records the load time against this document object.
        /// </summary>
        public void AddContent(string contentName, HtmlDocument doc, string rawContent, DateTime lastUpdated)
        {
            if (string.IsNullOrEmpty(contentName))
            {
                throw new ArgumentException("'contentName' must have a value.");
            }

            if (doc == null)
            {
                throw new ArgumentNullException("'doc' must have a value.");
            }

            try
            {
                m_RawContentList[contentName] = rawContent;
                m_HtmlContentList[contentName] = doc;
                m_HtmlContentLastUpdatedList[doc.GetHashCode()] = lastUpdated;
            }
            catch (KeyNotFoundException)
            {
                m_RawContentList.Add(contentName, rawContent);
                m_HtmlContentList.Add(contentName, doc);
                m_HtmlContentLastUpdatedList.Add(doc.GetHashCode(), lastUpdated);
            }
        }

        /// <summary>
        /// Stores the bytes, their Base64 text in the raw list, and the load time against this
        /// array object, all under contentName.
        /// </summary>
        public void AddBinaryContent(string contentName, byte[] rawContent, DateTime lastUpdated)
        {
            if (string.IsNullOrEmpty(contentName))
            {
                throw new ArgumentException("'contentName' must have a value.");
            }

            if (rawContent == null)
            {
                throw new ArgumentNullException("'doc' must have a value.");
            }

            try
            {
                m_RawContentList[contentName] = Convert.ToBase64String(rawContent);
                m_BinaryContentList[contentName] = rawContent;
                m_BinaryContentLastUpdatedList[rawContent.GetHashCode()] = lastUpdated;
            }
            catch (KeyNotFoundException)
            {
                m_RawContentList.Add(contentName, Convert.ToBase64String(rawContent));
                m_BinaryContentList.Add(contentName, rawContent);
                m_BinaryContentLastUpdatedList.Add(rawContent.GetHashCode(), lastUpdated);
            }
        }

        /// <summary>
        /// A later call with the same name replaces the stored list, which ForEach loops then read
        /// via InitForEachLoop.
        /// </summary>
        public void AddNodeList(string nodesName, HtmlNodeList nodes)
        {
            if (string.IsNullOrEmpty(nodesName))
            {
                throw new ArgumentException("'nodesName' must have a value.");
            }

            if (nodes == null)
            {
                throw new ArgumentNullException("'nodes' must have a value.");
            }

            try
            {
                m_NodesLists[nodesName] = nodes;
            }
            catch (KeyNotFoundException)
            {
                m_NodesLists.Add(nodesName, nodes);
            }
        }

        public void AddSingleNode(string nodeName, HtmlNode node)
        {
            if (string.IsNullOrEmpty(nodeName))
            {
                throw new ArgumentException("'nodeName' must have a value.");
            }

            if (node == null)
            {
                throw new ArgumentNullException("'node' must have a value.");
            }

            // Like the other Add methods this one assigns through the indexer, so a repeated node
            // name replaces the earlier node.
            m_SingleNodeList[nodeName] = new DataContext(node);
        }

        /// <summary>
        /// Constants and variables share m_Variables. A constant whose name is already taken,
        /// including __NewLine and __Tab, raises GathererProcessorException.
        /// </summary>
        public void DeclareConstant(AlriLin.Core.Gatherer.BE.Const instructions)
        {
            if (instructions == null)
            {
                throw new ArgumentException("'instructions' must have a value.");
            }

            try
            {
                m_Variables.Add(instructions.Name, instructions.Value);
            }
            catch (ArgumentException e)
            {
                throw new GathererProcessorException(string.Format("Constant with name '{0}' already exists.", instructions.Name), e);
            }
        }

        /// <summary>
        /// Uses Add, so a name already present throws ArgumentException.
        /// </summary>
        public void AddParameter(AlriLin.Core.Gatherer.BE.Parameter parameter, string value)
        {
            m_Variables.Add(parameter.Name, value);
        }

        /// <summary>
        /// Evaluates the XPath against the target content, or the current context if no target is
        /// given, and stores the text under the variable name, overwriting any earlier value.
        /// Unlike constants, redefinition is allowed.
        /// </summary>
        public void CalculateVariable(AlriLin.Core.Gatherer.BE.Var instructions)
        {
            if (instructions == null)
            {
                throw new ArgumentException("'instructions' must have a value.");
            }

            string xpath = instructions.Value;
            //make sure result is a string
            if (!instructions.Value.StartsWith("string("))
            {
                xpath = string.Format("string({0})", instructions.Value);
            }
            object result = this.GetCurrentHtmlContext(instructions.TargetContent)
                .EvaluateXPath(xpath, GathererXsltContext.GetInstance(null, this));
            string val = string.Empty;
            if (result != null)
            {
                val = result.ToString();
            }

            try
            {
                m_Variables.Add(instructions.Name, val);
            }
            catch (ArgumentException)
            {
                m_Variables[instructions.Name] = val;
            }
        }

        /// <summary>
        /// Registers either an XPath-expression function, kept as a format string, or an external
        /// function, created by reflection. Redefining a name throws GathererProcessorException;
        /// any other function type throws NotImplementedException.
        /// </summary>
        public void DefineFunction(AlriLin.Core.Gatherer.BE.Function instructions)
        {
            if (instructions == null)
            {
                throw new ArgumentException("'instructions' must have a value.");
            }

            if (instructions.FunctionType == Function.FunctionTypes.XPath)
            {
                //This is an XPath expression, so, its an internal naive function.
                //Find out how many parameters does the expression expects.
                #region XPath expresion based function
                int paramsCount = 0;
                string expression = instructions.Expression;
                // Placeholders %1 to %10 become quoted format slots. For example,
                // concat(%1,'-',%2) becomes concat('{0}','-','{1}') with paramsCount 2, so
                // InvokeCustomXPathFunction can fill in the arguments with string.Format.
                for (int i = 1; i <= 10; i++)
                {
                    string varName = string.Format("%{0}", i);
                    if (expression.IndexOf(varName) != -1)
                    {
                        expression = expression.Replace(varName, string.Format("'{{{0}}}'", i - 1));
                        paramsCount++;
                    }
                }

                // Every parameter and the result are declared as strings, so the XPath engine
                // converts arguments to strings before the call.
                XPathResultType[] ParameterTypes = new XPathResultType[paramsCount];
                for (int j = 0; j < paramsCount; j++)
                {
                    ParameterTypes[j] = XPathResultType.String;
                }
                // now we have the xpath expression to be called and the number of params it expects.
                XsltFunctionEntry intFunction = new XsltFunctionEntry("", instructions.Name, paramsCount, paramsCount,
                    XPathResultType.String, ParameterTypes);
                //register the function now
                XPathFunctionEntry entry = new XPathFunctionEntry(intFunction, expression);
                try
                {
                    m_XPathFunctions.Add(instructions.Name, entry);
                }
                catch (ArgumentException e)
                {
                    throw new GathererProcessorException(string.Format("Function '{0}' is already defined.", instructions.Name), e);
                }
                #endregion
            }
            else if (instructions.FunctionType == Function.FunctionTypes.External)
            {
                #region External function
                //This is an external function to be loaded now
                IExternalFunctionsProvider externalProvider = null;
                string path;
                ObjectHandle providerInstance;
                try
                {
                    path = instructions.Assembly;
                    // "%CALLING-ASSEMBLY%" selects the process entry assembly, and an empty value
                    // selects the assembly holding this class. Any other value is passed on as an
                    // assembly name.
                    if ("%CALLING-ASSEMBLY%".Equals(path))
                    {
                        path = Assembly.GetEntryAssembly().FullName;
                    }
                    else if (string.IsNullOrEmpty(path))
                    {
                        path = Assembly.GetExecutingAssembly().FullName;
                    }
                    // Creates the provider by assembly and type name; any reflection failure is
                    // rethrown as GathererProcessorException, with the function name in the
                    // message.
                    providerInstance = Activator.CreateInstance(path, instructions.ClassName);
                    externalProvider = providerInstance.Unwrap() as IExternalFunctionsProvider;
                }
                catch (Exception e)
                {
                    throw new GathererProcessorException(
                        string.Format("Error resolving external function '{0}'. {1}", instructions.Name, e.Message), e);
                }

                IExternalFunction externalFunction = externalProvider.ResolveFunction(instructions.Name);
                // A provider that does not know the name only writes a trace line. The entry is
                // still stored, holding a null function instance.
                if (externalFunction == null)
                {
                    System.Diagnostics.Trace.WriteLine(string.Format("Could not resolve external function: {0}", instructions.Name));
                }
                ExternalFunctionEntry entry = new ExternalFunctionEntry(instructions.Name, externalFunction);
                try
                {
                    m_ExternalFunctions.Add(instructions.Name, entry);
                }
                catch (ArgumentException e)
                {
                    throw new GathererProcessorException(string.Format("Function '{0}' is already defined.", instructions.Name), e);
                }
                #endregion
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Creates an object from the named assembly and class, and installs it as
        /// GathererXsltContext.AdditonalContext. The assignment is made through the class, not this
        /// instance. An object that is not an XsltContext is stored as null.
        /// </summary>
        public void DefineXsltContext(AlriLin.Core.Gatherer.BE.XsltContext context)
        {
            if (context == null)
            {
                throw new ArgumentException("'context' must have a value.");
            }

            object providerInstance = null;
            try
            {
                string path = context.Assembly;
                if ("%CALLING-ASSEMBLY%".Equals(path))
                {
                    path = Assembly.GetEntryAssembly().FullName;
                }
                else if (string.IsNullOrEmpty(path))
                {
                    path = Assembly.GetExecutingAssembly().FullName;
                }
                ObjectHandle handle = Activator.CreateInstance(path, context.ClassName);
                providerInstance = handle.Unwrap();
            }
            catch (Exception e)
            {
                throw new GathererProcessorException(
                    string.Format("Error resolving XsltContext '{0}'. {1}", context.ClassName, e.Message), e);
            }

            GathererXsltContext.AdditonalContext = providerInstance as System.Xml.Xsl.XsltContext;
        }

        /// <summary>
        /// Runs a function registered by DefineFunction: the stored expression is filled in with
        /// the arguments and evaluated against the blank document, so it sees no page content. Each
        /// argument must be a string, or the cast throws.
        /// </summary>
        internal string InvokeCustomXPathFunction(
            XsltFunctionEntry functionEntry, System.Xml.Xsl.XsltContext xsltContext, object[] args, XPathNavigator docContext)
        {
            XPathFunctionEntry entry = m_XPathFunctions[functionEntry.FunctionName];
            object[] _args = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                // Quotes inside an argument are replaced with &apos; because each argument is
                // placed inside a '...' literal in the stored expression.
                _args[i] = ((string)args[i]).Replace("'", "&apos;"); //escape quote chars
            }
            // For example, with expression concat('{0}','x') and argument a, the text evaluated is
            // concat('a','x').
            string expression = string.Format(entry.Expression, _args);
            object result = s_BlankHtmlDocument.EvaluateXPath(expression, GathererXsltContext.GetInstance(null, this));

            // The result is cast to string, so the expression must evaluate to a string; the
            // string() wrapping for parameters does not apply to the result.
            return (string)result;
        }

        public XsltFunctionEntry ResolveFunction(string functionName)
        {
            // Throws KeyNotFoundException for a name never defined as an XPath function; external
            // functions are not searched.
            return m_XPathFunctions[functionName].FunctionDefinition;
        }

        /// <summary>
        /// A leading "$" is dropped, so "$x" and "x" resolve alike. Two names are computed from the
        /// current context, and every other name is read from m_Variables. Failed lookups,
        /// including missing load times, become GathererProcessorException.
        /// </summary>
        public string ResolveVariable(string varName)
        {
            if (string.IsNullOrEmpty(varName))
            {
                throw new ArgumentException("'varName' must have a value.");
            }
            if (varName.StartsWith("$"))
            {
                varName = varName.Substring(1);
            }

            try
            {
                if ("__LastUpdated".Equals(varName))
                {
                    // If the current context is real HTML, its load time is looked up by the hash
                    // of that node object; otherwise the load time of the binary context is used.
                    // An empty string is returned only when the binary context is null.
                    HtmlNode node = this.GetCurrentHtmlContext(string.Empty);
                    if (node != null && node != s_BlankHtmlDocument)
                    {
                        DateTime lastUpdated = m_HtmlContentLastUpdatedList[node.GetHashCode()];
                        return lastUpdated.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        byte[] data = this.GetCurrentBinaryContext(string.Empty);
                        if (data != null)
                        {
                            DateTime lastUpdated = m_BinaryContentLastUpdatedList[data.GetHashCode()];
                            return lastUpdated.ToString(CultureInfo.InvariantCulture);
                        }
                        return string.Empty;
                    }
                }

                else if ("__RawData".Equals(varName))
                {
                    // Returns the current binary context as Base64. It returns null when the top
                    // context holds HTML, and an empty string when the context stack is empty,
                    // because an empty array is used then.
                    byte[] data = this.GetCurrentBinaryContext(string.Empty);
                    if (data != null)
                    {
                        return Convert.ToBase64String(data);
                    }
                    else
                    {
                        return null;
                    }
                }

                return m_Variables[varName];
            }
            catch (KeyNotFoundException e)
            {
                throw new GathererProcessorException(string.Format("Variable '{0}' could not be found.", varName), e);
            }
        }

        /// <summary>
        /// Never returns null: with no target it uses the top pushed context, and with a target it
        /// tries named content, then single nodes. In every other case it falls back to the blank
        /// document, so callers can chain XPath calls directly.
        /// </summary>
        public HtmlNode GetCurrentHtmlContext(string targetContent)
        {
            if (string.IsNullOrEmpty(targetContent))
            {
                if (m_NodesContextStack.Count > 0)
                {
                    DataContext context = m_NodesContextStack.Peek();
                    if (context.HtmlContext != null) return context.HtmlContext;
                    return s_BlankHtmlDocument;
                }
                return s_BlankHtmlDocument;
            }

            try
            {
                return m_HtmlContentList[targetContent];
            }
            catch (KeyNotFoundException)
            {
                try
                {
                    DataContext context = m_SingleNodeList[targetContent];
                    if (context.HtmlContext != null)
                        return context.HtmlContext;
                    return s_BlankHtmlDocument;
                }
                catch (KeyNotFoundException)
                {
                    return s_BlankHtmlDocument;
                }
            }
        }

        /// <summary>
        /// Returns an empty array when the stack is empty or the name is unknown. It returns null
        /// when the matched context holds HTML, and every single node does.
        /// </summary>
        public byte[] GetCurrentBinaryContext(string targetContent)
        {
            if (string.IsNullOrEmpty(targetContent))
            {
                if (m_NodesContextStack.Count > 0)
                {
                    return m_NodesContextStack.Peek().BinaryContext;
                }
                return new byte[0];
            }

            try
            {
                return m_BinaryContentList[targetContent];
            }
            catch (KeyNotFoundException)
            {
                try { return m_SingleNodeList[targetContent].BinaryContext; }
                catch (KeyNotFoundException) { return new byte[0]; }
            }
        }

        /// <summary>
        /// These overloads pass a null target, which resolves to the top of the context stack;
        /// every query uses a GathererXsltContext built for this instance.
        /// </summary>
        public HtmlNodeList SelectNodes(String xpath)
        {
            return SelectNodes(xpath, null);
        }

        public HtmlNodeList SelectNodes(string xpath, string targetContent)
        {
            return this.GetCurrentHtmlContext(targetContent).SelectNodes(xpath, GathererXsltContext.GetInstance(null, this));
        }

        public HtmlNode SelectSingleNode(string xpath)
        {
            return SelectSingleNode(xpath, null);
        }

        public HtmlNode SelectSingleNode(string xpath, string targetContent)
        {
            return this.GetCurrentHtmlContext(targetContent).SelectSingleNode(xpath, GathererXsltContext.GetInstance(null, this));
        }

        public object Evaluate(string xpath)
        {
            return Evaluate(xpath, null);
        }

        public object Evaluate(string xpath, string targetContent)
        {
            return GetCurrentHtmlContext(targetContent).EvaluateXPath(xpath, GathererXsltContext.GetInstance(null, this));
        }

        /// <summary>
        /// Lists the executing script nodes from innermost to outermost, because a Stack enumerates
        /// from the top, and then the script variables.
        /// </summary>
        public string GetStackTrace()
        {
            StringBuilder st = new StringBuilder();
            st.Append(Environment.NewLine);
            IEnumerator<XPathNavigator> eqNodesStack = (IEnumerator<XPathNavigator>)m_NodeExecutionStack.GetEnumerator();
            while (eqNodesStack.MoveNext())
            {
                st.Append("<-- [");
                st.Append(GatheringScriptName);
                st.Append("].");
                st.Append(eqNodesStack.Current.Name);
                st.Append(Environment.NewLine);
            }
            st.Append(Environment.NewLine);
            st.Append(Environment.NewLine);
            st.Append("Script variables:");
            st.Append(Environment.NewLine);
            st.Append(Environment.NewLine);
            foreach (string var in m_Variables.Keys)
            {
                // Names starting with "__" are hidden. Values over 100 characters are cut: a
                // 250-character value prints its first 100 characters followed by "...". A null
                // value prints as __NULL__.
                if (var != null && !var.StartsWith("__"))
                {
                    st.Append(var);
                    st.Append(" = ");
                    if (m_Variables[var] != null)
                    {
                        if (m_Variables[var].Length > 100)
                        {
                            st.Append(m_Variables[var].Substring(0, 100));
                            st.Append("...");
                        }
                        else
                        {
                            st.Append(m_Variables[var]);
                        }
                    }
                    else
                    {
                        st.Append("__NULL__");
                    }
                    st.Append(Environment.NewLine);
                }
            }
            return st.ToString();
        }

        public void InitCreateDataEntry(string id, string timeStamp)
        {
            ManageDataEntry(id, timeStamp, DataEntryStatus.Create);
        }

        public void InitUpdateDataEntry(string id, string timeStamp)
        {
            ManageDataEntry(id, timeStamp, DataEntryStatus.Update);
        }

        /// <summary>
        /// Builds a new document with an XML declaration and a DataEntry root carrying Id and
        /// TimeStamp. It replaces any entry in progress without saving it, and records whether
        /// saving should raise a create or an update event.
        /// </summary>
        private void ManageDataEntry(string id, string timeStamp, AlriLin.Core.Data.DataEntryStatus currStatus)
        {
            XmlDocument doc = new XmlDocument();
            XmlDeclaration d = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
            doc.AppendChild(d);

            XmlElement entry = doc.CreateElement("DataEntry");
            doc.AppendChild(entry);

            XmlAttribute att = doc.CreateAttribute("Id");
            att.Value = id;
            entry.Attributes.Append(att);

            att = doc.CreateAttribute("TimeStamp");
            att.Value = timeStamp;
            entry.Attributes.Append(att);

            m_CurrentDataEntryStatus = currStatus;
            m_CurrentDataEntry = doc;
        }

        /// <summary>
        /// Requires an entry started by InitCreateDataEntry or InitUpdateDataEntry. The value is
        /// evaluated against the blank document, not the page, and must yield a string. Appending
        /// an attribute whose name already exists on the element replaces the old one.
        /// </summary>
        public void SetDataAttribute(AlriLin.Core.Gatherer.BE.SetAttribute instructions)
        {
            object result = s_BlankHtmlDocument.EvaluateXPath(instructions.Value, GathererXsltContext.GetInstance(null, this));
            XmlAttribute a = m_CurrentDataEntry.CreateAttribute(instructions.Name);
            a.Value = (string)result;
            m_CurrentDataEntry.DocumentElement.Attributes.Append(a);
        }

        /// <summary>
        /// Adds an Expires attribute written in invariant culture. Absolute parses the evaluated
        /// XPath result as a date. LiveSpan adds that many whole days to local now, so "7" gives a
        /// date one week ahead, and Never uses DateTime.MaxValue. Any other type throws
        /// IndexOutOfRangeException.
        /// </summary>
        public void SetExpiration(AlriLin.Core.Gatherer.BE.Expires instructions)
        {
            XmlAttribute expiresAtt = m_CurrentDataEntry.CreateAttribute("Expires");

            if (instructions.Type == AlriLin.Core.Gatherer.BE.Expires.ExpirationType.Absolute)
            {
                Object expiration = s_BlankHtmlDocument.EvaluateXPath(instructions.DateTime, GathererXsltContext.GetInstance(null, this));
                DateTime parsedVar = DateTime.Parse((string)expiration, CultureInfo.InvariantCulture);
                expiresAtt.Value = parsedVar.ToString(CultureInfo.InvariantCulture);
            }
            else if (instructions.Type == AlriLin.Core.Gatherer.BE.Expires.ExpirationType.LiveSpan)
            {
                // Int32.Parse throws FormatException unless LiveSpan is a whole number.
                expiresAtt.Value = DateTime.Now.AddDays(Int32.Parse(instructions.LiveSpan)).ToString(CultureInfo.InvariantCulture);
            }
            else if (instructions.Type == AlriLin.Core.Gatherer.BE.Expires.ExpirationType.Never)
            {
                expiresAtt.Value = DateTime.MaxValue.ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                throw new IndexOutOfRangeException();
            }

            m_CurrentDataEntry.DocumentElement.Attributes.Append(expiresAtt);
        }

        /// <summary>
        /// Saves the entry under the script name. A create status raises the created event and an
        /// update status raises the updated event, each with the id returned by the save. The entry
        /// and status are then reset, so a new Init call is needed before more attributes are set.
        /// </summary>
        public void SaveAndCloseCurrentDataEntry()
        {
            int dataEntryId = DataManager.Instance.SaveDataEntry(GatheringScriptName, m_CurrentDataEntry);
            if (m_CurrentDataEntryStatus == DataEntryStatus.Create)
            {
                EventManager.Intance.RaiseOnDataEntryCreatedEvent(GatheringScriptName, m_CurrentDataEntry, dataEntryId);
            }
            else if (m_CurrentDataEntryStatus == DataEntryStatus.Update)
            {
                EventManager.Intance.RaiseOnDataEntryUpdatedEvent(GatheringScriptName, m_CurrentDataEntry, dataEntryId);
            }
            m_CurrentDataEntryStatus = DataEntryStatus.Skip;
            m_CurrentDataEntry = null;
        }

        /// <summary>
        /// Returns the loop id for LoopStep, which is always at least 1, and makes the first node
        /// the current context. An empty or null list pushes nothing and returns -1. An unknown
        /// list name raises GathererProcessorException.
        /// </summary>
        public int InitForEachLoop(AlriLin.Core.Gatherer.BE.ForEachNode instructions)
        {
            if (instructions == null)
            {
                throw new ArgumentException("'instructions' must have a value.");
            }

            HtmlNodeList nodes = null;
            try
            {
                nodes = m_NodesLists[instructions.Content];
            }
            catch (KeyNotFoundException e)
            {
                throw new GathererProcessorException(string.Format("Could not find NodeList content '{0}'.", instructions.Content), e);
            }

            if (nodes != null && nodes.Count > 0)
            {
                ActiveLoopEntry entry = new ActiveLoopEntry(nodes);
                m_ActiveLoops.Push(entry);
                m_NodesContextStack.Push(new DataContext(entry.CurrentNode()));
                return entry.Magic;
            }

            return -1;
        }

        /// <summary>
        /// Advances the top loop: the current node's context is popped and the next node's is
        /// pushed. After the last node, the loop itself is popped. With three nodes, the calls
        /// return true, true, false, and the context stack is then back to its size before
        /// InitForEachLoop.
        /// </summary>
        public bool LoopStep(int loopMagic)
        {
            // An id of 0 ends at once and leaves both stacks untouched.
            if (loopMagic == 0)
            {
                return false;
            }

            ActiveLoopEntry l = m_ActiveLoops.Peek();
            if (l.Magic != loopMagic)
            {
                throw new GathererProcessorException("Attempting to step through an invalid loop id. The loop must be at the top of the stack.", null);
            }
            bool result = l.Step();
            m_NodesContextStack.Pop();
            if (result)
            {
                m_NodesContextStack.Push(new DataContext(l.CurrentNode()));
            }
            else
            {
                m_ActiveLoops.Pop();
            }
            return result;
        }

        /// <summary>
        /// Calls the fs provider.
        /// </summary>
        internal void CallFileSystemContentFunction(string functionName, string path, out string content, out DateTime lastModified)
        {
            ExternalFunctionEntry provider = null;

            try
            {
                provider = m_ExternalFunctions[functionName];
            }
            catch (KeyNotFoundException e)
            {
                throw new GatheringAbortException(string.Format("External function '{0}' is not defined!", functionName), e, this);
            }

            provider.FunctionInstance.Init();
            provider.FunctionInstance.SetParameterValue("Path", path);
            provider.FunctionInstance.Invoke();

            content = Convert.ToString(provider.FunctionInstance.GetParameterValue("Content"), CultureInfo.InvariantCulture);
            lastModified = 
                Convert.ToDateTime(provider.FunctionInstance.GetParameterValue("LastUpdated"), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Parameters with DataEntry direction receive the root element of the current data entry.
        /// In parameters receive the XPath value of p.Value evaluated on the current context. Every
        /// other direction is an output that is copied into a variable after Invoke.
        /// </summary>
        internal void ExternalFunctionCall(AlriLin.Core.Gatherer.BE.FunctionCall instructions)
        {
            ExternalFunctionEntry provider = null;

            try
            {
                provider = m_ExternalFunctions[instructions.Name];
            }
            catch (KeyNotFoundException e)
            {
                throw new 
                    GatheringAbortException(string.Format("External function '{0}' is not defined!", instructions.Name), e, this);
            }

            provider.FunctionInstance.Init();
            Dictionary<string, string> varsToAssing = new Dictionary<string, string>();
            foreach (AlriLin.Core.Gatherer.BE.WithParam p in instructions.Parameters)
            {
                if (p.Direction == AlriLin.Core.Gatherer.BE.WithParam.ParamDirection.DataEntry)
                {
                    provider.FunctionInstance.SetParameterValue(p.Name, m_CurrentDataEntry.DocumentElement);
                }

                else if (p.Direction == AlriLin.Core.Gatherer.BE.WithParam.ParamDirection.In)
                {
                    object passedValue = this.Evaluate(p.Value);
                    provider.FunctionInstance.SetParameterValue(p.Name, passedValue);
                }
                else
                {
                    // The first character, normally "$", is dropped, so an output given as $result
                    // is stored in the variable result. A second parameter with the same name
                    // would make Add throw.
                    String varName = p.Value.Substring(1);
                    varsToAssing.Add(p.Name, varName);
                }
            }
            provider.FunctionInstance.Invoke();

            foreach (string i in varsToAssing.Keys)
            {
                String returnedValue = Convert.ToString(provider.FunctionInstance.GetParameterValue(i), CultureInfo.InvariantCulture);
                // The indexer creates or overwrites the variable, so outputs can replace constants
                // or earlier values.
                m_Variables[varsToAssing[i]] = returnedValue;
            }
        }

        /// <summary>
        /// HTML content takes priority when a name exists in both lists. A name in neither throws
        /// KeyNotFoundException from the binary lookup.
        /// </summary>
        internal void SetCurrentContent(string contentName)
        {
            if (m_HtmlContentList.ContainsKey(contentName))
            {
                m_NodesContextStack.Push(new DataContext(m_HtmlContentList[contentName]));
            }
            else
            {
               m_NodesContextStack.Push(new DataContext(m_BinaryContentList[contentName]));
            }
        }

        internal void PopCurrentContent(string contentName)
        {
            // HTML and binary content are both popped, matching what SetCurrentContent pushes.
            if (m_HtmlContentList.ContainsKey(contentName) || m_BinaryContentList.ContainsKey(contentName))
            {
                m_NodesContextStack.Pop();
            }
        }
        #endregion

        #region internal static methods
        /// <summary>
        /// Only runs on the control's own thread; when InvokeRequired is true it does nothing. The
        /// tabs receive references to the live collections, not snapshots.
        /// </summary>
        internal static void DisplayDebugContext(GathererExecutionContext context, DebugWatch watchControl)
        {
            if (context != null && watchControl != null && !watchControl.InvokeRequired)
            {
                watchControl.lblScriptName.Text = context.GatheringScriptName;
                watchControl.lblStackTrace.Text = context.GetStackTrace();

                watchControl.tabContents.Tag = context.m_HtmlContentList;
                watchControl.tabNodeLists.Tag = context.m_NodesLists;
                watchControl.tabSingleNodes.Tag = context.m_SingleNodeList;
                watchControl.tabVariables.Tag = context.m_Variables;
                watchControl.tabFunctions.Tag = context.m_XPathFunctions;
                watchControl.tabLoops.Tag = context.m_ActiveLoops;
                watchControl.tabContextStack.Tag = context.m_NodesContextStack;
            }
        }
        #endregion

        #region ICloneable members
        object ICloneable.Clone()
        {
            return new GathererExecutionContext(this);
        }

        /// <summary>
        /// Rebuilds each stack in the same order: ToArray lists the top element first, so pushing
        /// from the last element to the first puts the original top back on top. Collections are
        /// new, but the stored entries, documents and arrays are shared with the source.
        /// </summary>
        private GathererExecutionContext(GathererExecutionContext source)
        {
            if (source == null)
            {
                throw new ArgumentNullException();
            }

            // External functions, the data entry status and the retrieve context are not carried
            // over; the copy starts with empty or default values for them.
            GatheringScriptName = source.GatheringScriptName;
            m_CurrentDataEntry = source.m_CurrentDataEntry;
            //add the nodes execution stack
            XPathNavigator[] e = source.m_NodeExecutionStack.ToArray();
            for (int i = e.Length - 1; i >= 0; i--)
            {
                m_NodeExecutionStack.Push(e[i]);
            }

            //add the context stack
            DataContext[] e2 = source.m_NodesContextStack.ToArray();
            for (int i = e2.Length - 1; i >= 0; i--)
            {
                m_NodesContextStack.Push(e2[i]);
            }

            //add the active loops stack
            ActiveLoopEntry[] e3 = source.m_ActiveLoops.ToArray();
            for (int i = e3.Length - 1; i >= 0; i--)
            {
                m_ActiveLoops.Push(e3[i]);
            }

            //raw doc content
            foreach (string key in source.m_RawContentList.Keys)
            {
                m_RawContentList.Add(key, source.m_RawContentList[key]);
            }

            //html doc content
            foreach (string key in source.m_HtmlContentList.Keys)
            {
                m_HtmlContentList.Add(key, source.m_HtmlContentList[key]);
            }

            //last updated times of html doc content
            foreach (int key in source.m_HtmlContentLastUpdatedList.Keys)
            {
                m_HtmlContentLastUpdatedList.Add(key, source.m_HtmlContentLastUpdatedList[key]);
            }

            //binary content
            foreach (string key in source.m_BinaryContentList.Keys)
            {
                m_BinaryContentList.Add(key, source.m_BinaryContentList[key]);
            }

            //last updated times of binary content
            foreach (int key in source.m_BinaryContentLastUpdatedList.Keys)
            {
                m_BinaryContentLastUpdatedList.Add(key, source.m_BinaryContentLastUpdatedList[key]);
            }

            //node lists content
            foreach (string key in source.m_NodesLists.Keys)
            {
                m_NodesLists.Add(key, source.m_NodesLists[key]);
            }

            //single node list content
            foreach (string key in source.m_SingleNodeList.Keys)
            {
                m_SingleNodeList.Add(key, source.m_SingleNodeList[key]);
            }

            //script exec variables
            foreach (string key in source.m_Variables.Keys)
            {
                m_Variables.Add(key, source.m_Variables[key]);
            }

            //xpath functions
            foreach (string key in source.m_XPathFunctions.Keys)
            {
                m_XPathFunctions.Add(key, source.m_XPathFunctions[key]);
            }
        }
        #endregion

        #region Internal classes
        /// <summary>
        /// Loop state for one ForEach. Magic comes from a counter shared by all instances and
        /// incremented under a lock, so ids are unique in the process and start at 1.
        /// </summary>
        internal class ActiveLoopEntry
        {
            private static int s_MagicCounter = 0;
            private static object m_SyncObj = new object();

            public readonly int Magic;
            public readonly HtmlNodeList Nodes;
            public int Index;

            private static int NextMagic()
            {
                lock (m_SyncObj)
                {
                    s_MagicCounter++;
                    return s_MagicCounter;
                }
            }

            public ActiveLoopEntry(HtmlNodeList nodes)
            {
                Nodes = nodes;
                Magic = NextMagic();
                Index = 0;
            }

            /// <summary>
            /// The index is increased before the check, so after the last node it equals
            /// Nodes.Count. CurrentNode must not be called then, because it would index past the
            /// end.
            /// </summary>
            public bool Step()
            {
                Index++;
                return Index < Nodes.Count;
            }

            public HtmlNode CurrentNode()
            {
                return Nodes[Index];
            }
        }

        /// <summary>
        /// Pairs the declared XPath signature with the expression text, whose quoted {n} slots are
        /// filled in by string.Format on each call.
        /// </summary>
        internal class XPathFunctionEntry
        {
            public readonly XsltFunctionEntry FunctionDefinition;
            public readonly string Expression;
            public XPathFunctionEntry(XsltFunctionEntry functionDefinition, string expression)
            {
                FunctionDefinition = functionDefinition;
                Expression = expression;
            }
        }

        internal class ExternalFunctionEntry
        {
            public readonly string FunctionName;
            public readonly IExternalFunction FunctionInstance;

            public ExternalFunctionEntry(string functionName, IExternalFunction functionInstance)
            {
                FunctionName = functionName;
                FunctionInstance = functionInstance;
            }
        }

        /// <summary>
        /// Exactly one of the two fields is set, depending on which constructor was used; the other
        /// stays null, and the lookup methods above rely on this.
        /// </summary>
        internal class DataContext
        {
            public readonly HtmlNode HtmlContext;
            public readonly byte[] BinaryContext;

            internal DataContext(HtmlNode htmlContext)
            {
                HtmlContext = htmlContext;
            }

            internal DataContext(byte[] binaryContext)
            {
                BinaryContext = binaryContext;
            }
        }
        #endregion
    }
}
