namespace OccultWatcher.Reports.TangraEvents
{
    partial class frmChooseTangraEvent
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "Yes",
            "2013-02-07 22h58m(0033).adv",
            "0",
            "",
            "",
            "AOTA v4.0.0.16",
            "12 Dec 2013"}, -1);
            this.lvReports = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader7 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.btnAOTAReport = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnAOTAEvent = new System.Windows.Forms.Button();
            this.btnAOTAXcorr = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lvReports
            // 
            this.lvReports.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader7,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5,
            this.columnHeader6});
            this.lvReports.Cursor = System.Windows.Forms.Cursors.Default;
            this.lvReports.FullRowSelect = true;
            this.lvReports.HideSelection = false;
            this.lvReports.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lvReports.Location = new System.Drawing.Point(12, 12);
            this.lvReports.Name = "lvReports";
            this.lvReports.Size = new System.Drawing.Size(651, 155);
            this.lvReports.TabIndex = 0;
            this.lvReports.UseCompatibleStateImageBehavior = false;
            this.lvReports.View = System.Windows.Forms.View.Details;
            this.lvReports.SelectedIndexChanged += new System.EventHandler(this.lvReports_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Miss";
            this.columnHeader1.Width = 40;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "File Name";
            this.columnHeader2.Width = 191;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "#";
            this.columnHeader7.Width = 20;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Event UT From";
            this.columnHeader3.Width = 100;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Event UT To";
            this.columnHeader4.Width = 100;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Analysed with";
            this.columnHeader5.Width = 100;
            // 
            // columnHeader6
            // 
            this.columnHeader6.Text = "Analysed On";
            this.columnHeader6.Width = 80;
            // 
            // btnAOTAReport
            // 
            this.btnAOTAReport.Location = new System.Drawing.Point(12, 173);
            this.btnAOTAReport.Name = "btnAOTAReport";
            this.btnAOTAReport.Size = new System.Drawing.Size(85, 23);
            this.btnAOTAReport.TabIndex = 1;
            this.btnAOTAReport.Text = "AOTA Report";
            this.btnAOTAReport.UseVisualStyleBackColor = true;
            this.btnAOTAReport.Click += new System.EventHandler(this.AOTADetailButtonClicked);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(566, 173);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(97, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Skip";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Enabled = false;
            this.btnOK.Location = new System.Drawing.Point(463, 173);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(97, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "Use Selected";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnAOTAEvent
            // 
            this.btnAOTAEvent.Location = new System.Drawing.Point(194, 173);
            this.btnAOTAEvent.Name = "btnAOTAEvent";
            this.btnAOTAEvent.Size = new System.Drawing.Size(85, 23);
            this.btnAOTAEvent.TabIndex = 4;
            this.btnAOTAEvent.Text = "AOTA Event";
            this.btnAOTAEvent.UseVisualStyleBackColor = true;
            this.btnAOTAEvent.Click += new System.EventHandler(this.AOTADetailButtonClicked);
            // 
            // btnAOTAXcorr
            // 
            this.btnAOTAXcorr.Location = new System.Drawing.Point(103, 173);
            this.btnAOTAXcorr.Name = "btnAOTAXcorr";
            this.btnAOTAXcorr.Size = new System.Drawing.Size(85, 23);
            this.btnAOTAXcorr.TabIndex = 5;
            this.btnAOTAXcorr.Text = "AOTA Xcorr";
            this.btnAOTAXcorr.UseVisualStyleBackColor = true;
            this.btnAOTAXcorr.Click += new System.EventHandler(this.AOTADetailButtonClicked);
            // 
            // btnDelete
            // 
            this.btnDelete.Image = global::OccultWatcher.Reports.Properties.Resources.Delete;
            this.btnDelete.Location = new System.Drawing.Point(299, 173);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(32, 23);
            this.btnDelete.TabIndex = 6;
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // frmChooseTangraEvent
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(675, 208);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnAOTAXcorr);
            this.Controls.Add(this.btnAOTAEvent);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnAOTAReport);
            this.Controls.Add(this.lvReports);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmChooseTangraEvent";
            this.Text = "Tangra Events - Select Event to Report";
            this.Load += new System.EventHandler(this.frmChooseTangraEvent_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListView lvReports;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.Button btnAOTAReport;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnAOTAEvent;
        private System.Windows.Forms.Button btnAOTAXcorr;
        private System.Windows.Forms.ColumnHeader columnHeader6;
        private System.Windows.Forms.ColumnHeader columnHeader7;
        private System.Windows.Forms.Button btnDelete;
    }
}
