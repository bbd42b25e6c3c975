/*
 * Carries the exception that ended an operation to event handlers, which read it through
 * InnerException.
 */
using System;

namespace AlriLin.Core.Gatherer
{
    public class ErrorEventArgs : EventArgs
    {
        private readonly Exception m_InnerException;

        public ErrorEventArgs(Exception innerException)
        {
            m_InnerException = innerException;
        }

        public Exception InnerException
        {
            get { return m_InnerException; }
        }
    }
}
