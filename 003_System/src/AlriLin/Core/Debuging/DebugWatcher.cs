/*
 * Posts gatherer debug notifications to NotificationManager through the shared Instance, naming
 * itself as sender with one of two message codes plus a text and the execution context.
 */
using System;
using AlriLin.Core.Gatherer;
using Shared.Notification;
using System.EnterpriseServices;
 
namespace AlriLin.Core.Debuging
{
    class DebugWatcher
    {
        public static DebugWatcher Instance=new DebugWatcher();

        /// <summary>
        /// Receivers can tell the two kinds of message apart by these codes.
        /// </summary>
        public const Int32 MESSAGE_EXCEPTION_DATA = 1;
        public const Int32 MESSAGE_COMPLETED = 2;

        public void SendExceptionDebugNotification(String message, Exception innerException, GathererExecutionContext context)
        {
            NotificationManager.PostMessage(this, MESSAGE_EXCEPTION_DATA, message, context);
        }

        public void SendExecutionCompletedNotification(GathererExecutionContext context)
        {
            NotificationManager.PostMessage(this, MESSAGE_COMPLETED , "Gathering Completed", context);
        }
    }
}
