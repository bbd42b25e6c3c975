/*
 * Data-free marker attribute for classes; only its presence on a class matters.
 */
using System;

namespace System.Html {

    [AttributeUsage(AttributeTargets.Class)]
    internal sealed class OldNetscapeTagAttribute : Attribute
    {

        // The default constructor
        public OldNetscapeTagAttribute()
        {
        }
    }

}
