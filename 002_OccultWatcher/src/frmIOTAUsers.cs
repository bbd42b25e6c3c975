/*
 * Edits a coordinator's list of observer sites and returns the ticked ones. Rows are loaded from
 * SavedSitesManager, and each row keeps its SavedSite in Tag, so both SelectedSites and saving
 * read sites back from rows. Add checks the name and both coordinates before it appends a row, and
 * remove deletes the selected rows. OK saves every row still listed; Cancel closes without saving.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using OccultWatcher.SavedCoordinatorUsers;

namespace OccultWatcher
{
    /// <summary>
    /// A coordinator's list of other observers' sites (coordinatedSites.dat). The ticked sites are
    /// handed back in SelectedSites, to be announced on the current event; the list, with any
    /// sites added or removed here, is saved when the dialog is closed with OK.
    /// </summary>
    internal class frmIOTAUsers : Form
    {
        private ListView lvSites;
        private TextBox tbxName;
        private TextBox tbxLongitude;
        private TextBox tbxLatitude;
        private Button btnAdd;
        private Button btnRemove;
        private Button btnOK;
        private Button btnCancel;

        public frmIOTAUsers()
        {
            InitializeComponent();
            LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);
            Text = "Coordinated Sites";
            btnOK.Text = LanguageManagerFactory.LanguageManager.GetString("OK");
            btnCancel.Text = LanguageManagerFactory.LanguageManager.GetString("CANCEL");

            foreach (SavedSite site in SavedSitesManager.LoadUserSites())
                AddSite(site);
        }

        internal IEnumerable<SavedSite> SelectedSites
        {
            // A lazy query: it reads the checked rows when it is enumerated, not when the property
            // is read.
            get { return lvSites.CheckedItems.Cast<ListViewItem>().Select(item => (SavedSite)item.Tag); }
        }

        private void AddSite(SavedSite site)
        {
            ListViewItem item = lvSites.Items.Add(site.Name);
            item.SubItems.Add(OWConfig.ObserverSiteCoordinateFormated(site.Longitude, 4));
            item.SubItems.Add(OWConfig.ObserverSiteCoordinateFormated(site.Latitude, 4));
            // Tag is the link that lets SelectedSites and btnOK_Click get the site back from a
            // row.
            item.Tag = site;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            SavedSite site = new SavedSite();
            int parsedTo;
            // Each failed check focuses the box to correct and adds nothing; a name of spaces only
            // counts as empty.
            if (string.IsNullOrEmpty(tbxName.Text.Trim()))
            {
                tbxName.Focus();
                return;
            }
            // The parsed value goes straight into the new site; a site is added only after name,
            // longitude and latitude all pass.
            if (!AstroConvert.ReadObserverCoord(tbxLongitude.Text, false, out site.Longitude, out parsedTo))
            {
                tbxLongitude.Focus();
                return;
            }
            if (!AstroConvert.ReadObserverCoord(tbxLatitude.Text, false, out site.Latitude, out parsedTo))
            {
                tbxLatitude.Focus();
                return;
            }
            site.Name = tbxName.Text.Trim();
            AddSite(site);
            // Cleared only after a successful add, so rejected input stays in the boxes to be
            // corrected.
            tbxName.Text = tbxLongitude.Text = tbxLatitude.Text = string.Empty;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // The selection is copied first, because removing an item changes SelectedItems while
            // it is being enumerated.
            foreach (ListViewItem item in lvSites.SelectedItems.Cast<ListViewItem>().ToArray())
                lvSites.Items.Remove(item);
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // All rows are saved, ticked or not, and they replace the stored list with exactly
            // what the dialog shows.
            SavedSitesManager.SaveUserSites(lvSites.Items.Cast<ListViewItem>().Select(item => (SavedSite)item.Tag).ToList());
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            lvSites = new ListView { Location = new Point(8, 8), Size = new Size(376, 160), View = View.Details, FullRowSelect = true, CheckBoxes = true, HideSelection = false };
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
            btnCancel = new Button { Location = new Point(309, 208), Size = new Size(75, 23), DialogResult = DialogResult.Cancel };

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(392, 240);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Controls.AddRange(new Control[] { lvSites, tbxName, tbxLongitude, tbxLatitude, btnAdd, btnRemove, btnOK, btnCancel });
        }
    }
}
