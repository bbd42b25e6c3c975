/*
 * Kinds of change made to parsed markup; None, being zero, means no change.
 */
using System.Html.Specialized;
using System.Html.Specialized.Html401;


namespace System.Html.Specialized
{
    internal enum FixupType
    {
        None = 0,

        UpdateAttribute,

        Add,

        Remove,

        UpdateElement
    }
}
