/*
 * Fills an observation report spreadsheet through Excel automation. PrePopulateReport stores the
 * event, site, station and lightcurve data in static fields and picks an embedded template by
 * reporting region. PrePopulateOzReport then copies the template to a file the user chooses and
 * opens it in a hidden Excel instance. It writes named ranges through SetExcelValue, hands the
 * workbook to the user, then reopens it to read back settings and validate the form. Every helper
 * reads the shared static fields and m_Sheet, so they only work between the sheet being opened and
 * its release in the finally block of PrePopulateOzReport.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Excel;
using OccultWatcher.Reports;
using OccultWatcher.Reports.TangraEvents;
using OccultWatcher.SDK;

namespace OccultWatcher.Addins.ObservationReports
{
	/// <summary>
	/// Stateless API over static state: each call to PrePopulateReport overwrites the fields below
	/// before any helper reads them.
	/// </summary>
	internal static class ExcelHelper
	{
		/// <summary>
		/// Full path of the reports folder under Program Files, ending in a backslash so a bare
		/// file name can be appended; only used to build the returned name when the save dialog is
		/// cancelled.
		/// </summary>
		internal static string REPORTS_PATH = System.IO.Path.GetFullPath(
			Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) +
			"\\Occult Watcher\\Reports\\");

		/// <summary>
		/// Assembly version; only Major and Minor are written into the third remark line.
		/// </summary>
		private static Version s_Version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

		/// <summary>
		/// Name of the embedded compressed template chosen by PrePopulateReport and read by
		/// PrePopulateOzReport.
		/// </summary>
		private static string s_ReportResourceManifest;
		/// <summary>
		/// The next six fields are the same eventInfo object viewed through different interfaces;
		/// each is null when the object does not implement that interface, and PrePopulateOzReport
		/// dereferences all but s_UserSettings and s_Evt2 without checks.
		/// </summary>
		private static IOWAsteroidEvent s_AstEvent = null;
		private static IOWLocalEventData s_SiteData = null;
		private static IOWUserConfig s_UserSettings = null;
		private static IOWAsteroidEvent2 s_Evt2 = null;
		private static IOWAsteroidEvent4 s_Evt4 = null;
		private static IOWStationInfo s_StationInfo = null;
		/// <summary>
		/// Optional lightcurve report; when null, PopulateTangraEventReport writes nothing and the
		/// camera and timing cells keep the defaults.
		/// </summary>
		private static SelectedEventTimesReport s_TangraReport = null;
		/// <summary>
		/// When true and the equipment set is not a permanent site, the site coordinates from
		/// s_SiteData are written instead of blanks.
		/// </summary>
		private static bool s_AddSiteCoordinates = false;

		/// <summary>
		/// Culture saved by SetNewCurrentCulture and restored by ResetCurrentCulture; the two calls
		/// must be paired, since a second Set without a Reset would overwrite the saved value.
		/// </summary>
		private static System.Globalization.CultureInfo oldCI;

		/// <summary>
		/// Report labels for the four cameras GetCamType can return for ADV files; GetCamType
		/// returns entries by index, so the order of this list matters.
		/// </summary>
		private static List<string> VALID_ADVS_CAMERAS = new List<string>(new string[]
		{
			"Flea3-03S1 with ADVS",
			"Flea3-03S3 with ADVS",
			"Flea3-28S4M with ADVS",
			"Grasshopper Express with ADVS"
		});

		/// <summary>
		/// Camera labels that take the exposure-table path in SetCamExposureAndUnit; each label
		/// must match a string returned by GetCamType exactly.
		/// </summary>
		private static List<string> VALID_INTEGRATING_CAMERAS = new List<string>(new string[] {
			"G-Star", "WAT120N", "WAT120N+", "WAT910HX", "WAT910BD",
			"Mintron 12V1C-EX", "Samsung SCB-2000", "PC165-DNR", "LN-300-11673"
		});

		/// <summary>
		/// Camera labels that get a fixed exposure mode and an instrumental delay of yes.
		/// </summary>
		private static List<string> VALID_NON_INTEGRATING_CAMERAS = new List<string>(new string[] {
			"KPC-350BH", "PC164C", "WAT902H"
		});

		/// <summary>
		/// Entry point: records the inputs in static fields, then maps the region to a template and
		/// recipient. Africa and Australasia share one template, North and South America another;
		/// any other region returns false with a null file name without touching Excel.
		/// </summary>
		public static bool PrePopulateReport(EquipmentSet set, ReportingRegion region, object eventInfo, SelectedEventTimesReport tangraReport, out string reportFileName, bool addSiteCoordinates)
		{
			try
			{
				// Casts with as, so an eventInfo lacking an interface leaves that field null
				// rather than throwing here; the null surfaces later when PrePopulateOzReport
				// reads it.
				s_AstEvent = eventInfo as IOWAsteroidEvent;
				s_SiteData = eventInfo as IOWLocalEventData;
				s_UserSettings = eventInfo as IOWUserConfig;
				s_Evt2 = eventInfo as IOWAsteroidEvent2;
				s_Evt4 = eventInfo as IOWAsteroidEvent4;
				s_StationInfo = eventInfo as IOWStationInfo;
				s_TangraReport = tangraReport;
				s_AddSiteCoordinates = addSiteCoordinates;

				if (region == ReportingRegion.Africa || region == ReportingRegion.Australasia)
				{
					s_ReportResourceManifest = "OccultWatcher.Reports.Resources.SamCarter.bin";
					return PrePopulateOzReport(set, out reportFileName, "Sam Carter");
				}

				if (region == ReportingRegion.NthAmerica || region == ReportingRegion.SthAmerica)
				{
					s_ReportResourceManifest = "OccultWatcher.Reports.Resources.LeeJordan.bin";
					return PrePopulateOzReport(set, out reportFileName, "Lee Jordan");
				}

				reportFileName = null;
				return false;
			}
			catch (System.Runtime.InteropServices.COMException ex)
			{
				// Error: (0x80040154) - Microsoft Excel is not installed.
				if (ex.ErrorCode == unchecked((int)0x80040154) &&
					ex.Message.IndexOf("00024500-0000-0000-C000-000000000046") > -1)
				{
					System.Windows.Forms.MessageBox.Show("To prepopulate the report you need to have Microsoft Excel installed.",
						"Error",
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Error);

					reportFileName = null;
					return false;
				}
				// Any COM failure other than the not-installed case is rethrown to the caller.
				throw;
			}
		}
		/// <summary>
		/// Switches the thread to en-US for the Excel session; number and date strings produced
		/// while it is active use en-US formatting.
		/// </summary>
		private static void SetNewCurrentCulture()
		{
			oldCI = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
		}

		private static void ResetCurrentCulture()
		{
			System.Threading.Thread.CurrentThread.CurrentCulture = oldCI;
		}

		static Worksheet m_Sheet = null;

		/// <summary>
		/// Creates and fills the report file, waits for the user to close it in Excel, then reads
		/// it back and validates it. Returns true only when the file still exists after editing and
		/// passes ValidateSavedExcelReport. On a validation failure the finally block reopens the
		/// file in the shell and lists the problems after Excel has been shut down.
		/// </summary>
		public static bool PrePopulateOzReport(EquipmentSet scope, out string reportFileName, string sendFormTo)
		{
			bool validationError = false;
			string validationErrorMessage = string.Empty;

			// Observers is split on single spaces and the last token becomes the final part of the
			// default file name.
			var userObservers =
				SavedProps.Observers.Split(new char[] { ' ' });

			string fileStarCat;
			// The file name reuses FormatStarName: dashes in the number become underscores, and
			// the catalogue label has its x placeholders and dashes removed and is trimmed, so
			// "TYC       xxxx-xxxxx-x" yields "TYC" and a number "1234-56789-1" yields
			// "1234_56789_1".
			string fileStarNum = FormatStarName(s_AstEvent.StarName, out fileStarCat).Replace("-", "_");
			fileStarCat = fileStarCat.Replace("x", "").Replace("-", "").Trim();

			reportFileName = string.Format("{0}_{1}_{2}_{3}_{4}_{5}.xls",
				s_SiteData.EventTime.ToString("yyyMMdd"),
				s_AstEvent.AsteroidNumber, s_Evt4.AsteroidNameOnly,
				fileStarCat,
				fileStarNum,
				userObservers[userObservers.Length - 1]);

			System.IO.Stream fileStream;

			using (var saveFileDialog = new System.Windows.Forms.SaveFileDialog())
			{
				saveFileDialog.FileName = reportFileName;
				saveFileDialog.OverwritePrompt = true;

				// A cancelled dialog returns false with a path under REPORTS_PATH, but no file is
				// written there and Excel is never started.
				if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
				{
					reportFileName = System.IO.Path.GetFullPath(REPORTS_PATH + reportFileName);
					return false;
				}
				else
				{
					reportFileName = saveFileDialog.FileName;
				}
			}

			// The template is stored compressed; it is inflated in memory and written over the
			// chosen path, which the dialog has already confirmed may be overwritten.
			fileStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(s_ReportResourceManifest);
			using (fileStream)
			{
				using (var outStream = ReportingAddin.Decompress(fileStream))
				{
					byte[] outputBytes = new byte[outStream.Length];
					outStream.Read(outputBytes, 0, (int)outStream.Length);
					System.IO.File.WriteAllBytes(reportFileName, outputBytes);
				}
			}

			Application excel = null;
			Workbooks excelWorkBooks = null;
			Workbook currentWorkBook = null;
			Worksheet sheet = null;

			// The culture is switched before the try so the finally block always restores it once
			// Excel work has begun.
			SetNewCurrentCulture();

			try
			{
				excel = new ApplicationClass();
				excelWorkBooks = excel.Workbooks;
				currentWorkBook = excelWorkBooks.Open(reportFileName, false, false, Missing.Value, Missing.Value,
					Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);

				// Excel sheet collections are 1-based, so item 2 is the second sheet.
				sheet = (Worksheet)excel.ActiveWorkbook.Sheets.get_Item(2); // Defensive code if IOTA changes this report template to have more sheets.
				sheet.Select(System.Reflection.Missing.Value);

				// SetExcelValue and GetExcelValue write and read through m_Sheet, so it must be
				// assigned before the first SetExcelValue call.
				m_Sheet = sheet;

				string s_PosNeg = "";

				// Only a reported miss or a reported positive event sets the observation result;
				// any other status, or no newly reported station, leaves the cell blank for the
				// user.
				if (s_StationInfo.NewlyReportedStation != null)
				{
					if (	s_StationInfo.NewlyReportedStation.ReportedStatus == 
						(int)OWStationReportedStatus.owsrsReportedMiss)
							s_PosNeg = "Negative";
					else if (	s_StationInfo.NewlyReportedStation.ReportedStatus == 
						(int)OWStationReportedStatus.owsrsReportedPositiveEvent)
							s_PosNeg = "Positive";
				}

				SetExcelValue("_PosNeg", s_PosNeg);

				string[] months = new string[] {
					"January", "February", "March", "April", "May", "June",
					"July", "August", "September", "October", "November", "December"
				};

				SetExcelValue("_Year", s_SiteData.EventTime.Year.ToString());
				// EventTime.Month runs 1 to 12, so subtracting one indexes the month names.
				SetExcelValue("_Month", months[s_SiteData.EventTime.Month - 1]);
				SetExcelValue("_Day", s_SiteData.EventTime.Day.ToString());

				SetExcelValue("_PHour", s_SiteData.EventTime.Hour.ToString());
				SetExcelValue("_PMin", s_SiteData.EventTime.Minute.ToString());
				SetExcelValue("_PSec", s_SiteData.EventTime.Second.ToString());

				SetExcelValue("_AstNum", s_AstEvent.AsteroidNumber.ToString());

				string astName = s_AstEvent.AsteroidName;
				// Everything up to and including the first closing parenthesis is dropped, so
				// "(123) Name" becomes "Name"; a name without one is used unchanged.
				int  ccpos = s_AstEvent.AsteroidName.IndexOf(')');
				if (ccpos > -1) astName = s_AstEvent.AsteroidName.Substring(ccpos + 1).Trim();

				SetExcelValue("_AstName", astName);

				string s_starCat;

				// This second FormatStarName call keeps the catalogue label with its placeholder
				// pattern and the number with its dashes, unlike the file-name version.
				var s_starNum = FormatStarName(s_AstEvent.StarName, out s_starCat);

				SetExcelValue("_StarCat", s_starCat);
				SetExcelValue("_StarNum", s_starNum);
				SetExcelValue("_Observer", SavedProps.Observers);
				SetExcelValue("_Mialto", SavedProps.Email);
				SetExcelValue("_Address", SavedProps.Address1);
				SetExcelValue("_Phone", SavedProps.Phone);
				SetExcelValue("_City", SavedProps.Address2);
				SetExcelValue("_Fax", SavedProps.Fax);

				SetExcelValue("_Location", "");

				// A permanent site supplies full coordinates, altitude, datum and town. Otherwise
				// the hemisphere, altitude unit and datum come from the values SavedProps stored
				// after the previous report, and coordinates are written only when
				// s_AddSiteCoordinates is set.
				if (scope.IsPermanentSite)
				{
					SetExcelValue("_Latitude", FormatDegMMSecSS(scope.Latitude));
					SetExcelValue("_Longitude", FormatDegMMSecSS(scope.Longitude));
					// Only strictly positive values give N or E, so a latitude of exactly 0 is
					// written as S and a longitude of 0 as W.
					SetExcelValue("_NorS", scope.Latitude > 0 ? "N" : "S");
					SetExcelValue("_EorW", scope.Longitude > 0 ? "E" : "W");
					SetExcelValue("_Altitude", scope.Altitude.ToString());
					// AltUnit 0 means metres; any other value is written as feet.
					SetExcelValue("_AltType", scope.AltUnit == 0 ? "m" : "ft");
					SetExcelValue("_Location", scope.NearestTown);

					string[] arrLoc = new string[] {"NAD1927", "WGS84", "EP1950", "Tokyo", "GBSN80", "Other"};
					// AltDatum indexes this six-entry array directly, so it must lie between 0 and
					// 5 or an IndexOutOfRangeException ends the fill.
					SetExcelValue("_Datum", arrLoc[scope.AltDatum]);
				}
				else
				{
					if (s_AddSiteCoordinates)
					{
						SetExcelValue("_Latitude", FormatDegMMSecSS(s_SiteData.SiteLatitude));
						SetExcelValue("_Longitude", FormatDegMMSecSS(s_SiteData.SiteLongitude));
						SetExcelValue("_NorS", s_SiteData.SiteLatitude > 0 ? "N" : "S");
						SetExcelValue("_EorW", s_SiteData.SiteLongitude > 0 ? "E" : "W");
						SetExcelValue("_Altitude", "");
						SetExcelValue("_AltType", SavedProps._AltType);
						SetExcelValue("_Datum", SavedProps._Datum);

						SetExcelValue("_Location", "");
					}
					else
					{
						SetExcelValue("_Latitude", "");
						SetExcelValue("_Longitude", "");
						SetExcelValue("_NorS", SavedProps._NorS);
						SetExcelValue("_EorW", SavedProps._EorW);
						SetExcelValue("_Altitude", "");
						SetExcelValue("_AltType", SavedProps._AltType);
						SetExcelValue("_Datum", SavedProps._Datum);

						SetExcelValue("_Location", "");
					}
				}

				// With the "##.0" format, 20.32 becomes "20.3" and 0.5 becomes ".5", since the
				// integer digits are optional.
				SetExcelValue("_Aperture", scope.Aperture.ToString("##.0"));
				SetExcelValue("_AppType", scope.ApertureUnit == 1 ? "in" : "cm");
				SetExcelValue("_fRatio", scope.FocalRatio.ToString("##.0"));
				// A magnification of zero or less leaves the cell blank; 150 becomes "150.0".
				SetExcelValue("_Mag", scope.Magnification > 0 ? scope.Magnification.ToString("###.0") : "");

				string[] telescopeTypes = new string[] { 
					"Newtonian", "SCT including Cass and Mak", "Refractor",
					"Dobsonian", "binoculars", "no optical aid", "other - specify below"};

				// TelescopeType, Timing and Method index fixed arrays of seven, eight and eight
				// entries, so out-of-range settings throw.
				SetExcelValue("_ScopeType", telescopeTypes[scope.TelescopeType]);

				string[] timingSystems = new string[] {
					"GPS - time inserted", "GPS - other linking", "Video + audio time signal",
					"Tape Recorder + time signal", "Eye-Ear + time signal", "Stopwatch", "Radio broadcast - calibrated", "other" };

				SetExcelValue("_TimeSource", timingSystems[scope.Timing]);

				string[] timingMethods = new string[] {
					"Visual, PE applied", "Visual, standard PE applied", "Visual, no PE applied",
					"Video with frame analysis", "Video, photo or photoelectric", "Only duration timed", "Drift scan", "Preliminary only" };

				SetExcelValue("_TimeMethod", timingMethods[scope.Method]);
				SetExcelValue("_AstVisible", "");

				// Conditions, all event timings, accuracies and remarks are blanked so the form
				// starts empty; PopulateTangraEventReport runs afterwards and overwrites the ones
				// it can supply.
				SetExcelValue("_Cloud", ""); SetExcelValue("_Stability", ""); SetExcelValue("_OtherCond", "");

				// Timings of the events:

				SetExcelValue("_SOHr", "");    SetExcelValue("_SOMi", ""); SetExcelValue("_SOSe", "");
				SetExcelValue("_SMHr", "");    SetExcelValue("_SMMi", ""); SetExcelValue("_SMSe", "");
	
				SetExcelValue("_DHr", "");     SetExcelValue("_DMi", "");  SetExcelValue("_DSe", "");
				SetExcelValue("_CAHr", "");    SetExcelValue("_CAMi", ""); SetExcelValue("_CASe", "");
				SetExcelValue("_RHr", "");     SetExcelValue("_RMi", "");  SetExcelValue("_RSe", "");
				SetExcelValue("_ASHr", "");    SetExcelValue("_ASMi", ""); SetExcelValue("_ASSe", "");

				SetExcelValue("_EOHr", "");    SetExcelValue("_EOMi", ""); SetExcelValue("_EOSe", "");

				SetExcelValue("_DAcc", "");    SetExcelValue("_DPE", "");  SetExcelValue("_DPEApp", "");
				SetExcelValue("_RAcc", "");    SetExcelValue("_RPE", "");  SetExcelValue("_RPEApp", "");

				// Remarks against the times, if necessary

				SetExcelValue("_SORem", ""); SetExcelValue("_SMRem", "");
				SetExcelValue("_DRem", ""); SetExcelValue("_CARem", "");
				SetExcelValue("_RRem", ""); SetExcelValue("_ASRem", ""); SetExcelValue("_EORem", "");

				// The second-star answer always defaults to no; the user must change it in Excel
				// if needed.
				SetExcelValue("_SecondStar", "no");

				if (s_StationInfo.NewlyReportedStation != null)
				{
					// The miss answer follows the station status: yes only for a reported miss, no
					// for any other reported status, blank when nothing was reported.
					SetExcelValue("_Miss",
						s_StationInfo.NewlyReportedStation.ReportedStatus == (int)OWStationReportedStatus.owsrsReportedMiss ? "yes" : "no");

					SetExcelValue("_Remark1", s_StationInfo.NewlyReportedStation.ReportedComment);
				}
				else
				{
					SetExcelValue("_Miss", "");
					SetExcelValue("_Remark1", "");
				}
				SetExcelValue("_Remark2", "");

				SetExcelValue("_Remark3", string.Format("Report prepopulated by IOTA Reporting Add-in for OW ver.{0}.{1}",
					s_Version.Major, s_Version.Minor));

				// Must come after the defaults above, because it replaces the time source, timing
				// method and blanked times with values from the lightcurve report.
				PopulateTangraEventReport();

				// Saved before Excel becomes visible, so the user starts from a file that already
				// holds the prefilled values.
				currentWorkBook.Save();

				excel.ShowWindowsInTaskbar = true;
				excel.Visible = true;

				// Polls every 250 ms while pumping this process's message loop, probing the
				// workbook with a harmless property read. The loop ends on the first COMException
				// from that read; exceptions with any code other than 0x80010108 are also traced.
				while (true)
				{
					System.Threading.Thread.Sleep(250);
					System.Windows.Forms.Application.DoEvents();

					try
					{
						var test = currentWorkBook.IsInplace;
					}
					catch (System.Runtime.InteropServices.COMException ex)
					{
						if (ex.ErrorCode != unchecked((int)0x80010108))
							System.Diagnostics.Trace.WriteLine(ex.Message + "\r\n" + ex.StackTrace);

						break;
					}
				}

				// A missing file after the session ends the method with false and skips both
				// read-back and validation.
				if (System.IO.File.Exists(reportFileName))
				{
					excel.ShowWindowsInTaskbar = false;
					excel.Visible = false;

					// If the window is not visible MS will decide not to put the locked by droppings in prefix of the file name

					currentWorkBook = excelWorkBooks.Open(reportFileName, false, false, Missing.Value, Missing.Value, 
						Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value, Missing.Value);

					sheet = (Worksheet)excel.ActiveWorkbook.Sheets.get_Item(2); // Defensive code if IOTA changes this report template to have more sheets.
					sheet.Select(System.Reflection.Missing.Value);

					m_Sheet = sheet;

					// These four values are what the non-permanent-site branches write from
					// SavedProps, so the user's edits here become the defaults for the next
					// report.
					SavedProps._NorS = GetExcelValue("_NorS");
					SavedProps._EorW = GetExcelValue("_EorW");
					SavedProps._AltType = GetExcelValue("_AltType");
					SavedProps._Datum = GetExcelValue("_Datum");

					SavedProps.SaveExcelStuff();

					// Marks the reopened workbook as unchanged, so the Quit in the finally block
					// does not prompt to save it.
					currentWorkBook.Saved = true;

					// On failure the flag makes the finally block show the file and the message
					// list; returning false here still runs that cleanup first.
					if (!ValidateSavedExcelReport(out validationErrorMessage))
					{
						validationError = true;
						return false;
					}
					else
					{
						System.Windows.Forms.MessageBox.Show(
							"Don't forget to send the filled in report form by email to " + sendFormTo,
							"Reminder",
							System.Windows.Forms.MessageBoxButtons.OK,
							System.Windows.Forms.MessageBoxIcon.Information);

						return true;
					}
				}
				else
				{
					return false;
				}
			}
			finally
			{
				// COM references are released innermost first: sheet, workbook, workbook
				// collection, then the application. m_Sheet is cleared together with sheet so no
				// helper can use a released object.
				if (sheet != null)
				{
					ComObjects.ReleaseComObject(sheet);
					sheet = null;
					m_Sheet = null;
				}

				if (currentWorkBook != null)
				{
					ComObjects.ReleaseComObject(currentWorkBook);
					currentWorkBook = null;
				}

				if (excelWorkBooks != null)
				{
					ComObjects.ReleaseComObject(excelWorkBooks);
					excelWorkBooks = null;
				}

				if (excel != null)
				{
					try
					{
						// Summary prompts and alerts are turned off so Quit cannot block on a
						// dialog; any exception from these calls is swallowed so the release and
						// culture reset still run.
						excel.PromptForSummaryInfo = false;
						excel.DisplayAlerts = false;
						excel.Quit();
					}
					catch { }

					ComObjects.ReleaseComObject(excel);
					excel = null;
				}

				ResetCurrentCulture();

				// Runs after Excel has quit, so the shell opens the saved file in a fresh window
				// alongside the error message.
				if (validationError)
				{
					System.Diagnostics.Process.Start(reportFileName);

					System.Windows.Forms.MessageBox.Show(
						"There may be a problem with the report:\r\n\r\n" + validationErrorMessage + "\r\n\r\n" +
						"Please review the issues above and resolve them manually if needed in the saved file before submitting the report!",
						"Validation Error",
						System.Windows.Forms.MessageBoxButtons.OK,
						System.Windows.Forms.MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Writes everything that comes from the lightcurve report: time source and method, camera
		/// model and video format, exposure mode, recording start and end, event times when it was
		/// not a miss, and a summary remark. Each value is written only when a match or parse
		/// succeeds, so unmatched items keep the defaults set earlier.
		/// </summary>
		private static void PopulateTangraEventReport()
		{
			if (s_TangraReport != null)
			{
				SetExcelValue("_TimeSource", "GPS - time inserted");
				SetExcelValue("_TimeMethod", "Video with frame analysis");

				// The variable names are swapped relative to their content: vidFormatType holds
				// the camera label from GetCamType and camType holds the video format; both are
				// passed to SetCamExposureAndUnit in that order, matching its (camera, format)
				// parameters.
				string vidFormatType = GetCamType();
				if (!string.IsNullOrEmpty(vidFormatType))
				{
					SetExcelValue("_CamType", vidFormatType);
				}

				string camType = GetVideoFormatType();
				if (!string.IsNullOrEmpty(camType))
				{
					SetExcelValue("_CamFormat", camType);
				}

				SetCamExposureAndUnit(vidFormatType, camType);

				PopulateObservationParamaters();

				// Observation Results
				if (s_TangraReport.Event != null && !s_TangraReport.Report.IsThisAMiss)
				{
					PopulateObservationTimes();
				}

				// Each analysed bound is reformatted to HH:mm:ss when it parses as a date;
				// otherwise the raw string goes into the remark unchanged and the parse error is
				// only traced.
				string fromUT = s_TangraReport.Report.AnalysedFromUT;
				try
				{
					DateTime fromTime = DateTime.Parse(s_TangraReport.Report.AnalysedFromUT);
					fromUT = fromTime.ToString("HH:mm:ss");
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ex);
				}

				string toUT = s_TangraReport.Report.AnalysedToUT;
				try
				{
					DateTime toTime = DateTime.Parse(s_TangraReport.Report.AnalysedToUT);
					toUT = toTime.ToString("HH:mm:ss");
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.WriteLine(ex);
				}

				var remark2 = string.Format("Lightcurve from {0} to {1} by {2} using {3}/{4}. Analysis by {5}.",
					fromUT, toUT, 
					s_TangraReport.Report.TangraVersion,
					s_TangraReport.Report.ReductionMethod,
					s_TangraReport.Report.NoiseMethod,
					s_TangraReport.Report.Provider);
					
				SetExcelValue("_Remark2", remark2);
			}
		}

		/// <summary>
		/// Both recording bounds are parsed before any cell is written, so a parse failure on
		/// either leaves all six start and end cells blank.
		/// </summary>
		private static void PopulateObservationParamaters()
		{
			try
			{
				var startTime = DateTime.Parse(s_TangraReport.Report.RecordedFromUT);
				var endTime = DateTime.Parse(s_TangraReport.Report.RecordedToUT);

				SetExcelValue("_SOHr", startTime.Hour.ToString());
				SetExcelValue("_SOMi", startTime.Minute.ToString());
				SetExcelValue("_SOSe", startTime.Second.ToString());

				SetExcelValue("_EOHr", endTime.Hour.ToString());
				SetExcelValue("_EOMi", endTime.Minute.ToString());
				SetExcelValue("_EOSe", endTime.Second.ToString());
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex);
			}
		}

		private static void PopulateObservationTimes()
		{
			try
			{
				// DTime and RTime are written as hour, minute and seconds with two decimals; 12 s
				// and 340 ms give 12.34, shown as "12.34".
				var disappearance = s_TangraReport.Event.DTime;
				var reappearance = s_TangraReport.Event.RTime;

				SetExcelValue("_DHr", disappearance.Hour.ToString());
				SetExcelValue("_DMi", disappearance.Minute.ToString());
				SetExcelValue("_DSe", (disappearance.Second + ((double)disappearance.Millisecond / 1000)).ToString("0.00"));

				SetExcelValue("_RHr", reappearance.Hour.ToString());
				SetExcelValue("_RMi", reappearance.Minute.ToString());
				SetExcelValue("_RSe", (reappearance.Second + ((double)reappearance.Millisecond / 1000)).ToString("0.00"));

				// Accuracies are written in seconds only when the error is positive: 40 ms becomes
				// "0.040". A zero error leaves the cell blank, which the validation later reports
				// for a positive event.
				if (s_TangraReport.Event.DTimeErrorMS > 0)
				{
					SetExcelValue("_DAcc", ((double)s_TangraReport.Event.DTimeErrorMS/1000).ToString("0.000"));
				}

				if (s_TangraReport.Event.RTimeErrorMS > 0)
				{
					SetExcelValue("_RAcc", ((double)s_TangraReport.Event.RTimeErrorMS/1000).ToString("0.000"));
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex);
			}
		}

		/// <summary>
		/// Picks the exposure mode, its unit and the instrumental-delay answer from the camera
		/// label and video format. ADVS video uses the ADVS table, non-integrating models get fixed
		/// answers, and integrating models look up their exposure table. Only values that were
		/// determined are written, so an unknown camera changes no cells.
		/// </summary>
		private static void SetCamExposureAndUnit(string camType, string vidFormatType)
		{
			string camX = null;
			string camUnit = null;
			bool? camDelayApplied = null;

			if (vidFormatType == "ADVS")
			{
				GetADVSCameraReportValues(camType, out camX, out camUnit);
				camDelayApplied = true;
			}
			else if (VALID_NON_INTEGRATING_CAMERAS.IndexOf(camType) > -1)
			{
				if (camType == "WAT902H")
				{
					camX = "Off";
					camUnit = "Frames";
				}
				else if (camType == "PC164C")
				{
					camX = "Automatic";
					camUnit = "Frames";
				}
				else if (camType == "KPC-350BH")
				{
					camX = "Automatic";
					camUnit = "Frames";
				}
				// Every non-integrating model in the list reports the delay as applied, regardless
				// of the lightcurve report.
				camDelayApplied = true;
			}
			else if (VALID_INTEGRATING_CAMERAS.IndexOf(camType) > -1)
			{
				// Each table pairs an exposure in frames with the form's label at the same index;
				// the labels list must be at least as long as the exposures list.
				if (camType == "G-Star")
				{
					double[] exps = new double[] { 0, 1, 2, 4, 8, 16, 32, 64, 128, 256 };
					string[] p = new string[] { "Off", "X  1", "X  2", "X  4", "X  8", "X  16", "X  32", "X  64", "X  128", "X  256" };
					GetIntegratingCameraReportValues(exps, p, out camX, out camUnit);
				}
				else if (camType == "WAT120N")
				{
					double[] exps = new double[] { 0, 1, 2, 4, 8, 16, 32, 64, 128, 256 };
					string[] p = new string[] { "Off", "Frame 1", "Frame 2", "Frame 4", "Frame 8", "Frame 16", "Frame 32", "Frame 64", "Frame 128", "Frame 256" };
					GetIntegratingCameraReportValues(exps, p, out camX, out camUnit);
				}
				else if (camType == "WAT120N+")
				{
					double[] exps = new double[] { 1, 2, 4, 8, 16, 32, 64, 128, 256 };
					string[] p = new string[] { "Slow 1", "Slow 2", "Slow 3", "Slow 4", "Slow 5", "Slow 6", "Slow 7", "Slow 8", "Slow 9" };
					GetIntegratingCameraReportValues(exps, p, out camX, out camUnit);
				}
				else if (camType == "WAT910HX" || camType == "WAT910BD")
				{
					double[] exps = new double[] { 1, 2, 4, 8, 16, 32, 64, 128 };
					string[] p = new string[] { "X 2", "X 4", "X 8", "X 16", "X 32", "X 64", "X 128", "X 256" };
					GetIntegratingCameraReportValues(exps, p, out camX, out camUnit);
				}
				else if (camType == "Mintron 12V1C-EX")
				{
					double[] exps = new double[] { 1, 2, 3, 4, 6, 8, 12, 16, 24, 32, 48, 64 };
					string[] p = new string[] { "X 2", "X 4", "X 6 ***", "X 8,", "X 12 ***", "X 16 ***", "X 24 ***", "X 32", "X 48 ***", "X 64", "X 96 ***", "X 128" };
					GetIntegratingCameraReportValues(exps, p, out camX, out camUnit);
				}
				else if (camType == "Samsung SCB-2000")
				{
					double[] exps = new double[] { 1, 2, 3, 4, 5, 6, 7, 8, 12, 16, 32, 64, 128, 256 };
					string[] p = new string[] { "X 2", "X 4", "X 6", "X 8", "X 10", "X 12", "X 14", "X 16", "X 24", "X 32", "X 64", "X 128", "X 256", "X 512" };
					GetIntegratingCameraReportValues(exps, p, out camX, out camUnit);
				}
				else if (camType == "PC165-DNR")
				{
					double[] exps = new double[] { 1, 2, 4, 8, 16, 32, 64, 128 };
					string[] p = new string[] { "X 2", "X 4", "X 8", "X 16", "X 32", "X 64", "X 128", "X 256" };
					GetIntegratingCameraReportValues(exps, p, out camX, out camUnit);
				}
				else if (camType == "LN-300-11673")
				{
					double[] exps = new double[] { 1, 2, 4, 8, 16, 32, 64, 128, 256, 512, 1024 };
					string[] p = new string[] { "X 1 (1/25 sec)", "X 2", "X 4", "X 8", "X 16", "X 32", "X 64", "X 128", "X 256", "X 512", "X 1024" };
					GetIntegratingCameraReportValues(exps, p, out camX, out camUnit);
				}

				// Integrating cameras take the delay answer from the lightcurve report, which is
				// only read for the two AAV formats; for other formats the answer stays null and
				// the cell is left alone.
				GetInstrumentalDelayApplied(vidFormatType, out camDelayApplied);
			}

			if (camX != null) SetExcelValue("_CamX", camX);
			if (camUnit != null) SetExcelValue("_CamUnit", camUnit);
			if (camDelayApplied != null) SetExcelValue("_CamDelApplied", camDelayApplied.Value ? "yes" : "no");
		}

		/// <summary>
		/// Scans every entry and keeps the last whose exposure is within 0.1 of the report's
		/// duration while the unit is "Frames"; for a table with duration 8 at index 4 the result
		/// is that table's fifth label. No match, or a unit other than "Frames", leaves both
		/// outputs null.
		/// </summary>
		private static void GetIntegratingCameraReportValues(double[] exposures, string[] reportModes, out string camMode, out string camUnit)
		{
			camMode = null;
			camUnit = null;

			for (int i = 0; i < exposures.Length; i++)
			{
				if (Math.Abs(s_TangraReport.Report.ExposureDuration - exposures[i]) < 0.1 &&
					s_TangraReport.Report.ExposureUnit == "Frames")
				{
					camMode = reportModes[i];
					camUnit = "Frames";
				}
			}
		}

		/// <summary>
		/// Matches both the unit and the duration for one of the four ADVS cameras: "FPS" with 7.5
		/// gives "7.5 fps" in Frames, and "Seconds" with 2 gives "2 spf" in Seconds. An unlisted
		/// camera or an unmatched pair leaves both outputs null.
		/// </summary>
		private static void GetADVSCameraReportValues(string camType, out string camMode, out string camUnit)
		{
			camMode = null;
			camUnit = null;

			double[] exposures = new double[] { 30, 15, 7.5, 3.75, 1.875, 1, 2, 3, 4, 6, 8 };
			string[] exUnits = new string[] { "FPS", "FPS", "FPS", "FPS", "FPS", "Seconds", "Seconds", "Seconds", "Seconds", "Seconds", "Seconds" };
			string[] modes = new string[] { "30 fps", "15 fps", "7.5 fps", "3.75 fps", "1.875 fps", "1 spf", "2 spf", "3 spf", "4 spf", "6 spf", "8 spf" };
			string[] units = new string[] { "Frames","Frames","Frames","Frames","Frames","Seconds","Seconds","Seconds","Seconds","Seconds","Seconds" };

			if (VALID_ADVS_CAMERAS.IndexOf(camType) > -1)
			{
				for (int i = 0; i < exposures.Length; i++)
				{
					if (s_TangraReport.Report.ExposureUnit == exUnits[i] && Math.Abs(s_TangraReport.Report.ExposureDuration - exposures[i]) < 0.1)
					{
						camMode = modes[i];
						camUnit = units[i];
					}
				}
			}
		}

		/// <summary>
		/// Only the exact strings "Yes" and "No" are recognised; anything else, or a non-AAV
		/// format, leaves the answer null.
		/// </summary>
		private static void GetInstrumentalDelayApplied(string vidFormatType, out bool? camDelayApplied)
		{
			camDelayApplied = null;

			// Instrumental Delay in (‘Yes’ or ‘No’)
			if (vidFormatType == "AAV-NTSC" || vidFormatType == "AAV-PAL")
			{
				if (s_TangraReport.Report.InstrumentalDelaysApplied == "Yes")
				{
					camDelayApplied = true;
				}
				else if (s_TangraReport.Report.InstrumentalDelaysApplied == "No")
				{
					camDelayApplied = false;
				}
			}
		}

		/// <summary>
		/// ADV files map to "ADVS". AAV files become AAV-PAL or AAV-NTSC, and any other file format
		/// uses the separate PAL or NTSC labels. An AAV file with an unrecognised video standard
		/// returns null, as does any other unmatched standard.
		/// </summary>
		private static string GetVideoFormatType()
		{
			if (s_TangraReport.Report.VideoFileFormat == "ADV")
			{
				return "ADVS";
 			}
			else if (s_TangraReport.Report.VideoFileFormat == "AAV")
			{
				if (s_TangraReport.Report.VideoFormat == "PAL")
				{
					return "AAV-PAL";
				}
				else if (s_TangraReport.Report.VideoFormat == "NTSC")
				{
					return "AAV-NTSC";
				}
			}
			else
			{
				// Separate Video Format (‘PAL/CCIR’ or ‘NTSC/EIA’)
				if (s_TangraReport.Report.VideoFormat == "PAL")
				{
					return "PAL/CCIR";
				}
				else if (s_TangraReport.Report.VideoFormat == "NTSC")
				{
					return "NTSC/EIA";
				}
			}
			return null;
		}

		/// <summary>
		/// Identifies the camera from case-insensitive substrings of the reported name and returns
		/// the exact label the lookup tables expect. Checks run in order and the first hit wins, so
		/// the plus-suffixed model is tested before the plain one, whose substring also occurs in
		/// it. File formats other than ADV and AAV always return null.
		/// </summary>
		private static string GetCamType()
		{
			if (s_TangraReport.Report.VideoFileFormat == "ADV")
			{
				if (s_TangraReport.Report.CameraName.IndexOf("03S1", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return VALID_ADVS_CAMERAS[0];
				}
				else if (s_TangraReport.Report.CameraName.IndexOf("03S3", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return VALID_ADVS_CAMERAS[1];
				}
				else if (s_TangraReport.Report.CameraName.IndexOf("28S4", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return VALID_ADVS_CAMERAS[2];
				}
				else if (s_TangraReport.Report.CameraName.IndexOf("Grasshopper", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return VALID_ADVS_CAMERAS[3];
				}
			}
			else if (s_TangraReport.Report.VideoFileFormat == "AAV")
			{
				if (	s_TangraReport.Report.CameraName.IndexOf("WAT", StringComparison.CurrentCultureIgnoreCase) > -1 &&
						s_TangraReport.Report.CameraName.IndexOf("120N+", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return "WAT120N+";
				}
				else if (	s_TangraReport.Report.CameraName.IndexOf("WAT", StringComparison.CurrentCultureIgnoreCase) > -1 &&
							s_TangraReport.Report.CameraName.IndexOf("120N", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return "WAT120N";
				}
				else if (	s_TangraReport.Report.CameraName.IndexOf("WAT", StringComparison.CurrentCultureIgnoreCase) > -1 && 
							s_TangraReport.Report.CameraName.IndexOf("910", StringComparison.CurrentCultureIgnoreCase) > -1 && 
							s_TangraReport.Report.CameraName.IndexOf("HX", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return "WAT910HX";
				}
				else if (	s_TangraReport.Report.CameraName.IndexOf("WAT", StringComparison.CurrentCultureIgnoreCase) > -1 &&
							s_TangraReport.Report.CameraName.IndexOf("910", StringComparison.CurrentCultureIgnoreCase) > -1 &&
							s_TangraReport.Report.CameraName.IndexOf("BD", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return "WAT910BD";
				}
				else if (	s_TangraReport.Report.CameraName.IndexOf("WAT", StringComparison.CurrentCultureIgnoreCase) > -1 &&
							s_TangraReport.Report.CameraName.IndexOf("902H", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return "WAT902H";
				}
				else if (	s_TangraReport.Report.CameraName.IndexOf("PC", StringComparison.CurrentCultureIgnoreCase) > -1 &&
							s_TangraReport.Report.CameraName.IndexOf("164", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return "PC164C";
				}
				else if (	s_TangraReport.Report.CameraName.IndexOf("PC", StringComparison.CurrentCultureIgnoreCase) > -1 && 
							s_TangraReport.Report.CameraName.IndexOf("165", StringComparison.CurrentCultureIgnoreCase) > -1 && 
							s_TangraReport.Report.CameraName.IndexOf("DNR", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return "PC165-DNR";
				}
				else if (s_TangraReport.Report.CameraName.IndexOf("G-Star", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return "G-Star";
				}
				else if (s_TangraReport.Report.CameraName.IndexOf("Mintron", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return "Mintron 12V1C-EX";
				}
				else if (	s_TangraReport.Report.CameraName.IndexOf("Samsung", StringComparison.CurrentCultureIgnoreCase) > -1 &&
							s_TangraReport.Report.CameraName.IndexOf("SCB", StringComparison.CurrentCultureIgnoreCase) > -1 &&
							s_TangraReport.Report.CameraName.IndexOf("2000", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return "Samsung SCB-2000";
				}
                else if (s_TangraReport.Report.CameraName.IndexOf("300-11673", StringComparison.CurrentCultureIgnoreCase) > -1 &&
                            s_TangraReport.Report.CameraName.IndexOf("LN", StringComparison.CurrentCultureIgnoreCase) > -1)
                {
                    return "LN-300-11673";
                }
				else if (s_TangraReport.Report.CameraName.IndexOf("KPC", StringComparison.CurrentCultureIgnoreCase) > -1 &&
							s_TangraReport.Report.CameraName.IndexOf("350", StringComparison.CurrentCultureIgnoreCase) > -1 &&
							s_TangraReport.Report.CameraName.IndexOf("BH", StringComparison.CurrentCultureIgnoreCase) > -1)
				{
					return "KPC-350BH";
				}
			}
			return null;
		}

		/// <summary>
		/// Splits a catalogue star name into a report number and the form's catalogue label with
		/// its digit pattern. Digits are extracted after any recognised prefix, except for 1B and
		/// 1N names, which are split on the dash and zero-padded. The catalogue is then chosen by
		/// HIP or TYC appearing anywhere in the name, then by the prefixes; every other name gets
		/// the UCAC2 label.
		/// </summary>
		internal static string FormatStarName(string starName, out string starCat)
		{
			// Matches every non-digit so that Replace keeps only the digits.
			var reg = new Regex("[^0-9]");
			starName = starName.Trim();

			string s_starNum = string.Empty;
			if (starName.StartsWith("UCAC2", StringComparison.InvariantCultureIgnoreCase) ||
				starName.StartsWith("2UCAC", StringComparison.InvariantCultureIgnoreCase) ||
				starName.StartsWith("UCAC3", StringComparison.InvariantCultureIgnoreCase) ||
				starName.StartsWith("UCAC4", StringComparison.InvariantCultureIgnoreCase))
			{
				// Five-character prefixes are skipped before digits are kept, so the catalogue
				// number in "UCAC4" does not leak into the star number.
				s_starNum = reg.Replace(starName.Substring(5), string.Empty);
			}
			else if (starName.StartsWith("3UC", StringComparison.InvariantCultureIgnoreCase) ||
				starName.StartsWith("4UC", StringComparison.InvariantCultureIgnoreCase))
			{
				s_starNum = reg.Replace(starName.Substring(3), string.Empty);
			}
			else if (starName.StartsWith("1B", StringComparison.InvariantCultureIgnoreCase) ||
				starName.StartsWith("1N", StringComparison.InvariantCultureIgnoreCase))
			{
				string[] catInfo = starName.Substring(2).Split(new char[] { '-' });
				// "1B 123-4567" gives "123-0004567"; a name with no dash leaves catInfo with one
				// element, so reading catInfo[1] throws.
				s_starNum = catInfo[0].Trim().PadLeft(3, '0') + "-" + catInfo[1].Trim().PadLeft(7, '0');
			}
			else
			{
				s_starNum = reg.Replace(starName, string.Empty);
			}

			if (starName.IndexOf("HIP", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				starCat = "HIP";
				return s_starNum;
			}
			else if (starName.IndexOf("TYC", StringComparison.InvariantCultureIgnoreCase) != -1)
			{
				starCat = "TYC       xxxx-xxxxx-x";

				// The last six digits split as five plus one and the remainder forms the first
				// group: "1234567891" becomes "1234-56789-1", and "123451" becomes "-12345-1",
				// which is then left-padded with zeros to "0000-12345-1". Fewer than six digits
				// make Substring throw.
				s_starNum = s_starNum.Substring(0, s_starNum.Length - 6) + "-" +
					s_starNum.Substring(s_starNum.Length - 6, 5) + "-" +
					s_starNum.Substring(s_starNum.Length - 1, 1);

				while (s_starNum.Length < 12) s_starNum = "0" + s_starNum;
				return s_starNum;
			}
			else if (starName.StartsWith("3UC", StringComparison.InvariantCultureIgnoreCase) ||
				starName.StartsWith("UCAC3", StringComparison.InvariantCultureIgnoreCase))
			{
				starCat = "UCAC3     xxx - xxxxxx";
				// The last six digits form the second group: "123456789" becomes "123-456789".
				s_starNum = s_starNum.Substring(0, s_starNum.Length - 6) + "-" + s_starNum.Substring(s_starNum.Length - 6, 6);
				return s_starNum;
			}
			else if (starName.StartsWith("4UC", StringComparison.InvariantCultureIgnoreCase) ||
				starName.StartsWith("UCAC4", StringComparison.InvariantCultureIgnoreCase))
			{
				starCat = "UCAC4     xxx - xxxxxx";
				s_starNum = s_starNum.Substring(0, s_starNum.Length - 6) + "-" + s_starNum.Substring(s_starNum.Length - 6, 6);
				return s_starNum;
			}
			else if (starName.StartsWith("1B", StringComparison.InvariantCultureIgnoreCase))
			{
				starCat = "1B    xxx - xxxxxxx";
				return s_starNum;
			}
			else if (starName.StartsWith("1N", StringComparison.InvariantCultureIgnoreCase))
			{
				starCat = "1N    xxx - xxxxxxx";
				return s_starNum;
			}

			starCat = "UCAC2        xxxxxxxx";
			return s_starNum;
		}

		/// <summary>
		/// Converts decimal degrees to "D MM SS.SS" with the sign dropped, since hemisphere letters
		/// are written separately: -27.25 gives "27 15 00.00". GetLatLongValue parses this same
		/// three-token form.
		/// </summary>
		internal static string FormatDegMMSecSS(double value)
		{
			value = Math.Abs(value);
			int deg = (int)value;
			double mins = (value - deg) * 60;
			int imins = (int)mins;
			double secs = (mins - imins) * 60;

			return string.Format("{0} {1} {2}", deg, imins.ToString("00"), secs.ToString("00.00"));
		}

		/// <summary>
		/// Writes a string into the named range on m_Sheet and releases the range at once; the name
		/// must exist on the template sheet and m_Sheet must be set. Every write is traced with its
		/// name and value.
		/// </summary>
		private static void SetExcelValue(string rangeName, string value)
		{
			System.Diagnostics.Trace.WriteLine(string.Format("Set Excel.Range[{0}] = '{1}' ", rangeName, value));
			Range range = (Range)m_Sheet.get_Range(rangeName, System.Reflection.Missing.Value);
			range.Value = (object)value;

			ComObjects.ReleaseComObject(range);
			range = null;
		}

		private static string GetExcelValue(string rangeName)
		{
			Range range = (Range)m_Sheet.get_Range(rangeName, System.Reflection.Missing.Value);
			// Convert.ToString turns an empty cell into an empty string, which the validation
			// checks rely on; numeric cells are converted using the current, en-US, culture.
			var value = System.Convert.ToString(range.Value);

			ComObjects.ReleaseComObject(range);
			range = null;

			return value;
		}

		/// <summary>
		/// Reads the edited sheet and collects every problem rather than stopping at the first.
		/// Each failed check appends one line to validationError and clears the result; the method
		/// returns true only when no check failed.
		/// </summary>
		private static bool ValidateSavedExcelReport(out string validationError)
		{
			bool valid = true;
			validationError = string.Empty;

			var posNeg = GetExcelValue("_PosNeg");
			var miss = GetExcelValue("_Miss");

			if (posNeg != "Positive" && posNeg != "Negative" && posNeg != "Unsure")
			{
				validationError += "* 'Observation was' is not specified. \r\n";
				valid = false;
			}

			if (miss != "no" && miss != "yes" && miss != "maybe")
			{
				validationError += "* 'Was this a Miss' is not specified. \r\n";
				valid = false;
			}

			var latString = GetExcelValue("_Latitude");
			var latValue = GetLatLongValue(latString);
			// A blank or malformed coordinate parses to NaN, which fails this check just like an
			// out-of-range value.
			if (double.IsNaN(latValue) || latValue < -90 || latValue > 90)
			{
				validationError += string.Format("* '{0}' is invalid latitude value.\r\n", latString);
				valid = false;
			}

			var lonString = GetExcelValue("_Longitude");
			var lonValue = GetLatLongValue(lonString);
			if (double.IsNaN(lonValue) || lonValue < -180 || lonValue > 180)
			{
				validationError += string.Format("* '{0}' is invalid longitude value.\r\n", lonString);
				valid = false;
			}


			var altString = GetExcelValue("_Altitude");
			try
			{
				// A blank altitude cell throws FormatException and is reported the same as a value
				// outside -1000 to 8000.
				double altValue = double.Parse(altString, System.Globalization.CultureInfo.InvariantCulture);

				if (altValue < -1000)
					throw new FormatException();
				if (altValue > 8000)
					throw new FormatException();
			}
			catch (FormatException)
			{
				validationError += "* The specified Altitude is invalid.\r\n";
				valid = false;
			}

			var location = GetExcelValue("_Location");
			if (string.IsNullOrEmpty(location))
			{
				validationError += "* Please fill in the 'Observing Location'.\r\n";
				valid = false;
			}

			var cloud = GetExcelValue("_Cloud");
			if (string.IsNullOrEmpty(cloud))
			{
				validationError += "* Please fill in the 'Clouds' conditions.\r\n";
				valid = false;
			}

			var stability = GetExcelValue("_Stability");
			if (string.IsNullOrEmpty(stability))
			{
				validationError += "* Please fill in the 'Stability' conditions.\r\n";
				valid = false;
			}


			// The two answers must agree as Positive with no, Negative with yes, or Unsure with
			// maybe; an unrecognised result has already been reported above and matches none of
			// these.
			if ((posNeg == "Positive" && miss != "no") ||
				(posNeg == "Negative" && miss != "yes") ||
				(posNeg == "Unsure" && miss != "maybe"))
			{
				validationError += string.Format("* 'Observation was' = '{0}' and 'Was this a Miss' = '{1}' don't agree.\r\n", posNeg, miss);
				valid = false;
			}

			var observationIsPositive = (posNeg == "Positive");

			if (observationIsPositive)
			{
				var DHr = GetExcelValue("_DHr");
				var DMi = GetExcelValue("_DMi");
				var DSe = GetExcelValue("_DSe");
				var DAcc = GetExcelValue("_DAcc");
				var RHr = GetExcelValue("_RHr");
				var RMi = GetExcelValue("_RMi");
				var RSe = GetExcelValue("_RSe");
				var RAcc = GetExcelValue("_RAcc");

				if (string.IsNullOrEmpty(DHr) || string.IsNullOrEmpty(DMi) || string.IsNullOrEmpty(DSe))
				{
					validationError += "* Please fill in the disapearanace time.\r\n";
					valid = false;
				}

				if (string.IsNullOrEmpty(RHr) || string.IsNullOrEmpty(RMi) || string.IsNullOrEmpty(RSe))
				{
					validationError += "* Please fill in the reapearanace time.\r\n";
					valid = false;
				}

				if (string.IsNullOrEmpty(DAcc))
				{
					validationError += "* Please fill in the disapearanace accuracy.\r\n";
					valid = false;
				}

				if (string.IsNullOrEmpty(RAcc))
				{
					validationError += "* Please fill in the reapearanace accuracy.\r\n";
					valid = false;
				}

				try
				{
					// The entered time is built on the predicted date, with seconds rounded to the
					// nearest whole second, and compared with the predicted event time; a parse
					// failure is reported as an invalid time.
					var disappearanceTime = new DateTime(
						s_SiteData.EventTime.Year, s_SiteData.EventTime.Month,s_SiteData.EventTime.Day, 
						Int32.Parse(DHr), Int32.Parse(DMi), (int)Math.Round(double.Parse(DSe, System.Globalization.CultureInfo.InvariantCulture)));

					var delta = new TimeSpan(s_SiteData.EventTime.Ticks - disappearanceTime.Ticks);
					if (Math.Abs(delta.TotalMinutes) > 1)
					{
						validationError += "* The disappearance time is more than a minute away from the predicted time. Is this correct?\r\n";
						valid = false;
					}
				}
				catch (Exception)
				{
					validationError += "* Please enter a valid disappearance time.\r\n";
					valid = false;
				}

				try
				{
					var reappearanceTime = new DateTime(
						s_SiteData.EventTime.Year, s_SiteData.EventTime.Month, s_SiteData.EventTime.Day,
						Int32.Parse(RHr), Int32.Parse(RMi), (int)Math.Round(double.Parse(RSe, System.Globalization.CultureInfo.InvariantCulture)));

					var delta = new TimeSpan(s_SiteData.EventTime.Ticks - reappearanceTime.Ticks);
					// Reappearance may lie one minute plus the maximum duration from the
					// prediction: with MaxDuration 12 s the limit is 1.2 minutes.
					if (Math.Abs(delta.TotalMinutes) > 1+s_AstEvent.MaxDuration/60.0)
					{
						validationError += "* The reappearance time is more than a minute away from the predicted time in a case of a central occultation. Is this correct?\r\n";
						valid = false;
					}
				}
				catch (Exception)
				{
					validationError += "* Please enter a valid reappearance time.\r\n";
					valid = false;
				}
			}

			// These three cells are read by fixed address rather than by name; any text in them is
			// reported as a detector error.
			var camType = GetExcelValue("A25");
			var vidType = GetExcelValue("L25");
			var exType = GetExcelValue("P25");

			if (!string.IsNullOrEmpty(camType))
			{
				validationError += "* Error in Detector Model.\r\n";
				valid = false;
			}

			if (!string.IsNullOrEmpty(vidType))
			{
				validationError += "* Error in Detector Video Format.\r\n";
				valid = false;
			}

			if (!string.IsNullOrEmpty(exType))
			{
				validationError += "* Error in Detector Exposure Mode.\r\n";
				valid = false;
			}

			return valid;
		}

		/// <summary>
		/// Parses "D M S.SS" into decimal degrees: "33 30 45.00" gives 33 + 30/60 + 45/3600 =
		/// 33.5125. Anything other than exactly three tokens, or a token that fails to parse,
		/// returns NaN and traces the exception.
		/// </summary>
		private static double GetLatLongValue(string strValue)
		{
			double latValue;

			string[] arrValue;

			try
			{
				arrValue = strValue.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);

				if (arrValue.Length != 3)
					throw new FormatException("3 tokens expected.");

				latValue = double.Parse(arrValue[2], System.Globalization.CultureInfo.InvariantCulture) / 3600.0 +
						 int.Parse(arrValue[1]) / 60.0 + int.Parse(arrValue[0]);
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				latValue = double.NaN;
			}

			return latValue;
		}
	}
}
