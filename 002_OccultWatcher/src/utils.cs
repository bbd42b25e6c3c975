/*
 * Static helpers used across the program. They read the screen DPI through Win32 calls, pad
 * strings on the left or right, format numbers and degree values as fixed-width text, strip
 * characters from file names, and test whether Outlook can be created by writing out an embedded
 * interop assembly. InternetUsageTracker turns the start and stop of network use into
 * notifications posted through NotificationManager, tagged with a numeric component id. Callers
 * pair each IndicateUsingInternet with an IndicateStoppedUsingInternet carrying the same id.
 * GetScreenDPI and IsOutlookInstalled keep the first result they obtain in static fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;
using Marshal = OccultWatcher.Config.ComObjects;

using OccultWatcher.Core;
using System.Windows.Forms;
using Shared;
using OccultWatcher.Config;
using Shared.Notification;

namespace OccultWatcher
{
  class Utils
  {
    [DllImport("user32.dll")]
    public static extern IntPtr GetDC(IntPtr ptr);
    [DllImport("user32.dll")]
    public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);
    [System.Runtime.InteropServices.DllImport("gdi32.dll")]
    private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

    /// <summary>
    /// Index passed to GetDeviceCaps to ask for the horizontal pixels per logical inch.
    /// </summary>
    private static int LOGPIXELSX = 88;
    /// <summary>
    /// -1 means not yet read; it stays -1 if GetDC returns a null handle, so a later call tries
    /// again.
    /// </summary>
    private static int s_ScreenDPI = -1;

    public static int GetScreenDPI()
    {
      if (s_ScreenDPI == -1)
      {
        try
        {
        IntPtr desktop = GetDC(IntPtr.Zero);
        // The screen device context is released only when one was obtained, and it is released
        // right after the single query.
        if (!IntPtr.Zero.Equals(desktop))
        {
          s_ScreenDPI = GetDeviceCaps(desktop, LOGPIXELSX);
          ReleaseDC(IntPtr.Zero, desktop);
        }
        }
        catch (EntryPointNotFoundException)
        {
          // No user32/gdi32 (Mono on Linux): the screen's DPI as the framework reads it.
          using (System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            s_ScreenDPI = (int)g.DpiX;
        }
      }
      return s_ScreenDPI;
    }

    public static void AddStartingSpaces(int numspaces, ref string data)
    {
      AddStartingSpaces(numspaces, ' ', ref data);
    }

    /// <summary>
    /// Prepends numspaces copies of charToAdd; zero or a negative count leaves data's text
    /// unchanged, and a null data becomes just the padding.
    /// </summary>
    public static void AddStartingSpaces(int numspaces, char charToAdd, ref string data)
    {
      StringBuilder sb = new StringBuilder();
      for (int i = 0; i < numspaces; i++)
      {
        sb.Append(charToAdd);
      }
      sb.Append(data);
      data = sb.ToString();
    }

    public static string FillWithStartSpacesToLength(int length, string data)
    {
      return FillWithStartSpacesToLength(length, data, ' ');
    }

    public static string FillWithStartSpacesToLength(int length, string data, char charToAdd)
    {
      // Pads up to length but never truncates. For example, length 5 with "ab" gives "   ab",
      // while length 2 with "abcd" gives a negative count and returns "abcd" unchanged.
      AddStartingSpaces(length - (data != null ? data.Length : 0), charToAdd, ref data);

      return data;
    }

    public static void AddEndingSpaces(int numspaces, ref string data)
    {
      AddEndingSpaces(numspaces, ' ', ref data);
    }

    public static void AddEndingSpaces(int numspaces, char charToAdd, ref string data)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(data);
      for (int i = 0; i < numspaces; i++)
      {
        sb.Append(charToAdd);
      }
      data = sb.ToString();
    }

    public static string FillWithEndSpacesToLength(int length, string data, char charToAdd)
    {
      // Right-side twin of the start-padding helper. For example, length 4 with "ab" gives "ab  ",
      // and a longer string comes back as is.
      AddEndingSpaces(length - (data != null ? data.Length : 0), charToAdd, ref data);

      return data;
    }

    public static string FillWithEndSpacesToLength(int length, string data)
    {
      return FillWithEndSpacesToLength(length, data, ' ');
    }

    /// <summary>
    /// Launches a file, URL or program through the shell; any exception is swallowed, so callers
    /// get no sign of failure.
    /// </summary>
    public static void StartProcessSafe(string shellExecuteFileName)
    {
      try
      {
        System.Diagnostics.Process.Start(shellExecuteFileName);
      }
      catch(Exception)
      {
      }
    }

    /// <summary>
    /// Tri-state cache: null until the first check, then the stored answer is returned without
    /// creating the object again.
    /// </summary>
    private static bool? s_IsOutlookInstalled = null;
    public static bool IsOutlookInstalled()
    {
      if (s_IsOutlookInstalled.HasValue)
        return s_IsOutlookInstalled.Value;

      ObjectHandle oh;
      Object objAsm=null;
      
      try
      {
        // The interop DLL has to be on disk in the base directory before Activator can resolve the
        // assembly by name on the next line.
        EnsureOutlookInteropAssembly();
        oh = Activator.CreateInstance("Microsoft.Office.Interop.Outlook, Version=10.0.4504.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35", "Microsoft.Office.Interop.Outlook.ApplicationClass");
        
        objAsm = oh.Unwrap();
        // The instance is created only to prove that creation works, and is handed straight to
        // ReleaseComObject.
        Marshal.ReleaseComObject(objAsm);

        s_IsOutlookInstalled = true;
        return true;
      }
      catch(Exception ex)
      {
        Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
        // On failure, the extracted interop DLL is deleted from the base directory; because false
        // is cached below, no further attempt is made in this process.
        string interopAssemblyPath=Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "\\Microsoft.Office.Interop.Outlook.dll");
        if ( System.IO.File.Exists(interopAssemblyPath) )
        {
          try
          {
            System.IO.File.Delete(interopAssemblyPath);
          }
          catch(Exception){}
        }
      }

      s_IsOutlookInstalled = false;
      return false;
    }

    public static Assembly EnsureOutlookInteropAssembly()
    {
      string interopAssemblyPath = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory + "\\Microsoft.Office.Interop.Outlook.dll");
      if ( !File.Exists(interopAssemblyPath) )
      {
        byte[] ASM_BYTES;
        // The resource holds a compressed copy of the assembly; it is decompressed, written next
        // to the executable and loaded from the same bytes.
        using (Stream resStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("OccultWatcher.lib.Microsoft.Office.Interop.Outlook.bin"))
        using (Stream unzippedStream = AssemblyHelper.Decompress(resStream))
        {
          ASM_BYTES = new byte[unzippedStream.Length];
          unzippedStream.Read(ASM_BYTES, 0, (int)unzippedStream.Length);

          File.WriteAllBytes(interopAssemblyPath, ASM_BYTES);
        }

        return AppDomain.CurrentDomain.Load(ASM_BYTES);
      }
      // Returns null when the DLL already exists on disk, so the return value is non-null only on
      // the call that extracts it.
      return null;
    }

    /// <summary>
    /// displays compilation flags in the CoreConfig class that must be defined for the release version, and also
    /// compilation flags that should not be present in the release configuration... 
    /// </summary>
    public static void DisplayReleaseCompilationWarnings()
    {
      // Flags that must be absent are listed first as "Remove Flag" lines, then flags that must be
      // present as "Add Flag" lines; a message box appears only if at least one issue exists.
      System.Collections.Generic.List<string> CompilationIssues = new System.Collections.Generic.List<string>();
      string[] cfMustNotPresent = OccultWatcher.Core.CoreConfig.COMPILATION_FLAGS_MUST_NOT_PRESENT_IN_RELEASE();
      foreach ( string cf in cfMustNotPresent )
      {
        CompilationIssues.Add("Remove Flag -> " + cf);
      }

      cfMustNotPresent = OccultWatcher.Core.CoreConfig.COMPILATION_FLAGS_MUST_PRESENT_IN_RELEASE();
      foreach ( string cf in cfMustNotPresent )
      {
        CompilationIssues.Add("Add Flag -> " + cf);
      }

      if ( CompilationIssues.Count > 0 )
      {
        StringBuilder sb = new StringBuilder();
        foreach ( string issue in CompilationIssues ) sb.AppendLine(issue);
        System.Windows.Forms.MessageBox.Show("For the release version make sure to:\r\n\r\n" +
                                            sb.ToString(),
                                            "Invalid Release Compilation Flags",
                                            System.Windows.Forms.MessageBoxButtons.OK,
                                            System.Windows.Forms.MessageBoxIcon.Exclamation);
      }
    }

    /// <summary>
    /// Counts the digits after the first '.' in the trimmed text. For example, "12.345" gives 3,
    /// "12" gives 0 and ".5" gives 1, while a lone "." gives -1, which FormatNumber(double) turns
    /// into an empty string.
    /// </summary>
    public static int DecimalPlaces(string X)
    {
        int LocDecimalPoint;
        int LenX;

        string CleanX = X.Trim();
        LocDecimalPoint = CleanX.IndexOf('.');
        LenX = CleanX.Length;

        if (CleanX == ".")
            return -1;

        if (LocDecimalPoint < 0)
            return 0;

        return LenX - LocDecimalPoint - 1;
    }

    public static string FormatNumber(double Number, int LeadingDigits, int DecimalPlaces)
    {
      // Width is leading digits plus decimals plus the point. For example, (3.14159, 2, 2) gives
      // width 5, so the result is " 3.14".
      int TotalLength = LeadingDigits + DecimalPlaces + 1; // add 1 for the decimal point
      // With zero decimals the value is rounded and a '.' is appended after a field of
      // LeadingDigits characters, so (12.7, 3, 0) gives " 13.".
      if (DecimalPlaces<0) return "";
      else if (DecimalPlaces==0) return string.Format("{0," + LeadingDigits.ToString() + ":F0}.", Number);
      else return string.Format("{0," + TotalLength.ToString() + ":F" + DecimalPlaces.ToString() + "}", Number);
    }

    public static string FormatNumber(int Number, int LeadingDigits, int DecimalPlaces)
    {
      int TotalLength = LeadingDigits + DecimalPlaces + 1; // add 1 for the decimal point
      if (DecimalPlaces == 0) return string.Format("{0," + LeadingDigits.ToString() + ":F0}.", Number);
      else return string.Format("{0," + TotalLength.ToString() + ":F" + DecimalPlaces.ToString() + "}", Number);
    }

    public static string FormatNumber(float Number, int LeadingDigits, int DecimalPlaces)
    {
      int TotalLength = LeadingDigits + DecimalPlaces + 1; // add 1 for the decimal point
      if (DecimalPlaces == 0)
      return string.Format("{0," + LeadingDigits.ToString() + ":F0}.", Number);
      else return string.Format("{0," + TotalLength.ToString() + ":F" + DecimalPlaces.ToString() + "}", Number);
    }

  /// <summary>
  /// Calculates a Degree-Minute-Second-Decimal string from a degree-decimal-fraction representation.
  /// </summary>
  /// <param name="Degree">A degree-decimal-fraction representation of a DMSD string (12.34567).</param>
  /// <param name="DegreesLength">Minimum length of the degree string (2,3 or 4). Will be padded with blanks to be exactly X characters long.</param>
  /// <param name="DecimalLength">Decimal length of the seconds part (0 to 4).</param>
  /// <param name="MinutesOnly">Only minutes is desired, no seconds.</param>
  public static string DEGtoDMS(double Degree, int DegreesLength, int DecimalLength, bool MinutesOnly)
  {
    double Seconds;
    double[] RoundOffs = { 0.5, 0.05, 0.005, 0.0005, 0.00005 };
    double Minutes = 0;

    // The degree width outside 2..4 falls back to 4, and seconds decimals are capped at 4.
    if (DegreesLength < 2 | DegreesLength > 4)
      DegreesLength = 4;

    if (DecimalLength > 4)
      DecimalLength = 4;

    double Dec = System.Math.Abs(Degree);

    double ConvFac=1.0; // Conversion Factor Degrees->Minutes and Minutes->Seconds

    if (!MinutesOnly) ConvFac = 60.0;

    // Half a unit of the last shown digit is added before flooring, so seconds close enough to
    // round up to 60 carry into minutes and degrees; the same amount is subtracted from Seconds
    // afterwards.
    Dec += RoundOffs[DecimalLength] / 60.0 / ConvFac;

    double Deg = System.Math.Floor(Dec);
    double Min = 60.0 * (Dec - Deg);

    
    // In minutes-only mode the fractional minutes are shown where seconds would be. For example,
    // 12.5 with width 3 and one decimal gives " 12 30.0".
    if (MinutesOnly)
    {
      Seconds = Min - RoundOffs[DecimalLength] + 1e-10;
    }
    else
    {
      Minutes = System.Math.Floor(Min);
      // Worked case: 12.5 with width 3 and one decimal gives Dec 12.50001389, Deg 12, Minutes 30
      // and Seconds 0, so the output is " 12 30  0.0".
      Seconds = 60.0 * (Min - Minutes) - RoundOffs[DecimalLength];
    }

    String Sdeg = Convert.ToString(Deg).PadLeft(DegreesLength);

    if (Degree < 0)
    {
      // The sign replaces the first padding character, so -12.5 with width 3 starts with "-12".
      Sdeg = Sdeg.Remove(0, 1).Insert(0, "-");
    }

    if (!MinutesOnly)
      Sdeg = Sdeg + String.Format("{0,3:F0}", Minutes);

    switch (DecimalLength)
    {
      case 0:
        return string.Concat(Sdeg,
                             String.Format("{0,3:F0}", Seconds));
      case 1:
        return string.Concat(Sdeg,
                             String.Format("{0,5:F1}", Seconds));
      case 2:
        return string.Concat(Sdeg,
                             String.Format("{0,6:F2}", Seconds));
      case 3:
        return string.Concat(Sdeg,
                             String.Format("{0,7:F3}", Seconds));
      case 4:
        return string.Concat(Sdeg,
                             String.Format("{0,8:F4}", Seconds));
    }
    return Sdeg + String.Format("{0,6:F2}", Seconds);
  }

    /// <summary>
    /// Deletes each of : / \ * ? " &lt; &gt; | rather than replacing it, so "a:b/c?" becomes "abc".
    /// </summary>
    public static string EnsureValidFileName(string fileName)
    {
        return fileName.Replace(":", "").Replace("/", "").Replace("\\", "").Replace("*", "").Replace("?", "").Replace("\"", "").Replace("<", "").Replace(">", "").Replace("|", "");
    }
  }

/// <summary>
/// Its single private instance exists only to act as the sender of the posted notifications.
/// </summary>
public class InternetUsageTracker
{
  private InternetUsageTracker()
  {
      
  }

  private static InternetUsageTracker s_Instance = new InternetUsageTracker();

  /// <summary>
  /// Ids for the components reported to the tracker; other callers pass their own numbers, such as
  /// 4002 for the small-body lookup or the feed ids below.
  /// </summary>
  public static int GetStationsInfoComponentId = 2001;
  public static int CheckFeedScriptUpdatesComponentId = 2002;
  public static int GetSubmittedPositionsComponentId = 2003;
    public static int UpgradeAccountInfoComponentId = 2004;
    public static int CheckIsCoordinatorComponentId = 2005;
    public static int CheckIsCoordinator2ComponentId = 2006;
    public static int GetStationsInfo2ComponentId = 2007;
    public static int SubmittingReportComponentId = 2008;
    public static int GetStationsInfo3ComponentId = 2009;
    public static int AnnouncingSiteComponentId = 2010;
    public static int DeletingAllSitesComponentId = 2011;
    public static int DeletingSingleStation = 2012;
    public static int RenameSingleStation = 2013;

  /// <summary>
  /// Writes the trace line only when the InternetActivity switch allows info, but always posts
  /// message code 15 with the component id.
  /// </summary>
  public static void IndicateUsingInternet(int componentId, string traceMessage)
  {
    if (TraceSwitches.InternetActivity.TraceInfo)
    {
      System.Diagnostics.Trace.WriteLine(traceMessage, "OW Internet Activity");
    }
    NotificationManager.PostMessage(s_Instance,
      (byte)15,
      componentId,
      null);
  }

  /// <summary>
  /// Posts message code 16 with the same id that was given to IndicateUsingInternet.
  /// </summary>
  public static void IndicateStoppedUsingInternet(int componentId)
  {
    NotificationManager.PostMessage(s_Instance,
      (byte)16,
      componentId,
      null);
  }

  internal static int GetFeedSyncComponentId(OccultWatcher.Feeds.FeedEntry feed)
  {
    // Feed ids are offset by 1000, so feed 5 reports as component 1005.
    return 1000 + feed.ID;
  }
}
}
