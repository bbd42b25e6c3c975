/*
 * A settings panel that shows five web-service URLs in text boxes, filled once from
 * OWConfig.Instance when it is built, with labels and button text taken from LanguageManager. The
 * Use Defaults button overwrites the boxes with fixed addresses. The text boxes are protected
 * internal, so other code in the assembly can read what the user typed.
 */
namespace OccultWatcher.AdvancedSettings
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using OccultWatcher.Config;
    using OccultWatcher.Config.Translations;

    public class ucWebServices : UserControl
    {
        private IContainer components;
        private Label lblPlannerUrl;
        protected internal TextBox tbxOccultPlannerUrl;
        protected internal TextBox tbxGoogleMapsUrl;
        private Label lblGoogleMapsUrl;
        protected internal TextBox tbxVisieRUrl;
        private Label lblSesamUrl;
        protected internal TextBox tbxJPLSmallBodyDBUrl;
        private Label lblJPLSmallBodyDBUrl;
        private Button btnUseDefaults;
        private frmMain m_MainForm;
        protected internal TextBox tbxSesamUrl;
        private Label lblVisieRUrl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Tab order follows TabIndex rather than screen position: Occult Planner 1, Google Maps 3,
        /// VisieR 5, JPL 7, button 10, then tbxSesamUrl 16. The Sesam box sits third on screen but
        /// is reached last by Tab.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblPlannerUrl = new System.Windows.Forms.Label();
            this.tbxOccultPlannerUrl = new System.Windows.Forms.TextBox();
            this.tbxGoogleMapsUrl = new System.Windows.Forms.TextBox();
            this.lblGoogleMapsUrl = new System.Windows.Forms.Label();
            this.tbxVisieRUrl = new System.Windows.Forms.TextBox();
            this.lblSesamUrl = new System.Windows.Forms.Label();
            this.tbxJPLSmallBodyDBUrl = new System.Windows.Forms.TextBox();
            this.lblJPLSmallBodyDBUrl = new System.Windows.Forms.Label();
            this.btnUseDefaults = new System.Windows.Forms.Button();
            this.tbxSesamUrl = new System.Windows.Forms.TextBox();
            this.lblVisieRUrl = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.lblPlannerUrl.AutoSize = true;
            this.lblPlannerUrl.Location = new System.Drawing.Point(8, 3);
            this.lblPlannerUrl.Name = "lblPlannerUrl";
            this.lblPlannerUrl.Size = new System.Drawing.Size(158, 13);
            this.lblPlannerUrl.TabIndex = 0;
            this.lblPlannerUrl.Text = "Occult Planner Web Service Url";
            this.tbxOccultPlannerUrl.Location = new System.Drawing.Point(11, 19);
            this.tbxOccultPlannerUrl.Name = "tbxOccultPlannerUrl";
            this.tbxOccultPlannerUrl.Size = new System.Drawing.Size(356, 20);
            this.tbxOccultPlannerUrl.TabIndex = 1;
            this.tbxGoogleMapsUrl.Location = new System.Drawing.Point(11, 62);
            this.tbxGoogleMapsUrl.Name = "tbxGoogleMapsUrl";
            this.tbxGoogleMapsUrl.Size = new System.Drawing.Size(356, 20);
            this.tbxGoogleMapsUrl.TabIndex = 3;
            this.lblGoogleMapsUrl.AutoSize = true;
            this.lblGoogleMapsUrl.Location = new System.Drawing.Point(8, 46);
            this.lblGoogleMapsUrl.Name = "lblGoogleMapsUrl";
            this.lblGoogleMapsUrl.Size = new System.Drawing.Size(86, 13);
            this.lblGoogleMapsUrl.TabIndex = 2;
            this.lblGoogleMapsUrl.Text = "Google Maps Url";
            this.tbxVisieRUrl.Location = new System.Drawing.Point(11, 151);
            this.tbxVisieRUrl.Name = "tbxVisieRUrl";
            this.tbxVisieRUrl.Size = new System.Drawing.Size(356, 20);
            this.tbxVisieRUrl.TabIndex = 5;
            this.lblSesamUrl.AutoSize = true;
            this.lblSesamUrl.Location = new System.Drawing.Point(8, 89);
            this.lblSesamUrl.Name = "lblSesamUrl";
            this.lblSesamUrl.Size = new System.Drawing.Size(118, 13);
            this.lblSesamUrl.TabIndex = 4;
            this.lblSesamUrl.Text = "VisieR Web Service Url";
            this.tbxJPLSmallBodyDBUrl.Location = new System.Drawing.Point(11, 193);
            this.tbxJPLSmallBodyDBUrl.Name = "tbxJPLSmallBodyDBUrl";
            this.tbxJPLSmallBodyDBUrl.Size = new System.Drawing.Size(356, 20);
            this.tbxJPLSmallBodyDBUrl.TabIndex = 7;
            this.lblJPLSmallBodyDBUrl.AutoSize = true;
            this.lblJPLSmallBodyDBUrl.Location = new System.Drawing.Point(8, 177);
            this.lblJPLSmallBodyDBUrl.Name = "lblJPLSmallBodyDBUrl";
            this.lblJPLSmallBodyDBUrl.Size = new System.Drawing.Size(145, 13);
            this.lblJPLSmallBodyDBUrl.TabIndex = 6;
            this.lblJPLSmallBodyDBUrl.Text = "JPL Small Body Database Url";
            this.btnUseDefaults.Location = new System.Drawing.Point(11, 218);
            this.btnUseDefaults.Name = "btnUseDefaults";
            this.btnUseDefaults.Size = new System.Drawing.Size(123, 23);
            this.btnUseDefaults.TabIndex = 10;
            this.btnUseDefaults.Text = "Use Defaults";
            this.btnUseDefaults.UseVisualStyleBackColor = true;
            this.btnUseDefaults.Click += new System.EventHandler(this.btnUseDefaults_Click);
            this.tbxSesamUrl.Location = new System.Drawing.Point(11, 105);
            this.tbxSesamUrl.Name = "tbxSesamUrl";
            this.tbxSesamUrl.Size = new System.Drawing.Size(356, 20);
            this.tbxSesamUrl.TabIndex = 16;
            this.lblVisieRUrl.AutoSize = true;
            this.lblVisieRUrl.Location = new System.Drawing.Point(8, 135);
            this.lblVisieRUrl.Name = "lblVisieRUrl";
            this.lblVisieRUrl.Size = new System.Drawing.Size(53, 13);
            this.lblVisieRUrl.TabIndex = 15;
            this.lblVisieRUrl.Text = "VisieR Url";
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Controls.Add(this.tbxSesamUrl);
            base.Controls.Add(this.lblVisieRUrl);
            base.Controls.Add(this.btnUseDefaults);
            base.Controls.Add(this.tbxJPLSmallBodyDBUrl);
            base.Controls.Add(this.lblJPLSmallBodyDBUrl);
            base.Controls.Add(this.tbxVisieRUrl);
            base.Controls.Add(this.lblSesamUrl);
            base.Controls.Add(this.tbxGoogleMapsUrl);
            base.Controls.Add(this.lblGoogleMapsUrl);
            base.Controls.Add(this.tbxOccultPlannerUrl);
            base.Controls.Add(this.lblPlannerUrl);
            base.Name = "ucWebServices";
            base.Size = new System.Drawing.Size(423, 0x125);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public ucWebServices(frmMain mainForm)
        {
            this.m_MainForm = mainForm;
            // The controls exist only after InitializeComponent, so every assignment below must
            // follow it.
            this.InitializeComponent();
            this.lblGoogleMapsUrl.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Services.lblGoogleMapsUrl");
            this.lblJPLSmallBodyDBUrl.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Services.lblJPLSmallBodyDBUrl");
            this.lblPlannerUrl.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Services.lblPlannerUrl");
            // Localization keys do not match field names: lblSesamUrl, placed above tbxSesamUrl,
            // takes the lblVisieRUrl key, and lblVisieRUrl takes the lblVotableUrl key.
            this.lblSesamUrl.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Services.lblVisieRUrl");
            this.lblVisieRUrl.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Services.lblVotableUrl");
            this.btnUseDefaults.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Services.btnUseDefaults");
            // The boxes get a one-time copy of the config values, so later edits change only the
            // boxes.
            this.tbxGoogleMapsUrl.Text = OWConfig.Instance.m_CustomGoogleMapUrl;
            this.tbxJPLSmallBodyDBUrl.Text = OWConfig.Instance.JPLSmallBodyDBUrl;
            this.tbxOccultPlannerUrl.Text = OWConfig.Instance.PlannerWebServiceUrl;
            this.tbxVisieRUrl.Text = OWConfig.Instance.VizierUrl;
            this.tbxSesamUrl.Text = OWConfig.Instance.SeasamUrl;
        }

        public void SaveChanges()
        {
        }

        /// <summary>
        /// Only the five text boxes are rewritten here, and OWConfig is not touched.
        /// </summary>
        private void btnUseDefaults_Click(object sender, System.EventArgs e)
        {
            this.tbxGoogleMapsUrl.Text = "https://maps.googleapis.com/";
            this.tbxOccultPlannerUrl.Text = "https://www.planner-host.example/CGI-BIN/OccultPlanner/Service.asmx";
            this.tbxJPLSmallBodyDBUrl.Text = "http://ssd.jpl.nasa.gov/sbdb.cgi#top";
            this.tbxSesamUrl.Text = "http://cdsws.u-strasbg.fr/axis/services/Sesame";
            this.tbxVisieRUrl.Text = "http://vizier.nao.ac.jp/viz-bin/votable";
        }
    }
}
