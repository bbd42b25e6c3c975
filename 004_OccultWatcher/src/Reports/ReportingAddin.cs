using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using OccultWatcher.Addins;
using OccultWatcher.Addins.ObservationReports;
using OccultWatcher.Reports.ObservationReports;
using OccultWatcher.Reports.TangraEvents;
using OccultWatcher.SDK;

namespace OccultWatcher.Reports
{
	/// <summary>
	/// The "IOTA Reporting Add-in for OW": prepares the official report of an observation for the
	/// observer's regional coordinator, the Excel report form in Africa, Australasia and the
	/// Americas and a Euraster text report elsewhere.
	/// </summary>
	public class ReportingAddin : IOWAddin
	{
		/// <summary>
		/// The host takes as its reporting add-in the ReportObservation action whose id is the
		/// highest multiple of 7.
		/// </summary>
		private const int REPORT_OBSERVATION_ACTION_ID = 7;

		private IOWHost m_Host;

		/// <summary>
		/// Inflates an embedded Deflate resource into a seekable stream positioned at its start.
		/// </summary>
		internal static Stream Decompress(Stream compressedStream)
		{
			MemoryStream result = new MemoryStream();
			using (DeflateStream inflater = new DeflateStream(compressedStream, CompressionMode.Decompress, true))
				inflater.CopyTo(result);
			result.Position = 0;
			return result;
		}

		public void InitializeAddin(IOWHost hostInfo)
		{
			m_Host = hostInfo;
			SavedProps.Load();
		}

		public void FinalizeAddin()
		{
		}

		public OWAddinInfo GetAddinInfo()
		{
			return new OWAddinInfo("IOTA Reporting Add-in for OW", true, null, null);
		}

		public void Configure(IWin32Window owner)
		{
			SavedProps.Load();
			using (frmReportingConfig frm = new frmReportingConfig())
			{
				frm.StartPosition = FormStartPosition.CenterParent;
				if (frm.ShowDialog(owner) == DialogResult.OK)
					SavedProps.Save();
				else
					SavedProps.Load();
			}
		}

		public IEnumerable<OWAddinAction> SupportedActions()
		{
			return new OWAddinAction[]
			{
				new OWAddinAction(REPORT_OBSERVATION_ACTION_ID, "Prepare Official Observation Report", OWAddinActionType.ReportObservation, null)
			};
		}

		public bool ShouldDisplayAction(int actionId, IOWAsteroidEvent astEvent)
		{
			return true;
		}

		public void ExecuteAction(int actionId, IOWAsteroidEvent astEvent, IWin32Window owner, OWEventArguments eventArgs)
		{
			if (actionId != REPORT_OBSERVATION_ACTION_ID)
				return;

			SavedProps.Load();
			// The region decides the form, so it is asked for before the first report.
			if (SavedProps.Region < 0)
			{
				Configure(owner);
				if (SavedProps.Region < 0)
					return;
			}

			ReportingRegion region = (ReportingRegion)SavedProps.Region;
			TangraReportsHelper tangraReports = new TangraReportsHelper();
			SelectedEventTimesReport tangraReport;
			bool reported;

			if (region == ReportingRegion.Africa || region == ReportingRegion.Australasia ||
				region == ReportingRegion.NthAmerica || region == ReportingRegion.SthAmerica)
			{
				EquipmentSet set;
				if (!SavedProps.EquipmentSets.TryGetValue(SavedProps.CurrentEquipmentSetName ?? string.Empty, out set))
				{
					MessageBox.Show(owner, "Please choose the equipment set you observed with in the configuration of the reporting add-in.",
						"OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				tangraReport = tangraReports.LocateTangraReportedEvent(astEvent, owner);

				// A set that is not a permanent site has no coordinates of its own: the site the
				// event was calculated for may be reported instead.
				bool addSiteCoordinates = !set.IsPermanentSite &&
					MessageBox.Show(owner, "Would you like to report the coordinates of your OccultWatcher site as the observing location?",
						"OccultWatcher", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;

				string reportFileName;
				reported = ExcelHelper.PrePopulateReport(set, region, astEvent, tangraReport, out reportFileName, addSiteCoordinates);
			}
			else
			{
				string templateFile = ChooseEurasterTemplate(owner);
				if (templateFile == null)
					return;

				tangraReport = tangraReports.LocateTangraReportedEvent(astEvent, owner);
				reported = EurasterHelper.PrePopulateReport(templateFile, astEvent, tangraReport);
			}

			if (reported && tangraReport != null)
				tangraReports.MarkReportUsed(tangraReport.Report, tangraReport.Event, GetEventId(astEvent));
		}

		private static string GetEventId(IOWAsteroidEvent astEvent)
		{
			IOWAsteroidEvent2 evt2 = astEvent as IOWAsteroidEvent2;
			if (evt2 != null && evt2.Occelmnt != null)
				return evt2.Occelmnt.UniqueId;

			return string.Format("{0}-{1:yyyyMMddHHmmss}", astEvent.AsteroidNumber, astEvent.DateTimeFrom);
		}

		/// <summary>
		/// Returns the only template, or the one the user picks when there are several; null when
		/// there is none or the choice is cancelled.
		/// </summary>
		private static string ChooseEurasterTemplate(IWin32Window owner)
		{
			IDictionary<string, string> templates = SavedProps.GetEurasterTemplateFiles();
			if (templates.Count == 0)
			{
				MessageBox.Show(owner, "Please create a Euraster report template in the configuration of the reporting add-in.",
					"OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return null;
			}

			if (templates.Count == 1)
			{
				foreach (string file in templates.Values)
					return file;
			}

			using (Form frm = new Form())
			{
				ComboBox cbxTemplates = new ComboBox();
				cbxTemplates.Name = "cbxTemplates";
				cbxTemplates.DropDownStyle = ComboBoxStyle.DropDownList;
				cbxTemplates.SetBounds(12, 12, 260, 21);
				foreach (string name in templates.Keys)
					cbxTemplates.Items.Add(name);
				cbxTemplates.SelectedIndex = 0;

				Button btnOK = new Button();
				btnOK.Name = "btnOK";
				btnOK.Text = "OK";
				btnOK.DialogResult = DialogResult.OK;
				btnOK.SetBounds(116, 44, 75, 23);

				Button btnCancel = new Button();
				btnCancel.Text = "Cancel";
				btnCancel.DialogResult = DialogResult.Cancel;
				btnCancel.SetBounds(197, 44, 75, 23);

				frm.Text = "Choose Report Template";
				frm.FormBorderStyle = FormBorderStyle.FixedDialog;
				frm.ClientSize = new System.Drawing.Size(284, 79);
				frm.Controls.AddRange(new Control[] { cbxTemplates, btnOK, btnCancel });
				frm.AcceptButton = btnOK;
				frm.CancelButton = btnCancel;
				frm.StartPosition = FormStartPosition.CenterParent;

				if (frm.ShowDialog(owner) != DialogResult.OK)
					return null;

				return templates[(string)cbxTemplates.SelectedItem];
			}
		}
	}
}
