/*
 * Runs a gathering script held in an XML document. It builds the node tree from the document,
 * checks the document's signature, and then walks the tree as a visitor. Each Visit method acts on
 * one node type against a shared GathererExecutionContext and returns OperationResults flags. The
 * result is Continue where the node's children are to run and None where they are not, as with a
 * false If or a skipped DataEntry. The matching Finalise methods undo or commit what the Visit set
 * up, such as popping current content or saving a data entry. Process must run first, because it
 * sets the parameters, the root node and the context that every visitor reads.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Html;
using System.Xml.Serialization;
using System.IO;
using AlriLin.Core.Gatherer.BE;
using System.Globalization;
using Shared;
using System.Threading;
using AlriLin.Core.Gatherer.Signature;

namespace AlriLin.Core.Gatherer
{
	/// <summary>
	/// Each Process call replaces all three fields, so nothing from an earlier run carries over,
	/// but two calls on one instance must not overlap.
	/// </summary>
	internal class ScriptInterpreter: ScriptOperation
	{
		GathererExecutionContext				m_ExecutionContext;
		GatheringDefinition						m_RootNode;
		/// <summary>
		/// Values supplied by the caller, looked up by name when a Parameter node is visited.
		/// </summary>
		Dictionary<string, string>				m_ScriptParams;


		public void Process(XmlDocument xmlDoc, Dictionary<string, string> parameters)
		{
			m_ScriptParams = parameters;
			// XmlSerializer builds the root object, and the child nodes are then built from the
			// same element by DeserializeChildren.
			m_RootNode = Deserialize<GatheringDefinition>(xmlDoc.DocumentElement);

			m_RootNode.DeserializeChildren(xmlDoc.DocumentElement);

			XmlNamespaceManager	nsMan = new XmlNamespaceManager(xmlDoc.NameTable);
			// The "w" prefix lets the XPath below find the root element in that namespace; a root
			// in another namespace selects nothing.
			nsMan.AddNamespace("w", "http://www.wi-alert.com/2007/XMLSchema");
			// The check runs after the tree is built but before any node executes, so a script
			// that fails it throws without running.
			if (!Verification.VerifySignature(xmlDoc.CreateNavigator().SelectSingleNode("/w:GatheringDefinition", nsMan), nsMan))
			{
				throw new GathererSignatureException("Signature verification failed!");
			}

			m_ExecutionContext = new GathererExecutionContext(m_RootNode.Name);

			try
			{
				m_RootNode.PerformOperation(this);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
				// The debug watcher gets a clone of the context rather than the live instance, and
				// the bare throw keeps the original stack trace.
				Debuging.DebugWatcher.Instance.SendExceptionDebugNotification(DebugHelper.GetFullErrorDescription(ex), ex, (GathererExecutionContext)(((ICloneable)m_ExecutionContext).Clone()));
				throw;
			}

            // Retrievals that end in the default failure branch only set this flag and let the
            // script carry on. The whole run is reported as failed here, after the tree has been
            // walked, and the completion notification is then not sent.
            if (m_ExecutionContext.ErrorGettingHTTPContent)
			{
				throw new ApplicationException("Some HTTP content could not be retrieved.");
			}

			Debuging.DebugWatcher.Instance.SendExecutionCompletedNotification((GathererExecutionContext)((ICloneable)m_ExecutionContext).Clone());
		}


		#region Visitors

		public override OperationResults VisitGatheringDefinition(GatheringDefinition node)
		{
			node.PerformOperationOnAllChildren(this);
			return OperationResults.None;
		}


		public override OperationResults VisitRetrieveHttpContent(RetrieveHttpContent node)
		{
			// A Step of -1 means the node does not begin a new step.
			if (node.Step != -1)
			{
				m_ExecutionContext.InitNewStep();
			}

			if (node.Protocol == "HTTP")
			{
				if (node.Method == "GET")
				{
					// Starts as the text "null", so the failure message has a value if evaluating
					// the address throws; that text is not an absolute URI, so no cache entry is
					// cleared in that case.
					string		uri = "null";

					// Up to three attempts, with a 5 second wait after each of the first two
					// failures, so a node that keeps failing waits 10 seconds before its OnFailure
					// rule applies.
					for (int i = 0; i < 3; ++i)
					{
						try
						{
							// The address is evaluated again on every attempt.
							uri = Convert.ToString(m_ExecutionContext.Evaluate(node.Address, node.TargetContent), CultureInfo.InvariantCulture);

							Shared.Notification.NotificationManager.PostMessage(this, 1, 
								string.Format("Getting '{0}' from '{1}'", node.Name, uri), 
								"GET");

							// Set before fetching and cleared again in
							// FinaliseRetrieveHttpContent.
							m_ExecutionContext.RetrieveContext = node;
							DateTime		timestamp;
							object data = HttpGatherer.GetContent(uri, m_ExecutionContext, out timestamp);
							// If none of the three content flags is set, nothing is stored but the
							// name is still made current below.
							if (node.IsHtmlContent == true)
							{
								HtmlDocument	html = new HtmlDocument();
								html.LoadHtml((string)data);
								m_ExecutionContext.AddContent(node.Name, html, (string)data, timestamp);
							}
							else if (node.IsTextContent == true)
							{
								throw new NotImplementedException("Dunno how to handle this content type");
							}
							else if (node.IsBinaryContent == true)
							{
								m_ExecutionContext.AddBinaryContent(node.Name, (byte[])data, timestamp);
							}
							// Made current for the children and popped again in
							// FinaliseRetrieveHttpContent.
							m_ExecutionContext.SetCurrentContent(node.Name);

							break;  // got it!
						}
						catch (Exception ex)
						{
							System.Diagnostics.Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
							// The counter lives on the context, so it spans every retrieval in the
							// run, and it is checked before being raised. Only the first two
							// failed attempts of a node raise it, so ten nodes that fail fully
							// leave it at 20. The next node's first failure raises it to 21, and
							// its second failure aborts.
							if (m_ExecutionContext.NumberOfFailedHttpContentRetrievals > 20)
							{
								throw new GatheringAbortException("Too many errors trying to retrieve Http content.", ex, m_ExecutionContext);
							}

							if (i < 2)
							{
								++m_ExecutionContext.NumberOfFailedHttpContentRetrievals;
								System.Diagnostics.Trace.WriteLine(string.Format("Error Retrieving Http Content #{0}. Retrying in 5 sec ...", i + 1));
								Thread.Sleep(5000);	// Sleep for 5 secs
							}
							else
							{
								// After the third failure, "ContinueLoop" and "Continue" pick the
								// returned result. Any other value also clears the cached content
								// for the address, flags the run as failed and sends a debug
								// notification.
								if (node.OnFailure == "ContinueLoop")
								{
									return OperationResults.NextForEachAfterFailure;
								}
								else if (node.OnFailure == "Continue")
								{
									return OperationResults.ContinueAfterFailure;
								}
								else
								{
									Uri		cacheUri;
									if (Uri.TryCreate(uri, UriKind.Absolute, out cacheUri))
									{
										// Only an address that parses as an absolute URI can be
										// passed to the cache.
										CacheManager.ClearCacheContent(m_ExecutionContext, cacheUri);
									}
									m_ExecutionContext.ErrorGettingHTTPContent = true;
									Debuging.DebugWatcher.Instance.SendExceptionDebugNotification(string.Format("Error getting HTTP file {0}. {1}", uri, DebugHelper.GetFullErrorDescription(ex)), ex, (GathererExecutionContext)(((ICloneable)m_ExecutionContext).Clone()));
                                    return OperationResults.ContinueAfterFailure;
								}
							}
						}
					}
				}
				else
				{
					throw new NotImplementedException();
				}
			}
			else
			{
				throw new NotImplementedException();
			}

			// Reached only through the break after a successful attempt.
			return OperationResults.Continue;
		}

		public override void FinaliseRetrieveHttpContent(RetrieveHttpContent node, ref OperationResults result)
		{
			m_ExecutionContext.PopCurrentContent(node.Name);
			m_ExecutionContext.RetrieveContext = null;
		}

		public override OperationResults VisitRetrieveFileSystemContent(RetrieveFileSystemContent node)
		{
			if (node.Step != -1)
			{
				m_ExecutionContext.InitNewStep();
			}

			// Stays null in the error message if evaluating the path throws.
			string		uri = null;
			try
			{
				uri = Convert.ToString(m_ExecutionContext.Evaluate(node.Path, node.TargetContent), CultureInfo.InvariantCulture);
				if (node.IsHtmlContent == true)
				{
					string			data;
					DateTime		timestamp;
					// The script function named by the node supplies the text and its timestamp.
					m_ExecutionContext.CallFileSystemContentFunction(node.Function, uri, out data, out timestamp);
					HtmlDocument	html = new HtmlDocument();
					html.LoadHtml(data);
					m_ExecutionContext.AddContent(node.Name, html, data, timestamp);
					m_ExecutionContext.SetCurrentContent(node.Name);
				}
				else if (node.IsTextContent == true)
				{
					throw new NotImplementedException("Dunno how to handle this content type");
				}
				else
				{
					throw new NotImplementedException("Dunno how to handle this content type");
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex);
				// There is no retry here. Every failure, including an unsupported content type, is
				// rethrown as GathererContinueLoopException.
				throw new GathererContinueLoopException("Error retrieving uri: " + uri, ex);
			}

			return OperationResults.Continue;
		}

		public override void FinaliseRetrieveFileSystemContent(RetrieveFileSystemContent node, ref OperationResults result)
		{
			m_ExecutionContext.PopCurrentContent(node.Name);
		}
        
        public override OperationResults VisitProcessContent(ProcessContent node)
        {
			// Only marks a new step; returning Continue lets the children run.
			if (node.Step != -1)
			{
				m_ExecutionContext.InitNewStep();
			}

			return OperationResults.Continue;
        }

		public override OperationResults VisitVar(Var node)
		{
			try
			{
				// Any failure aborts the whole gathering, naming the variable and its expression.
				m_ExecutionContext.CalculateVariable(node);
			}
			catch (Exception ex)
			{
				throw new GatheringAbortException(string.Format("Error calculating variable '{0}' from '{1}'.", node.Name, node.Value), ex, m_ExecutionContext);
			}

			return OperationResults.None;
		}

		public override OperationResults VisitIf(If node)
		{
			object		o = m_ExecutionContext.Evaluate(node.Test, node.TargetContent);
			// Only a boxed true passes; "true", 1 or null all count as false and skip the
			// children.
			if (true.Equals(o) == false)
			{
				return OperationResults.None;
			}
			else
			{
				return OperationResults.Continue;
			}
		}

		public override OperationResults VisitParameter(Parameter node)
		{
			// A name the caller did not supply gives null instead of throwing.
			string		valueFromOuter = m_ScriptParams.ContainsKey(node.Name) ? m_ScriptParams[node.Name] : null;
			
			m_ExecutionContext.AddParameter(node, valueFromOuter);
			return OperationResults.None;
		}

		public override OperationResults VisitConst(Const node)
		{
			m_ExecutionContext.DeclareConstant(node);
			return OperationResults.None;
		}

		public override OperationResults VisitFunction(Function node)
		{
			m_ExecutionContext.DefineFunction(node);
			return OperationResults.None;
		}

		public override OperationResults VisitXsltContext(XsltContext node)
		{
			m_ExecutionContext.DefineXsltContext(node);
			return OperationResults.None;
		}

		public override OperationResults VisitAssert(Assert node)
		{
			try
			{
				// Starts as failed, so an Assert with none of the three test kinds set always
				// fails. When several are set, the later test overrides the earlier one. For
				// example, for o = "x" with all three set, the value test fails, but the not-blank
				// test clears it.
				bool		assertFailed = true;
				object		o = m_ExecutionContext.Evaluate(node.Test, node.TargetContent);
				if (node.IsValueTest == true)
				{
					assertFailed = !true.Equals(o);
				}
				if (node.IsExistsAsert == true)
				{
					assertFailed = (o == null);
				}
				if (node.IsNotBlankTest == true)
				{
					// Only a non-empty string passes; a number or other object fails.
					assertFailed = (o is string == false || string.IsNullOrEmpty((string)o) == true);
				}
				if (assertFailed == true)
				{
					// Abort throws, and Trace logs the message and returns Continue with
					// NextForEach. Any other action falls through and returns None.
					if (node.OnFailureAction == Assert.FailureAction.Abort)
					{
						throw new GatheringAbortException(
							string.Format("{0} assertion '{1}' failed", node.Type, node.Test),
							new GathererAssertionFailedException(node.Message), 
							m_ExecutionContext);
					}
					else if (node.OnFailureAction == Assert.FailureAction.Trace)
					{
						System.Diagnostics.Trace.WriteLine(node.Message);
						return OperationResults.Continue | OperationResults.NextForEach;
					}
				}
			}
			catch (GathererContinueLoopException)
			{
				throw;
			}
			catch (GatheringAbortException)
			{
				throw;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex);
				throw new GatheringAbortException(string.Format("Error evaluating an assert expression '{0}'.", node.Test), ex, m_ExecutionContext);
			}

			return OperationResults.None;
		}

		public override OperationResults VisitTrace(AlriLin.Core.Gatherer.BE.Trace node)
		{
			try
			{
				object		o = m_ExecutionContext.Evaluate(node.Value, node.TargetContent);
				System.Diagnostics.Trace.WriteLine(o);
			}
			catch (Exception ex)
			{
				throw new GatheringAbortException(string.Format("Error evaluating a trace expression '{0}': {1}.", node.Value, ex.Message), ex, m_ExecutionContext);
			}

			return OperationResults.None;

		}

		public override OperationResults VisitNodeList(NodeList node)
		{
			try
			{
				System.Html.Specialized.HtmlNodeList	nodes = m_ExecutionContext.SelectNodes(node.XPathExpr, node.TargetContent);
				// Stored by name so later expressions can refer to the selected nodes.
				m_ExecutionContext.AddNodeList(node.Name, nodes);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
				throw new GatheringAbortException(string.Format("Could not retrieve NodeList '{0}' from '{1}'", node.Name, node.XPathExpr), ex, m_ExecutionContext);
			}

			return OperationResults.None;
		}

		public override OperationResults VisitSingleNode(SingleNode node)
		{
			try
			{
				HtmlNode	singleNode = m_ExecutionContext.SelectSingleNode(node.XPathExpr, node.TargetContent);
				m_ExecutionContext.AddSingleNode(node.Name, singleNode);
			}
			catch (Exception ex)
			{
				throw new GatheringAbortException(string.Format("Could not retrieve SingleNode '{0}' from '{1}'", node.Name, node.XPathExpr), ex, m_ExecutionContext);
			}

			return OperationResults.Continue;
		}

		public override OperationResults VisitForEachNode(ForEachNode node)
		{
			// The index is kept on the node so FinaliseForEachNode can step the same loop.
			int		loopIndex = m_ExecutionContext.InitForEachLoop(node);
			node.ForEachIndex = loopIndex;

			return OperationResults.Continue;
		}

		public override void FinaliseForEachNode(ForEachNode node, ref OperationResults result)
		{
			// Runs after each pass. An exception that was not processed ends the loop at once.
			// Otherwise LoopStep advances, and when it reports no more items, RepeatForEach is
			// cleared so the pass is not repeated. Either way the index is set to -1.
			if ((result & OperationResults.Exception) != 0 &&
				(result & OperationResults.ExceptionProcessed) == 0)
			{
				// We should abort the loop
				node.ForEachIndex = -1;	// We have to terminate the loop internals
			}
			else if (m_ExecutionContext.LoopStep(node.ForEachIndex) == false)
			{
				result = result & ~OperationResults.RepeatForEach;
				node.ForEachIndex = -1;
			}
		}

		public override OperationResults VisitContinueForEachNode(ContinueForEachNode node)
		{
			// We continue the loop
			return OperationResults.NextForEach;
		}

		public override OperationResults VisitSetAttribute(SetAttribute node)
		{
			m_ExecutionContext.SetDataAttribute(node);
			return OperationResults.None;
		}

		public override OperationResults VisitExpires(Expires node)
		{
			m_ExecutionContext.SetExpiration(node);
			return OperationResults.None;
		}

		public override OperationResults VisitFunctionCall(FunctionCall node)
		{
			// Parameters are gathered from WithParam children only on the first visit, so a node
			// visited again, for example inside a loop, does not add them twice.
			if (node.Parameters.Count == 0) // Add parameters
			{
				foreach (ScriptNode sn in node.Children)
				{
					if (sn is WithParam)
					{
						node.Parameters.Add(sn as WithParam);
					}
				}
			}

			m_ExecutionContext.ExternalFunctionCall(node);
			return OperationResults.None;
		}

		public override OperationResults VisitDataEntry(DataEntry node)
		{
			// Check if the data entry exists.
			object		id = m_ExecutionContext.Evaluate(node.Id);
			// Both values are cast to string, so a result that is neither a string nor null throws
			// InvalidCastException.
			object		timestamp = m_ExecutionContext.Evaluate(node.TimeStamp);
            // The status is stored on the node so FinaliseDataEntry sees the same decision.
            node.Status = Data.DataManager.Instance.GathererDataEntryStatus(((IGathererExecutionContext)m_ExecutionContext).ScriptName, (string)id, (string)timestamp);
			if (node.Status == AlriLin.Core.Data.DataEntryStatus.Skip)
			{	// Skip construct all together
				return OperationResults.None;
			}
			else if (node.Status == AlriLin.Core.Data.DataEntryStatus.Create)
			{
                m_ExecutionContext.InitCreateDataEntry((string)id, (string)timestamp); 
			}
			else if (node.Status == AlriLin.Core.Data.DataEntryStatus.Update)
			{
                m_ExecutionContext.InitUpdateDataEntry((string)id, (string)timestamp); 
			}

			return OperationResults.Continue;   // Create/Update and close the data entry
		}

		public override void FinaliseDataEntry(AlriLin.Core.Gatherer.BE.DataEntry node, ref OperationResults result)
		{
			// A skipped entry was never opened, so there is nothing to save or close.
			if (node.Status != Data.DataEntryStatus.Skip)
			{
				m_ExecutionContext.SaveAndCloseCurrentDataEntry();
			}
		}

		public override OperationResults VisitAppendChildElement(AlriLin.Core.Gatherer.BE.AppendChildElement node)
		{
			return OperationResults.None;
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Deserializes an xml node into an object of the type "T".
		/// </summary>
		/// <param name="node">The xml node that is being de-serialized.</param>
		/// <returns>The de-serialized object.</returns>
		/// <remarks>This is a rather slow way of doing things because it gets back to the XML
		/// rather than just doing the standard reflection to create the type.</remarks>
		T Deserialize<T>(XmlNode node)
		{
			// Called once per Process run for the root element, so a new serializer is built once
			// per script.
			XmlSerializer		ser = new XmlSerializer(typeof(T));
			// UTF-8 encoding keeps every character of the XML intact when it reaches the
			// serializer.
			return (T)ser.Deserialize(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(node.OuterXml)));
		}
		#endregion
	}
}
