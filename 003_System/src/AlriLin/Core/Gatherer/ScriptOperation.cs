/*
 * Declares the visitor that every pass over the script tree derives from. Each element's
 * PerformOperation calls its matching Visit method and hands the returned flags to the tree walk,
 * which uses the Continue flag to decide whether the element's children run. The Finalise methods
 * are called from FinalizeOperation overrides, as in ForEachNode and RetrieveFileSystemContent,
 * after the children have run, and may change the flags through ref. Every method here does
 * nothing, so a pass overrides only the elements it handles, and an unhandled element returns None
 * from its visit.
 */
using AlriLin.Core.Gatherer.BE;

namespace AlriLin.Core.Gatherer
{
    /// <summary>
    /// A visitor over the script tree: each node calls its Visit method, and the nodes that
    /// finalise call their Finalise method after their children. Nothing is done by default.
    /// </summary>
    internal abstract class ScriptOperation
    {
        public virtual OperationResults VisitGatheringDefinition(AlriLin.Core.Gatherer.BE.GatheringDefinition node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitRetrieveHttpContent(AlriLin.Core.Gatherer.BE.RetrieveHttpContent node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitRetrieveFileSystemContent(AlriLin.Core.Gatherer.BE.RetrieveFileSystemContent node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitProcessContent(AlriLin.Core.Gatherer.BE.ProcessContent node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitVar(AlriLin.Core.Gatherer.BE.Var node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitIf(AlriLin.Core.Gatherer.BE.If node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitParameter(AlriLin.Core.Gatherer.BE.Parameter node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitConst(AlriLin.Core.Gatherer.BE.Const node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitFunction(AlriLin.Core.Gatherer.BE.Function node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitXsltContext(AlriLin.Core.Gatherer.BE.XsltContext node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitAssert(AlriLin.Core.Gatherer.BE.Assert node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitTrace(AlriLin.Core.Gatherer.BE.Trace node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitNodeList(AlriLin.Core.Gatherer.BE.NodeList node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitSingleNode(AlriLin.Core.Gatherer.BE.SingleNode node)
        {
            return OperationResults.None;
        }

        /// <summary>
        /// An override must set the node's ForEachIndex, because ForEachNode.PerformOperation
        /// clears Continue whenever the index is still -1 after the visit.
        /// </summary>
        public virtual OperationResults VisitForEachNode(AlriLin.Core.Gatherer.BE.ForEachNode node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitContinueForEachNode(AlriLin.Core.Gatherer.BE.ContinueForEachNode node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitSetAttribute(AlriLin.Core.Gatherer.BE.SetAttribute node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitExpires(AlriLin.Core.Gatherer.BE.Expires node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitFunctionCall(AlriLin.Core.Gatherer.BE.FunctionCall node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitDataEntry(AlriLin.Core.Gatherer.BE.DataEntry node)
        {
            return OperationResults.None;
        }

        public virtual OperationResults VisitAppendChildElement(AlriLin.Core.Gatherer.BE.AppendChildElement node)
        {
            return OperationResults.None;
        }

        /// <summary>
        /// The walk also calls FinalizeOperation after a failing child, with Exception set in the
        /// result, before passing the exception on, so these hooks can see a failed pass.
        /// </summary>
        public virtual void FinaliseRetrieveHttpContent(AlriLin.Core.Gatherer.BE.RetrieveHttpContent node, ref OperationResults result)
        {
        }

        /// <summary>
        /// Called unless the result is exactly NextForEachAfterFailure, ContinueAfterFailure or
        /// Abort.
        /// </summary>
        public virtual void FinaliseRetrieveFileSystemContent(AlriLin.Core.Gatherer.BE.RetrieveFileSystemContent node, ref OperationResults result)
        {
        }

        /// <summary>
        /// Called after each pass over the node's children with RepeatForEach already set. Leaving
        /// the flag set runs the children again and clearing it ends the loop; the node clears any
        /// NextForEach flags afterwards.
        /// </summary>
        public virtual void FinaliseForEachNode(AlriLin.Core.Gatherer.BE.ForEachNode node, ref OperationResults result)
        {
        }

        public virtual void FinaliseDataEntry(AlriLin.Core.Gatherer.BE.DataEntry node, ref OperationResults result)
        {
        }

        public virtual void FinaliseSingleNode(AlriLin.Core.Gatherer.BE.SingleNode node, ref OperationResults result)
        {
        }
    }
}
