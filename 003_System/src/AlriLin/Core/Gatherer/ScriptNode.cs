using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer
{
    /// <summary>
    /// Base of the script elements (BE). Each element is read with XmlSerializer (its attributes)
    /// and its child elements become <see cref="Children"/>; an operation then walks the tree.
    /// </summary>
    public abstract class ScriptNode
    {
        internal readonly List<ScriptNode> Children = new List<ScriptNode>();

        internal abstract OperationResults PerformOperation(ScriptOperation operation);

        internal virtual void FinalizeOperation(ScriptOperation operation, ref OperationResults result)
        {
        }

        /// <summary>
        /// Reads the child elements of <paramref name="node"/>, each into the BE class of its name.
        /// </summary>
        internal void DeserializeChildren(XmlNode node)
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (childNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                Type nodeType = typeof(ScriptNode).Assembly.GetType("AlriLin.Core.Gatherer.BE." + childNode.LocalName);
                if (nodeType == null || !nodeType.IsSubclassOf(typeof(ScriptNode)))
                {
                    throw new GathererProcessorException(string.Format("Unknown script element '{0}'.", childNode.Name), null);
                }

                ScriptNode child = (ScriptNode)new XmlSerializer(nodeType).Deserialize(new XmlNodeReader(childNode));
                child.DeserializeChildren(childNode);
                Children.Add(child);
            }
        }

        /// <summary>
        /// Visits the children in order. A child whose visit gives Continue has its own children
        /// walked, then it is finalised; while the finalisation asks for RepeatForEach its children
        /// are walked again. NextForEach skips the remaining children and is passed up to the
        /// enclosing loop. A GathererContinueLoopException is handled (ExceptionProcessed) the
        /// same way; any other exception is passed on after the child is finalised with
        /// Exception set.
        /// </summary>
        internal OperationResults PerformOperationOnAllChildren(ScriptOperation operation)
        {
            foreach (ScriptNode child in Children)
            {
                OperationResults result = child.PerformOperation(operation);
                while (true)
                {
                    if ((result & OperationResults.Continue) != 0)
                    {
                        try
                        {
                            result |= child.PerformOperationOnAllChildren(operation);
                        }
                        catch (GathererContinueLoopException)
                        {
                            result |= OperationResults.Exception | OperationResults.ExceptionProcessed | OperationResults.NextForEach;
                        }
                        catch (Exception)
                        {
                            result |= OperationResults.Exception;
                            child.FinalizeOperation(operation, ref result);
                            throw;
                        }
                    }

                    child.FinalizeOperation(operation, ref result);
                    if ((result & OperationResults.RepeatForEach) == 0)
                    {
                        break;
                    }
                    result = OperationResults.Continue;
                }

                if ((result & (OperationResults.NextForEach | OperationResults.NextForEachAfterFailure)) != 0)
                {
                    return OperationResults.NextForEach;
                }
            }
            return OperationResults.None;
        }
    }
}
