/*
 * Creates an Outlook application COM object and releases it straight away; any failure to create
 * it reaches the caller as an exception.
 */
using Microsoft.Office.Interop.Outlook;
using System.Runtime.InteropServices;
using Marshal = OccultWatcher.Config.ComObjects;

namespace OccultWatcher.Config
{
  public class OutlookChecker
  {
    public void TryCreateOutlookApplicationClass()
    {
      Microsoft.Office.Interop.Outlook.Application outlook = new Microsoft.Office.Interop.Outlook.Application();
      Marshal.ReleaseComObject(outlook);
    }
  }
}
