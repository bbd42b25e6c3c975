/*
 * Edits a working copy of the saved observing sites. The constructor fills m_Sites and the list
 * view from OWConfig.Instance.SavedSites. Adding and removing then change only that copy. Only
 * btnOK_Click writes it back and saves, so closing with Close or Escape leaves the configuration
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using OccultWatcher.Planning;

namespace OccultWatcher
{
    /// <summary>
    /// Edits the saved observing sites (OWConfig.SavedSites) the planner menus announce from.
    /// The changes are kept only when the dialog is closed with OK.
    /// </summary>
    internal class frmSavedSites : Form
    {
        /// <summary>
        /// Holds one entry per list row, in row order, kept in step by AddSite and btnRemove_Click.
        /// Each row's Tag refers to its entry here.
        /// </summary>
        private readonly List<SiteEntry> m_Sites = new List<SiteEntry>();

        private ListView lvSites;
        private TextBox tbxName;
        private TextBox tbxLongitude;
        private TextBox tbxLatitude;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnOK;
        private Button btnClose;

        public frmSavedSites()
        {
            InitializeComponent();
            LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);
            Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miConfigureSavedSites");
            btnOK.Text = LanguageManagerFactory.LanguageManager.GetString("OK");
            btnClose.Text = LanguageManagerFactory.LanguageManager.GetString("SavedSitesForm.btnClose");

            foreach (SiteEntry site in OWConfig.Instance.SavedSites)
                AddSite(site);
        }

        /// <summary>
        /// Offers an own announced station as a new favourite mobile site.
        /// </summary>
        internal void AddFavoriteMobileLocation(SubmittedPossion position)
        {
            SiteEntry site = new SiteEntry();
            site.Name = position.SiteName;
            site.Longitude = position.Longitude;
            site.Latitude = position.Latitude;
            site.FavoriteMobileLocation = true;
            // The new row is appended and selected but is stored only if the dialog later closes
            // with OK.
            AddSite(site).Selected = true;
        }

        private ListViewItem AddSite(SiteEntry site)
        {
            m_Sites.Add(site);
            ListViewItem item = lvSites.Items.Add(site.Name);
            item.SubItems.Add(OWConfig.ObserverSiteCoordinateFormated(site.Longitude, 4));
            item.SubItems.Add(OWConfig.ObserverSiteCoordinateFormated(site.Latitude, 4));
            item.Tag = site;
            return item;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            double longitude, latitude;
            int parsedTo;
            // The inputs are checked in order: name, then longitude, then latitude. The first one
            // that fails gets the focus and nothing is added. A name of only spaces counts as
            // empty because it is trimmed first.
            if (string.IsNullOrEmpty(tbxName.Text.Trim()))
            {
                tbxName.Focus();
                return;
            }
            if (!AstroConvert.ReadObserverCoord(tbxLongitude.Text, false, out longitude, out parsedTo))
            {
                tbxLongitude.Focus();
                return;
            }
            if (!AstroConvert.ReadObserverCoord(tbxLatitude.Text, false, out latitude, out parsedTo))
            {
                tbxLatitude.Focus();
                return;
            }
            SiteEntry site = new SiteEntry();
            site.Name = tbxName.Text.Trim();
            site.Longitude = longitude;
            site.Latitude = latitude;
            AddSite(site);
            // The boxes are cleared only after a successful add, so a rejected entry stays in
            // place to be corrected.
            tbxName.Text = tbxLongitude.Text = tbxLatitude.Text = string.Empty;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // Selected items are copied to an array first, so removing rows does not change the
            // collection being looped over.
            foreach (ListViewItem item in lvSites.SelectedItems.Cast<ListViewItem>().ToArray())
            {
                m_Sites.Remove((SiteEntry)item.Tag);
                lvSites.Items.Remove(item);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // The configured list is replaced as a whole, in row order, before being saved.
            OWConfig.Instance.SavedSites.Clear();
            OWConfig.Instance.SavedSites.AddRange(m_Sites);
            OWConfig.Instance.Save();
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// btnClose has DialogResult.Cancel and no handler, so it closes without saving. btnOK has
        /// no DialogResult and closes only through btnOK_Click.
        /// </summary>
        private void InitializeComponent()
        {
            lvSites = new ListView { Location = new Point(8, 8), Size = new Size(376, 160), View = View.Details, FullRowSelect = true, HideSelection = false };
            lvSites.Columns.Add(LanguageManagerFactory.LanguageManager.GetString("GoogleMap.txtSiteName"), 180);
            lvSites.Columns.Add(LanguageManagerFactory.LanguageManager.GetString("OptionsForm.lblLongitude"), 90);
            lvSites.Columns.Add(LanguageManagerFactory.LanguageManager.GetString("OptionsForm.lblLatitude"), 90);
            tbxName = new TextBox { Location = new Point(8, 176), Size = new Size(160, 20) };
            tbxLongitude = new TextBox { Location = new Point(176, 176), Size = new Size(80, 20) };
            tbxLatitude = new TextBox { Location = new Point(264, 176), Size = new Size(80, 20) };
            btnAdd = new Button { Location = new Point(352, 175), Size = new Size(32, 22), Text = "+" };
            btnAdd.Click += btnAdd_Click;
            btnRemove = new Button { Location = new Point(8, 208), Size = new Size(32, 23), Text = "-" };
            btnRemove.Click += btnRemove_Click;
            btnOK = new Button { Location = new Point(228, 208), Size = new Size(75, 23) };
            btnOK.Click += btnOK_Click;
            btnClose = new Button { Location = new Point(309, 208), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };

            AcceptButton = btnOK;
            CancelButton = btnClose;
            ClientSize = new Size(392, 240);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Controls.AddRange(new Control[] { lvSites, tbxName, tbxLongitude, tbxLatitude, btnAdd, btnRemove, btnOK, btnClose });
        }
    }
}
