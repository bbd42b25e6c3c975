/*
 * Shows an advanced settings dialog with a tree on the left and one settings panel on the right.
 * Each tree node's Tag string chooses which panel is docked into the right half of the split
 * container. The constructor builds every panel up front, so edits on a panel stay in place while
 * the user moves between nodes. OK copies the values from all panels into OWConfig.Instance,
 * checks some of them, saves, and then sets DialogResult to Retry when events and predictions need
 * refreshing, or to OK otherwise.
 */
namespace OccultWatcher
{
    using System;
    using System.Windows.Forms;
    using OccultWatcher.Config.Translations;
    using OccultWatcher.Config;
    using OccultWatcher.StarCatalogues;

    public partial class frmAdvancedSettings : Form
    {
        private frmMain m_MainForm;
        /// <summary>
        /// Read only in the Load handler, so it must be set after construction and before the form
        /// is shown; false removes the node tagged "6" (Event Reminder).
        /// </summary>
        internal bool IncludeReminderSettings = true;

        /// <summary>
        /// One panel per settings page, each reached through a Tag value in tvSettings_AfterSelect;
        /// they are created once and reused for the life of the dialog.
        /// </summary>
        AdvancedSettings.ucMaintenance m_MaintenanceCtl;
        AdvancedSettings.ucWebServices m_ServicesCtl;
        AdvancedSettings.ucDataAndFiltering m_DataAndFiltering;
        AdvancedSettings.ucCustomColours m_CustomColours;
        AdvancedSettings.ucWarningThreshold m_WarningThreshold;
        AdvancedSettings.ucMiscellaneous m_Miscellaneous;
        AdvancedSettings.ucReminder m_Reminder;
        AdvancedSettings.ucObservationPlanner m_ObservationPlanner;
        AdvancedSettings.ucPersonalPredictions m_PersonalPredictions;
        AdvancedSettings.ucGoogleMaps m_GoogleMaps;
        AdvancedSettings.ucInstrumentalMagnitudes m_InstrumentalMagnitudes;

        public frmAdvancedSettings(frmMain mainForm)
        {
            InitializeComponent();
            LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);

            m_MainForm = mainForm;
            m_MaintenanceCtl = new AdvancedSettings.ucMaintenance(m_MainForm);
            m_ServicesCtl = new AdvancedSettings.ucWebServices(m_MainForm);
            // This panel comes from a static Instance call instead of being constructed here like
            // the others.
            m_DataAndFiltering = AdvancedSettings.ucDataAndFiltering.Instance(m_MainForm);
            m_CustomColours = new AdvancedSettings.ucCustomColours(m_MainForm);
            m_WarningThreshold = new AdvancedSettings.ucWarningThreshold(m_MainForm);
            m_Miscellaneous = new AdvancedSettings.ucMiscellaneous(m_MainForm);
            m_Reminder = new AdvancedSettings.ucReminder(m_MainForm);
            m_ObservationPlanner = new AdvancedSettings.ucObservationPlanner(m_MainForm);
            m_PersonalPredictions = new AdvancedSettings.ucPersonalPredictions(m_MainForm);
            m_GoogleMaps = new AdvancedSettings.ucGoogleMaps(m_MainForm);
            m_InstrumentalMagnitudes = new AdvancedSettings.ucInstrumentalMagnitudes(m_MainForm);

            this.Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.Title");
            btnCancel.Text = LanguageManagerFactory.LanguageManager.GetString("CANCEL");
            // These indices follow the designer's node order, not the Tag values: Nodes[0] carries
            // Tag "5" and Nodes[5] carries Tag "6". All texts must be set before RemoveAt below
            // shifts the positions.
            tvSettings.Nodes[0].Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.tabWarningThresholds");
            tvSettings.Nodes[1].Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.tabDataAndFiltering");
            tvSettings.Nodes[2].Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.tabMaintenance");
            tvSettings.Nodes[3].Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.tabWebServices");
            tvSettings.Nodes[4].Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.tabColours");
            tvSettings.Nodes[5].Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.lblReminder");
            tvSettings.Nodes[6].Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.tabMiscellaneous");
            tvSettings.Nodes[7].Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.tabPlanner");
            tvSettings.Nodes[8].Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.tabGoogleMaps");
            tvSettings.Nodes[9].Text = LanguageManagerFactory.LanguageManager.GetString("OptionsForm.tabPersonalPredictions");
            tvSettings.Nodes[10].Text = LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.tabInstrMag");

            // Removes the Colours node (Tag "4"), which leaves ten nodes; the OK handler still
            // reads m_CustomColours in the state it was constructed in.
            tvSettings.Nodes.RemoveAt(4);
            tvSettings.SelectedNode = tvSettings.Nodes[0];
            tvSettings.Select();
            tvSettings.Focus();
            // Replaces the fixed light colour set in the designer with the background of the
            // current colour scheme.
            tvSettings.BackColor = OWConfig.Instance.CurrentColorScheme.AllEventsBackground;
        }

        /// <summary>
        /// Selects specified tab index. The first tab has index 0
        /// </summary>
        internal int SelectedTabIndex
        {
            // Matches on the node's Tag, not on its position. For example, value 6 selects Event
            // Reminder although it is the sixth node, and value 4 matches nothing once Colours is
            // removed, so the selection stays unchanged.
            set
            {
                foreach (TreeNode node in tvSettings.Nodes)
                {
                    if (Convert.ToInt32(node.Tag) == value)
                    {
                        tvSettings.SelectedNode = node;
                        break;
                    }
                }
            }
        }

        #region Control event handlers

        /// <summary>
        /// Maps the selected node's Tag to a panel. Tag 2 has no branch, and any unknown value
        /// leaves the current panel in place.
        /// </summary>
        private void tvSettings_AfterSelect(object sender, TreeViewEventArgs e)
        { 
            if (tvSettings.SelectedNode != null)
            {
                // The Tag must be a numeric string: the cast throws on any other type, and
                // int.Parse throws on text that is not a number.
                int ctlIndex = int.Parse((string)tvSettings.SelectedNode.Tag);
                if (ctlIndex == 0)
                    LoadControl(m_MaintenanceCtl);
                else if (ctlIndex == 1)
                    LoadControl(m_ServicesCtl);
                else if (ctlIndex == 3)
                    LoadControl(m_DataAndFiltering);
                else if (ctlIndex == 4)
                    LoadControl(m_CustomColours);
                else if (ctlIndex == 5)
                    LoadControl(m_WarningThreshold);
                else if (ctlIndex == 6)
                    LoadControl(m_Reminder);
                else if (ctlIndex == 7)
                    LoadControl(m_Miscellaneous);
                else if (ctlIndex == 8)
                    LoadControl(m_ObservationPlanner);
                else if (ctlIndex == 9)
                    LoadControl(m_GoogleMaps);
                else if (ctlIndex == 10)
                    LoadControl(m_PersonalPredictions);
                else if (ctlIndex == 11)
                    LoadControl(m_InstrumentalMagnitudes);
            }
        }

        /// <summary>
        /// Controls.Clear detaches the previous panel without disposing it, so its field still
        /// holds the same instance and its unsaved edits when the user selects it again.
        /// </summary>
        private void LoadControl(Control ctl)
        {
            splitContainer.Panel2.Controls.Clear();
            splitContainer.Panel2.Controls.Add(ctl);
            ctl.Show();
            ctl.Dock = DockStyle.Fill;
            ctl.Focus();
        }

        /// <summary>
        /// Returning before DialogResult is set leaves it at None, so the dialog stays open after a
        /// failed check. Values assigned to OWConfig.Instance before that point remain in memory,
        /// but Save is not called.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // part 0 - reminder settings
                if (OWConfig.Instance.ReminderEnabled)
                {
                    // Reminder settings are checked and saved only when reminders are already
                    // enabled in the configuration. A false result means the panel rejected its
                    // input.
                    if (!m_Reminder.SaveReminderSettings())
                    {
                        return; // the settings controls are not valid
                    }
                   
                }

                // part 1 - web sevices
                bool bRefreshAllAndPredictions = false;
                // The comparisons ignore case, so a URL that differs only in letter case is not
                // written back. The Google Maps URL is assigned to the m_CustomGoogleMapUrl field
                // directly rather than through its property.
                if (!m_ServicesCtl.tbxGoogleMapsUrl.Text.Equals(OWConfig.Instance.CustomGoogleMapUrl, StringComparison.InvariantCultureIgnoreCase))
                    OWConfig.Instance.m_CustomGoogleMapUrl = m_ServicesCtl.tbxGoogleMapsUrl.Text;
                if (!m_ServicesCtl.tbxOccultPlannerUrl.Text.Equals(OWConfig.Instance.PlannerWebServiceUrl, StringComparison.InvariantCultureIgnoreCase))
                    OWConfig.Instance.PlannerWebServiceUrl = m_ServicesCtl.tbxOccultPlannerUrl.Text;
                if (!m_ServicesCtl.tbxSesamUrl.Text.Equals(OWConfig.Instance.SeasamUrl, StringComparison.InvariantCultureIgnoreCase))
                    OWConfig.Instance.SeasamUrl = m_ServicesCtl.tbxSesamUrl.Text;
                if (!m_ServicesCtl.tbxVisieRUrl.Text.Equals(OWConfig.Instance.VizierUrl, StringComparison.InvariantCultureIgnoreCase))
                    OWConfig.Instance.VizierUrl = m_ServicesCtl.tbxVisieRUrl.Text;
                if (!m_ServicesCtl.tbxJPLSmallBodyDBUrl.Text.Equals(OWConfig.Instance.JPLSmallBodyDBUrl, StringComparison.InvariantCultureIgnoreCase))
                    OWConfig.Instance.JPLSmallBodyDBUrl = m_ServicesCtl.tbxJPLSmallBodyDBUrl.Text;

                // Switching the satellite option on or off requests a full refresh of events and
                // predictions.
                if (OWConfig.Instance.ConsiderAsteroidSatelites != m_DataAndFiltering.cbxIncludeSatelites.Checked)
                {
                    bRefreshAllAndPredictions = true;
                   
                }
                OWConfig.Instance.ConsiderAsteroidSatelites = m_DataAndFiltering.cbxIncludeSatelites.Checked;

                // The comparison works on boxed int values. For example, changing 30 to 60 days
                // sets the refresh flag, while keeping 30 does not.
                if (!Object.Equals(OWConfig.Instance.HowManyDaysAhead, (int)m_DataAndFiltering.nddFilterOutFutureEvDays.Value))
                {
                    bRefreshAllAndPredictions = true;
                }
                OWConfig.Instance.HowManyDaysAhead = (int)m_DataAndFiltering.nddFilterOutFutureEvDays.Value;

                // Changing the age limit for deleting events does not set the refresh flag.
                OWConfig.Instance.DeleteEventsOlderThan = (int)m_DataAndFiltering.nddDeleteOlderEvDays.Value;
                // The scheme is rewritten when the selected index changes, and also every time OK
                // is pressed while the stored scheme is Custom. This way the custom colours are
                // read again from the panel, but CurrentColorScheme is rebuilt here only when the
                // new selection is Custom.
                if (OWConfig.Instance.ColorScheme != m_CustomColours.cbxColorScheme.SelectedIndex || OWConfig.Instance.ColorScheme == (int)ColorScheme.ColorSchemeType.Custom)
                {
                    OWConfig.Instance.ColorScheme = m_CustomColours.cbxColorScheme.SelectedIndex;
                    if (m_CustomColours.cbxColorScheme.SelectedIndex == (int)ColorScheme.ColorSchemeType.Custom)
                    {
                        ColorScheme.CustomColors colScheme = m_CustomColours.GetCustomColors();
                        OWConfig.Instance.CurrentColorScheme = new ColorScheme(colScheme);
                    }                
                }
                // The numeric up-down values are decimals; the int casts drop any fractional part,
                // so 12.9 becomes 12.
                OWConfig.Instance.ThresholdErrorInTime = (double)m_WarningThreshold.nudErrInTime.Value;
                OWConfig.Instance.ThresholdMagDrop = (double)m_WarningThreshold.nudMagnDrop.Value;
                OWConfig.Instance.ThresholdMaxDuration = (double)m_WarningThreshold.nudMaxDur.Value;
                OWConfig.Instance.ThresholdMoonDistance = (int)m_WarningThreshold.nudMoonDist.Value;
                OWConfig.Instance.ThresholdStarAltitude = (int)m_WarningThreshold.nudStarAltitude.Value;
                OWConfig.Instance.ThresholdStarAltitudeUpper = (int)m_WarningThreshold.nudMaxStarAltitude.Value;
                OWConfig.Instance.ThresholdStarMagnitude = (double)m_WarningThreshold.nudStarMagn.Value;
                OWConfig.Instance.ThresholdMagDropErrorPercentage = (double)m_WarningThreshold.nudMagnDropErrorPercentage.Value;
                OWConfig.Instance.UseOldStyleGroupByFeedMode = m_Miscellaneous.cbxShowOriginalPrediction.Checked;
                OWConfig.Instance.ShowCloudCoverWithColours = m_Miscellaneous.cbxCloudCoverColour.Checked;

                // Instrumental Magnitudes settings start ----------------------------------
                OWConfig.Instance.InstumentalMagsEnableQuickDropdown = m_InstrumentalMagnitudes.cbxEnableQuickDropdown.Checked;
                // The local catalogue flag and camera id are stored before the UCAC4 directory is
                // checked below.
                OWConfig.Instance.InstumentalMagsUseLocalUCAC4Catalogue = m_InstrumentalMagnitudes.rbLocalUCAC4.Checked;
                OWConfig.Instance.InstumentalMagsSelectedCameraId = m_InstrumentalMagnitudes.GetSelectedCameraId();
                OWConfig.Instance.InstumentalMagsGivenToAddins = m_InstrumentalMagnitudes.cbxProvideMagsToAddins.Checked;

                // The directory is checked only when the local UCAC4 catalogue is chosen;
                // otherwise the stored path is left unchanged.
                if (m_InstrumentalMagnitudes.rbLocalUCAC4.Checked)
                {
                    string path = m_InstrumentalMagnitudes.tbxUCAC4Location.Text;
                    if (!System.IO.Directory.Exists(path))
                    {
                        MessageBox.Show(m_MainForm, string.Format(LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.PersPred.errDirectoryNotExist"), path),
                            "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        m_InstrumentalMagnitudes.tbxUCAC4Location.Focus();
                        return; // the settings are not valid
                    }
                    // The path is passed by ref, so the catalogue check can change it; the value
                    // that is saved is the one after this call.
                    if (!StarCatalogueFacade.IsValidCatalogLocation(StarCatalog.UCAC4, ref path))
                    {
                        MessageBox.Show(m_MainForm, string.Format(LanguageManagerFactory.LanguageManager.GetString("AdvancedForm.PersPred.errDirectoryNotUCAC4Path"), path),
                            "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        m_InstrumentalMagnitudes.tbxUCAC4Location.Focus();
                        return; // the settings are not valid
                    }
                    OWConfig.Instance.InstumentalMagsLocalUCAC4Path = path;
                }
                // Instrumental Magnitudes settings end ----------------------------------

                // Observation Planner
                m_ObservationPlanner.SaveSettings();
                
                // Google maps
                m_GoogleMaps.SaveSettings();

                // Personal predictions check and save their own settings, and report through the
                // out parameter whether predictions must be recomputed.
                bool bRefreshPredictions;
                if (!m_PersonalPredictions.VerifyAndSaveSettings(out bRefreshPredictions))
                {
                    return; // the settings are not valid
                }
                if (bRefreshPredictions)
                {
                    bRefreshAllAndPredictions = true;
                }

                // Reached only when every check above has passed.
                OWConfig.Instance.Save();
                // Retry tells the caller that events and predictions should be refreshed; it is
                // set when satellites, the days-ahead filter or personal predictions changed.
                this.DialogResult = bRefreshAllAndPredictions ? DialogResult.Retry : DialogResult.OK;
            }
            finally
            {
                // Restores the normal cursor on every path out of the handler, including the early
                // returns taken when a check fails.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs once the caller has had the chance to set IncludeReminderSettings.
        /// </summary>
        private void frmAdvancedSettings_Load(object sender, EventArgs e)
        {
            if (!IncludeReminderSettings)
            {
                // remove the reminder items 
                foreach (TreeNode node in tvSettings.Nodes)
                {
                    // The Tag is compared as the string "6", so the Event Reminder node is matched
                    // no matter where it sits in the list.
                    if ("6".Equals(node.Tag))
                    {
                        tvSettings.Nodes.Remove(node);
                        // The loop stops as soon as the node is removed, so it never continues
                        // over the collection it has just changed.
                        break;
                    }
                }     
            }
        }
        #endregion
    }
}
