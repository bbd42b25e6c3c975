/*
 * Fills an observation-report text template with the details of one asteroid occultation event and
 * saves it where the user chooses. The static constructor decompresses an embedded resource into
 * BLANK_EURASTER_TEMPLATE as ASCII text. PrePopulateReport casts a single event object to several
 * SDK interfaces and keeps them in static fields. It then proposes a file name, shows a save
 * dialog, replaces the template's tokens, writes the result and opens it with the shell.
 */
namespace OccultWatcher.Reports.ObservationReports {
  using OccultWatcher.Addins.ObservationReports;
  using OccultWatcher.Reports.ObservationReports;
  using OccultWatcher.Reports.TangraEvents;
  using OccultWatcher.SDK;
  using System;
  using System.Diagnostics;
  using System.IO;
  using System.Reflection;
  using System.Text;
  using System.Windows.Forms;

  internal class EurasterHelper {
    public static string BLANK_EURASTER_TEMPLATE;

    /// <summary>
    /// These statics are overwritten on every PrePopulateReport call and are shared by all callers.
    /// </summary>
    private static IOWAsteroidEvent s_AstEvent;
    private static IOWLocalEventData s_SiteData;
    private static IOWUserConfig s_UserSettings;
    private static IOWAsteroidEvent2 s_Evt2;
    private static IOWStationInfo s_StationInfo;
    private static IOWAsteroidEventHelper s_EventsHelper;
    private static SelectedEventTimesReport s_TangraReport;

    static EurasterHelper() {
      using (var input = Assembly.GetExecutingAssembly().GetManifestResourceStream("OccultWatcher.Reports.Resources.euraster.bin"))
      using (var unzip = ReportingAddin.Decompress(input)) {
        var buffer = new byte[unzip.Length];
        // The buffer is sized from the decompressed stream's Length and filled with a single Read
        // call.
        unzip.Read(buffer, 0, (int)unzip.Length);

        BLANK_EURASTER_TEMPLATE = Encoding.ASCII.GetString(buffer);
      }
    }

    /// <summary>
    /// Returns true only after the file has been written. It returns false on cancel, on a missing
    /// template file or on a missing token. eventInfo must implement IOWAsteroidEvent,
    /// IOWLocalEventData and IOWStationInfo, because these are dereferenced without null checks;
    /// IOWAsteroidEventHelper is optional.
    /// </summary>
    public static bool PrePopulateReport(string templateFileName, object eventInfo, SelectedEventTimesReport tangraReport) {
      // * xxxxTIVE - This field will contain 'POSITIVE' for positive events, 'NEGATIVE' for negative events and nothing for other events.
      // * %EVENT-DATE% - This field will be replaced with the date of the event
      // * %ASTEROID% - This field will be replaced with the name of the asteroid
      // * %ASTEROID-NO% - This field will be replaced with the number of the asteroid
      // * %STAR% - This field will be replaced with the designation of the occulted star

      s_AstEvent = eventInfo as IOWAsteroidEvent;
      s_SiteData = eventInfo as IOWLocalEventData;
      s_UserSettings = eventInfo as IOWUserConfig;
      s_Evt2 = eventInfo as IOWAsteroidEvent2;
      s_StationInfo = eventInfo as IOWStationInfo;
      s_EventsHelper = eventInfo as IOWAsteroidEventHelper;
      s_TangraReport = tangraReport;

      string officialDesignationPart;

      // Hyphens in the star name become underscores in the default file name so the name can sit
      // between its underscore-separated parts.
      var star = ExcelHelper.FormatStarName(s_AstEvent.StarName, out officialDesignationPart);
      // Every 'x' and '-' is removed, so "TYC-x " becomes "TYC".
      officialDesignationPart = officialDesignationPart.Replace("x", "").Replace("-", "").Trim();

      // For an event on 7 March 2015 the date part is "20150307", and a star "1234-567-1" ends the
      // name as "1234_567_1".
      string fileName = string.Format("{0}_{1}_{2}_{3}.txt", 
        s_SiteData.EventTime.ToString("yyyMMdd"),
        s_AstEvent.AsteroidNumber,
        officialDesignationPart,
        star.Replace("-", "_"));

      if (!Directory.Exists(ExcelHelper.REPORTS_PATH)) {
        Directory.CreateDirectory(ExcelHelper.REPORTS_PATH);
      }

      using (var dlg = new SaveFileDialog()) {
        dlg.FileName = fileName;
        dlg.OverwritePrompt = true;

        // A cancel returns before the template is read, so nothing is written.
        if (dlg.ShowDialog() == DialogResult.Cancel) {
          fileName = Path.GetFullPath(ExcelHelper.REPORTS_PATH + fileName);
          return false;
        }

        fileName = dlg.FileName;
      }

      string reportedStatus;
      // A missing newly reported station, or any status other than Negative or Positive, leaves
      // the token empty.
      if (s_StationInfo.NewlyReportedStation == null)
        reportedStatus = "";
      else if (s_StationInfo.NewlyReportedStation.ReportedStatus == ObserverReportedStatus.Negative)
        reportedStatus = "NEGATIVE";
      else if (s_StationInfo.NewlyReportedStation.ReportedStatus == ObserverReportedStatus.Positive)
        reportedStatus = "POSITIVE";
      else
        reportedStatus = "";

      string[] months = new[] {
        "January", "February", "March",
        "April", "May", "June",
        "July", "August", "September",
        "October", "November", "December"
      };

      // Produces, for example, "7 March 2015", with the day not zero-padded; Month - 1 indexes the
      // zero-based array.
      string strDAtE = s_SiteData.EventTime.Day + " " +
                       months[s_SiteData.EventTime.Month - 1] + " " +
                       s_SiteData.EventTime.Year;
      string strAstNo = s_AstEvent.AsteroidNumber.ToString();
      string strAstName = s_AstEvent.AsteroidName;
      // Keeps only the text after the first ')', so "(123) Name" becomes "Name"; a name without
      // ')' is used whole.
      int iNamePos = s_AstEvent.AsteroidName.IndexOf(')');
      if (iNamePos > -1)
        strAstName = s_AstEvent.AsteroidName.Substring(iNamePos + 1).Trim();
      string designation = officialDesignationPart + " " + star;

      if (File.Exists(templateFileName)) {
        string body = File.ReadAllText(templateFileName);

        // All five tokens must be present; otherwise nothing is written.
        if (body.IndexOf("%EVENT-DATE%") == -1 || body.IndexOf("%STAR%") == -1 || body.IndexOf("%ASTEROID%") == -1 || body.IndexOf("%ASTEROID-NO%") == -1 || body.IndexOf("xxxxTIVE") == -1) {
          MessageBox.Show(null,
                          "The selected template does not contain all special tokens: %EVENT-DATE%, %STAR%, %ASTEROID%, %ASTEROID-NO% and xxxxTIVE. Please choose a different template.",
                          "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
          return false;
        }

        // Replacing %ASTEROID% does not disturb %ASTEROID-NO%, since the former needs '%' right
        // after the name.
        body = body.Replace("%EVENT-DATE%", strDAtE)
                   .Replace("%STAR%", designation)
                   .Replace("%ASTEROID%", strAstName)
                   .Replace("%ASTEROID-NO%", strAstNo)
                   .Replace("xxxxTIVE", reportedStatus);

        if (s_EventsHelper != null) {
          // Any extra tokens are left to the event helper after the built-in ones are replaced.
          body = s_EventsHelper.ReplaceTokens(body);
        }

        // Overwrites any existing file; the dialog has already asked the user to confirm.
        File.WriteAllText(fileName, body);

        Process.Start(fileName);

        return true;
      }
      // A missing template file returns false without showing any message.
      return false;
    }

  }
}
