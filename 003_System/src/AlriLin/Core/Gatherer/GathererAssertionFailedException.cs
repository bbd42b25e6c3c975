/*
 * Carries a failed assertion's message as the inner exception of an abort.
 */
using System;

namespace AlriLin.Core.Gatherer
{
    public class GathererAssertionFailedException : Exception
    {
        internal GathererAssertionFailedException(string message) : base(message)
        {
        }
    }
}
