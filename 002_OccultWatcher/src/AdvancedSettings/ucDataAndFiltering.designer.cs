namespace OccultWatcher.AdvancedSettings
{
    partial class ucDataAndFiltering
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDeleteEventsOlderThan = new System.Windows.Forms.Label();
            this.nddDeleteOlderEvDays = new System.Windows.Forms.NumericUpDown();
            this.lblDeleteEventsOlderThan2 = new System.Windows.Forms.Label();
            this.lblHideFutureEventsLaterThan2 = new System.Windows.Forms.Label();
            this.nddFilterOutFutureEvDays = new System.Windows.Forms.NumericUpDown();
            this.lblHideFutureEventsLaterThan = new System.Windows.Forms.Label();
            this.lblAllEventsSize = new System.Windows.Forms.Label();
            this.lblDBSizeInMB = new System.Windows.Forms.Label();
            this.btnDeleteOldEvents = new System.Windows.Forms.Button();
            this.lblOldEventsSizeInMB = new System.Windows.Forms.Label();
            this.lblOldEventsSize = new System.Windows.Forms.Label();
            this.pBar = new System.Windows.Forms.ProgressBar();
            this.lblStatus = new System.Windows.Forms.Label();
            this.lblCachedDataInMB = new System.Windows.Forms.Label();
            this.lblCachedDataSize = new System.Windows.Forms.Label();
            this.pbMarquee = new System.Windows.Forms.ProgressBar();
            this.cbxIncludeSatelites = new System.Windows.Forms.CheckBox();
            this.lblIncludeSatelites = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nddDeleteOlderEvDays)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nddFilterOutFutureEvDays)).BeginInit();
            this.SuspendLayout();
            // 
            // lblDeleteEventsOlderThan
            // 
            this.lblDeleteEventsOlderThan.AutoSize = true;
            this.lblDeleteEventsOlderThan.Location = new System.Drawing.Point(5, 132);
            this.lblDeleteEventsOlderThan.Name = "lblDeleteEventsOlderThan";
            this.lblDeleteEventsOlderThan.Size = new System.Drawing.Size(186, 13);
            this.lblDeleteEventsOlderThan.TabIndex = 0;
            this.lblDeleteEventsOlderThan.Text = "Automatically delete events older than";
            // 
            // nddDeleteOlderEvDays
            // 
            this.nddDeleteOlderEvDays.Location = new System.Drawing.Point(229, 130);
            this.nddDeleteOlderEvDays.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.nddDeleteOlderEvDays.Minimum = new decimal(new int[] {
            14,
            0,
            0,
            0});
            this.nddDeleteOlderEvDays.Name = "nddDeleteOlderEvDays";
            this.nddDeleteOlderEvDays.Size = new System.Drawing.Size(44, 20);
            this.nddDeleteOlderEvDays.TabIndex = 1;
            this.nddDeleteOlderEvDays.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.nddDeleteOlderEvDays.ValueChanged += new System.EventHandler(this.nddDeleteOlderEvDays_ValueChanged);
            this.nddDeleteOlderEvDays.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.nddDeleteOlderEvDays_KeyPress);
            // 
            // lblDeleteEventsOlderThan2
            // 
            this.lblDeleteEventsOlderThan2.AutoSize = true;
            this.lblDeleteEventsOlderThan2.Location = new System.Drawing.Point(279, 132);
            this.lblDeleteEventsOlderThan2.Name = "lblDeleteEventsOlderThan2";
            this.lblDeleteEventsOlderThan2.Size = new System.Drawing.Size(29, 13);
            this.lblDeleteEventsOlderThan2.TabIndex = 2;
            this.lblDeleteEventsOlderThan2.Text = "days";
            // 
            // lblHideFutureEventsLaterThan2
            // 
            this.lblHideFutureEventsLaterThan2.AutoSize = true;
            this.lblHideFutureEventsLaterThan2.Location = new System.Drawing.Point(279, 161);
            this.lblHideFutureEventsLaterThan2.Name = "lblHideFutureEventsLaterThan2";
            this.lblHideFutureEventsLaterThan2.Size = new System.Drawing.Size(70, 13);
            this.lblHideFutureEventsLaterThan2.TabIndex = 5;
            this.lblHideFutureEventsLaterThan2.Text = "days in future";
            // 
            // nddFilterOutFutureEvDays
            // 
            this.nddFilterOutFutureEvDays.Location = new System.Drawing.Point(229, 159);
            this.nddFilterOutFutureEvDays.Maximum = new decimal(new int[] {
            365,
            0,
            0,
            0});
            this.nddFilterOutFutureEvDays.Minimum = new decimal(new int[] {
            30,
            0,
            0,
            0});
            this.nddFilterOutFutureEvDays.Name = "nddFilterOutFutureEvDays";
            this.nddFilterOutFutureEvDays.Size = new System.Drawing.Size(44, 20);
            this.nddFilterOutFutureEvDays.TabIndex = 4;
            this.nddFilterOutFutureEvDays.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            // 
            // lblHideFutureEventsLaterThan
            // 
            this.lblHideFutureEventsLaterThan.AutoSize = true;
            this.lblHideFutureEventsLaterThan.Location = new System.Drawing.Point(5, 161);
            this.lblHideFutureEventsLaterThan.Name = "lblHideFutureEventsLaterThan";
            this.lblHideFutureEventsLaterThan.Size = new System.Drawing.Size(191, 13);
            this.lblHideFutureEventsLaterThan.TabIndex = 3;
            this.lblHideFutureEventsLaterThan.Text = "Don\'t display events that are more than";
            // 
            // lblAllEventsSize
            // 
            this.lblAllEventsSize.AutoSize = true;
            this.lblAllEventsSize.Location = new System.Drawing.Point(5, 12);
            this.lblAllEventsSize.Name = "lblAllEventsSize";
            this.lblAllEventsSize.Size = new System.Drawing.Size(199, 13);
            this.lblAllEventsSize.TabIndex = 6;
            this.lblAllEventsSize.Text = "Currently the local event database size is";
            // 
            // lblDBSizeInMB
            // 
            this.lblDBSizeInMB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblDBSizeInMB.Location = new System.Drawing.Point(202, 12);
            this.lblDBSizeInMB.Name = "lblDBSizeInMB";
            this.lblDBSizeInMB.Size = new System.Drawing.Size(70, 13);
            this.lblDBSizeInMB.TabIndex = 7;
            this.lblDBSizeInMB.Text = "62.5 Mb";
            this.lblDBSizeInMB.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // btnDeleteOldEvents
            // 
            this.btnDeleteOldEvents.Location = new System.Drawing.Point(8, 86);
            this.btnDeleteOldEvents.Name = "btnDeleteOldEvents";
            this.btnDeleteOldEvents.Size = new System.Drawing.Size(196, 23);
            this.btnDeleteOldEvents.TabIndex = 8;
            this.btnDeleteOldEvents.Text = "Delete old events and cache now";
            this.btnDeleteOldEvents.UseVisualStyleBackColor = true;
            this.btnDeleteOldEvents.Click += new System.EventHandler(this.btnDeleteOldEvents_Click);
            // 
            // lblOldEventsSizeInMB
            // 
            this.lblOldEventsSizeInMB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblOldEventsSizeInMB.Location = new System.Drawing.Point(199, 38);
            this.lblOldEventsSizeInMB.Name = "lblOldEventsSizeInMB";
            this.lblOldEventsSizeInMB.Size = new System.Drawing.Size(73, 13);
            this.lblOldEventsSizeInMB.TabIndex = 10;
            this.lblOldEventsSizeInMB.Text = "41.7 Mb";
            this.lblOldEventsSizeInMB.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblOldEventsSize
            // 
            this.lblOldEventsSize.AutoSize = true;
            this.lblOldEventsSize.Location = new System.Drawing.Point(6, 38);
            this.lblOldEventsSize.Name = "lblOldEventsSize";
            this.lblOldEventsSize.Size = new System.Drawing.Size(161, 13);
            this.lblOldEventsSize.TabIndex = 9;
            this.lblOldEventsSize.Text = "Events older than 60 days size is";
            // 
            // pBar
            // 
            this.pBar.Location = new System.Drawing.Point(222, 15);
            this.pBar.Name = "pBar";
            this.pBar.Size = new System.Drawing.Size(114, 10);
            this.pBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this.pBar.TabIndex = 11;
            // 
            // lblStatus
            // 
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblStatus.Location = new System.Drawing.Point(219, 38);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(57, 13);
            this.lblStatus.TabIndex = 12;
            this.lblStatus.Text = "status ...";
            // 
            // lblCachedDataInMB
            // 
            this.lblCachedDataInMB.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblCachedDataInMB.Location = new System.Drawing.Point(199, 61);
            this.lblCachedDataInMB.Name = "lblCachedDataInMB";
            this.lblCachedDataInMB.Size = new System.Drawing.Size(73, 13);
            this.lblCachedDataInMB.TabIndex = 14;
            this.lblCachedDataInMB.Text = "41.7 Mb";
            this.lblCachedDataInMB.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblCachedDataSize
            // 
            this.lblCachedDataSize.AutoSize = true;
            this.lblCachedDataSize.Location = new System.Drawing.Point(6, 61);
            this.lblCachedDataSize.Name = "lblCachedDataSize";
            this.lblCachedDataSize.Size = new System.Drawing.Size(92, 13);
            this.lblCachedDataSize.TabIndex = 13;
            this.lblCachedDataSize.Text = "Cached data size:";
            // 
            // pbMarquee
            // 
            this.pbMarquee.Location = new System.Drawing.Point(222, 64);
            this.pbMarquee.Name = "pbMarquee";
            this.pbMarquee.Size = new System.Drawing.Size(114, 10);
            this.pbMarquee.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.pbMarquee.TabIndex = 15;
            // 
            // cbxIncludeSatelites
            // 
            this.cbxIncludeSatelites.AutoSize = true;
            this.cbxIncludeSatelites.Location = new System.Drawing.Point(9, 203);
            this.cbxIncludeSatelites.Name = "cbxIncludeSatelites";
            this.cbxIncludeSatelites.Size = new System.Drawing.Size(15, 14);
            this.cbxIncludeSatelites.TabIndex = 16;
            this.cbxIncludeSatelites.UseVisualStyleBackColor = true;
            // 
            // lblIncludeSatelites
            // 
            this.lblIncludeSatelites.Location = new System.Drawing.Point(27, 202);
            this.lblIncludeSatelites.Name = "lblIncludeSatelites";
            this.lblIncludeSatelites.Size = new System.Drawing.Size(317, 38);
            this.lblIncludeSatelites.TabIndex = 17;
            this.lblIncludeSatelites.Text = "Include predictions of double asteroids which satelites may be positioned close b" +
                "y";
            // 
            // ucDataAndFiltering
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblIncludeSatelites);
            this.Controls.Add(this.cbxIncludeSatelites);
            this.Controls.Add(this.lblCachedDataInMB);
            this.Controls.Add(this.lblCachedDataSize);
            this.Controls.Add(this.lblOldEventsSizeInMB);
            this.Controls.Add(this.lblOldEventsSize);
            this.Controls.Add(this.btnDeleteOldEvents);
            this.Controls.Add(this.lblDBSizeInMB);
            this.Controls.Add(this.lblAllEventsSize);
            this.Controls.Add(this.lblHideFutureEventsLaterThan2);
            this.Controls.Add(this.nddFilterOutFutureEvDays);
            this.Controls.Add(this.lblHideFutureEventsLaterThan);
            this.Controls.Add(this.lblDeleteEventsOlderThan2);
            this.Controls.Add(this.nddDeleteOlderEvDays);
            this.Controls.Add(this.lblDeleteEventsOlderThan);
            this.Controls.Add(this.pBar);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.pbMarquee);
            this.Name = "ucDataAndFiltering";
            this.Size = new System.Drawing.Size(492, 307);
            this.Load += new System.EventHandler(this.ucDataAndFiltering_Load);
            ((System.ComponentModel.ISupportInitialize)(this.nddDeleteOlderEvDays)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nddFilterOutFutureEvDays)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblDeleteEventsOlderThan;
        private System.Windows.Forms.Label lblDeleteEventsOlderThan2;
        private System.Windows.Forms.Label lblHideFutureEventsLaterThan2;
        private System.Windows.Forms.Label lblHideFutureEventsLaterThan;
        private System.Windows.Forms.Label lblAllEventsSize;
        private System.Windows.Forms.Label lblDBSizeInMB;
        private System.Windows.Forms.Button btnDeleteOldEvents;
        private System.Windows.Forms.Label lblOldEventsSizeInMB;
        private System.Windows.Forms.Label lblOldEventsSize;
        private System.Windows.Forms.ProgressBar pBar;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Label lblCachedDataInMB;
        private System.Windows.Forms.Label lblCachedDataSize;
        private System.Windows.Forms.ProgressBar pbMarquee;
        private System.Windows.Forms.Label lblIncludeSatelites;

        /// <summary>
        /// Represents the check box that controls whether double asteroid predictions
        /// should take into account the satelite path alse.
        /// </summary>
        protected internal System.Windows.Forms.CheckBox cbxIncludeSatelites;

        /// <summary>
        /// Represents the number up-down that controls the days after which old
        /// events (or cached content) will be automatically deleted.
        /// </summary>
        protected internal System.Windows.Forms.NumericUpDown nddDeleteOlderEvDays;

        /// <summary>
        /// Represents the number up-down that controls how many days in the future
        /// event predictions are still displayed.
        /// </summary>
        protected internal System.Windows.Forms.NumericUpDown nddFilterOutFutureEvDays;
    }
}
