/*
 * Exception that stops gathering and reports itself to the debug watcher as soon as it is
 * constructed. Each constructor passes the base class a message built by AddStackTrace from the
 * inner exception chain, the given message and the context's script stack trace. It then sends a
 * debug notification that carries a clone of the execution context rather than the live object.
 */
using System;
using System.Text;

namespace AlriLin.Core.Gatherer
{
    public class GatheringAbortException : Exception
    {
        /// <summary>
        /// With no message, the notification text is "ERROR", and the exception message starts with
        /// " at " followed by the context stack trace.
        /// </summary>
        internal GatheringAbortException(GathererExecutionContext context) : base(AddStackTrace(string.Empty, context))
        {
            Debuging.DebugWatcher.Instance.SendExceptionDebugNotification("ERROR", null, (GathererExecutionContext)((ICloneable)context).Clone());
        }
        internal GatheringAbortException(string message, GathererExecutionContext context) : base(AddStackTrace(message, context))
        {
            Debuging.DebugWatcher.Instance.SendExceptionDebugNotification(Message, null, (GathererExecutionContext)((ICloneable)context).Clone());
        }
        internal GatheringAbortException(string message, System.Exception innerException, GathererExecutionContext context) : base(AddStackTrace(message, context, innerException), innerException)
        {
            Debuging.DebugWatcher.Instance.SendExceptionDebugNotification(Message, innerException, (GathererExecutionContext)((ICloneable)context).Clone());
        }
        private static string AddStackTrace(string message, GathererExecutionContext context)
        {
            return AddStackTrace(message, context, null);
        }
        /// <summary>
        /// Inner exceptions are written outermost first, each as type, " : ", message, its own
        /// stack trace and a row of asterisks. For example, inner A wrapping B gives A's block,
        /// then B's block, then message + " at " + context trace.
        /// </summary>
        private static string AddStackTrace(string message, GathererExecutionContext context, System.Exception innerException)
        {
            StringBuilder stackTrace = new StringBuilder();
            while (innerException != null)
            {
                stackTrace.Append(innerException.GetType()); 
                stackTrace.Append(" : ");
                stackTrace.Append(innerException.Message);
                stackTrace.Append("\r\n");
                stackTrace.Append(innerException.StackTrace);
                stackTrace.Append("**********************************************************\r\n\r\n");

                innerException = innerException.InnerException;
            }
            stackTrace.Append(message);
            if (context != null)
            {
                stackTrace.Append(" at ");
                stackTrace.Append(context.GetStackTrace());
            }
            return stackTrace.ToString();
        }
    }
}
