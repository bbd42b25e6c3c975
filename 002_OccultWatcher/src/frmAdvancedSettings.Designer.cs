namespace OccultWatcher
{
    partial class frmAdvancedSettings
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
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Warning Thresholds");
            System.Windows.Forms.TreeNode treeNode2 = new System.Windows.Forms.TreeNode("Data Storage and Filtering");
            System.Windows.Forms.TreeNode treeNode3 = new System.Windows.Forms.TreeNode("Maintenance");
            System.Windows.Forms.TreeNode treeNode4 = new System.Windows.Forms.TreeNode("Web Services");
            System.Windows.Forms.TreeNode treeNode5 = new System.Windows.Forms.TreeNode("Colours");
            System.Windows.Forms.TreeNode treeNode6 = new System.Windows.Forms.TreeNode("Event Reminder");
            System.Windows.Forms.TreeNode treeNode7 = new System.Windows.Forms.TreeNode("Miscellaneous");
            System.Windows.Forms.TreeNode treeNode8 = new System.Windows.Forms.TreeNode("Observation Planner");
            System.Windows.Forms.TreeNode treeNode9 = new System.Windows.Forms.TreeNode("Google Maps");
            System.Windows.Forms.TreeNode treeNode10 = new System.Windows.Forms.TreeNode("Personal Predictions");
            System.Windows.Forms.TreeNode treeNode11 = new System.Windows.Forms.TreeNode("Instrumental Magnitudes");
            this.btnCancel = new System.Windows.Forms.Button();
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.pnlDecoration = new System.Windows.Forms.Panel();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.tvSettings = new System.Windows.Forms.TreeView();
            this.pnlBottom.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(503, 9);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(104, 23);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // pnlBottom
            // 
            this.pnlBottom.Controls.Add(this.btnOK);
            this.pnlBottom.Controls.Add(this.pnlDecoration);
            this.pnlBottom.Controls.Add(this.btnCancel);
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 417);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(613, 41);
            this.pnlBottom.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(393, 9);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(104, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // pnlDecoration
            // 
            this.pnlDecoration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlDecoration.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlDecoration.Location = new System.Drawing.Point(197, 1);
            this.pnlDecoration.Name = "pnlDecoration";
            this.pnlDecoration.Size = new System.Drawing.Size(410, 2);
            this.pnlDecoration.TabIndex = 1;
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.tvSettings);
            this.splitContainer.Size = new System.Drawing.Size(613, 417);
            this.splitContainer.SplitterDistance = 202;
            this.splitContainer.TabIndex = 4;
            // 
            // tvSettings
            // 
            this.tvSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(245)))), ((int)(((byte)(255)))));
            this.tvSettings.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvSettings.HideSelection = false;
            this.tvSettings.Location = new System.Drawing.Point(0, 0);
            this.tvSettings.Name = "tvSettings";
            treeNode1.Name = "ndWarnThresholds";
            treeNode1.Tag = "5";
            treeNode1.Text = "Warning Thresholds";
            treeNode2.Name = "ndDataAndFiltering";
            treeNode2.Tag = "3";
            treeNode2.Text = "Data Storage and Filtering";
            treeNode3.Name = "ndMaintenance";
            treeNode3.Tag = "0";
            treeNode3.Text = "Maintenance";
            treeNode4.Name = "ndPlannerService";
            treeNode4.Tag = "1";
            treeNode4.Text = "Web Services";
            treeNode5.Name = "ndColours";
            treeNode5.Tag = "4";
            treeNode5.Text = "Colours";
            treeNode6.Name = "ndReimder";
            treeNode6.Tag = "6";
            treeNode6.Text = "Event Reminder";
            treeNode7.Name = "ndMiscellaneous";
            treeNode7.Tag = "7";
            treeNode7.Text = "Miscellaneous";
            treeNode8.Name = "ndObservationPlanner";
            treeNode8.Tag = "8";
            treeNode8.Text = "Observation Planner";
            treeNode9.Name = "ndGoogleMaps";
            treeNode9.Tag = "9";
            treeNode9.Text = "Google Maps";
            treeNode10.Name = "ndPersonalPredictions";
            treeNode10.Tag = "10";
            treeNode10.Text = "Personal Predictions";
            treeNode11.Name = "ndInstrumentalMagnitudes";
            treeNode11.Tag = "11";
            treeNode11.Text = "Instrumental Magnitudes";
            this.tvSettings.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1,
            treeNode2,
            treeNode3,
            treeNode4,
            treeNode5,
            treeNode6,
            treeNode7,
            treeNode8,
            treeNode9,
            treeNode10,
            treeNode11});
            this.tvSettings.Size = new System.Drawing.Size(202, 417);
            this.tvSettings.TabIndex = 4;
            this.tvSettings.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvSettings_AfterSelect);
            // 
            // frmAdvancedSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(613, 458);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.pnlBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAdvancedSettings";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Advanced Settings";
            this.Load += new System.EventHandler(this.frmAdvancedSettings_Load);
            this.pnlBottom.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.TreeView tvSettings;
        private System.Windows.Forms.Panel pnlDecoration;
        private System.Windows.Forms.Button btnOK;
    }
}
