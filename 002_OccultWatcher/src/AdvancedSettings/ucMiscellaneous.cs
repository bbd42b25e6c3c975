/*
 * Shows two options read from OWConfig.Instance: UseOldStyleGroupByFeedMode on the first box and
 * ShowCloudCoverWithColours on the second. Nothing in this class writes them back. The boxes are
 * protected internal so the hosting form can read their state.
 */
namespace OccultWatcher.AdvancedSettings
{
    using System.Windows.Forms;
    using OccultWatcher.Config;
    using OccultWatcher.Config.Translations;

    /// <summary>
    /// How the event list groups its events and how the cloud cover is shown; frmAdvancedSettings
    /// saves the two boxes.
    /// </summary>
    public class ucMiscellaneous : UserControl
    {
        private frmMain m_MainForm;
        protected internal CheckBox cbxShowOriginalPrediction;
        protected internal CheckBox cbxCloudCoverColour;

        public ucMiscellaneous(frmMain mainForm)
        {
            m_MainForm = mainForm;
            InitializeComponent();
            cbxShowOriginalPrediction.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Misc.cbxShowOriginalPrediction", cbxShowOriginalPrediction.Text);
            cbxCloudCoverColour.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Misc.cbxCloudCoverColour", cbxCloudCoverColour.Text);

            // The old-style grouping flag maps directly onto the box about the feed of the
            // original prediction.
            cbxShowOriginalPrediction.Checked = OWConfig.Instance.UseOldStyleGroupByFeedMode;
            cbxCloudCoverColour.Checked = OWConfig.Instance.ShowCloudCoverWithColours;
        }

        private void InitializeComponent()
        {
            this.cbxShowOriginalPrediction = new System.Windows.Forms.CheckBox();
            this.cbxCloudCoverColour = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            this.cbxShowOriginalPrediction.AutoSize = true;
            this.cbxShowOriginalPrediction.Location = new System.Drawing.Point(11, 12);
            this.cbxShowOriginalPrediction.Name = "cbxShowOriginalPrediction";
            this.cbxShowOriginalPrediction.TabIndex = 0;
            this.cbxShowOriginalPrediction.Text = "Group the events by the feed of their original prediction";
            this.cbxShowOriginalPrediction.UseVisualStyleBackColor = true;
            this.cbxCloudCoverColour.AutoSize = true;
            this.cbxCloudCoverColour.Location = new System.Drawing.Point(11, 38);
            this.cbxCloudCoverColour.Name = "cbxCloudCoverColour";
            this.cbxCloudCoverColour.TabIndex = 1;
            this.cbxCloudCoverColour.Text = "Show the cloud cover forecast in colours";
            this.cbxCloudCoverColour.UseVisualStyleBackColor = true;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Controls.Add(this.cbxShowOriginalPrediction);
            base.Controls.Add(this.cbxCloudCoverColour);
            base.Name = "ucMiscellaneous";
            base.Size = new System.Drawing.Size(423, 293);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
