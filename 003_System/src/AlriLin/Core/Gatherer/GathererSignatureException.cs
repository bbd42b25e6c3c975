/*
 * Raised when a gathering script's digital signature fails verification, before any parameter is
 * read.
 */
using System;
using System.Security.Permissions;

namespace AlriLin.Core.Gatherer
{
    public class GathererSignatureException : Exception
    {
        internal GathererSignatureException(string message)
            : base(message)
        {
        }
    }
}
