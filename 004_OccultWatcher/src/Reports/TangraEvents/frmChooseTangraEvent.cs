/*
 * Shows Tangra event-time reports so the user can pick one to report or, in browse mode, just
 * inspect them. The caller sets Events and DisplayAllReportsMode before the form loads; Load then
 * adds one row for each miss report and one row for each event of any other report, with every
 * row's Tag holding the report and its event, or null for a miss. Selecting a row enables "Use
 * Selected" only when its event is not yet tied to an OccultWatcher event, and UpdateButtons
 * stores AOTA file paths and the report with its 1-based event number in the button Tags. OK
 * copies the selected pair into SelectedReport and SelectedEvent; Delete marks the report used
 * through the helper and removes its row.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace OccultWatcher.Reports.TangraEvents
{
	public partial class frmChooseTangraEvent : Form
	{
		/// <summary>
		/// Must be set before the form is shown, since Load iterates it and a null list would
		/// throw.
		/// </summary>
		internal List<EventTimesReport> Events;
		/// <summary>
		/// When true, Skip becomes Close and "Use Selected" is hidden, so nothing can be chosen.
		/// </summary>
		internal bool DisplayAllReportsMode;

		/// <summary>
		/// Set only by btnOK_Click when exactly one row is selected; SelectedEvent stays null for a
		/// miss report.
		/// </summary>
		internal EventTimesReport SelectedReport;
        internal OccultationEventInfo SelectedEvent;

	    private TangraReportsHelper m_TangraReportsHelper;

		public frmChooseTangraEvent(TangraReportsHelper tangraReportsHelper)
		{
			InitializeComponent();

		    m_TangraReportsHelper = tangraReportsHelper;
			
            // These buttons stay hidden until a row from a report whose provider starts with
            // "AOTA" is selected.
            btnAOTAReport.Visible = false;
            btnAOTAEvent.Visible = false;
            btnAOTAXcorr.Visible = false;
            btnDelete.Visible = false;
		}

        private void frmChooseTangraEvent_Load(object sender, EventArgs e)
		{
			lvReports.Items.Clear();
			foreach (EventTimesReport report in Events)
			{
				if (report.IsThisAMiss)
				{
					AddMissReport(report);
				}
				else
				{
					// A non-miss report with no events adds no row and cannot be picked.
					if (report.Events.Count > 0)
					{
						foreach (OccultationEventInfo evt in report.Events)
						{
							AddOccultationReport(report, evt);
						}
					}
				}
			}

			if (DisplayAllReportsMode)
			{
				btnCancel.Text = "Close";
				btnOK.Visible = false;
			}
			else
			{
				btnCancel.Text = "Skip";
				btnOK.Visible = true;

				// With a single row it is preselected; this fires SelectedIndexChanged, which
				// enables OK if the row is allowed.
				if (lvReports.Items.Count == 1) lvReports.Items[0].Selected = true;
			}
		}

		private void AddMissReport(EventTimesReport report)
		{
			ListViewItem item = lvReports.Items.Add("Yes");
			item.SubItems.Add(Path.GetFileName(report.VideoFilePath));
			item.SubItems.Add("-");
			item.SubItems.Add(String.Empty);
			item.SubItems.Add(String.Empty);
			item.SubItems.Add(report.Provider);
		    item.SubItems.Add(report.ReportTime.ToString("dd MMM yyyy"));
			// A null second element is how the other handlers recognise a miss row.
			item.Tag = new object[] { report, null };
		}

	    private void AddOccultationReport(EventTimesReport report, OccultationEventInfo evt)
	    {
            ListViewItem item = lvReports.Items.Add("No");
            item.SubItems.Add(Path.GetFileName(report.VideoFilePath));
            // EventId is zero-based and shown 1-based, so EventId 0 appears as "1".
            item.SubItems.Add((evt.EventId + 1).ToString());
			item.SubItems.Add(evt.DTime.ToString("HH:mm:ss.fff"));
			item.SubItems.Add(evt.RTime.ToString("HH:mm:ss.fff"));
            item.SubItems.Add(report.Provider);
            item.SubItems.Add(report.ReportTime.ToString("dd MMM yyyy"));
            item.Tag = new object[] { report, evt };

            // Rows already tied to an OccultWatcher event are greyed out, and the selection
            // handler refuses them.
            if (!String.IsNullOrEmpty(evt.AssociatedOccultWatcherEventId))
                item.ForeColor = SystemColors.ControlDark;
	    }

        /// <summary>
        /// eventId is the 1-based event number, or 0 for a miss; for LcFilePath C:\data\run.lc and
        /// eventId 2 the files checked are C:\data\run_AOTA_Report.txt,
        /// C:\data\run_AOTA_Event#2.jpg and C:\data\run_AOTA_Xcorr.jpg.
        /// </summary>
        private void UpdateButtons(EventTimesReport report, int eventId)
	    {
	        if (report.Provider != null && report.Provider.StartsWith("AOTA"))
	        {
	            string directory = Path.GetDirectoryName(report.LcFilePath);
	            string lcFileName = Path.GetFileNameWithoutExtension(report.LcFilePath);

	            string reportFilePath = Path.GetFullPath(directory + @"\" + lcFileName + @"_AOTA_Report.txt");
                string eventIconFilePath = Path.GetFullPath(directory + @"\" + lcFileName + string.Format(@"_AOTA_Event#{0}.jpg", eventId));
                string xcorrIconFilePath = Path.GetFullPath(directory + @"\" + lcFileName + @"_AOTA_Xcorr.jpg");

                btnAOTAReport.Visible = true;
                btnAOTAEvent.Visible = true;
                btnAOTAXcorr.Visible = true;
                btnDelete.Visible = true;

                // Each viewer button is enabled only if its file exists, and its Tag keeps the
                // path for AOTADetailButtonClicked.
                btnAOTAReport.Enabled = File.Exists(reportFilePath);
                btnAOTAReport.Tag = reportFilePath;

                btnAOTAEvent.Enabled = File.Exists(eventIconFilePath);
                btnAOTAEvent.Tag = eventIconFilePath;

                btnAOTAXcorr.Enabled = File.Exists(xcorrIconFilePath);
                btnAOTAXcorr.Tag = xcorrIconFilePath;

                btnDelete.Visible = true;
                // btnDelete_Click reads this pair back, so the event number must use the same
                // 1-based numbering.
                btnDelete.Tag = new KeyValuePair<EventTimesReport, int>(report, eventId);
	        }
	        else
	        {
                btnAOTAReport.Visible = false;
                btnAOTAEvent.Visible = false;
                btnAOTAXcorr.Visible = false;
                btnDelete.Visible = false;
	        }
	    }

        private void lvReports_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (lvReports.SelectedItems.Count == 1)
			{
                var bits = lvReports.SelectedItems[0].Tag as Object[];
                var report = bits[0] as EventTimesReport;
               
                // If the event is About to be/already reported on OccultWatcher, do NOT allow the user to use it!
                var occEvent = bits[1] as OccultationEventInfo;
                if (occEvent == null || String.IsNullOrEmpty(occEvent.AssociatedOccultWatcherEventId))
                {
                    // Passes EventId + 1, or 0 for a miss, matching both the AOTA event file names
                    // and the delete lookup.
                    UpdateButtons(report, occEvent != null ? occEvent.EventId + 1 : 0);
                    btnOK.Enabled = true;
                    return;
                }
			}
            
            // Reached when zero or several rows are selected or the row is already associated, so
            // nothing can be used or deleted.
            btnOK.Enabled = false;
		    btnAOTAReport.Visible = false;
		    btnAOTAEvent.Visible = false;
		    btnAOTAXcorr.Visible = false;
            btnDelete.Visible = false;
		}

        private void AOTADetailButtonClicked(object sender, EventArgs e)
        {
            if (sender is Button)
            {
                string filePath = (string)(sender as Button).Tag;
                // The file is checked again because it may have been removed after the row was
                // selected.
                if (filePath != null && File.Exists(filePath))
                {
                    // Passing a file path opens it with the application the shell associates with
                    // its extension.
                    Process.Start(filePath);
                }
            }
        }

	    private void btnOK_Click(object sender, EventArgs e)
		{
			// If the selection was lost the dialog closes as Cancel, leaving SelectedReport and
			// SelectedEvent unset.
			if (lvReports.SelectedItems.Count == 1)
			{
                var tag = lvReports.SelectedItems[0].Tag as Object[];

                SelectedReport = tag[0] as EventTimesReport;
                SelectedEvent = tag[1] as OccultationEventInfo;
                DialogResult = DialogResult.OK;
            }
			else
				DialogResult = DialogResult.Cancel;

			Close();
		}

        private void btnDelete_Click(object sender, EventArgs e)
        {
            // This Tag is set only in UpdateButtons, which is also the only code that makes this
            // button visible.
            var repEvt = (KeyValuePair<EventTimesReport, int>)btnDelete.Tag;
            if (repEvt.Key != null &&
                MessageBox.Show(this,
                    string.Format("Do you want to delete the '{0}' Tangra's report from OccultWatcher?",
                        Path.GetFileName(repEvt.Key.LcFilePath)), "Confirmation", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                var report = repEvt.Key;
                OccultationEventInfo theEvent = null;
                // A value of 0 denotes a miss and leaves theEvent null; otherwise the event with
                // zero-based EventId equal to Value - 1 is found, e.g. 2 finds EventId 1.
                if (repEvt.Value > 0)
                {
                    foreach (var evt in report.Events)
                    {
                        if (evt.EventId == repEvt.Value - 1)
                        {
                            theEvent = evt;
                            break;
                        }
                    }
                }

                // The event number is passed as text, "0" for a miss report.
                m_TangraReportsHelper.MarkReportUsed(report, theEvent, repEvt.Value.ToString());

                // Remove that row from the ListView
                foreach (ListViewItem item in lvReports.Items)
                {
                    if (item.Tag != null)
                    {
                        var rep = (item.Tag as Object[])[0] as EventTimesReport;
                        var evt = (item.Tag as Object[])[1] as OccultationEventInfo;
                        // For a miss the first row of that report is removed; otherwise the row
                        // holding that same event object is removed, and only one row is removed.
                        if (rep == report && (evt == theEvent || repEvt.Value == 0))
                        {
                            lvReports.Items.Remove(item);
                            break;
                        }
                    }
                }
            }
        }
	}
}
