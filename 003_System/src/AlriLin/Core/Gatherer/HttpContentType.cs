/*
 * Labels the kind of content last received; Unknown is zero and so the default.
 */
using System.Web;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Serialization;

namespace AlriLin.Core.Gatherer
{
    internal enum HttpContentType
    {
        Unknown = 0,
        Html,
        Xml,
        Text,
        Binary
    }
}
