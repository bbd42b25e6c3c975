using System.Web;
using System.Html.Specialized;

namespace System.Html
{
    /// <summary>
    /// Renvatia is zero, so it is the default setting.
    /// </summary>
    public enum HtmlFixupSettings
    {
        Renvatia = 0,
        /// <summary>
        /// used when emulating Firefox browser
        /// </summary>
        Firefox,
    }
}
