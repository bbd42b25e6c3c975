/*
 * An options dialog that copies the current OWConfig values into its controls when it is built. It
 * lets the user edit a private list of saved sites and writes everything back only when OK passes
 * validation. ReadSite and ReadCoordinate check the site boxes, mark a refused box with
 * errorProvider and move focus to it. The planner account works apart from OK and Cancel: it is
 * saved as soon as the planner service accepts it. After a language change is saved, a message is
 * posted to the main form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using OccultWatcher.Core;
using OccultWatcher.Feeds;
using OccultWatcher.Planning;
using Shared;
using Shared.Notification;

namespace OccultWatcher
{
    /// <summary>
    /// The options: the home site and saved sites, units and time display, language, the enabled
    /// feeds and the Occult Planner account. OK saves them to OWConfig.
    /// </summary>
    internal class frmOptions : System.Windows.Forms.Form
    {
        // EventReceiversManager.MSG_LANGUAGE_CHANGED; it is honoured when frmMain is the sender.
        private const byte MSG_LANGUAGE_CHANGED = 26;

        /// <summary>
        /// Working copy of OWConfig.SavedSites. Its entries are the same objects as
        /// lbSavedSites.Items, so removing by reference works in both. It is copied back only on
        /// OK; Cancel just drops it.
        /// </summary>
        private List<SiteEntry> m_SavedSites;

        private IContainer components;
        private TabControl tabControl;
        private TabPage tabHomeSite;
        private TabPage tabDisplay;
        private TabPage tabFeeds;
        private TabPage tabPlanner;
        private Label lblSiteName;
        private Label lblLongitude;
        private Label lblLatitude;
        private Label lblSavedSites;
        internal TextBox tbxSiteName;
        internal TextBox tbxLongitude;
        internal TextBox tbxLatitude;
        internal ListBox lbSavedSites;
        internal Button btnAddSite;
        private Button btnRemoveSite;
        private GroupBox gbUnits;
        internal RadioButton rbMetric;
        internal RadioButton rbImperial;
        private GroupBox gbTime;
        internal RadioButton rbLocalTime;
        internal RadioButton rbUniversalTime;
        internal CheckBox cbxAzimuthAsWorldDirection;
        private Label lblLanguage;
        internal ComboBox cbLanguage;
        private Label lblFeeds;
        internal CheckedListBox clbFeeds;
        private Label lblAccount;
        private Label lblAccountName;
        private Button btnConfigureAccount;
        internal Button btnOK;
        private Button btnCancel;
        /// <summary>
        /// Marks a refused box with an error icon. Each check clears its own box again once the
        /// value passes.
        /// </summary>
        private ErrorProvider errorProvider;

        public frmOptions()
        {
            InitializeComponent();
            ILanguageManager lang = LanguageManagerFactory.LanguageManager;
            lang.ConfigureRightToLeft(this);

            // The current text is passed as a fallback for when the key has no translation.
            Text = lang.GetString("OptionsForm.Title", Text);
            tabHomeSite.Text = lang.GetString("OptionsForm.txtHome");
            tabPlanner.Text = lang.GetString("OptionsForm.tabPlanner");
            lblLongitude.Text = lang.GetString("OptionsForm.lblLongitude");
            lblLatitude.Text = lang.GetString("OptionsForm.lblLatitude");
            lblAccount.Text = lang.GetString("OptionsForm.lblEmail");
            btnOK.Text = lang.GetString("OK");
            btnCancel.Text = lang.GetString("CANCEL");
            // These keys are built from each control's Name, so renaming a control changes the key
            // it looks up. The controls above use fixed keys instead.
            foreach (Control ctl in new Control[] { tabDisplay, tabFeeds, lblSiteName, lblSavedSites, btnAddSite, btnRemoveSite, gbUnits, rbMetric, rbImperial,
                gbTime, rbLocalTime, rbUniversalTime, cbxAzimuthAsWorldDirection, lblLanguage, lblFeeds, btnConfigureAccount })
                ctl.Text = lang.GetString("OptionsForm." + ctl.Name, ctl.Text);

            SiteEntry home = OWConfig.Instance.HomeSite;
            tbxSiteName.Text = home.Name;
            // Each coordinate is shown in the format it was entered in, so decimal input comes
            // back as decimal.
            tbxLongitude.Text = FormatCoordinate(home.Longitude, home.LongitudeFormat);
            tbxLatitude.Text = FormatCoordinate(home.Latitude, home.LatitudeFormat);

            // A copy, so adding or deleting sites leaves OWConfig untouched until OK.
            m_SavedSites = new List<SiteEntry>(OWConfig.Instance.SavedSites);
            foreach (SiteEntry site in m_SavedSites)
                lbSavedSites.Items.Add(site);

            // Both radio buttons are set explicitly so each pair starts with exactly one choice.
            rbImperial.Checked = OWConfig.Instance.UseImperialSystem;
            rbMetric.Checked = !OWConfig.Instance.UseImperialSystem;
            rbUniversalTime.Checked = OWConfig.Instance.UseUniversalTime;
            rbLocalTime.Checked = !OWConfig.Instance.UseUniversalTime;
            cbxAzimuthAsWorldDirection.Checked = OWConfig.Instance.AzimuthAsWorldDirection;

            foreach (ILanguageManager lm in LanguageManagerFactory.AvailableLanguages)
            {
                cbLanguage.Items.Add(lm);
                // If no language matches, nothing is selected, and OK then treats the language as
                // unchanged.
                if (lm.Language == OWConfig.Instance.OWLanguage)
                    cbLanguage.SelectedItem = lm;
            }

            foreach (FeedEntry feed in FeedManager.Instance.Feeds)
                clbFeeds.Items.Add(feed, OWConfig.Instance.IsFeedEnabled(feed.ID));

            ShowAccount();
        }

        /// <summary>
        /// Opens the dialog on the Occult Planner account page.
        /// </summary>
        internal void PrepareConfigurePlannerAccount()
        {
            // Only selects the page and focus; the caller still has to show the dialog.
            tabControl.SelectedTab = tabPlanner;
            ActiveControl = btnConfigureAccount;
        }

        private void ShowAccount()
        {
            // Shows "-" when no account has been stored yet.
            lblAccountName.Text = string.IsNullOrEmpty(OWConfig.Instance.PlannerAccountName) ? "-" : OWConfig.Instance.PlannerAccountName;
        }

        /// <summary>
        /// Degrees as a decimal number when the site was entered so, else as "D MM SS.SS".
        /// </summary>
        private static string FormatCoordinate(double value, int format)
        {
            // Format 1 gives a signed decimal with six places. The invariant culture keeps a point
            // separator in any locale, so -71.5 becomes "-71.500000".
            if (format == 1)
                return value.ToString("+0.000000;-0.000000", CultureInfo.InvariantCulture);
            return AstroConvert.ToStringValue(value, "+D MM SS.TT");
        }

        /// <summary>
        /// Reads a coordinate box; text that is no coordinate or lies beyond the limit is marked
        /// and refused.
        /// </summary>
        private bool ReadCoordinate(TextBox tbx, double limit, out double value, out int format)
        {
            // The limit is compared with the absolute value, so a box read as -90 passes for
            // latitude but 90.5 is refused.
            if (!AstroConvert.ReadObserverCoord(tbx.Text, false, out value, out format) || System.Math.Abs(value) > limit)
            {
                errorProvider.SetError(tbx, LanguageManagerFactory.LanguageManager.GetString("OptionsForm.errInvalidCoordinate", "Invalid coordinate"));
                tbx.Focus();
                return false;
            }
            errorProvider.SetError(tbx, null);
            return true;
        }

        /// <summary>
        /// Reads the site boxes into <paramref name="site"/>; false when a value is refused.
        /// </summary>
        private bool ReadSite(SiteEntry site)
        {
            // The name is checked first, so with several bad boxes focus lands on the first one in
            // form order.
            if (tbxSiteName.Text.Trim().Length == 0)
            {
                errorProvider.SetError(tbxSiteName, LanguageManagerFactory.LanguageManager.GetString("OptionsForm.errNoSiteName", "Enter the name of the site"));
                tbxSiteName.Focus();
                return false;
            }
            errorProvider.SetError(tbxSiteName, null);

            double longitude, latitude;
            int longitudeFormat, latitudeFormat;
            // The || operator short-circuits, so latitude is not read, and its mark not updated,
            // when longitude is refused.
            if (!ReadCoordinate(tbxLongitude, 180, out longitude, out longitudeFormat) ||
                !ReadCoordinate(tbxLatitude, 90, out latitude, out latitudeFormat))
                return false;

            // The site is written only after every check passes, so a refused entry leaves it
            // unchanged.
            site.Name = tbxSiteName.Text.Trim();
            site.Longitude = longitude;
            site.Latitude = latitude;
            site.LongitudeFormat = longitudeFormat;
            site.LatitudeFormat = latitudeFormat;
            return true;
        }

        private void btnAddSite_Click(object sender, EventArgs e)
        {
            // A new object on every click. Values equal to an existing entry are not checked, so
            // saving twice lists the site twice.
            SiteEntry site = new SiteEntry();
            if (!ReadSite(site))
                return;
            m_SavedSites.Add(site);
            lbSavedSites.Items.Add(site);
        }

        private void btnRemoveSite_Click(object sender, EventArgs e)
        {
            // With nothing selected the click does nothing.
            SiteEntry site = lbSavedSites.SelectedItem as SiteEntry;
            if (site != null)
            {
                m_SavedSites.Remove(site);
                lbSavedSites.Items.Remove(site);
            }
        }

        /// <summary>
        /// A saved site chosen in the list becomes the home site.
        /// </summary>
        private void lbSavedSites_SelectedIndexChanged(object sender, EventArgs e)
        {
            SiteEntry site = lbSavedSites.SelectedItem as SiteEntry;
            // Delete is only possible while a saved site is selected.
            btnRemoveSite.Enabled = site != null;
            if (site != null)
            {
                // Only the boxes change here; the home site itself is taken from them when OK is
                // pressed.
                tbxSiteName.Text = site.Name;
                tbxLongitude.Text = FormatCoordinate(site.Longitude, site.LongitudeFormat);
                tbxLatitude.Text = FormatCoordinate(site.Latitude, site.LatitudeFormat);
            }
        }

        private void lbSavedSites_Format(object sender, ListControlConvertEventArgs e)
        {
            SiteEntry site = (SiteEntry)e.ListItem;
            // Shows, for example, "Club  [+12.500000; -33.250000]" for a site entered in decimal
            // degrees.
            e.Value = string.Format("{0}  [{1}; {2}]", site.Name,
                FormatCoordinate(site.Longitude, site.LongitudeFormat), FormatCoordinate(site.Latitude, site.LatitudeFormat));
        }

        private void cbLanguage_Format(object sender, ListControlConvertEventArgs e)
        {
            // Only the displayed text changes; the items stay ILanguageManager objects, which
            // btnOK_Click relies on through SelectedItem.
            e.Value = ((ILanguageManager)e.ListItem).LanguageName;
        }

        private void clbFeeds_Format(object sender, ListControlConvertEventArgs e)
        {
            // The items stay FeedEntry objects, so btnOK_Click can read each feed's ID by index.
            e.Value = ((FeedEntry)e.ListItem).Title;
        }

        /// <summary>
        /// The account is checked with the planner service before it is kept.
        /// </summary>
        private void btnConfigureAccount_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            Service service;
            try
            {
                // The finally block restores the cursor even if creating the service throws, but
                // that exception is not caught here.
                service = new Service();
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            using (frmConfigureAccount frm = new frmConfigureAccount(service))
            {
                if (frm.ShowDialog(this) != DialogResult.OK)
                    return;

                Cursor = Cursors.WaitCursor;
                try
                {
                    // If the service refuses the email and password, it throws and the code below
                    // is skipped, so the stored account stays as it was.
                    service.GetUserAccountInfo(frm.tbxEmail.Text, frm.tbxPassword.Text, true);

                    string passwordHash;
                    // The password is stored only as the output of EncryptSymetric with
                    // Service.OCCULT_PLANNER_PASS, never as entered.
                    CryptoHelper.EncryptSymetric(frm.tbxPassword.Text, Service.OCCULT_PLANNER_PASS, out passwordHash);
                    OWConfig.Instance.PlannerAccountName = frm.tbxEmail.Text;
                    OWConfig.Instance.PlannerPasswordHash = passwordHash;
                    // This saves at once, so the account is kept even if the Options dialog is
                    // later cancelled.
                    OWConfig.Instance.SavePlanner();
                    ShowAccount();
                }
                catch (System.Web.Services.Protocols.SoapException ex)
                {
                    // The SOAP fault detail text is preferred over the generic exception message
                    // when the service supplies one.
                    MessageBox.Show(this, ex.Detail != null ? ex.Detail.InnerText : ex.Message, "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ex.Message, "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A clone is used, so a refused entry leaves OWConfig.HomeSite untouched.
            SiteEntry home = OWConfig.Instance.HomeSite.Clone();
            if (!ReadSite(home))
            {
                // Switches to the page holding the marked box so the user can see why OK did
                // nothing.
                tabControl.SelectedTab = tabHomeSite;
                return;
            }

            // The home site keeps its link to the saved site at the same place.
            SiteEntry savedAs = null;
            // The first saved site that IsTheSameSiteAs matches wins; with no match, SetSameSiteAs
            // receives null.
            foreach (SiteEntry site in m_SavedSites)
            {
                if (site.IsTheSameSiteAs(home))
                {
                    savedAs = site;
                    break;
                }
            }
            home.SetSameSiteAs(savedAs);
            OWConfig.Instance.HomeSite = home;
            // The existing list object is refilled rather than replaced, so any code holding
            // OWConfig.SavedSites sees the new entries.
            OWConfig.Instance.SavedSites.Clear();
            OWConfig.Instance.SavedSites.AddRange(m_SavedSites);

            OWConfig.Instance.UseImperialSystem = rbImperial.Checked;
            OWConfig.Instance.UseUniversalTime = rbUniversalTime.Checked;
            OWConfig.Instance.AzimuthAsWorldDirection = cbxAzimuthAsWorldDirection.Checked;

            // Every listed feed is either added or removed, so the stored set matches the check
            // boxes exactly.
            for (int i = 0; i < clbFeeds.Items.Count; i++)
            {
                int feedId = ((FeedEntry)clbFeeds.Items[i]).ID;
                if (clbFeeds.GetItemChecked(i))
                    OWConfig.Instance.AddFeedIndex(feedId);
                else
                    OWConfig.Instance.RemoveFeedIndex(feedId);
            }

            ILanguageManager language = cbLanguage.SelectedItem as ILanguageManager;
            // The comparison is made before the assignment below; otherwise a change could never
            // be detected.
            bool languageChanged = language != null && language.Language != OWConfig.Instance.OWLanguage;
            if (languageChanged)
                OWConfig.Instance.OWLanguage = language.Language;

            // Everything, including the new language, is saved before the main form is told of the
            // change.
            OWConfig.Instance.Save();

            if (languageChanged)
            {
                // The owner is tried first; otherwise the first open frmMain is used. If none is
                // found, no message is sent.
                frmMain mainForm = Owner as frmMain;
                foreach (Form form in Application.OpenForms)
                {
                    if (mainForm == null)
                        mainForm = form as frmMain;
                }
                if (mainForm != null)
                    NotificationManager.PostMessage(mainForm, MSG_LANGUAGE_CHANGED, null, language.Language);
            }

            // Setting DialogResult tells ShowDialog callers that the options were saved.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// components owns errorProvider, so disposing it releases the error provider.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cancel closes the dialog through its DialogResult and CancelButton without any handler,
        /// so nothing is written. The three Format handlers only run because FormattingEnabled is
        /// set on their lists. Delete starts disabled until a site is selected.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            tabControl = new TabControl();
            tabHomeSite = new TabPage();
            tabDisplay = new TabPage();
            tabFeeds = new TabPage();
            tabPlanner = new TabPage();
            lblSiteName = new Label();
            lblLongitude = new Label();
            lblLatitude = new Label();
            lblSavedSites = new Label();
            tbxSiteName = new TextBox();
            tbxLongitude = new TextBox();
            tbxLatitude = new TextBox();
            lbSavedSites = new ListBox();
            btnAddSite = new Button();
            btnRemoveSite = new Button();
            gbUnits = new GroupBox();
            rbMetric = new RadioButton();
            rbImperial = new RadioButton();
            gbTime = new GroupBox();
            rbLocalTime = new RadioButton();
            rbUniversalTime = new RadioButton();
            cbxAzimuthAsWorldDirection = new CheckBox();
            lblLanguage = new Label();
            cbLanguage = new ComboBox();
            lblFeeds = new Label();
            clbFeeds = new CheckedListBox();
            lblAccount = new Label();
            lblAccountName = new Label();
            btnConfigureAccount = new Button();
            btnOK = new Button();
            btnCancel = new Button();
            errorProvider = new ErrorProvider(components);
            ((ISupportInitialize)errorProvider).BeginInit();
            tabControl.SuspendLayout();
            SuspendLayout();

            // tabHomeSite
            lblSiteName.AutoSize = true;
            lblSiteName.Location = new Point(10, 12);
            lblSiteName.Name = "lblSiteName";
            lblSiteName.Text = "Site Name";
            tbxSiteName.Location = new Point(100, 9);
            tbxSiteName.Name = "tbxSiteName";
            tbxSiteName.Size = new Size(220, 20);
            tbxSiteName.TabIndex = 0;
            lblLongitude.AutoSize = true;
            lblLongitude.Location = new Point(10, 40);
            lblLongitude.Name = "lblLongitude";
            lblLongitude.Text = "Longitude";
            tbxLongitude.Location = new Point(100, 37);
            tbxLongitude.Name = "tbxLongitude";
            tbxLongitude.Size = new Size(120, 20);
            tbxLongitude.TabIndex = 1;
            lblLatitude.AutoSize = true;
            lblLatitude.Location = new Point(10, 68);
            lblLatitude.Name = "lblLatitude";
            lblLatitude.Text = "Latitude";
            tbxLatitude.Location = new Point(100, 65);
            tbxLatitude.Name = "tbxLatitude";
            tbxLatitude.Size = new Size(120, 20);
            tbxLatitude.TabIndex = 2;
            lblSavedSites.AutoSize = true;
            lblSavedSites.Location = new Point(10, 100);
            lblSavedSites.Name = "lblSavedSites";
            lblSavedSites.Text = "Saved Sites";
            lbSavedSites.FormattingEnabled = true;
            lbSavedSites.Location = new Point(13, 118);
            lbSavedSites.Name = "lbSavedSites";
            lbSavedSites.Size = new Size(307, 95);
            lbSavedSites.TabIndex = 3;
            lbSavedSites.Format += new ListControlConvertEventHandler(lbSavedSites_Format);
            lbSavedSites.SelectedIndexChanged += new EventHandler(lbSavedSites_SelectedIndexChanged);
            btnAddSite.Location = new Point(326, 118);
            btnAddSite.Name = "btnAddSite";
            btnAddSite.Size = new Size(75, 23);
            btnAddSite.TabIndex = 4;
            btnAddSite.Text = "Save Site";
            btnAddSite.UseVisualStyleBackColor = true;
            btnAddSite.Click += new EventHandler(btnAddSite_Click);
            btnRemoveSite.Enabled = false;
            btnRemoveSite.Location = new Point(326, 147);
            btnRemoveSite.Name = "btnRemoveSite";
            btnRemoveSite.Size = new Size(75, 23);
            btnRemoveSite.TabIndex = 5;
            btnRemoveSite.Text = "Delete";
            btnRemoveSite.UseVisualStyleBackColor = true;
            btnRemoveSite.Click += new EventHandler(btnRemoveSite_Click);
            tabHomeSite.Controls.AddRange(new Control[] { lblSiteName, tbxSiteName, lblLongitude, tbxLongitude, lblLatitude, tbxLatitude,
                lblSavedSites, lbSavedSites, btnAddSite, btnRemoveSite });
            tabHomeSite.Name = "tabHomeSite";
            tabHomeSite.Text = "Home Site";
            tabHomeSite.UseVisualStyleBackColor = true;

            // tabDisplay
            rbMetric.AutoSize = true;
            rbMetric.Location = new Point(12, 20);
            rbMetric.Name = "rbMetric";
            rbMetric.Text = "Metric (km)";
            rbImperial.AutoSize = true;
            rbImperial.Location = new Point(12, 43);
            rbImperial.Name = "rbImperial";
            rbImperial.Text = "Imperial (miles)";
            gbUnits.Controls.Add(rbMetric);
            gbUnits.Controls.Add(rbImperial);
            gbUnits.Location = new Point(10, 8);
            gbUnits.Name = "gbUnits";
            gbUnits.Size = new Size(190, 72);
            gbUnits.Text = "Units";
            rbLocalTime.AutoSize = true;
            rbLocalTime.Location = new Point(12, 20);
            rbLocalTime.Name = "rbLocalTime";
            rbLocalTime.Text = "Local time";
            rbUniversalTime.AutoSize = true;
            rbUniversalTime.Location = new Point(12, 43);
            rbUniversalTime.Name = "rbUniversalTime";
            rbUniversalTime.Text = "Universal time (UT)";
            gbTime.Controls.Add(rbLocalTime);
            gbTime.Controls.Add(rbUniversalTime);
            gbTime.Location = new Point(210, 8);
            gbTime.Name = "gbTime";
            gbTime.Size = new Size(190, 72);
            gbTime.Text = "Time";
            cbxAzimuthAsWorldDirection.AutoSize = true;
            cbxAzimuthAsWorldDirection.Location = new Point(12, 92);
            cbxAzimuthAsWorldDirection.Name = "cbxAzimuthAsWorldDirection";
            cbxAzimuthAsWorldDirection.Text = "Show the azimuth as a world direction (N, NE, E ...)";
            cbxAzimuthAsWorldDirection.UseVisualStyleBackColor = true;
            lblLanguage.AutoSize = true;
            lblLanguage.Location = new Point(10, 126);
            lblLanguage.Name = "lblLanguage";
            lblLanguage.Text = "Language";
            cbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            cbLanguage.FormattingEnabled = true;
            cbLanguage.Location = new Point(100, 123);
            cbLanguage.Name = "cbLanguage";
            cbLanguage.Size = new Size(180, 21);
            cbLanguage.Format += new ListControlConvertEventHandler(cbLanguage_Format);
            tabDisplay.Controls.AddRange(new Control[] { gbUnits, gbTime, cbxAzimuthAsWorldDirection, lblLanguage, cbLanguage });
            tabDisplay.Name = "tabDisplay";
            tabDisplay.Text = "Display";
            tabDisplay.UseVisualStyleBackColor = true;

            // tabFeeds
            lblFeeds.AutoSize = true;
            lblFeeds.Location = new Point(10, 10);
            lblFeeds.Name = "lblFeeds";
            lblFeeds.Text = "Get events from these feeds:";
            clbFeeds.CheckOnClick = true;
            clbFeeds.FormattingEnabled = true;
            clbFeeds.Location = new Point(13, 28);
            clbFeeds.Name = "clbFeeds";
            clbFeeds.Size = new Size(388, 184);
            clbFeeds.Format += new ListControlConvertEventHandler(clbFeeds_Format);
            tabFeeds.Controls.AddRange(new Control[] { lblFeeds, clbFeeds });
            tabFeeds.Name = "tabFeeds";
            tabFeeds.Text = "Feeds";
            tabFeeds.UseVisualStyleBackColor = true;

            // tabPlanner
            lblAccount.AutoSize = true;
            lblAccount.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblAccount.Location = new Point(10, 12);
            lblAccount.Name = "lblAccount";
            lblAccount.Text = "Email Address";
            lblAccountName.AutoSize = true;
            lblAccountName.Location = new Point(10, 32);
            lblAccountName.Name = "lblAccountName";
            btnConfigureAccount.Location = new Point(13, 60);
            btnConfigureAccount.Name = "btnConfigureAccount";
            btnConfigureAccount.Size = new Size(180, 23);
            btnConfigureAccount.Text = "Configure Existing Account";
            btnConfigureAccount.UseVisualStyleBackColor = true;
            btnConfigureAccount.Click += new EventHandler(btnConfigureAccount_Click);
            tabPlanner.Controls.AddRange(new Control[] { lblAccount, lblAccountName, btnConfigureAccount });
            tabPlanner.Name = "tabPlanner";
            tabPlanner.Text = "Occult Planner";
            tabPlanner.UseVisualStyleBackColor = true;

            // tabControl
            tabControl.Controls.Add(tabHomeSite);
            tabControl.Controls.Add(tabDisplay);
            tabControl.Controls.Add(tabFeeds);
            tabControl.Controls.Add(tabPlanner);
            tabControl.Location = new Point(8, 8);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new Size(420, 250);
            tabControl.TabIndex = 0;

            // btnOK
            btnOK.Location = new Point(272, 266);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 1;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);

            // btnCancel
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(353, 266);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;

            // errorProvider
            errorProvider.ContainerControl = this;

            // frmOptions
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(436, 298);
            Controls.Add(tabControl);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmOptions";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Options";
            ((ISupportInitialize)errorProvider).EndInit();
            tabControl.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
