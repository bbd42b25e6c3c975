using System.Runtime.InteropServices;

namespace OccultWatcher.Config
{
  /// <summary>
  /// Marshal.ReleaseComObject for the Outlook objects. Objects that are not COM objects (the
  /// Outlook stand-in's, under Mono) hold no COM reference and are left to the garbage collector;
  /// Marshal.ReleaseComObject would refuse them.
  /// </summary>
  internal static class ComObjects
  {
    public static int ReleaseComObject(object o)
    {
      return Marshal.IsComObject(o) ? Marshal.ReleaseComObject(o) : 0;
    }
  }
}
