namespace OccultWatcher.AdvancedSettings
{
	partial class ucInstrumentalMagnitudes
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cbxSupportedCameras = new System.Windows.Forms.ComboBox();
			this.lblInstrCameraDescr = new System.Windows.Forms.Label();
			this.lblCameraModel = new System.Windows.Forms.Label();
			this.llblTransformMoreInfo = new System.Windows.Forms.LinkLabel();
			this.cbxEnableQuickDropdown = new System.Windows.Forms.CheckBox();
			this.lblQuickChangeDescr = new System.Windows.Forms.Label();
			this.lblCalculatedValuesNote = new System.Windows.Forms.Label();
			this.pnlLocalUCAC4Path = new System.Windows.Forms.Panel();
			this.tbxUCAC4Location = new System.Windows.Forms.TextBox();
			this.btnBrowseForFolder = new System.Windows.Forms.Button();
			this.lblAcquiringMagnitudes = new System.Windows.Forms.Label();
			this.rbOnline = new System.Windows.Forms.RadioButton();
			this.rbLocalUCAC4 = new System.Windows.Forms.RadioButton();
			this.pnlInstrMagCompDetails = new System.Windows.Forms.Panel();
			this.cbxProvideMagsToAddins = new System.Windows.Forms.CheckBox();
			this.lblProvideMagsToAddins = new System.Windows.Forms.Label();
			this.lblLimitingMagWarning = new System.Windows.Forms.Label();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.pnlLocalUCAC4Path.SuspendLayout();
			this.pnlInstrMagCompDetails.SuspendLayout();
			this.SuspendLayout();
			// 
			// cbxSupportedCameras
			// 
			this.cbxSupportedCameras.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbxSupportedCameras.FormattingEnabled = true;
			this.cbxSupportedCameras.Items.AddRange(new object[] {
			"",
			"Flea3 (ICX414)",
			"PC164-EX2",
			"WAT-120N+",
			"WAT-902H",
			"WAT-910HX"});
			this.cbxSupportedCameras.Location = new System.Drawing.Point(8, 55);
			this.cbxSupportedCameras.Name = "cbxSupportedCameras";
			this.cbxSupportedCameras.Size = new System.Drawing.Size(234, 21);
			this.cbxSupportedCameras.TabIndex = 0;
			this.cbxSupportedCameras.SelectedIndexChanged += new System.EventHandler(this.cbxSupportedCameras_SelectedIndexChanged);
			// 
			// lblInstrCameraDescr
			// 
			this.lblInstrCameraDescr.Location = new System.Drawing.Point(5, 25);
			this.lblInstrCameraDescr.Name = "lblInstrCameraDescr";
			this.lblInstrCameraDescr.Size = new System.Drawing.Size(360, 27);
			this.lblInstrCameraDescr.TabIndex = 1;
			this.lblInstrCameraDescr.Text = "Calculate instrumental magnitudes and instrumental magnitude drops for the follow" +
				"ing camera model:";
			// 
			// lblCameraModel
			// 
			this.lblCameraModel.AutoSize = true;
			this.lblCameraModel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lblCameraModel.Location = new System.Drawing.Point(5, 5);
			this.lblCameraModel.Name = "lblCameraModel";
			this.lblCameraModel.Size = new System.Drawing.Size(87, 13);
			this.lblCameraModel.TabIndex = 2;
			this.lblCameraModel.Text = "Camera Model";
			// 
			// llblTransformMoreInfo
			// 
			this.llblTransformMoreInfo.AutoSize = true;
			this.llblTransformMoreInfo.Location = new System.Drawing.Point(6, 81);
			this.llblTransformMoreInfo.Name = "llblTransformMoreInfo";
			this.llblTransformMoreInfo.Size = new System.Drawing.Size(215, 13);
			this.llblTransformMoreInfo.TabIndex = 18;
			this.llblTransformMoreInfo.TabStop = true;
			this.llblTransformMoreInfo.Text = "Transformations for WAT-910HX - More Info";
			this.llblTransformMoreInfo.Visible = false;
			this.llblTransformMoreInfo.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llblTransformMoreInfo_LinkClicked);
			// 
			// cbxEnableQuickDropdown
			// 
			this.cbxEnableQuickDropdown.AutoSize = true;
			this.cbxEnableQuickDropdown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbxEnableQuickDropdown.Location = new System.Drawing.Point(6, 198);
			this.cbxEnableQuickDropdown.Name = "cbxEnableQuickDropdown";
			this.cbxEnableQuickDropdown.Size = new System.Drawing.Size(140, 17);
			this.cbxEnableQuickDropdown.TabIndex = 20;
			this.cbxEnableQuickDropdown.Text = "Allow Quick Change";
			this.cbxEnableQuickDropdown.UseVisualStyleBackColor = true;
			// 
			// lblQuickChangeDescr
			// 
			this.lblQuickChangeDescr.Location = new System.Drawing.Point(5, 219);
			this.lblQuickChangeDescr.Name = "lblQuickChangeDescr";
			this.lblQuickChangeDescr.Size = new System.Drawing.Size(359, 42);
			this.lblQuickChangeDescr.TabIndex = 19;
			this.lblQuickChangeDescr.Text = "Display a camera model drop down list on the status bar allowing to change quickl" +
				"y the currently selected camera model.";
			// 
			// lblCalculatedValuesNote
			// 
			this.lblCalculatedValuesNote.Location = new System.Drawing.Point(3, 118);
			this.lblCalculatedValuesNote.Name = "lblCalculatedValuesNote";
			this.lblCalculatedValuesNote.Size = new System.Drawing.Size(360, 27);
			this.lblCalculatedValuesNote.TabIndex = 21;
			this.lblCalculatedValuesNote.Text = "The calculated values will be displayed on the event details panel.";
			// 
			// pnlLocalUCAC4Path
			// 
			this.pnlLocalUCAC4Path.Controls.Add(this.tbxUCAC4Location);
			this.pnlLocalUCAC4Path.Controls.Add(this.btnBrowseForFolder);
			this.pnlLocalUCAC4Path.Enabled = false;
			this.pnlLocalUCAC4Path.Location = new System.Drawing.Point(50, 73);
			this.pnlLocalUCAC4Path.Name = "pnlLocalUCAC4Path";
			this.pnlLocalUCAC4Path.Size = new System.Drawing.Size(316, 29);
			this.pnlLocalUCAC4Path.TabIndex = 18;
			// 
			// tbxUCAC4Location
			// 
			this.tbxUCAC4Location.Location = new System.Drawing.Point(3, 3);
			this.tbxUCAC4Location.Name = "tbxUCAC4Location";
			this.tbxUCAC4Location.Size = new System.Drawing.Size(248, 20);
			this.tbxUCAC4Location.TabIndex = 26;
			// 
			// btnBrowseForFolder
			// 
			this.btnBrowseForFolder.Location = new System.Drawing.Point(257, 2);
			this.btnBrowseForFolder.Name = "btnBrowseForFolder";
			this.btnBrowseForFolder.Size = new System.Drawing.Size(30, 23);
			this.btnBrowseForFolder.TabIndex = 27;
			this.btnBrowseForFolder.Text = "...";
			this.btnBrowseForFolder.UseVisualStyleBackColor = true;
			this.btnBrowseForFolder.Click += new System.EventHandler(this.btnBrowseForFolder_Click);
			// 
			// lblAcquiringMagnitudes
			// 
			this.lblAcquiringMagnitudes.Location = new System.Drawing.Point(3, 9);
			this.lblAcquiringMagnitudes.Name = "lblAcquiringMagnitudes";
			this.lblAcquiringMagnitudes.Size = new System.Drawing.Size(360, 18);
			this.lblAcquiringMagnitudes.TabIndex = 23;
			this.lblAcquiringMagnitudes.Text = "Acquiring the colour magnitudes of the star from:";
			// 
			// rbOnline
			// 
			this.rbOnline.AutoSize = true;
			this.rbOnline.Checked = true;
			this.rbOnline.Location = new System.Drawing.Point(35, 30);
			this.rbOnline.Name = "rbOnline";
			this.rbOnline.Size = new System.Drawing.Size(92, 17);
			this.rbOnline.TabIndex = 24;
			this.rbOnline.TabStop = true;
			this.rbOnline.Text = "VizieR (online)";
			this.rbOnline.UseVisualStyleBackColor = true;
			// 
			// rbLocalUCAC4
			// 
			this.rbLocalUCAC4.AutoSize = true;
			this.rbLocalUCAC4.Location = new System.Drawing.Point(35, 53);
			this.rbLocalUCAC4.Name = "rbLocalUCAC4";
			this.rbLocalUCAC4.Size = new System.Drawing.Size(189, 17);
			this.rbLocalUCAC4.TabIndex = 25;
			this.rbLocalUCAC4.Text = "Local UCAC4 catalogue located at";
			this.rbLocalUCAC4.UseVisualStyleBackColor = true;
			this.rbLocalUCAC4.CheckedChanged += new System.EventHandler(this.rbLocalUCAC4_CheckedChanged);
			// 
			// pnlInstrMagCompDetails
			// 
			this.pnlInstrMagCompDetails.Controls.Add(this.cbxProvideMagsToAddins);
			this.pnlInstrMagCompDetails.Controls.Add(this.lblProvideMagsToAddins);
			this.pnlInstrMagCompDetails.Controls.Add(this.lblLimitingMagWarning);
			this.pnlInstrMagCompDetails.Controls.Add(this.cbxEnableQuickDropdown);
			this.pnlInstrMagCompDetails.Controls.Add(this.lblQuickChangeDescr);
			this.pnlInstrMagCompDetails.Controls.Add(this.lblAcquiringMagnitudes);
			this.pnlInstrMagCompDetails.Controls.Add(this.lblCalculatedValuesNote);
			this.pnlInstrMagCompDetails.Controls.Add(this.pnlLocalUCAC4Path);
			this.pnlInstrMagCompDetails.Controls.Add(this.rbOnline);
			this.pnlInstrMagCompDetails.Controls.Add(this.rbLocalUCAC4);
			this.pnlInstrMagCompDetails.Enabled = false;
			this.pnlInstrMagCompDetails.Location = new System.Drawing.Point(3, 97);
			this.pnlInstrMagCompDetails.Name = "pnlInstrMagCompDetails";
			this.pnlInstrMagCompDetails.Size = new System.Drawing.Size(403, 338);
			this.pnlInstrMagCompDetails.TabIndex = 30;
			// 
			// cbxProvideMagsToAddins
			// 
			this.cbxProvideMagsToAddins.AutoSize = true;
			this.cbxProvideMagsToAddins.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cbxProvideMagsToAddins.Location = new System.Drawing.Point(5, 264);
			this.cbxProvideMagsToAddins.Name = "cbxProvideMagsToAddins";
			this.cbxProvideMagsToAddins.Size = new System.Drawing.Size(137, 17);
			this.cbxProvideMagsToAddins.TabIndex = 28;
			this.cbxProvideMagsToAddins.Text = "Enabled for Add-ins";
			this.cbxProvideMagsToAddins.UseVisualStyleBackColor = true;
			// 
			// lblProvideMagsToAddins
			// 
			this.lblProvideMagsToAddins.Location = new System.Drawing.Point(4, 285);
			this.lblProvideMagsToAddins.Name = "lblProvideMagsToAddins";
			this.lblProvideMagsToAddins.Size = new System.Drawing.Size(359, 42);
			this.lblProvideMagsToAddins.TabIndex = 27;
			this.lblProvideMagsToAddins.Text = "Add-ins that make use of combined magnitudes and magnitude drops (such as the C2A" +
				" Add-in) will be given instrumental magnitudes.";
			// 
			// lblLimitingMagWarning
			// 
			this.lblLimitingMagWarning.ForeColor = System.Drawing.Color.Red;
			this.lblLimitingMagWarning.Location = new System.Drawing.Point(5, 144);
			this.lblLimitingMagWarning.Name = "lblLimitingMagWarning";
			this.lblLimitingMagWarning.Size = new System.Drawing.Size(359, 50);
			this.lblLimitingMagWarning.TabIndex = 26;
			this.lblLimitingMagWarning.Text = "NOTE: The real limiting magnitude of what can be reliably observed as occultation" +
				" is at least 1 magnitude brighter than the limiting magnitude of your video rec" +
				"ord.";
			// 
			// ucInstrumentalMagnitudes
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pnlInstrMagCompDetails);
			this.Controls.Add(this.llblTransformMoreInfo);
			this.Controls.Add(this.lblCameraModel);
			this.Controls.Add(this.lblInstrCameraDescr);
			this.Controls.Add(this.cbxSupportedCameras);
			this.Name = "ucInstrumentalMagnitudes";
			this.Size = new System.Drawing.Size(427, 450);
			this.pnlLocalUCAC4Path.ResumeLayout(false);
			this.pnlLocalUCAC4Path.PerformLayout();
			this.pnlInstrMagCompDetails.ResumeLayout(false);
			this.pnlInstrMagCompDetails.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
