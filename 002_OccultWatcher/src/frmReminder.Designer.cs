namespace OccultWatcher
{
    partial class frmReminder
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmReminder));
            this.lblEventInfo = new System.Windows.Forms.Label();
            this.lblEventTime = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblEventTimeData = new System.Windows.Forms.Label();
            this.lvEvents = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.btnSettings = new System.Windows.Forms.Button();
            this.btnDismiss = new System.Windows.Forms.Button();
            this.btnSnooze = new System.Windows.Forms.Button();
            this.cbxNewRemiderTime = new System.Windows.Forms.ComboBox();
            this.lblSnoozeInfo = new System.Windows.Forms.Label();
            this.btnViewEvent = new System.Windows.Forms.Button();
            this.lblStationData = new System.Windows.Forms.Label();
            this.lblStation = new System.Windows.Forms.Label();
            this.colClouds = new System.Windows.Forms.ColumnHeader();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblEventInfo
            // 
            this.lblEventInfo.AutoSize = true;
            this.lblEventInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEventInfo.Location = new System.Drawing.Point(39, 9);
            this.lblEventInfo.Name = "lblEventInfo";
            this.lblEventInfo.Size = new System.Drawing.Size(0, 13);
            this.lblEventInfo.TabIndex = 0;
            // 
            // lblEventTime
            // 
            this.lblEventTime.AllowDrop = true;
            this.lblEventTime.Location = new System.Drawing.Point(12, 35);
            this.lblEventTime.Name = "lblEventTime";
            this.lblEventTime.Size = new System.Drawing.Size(87, 13);
            this.lblEventTime.TabIndex = 1;
            this.lblEventTime.Text = "Event time:";
            this.lblEventTime.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = Properties.Resources.scope;
            this.pictureBox1.Location = new System.Drawing.Point(12, 9);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(21, 21);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 2;
            this.pictureBox1.TabStop = false;
            // 
            // lblEventTimeData
            // 
            this.lblEventTimeData.AutoSize = true;
            this.lblEventTimeData.Location = new System.Drawing.Point(95, 36);
            this.lblEventTimeData.Name = "lblEventTimeData";
            this.lblEventTimeData.Size = new System.Drawing.Size(0, 13);
            this.lblEventTimeData.TabIndex = 3;
            //
            // lvEvents
            // 
            this.lvEvents.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(245)))), ((int)(((byte)(255)))));
            this.lvEvents.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.colClouds});
            this.lvEvents.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvEvents.HideSelection = false;
            this.lvEvents.Location = new System.Drawing.Point(12, 72);
            this.lvEvents.Name = "lvEvents";
            this.lvEvents.Size = new System.Drawing.Size(425, 134);
            this.lvEvents.SmallImageList = this.imageList;
            this.lvEvents.TabIndex = 4;
            this.lvEvents.UseCompatibleStateImageBehavior = false;
            this.lvEvents.View = System.Windows.Forms.View.Details;
            this.lvEvents.SelectedIndexChanged += new System.EventHandler(this.lvEvents_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Event";
            this.columnHeader1.Width = 245;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Due in";
            this.columnHeader2.Width = 100;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "blue3.bmp");
            this.imageList.Images.SetKeyName(1, "red3.bmp");
            this.imageList.Images.SetKeyName(2, "yellow3.bmp");
            this.imageList.Images.SetKeyName(3, "none3.bmp");
            this.imageList.Images.SetKeyName(4, "exclamation3.bmp");
            this.imageList.Images.SetKeyName(5, "exclamation3_green.bmp");
            this.imageList.Images.SetKeyName(6, "double_asteroid.bmp");
            this.imageList.Images.SetKeyName(7, "must_travel.bmp");
            this.imageList.Images.SetKeyName(8, "blue4.bmp");
            this.imageList.Images.SetKeyName(9, "red4.bmp");
            this.imageList.Images.SetKeyName(10, "yellow4.bmp");
            this.imageList.Images.SetKeyName(11, "none3.bmp");
            this.imageList.Images.SetKeyName(12, "exclamation3.bmp");
            this.imageList.Images.SetKeyName(13, "exclamation3_green.bmp");
            this.imageList.Images.SetKeyName(14, "double_asteroid.bmp");
            this.imageList.Images.SetKeyName(15, "must_travel.bmp");
            // 
            // btnSettings
            // 
            this.btnSettings.Location = new System.Drawing.Point(12, 216);
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(89, 23);
            this.btnSettings.TabIndex = 5;
            this.btnSettings.Text = "Settings";
            this.btnSettings.UseVisualStyleBackColor = true;
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // btnDismiss
            // 
            this.btnDismiss.Location = new System.Drawing.Point(348, 216);
            this.btnDismiss.Name = "btnDismiss";
            this.btnDismiss.Size = new System.Drawing.Size(89, 23);
            this.btnDismiss.TabIndex = 6;
            this.btnDismiss.Text = "&Dismiss";
            this.btnDismiss.UseVisualStyleBackColor = true;
            this.btnDismiss.Click += new System.EventHandler(this.btnDismiss_Click);
            // 
            // btnSnooze
            // 
            this.btnSnooze.Location = new System.Drawing.Point(361, 275);
            this.btnSnooze.Name = "btnSnooze";
            this.btnSnooze.Size = new System.Drawing.Size(76, 23);
            this.btnSnooze.TabIndex = 7;
            this.btnSnooze.Text = "&Snooze";
            this.btnSnooze.UseVisualStyleBackColor = true;
            this.btnSnooze.Click += new System.EventHandler(this.btnSnooze_Click);
            // 
            // cbxNewRemiderTime
            // 
            this.cbxNewRemiderTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxNewRemiderTime.FormattingEnabled = true;
            this.cbxNewRemiderTime.Items.AddRange(new object[] {
            "15 minutes before the event",
            "30 minutes before the event",
            "45 minutes before the event",
            "1 hour before the event",
            "1.5 hours before the event",
            "2 hours before the event",
            "4 hours before the event",
            "1 day before the event",
            "2 days before the event",
            "3 days before the event",
            "1 week before the event"});
            this.cbxNewRemiderTime.Location = new System.Drawing.Point(12, 277);
            this.cbxNewRemiderTime.Name = "cbxNewRemiderTime";
            this.cbxNewRemiderTime.Size = new System.Drawing.Size(343, 21);
            this.cbxNewRemiderTime.TabIndex = 8;
            // 
            // lblSnoozeInfo
            // 
            this.lblSnoozeInfo.AutoSize = true;
            this.lblSnoozeInfo.Location = new System.Drawing.Point(12, 258);
            this.lblSnoozeInfo.Name = "lblSnoozeInfo";
            this.lblSnoozeInfo.Size = new System.Drawing.Size(174, 13);
            this.lblSnoozeInfo.TabIndex = 9;
            this.lblSnoozeInfo.Text = "Click Snooze to be reminded again:";
            // 
            // btnViewEvent
            // 
            this.btnViewEvent.Location = new System.Drawing.Point(253, 216);
            this.btnViewEvent.Name = "btnViewEvent";
            this.btnViewEvent.Size = new System.Drawing.Size(89, 23);
            this.btnViewEvent.TabIndex = 10;
            this.btnViewEvent.Text = "&View Event";
            this.btnViewEvent.UseVisualStyleBackColor = true;
            this.btnViewEvent.Click += new System.EventHandler(this.btnViewEvent_Click);
            // 
            // lblStationData
            // 
            this.lblStationData.AutoSize = true;
            this.lblStationData.Location = new System.Drawing.Point(95, 49);
            this.lblStationData.Name = "lblStationData";
            this.lblStationData.Size = new System.Drawing.Size(0, 13);
            this.lblStationData.TabIndex = 12;
            // 
            // lblStation
            // 
            this.lblStation.Location = new System.Drawing.Point(12, 49);
            this.lblStation.Name = "lblStation";
            this.lblStation.Size = new System.Drawing.Size(87, 13);
            this.lblStation.TabIndex = 11;
            this.lblStation.Text = "Station:";
            this.lblStation.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // colClouds
            // 
            this.colClouds.Text = "Clouds";
            // 
            // frmReminder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(449, 305);
            this.Controls.Add(this.lblStationData);
            this.Controls.Add(this.lblStation);
            this.Controls.Add(this.btnViewEvent);
            this.Controls.Add(this.lblSnoozeInfo);
            this.Controls.Add(this.cbxNewRemiderTime);
            this.Controls.Add(this.btnSnooze);
            this.Controls.Add(this.btnDismiss);
            this.Controls.Add(this.btnSettings);
            this.Controls.Add(this.lvEvents);
            this.Controls.Add(this.lblEventTimeData);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.lblEventTime);
            this.Controls.Add(this.lblEventInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "frmReminder";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "1 Reminder";
            this.Activated += new System.EventHandler(this.frmReminder_Activated);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmReminder_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblEventInfo;
        private System.Windows.Forms.Label lblEventTime;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label lblEventTimeData;
        private System.Windows.Forms.ListView lvEvents;
        private System.Windows.Forms.Button btnSettings;
        private System.Windows.Forms.Button btnDismiss;
        private System.Windows.Forms.Button btnSnooze;
        private System.Windows.Forms.ComboBox cbxNewRemiderTime;
        private System.Windows.Forms.Label lblSnoozeInfo;
        private System.Windows.Forms.Button btnViewEvent;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Label lblStationData;
        private System.Windows.Forms.Label lblStation;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.ColumnHeader colClouds;
    }
}
