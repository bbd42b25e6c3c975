/*
 * A dialog that confirms the site, observation method, timing method and station name before
 * observation results are submitted for an event. The constructor builds a PathInterpolator for
 * the event and shows either the site's fixed coordinates or editable coordinates filled from the
 * configured observer site. It fills SiteFPDistance and the distance label through
 * ComputeSitePosition. The method and timing combo boxes start from the last values stored in
 * OWConfig, and their change handlers turn the selected index back into the stored strings. OK
 * validates the inputs, saves the choices to OWConfig and, for typed coordinates, parses them into
 * m_Site and checks them again; Load closes the form with Cancel when the first distance came out
 * as NaN.
 */
using System;
using System.Windows.Forms;
using OccultWatcher.Config;
using OccultWatcher.Math;
using OccultWatcher.Config.Translations;
using AlriLin.Core.Events;

namespace OccultWatcher
{
    /// <summary>
    /// A simple form that allow to select the site name and the method
    /// used when submitting observation results.
    /// </summary>
    internal partial class frmConfirmSite : Form
    {
        /// <summary>
        /// The oberservation method.
        /// </summary>
        internal string SelectedMethod;

        /// <summary>
        /// The timing method.
        /// </summary>
        internal string SelectedTiming;

        /// <summary>
        /// The site name.
        /// </summary>
        internal string SelectedStationName;

        /// <summary>
        /// The fundamental plane distance in km.
        /// </summary>
        internal double SiteFPDistance;

        /// <summary>
        /// The site.
        /// </summary>
        private OccultWatcher.Config.SiteEntry m_Site;

        /// <summary>
        /// The PathInterpolator object used to compute site information.
        /// </summary>
        private PathInterpolator m_Interpolator;

        /// <summary>
        /// Default class constructor. 
        /// </summary>
        internal frmConfirmSite(OccultWatcher.Config.SiteEntry site, EventEntry evt, bool forceSiteName)
            : base()
        {

            // Must run first: it creates every control and wires the combo SelectedIndexChanged
            // handlers, so the SelectedIndex values set later by SetDefaultValues already fill
            // SelectedMethod and SelectedTiming.
            this.InitializeComponent();

            // Reconfigure the user interface according to the localization table.
            var lang = LanguageManagerFactory.LanguageManager;
            lang.ConfigureRightToLeft(this);

            // Kept for later use: Load checks it and puts its name in the error message, and
            // btnOK_Click writes the parsed coordinates into it.
            this.m_Site = site;

            this.Text = lang.GetString("frmConfirmSite.Title");
            lblEvent.Text = lang.GetString("frmConfirmSite.lblEvent");
            lblFeed.Text = lang.GetString("frmConfirmSite.lblFeed");
            lblSiteLocation.Text = lang.GetString("frmConfirmSite.lblSiteLocation");
            lblSiteLatitude.Text = lang.GetString("OptionsForm.lblLatitude");
            lblSiteLongitude.Text = lang.GetString("OptionsForm.lblLongitude");

            // Instantiate the PathInterpolator.
            m_Interpolator = new PathInterpolator(evt, true);

            // A NaN longitude marks a site with no fixed coordinates, so the user-location panel
            // is shown with editable longitude and latitude instead.
            if (double.IsNaN(site.Longitude))
            {
                pnlFixedLocation.Visible = false;
                pnlUserLocation.Visible = true;
                // The two panels sit almost on top of each other (y 47 and 49), so the visible one
                // is also raised to the front of the z-order.
                pnlUserLocation.BringToFront();

                tbxLongitude.Text = OWConfig.ObserverSiteCoordinateFormated(OWConfig.Instance.ObserverSiteLongitude, 4);
                tbxLongitude.Tag = OWConfig.Instance.ObserverSiteLongitude;
                tbxLatitude.Text = OWConfig.ObserverSiteCoordinateFormated(OWConfig.Instance.ObserverSiteLatitude, 4);
                tbxLatitude.Tag = OWConfig.Instance.ObserverSiteLatitude;
                // The first distance is computed from the configured observer coordinates rather
                // than from the formatted text, and Load checks that result.
                ComputeSitePosition(OWConfig.Instance.ObserverSiteLongitude, OWConfig.Instance.ObserverSiteLatitude);
            }
            else
            {
                pnlUserLocation.Visible = false;
                pnlFixedLocation.Visible = true;
                pnlFixedLocation.BringToFront();

                // Placeholders are reordered so the text reads as name, then longitude and
                // latitude, e.g. "Home [ lon; lat ]".
                lblSiteLocationValue.Text = string.Format("{2} [ {0}; {1} ]",
                    OWConfig.Instance.AngleToString(site.Longitude, OWConfig.AngleOutput.DegMinSec),
                    OWConfig.Instance.AngleToString(site.Latitude, OWConfig.AngleOutput.DegMinSec),
                    site.Name);

                this.ComputeSitePosition(site.Longitude, site.Latitude);
            }


            // Fill the observation method per language.
            cbMethod.Items.Clear();
            // The item order is a contract: index 0 to 4 must match the strings in
            // SetDefaultValues and cbMethod_SelectedIndexChanged (visual, video, drift scan,
            // photoelectric, other).
            cbMethod.Items.Add(lang.GetString("GoogleMap.optVisual"));
            cbMethod.Items.Add(lang.GetString("GoogleMap.optVideo"));
            cbMethod.Items.Add(lang.GetString("GoogleMap.optDriftScan"));
            cbMethod.Items.Add(lang.GetString("GoogleMap.optPhotoElectric"));
            cbMethod.Items.Add(lang.GetString("GoogleMap.optOther"));

            // Fill the timing method per language.
            cbTiming.Items.Clear();
            // The order must match SetDefaultValues and cbTiming_SelectedIndexChanged: 0 beeper, 1
            // GPS, 2 radio, 3 other.
            cbTiming.Items.Add(lang.GetString("GoogleMap.optBeeper"));
            cbTiming.Items.Add(lang.GetString("GoogleMap.optGPS"));
            cbTiming.Items.Add(lang.GetString("GoogleMap.optRadio"));
            cbTiming.Items.Add(lang.GetString("GoogleMap.optOther"));

            // Set the user's defaul values.
            this.SetDefaultValues();
   
            lblSiteName.Text = lang.GetString("GoogleMap.txtSiteName");
            lblMethod.Text = lang.GetString("GoogleMap.txtMethod");
            lblTiming.Text = lang.GetString("GoogleMap.txtTiming");
            btnCancel.Text = lang.GetString("CANCEL");
            btnOK.Text = lang.GetString("OK");

            // When the caller forces it, the site's own name is used; otherwise the name comes
            // from the configured default.
            if (forceSiteName)
            {
                tbxSiteName.Text = site.Name;
            }
            else
            {
                tbxSiteName.Text = OWConfig.Instance.GetDefaultSiteName(false);
            }

            lblFeedValue.Text = Feeds.FeedManager.Instance.GetFeedTitleByScriptName(evt.ScriptName);
            // The translated caption is used as a format string, with the asteroid and star names
            // as its two arguments.
            lblOccTitle.Text = string.Format(OccultWatcher.Config.Translations.LanguageManagerFactory.LanguageManager.GetString("Occultations.txtCaption"), 
                                       evt.AsteroidName, evt.StarName);

        }

        /// <summary>
        ///  Update the distance between the site and the fundamental plane.
        /// </summary>
        /// <param name="longitude"></param>
        /// <param name="latitude"></param>
        private void ComputeSitePosition(double longitude, double latitude)
        {
            // Interpolates the event path at the given coordinates; the signed CentralFPDistance
            // gives both the size of the offset and its side.
            PathInterpolator.PathEntry pathEntry = m_Interpolator.GetInterpolatedValueByLongAndLat(longitude, latitude, "Current Event");
            double centerFPDistance = pathEntry.CentralFPDistance;

            // SiteFPDistance drops the sign and is set before any unit conversion, so it stays in
            // km even when the label shows miles.
            SiteFPDistance = System.Math.Abs(pathEntry.CentralFPDistance);
            if (OWConfig.Instance.UseImperialSystem)
            {
                // Converts km to miles for display only; for example a signed distance of -100 km
                // becomes -62.14, which is shown as "62".
                centerFPDistance = pathEntry.CentralFPDistance * 0.62136994949495;
            }

            // NaN here means no usable path position at these coordinates; Load and btnOK_Click
            // treat this same NaN as the errStarBelowHorizon error case.
            if (double.IsNaN(SiteFPDistance))
            {
                lblDistanceValue.Text = "-";
            }
            else
            {
                double bearing;
                string directions;

                // Without an on-earth distance the label falls back to the fundamental-plane
                // distance, tagged with the "fp" text; for example -37.6 km shows as "38 fp km
                // left".
                if (double.IsNaN(pathEntry.OnEarthDistance))
                {
                    lblDistanceValue.Text = System.Math.Abs(centerFPDistance).ToString("0") + " " + 
                                           LanguageManagerFactory.LanguageManager.GetString("fp") + " " +
                                           (OWConfig.Instance.UseImperialSystem ? LanguageManagerFactory.LanguageManager.GetString("miles") : LanguageManagerFactory.LanguageManager.GetString("km")) + " " +
                                           (centerFPDistance > 0 ? LanguageManagerFactory.LanguageManager.GetString("right") : LanguageManagerFactory.LanguageManager.GetString("left"));
                }
                else
                {
                    // Only the bearing returned through the out parameter is used here; it feeds
                    // the direction text.
                    pathEntry.GetTravelDistance(out bearing);

                    directions = string.Empty;
                    if (!double.IsNaN(bearing))
                    {
                        // Reverses the bearing and keeps it within 0–360: 90 becomes 270, and 200
                        // becomes 20.
                        if (bearing < 180)
                        {
                            bearing = bearing + 180;
                        }
                        else
                        {
                            bearing = bearing - 180;
                        }

                        directions = string.Format(" ({0})", OWConfig.Instance.GetStarDirection(bearing));
                    }

                    // The on-earth distance replaces the plane distance for display, but left or
                    // right is still chosen from the sign of CentralFPDistance; for example 12.4
                    // km with a central value of -5 gives "12 km left (direction)".
                    centerFPDistance = System.Math.Abs(pathEntry.OnEarthDistance);
                    if (OWConfig.Instance.UseImperialSystem)
                    {
                        centerFPDistance = centerFPDistance * 0.62136994949495;
                    }

                    lblDistanceValue.Text = centerFPDistance.ToString("0") + " " + 
                                           (OWConfig.Instance.UseImperialSystem ? LanguageManagerFactory.LanguageManager.GetString("miles") : LanguageManagerFactory.LanguageManager.GetString("km")) + " " +
                                           (pathEntry.CentralFPDistance > 0 ? LanguageManagerFactory.LanguageManager.GetString("right") : LanguageManagerFactory.LanguageManager.GetString("left")) +
                                           directions;
                }
            }
        }

        /// <summary>
        /// Maps the last stored strings to combo indexes using an exact, case-sensitive comparison.
        /// A null or unknown value gives -1, which leaves SelectedMethod or SelectedTiming null, so
        /// OK focuses that combo until the user picks an item.
        /// </summary>
        private void SetDefaultValues()
        {
            if ("visual".Equals(OWConfig.Instance.LastObsMethod))
            {
                cbMethod.SelectedIndex = 0;
            }
            else if ("video".Equals(OWConfig.Instance.LastObsMethod))
            {
                cbMethod.SelectedIndex = 1;
            }
            else if ("drift scan".Equals(OWConfig.Instance.LastObsMethod))
            {
                cbMethod.SelectedIndex = 2;
            }
            else if ("photoelectric".Equals(OWConfig.Instance.LastObsMethod))
            {
                cbMethod.SelectedIndex = 3;
            }
            else if ("other".Equals(OWConfig.Instance.LastObsMethod))
            {
                cbMethod.SelectedIndex = 4;
            }
            else
            {
                cbMethod.SelectedIndex = -1;
            }

            if ("beeper".Equals(OWConfig.Instance.LastTimingMethod))
            {
                cbTiming.SelectedIndex = 0;
            }
            else if ("GPS".Equals(OWConfig.Instance.LastTimingMethod))
            {
                cbTiming.SelectedIndex = 1;
            }
            else if ("radio".Equals(OWConfig.Instance.LastTimingMethod))
            {
                cbTiming.SelectedIndex = 2;
            }
            else if ("other".Equals(OWConfig.Instance.LastTimingMethod))
            {
                cbTiming.SelectedIndex = 3;
            }
            else
            {
                cbTiming.SelectedIndex = -1;
            }

        }

        private void cbMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Turns the index back into the string that is saved in OWConfig; index 4, and any
            // other index that reaches this handler, becomes "other".
            switch (cbMethod.SelectedIndex)
            {
                case 0:
                    SelectedMethod = "visual";
                    break;
                case 1:
                    SelectedMethod = "video";
                    break;
                case 2:
                    SelectedMethod = "drift scan";
                    break;
                case 3:
                    SelectedMethod = "photoelectric";
                    break;
                default:
                    SelectedMethod = "other";
                    break;
            }
        }

        private void cbTiming_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same mapping for timing: index 3, and any other index that reaches this handler,
            // becomes "other".
            switch (cbTiming.SelectedIndex)
            {
                case 0:
                    SelectedTiming = "beeper";
                    break;
                case 1:
                    SelectedTiming = "GPS";
                    break;
                case 2:
                    SelectedTiming = "radio";
                    break;
                default:
                    SelectedTiming = "other";
                    break;
            }
        }

        /// <summary>
        /// Checks the method, then the timing, then the name; the first one missing gets the focus
        /// and the dialog stays open. The settings are saved before the typed coordinates are
        /// checked, so they persist even when the parsing below fails.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(SelectedMethod))
            {
                cbMethod.Focus();
                return;
            }
            if (string.IsNullOrEmpty(SelectedTiming))
            {
                cbTiming.Focus();
                return;
            }
            if (string.IsNullOrEmpty(tbxSiteName.Text))
            {
                tbxSiteName.Focus();
                return;
            }

            SelectedStationName = tbxSiteName.Text;

            OWConfig.Instance.LastObsMethod = SelectedMethod;
            OWConfig.Instance.LastTimingMethod = SelectedTiming;

            // The typed name is stored as the last submitted name only when the planner's
            // site-name setting equals 2.
            if (OWConfig.Instance.PlannerDefaultSiteNameType == 2)
            {
                OWConfig.Instance.PlannerLastSubmittedSiteName = tbxSiteName.Text;
            }
            OWConfig.Instance.Save();

            // Update the location if it's user provided.
            if (pnlUserLocation.Visible)
            {
                // Adds a "+" when the text has no sign, e.g. "12 30 00" becomes "+12 30 00", so
                // the parser always sees an explicit sign; the changed text also stays in the box.
                if (!tbxLongitude.Text.TrimStart().StartsWith("-") && !tbxLongitude.Text.TrimStart().StartsWith("+"))
                {
                    tbxLongitude.Text = "+" + tbxLongitude.Text.TrimStart();
                }

                int parsedto;
                // Parses straight into m_Site.Longitude; on failure the box gets focus and the
                // dialog stays open.
                if (AstroConvert.ReadObserverCoord(tbxLongitude.Text, true, out m_Site.Longitude, out parsedto) == false)
                {
                    tbxLongitude.Focus();
                    return;
                }

                if (!tbxLatitude.Text.TrimStart().StartsWith("-") && !tbxLatitude.Text.TrimStart().StartsWith("+"))
                {
                    tbxLatitude.Text = "+" + tbxLatitude.Text.TrimStart();
                }

                if (AstroConvert.ReadObserverCoord(tbxLatitude.Text, true, out m_Site.Latitude, out parsedto) == false)
                {
                    tbxLatitude.Focus();
                    return;
                }

                // Recomputes with the parsed coordinates; a NaN result shows an error with the
                // typed coordinates and keeps the dialog open so they can be corrected.
                ComputeSitePosition(m_Site.Longitude, m_Site.Latitude);
                if (double.IsNaN(SiteFPDistance))
                {
                    MessageBox.Show(this, string.Format(LanguageManagerFactory.LanguageManager.GetString("frmConfirmSite.errStarBelowHorizon"), 
                       "(" + tbxLongitude.Text + "; " + tbxLatitude.Text + ")"), "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            // Setting DialogResult before Close is what tells the caller to read SelectedMethod,
            // SelectedTiming, SelectedStationName and SiteFPDistance.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// If the distance computed in the constructor is NaN, OK is disabled, an error naming the
        /// site is shown, and the form closes with Cancel before the user can act.
        /// </summary>
        private void frmConfirmSite_Load(object sender, EventArgs e)
        {
            if (m_Site != null && double.IsNaN(SiteFPDistance))
            {
                btnOK.Enabled = false;
                btnCancel.Enabled = true;
                MessageBox.Show(this, string.Format(LanguageManagerFactory.LanguageManager.GetString("frmConfirmSite.errStarBelowHorizon"), m_Site.Name), "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Error);
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }
    }
}
