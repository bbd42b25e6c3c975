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
}
