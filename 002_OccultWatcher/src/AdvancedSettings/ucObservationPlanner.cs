/*
 * Lets the user choose how the observation planner picks a default site name, stored as type 0, 1
 * or 2: default names, user-typed home and mobile names, or the last submitted name. The
 * constructor localizes the captions and loads the current type and names from the shared OWConfig
 * instance. SaveSettings writes the choice back. All three radio buttons share one handler that
 * enables the name boxes only for type 1.
 */
using System;
using System.Windows.Forms;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;

namespace OccultWatcher.AdvancedSettings
{
    public partial class ucObservationPlanner : UserControl
    {
        public ucObservationPlanner(frmMain mainForm)
        {
            InitializeComponent();
            m_MainForm = mainForm;

            rbFixedSiteName.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Planner.rbFixedSiteName");
            rbOWDefaultSiteName.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Planner.rbOWDefaultSiteName");
            rbRememberSiteName.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Planner.rbRememberSiteName");
            lblHomeSite.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Planner.lblHomeSite");
            lblMobileSite.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Planner.lblMobileSite");

            tbxHomeSite.Text = OWConfig.Instance.PlannerUserHomeSiteName;
            tbxMobileSite.Text = OWConfig.Instance.PlannerUserMobileSiteName;

            // Any stored value other than 0 or 2 falls back to type 1. Checking a button here
            // raises the shared handler, which enables the boxes when type 1 is chosen.
            if (OWConfig.Instance.PlannerDefaultSiteNameType == 0)
                rbOWDefaultSiteName.Checked = true;
            else if (OWConfig.Instance.PlannerDefaultSiteNameType == 2)
                rbRememberSiteName.Checked = true;
            else
                rbFixedSiteName.Checked = true;
        }

        private void rbOWDefaultSiteName_CheckedChanged(object sender, EventArgs e)
        {
            // Raised for both the newly checked and the unchecked button, so the boxes always
            // follow the fixed-name button.
            tbxHomeSite.Enabled = rbFixedSiteName.Checked;
            tbxMobileSite.Enabled = rbFixedSiteName.Checked;
        }

        #region Internals

        /// <summary>
        /// Only type 1 stores the text boxes, so edits typed while another option is selected are
        /// dropped.
        /// </summary>
        internal void SaveSettings()
        {
            if (rbOWDefaultSiteName.Checked)
                OWConfig.Instance.PlannerDefaultSiteNameType = 0;
            else if (rbFixedSiteName.Checked)
            {
                OWConfig.Instance.PlannerDefaultSiteNameType = 1;
                OWConfig.Instance.PlannerUserHomeSiteName = tbxHomeSite.Text;
                OWConfig.Instance.PlannerUserMobileSiteName = tbxMobileSite.Text;
            }
            else
            {
                // If no last submitted name exists yet, it is seeded from the user home site name.
                if(String.IsNullOrEmpty(OWConfig.Instance.PlannerLastSubmittedSiteName ))
                    OWConfig.Instance.PlannerLastSubmittedSiteName = OWConfig.Instance.PlannerUserHomeSiteName;

                OWConfig.Instance.PlannerDefaultSiteNameType = 2;
            }
        }

        #endregion

    }
}
