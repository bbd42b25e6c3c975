using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace OccultWatcher.Config
{
  internal enum LimitType
  {
    /// <summary>
    /// None is -1 so that 0 stays the central line value; values are not in size order, TwoSigma
    /// comes last at 11.
    /// </summary>
    None = -1
      ,CentralLine = 0
      ,ShadowLine = 1
      ,OneSigma = 2
      ,ThreeSigma = 3
      ,TenPaths = 4
      ,TenPathsSigma = 5
      ,EventIncludedFromAnotherFeed = 6
      ,EventIncludedAsMyEvent = 7
      ,IncludedAsSateliteCouldPassTheFilter = 8
      ,MustTravelToSeeIt = 9
      ,SateliteEvent = 10
      ,TwoSigma = 11
  }

  internal interface IListViewMementoHelperColumnIndex
  {
    int ColumnIndex { get; }
  }

  /// <summary>
  /// Keeps the column widths of a list view with the other saved positions. A column is known by
  /// the index its Tag gives (an <see cref="IListViewMementoHelperColumnIndex"/> or an int), else
  /// by its place; indexes above the last one are not kept.
  /// </summary>
  internal class ListViewMementoHelper
  {
    private ListView m_ListView;
    private int m_LastColIndex;
    private int[] m_DefaultWidths;

    public ListViewMementoHelper(ListView lv, int lastColIndex, int[] defaultWidths)
    {
      m_ListView = lv;
      m_LastColIndex = lastColIndex;
      m_DefaultWidths = defaultWidths;
    }

    private static int GetColumnIndex(ColumnHeader column)
    {
      IListViewMementoHelperColumnIndex indexed = column.Tag as IListViewMementoHelperColumnIndex;
      if (indexed != null)
        return indexed.ColumnIndex;
      if (column.Tag is int)
        return (int)column.Tag;
      return column.Index;
    }

    private string Key
    {
      get { return PositionMemento.GetKey(m_ListView) + ".Columns"; }
    }

    /// <summary>
    /// Saved widths, or the default width for columns that have none.
    /// </summary>
    public void LoadControlPosition()
    {
      Dictionary<string, string> values = PositionMemento.GetValues(Key);
      foreach (ColumnHeader column in m_ListView.Columns)
      {
        int index = GetColumnIndex(column);
        string width;
        if (values != null && values.TryGetValue(index.ToString(CultureInfo.InvariantCulture), out width))
          column.Width = int.Parse(width, CultureInfo.InvariantCulture);
        else if (index >= 0 && index < m_DefaultWidths.Length)
          column.Width = m_DefaultWidths[index];
      }
    }

    public void SaveControlPosition()
    {
      Dictionary<string, string> values = PositionMemento.GetValues(Key) ?? new Dictionary<string, string>();
      foreach (ColumnHeader column in m_ListView.Columns)
      {
        int index = GetColumnIndex(column);
        if (index >= 0 && index <= m_LastColIndex)
          values[index.ToString(CultureInfo.InvariantCulture)] = column.Width.ToString(CultureInfo.InvariantCulture);
      }
      PositionMemento.SetValues(Key, values);
    }

    /// <summary>
    /// Forgets the saved widths and gives every column its default width.
    /// </summary>
    public void ResetControlPosition()
    {
      PositionMemento.SetValues(Key, new Dictionary<string, string>());
      LoadControlPosition();
    }
  }
}
