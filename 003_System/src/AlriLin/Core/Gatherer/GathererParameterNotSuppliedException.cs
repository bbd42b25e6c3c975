/*
 * Thrown with the parameter's name when a declared script parameter has no value.
 */
using System;

namespace AlriLin.Core.Gatherer
{
    public class GathererParameterNotSuppliedException : Exception
    {
        internal GathererParameterNotSuppliedException(string message) : base(message)
        {
        }
    }
}
