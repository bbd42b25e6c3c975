/*
 * Only this assembly can raise it, because its one constructor is internal.
 */
using System;

namespace AlriLin.Core.Gatherer
{
    public class GathererProcessorException : Exception
    {
        internal GathererProcessorException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
