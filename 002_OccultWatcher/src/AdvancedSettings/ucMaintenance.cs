/*
 * Shows the data folder path from OWConfig.DATABASE_PATH in a read-only box and hands the same
 * path to Utils.StartProcessSafe when the button is clicked. Nothing on this page is saved.
 */
namespace OccultWatcher.AdvancedSettings
{
    using System;
    using System.Windows.Forms;
    using OccultWatcher.Config;
    using OccultWatcher.Config.Translations;

    /// <summary>
    /// Where the program keeps its settings, events and caches, with a button that opens the
    /// folder.
    /// </summary>
    public class ucMaintenance : UserControl
    {
        private frmMain m_MainForm;
        private Label lblDataFolder;
        private TextBox tbxDataFolder;
        private Button btnOpenDataFolder;

        public ucMaintenance(frmMain mainForm)
        {
            m_MainForm = mainForm;
            InitializeComponent();
            // The designer text is passed with each translation key as the default wording.
            lblDataFolder.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Maintenance.lblDataFolder", lblDataFolder.Text);
            btnOpenDataFolder.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Maintenance.btnOpenDataFolder", btnOpenDataFolder.Text);
            tbxDataFolder.Text = OWConfig.DATABASE_PATH;
        }

        private void btnOpenDataFolder_Click(object sender, EventArgs e)
        {
            Utils.StartProcessSafe(OWConfig.DATABASE_PATH);
        }

        private void InitializeComponent()
        {
            this.lblDataFolder = new System.Windows.Forms.Label();
            this.tbxDataFolder = new System.Windows.Forms.TextBox();
            this.btnOpenDataFolder = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.lblDataFolder.AutoSize = true;
            this.lblDataFolder.Location = new System.Drawing.Point(8, 3);
            this.lblDataFolder.Name = "lblDataFolder";
            this.lblDataFolder.Text = "Settings, events and cached data are kept in";
            this.tbxDataFolder.Location = new System.Drawing.Point(11, 19);
            this.tbxDataFolder.Name = "tbxDataFolder";
            this.tbxDataFolder.ReadOnly = true;
            this.tbxDataFolder.Size = new System.Drawing.Size(356, 20);
            this.tbxDataFolder.TabIndex = 0;
            this.btnOpenDataFolder.Location = new System.Drawing.Point(11, 45);
            this.btnOpenDataFolder.Name = "btnOpenDataFolder";
            this.btnOpenDataFolder.Size = new System.Drawing.Size(123, 23);
            this.btnOpenDataFolder.TabIndex = 1;
            this.btnOpenDataFolder.Text = "Open Folder";
            this.btnOpenDataFolder.UseVisualStyleBackColor = true;
            this.btnOpenDataFolder.Click += new System.EventHandler(this.btnOpenDataFolder_Click);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Controls.Add(this.lblDataFolder);
            base.Controls.Add(this.tbxDataFolder);
            base.Controls.Add(this.btnOpenDataFolder);
            base.Name = "ucMaintenance";
            base.Size = new System.Drawing.Size(423, 293);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
