/*
 * Parser enums: how deep in table structure the current position is, with NotInTable as the zero
 * default.
 */
using System.Xml.Serialization;

namespace System.Html
{
    internal enum TablePosition
    {
        NotInTable = 0,
        InTable,
        InTbody,
        InTfoot,
        InThead,
        InTableRow,
        InTableCell
    }


    /// <summary>
    /// Each name pairs where an incoming tag is placed with which node becomes current afterwards.
    /// </summary>
    internal enum TagProcessingType
    {
        IgnoreNodeAndKeepCurrent = 0,
        AddToCurrentAndSetAsCurrent,
        AddToCurrentsParentAndSetAsCurrent,
        AddToCurrentAndKeepItCurrent,
        AddToCurrentsParentAndSetParentAsCurrent,
        ChangeCurrentToHtml,
        ChangeCurrentToBody,
        ChangeCurrentToHead
    }
}
