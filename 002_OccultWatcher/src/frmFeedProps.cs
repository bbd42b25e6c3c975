/*
 * Shows a feed entry's title, script version and source in a read-only grid. Entries whose
 * ScriptName is "CommunityEvents" also get two checkbox settings. These settings come from letters
 * in the entry's Settings string, where "p" sets the first and "l" sets the second. The checkboxes
 * are bound to m_Settings, and the OK handler rebuilds the string from them and saves it through
 * FeedManager. Other feeds get a shorter form with no settings grid and save nothing.
 */
namespace OccultWatcher
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using OccultWatcher.Config.Translations;
    using OccultWatcher.Feeds;

    public class frmFeedProps : Form
    {
        private FeedEntry m_FeedEntry;
        /// <summary>
        /// Holds the two bound FeedSetting rows in a fixed order, the personal setting first and
        /// the LinOccult setting second; it stays empty for other feeds.
        /// </summary>
        private List<FeedSetting> m_Settings = new List<FeedSetting>();

        private IContainer components;
        private Button btnOK;
        private DataGridView dgInfo;
        private DataGridViewTextBoxColumn ColName;
        private DataGridViewTextBoxColumn ColValue;
        private Panel pnlEasterEgg;
        private Label lblFeedInfo;
        private Label lblSettings;
        private DataGridView dgvSettings;
        private DataGridViewCheckBoxColumn acceptPersonalDataGridViewCheckBoxColumn;
        private DataGridViewCheckBoxColumn acceptLinOccultDataGridViewCheckBoxColumn;
        private BindingSource feedSettingBindingSource;
        private BindingSource feedSettingBindingSource1;
        private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private DataGridViewCheckBoxColumn valueDataGridViewCheckBoxColumn;

        internal frmFeedProps(FeedEntry entry)
        {
            InitializeComponent();
            LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);
            
            m_FeedEntry = entry;

            Text = LanguageManagerFactory.LanguageManager.GetString("FeedPropsForm.Properties");
            
            lblFeedInfo.Text = LanguageManagerFactory.LanguageManager.GetString("FeedPropsForm.Title");
            lblSettings.Text = LanguageManagerFactory.LanguageManager.GetString("frmReminder.btnSettings");
            
            dgInfo.Columns[0].HeaderText = LanguageManagerFactory.LanguageManager.GetString("frmEventInfo.txtName");
            dgInfo.Columns[1].HeaderText = LanguageManagerFactory.LanguageManager.GetString("FeedPropsForm.Value");

            dgvSettings.Columns[0].HeaderText = LanguageManagerFactory.LanguageManager.GetString("frmEventInfo.txtName");
            dgvSettings.Columns[1].HeaderText = LanguageManagerFactory.LanguageManager.GetString("FeedPropsForm.Value");

            // The grid does not let users add rows, so these are exactly the three rows filled in
            // below.
            dgInfo.Rows.Add(3);
            dgInfo.Rows[0].Cells[0].Value = LanguageManagerFactory.LanguageManager.GetString("FeedPropsForm.Feed");
            dgInfo.Rows[1].Cells[0].Value = LanguageManagerFactory.LanguageManager.GetString("FeedPropsForm.ScriptVersion");
            dgInfo.Rows[2].Cells[0].Value = LanguageManagerFactory.LanguageManager.GetString("FeedPropsForm.ScriptSource");

            dgInfo.Rows[0].Cells[1].Value = entry.Title;
            dgInfo.Rows[1].Cells[1].Value = entry.Version;
            dgInfo.Rows[2].Cells[1].Value = entry.Source;

            if (entry.ScriptName == "CommunityEvents")
            {
                LayoutSettings();
                m_Settings.Clear();
                // A null Settings counts as neither flag set; "pl" sets both, and "l" sets only
                // the second.
                m_Settings.Add(new FeedSetting(LanguageManagerFactory.LanguageManager.GetString("Feed.OWEvents.AcceptPersonal"), entry.Settings != null && entry.Settings.IndexOf("p") > -1));
                m_Settings.Add(new FeedSetting(LanguageManagerFactory.LanguageManager.GetString("Feed.OWEvents.AcceptLinOccult"), entry.Settings != null && entry.Settings.IndexOf("l") > -1));
                // Replaces the designer's binding source; because AutoGenerateColumns is off, the
                // columns pick Name and Value by their DataPropertyName.
                dgvSettings.DataSource = m_Settings;
            }
            else
            {
                LayoutNoSettings();
            }
        }

        private void LayoutSettings()
        {
            lblSettings.Visible = true;
            dgvSettings.Visible = true;
            // Grows the form so the settings label and grid, which LayoutNoSettings hides, fit
            // below the info grid.
            Height = 338;
        }

        private void LayoutNoSettings()
        {
            lblSettings.Visible = false;
            dgvSettings.Visible = false;
            Height = 218;
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // The count and script checks keep other feeds, whose m_Settings is empty, from being
            // changed. For example, ticking only the second box writes "l", and ticking none
            // writes an empty string.
            if (m_Settings.Count == 2 && m_FeedEntry != null && m_FeedEntry.ScriptName == "CommunityEvents")
            {
                string settings = (m_Settings[0].Value ? "p" : string.Empty) + (m_Settings[1].Value ? "l" : string.Empty);
                m_FeedEntry.Settings = settings;
                FeedManager.Instance.SaveFeedUpdates();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// btnOK carries DialogResult.OK, so the form closes after btnOK_Click has run, whether or
        /// not anything was saved.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            btnOK = new Button();
            dgInfo = new DataGridView();
            ColName = new DataGridViewTextBoxColumn();
            ColValue = new DataGridViewTextBoxColumn();
            pnlEasterEgg = new Panel();
            lblFeedInfo = new Label();
            lblSettings = new Label();
            dgvSettings = new DataGridView();
            nameDataGridViewTextBoxColumn = new DataGridViewTextBoxColumn();
            valueDataGridViewCheckBoxColumn = new DataGridViewCheckBoxColumn();
            feedSettingBindingSource1 = new BindingSource(components);
            feedSettingBindingSource = new BindingSource(components);
            ((ISupportInitialize)dgInfo).BeginInit();
            ((ISupportInitialize)dgvSettings).BeginInit();
            ((ISupportInitialize)feedSettingBindingSource1).BeginInit();
            ((ISupportInitialize)feedSettingBindingSource).BeginInit();
            SuspendLayout();

            // btnOK
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(227, 161);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 0;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);

            // dgInfo
            dgInfo.AllowUserToAddRows = false;
            dgInfo.AllowUserToDeleteRows = false;
            dgInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            dgInfo.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgInfo.Columns.AddRange(new DataGridViewColumn[] { ColName, ColValue });
            dgInfo.Location = new Point(12, 18);
            dgInfo.Name = "dgInfo";
            dgInfo.ReadOnly = true;
            dgInfo.Size = new Size(289, 131);
            dgInfo.TabIndex = 4;

            // ColName
            ColName.HeaderText = "Name";
            ColName.Name = "ColName";
            ColName.ReadOnly = true;
            ColName.Width = 80;

            // ColValue
            ColValue.HeaderText = "Value";
            ColValue.Name = "ColValue";
            ColValue.ReadOnly = true;
            ColValue.Resizable = DataGridViewTriState.False;
            ColValue.Width = 150;

            // pnlEasterEgg
            pnlEasterEgg.Location = new Point(-1, -1);
            pnlEasterEgg.Name = "pnlEasterEgg";
            pnlEasterEgg.Size = new Size(15, 10);
            pnlEasterEgg.TabIndex = 5;

            // lblFeedInfo
            lblFeedInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblFeedInfo.AutoSize = true;
            lblFeedInfo.Location = new Point(10, 3);
            lblFeedInfo.Name = "lblFeedInfo";
            lblFeedInfo.Size = new Size(52, 13);
            lblFeedInfo.TabIndex = 6;
            lblFeedInfo.Text = "Feed Info";

            // lblSettings
            lblSettings.AutoSize = true;
            lblSettings.Location = new Point(10, 3);
            lblSettings.Name = "lblSettings";
            lblSettings.Size = new Size(45, 13);
            lblSettings.TabIndex = 8;
            lblSettings.Text = "Settings";

            // dgvSettings
            dgvSettings.AllowUserToAddRows = false;
            dgvSettings.AllowUserToDeleteRows = false;
            dgvSettings.AutoGenerateColumns = false;
            dgvSettings.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvSettings.Columns.AddRange(new DataGridViewColumn[] { nameDataGridViewTextBoxColumn, valueDataGridViewCheckBoxColumn });
            dgvSettings.DataSource = feedSettingBindingSource1;
            dgvSettings.Location = new Point(12, 19);
            dgvSettings.Name = "dgvSettings";
            dgvSettings.Size = new Size(289, 96);
            dgvSettings.TabIndex = 7;

            // nameDataGridViewTextBoxColumn
            nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            nameDataGridViewTextBoxColumn.HeaderText = "Name";
            nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            nameDataGridViewTextBoxColumn.ReadOnly = true;

            // valueDataGridViewCheckBoxColumn
            valueDataGridViewCheckBoxColumn.DataPropertyName = "Value";
            valueDataGridViewCheckBoxColumn.HeaderText = "Value";
            valueDataGridViewCheckBoxColumn.Name = "valueDataGridViewCheckBoxColumn";

            // feedSettingBindingSource1
            feedSettingBindingSource1.DataSource = typeof(FeedSetting);

            // feedSettingBindingSource
            feedSettingBindingSource.DataSource = typeof(FeedSetting);

            // frmFeedProps
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(312, 196);
            Controls.Add(lblSettings);
            Controls.Add(dgvSettings);
            Controls.Add(lblFeedInfo);
            Controls.Add(pnlEasterEgg);
            Controls.Add(dgInfo);
            Controls.Add(btnOK);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Name = "frmFeedProps";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Feed Info";
            ((ISupportInitialize)dgInfo).EndInit();
            ((ISupportInitialize)dgvSettings).EndInit();
            ((ISupportInitialize)feedSettingBindingSource1).EndInit();
            ((ISupportInitialize)feedSettingBindingSource).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
