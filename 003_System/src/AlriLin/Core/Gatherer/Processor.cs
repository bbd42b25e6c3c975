/*
 * Runs a signed XML gathering script. Process verifies the signature, binds caller-supplied values
 * to the script's Parameter declarations and registers top-level constants and functions, then
 * executes every root child carrying a Step attribute in numeric order. ProcessNode walks each
 * step recursively, dispatching on the element name to a handler that deserializes the node into
 * its script type and acts on the one shared execution context. Retrieval nodes return a content
 * name that stays current while their children run. ForEachNode repeats its children under the
 * context's loop control. DataEntry wraps its children in a create-or-update record that is saved
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using System.Html;
using System.Html.Specialized;
using System.Html.Specialized.Html401;

using System.Text;
using System.Security.Permissions;
using System.Security.Cryptography.X509Certificates;

namespace AlriLin.Core.Gatherer
{
    using BE;
    using Signature;

    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0024000004800000940000000602000000240000525341310004000001000100dd1c09973d77047fc9308692e3d53dd7bf42eab36e1f179e2c2aff992c818a0f035ca3b448fdaeb492ea202c6a94366ff74bac5fac35e91eef078c4f860b47aad1a3ee46b0e677d917bd12ea9cd401157ff953ad873cee15d0f2078c15e9100b66b1652a33d09cdc70cf5f50c9a2e37d72051c153e543cb5a5fa5cd4a675e5c0")]
    public class Processor
    {
        /// <summary>
        /// Replaced by each Process call and used by every handler for variables, contents, the
        /// node stack and loop state, so two Process calls running at once on one instance would
        /// overwrite each other's context.
        /// </summary>
        private GathererExecutionContext m_ExecutionContext;

        public Processor()
        {
        }

        /// <summary>
        /// Loads and executes a Gathering XML script
        /// </summary>
        /// <param name="xmlDoc"></param>
        public void Process(System.Xml.XmlDocument xmlDoc, System.Collections.Generic.Dictionary<string, string> parameters)
        {
            XPathNodeIterator steps = null;
            try 
            {
                #region Initializing Gatherer
                // Parameters are only logged here; each value is bound further down when a
                // Parameter element asks for it, so keys with no matching declaration are ignored.
                if (parameters != null)
                {
                    foreach (string key in parameters.Keys)
                    {
                        System.Diagnostics.Trace.WriteLine("key:" + key);
                        Shared.Notification.NotificationManager.PostMessage(this, 2, string.Format("{0} = {1}", key, parameters[key]));
                    }
                }

                XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
                ns.AddNamespace("w", "http://www.wi-alert.com/2007/XMLSchema");

                // If the root has no Name attribute, SelectSingleNode returns null and the
                // resulting exception surfaces as an initialization error.
                XPathNavigator scriptNameAttrib = xmlDoc.CreateNavigator().SelectSingleNode("/w:GatheringDefinition/@Name", ns);
                m_ExecutionContext = new GathererExecutionContext(scriptNameAttrib.Value);

                xmlDoc.CreateNavigator().SelectSingleNode("/w:GatheringDefinition/@Signature", ns);

                // load and validate the digital signature;                
                if (!Verification.VerifySignature(xmlDoc.CreateNavigator().SelectSingleNode("/w:GatheringDefinition", ns), ns))
                {
                    // Verification happens before any parameter, constant or function is declared.
                    throw new GathererSignatureException("Signature verification failed!");
                }

                // Every Parameter element needs a value. A null dictionary fails on the first one,
                // and a missing key is rethrown with the parameter's name. With no Parameter
                // elements, a null dictionary is accepted.
                XPathNodeIterator paramSncNodes = xmlDoc.CreateNavigator().Select("/w:GatheringDefinition/w:Parameter", ns);
                while (paramSncNodes.MoveNext())
                {
                    Parameter param = Deserialize<Parameter>(paramSncNodes.Current);

                    if (parameters == null)
                    {
                        throw new GathererParameterNotSuppliedException(param.Name);
                    }

                    try
                    {
                        string paramValue = parameters[param.Name];
                        System.Diagnostics.Trace.WriteLine("parameter.Name:" + param.Name + " = " + paramValue);
                        DeclareParameter(param, paramValue);
                    }
                    catch (KeyNotFoundException)
                    {
                        throw new GathererParameterNotSuppliedException(param.Name);
                    }
                }

                // Top-level constants and functions are registered before any step runs, so steps
                // can use them wherever they appear in the document.
                XPathNodeIterator constNodesIterator = xmlDoc.CreateNavigator().Select("/w:GatheringDefinition/w:Const", ns);
                while (constNodesIterator.MoveNext())
                {
                    DeclareConst(constNodesIterator.Current);
                }

                XPathNodeIterator functionNodesIterator = xmlDoc.CreateNavigator().Select("/w:GatheringDefinition/w:Function", ns);
                while(functionNodesIterator.MoveNext())
                {
                    DefineFunction(functionNodesIterator.Current);
                }

                // Any root child with a Step attribute is a step, sorted as a number, so Step="10"
                // runs after Step="2" rather than before it as a text sort would place it.
                XPathExpression expr = XPathExpression.Compile("/w:GatheringDefinition/node()[@Step]", ns);
                XPathNavigator navigator = xmlDoc.CreateNavigator();
                expr.AddSort("@Step", XmlSortOrder.Ascending, XmlCaseOrder.None, string.Empty, XmlDataType.Number);
                steps = navigator.Select(expr);
                #endregion
            }
            catch (Exception error)
            {
                // Every initialization failure, signature and missing-parameter errors included,
                // reaches the caller as the inner exception of this one.
                throw new GathererProcessorException("Error initializing gatherer", error);
            }

            try
            {
                #region Executing Gatherer Script
                if (steps != null)
                {
                    while (steps.MoveNext())
                    {
                        // Called once per top-level step and never for nested nodes.
                        m_ExecutionContext.InitNewStep();
                        ProcessNode(steps.Current);
                    }
                }
                #endregion
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (Exception error)
            {
                // An exception escaping a top-level step ends the run here; exceptions from a
                // node's children are caught inside ProcessNode and do not reach this point.
                throw new GathererProcessorException("Error running gatherer", error);
            }

            AlriLin.Core.Debuging.DebugWatcher.Instance.SendExecutionCompletedNotification((GathererExecutionContext)((ICloneable)m_ExecutionContext).Clone());
        }

        /// <summary>
        /// Handles one script element and then, recursively, its element children. The node stays
        /// on the context's node stack for the whole call and is popped in the finally block, so
        /// the stack trace in abort messages matches the nesting even when a handler throws.
        /// </summary>
        private void ProcessNode(XPathNavigator node)
        {
            m_ExecutionContext.PushCurrentNode(node);
            try
            {
                // Any value other than -1 runs the children at least once, after which LoopStep
                // decides whether another pass follows; -1 skips them entirely.
                int loopIndex = 0;
                bool skipChildOperations = false;
                bool readyForDataEntry = false;
                string nextContentName = null;

                // Names are compared ordinally with node.Name; an element matching none of them,
                // ProcessContent included, runs no handler of its own but its children are still
                // processed.
                if ("RetrieveHttpContent".Equals(node.Name))
                {
                    nextContentName = RetrieveContent(node);
                }
                else if ("RetrieveFileSystemContent".Equals(node.Name))
                {
                    nextContentName = RetrieveFileSystemContent(node);
                }
                else if ("ProcessContent".Equals(node.Name))
                {
                }
                else if ("Assert".Equals(node.Name))
                {
                    Assert(node);
                }
                else if ("Trace".Equals(node.Name))
                {
                    Trace(node);
                }
                else if ("Var".Equals(node.Name))
                {
                    DeclareVar(node);
                }
                else if ("Const".Equals(node.Name))
                {
                    DeclareConst(node);
                }
                else if ("Function".Equals(node.Name))
                {
                    DefineFunction(node);
                }
                else if ("NodeList".Equals(node.Name))
                {
                    BuildNodeList(node);
                }
                else if ("SingleNode".Equals(node.Name))
                {
                    SelectSingleNode(node);
                }
                else if ("ForEachNode".Equals(node.Name))
                {
                    loopIndex = InitForEachLoop(node);
                }
                else if ("DataEntry".Equals(node.Name))
                {
                    readyForDataEntry = true;
                    // When the data manager answers Skip, the children are not run and nothing is
                    // saved at the end.
                    skipChildOperations = !DataEntryNeedsProcessing(node);
                }
                else if ("SetAttribute".Equals(node.Name))
                {
                    SetDataAttribute(node);
                }
                else if ("Expires".Equals(node.Name))
                {
                    SetExpiration(node);
                }
                else if ("FunctionCall".Equals(node.Name))
                {
                    FunctionCall(node);
                    // The children of a FunctionCall are its WithParam arguments, already consumed
                    // by FunctionCall, so they must not be run as operations.
                    skipChildOperations = true;
                }

                XPathNodeIterator contentSelectors = node.SelectChildren(XPathNodeType.Element);

                if ((contentSelectors.Count > 0) && !skipChildOperations)
                {
                    // The retrieved content is current only while the children run, and it is
                    // popped in the finally block even if a child throws.
                    if (!string.IsNullOrEmpty(nextContentName)) {
                        m_ExecutionContext.SetCurrentContent(nextContentName);
                    }

                    try
                    {
                        if (loopIndex != -1) // negative index means no loop
                        {
                            do
                            {
                                try
                                {
                                    // An exception from a child skips the siblings after it for
                                    // this pass only; the loop then goes on to the next iteration.
                                    foreach (XPathNavigator selector in contentSelectors)
                                    {
                                        ProcessNode(selector);
                                    }
                                }
                                catch (GathererContinueLoopException)
                                {
                                    // the loop should just continue on the next iteration
                                }
                                catch (Exception error)
                                {
                                    // A GatheringAbortException already notified the debug watcher
                                    // when it was built, so only other exceptions are reported
                                    // here to avoid a duplicate. In both cases the error is logged
                                    // and swallowed, so a nested failure does not end the
                                    // enclosing step.
                                    if (!(error is GatheringAbortException))
                                    {
                                        AlriLin.Core.Debuging.DebugWatcher.Instance.SendExceptionDebugNotification(error.Message, error, (GathererExecutionContext)((ICloneable)m_ExecutionContext).Clone());
                                    }

                                    System.Diagnostics.Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(error));
                                    while (error.InnerException != null)
                                    {
                                        System.Diagnostics.Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(error));
                                        error = error.InnerException;
                                    }
                                }
                            }
                            while (m_ExecutionContext.LoopStep(loopIndex));
                        }
                    }
                    finally
                    {
                        if (!string.IsNullOrEmpty(nextContentName))
                        {
                            m_ExecutionContext.PopCurrentContent(nextContentName);
                        }
                    }
                }

                // The entry is saved only when it was not skipped, after the children have run,
                // and also when the entry has no element children.
                if (readyForDataEntry && !skipChildOperations)
                {
                    m_ExecutionContext.SaveAndCloseCurrentDataEntry();
                }
            }
            finally
            {
                m_ExecutionContext.PopCurrentNode();
            }
        }

        /// <summary>
        /// Handle the Trace Operation
        /// </summary>
        /// <param name="node">The Trace node</param>
        private void Trace(XPathNavigator node)
        {
            Trace trace = Deserialize<Trace>(node);
            try
            {
                // Evaluated against TargetContent; any failure, a malformed expression included,
                // becomes an abort that quotes the expression text.
                object result = m_ExecutionContext.Evaluate(trace.Value, trace.TargetContent);

                System.Diagnostics.Trace.WriteLine(result); // redirected to the configured listeners
            }
            catch (Exception error)
            {
                throw new GatheringAbortException(string.Format("Error evaluating a trace expression '{0}': {1}.", trace.Value, error.Message), error, m_ExecutionContext);
            }
        }

        /// <summary>
        /// Handle the Assert Operation
        /// </summary>
        /// <param name="node">The Assert node (must explecity specify the operation, thus the default is ValueTest)</param>
        private void Assert(XPathNavigator node)
        {
            Assert assert = Deserialize<Assert>(node);
            try
            {
                // Starts as failed, so a Type matching none of the three tests leaves the
                // assertion failed.
                bool throwException = true;
                object result = m_ExecutionContext.Evaluate(assert.Test, assert.TargetContent);

                if (assert.IsValueTest)
                {
                    // ValueTest passes only for a boxed boolean true; for example, the string
                    // "true" or the number 1 fails.
                    throwException = !(true.Equals(result));
                }

                if (assert.IsExistsAsert)
                {
                    // Exists passes for any non-null result, including false or an empty string.
                    throwException = (result == null);
                }

                if (assert.IsNotBlankTest)
                {
                    // IsNotBlank passes only for a non-empty string; for example, the number 0
                    // fails because it is not a string.
                    throwException = !(result is string) || string.IsNullOrEmpty((string)result);
                }

                // Continue and Trace match neither branch, so with those settings a failed
                // assertion returns normally and the next operation runs.
                if (throwException)
                {
                    if (assert.OnFailureAction == BE.Assert.FailureAction.Abort)
                    {
                        throw new GatheringAbortException(string.Format("{0} assertion '{1}' failed", assert.Type, assert.Test), new GathererAssertionFailedException(assert.Message), m_ExecutionContext);
                    }
                    else if (assert.OnFailureAction == BE.Assert.FailureAction.ContinueLoop)
                    {
                        System.Diagnostics.Trace.WriteLine(assert.Message);
                        // Caught by the child loop of the parent node in ProcessNode, which drops
                        // the rest of the current pass; an Assert that is itself a top-level step
                        // has no parent loop, so this ends the run.
                        throw new GathererContinueLoopException();
                    }
                }
            }
            catch(GathererContinueLoopException)
            {
                throw; // intentional wrapper
            }
            catch (GatheringAbortException)
            {
                throw; // intentional wrapper
            }
            catch (Exception error)
            {
                throw new GatheringAbortException(string.Format("Error evaluating an assert expression '{0}'.", assert.Test), error, m_ExecutionContext);
            }
        }

        /// <summary>
        /// Retrieves an Http resource from a server and stores the content in memory
        /// </summary>
        /// <param name="node"></param>
        private string RetrieveContent(XPathNavigator node)
        {
            RetrieveHttpContent request = Deserialize<RetrieveHttpContent>(node);

            // Any other protocol or method reaches the NotSupportedException at the end, which is
            // raised outside the try and so is not wrapped as an abort.
            if ("HTTP".Equals(request.Protocol)) // the only available for now
            {
                if ("GET".Equals(request.Method)) // the only available for now
                {
                    // Starts as the text "null" so the error message still names something if
                    // evaluating the address fails; that text is not an absolute URI, so no cache
                    // is cleared in that case.
                    string requestUrl = "null";
                    string contentName = request.Name;
                    try
                    {
                        // The address is an expression evaluated against TargetContent and
                        // converted with the invariant culture, so numbers in it format the same
                        // on every machine.
                        requestUrl = Convert.ToString(m_ExecutionContext.Evaluate(request.Address, request.TargetContent), System.Globalization.CultureInfo.InvariantCulture);
                        Shared.Notification.NotificationManager.PostMessage(this, 1, string.Format("Getting '{0}' from '{1}'", contentName, requestUrl), "GET");

                        DateTime responseDateTime;
                        // HTML responses are cast to string and binary ones to byte[], so the
                        // object returned has to fit the content flags on the request.
                        object httpResponseContent = HttpGatherer.GetContent(requestUrl, m_ExecutionContext, out responseDateTime);

                        if (request.IsHtmlContent)
                        {
                            // simple wrapper for HTML content;
                            HtmlDocument htmlDocument = new HtmlDocument();
                            htmlDocument.LoadHtml((string)httpResponseContent);
                            m_ExecutionContext.AddContent(contentName, htmlDocument, (string)httpResponseContent, responseDateTime);
                        }
                        else if (request.IsTextContent)
                        {
                            throw new NotSupportedException("Dunno how to handle this content type");
                        }
                        else if (request.IsBinaryContent)
                        {
                            m_ExecutionContext.AddBinaryContent(contentName, (byte[])httpResponseContent, responseDateTime);
                        }

                        return contentName;
                    }
                    catch (Exception error)
                    {
                        System.Diagnostics.Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(error));

                        Uri requestUri;
                        if (Uri.TryCreate(requestUrl, UriKind.Absolute, out requestUri))
                        {
                            CacheManager.ClearCacheContent(m_ExecutionContext, requestUri);
                        }

                        throw new GatheringAbortException(
                            string.Format("Could not retrieve content '{0}' from '{1}'.", contentName, requestUrl), 
                            error, 
                            m_ExecutionContext);
                    }
                }
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// File-system counterpart of RetrieveContent: the evaluated Path goes to the context
        /// function named by Function, which returns HTML and a timestamp. Only HTML content is
        /// handled, and every failure, that refusal included, becomes an abort naming the content
        /// and the locator.
        /// </summary>
        private string RetrieveFileSystemContent(XPathNavigator node)
        {
            RetrieveFileSystemContent request = Deserialize<RetrieveFileSystemContent>(node);

            string contentName = request.Name;

            string resourceLocator = null;
            try
            {
                resourceLocator = Convert.ToString(m_ExecutionContext.Evaluate(request.Path, request.TargetContent), System.Globalization.CultureInfo.InvariantCulture);

                if (request.IsHtmlContent)
                {
                    string htmlContent;
                    DateTime responseDateTime;
                    m_ExecutionContext.CallFileSystemContentFunction(request.Function, resourceLocator, out htmlContent, out responseDateTime);
                    // simple wrapper for HTML content;
                    HtmlDocument htmlDocument = new HtmlDocument();
                    htmlDocument.LoadHtml(htmlContent);
                    m_ExecutionContext.AddContent(contentName, htmlDocument, htmlContent, responseDateTime);
                }
                else
                {
                    throw new NotSupportedException("Dunno how to handle this content type");
                }

                return contentName;
            }
            catch (Exception error)
            {
                throw new GatheringAbortException(
                    string.Format("Could not retrieve content '{0}' from '{1}'.", contentName, resourceLocator), 
                    error, 
                    m_ExecutionContext);
            }
        }

        /// <summary>
        /// Asks the data manager, keyed by script name, entry id and timestamp, whether the entry
        /// is to be created, updated or skipped, and prepares the matching entry in the context. Id
        /// and TimeStamp results are cast to string, so a non-string result throws
        /// InvalidCastException, which is not wrapped here. Only Skip returns false.
        /// </summary>
        private bool DataEntryNeedsProcessing(XPathNavigator node)
        {
            DataEntry dataEntry = Deserialize<DataEntry>(node);

            object id = m_ExecutionContext.Evaluate(dataEntry.Id);
            object timestamp = m_ExecutionContext.Evaluate(dataEntry.TimeStamp);

            AlriLin.Core.Data.DataEntryStatus status = AlriLin.Core.Data.DataManager.Instance.GathererDataEntryStatus(((IGathererExecutionContext)m_ExecutionContext).ScriptName, (string)id, (string)timestamp);
            if (status == AlriLin.Core.Data.DataEntryStatus.Create)
            {
                m_ExecutionContext.InitCreateDataEntry((string)id, (string)timestamp);
            }
            else if (status == AlriLin.Core.Data.DataEntryStatus.Update)
            {
                m_ExecutionContext.InitUpdateDataEntry((string)id, (string)timestamp);
            }

            return (status != AlriLin.Core.Data.DataEntryStatus.Skip);
        }

        private void SetDataAttribute(XPathNavigator node)
        {
            SetAttribute attribute = Deserialize<SetAttribute>(node);
            m_ExecutionContext.SetDataAttribute(attribute);
        }

        private void SetExpiration(XPathNavigator node)
        {
            Expires expires = Deserialize<Expires>(node);
            m_ExecutionContext.SetExpiration(expires);
        }

        /// <summary>
        /// Gathers the element's children as WithParam arguments before calling the external
        /// function. The navigator is ProcessNode's own node, so it is moved back to the parent in
        /// the finally block; otherwise ProcessNode would carry on with the last argument as its
        /// node.
        /// </summary>
        private void FunctionCall(XPathNavigator node)
        {
            FunctionCall call = Deserialize<FunctionCall>(node);
            if (node.HasChildren)
            {
                node.MoveToFirstChild();
                try
                {
                    do
                    {
                        WithParam parameter = Deserialize<WithParam>(node);
                        call.Parameters.Add(parameter);
                    }
                    while (node.MoveToNext(XPathNodeType.Element));
                }
                finally
                {
                    node.MoveToParent();
                }
            }

            m_ExecutionContext.ExternalFunctionCall(call);
        }

        /// <summary>
        /// Returns the loop handle the context gives this ForEachNode; ProcessNode passes it to
        /// LoopStep after each pass.
        /// </summary>
        private int InitForEachLoop(XPathNavigator node)
        {
            ForEachNode forEachNode = Deserialize<ForEachNode>(node);
            return m_ExecutionContext.InitForEachLoop(forEachNode);
        }

        /// <summary>
        /// If the variable cannot be calculated, the abort message names the variable and its
        /// expression.
        /// </summary>
        private void DeclareVar(XPathNavigator node)
        {
            Var var = Deserialize<Var>(node);
            try
            {
                m_ExecutionContext.CalculateVariable(var);
            }
            catch (Exception error)
            {
                throw new GatheringAbortException(
                    string.Format("Error calculating variable '{0}' from '{1}'.", var.Name, var.Value), 
                    error, 
                    m_ExecutionContext);
            }
        }

        /// <summary>
        /// Used for top-level Function elements during initialization and also for Function nodes
        /// met while running steps.
        /// </summary>
        private void DefineFunction(XPathNavigator node)
        {
            Function function = Deserialize<Function>(node);
            m_ExecutionContext.DefineFunction(function);
        }

        /// <summary>
        /// Like DefineFunction, called both at initialization and for Const nodes met inside steps.
        /// </summary>
        private void DeclareConst(XPathNavigator node)
        {
            Const constNode = Deserialize<Const>(node);
            m_ExecutionContext.DeclareConstant(constNode);
        }

        private void DeclareParameter(Parameter parameter, string value)
        {
            m_ExecutionContext.AddParameter(parameter, value);
        }

        /// <summary>
        /// Selects one HTML node from TargetContent and stores it under Name; any failure in
        /// selecting or storing becomes an abort naming both the node and the XPath.
        /// </summary>
        private void SelectSingleNode(XPathNavigator node)
        {
            SingleNode singleNode = Deserialize<SingleNode>(node);
            try
            {
                HtmlNode htmlNode = m_ExecutionContext.SelectSingleNode(singleNode.XPathExpr, singleNode.TargetContent);
                m_ExecutionContext.AddSingleNode(singleNode.Name, htmlNode);
            }
            catch (Exception error)
            {
                throw new GatheringAbortException(
                    string.Format("Could not retrieve SingleNode '{0}' from '{1}'", singleNode.Name, singleNode.XPathExpr), 
                    error, 
                    m_ExecutionContext);
            }
        }

        /// <summary>
        /// Same as SelectSingleNode but stores the whole matching list, and logs the full error
        /// before aborting.
        /// </summary>
        private void BuildNodeList(XPathNavigator node)
        {
            NodeList list = Deserialize<NodeList>(node);
            try
            {
                HtmlNodeList result = m_ExecutionContext.SelectNodes(list.XPathExpr, list.TargetContent);
                m_ExecutionContext.AddNodeList(list.Name, result);
            }
            catch (Exception error)
            {
                System.Diagnostics.Trace.WriteLine(Shared.DebugHelper.GetFullErrorDescription(error));
                throw new GatheringAbortException(string.Format("Could not retrieve NodeList '{0}' from '{1}'", list.Name, list.XPathExpr), error, m_ExecutionContext);
            }
        }

        /// <summary>
        /// A serializer is built for T on every call, and the node's outer XML must match T's
        /// XmlRoot name and namespace, for example Assert in the script namespace, or Deserialize
        /// throws InvalidOperationException.
        /// </summary>
        private T Deserialize<T>(XPathNavigator node)
        {
            System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(T));
            // The node's XML text is deserialized directly, so every character in the script is
            // kept as written.
            return (T)ser.Deserialize(new System.IO.StringReader(node.OuterXml));
        }
    }
}
