/*
 * Shows a modal dialog in which the user picks one of their own stations for an occultation event
 * and files, updates or prefills an observation report for it. The constructor localizes the
 * controls, trims the status choices when the event has not started yet, and fills the station
 * list through LoadSites. Selecting a row decides whether the details panel is editable and loads
 * either the unsaved draft or the site's stored report. The two status helpers translate between
 * combo positions and numeric report codes. The chosen values are left in the internal fields for
 * the caller to read after DialogResult becomes OK.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using OccultWatcher.Planning;
using AlriLin.Core.Events;

namespace OccultWatcher
{
	/// <summary>
	/// Frm which ask user to send observation report
	/// </summary>
	public partial class frmReportObservation : Form
	{
		private System.ComponentModel.IContainer components;
		private Label lblEvent;
		private Label lblChooseStation;
		private ComboBox cbReportStatus;
		private Button btnSendReport;
		private Button btnCancel;
		private Label lblEventInfo;
		private ColumnHeader colStation;
		private ColumnHeader colDistance;
		private ColumnHeader colReported;
		private Label lblReportAs;
		private TextBox tbxComment;
		private Label lblComment;
		private TextBox tbxDuration;
		private Label lblSec;
		private Panel pnlDuration;
		private ListView lvStations;
		private Label lblDuration;
		private Panel pnlDetails;
		private Button btnPrefill;
		/// <summary>
		/// Set to false when the event start lies in the future; both status helpers read it to
		/// choose their combo-to-code mapping.
		/// </summary>
		private bool eventHasPast = true;
		private int m_CurrentStatusForReporting = 1;
		/// <summary>
		/// Draft values typed for an unreported site. They are restored when the user switches back
		/// to such a site, because selecting an already reported site overwrites the text boxes.
		/// </summary>
		private string m_CurrentDurationForReporting = "";
		private string m_CurrentCommentForReporting = "";

		/// <summary>
		/// Output fields, read by the caller once the dialog closes with OK. ReportingSiteId stays
		/// -1 until a site is chosen through selection, send or prefill.
		/// </summary>
		internal int ReportedStatus;
		internal int ReportingSiteId = -1;
		internal bool HasOwnSites;
		internal string ReportComment = string.Empty;
		internal double ReportedDuration;
		internal bool IsNewOrUpdatedReport;
		private ComboBox cbComment;

		internal frmReportObservation(EventEntry evt, SubmittedPossion[] positions)
		{
			InitializeComponent();
			Config.Translations.LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);
			Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.Title");

			lblEvent.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.lblEvent");
			lblChooseStation.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.lblChooseStation");
			lvStations.Columns[0].Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.lvStations.0");
			lvStations.Columns[1].Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.lvStations.1");
			lvStations.Columns[2].Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.lvStations.2");
			lblReportAs.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.lblReportAs");
			lblDuration.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.lblDuration");
			lblSec.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("sec");
			lblComment.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.lblComment");
			btnSendReport.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.btnSendReport");
			btnPrefill.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.btnPrefillReport");
			btnCancel.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("CANCEL");

			cbReportStatus.Items[0] = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.cbReportStatus.0");
			cbReportStatus.Items[1] = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.cbReportStatus.3");
			cbReportStatus.Items[2] = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.cbReportStatus.5");
			cbReportStatus.Items[3] = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.cbReportStatus.4");

			// The start time is compared with the current time in UTC. For a future event, the
			// first item is removed three times. Only the "report to follow" entry remains, at
			// index 0, which matches the non-past branch of the status helpers.
			if (evt.DateTimeFrom.CompareTo(DateTime.Now.ToUniversalTime()) > 0)
			{
				cbReportStatus.Items.RemoveAt(0);
				cbReportStatus.Items.RemoveAt(0);
				cbReportStatus.Items.RemoveAt(0);
				eventHasPast = false;
			}

			cbComment.Items[0] = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.cbReportStatus.1");
			cbComment.Items[1] = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.NoObserveReason.1");
			cbComment.Items[2] = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.NoObserveReason.2");

			lblEventInfo.Text = string.Format(Config.Translations.LanguageManagerFactory.LanguageManager.GetString("Occultations.txtCaption"), evt.AsteroidName, evt.StarName);

			LoadSites(positions);

			// Set after LoadSites, so the combo starts on its first entry and Send starts
			// disabled, regardless of what the row selection set.
			cbReportStatus.SelectedIndex = 0;
			btnSendReport.Enabled = false;

			lvStations.BackColor = Config.OWConfig.Instance.CurrentColorScheme.AllEventsBackground;
			btnPrefill.Visible = true;
			btnPrefill.Enabled = false;
		}

		/// <summary>
		/// Lists only the user's own positions and stores each SubmittedPossion in the row's Tag
		/// for the event handlers. It shows the distance to one decimal in km and a localized label
		/// for the stored report code.
		/// </summary>
		private void LoadSites(IEnumerable<SubmittedPossion> positions)
		{
			lvStations.Items.Clear();
			var selected = true;

			foreach (var pos in positions)
			{
				if (pos.IsOwnPosition)
				{
					HasOwnSites = true;
					var item = lvStations.Items.Add(pos.SiteName);
					item.SubItems.Add(pos.DistanceFP.ToString("0.0 ") + Config.Translations.LanguageManagerFactory.LanguageManager.GetString("km"));
					var status = "Unknown";
					switch (pos.ReportedStatus)
					{
						case 0:
							status = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.txtNotReported");
							// Only the first unreported site gets selected here.
							if (selected)
							{
								item.Selected = true;
								selected = false;
							}
							break;
						case 1:
							status = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.txtMiss");
							break;
						case 3:
							status = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.cbReportStatus.2");

							break;
						case 2:
							status = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.cbReportStatus.1");

							break;
						case 4:
							status = string.Format(Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.txtOccultation"), pos.ReportedDuration.ToString("0.0"));

							break;
						case 5:
							status = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.cbReportStatus.4");

							break;
						case 6:
							status = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.cbReportStatus.5");

							break;
						default:
							status = "Unknown";
							break;
					}
					item.SubItems.Add(status);
					item.Tag = pos;
				}
			}
			// Whenever any row was added, the first row is also selected. This is in addition to
			// the unreported row chosen above.
			if (lvStations.Items.Count > 0)
				lvStations.Items[0].Selected = true;
		}

		/// <summary>
		/// Chooses one of three modes for the selected site. An unreported site (code 0) gets an
		/// empty status and the saved draft. A site whose update deadline has not passed, or which
		/// holds code 6, is editable with its stored report and the Update caption. Any other site
		/// is shown read-only.
		/// </summary>
		private void lvStations_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lvStations.SelectedItems.Count == 1)
			{
				var pos = lvStations.SelectedItems[0].Tag as SubmittedPossion;
				if (pos != null)
				{
					if (pos.IsOwnPosition && pos.ReportedStatus == 0)
					{
						btnSendReport.Enabled = true;
						pnlDetails.Enabled = true;
						cbReportStatus.SelectedIndex = -1;
						tbxDuration.Text = m_CurrentDurationForReporting;
						tbxComment.Text = m_CurrentCommentForReporting;
						btnSendReport.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.btnSendReport");
						IsNewOrUpdatedReport = true;
					}

					else
					{
						if (pos.IsOwnPosition && (pos.AllowReportUpdatesBeforeUT >= DateTime.Now.ToUniversalTime() || pos.ReportedStatus == 6))
						{
							btnSendReport.Enabled = true;
							pnlDetails.Enabled = true;
							cbReportStatus.SelectedIndex = GetSelectedComboBoxIndexFromStatusForReporting(pos.ReportedStatus);
							tbxComment.Text = pos.ReportedComment;
							cbComment.Text = pos.ReportedComment;
							tbxDuration.Text = pos.ReportedDuration.ToString(CultureInfo.InvariantCulture);
							btnSendReport.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.btnUpdateReport");
							IsNewOrUpdatedReport = true;
						}
						else
						{
							btnSendReport.Enabled = false;
							pnlDetails.Enabled = false;
							cbReportStatus.SelectedIndex = GetSelectedComboBoxIndexFromStatusForReporting(pos.ReportedStatus);
							tbxComment.Text = pos.ReportedComment;
							cbComment.Text = pos.ReportedComment;
							tbxDuration.Text = pos.ReportedDuration.ToString(CultureInfo.InvariantCulture);
							btnSendReport.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.btnSendReport");
							IsNewOrUpdatedReport = false;
						}
					}


					// Prefill is offered only for stored miss (1) or positive (4) reports. The
					// site id and duration are captured here because btnPrefill_Click does not
					// read them from the selected row.
					if (pos.IsOwnPosition && (pos.ReportedStatus == 1 || pos.ReportedStatus == 4))
					{
						btnPrefill.Enabled = true;
						cbReportStatus.SelectedIndex = GetSelectedComboBoxIndexFromStatusForReporting(pos.ReportedStatus);
						ReportingSiteId = pos.PositionId;
						ReportedDuration = pos.ReportedDuration;
					}

					else
						btnPrefill.Enabled = false;

				}
			}
		}

		private void tbxDuration_TextChanged(object sender, EventArgs e)
		{
			if (lvStations.SelectedItems.Count == 1)
			{
				var pos = lvStations.SelectedItems[0].Tag as SubmittedPossion;
				// Drafts are saved only while an unreported site is selected. That way, loading
				// another site's stored text does not replace what the user typed.
				if (pos != null && pos.ReportedStatus == 0)
				{
					m_CurrentDurationForReporting = tbxDuration.Text;
				}
			}
		}

		private void tbxComment_TextChanged(object sender, EventArgs e)
		{
			if (lvStations.SelectedItems.Count == 1)
			{
				var pos = lvStations.SelectedItems[0].Tag as SubmittedPossion;
				if (pos != null && pos.ReportedStatus == 0)
				{
					m_CurrentCommentForReporting = tbxComment.Text;
				}
			}
		}

		/// <summary>
		/// Shows the duration box only at index 1, which is the positive entry when the event is
		/// past. The last entry is the "report to follow" item in both layouts; it swaps the free
		/// text box for the comment combo. For example, for a future event Count is 1, so index 0
		/// shows cbComment. Index -1 keeps the text box.
		/// </summary>
		private void cbReportStatus_SelectedIndexChanged(object sender, EventArgs e)
		{
			pnlDuration.Visible = cbReportStatus.SelectedIndex == 1;
			tbxComment.Visible = cbReportStatus.SelectedIndex != cbReportStatus.Items.Count - 1;
			cbComment.Visible = cbReportStatus.SelectedIndex == cbReportStatus.Items.Count - 1;

			if (lvStations.SelectedItems.Count == 1)
			{
				var pos = lvStations.SelectedItems[0].Tag as SubmittedPossion;
				if (pos != null && pos.ReportedStatus == 0)
				{
					m_CurrentStatusForReporting = GetStatusForReportingFromSelectedComboBoxItem();
				}
			}
		}

		/// <summary>
		/// Maps the combo position to a report code. For a past event the positions give 0→1, 1→4,
		/// 2→6 and 3→5. For a future event position 0 gives 5. Anything else, including no
		/// selection (-1), returns 0, which callers treat as no valid choice.
		/// </summary>
		private int GetStatusForReportingFromSelectedComboBoxItem()
		{
			if (eventHasPast)
			{
				if (cbReportStatus.SelectedIndex == 0)
					return 1;

				if (cbReportStatus.SelectedIndex == 1)
					return 4;

				if (cbReportStatus.SelectedIndex == 2)
					return 6;

				if (cbReportStatus.SelectedIndex == 3)
					return 5;
			}
			else
			{
				if (cbReportStatus.SelectedIndex == 0)
					return 5;
			}

			return 0;
		}

		/// <summary>
		/// Inverse of GetStatusForReportingFromSelectedComboBoxItem. For example, a stored 4 on a
		/// past event selects position 1. Codes without a position, such as 0, 2 or 3, or 4 on a
		/// future event, give -1 and clear the combo.
		/// </summary>
		private int GetSelectedComboBoxIndexFromStatusForReporting(int reportedValue)
		{
			if (eventHasPast)
			{
				if (reportedValue == 1)
					return 0;

				if (reportedValue == 4)
					return 1;

				if (reportedValue == 6)
					return 2;

				if (reportedValue == 5)
					return 3;
			}
			else
			{
				if (reportedValue == 5)
					return 0;
			}

			return -1;
		}


		private void btnSendReport_Click(object sender, EventArgs e)
		{
			if (lvStations.SelectedItems.Count == 1)
			{
				var pos = lvStations.SelectedItems[0].Tag as SubmittedPossion;
				if (pos != null)
				{
					// A duration is only parsed for a positive report. It is read with the
					// invariant culture, so "1.5" gives 1.5 s. Values below 0.02 s, such as
					// "0.01", are routed into the same error message as unparsable text, and the
					// dialog stays open with the text selected.
					if (cbReportStatus.SelectedIndex == 1)
					{
						try
						{
							ReportedDuration = double.Parse(tbxDuration.Text, CultureInfo.InvariantCulture);
							if (ReportedDuration < 0.02)
							{
								throw new FormatException();
							}
						}
						catch (FormatException)
						{
							MessageBox.Show(this, string.Format(Config.Translations.LanguageManagerFactory.LanguageManager.GetString("frmReportObservation.errBadDuration"), tbxDuration.Text),
								@"Error",
								MessageBoxButtons.OK,
								MessageBoxIcon.Stop);
							tbxDuration.Focus();
							tbxDuration.Select();
							tbxDuration.SelectAll();
							return;
						}
					}

					ReportedStatus = GetStatusForReportingFromSelectedComboBoxItem();
					// Code 0 means no usable status is selected, so focus returns to the combo and
					// the dialog stays open.
					if (ReportedStatus == 0)
					{
						cbReportStatus.Focus();
						return;
					}
					// Code 5 takes its comment from the comment combo, because
					// cbReportStatus_SelectedIndexChanged hides the text box for that entry.
					if (ReportedStatus == 5)
					{
						ReportComment = cbComment.Text;

					}
					else
					{
						ReportComment = tbxComment.Text;
					}
					
					ReportingSiteId = pos.PositionId;
					// Setting DialogResult closes the modal dialog with OK.
					DialogResult = DialogResult.OK;
				}
			}
		}

		/// <summary>
		/// Returns OK with IsNewOrUpdatedReport false so the caller can tell a prefill from a new
		/// report. The site id and duration come from the selection handler rather than from the
		/// text box.
		/// </summary>
		private void btnPrefill_Click(object sender, EventArgs e)
		{
			IsNewOrUpdatedReport = false;
			ReportedStatus = GetStatusForReportingFromSelectedComboBoxItem();
			if (ReportedStatus == 5)
			{
				ReportComment = cbComment.Text;
				
			}
			else
			{
				ReportComment = tbxComment.Text;
			}
			DialogResult = DialogResult.OK;
		}

		private void cbComment_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Choosing a predefined reason moves focus to Send. Position 2 leaves focus in the
			// combo so the user can type their own text.
			if (cbComment.SelectedIndex !=2)
			{
				btnSendReport.Select();
				btnSendReport.Focus();		
			}
		}
	}
}
