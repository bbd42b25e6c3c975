using System.Runtime.InteropServices;

namespace OccultWatcher.Addins.ObservationReports
{
	/// <summary>
	/// Marshal.ReleaseComObject for the Excel objects. Objects that are not COM objects (the Excel
	/// stand-in's, under Mono) hold no COM reference and are left to the garbage collector;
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
