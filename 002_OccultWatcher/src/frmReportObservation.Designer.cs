namespace OccultWatcher
{
	partial class frmReportObservation
	{
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			lvStations = new System.Windows.Forms.ListView();
			colStation = new System.Windows.Forms.ColumnHeader();
			colDistance = new System.Windows.Forms.ColumnHeader();
			colReported = new System.Windows.Forms.ColumnHeader();
			lblEvent = new System.Windows.Forms.Label();
			lblChooseStation = new System.Windows.Forms.Label();
			cbReportStatus = new System.Windows.Forms.ComboBox();
			btnSendReport = new System.Windows.Forms.Button();
			btnCancel = new System.Windows.Forms.Button();
			lblEventInfo = new System.Windows.Forms.Label();
			lblReportAs = new System.Windows.Forms.Label();
			tbxComment = new System.Windows.Forms.TextBox();
			lblComment = new System.Windows.Forms.Label();
			lblDuration = new System.Windows.Forms.Label();
			tbxDuration = new System.Windows.Forms.TextBox();
			lblSec = new System.Windows.Forms.Label();
			pnlDuration = new System.Windows.Forms.Panel();
			pnlDetails = new System.Windows.Forms.Panel();
			btnPrefill = new System.Windows.Forms.Button();
			cbComment = new System.Windows.Forms.ComboBox();
			pnlDuration.SuspendLayout();
			pnlDetails.SuspendLayout();
			SuspendLayout();
			// 
			// lvStations
			// 
			lvStations.BackColor = System.Drawing.Color.FromArgb(244, 245, 255);
			lvStations.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { colStation, colDistance, colReported });
			lvStations.FullRowSelect = true;
			lvStations.HideSelection = false;
			lvStations.Location = new System.Drawing.Point(12, 67);
			lvStations.Name = "lvStations";
			lvStations.Size = new System.Drawing.Size(386, 97);
			lvStations.TabIndex = 0;
			lvStations.UseCompatibleStateImageBehavior = false;
			lvStations.View = System.Windows.Forms.View.Details;
			lvStations.SelectedIndexChanged += new System.EventHandler(lvStations_SelectedIndexChanged);
			// 
			// colStation
			// 
			colStation.Text = "Station";
			colStation.Width = 140;
			// 
			// colDistance
			// 
			colDistance.Text = "Distance";
			colDistance.Width = 76;
			// 
			// colReported
			// 
			colReported.Text = "Report";
			colReported.Width = 155;
			// 
			// lblEvent
			// 
			lblEvent.AutoSize = true;
			lblEvent.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			lblEvent.Location = new System.Drawing.Point(9, 9);
			lblEvent.Name = "lblEvent";
			lblEvent.Size = new System.Drawing.Size(44, 13);
			lblEvent.TabIndex = 1;
			lblEvent.Text = "Event:";
			// 
			// lblChooseStation
			// 
			lblChooseStation.AutoSize = true;
			lblChooseStation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			lblChooseStation.Location = new System.Drawing.Point(9, 51);
			lblChooseStation.Name = "lblChooseStation";
			lblChooseStation.Size = new System.Drawing.Size(123, 13);
			lblChooseStation.TabIndex = 2;
			lblChooseStation.Text = "Choose your station:";
			// 
			// cbReportStatus
			// 
			cbReportStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbReportStatus.FormattingEnabled = true;
			cbReportStatus.Items.AddRange(new object[] { "Report a miss", "Report a positive", "No observation", "Observed - report to follow" });
			cbReportStatus.Location = new System.Drawing.Point(10, 26);
			cbReportStatus.Name = "cbReportStatus";
			cbReportStatus.Size = new System.Drawing.Size(223, 21);
			cbReportStatus.TabIndex = 3;
			cbReportStatus.SelectedIndexChanged += new System.EventHandler(cbReportStatus_SelectedIndexChanged);
			// 
			// btnSendReport
			// 
			btnSendReport.Location = new System.Drawing.Point(176, 276);
			btnSendReport.Name = "btnSendReport";
			btnSendReport.Size = new System.Drawing.Size(108, 23);
			btnSendReport.TabIndex = 4;
			btnSendReport.Text = "Send Report";
			btnSendReport.UseVisualStyleBackColor = true;
			btnSendReport.Click += new System.EventHandler(btnSendReport_Click);
			// 
			// btnCancel
			// 
			btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(290, 276);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(108, 23);
			btnCancel.TabIndex = 5;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			// 
			// lblEventInfo
			// 
			lblEventInfo.AutoSize = true;
			lblEventInfo.Location = new System.Drawing.Point(23, 28);
			lblEventInfo.Name = "lblEventInfo";
			lblEventInfo.Size = new System.Drawing.Size(0, 13);
			lblEventInfo.TabIndex = 6;
			// 
			// lblReportAs
			// 
			lblReportAs.AutoSize = true;
			lblReportAs.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			lblReportAs.Location = new System.Drawing.Point(7, 10);
			lblReportAs.Name = "lblReportAs";
			lblReportAs.Size = new System.Drawing.Size(66, 13);
			lblReportAs.TabIndex = 7;
			lblReportAs.Text = "Report as:";
			// 
			// tbxComment
			// 
			tbxComment.Location = new System.Drawing.Point(10, 74);
			tbxComment.Name = "tbxComment";
			tbxComment.Size = new System.Drawing.Size(386, 20);
			tbxComment.TabIndex = 8;
			tbxComment.TextChanged += new System.EventHandler(tbxComment_TextChanged);
			// 
			// lblComment
			// 
			lblComment.AutoSize = true;
			lblComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			lblComment.Location = new System.Drawing.Point(7, 58);
			lblComment.Name = "lblComment";
			lblComment.Size = new System.Drawing.Size(119, 13);
			lblComment.TabIndex = 9;
			lblComment.Text = "Comment (optional):";
			// 
			// lblDuration
			// 
			lblDuration.AutoSize = true;
			lblDuration.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			lblDuration.Location = new System.Drawing.Point(3, 7);
			lblDuration.Name = "lblDuration";
			lblDuration.Size = new System.Drawing.Size(59, 13);
			lblDuration.TabIndex = 10;
			lblDuration.Text = "Duration:";
			// 
			// tbxDuration
			// 
			tbxDuration.Location = new System.Drawing.Point(6, 23);
			tbxDuration.Name = "tbxDuration";
			tbxDuration.Size = new System.Drawing.Size(80, 20);
			tbxDuration.TabIndex = 11;
			tbxDuration.TextChanged += new System.EventHandler(tbxDuration_TextChanged);
			// 
			// lblSec
			// 
			lblSec.AutoSize = true;
			lblSec.Location = new System.Drawing.Point(89, 28);
			lblSec.Name = "lblSec";
			lblSec.Size = new System.Drawing.Size(24, 13);
			lblSec.TabIndex = 12;
			lblSec.Text = "sec";
			// 
			// pnlDuration
			// 
			pnlDuration.Controls.Add(lblDuration);
			pnlDuration.Controls.Add(lblSec);
			pnlDuration.Controls.Add(tbxDuration);
			pnlDuration.Location = new System.Drawing.Point(270, 3);
			pnlDuration.Name = "pnlDuration";
			pnlDuration.Size = new System.Drawing.Size(126, 64);
			pnlDuration.TabIndex = 13;
			// 
			// pnlDetails
			// 
			pnlDetails.Controls.Add(cbComment);
			pnlDetails.Controls.Add(lblReportAs);
			pnlDetails.Controls.Add(pnlDuration);
			pnlDetails.Controls.Add(cbReportStatus);
			pnlDetails.Controls.Add(lblComment);
			pnlDetails.Controls.Add(tbxComment);
			pnlDetails.Location = new System.Drawing.Point(2, 166);
			pnlDetails.Name = "pnlDetails";
			pnlDetails.Size = new System.Drawing.Size(407, 101);
			pnlDetails.TabIndex = 14;
			// 
			// btnPrefill
			// 
			btnPrefill.Location = new System.Drawing.Point(12, 276);
			btnPrefill.Name = "btnPrefill";
			btnPrefill.Size = new System.Drawing.Size(133, 23);
			btnPrefill.TabIndex = 15;
			btnPrefill.Text = "Prefill Report File";
			btnPrefill.UseVisualStyleBackColor = true;
			btnPrefill.Visible = false;
			btnPrefill.Click += new System.EventHandler(btnPrefill_Click);
			// 
			// cbComment
			// 
			cbComment.FormattingEnabled = true;
			cbComment.Items.AddRange(new object[] { "Clouded Out", "Technical Failure", "Provide Own Comment" });
			cbComment.Location = new System.Drawing.Point(10, 74);
			cbComment.Name = "cbComment";
			cbComment.Size = new System.Drawing.Size(386, 21);
			cbComment.TabIndex = 14;
			cbComment.SelectedIndexChanged += new System.EventHandler(cbComment_SelectedIndexChanged);
			// 
			// frmReportObservation
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(410, 311);
			Controls.Add(btnPrefill);
			Controls.Add(pnlDetails);
			Controls.Add(lblEventInfo);
			Controls.Add(btnCancel);
			Controls.Add(btnSendReport);
			Controls.Add(lblChooseStation);
			Controls.Add(lblEvent);
			Controls.Add(lvStations);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			Name = "frmReportObservation";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			Text = "Report Observation";
			pnlDuration.ResumeLayout(false);
			pnlDuration.PerformLayout();
			pnlDetails.ResumeLayout(false);
			pnlDetails.PerformLayout();
			ResumeLayout(false);
			PerformLayout();

		}

		#endregion
	}
}
