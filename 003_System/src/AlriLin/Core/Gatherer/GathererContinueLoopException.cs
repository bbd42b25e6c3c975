using System;

namespace AlriLin.Core.Gatherer
{
    /// <summary>
    /// Ends the current pass of the enclosing loop; the loop goes on with its next node.
    /// </summary>
    public class GathererContinueLoopException : Exception
    {
        internal GathererContinueLoopException()
        {
        }

        internal GathererContinueLoopException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
