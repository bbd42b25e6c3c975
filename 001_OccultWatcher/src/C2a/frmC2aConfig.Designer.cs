namespace OccultWatcher.C2a
{
	partial class frmC2aConfig : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmC2aConfig));
            this.lblFieldSize1 = new System.Windows.Forms.Label();
            this.txtFieldSizeX = new System.Windows.Forms.TextBox();
            this.lblC2awPath = new System.Windows.Forms.Label();
            this.txtC2awPath = new System.Windows.Forms.TextBox();
            this.lblFieldSize2 = new System.Windows.Forms.Label();
            this.txtFieldSizeY = new System.Windows.Forms.TextBox();
            this.lblFieldSize3 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.chkDisplayAsteroid = new System.Windows.Forms.CheckBox();
            this.chkHorizontalSymetry = new System.Windows.Forms.CheckBox();
            this.lblFieldSymetry = new System.Windows.Forms.Label();
            this.chkVerticalSymetry = new System.Windows.Forms.CheckBox();
            this.lblFieldRotation = new System.Windows.Forms.Label();
            this.txtFieldRotation = new System.Windows.Forms.TextBox();
            this.txtTimeBefore = new System.Windows.Forms.TextBox();
            this.lblTimeBefore1 = new System.Windows.Forms.Label();
            this.lblTimeBefore2 = new System.Windows.Forms.Label();
            this.butAbout = new System.Windows.Forms.Button();
            this.butLocateExec = new System.Windows.Forms.Button();
            this.chkSingleInstance = new System.Windows.Forms.CheckBox();
            this.lnkC2aWebSite = new System.Windows.Forms.LinkLabel();
            this.lnkOWWebSite = new System.Windows.Forms.LinkLabel();
            this.btnCancel = new System.Windows.Forms.Button();
            this.chkPrepointTrack = new System.Windows.Forms.CheckBox();
            this.lblMapType = new System.Windows.Forms.Label();
            this.optMapTypeEquatorial = new System.Windows.Forms.RadioButton();
            this.optMapTypeAltaz = new System.Windows.Forms.RadioButton();
            this.gbCatalog = new System.Windows.Forms.GroupBox();
            this.cmbForcedCatalog = new System.Windows.Forms.ComboBox();
            this.optCatalogForceNOMAD = new System.Windows.Forms.RadioButton();
            this.optCatalogForceSpecified = new System.Windows.Forms.RadioButton();
            this.optCatalogEvent = new System.Windows.Forms.RadioButton();
            this.chkLoadAsteroid = new System.Windows.Forms.CheckBox();
            this.gbCatalog.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblFieldSize1
            // 
            this.lblFieldSize1.Location = new System.Drawing.Point(4, 38);
            this.lblFieldSize1.Name = "lblFieldSize1";
            this.lblFieldSize1.Size = new System.Drawing.Size(122, 17);
            this.lblFieldSize1.TabIndex = 0;
            this.lblFieldSize1.Text = "Field Size:";
            this.lblFieldSize1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtFieldSizeX
            // 
            this.txtFieldSizeX.Location = new System.Drawing.Point(131, 35);
            this.txtFieldSizeX.Name = "txtFieldSizeX";
            this.txtFieldSizeX.Size = new System.Drawing.Size(66, 20);
            this.txtFieldSizeX.TabIndex = 3;
            // 
            // lblC2awPath
            // 
            this.lblC2awPath.Location = new System.Drawing.Point(-2, 12);
            this.lblC2awPath.Name = "lblC2awPath";
            this.lblC2awPath.Size = new System.Drawing.Size(128, 17);
            this.lblC2awPath.TabIndex = 2;
            this.lblC2awPath.Text = "C2A Path:";
            this.lblC2awPath.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtC2awPath
            // 
            this.txtC2awPath.Location = new System.Drawing.Point(131, 9);
            this.txtC2awPath.Name = "txtC2awPath";
            this.txtC2awPath.Size = new System.Drawing.Size(230, 20);
            this.txtC2awPath.TabIndex = 1;
            // 
            // lblFieldSize2
            // 
            this.lblFieldSize2.AutoSize = true;
            this.lblFieldSize2.Location = new System.Drawing.Point(203, 38);
            this.lblFieldSize2.Name = "lblFieldSize2";
            this.lblFieldSize2.Size = new System.Drawing.Size(28, 13);
            this.lblFieldSize2.TabIndex = 4;
            this.lblFieldSize2.Text = "°   x ";
            // 
            // txtFieldSizeY
            // 
            this.txtFieldSizeY.Location = new System.Drawing.Point(237, 35);
            this.txtFieldSizeY.Name = "txtFieldSizeY";
            this.txtFieldSizeY.Size = new System.Drawing.Size(66, 20);
            this.txtFieldSizeY.TabIndex = 4;
            // 
            // lblFieldSize3
            // 
            this.lblFieldSize3.AutoSize = true;
            this.lblFieldSize3.Location = new System.Drawing.Point(309, 38);
            this.lblFieldSize3.Name = "lblFieldSize3";
            this.lblFieldSize3.Size = new System.Drawing.Size(11, 13);
            this.lblFieldSize3.TabIndex = 6;
            this.lblFieldSize3.Text = "°";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(237, 415);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.butClose_Click);
            // 
            // chkDisplayAsteroid
            // 
            this.chkDisplayAsteroid.Location = new System.Drawing.Point(10, 162);
            this.chkDisplayAsteroid.Name = "chkDisplayAsteroid";
            this.chkDisplayAsteroid.Size = new System.Drawing.Size(379, 17);
            this.chkDisplayAsteroid.TabIndex = 11;
            this.chkDisplayAsteroid.Text = "Display Asteroid in the Field (requires asteroid orbital elements to be loaded)";
            this.chkDisplayAsteroid.UseVisualStyleBackColor = true;
            // 
            // chkHorizontalSymetry
            // 
            this.chkHorizontalSymetry.Location = new System.Drawing.Point(131, 88);
            this.chkHorizontalSymetry.Name = "chkHorizontalSymetry";
            this.chkHorizontalSymetry.Size = new System.Drawing.Size(121, 17);
            this.chkHorizontalSymetry.TabIndex = 7;
            this.chkHorizontalSymetry.Text = "Horizontal Symmetry";
            this.chkHorizontalSymetry.UseVisualStyleBackColor = true;
            // 
            // lblFieldSymetry
            // 
            this.lblFieldSymetry.Location = new System.Drawing.Point(12, 88);
            this.lblFieldSymetry.Name = "lblFieldSymetry";
            this.lblFieldSymetry.Size = new System.Drawing.Size(113, 17);
            this.lblFieldSymetry.TabIndex = 9;
            this.lblFieldSymetry.Text = "Field Symmetries:";
            this.lblFieldSymetry.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // chkVerticalSymetry
            // 
            this.chkVerticalSymetry.Location = new System.Drawing.Point(258, 88);
            this.chkVerticalSymetry.Name = "chkVerticalSymetry";
            this.chkVerticalSymetry.Size = new System.Drawing.Size(109, 17);
            this.chkVerticalSymetry.TabIndex = 8;
            this.chkVerticalSymetry.Text = "Vertical Symmetry";
            this.chkVerticalSymetry.UseVisualStyleBackColor = true;
            // 
            // lblFieldRotation
            // 
            this.lblFieldRotation.Location = new System.Drawing.Point(4, 113);
            this.lblFieldRotation.Name = "lblFieldRotation";
            this.lblFieldRotation.Size = new System.Drawing.Size(121, 17);
            this.lblFieldRotation.TabIndex = 11;
            this.lblFieldRotation.Text = "Field Rotation:";
            this.lblFieldRotation.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtFieldRotation
            // 
            this.txtFieldRotation.Location = new System.Drawing.Point(131, 110);
            this.txtFieldRotation.Name = "txtFieldRotation";
            this.txtFieldRotation.Size = new System.Drawing.Size(66, 20);
            this.txtFieldRotation.TabIndex = 9;
            // 
            // txtTimeBefore
            // 
            this.txtTimeBefore.Location = new System.Drawing.Point(131, 136);
            this.txtTimeBefore.Name = "txtTimeBefore";
            this.txtTimeBefore.Size = new System.Drawing.Size(41, 20);
            this.txtTimeBefore.TabIndex = 10;
            // 
            // lblTimeBefore1
            // 
            this.lblTimeBefore1.Location = new System.Drawing.Point(1, 139);
            this.lblTimeBefore1.Name = "lblTimeBefore1";
            this.lblTimeBefore1.Size = new System.Drawing.Size(128, 17);
            this.lblTimeBefore1.TabIndex = 14;
            this.lblTimeBefore1.Text = "Display the Field";
            this.lblTimeBefore1.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblTimeBefore2
            // 
            this.lblTimeBefore2.Location = new System.Drawing.Point(175, 139);
            this.lblTimeBefore2.Name = "lblTimeBefore2";
            this.lblTimeBefore2.Size = new System.Drawing.Size(214, 17);
            this.lblTimeBefore2.TabIndex = 15;
            this.lblTimeBefore2.Text = "Hours Before Occultation Event";
            // 
            // butAbout
            // 
            this.butAbout.Location = new System.Drawing.Point(12, 415);
            this.butAbout.Name = "butAbout";
            this.butAbout.Size = new System.Drawing.Size(75, 23);
            this.butAbout.TabIndex = 21;
            this.butAbout.Text = "About...";
            this.butAbout.UseVisualStyleBackColor = true;
            this.butAbout.Click += new System.EventHandler(this.butAbout_Click);
            // 
            // butLocateExec
            // 
            this.butLocateExec.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,  ((byte)(0)));
            this.butLocateExec.Location = new System.Drawing.Point(361, 9);
            this.butLocateExec.Name = "butLocateExec";
            this.butLocateExec.Size = new System.Drawing.Size(28, 20);
            this.butLocateExec.TabIndex = 2;
            this.butLocateExec.Text = "...";
            this.butLocateExec.UseVisualStyleBackColor = true;
            this.butLocateExec.Click += new System.EventHandler(this.butLocateExec_Click);
            // 
            // chkSingleInstance
            // 
            this.chkSingleInstance.Location = new System.Drawing.Point(10, 230);
            this.chkSingleInstance.Name = "chkSingleInstance";
            this.chkSingleInstance.Size = new System.Drawing.Size(373, 17);
            this.chkSingleInstance.TabIndex = 14;
            this.chkSingleInstance.Text = "Use a single instance of C2A when called from Occult Watcher";
            this.chkSingleInstance.UseVisualStyleBackColor = true;
            // 
            // lnkC2aWebSite
            // 
            this.lnkC2aWebSite.AutoSize = true;
            this.lnkC2aWebSite.Location = new System.Drawing.Point(9, 381);
            this.lnkC2aWebSite.Name = "lnkC2aWebSite";
            this.lnkC2aWebSite.Size = new System.Drawing.Size(109, 13);
            this.lnkC2aWebSite.TabIndex = 20;
            this.lnkC2aWebSite.TabStop = true;
            this.lnkC2aWebSite.Text = "Link to C2A Web Site";
            this.lnkC2aWebSite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkC2aWebSite_LinkClicked);
            // 
            // lnkOWWebSite
            // 
            this.lnkOWWebSite.AutoSize = true;
            this.lnkOWWebSite.Location = new System.Drawing.Point(9, 357);
            this.lnkOWWebSite.Name = "lnkOWWebSite";
            this.lnkOWWebSite.Size = new System.Drawing.Size(217, 13);
            this.lnkOWWebSite.TabIndex = 19;
            this.lnkOWWebSite.TabStop = true;
            this.lnkOWWebSite.Text = "Link to get help for setting up the C2A add-in";
            this.lnkOWWebSite.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkOWWebSite_LinkClicked);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(314, 415);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 22;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // chkPrepointTrack
            // 
            this.chkPrepointTrack.Location = new System.Drawing.Point(10, 207);
            this.chkPrepointTrack.Name = "chkPrepointTrack";
            this.chkPrepointTrack.Size = new System.Drawing.Size(379, 17);
            this.chkPrepointTrack.TabIndex = 13;
            this.chkPrepointTrack.Text = "Display Prepoint Track in the field map";
            this.chkPrepointTrack.UseVisualStyleBackColor = true;
            // 
            // lblMapType
            // 
            this.lblMapType.Location = new System.Drawing.Point(4, 64);
            this.lblMapType.Name = "lblMapType";
            this.lblMapType.Size = new System.Drawing.Size(122, 17);
            this.lblMapType.TabIndex = 17;
            this.lblMapType.Text = "Map Type:";
            this.lblMapType.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // optMapTypeEquatorial
            // 
            this.optMapTypeEquatorial.AutoSize = true;
            this.optMapTypeEquatorial.Location = new System.Drawing.Point(131, 64);
            this.optMapTypeEquatorial.Name = "optMapTypeEquatorial";
            this.optMapTypeEquatorial.Size = new System.Drawing.Size(72, 17);
            this.optMapTypeEquatorial.TabIndex = 5;
            this.optMapTypeEquatorial.TabStop = true;
            this.optMapTypeEquatorial.Text = "Equatorial";
            this.optMapTypeEquatorial.UseVisualStyleBackColor = true;
            this.optMapTypeEquatorial.CheckedChanged += new System.EventHandler(this.optMapTypeEquatorial_CheckedChanged);
            // 
            // optMapTypeAltaz
            // 
            this.optMapTypeAltaz.AutoSize = true;
            this.optMapTypeAltaz.Location = new System.Drawing.Point(220, 64);
            this.optMapTypeAltaz.Name = "optMapTypeAltaz";
            this.optMapTypeAltaz.Size = new System.Drawing.Size(73, 17);
            this.optMapTypeAltaz.TabIndex = 6;
            this.optMapTypeAltaz.TabStop = true;
            this.optMapTypeAltaz.Text = "Altazimuth";
            this.optMapTypeAltaz.UseVisualStyleBackColor = true;
            this.optMapTypeAltaz.CheckedChanged += new System.EventHandler(this.optMapTypeAltaz_CheckedChanged);
            // 
            // gbCatalog
            // 
            this.gbCatalog.Controls.Add(this.cmbForcedCatalog);
            this.gbCatalog.Controls.Add(this.optCatalogForceNOMAD);
            this.gbCatalog.Controls.Add(this.optCatalogForceSpecified);
            this.gbCatalog.Controls.Add(this.optCatalogEvent);
            this.gbCatalog.Location = new System.Drawing.Point(10, 254);
            this.gbCatalog.Name = "gbCatalog";
            this.gbCatalog.Size = new System.Drawing.Size(379, 89);
            this.gbCatalog.TabIndex = 18;
            this.gbCatalog.TabStop = false;
            this.gbCatalog.Text = "Catalog to be Used in C2A Display";
            // 
            // cmbForcedCatalog
            // 
            this.cmbForcedCatalog.FormattingEnabled = true;
            this.cmbForcedCatalog.Items.AddRange(new object[] {
            "SAO",
            "Hipparcos",
            "Guide Star",
            "Tycho-2",
            "USNO-SA1.0",
            "USNO-A2.0",
            "USNO-B1.0",
            "NOMAD",
            "UCAC1",
            "UCAC2",
            "UCAC3"});
            this.cmbForcedCatalog.Location = new System.Drawing.Point(121, 41);
            this.cmbForcedCatalog.Name = "cmbForcedCatalog";
            this.cmbForcedCatalog.Size = new System.Drawing.Size(100, 21);
            this.cmbForcedCatalog.TabIndex = 17;
            // 
            // optCatalogForceNOMAD
            // 
            this.optCatalogForceNOMAD.AutoSize = true;
            this.optCatalogForceNOMAD.Location = new System.Drawing.Point(6, 65);
            this.optCatalogForceNOMAD.Name = "optCatalogForceNOMAD";
            this.optCatalogForceNOMAD.Size = new System.Drawing.Size(361, 17);
            this.optCatalogForceNOMAD.TabIndex = 18;
            this.optCatalogForceNOMAD.TabStop = true;
            this.optCatalogForceNOMAD.Text = "Force NOMAD catalog except when UCAC3 is referenced by the event";
            this.optCatalogForceNOMAD.UseVisualStyleBackColor = true;
            // 
            // optCatalogForceSpecified
            // 
            this.optCatalogForceSpecified.AutoSize = true;
            this.optCatalogForceSpecified.Location = new System.Drawing.Point(6, 42);
            this.optCatalogForceSpecified.Name = "optCatalogForceSpecified";
            this.optCatalogForceSpecified.Size = new System.Drawing.Size(110, 17);
            this.optCatalogForceSpecified.TabIndex = 16;
            this.optCatalogForceSpecified.TabStop = true;
            this.optCatalogForceSpecified.Text = "Force star catalog";
            this.optCatalogForceSpecified.UseVisualStyleBackColor = true;
            // 
            // optCatalogEvent
            // 
            this.optCatalogEvent.AutoSize = true;
            this.optCatalogEvent.Location = new System.Drawing.Point(6, 19);
            this.optCatalogEvent.Name = "optCatalogEvent";
            this.optCatalogEvent.Size = new System.Drawing.Size(191, 17);
            this.optCatalogEvent.TabIndex = 15;
            this.optCatalogEvent.TabStop = true;
            this.optCatalogEvent.Text = "Use the star catalog from the event";
            this.optCatalogEvent.UseVisualStyleBackColor = true;
            // 
            // chkLoadAsteroid
            // 
            this.chkLoadAsteroid.AutoSize = true;
            this.chkLoadAsteroid.Location = new System.Drawing.Point(10, 184);
            this.chkLoadAsteroid.Name = "chkLoadAsteroid";
            this.chkLoadAsteroid.Size = new System.Drawing.Size(342, 17);
            this.chkLoadAsteroid.TabIndex = 12;
            this.chkLoadAsteroid.Text = "Automatically load asteroid orbital elements from local Astorb.dat file";
            this.chkLoadAsteroid.UseVisualStyleBackColor = true;
            // 
            // frmC2aConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(395, 445);
            this.Controls.Add(this.chkLoadAsteroid);
            this.Controls.Add(this.gbCatalog);
            this.Controls.Add(this.optMapTypeAltaz);
            this.Controls.Add(this.optMapTypeEquatorial);
            this.Controls.Add(this.lblMapType);
            this.Controls.Add(this.chkPrepointTrack);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lnkOWWebSite);
            this.Controls.Add(this.lnkC2aWebSite);
            this.Controls.Add(this.chkSingleInstance);
            this.Controls.Add(this.butLocateExec);
            this.Controls.Add(this.butAbout);
            this.Controls.Add(this.lblTimeBefore2);
            this.Controls.Add(this.lblTimeBefore1);
            this.Controls.Add(this.txtTimeBefore);
            this.Controls.Add(this.txtFieldRotation);
            this.Controls.Add(this.lblFieldRotation);
            this.Controls.Add(this.chkVerticalSymetry);
            this.Controls.Add(this.lblFieldSymetry);
            this.Controls.Add(this.chkHorizontalSymetry);
            this.Controls.Add(this.chkDisplayAsteroid);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblFieldSize3);
            this.Controls.Add(this.txtFieldSizeY);
            this.Controls.Add(this.lblFieldSize2);
            this.Controls.Add(this.txtC2awPath);
            this.Controls.Add(this.lblC2awPath);
            this.Controls.Add(this.txtFieldSizeX);
            this.Controls.Add(this.lblFieldSize1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmC2aConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "C2A Add-in Configuration";
            this.Load += new System.EventHandler(this.frmC2aConfig_Load);
            this.gbCatalog.ResumeLayout(false);
            this.gbCatalog.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		private System.Windows.Forms.Label lblFieldSize1;
		internal System.Windows.Forms.TextBox txtFieldSizeX;
		private System.Windows.Forms.Label lblC2awPath;
		internal System.Windows.Forms.TextBox txtC2awPath;
		private System.Windows.Forms.Label lblFieldSize2;
		internal System.Windows.Forms.TextBox txtFieldSizeY;
		private System.Windows.Forms.Label lblFieldSize3;
		private System.Windows.Forms.Button btnOK;
		internal System.Windows.Forms.CheckBox chkDisplayAsteroid;
		private System.Windows.Forms.Label lblFieldSymetry;
		private System.Windows.Forms.Label lblFieldRotation;
		internal System.Windows.Forms.TextBox txtFieldRotation;
		internal System.Windows.Forms.TextBox txtTimeBefore;
		private System.Windows.Forms.Label lblTimeBefore1;
		private System.Windows.Forms.Label lblTimeBefore2;
        internal System.Windows.Forms.CheckBox chkHorizontalSymetry;
		internal System.Windows.Forms.CheckBox chkVerticalSymetry;
		private System.Windows.Forms.Button butAbout;
		private System.Windows.Forms.Button butLocateExec;
		internal System.Windows.Forms.CheckBox chkSingleInstance;
		private System.Windows.Forms.LinkLabel lnkC2aWebSite;
		private System.Windows.Forms.LinkLabel lnkOWWebSite;
		private System.Windows.Forms.Button btnCancel;
		internal System.Windows.Forms.CheckBox chkPrepointTrack;
        private System.Windows.Forms.Label lblMapType;
        private System.Windows.Forms.RadioButton optMapTypeEquatorial;
        private System.Windows.Forms.RadioButton optMapTypeAltaz;
        private System.Windows.Forms.GroupBox gbCatalog;
        private System.Windows.Forms.RadioButton optCatalogForceNOMAD;
        private System.Windows.Forms.RadioButton optCatalogForceSpecified;
        private System.Windows.Forms.RadioButton optCatalogEvent;
        private System.Windows.Forms.ComboBox cmbForcedCatalog;
        private System.Windows.Forms.CheckBox chkLoadAsteroid;
    }

}
