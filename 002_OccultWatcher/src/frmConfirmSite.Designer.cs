namespace OccultWatcher
{
    partial class frmConfirmSite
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.lblSiteName = new System.Windows.Forms.Label();
            this.tbxSiteName = new System.Windows.Forms.TextBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblMethod = new System.Windows.Forms.Label();
            this.lblTiming = new System.Windows.Forms.Label();
            this.cbMethod = new System.Windows.Forms.ComboBox();
            this.cbTiming = new System.Windows.Forms.ComboBox();
            this.lblDistance = new System.Windows.Forms.Label();
            this.lblDistanceValue = new System.Windows.Forms.Label();
            this.lblOccTitle = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblFeed = new System.Windows.Forms.Label();
            this.lblFeedValue = new System.Windows.Forms.Label();
            this.lblSiteLocation = new System.Windows.Forms.Label();
            this.lblSiteLocationValue = new System.Windows.Forms.Label();
            this.lblEvent = new System.Windows.Forms.Label();
            this.pnlFixedLocation = new System.Windows.Forms.Panel();
            this.pnlUserLocation = new System.Windows.Forms.Panel();
            this.tbxLatitude = new System.Windows.Forms.TextBox();
            this.lblSiteLatitude = new System.Windows.Forms.Label();
            this.tbxLongitude = new System.Windows.Forms.TextBox();
            this.lblSiteLongitude = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.pnlFixedLocation.SuspendLayout();
            this.pnlUserLocation.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(207, 210);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(85, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // lblSiteName
            // 
            this.lblSiteName.AutoSize = true;
            this.lblSiteName.Location = new System.Drawing.Point(6, 16);
            this.lblSiteName.Name = "lblSiteName";
            this.lblSiteName.Size = new System.Drawing.Size(56, 13);
            this.lblSiteName.TabIndex = 1;
            this.lblSiteName.Text = "Site Name";
            // 
            // tbxSiteName
            // 
            this.tbxSiteName.Location = new System.Drawing.Point(9, 32);
            this.tbxSiteName.Name = "tbxSiteName";
            this.tbxSiteName.Size = new System.Drawing.Size(176, 20);
            this.tbxSiteName.TabIndex = 2;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(307, 210);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // lblMethod
            // 
            this.lblMethod.AutoSize = true;
            this.lblMethod.Location = new System.Drawing.Point(191, 16);
            this.lblMethod.Name = "lblMethod";
            this.lblMethod.Size = new System.Drawing.Size(43, 13);
            this.lblMethod.TabIndex = 4;
            this.lblMethod.Text = "Method";
            // 
            // lblTiming
            // 
            this.lblTiming.AutoSize = true;
            this.lblTiming.Location = new System.Drawing.Point(191, 65);
            this.lblTiming.Name = "lblTiming";
            this.lblTiming.Size = new System.Drawing.Size(38, 13);
            this.lblTiming.TabIndex = 6;
            this.lblTiming.Text = "Timing";
            // 
            // cbMethod
            // 
            this.cbMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMethod.FormattingEnabled = true;
            this.cbMethod.Location = new System.Drawing.Point(194, 32);
            this.cbMethod.Name = "cbMethod";
            this.cbMethod.Size = new System.Drawing.Size(176, 21);
            this.cbMethod.TabIndex = 9;
            this.cbMethod.SelectedIndexChanged += new System.EventHandler(this.cbMethod_SelectedIndexChanged);
            // 
            // cbTiming
            // 
            this.cbTiming.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTiming.FormattingEnabled = true;
            this.cbTiming.Location = new System.Drawing.Point(194, 81);
            this.cbTiming.Name = "cbTiming";
            this.cbTiming.Size = new System.Drawing.Size(176, 21);
            this.cbTiming.TabIndex = 10;
            this.cbTiming.SelectedIndexChanged += new System.EventHandler(this.cbTiming_SelectedIndexChanged);
            // 
            // lblDistance
            // 
            this.lblDistance.AutoSize = true;
            this.lblDistance.Location = new System.Drawing.Point(6, 65);
            this.lblDistance.Name = "lblDistance";
            this.lblDistance.Size = new System.Drawing.Size(49, 13);
            this.lblDistance.TabIndex = 11;
            this.lblDistance.Text = "Distance";
            // 
            // lblDistanceValue
            // 
            this.lblDistanceValue.AutoSize = true;
            this.lblDistanceValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblDistanceValue.Location = new System.Drawing.Point(6, 89);
            this.lblDistanceValue.Name = "lblDistanceValue";
            this.lblDistanceValue.Size = new System.Drawing.Size(0, 13);
            this.lblDistanceValue.TabIndex = 12;
            // 
            // lblOccTitle
            // 
            this.lblOccTitle.AutoSize = true;
            this.lblOccTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblOccTitle.Location = new System.Drawing.Point(61, 9);
            this.lblOccTitle.Name = "lblOccTitle";
            this.lblOccTitle.Size = new System.Drawing.Size(0, 13);
            this.lblOccTitle.TabIndex = 13;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblSiteName);
            this.groupBox1.Controls.Add(this.tbxSiteName);
            this.groupBox1.Controls.Add(this.lblDistanceValue);
            this.groupBox1.Controls.Add(this.lblMethod);
            this.groupBox1.Controls.Add(this.lblDistance);
            this.groupBox1.Controls.Add(this.lblTiming);
            this.groupBox1.Controls.Add(this.cbTiming);
            this.groupBox1.Controls.Add(this.cbMethod);
            this.groupBox1.Location = new System.Drawing.Point(12, 86);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(379, 111);
            this.groupBox1.TabIndex = 14;
            this.groupBox1.TabStop = false;
            // 
            // lblFeed
            // 
            this.lblFeed.AutoSize = true;
            this.lblFeed.Location = new System.Drawing.Point(9, 33);
            this.lblFeed.Name = "lblFeed";
            this.lblFeed.Size = new System.Drawing.Size(34, 13);
            this.lblFeed.TabIndex = 15;
            this.lblFeed.Text = "Feed:";
            // 
            // lblFeedValue
            // 
            this.lblFeedValue.AutoSize = true;
            this.lblFeedValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblFeedValue.Location = new System.Drawing.Point(61, 33);
            this.lblFeedValue.Name = "lblFeedValue";
            this.lblFeedValue.Size = new System.Drawing.Size(0, 13);
            this.lblFeedValue.TabIndex = 16;
            // 
            // lblSiteLocation
            // 
            this.lblSiteLocation.AutoSize = true;
            this.lblSiteLocation.Location = new System.Drawing.Point(8, 10);
            this.lblSiteLocation.Name = "lblSiteLocation";
            this.lblSiteLocation.Size = new System.Drawing.Size(70, 13);
            this.lblSiteLocation.TabIndex = 17;
            this.lblSiteLocation.Text = "Site Locaton:";
            // 
            // lblSiteLocationValue
            // 
            this.lblSiteLocationValue.AutoSize = true;
            this.lblSiteLocationValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSiteLocationValue.Location = new System.Drawing.Point(79, 10);
            this.lblSiteLocationValue.Name = "lblSiteLocationValue";
            this.lblSiteLocationValue.Size = new System.Drawing.Size(0, 13);
            this.lblSiteLocationValue.TabIndex = 18;
            // 
            // lblEvent
            // 
            this.lblEvent.AutoSize = true;
            this.lblEvent.Location = new System.Drawing.Point(9, 9);
            this.lblEvent.Name = "lblEvent";
            this.lblEvent.Size = new System.Drawing.Size(38, 13);
            this.lblEvent.TabIndex = 19;
            this.lblEvent.Text = "Event:";
            // 
            // pnlFixedLocation
            // 
            this.pnlFixedLocation.Controls.Add(this.lblSiteLocationValue);
            this.pnlFixedLocation.Controls.Add(this.lblSiteLocation);
            this.pnlFixedLocation.Location = new System.Drawing.Point(1, 49);
            this.pnlFixedLocation.Name = "pnlFixedLocation";
            this.pnlFixedLocation.Size = new System.Drawing.Size(399, 31);
            this.pnlFixedLocation.TabIndex = 20;
            // 
            // pnlUserLocation
            // 
            this.pnlUserLocation.Controls.Add(this.tbxLatitude);
            this.pnlUserLocation.Controls.Add(this.lblSiteLatitude);
            this.pnlUserLocation.Controls.Add(this.tbxLongitude);
            this.pnlUserLocation.Controls.Add(this.lblSiteLongitude);
            this.pnlUserLocation.Location = new System.Drawing.Point(1, 47);
            this.pnlUserLocation.Name = "pnlUserLocation";
            this.pnlUserLocation.Size = new System.Drawing.Size(399, 31);
            this.pnlUserLocation.TabIndex = 21;
            // 
            // tbxLatitude
            // 
            this.tbxLatitude.Location = new System.Drawing.Point(278, 8);
            this.tbxLatitude.Name = "tbxLatitude";
            this.tbxLatitude.Size = new System.Drawing.Size(109, 20);
            this.tbxLatitude.TabIndex = 21;
            // 
            // lblSiteLatitude
            // 
            this.lblSiteLatitude.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSiteLatitude.Location = new System.Drawing.Point(202, 11);
            this.lblSiteLatitude.Name = "lblSiteLatitude";
            this.lblSiteLatitude.Size = new System.Drawing.Size(78, 13);
            this.lblSiteLatitude.TabIndex = 20;
            this.lblSiteLatitude.Text = "Site Latitude:";
            this.lblSiteLatitude.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tbxLongitude
            // 
            this.tbxLongitude.Location = new System.Drawing.Point(85, 8);
            this.tbxLongitude.Name = "tbxLongitude";
            this.tbxLongitude.Size = new System.Drawing.Size(111, 20);
            this.tbxLongitude.TabIndex = 19;
            // 
            // lblSiteLongitude
            // 
            this.lblSiteLongitude.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lblSiteLongitude.AutoSize = true;
            this.lblSiteLongitude.Location = new System.Drawing.Point(8, 11);
            this.lblSiteLongitude.Name = "lblSiteLongitude";
            this.lblSiteLongitude.Size = new System.Drawing.Size(78, 13);
            this.lblSiteLongitude.TabIndex = 17;
            this.lblSiteLongitude.Text = "Site Longitude:";
            this.lblSiteLongitude.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // frmConfirmSite
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(404, 241);
            this.Controls.Add(this.pnlUserLocation);
            this.Controls.Add(this.lblEvent);
            this.Controls.Add(this.lblFeedValue);
            this.Controls.Add(this.lblFeed);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblOccTitle);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.pnlFixedLocation);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmConfirmSite";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Confirm Site Submition";
            this.Load += new System.EventHandler(this.frmConfirmSite_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.pnlFixedLocation.ResumeLayout(false);
            this.pnlFixedLocation.PerformLayout();
            this.pnlUserLocation.ResumeLayout(false);
            this.pnlUserLocation.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Label lblSiteName;
        protected internal System.Windows.Forms.TextBox tbxSiteName;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblMethod;
        private System.Windows.Forms.Label lblTiming;
        private System.Windows.Forms.ComboBox cbMethod;
        private System.Windows.Forms.ComboBox cbTiming;
        private System.Windows.Forms.Label lblDistance;
        private System.Windows.Forms.Label lblDistanceValue;
        private System.Windows.Forms.Label lblOccTitle;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblFeed;
        private System.Windows.Forms.Label lblFeedValue;
        private System.Windows.Forms.Label lblSiteLocation;
        private System.Windows.Forms.Label lblSiteLocationValue;
        private System.Windows.Forms.Label lblEvent;
        private System.Windows.Forms.Panel pnlFixedLocation;
        private System.Windows.Forms.Panel pnlUserLocation;
        private System.Windows.Forms.TextBox tbxLatitude;
        private System.Windows.Forms.Label lblSiteLatitude;
        private System.Windows.Forms.TextBox tbxLongitude;
        private System.Windows.Forms.Label lblSiteLongitude;
    }
}
