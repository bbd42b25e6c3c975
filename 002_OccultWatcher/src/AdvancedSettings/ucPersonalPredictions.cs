/*
 * Edits the personal-feed settings kept in CoreConfig. The constructor lists every feed except the
 * personal one and ticks those whose ScriptName is in PersonalPredictionsFeedsOverwrite. It also
 * sets the merge or purge button from PersonalPredictionsFeedMode. VerifyAndSaveSettings refuses
 * overwrite with no feed ticked, then writes all three settings and reports whether the change
 * needs the events reloaded.
 */
namespace OccultWatcher.AdvancedSettings
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using OccultWatcher.Config.Translations;
    using OccultWatcher.Core;
    using OccultWatcher.Feeds;

    /// <summary>
    /// The personal predictions feed (an OCCELMNT file of the user's own): whether its events take
    /// the place of the same events from chosen feeds (EventEntry.ShouldEventBeOverwrittenBy), and
    /// whether each gathering starts the personal database afresh.
    /// </summary>
    public class ucPersonalPredictions : UserControl
    {
        private frmMain m_MainForm;

        protected internal CheckBox cbxOverwrite;
        protected internal CheckedListBox clbFeeds;
        protected internal RadioButton rbMerge;
        protected internal RadioButton rbPurgeAndCreate;

        public ucPersonalPredictions(frmMain mainForm)
        {
            m_MainForm = mainForm;
            InitializeComponent();
            foreach (Control ctl in new Control[] { cbxOverwrite, rbMerge, rbPurgeAndCreate })
                ctl.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.PersPred." + ctl.Name, ctl.Text);

            foreach (FeedEntry feed in FeedManager.Instance.Feeds)
            {
                // The personal feed is kept out of its own list. A null saved list leaves every
                // feed unticked.
                if (feed.ID != FeedManager.PERSONAL_FEED_ID)
                    clbFeeds.Items.Add(feed, CoreConfig.PersonalPredictionsFeedsOverwrite != null && CoreConfig.PersonalPredictionsFeedsOverwrite.Contains(feed.ScriptName));
            }
            cbxOverwrite.Checked = CoreConfig.PersonalPredictionsFeedsOverwriteSet;
            clbFeeds.Enabled = cbxOverwrite.Checked;
            rbPurgeAndCreate.Checked = CoreConfig.PersonalPredictionsFeedMode == CoreConfig.PersonalFeedMode.PurgeAndCreate;
            // Any mode other than PurgeAndCreate shows as merge, so exactly one button is checked.
            rbMerge.Checked = !rbPurgeAndCreate.Checked;
        }

        /// <summary>
        /// Saves the page when it is valid; <paramref name="refreshPredictions"/> tells whether the
        /// events must be loaded again.
        /// </summary>
        internal bool VerifyAndSaveSettings(out bool refreshPredictions)
        {
            refreshPredictions = false;
            List<string> feeds = new List<string>();
            foreach (FeedEntry feed in clbFeeds.CheckedItems)
                feeds.Add(feed.ScriptName);

            if (cbxOverwrite.Checked && feeds.Count == 0)
            {
                MessageBox.Show(m_MainForm, LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.PersPred.errNoFeed", "Choose the feeds whose events the personal predictions replace."),
                    "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
                clbFeeds.Focus();
                return false;
            }

            // Merge is stored as 0 and purge as the PurgeAndCreate value.
            int mode = rbPurgeAndCreate.Checked ? CoreConfig.PersonalFeedMode.PurgeAndCreate : 0;
            List<string> oldFeeds = CoreConfig.PersonalPredictionsFeedsOverwrite ?? new List<string>();
            // A reload is needed when the overwrite flag or the mode changes, or when overwrite is
            // on and the feed set differs. The count check plus TrueForAll compare the lists as
            // sets, ignoring order. For example, old {a,b} and new {b,a} need no reload, but old
            // {a,b} and new {a,c} do. With overwrite off, a changed list alone triggers nothing.
            refreshPredictions =
                CoreConfig.PersonalPredictionsFeedsOverwriteSet != cbxOverwrite.Checked ||
                CoreConfig.PersonalPredictionsFeedMode != mode ||
                (cbxOverwrite.Checked && (oldFeeds.Count != feeds.Count || !feeds.TrueForAll(oldFeeds.Contains)));

            CoreConfig.PersonalPredictionsFeedsOverwriteSet = cbxOverwrite.Checked;
            // The ticked feeds are stored even when overwrite is off, so they come back ticked
            // next time.
            CoreConfig.PersonalPredictionsFeedsOverwrite = feeds;
            CoreConfig.PersonalPredictionsFeedMode = mode;
            return true;
        }

        private void cbxOverwrite_CheckedChanged(object sender, EventArgs e)
        {
            clbFeeds.Enabled = cbxOverwrite.Checked;
        }

        private void clbFeeds_Format(object sender, ListControlConvertEventArgs e)
        {
            // Items are FeedEntry objects, so this handler shows each one's Title while
            // CheckedItems still yields the entries whose ScriptName is saved.
            e.Value = ((FeedEntry)e.ListItem).Title;
        }

        private void InitializeComponent()
        {
            this.cbxOverwrite = new System.Windows.Forms.CheckBox();
            this.clbFeeds = new System.Windows.Forms.CheckedListBox();
            this.rbMerge = new System.Windows.Forms.RadioButton();
            this.rbPurgeAndCreate = new System.Windows.Forms.RadioButton();
            this.SuspendLayout();
            this.cbxOverwrite.AutoSize = true;
            this.cbxOverwrite.Location = new System.Drawing.Point(11, 10);
            this.cbxOverwrite.Name = "cbxOverwrite";
            this.cbxOverwrite.TabIndex = 0;
            this.cbxOverwrite.Text = "My personal predictions replace the same events from these feeds:";
            this.cbxOverwrite.UseVisualStyleBackColor = true;
            this.cbxOverwrite.CheckedChanged += new System.EventHandler(this.cbxOverwrite_CheckedChanged);
            this.clbFeeds.CheckOnClick = true;
            this.clbFeeds.FormattingEnabled = true;
            this.clbFeeds.Location = new System.Drawing.Point(29, 33);
            this.clbFeeds.Name = "clbFeeds";
            this.clbFeeds.Size = new System.Drawing.Size(338, 154);
            this.clbFeeds.TabIndex = 1;
            this.clbFeeds.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.clbFeeds_Format);
            this.rbMerge.AutoSize = true;
            this.rbMerge.Location = new System.Drawing.Point(11, 200);
            this.rbMerge.Name = "rbMerge";
            this.rbMerge.TabIndex = 2;
            this.rbMerge.Text = "Keep the personal events already loaded";
            this.rbPurgeAndCreate.AutoSize = true;
            this.rbPurgeAndCreate.Location = new System.Drawing.Point(11, 223);
            this.rbPurgeAndCreate.Name = "rbPurgeAndCreate";
            this.rbPurgeAndCreate.TabIndex = 3;
            this.rbPurgeAndCreate.Text = "Start the personal events afresh at every refresh";
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Controls.Add(this.cbxOverwrite);
            base.Controls.Add(this.clbFeeds);
            base.Controls.Add(this.rbMerge);
            base.Controls.Add(this.rbPurgeAndCreate);
            base.Name = "ucPersonalPredictions";
            base.Size = new System.Drawing.Size(423, 293);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
