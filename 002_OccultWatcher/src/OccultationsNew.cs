/*
 * Fills the event-details panel whenever the selection in the events list view changes, and lets
 * the star-colour worker refresh the magnitudes later. When exactly one tagged item is selected,
 * the handler takes that entry's most reliable prediction and stores it, its path distances and
 * its feed filter in shared fields. It notifies add-ins, then formats each detail: caption,
 * distance tooltip, time, errors, duration, magnitudes, star, Sun and Moon positions and the
 * observer's position relative to the path. It starts worker threads for star colours, station
 * info or weather, and clears the event's alert flags in the profiles.
 * UpdateCurrentEventMagnitudes relies on m_CurrentEvent, which this handler sets.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;

using Shared.Notification;

using OccultWatcher.Config;
using OccultWatcher.Feeds;
using OccultWatcher.Addins;
using OccultWatcher.Workers;

namespace OccultWatcher
{
    public partial class Occultations : System.Windows.Forms.UserControl, INotificationReceiver
    {
        #region List View
        /// <summary>
        /// Runs on every selection change, including when the list is cleared. Any exception is
        /// reported through frmMain.ReportError and then rethrown, so a failing field does not
        /// silently leave a half-filled panel.
        /// </summary>
        private void lvEvents_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Weather status is hidden up front; only the weather worker started further down
                // can bring it back, and only for the events that qualify for it.
                this.imgWeather.Visible = false;
                this.lblWeather.Visible = false;

                // Only a single selection gets details; zero or multiple selected items fall
                // through to the else branch at the bottom, which clears the current add-in entry
                // and hides the panel.
                if (lvEvents.SelectedItems.Count == 1)
                {
                    if (lvEvents.SelectedItems[0].Tag != null)
                    {
                        // Tooltips and planner or station controls from the previously shown event
                        // are reset first, so stale values never carry over to the new event.
                        this.toolTip.RemoveAll();
                        this.toolTipPosition.RemoveAll();

                        this.lblPlannerInfo.Visible = false;
                        this.lnkStationSort.Visible = false;
                        this.imgStationSort.Visible = false;
                        this.lnkShowOnlineMap.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString("Occultations.lnkShowOnlineMapNoStations");
                        this.m_SubmittedPositions = null;

                        // The list item's Tag is the entry the list shows, but the details come
                        // from its MostReliablePrediction, which can be a different entry.
                        // m_SelectedFeedEvent keeps the listed one for the colour bar and for
                        // clearing the highlight.
                        m_SelectedFeedEvent = (AlriLin.Core.Events.EventEntry)lvEvents.SelectedItems[0].Tag;

                        AlriLin.Core.Events.EventEntry evt = m_SelectedFeedEvent.MostReliablePrediction;

                        // m_CurrentEvent, m_CurrentPathData and m_CurrentEventAddinEntry are
                        // shared with the other members of this control, so they must be set
                        // before anything below reads them.
                        m_CurrentEvent = evt;
                        m_CurrentPathData = (OccultWatcher.Math.PathInterpolator.PathDistances)evt.PathDistances;
                        m_CurrentEventAddinEntry = new AddinEventEntry( m_CurrentEvent );

                        // Add-ins receive a fresh AddinEventEntry built from the prediction, not
                        // the instance stored in m_CurrentEventAddinEntry.
                        NotificationManager.PostMessage( this,
                            EventReceiversManager.MSG_SELECTED_EVENT_CHANGED, null,
                            new AddinEventEntry( evt ) );


                        // All labels are restored before the event handler's hide list is applied;
                        // otherwise labels hidden for a previous event would stay hidden for this
                        // one.
                        ShowAllLabels();

                        if (m_CurrentEvent.Handler != null)
                        {
                            List<string> labelsToHide = m_CurrentEvent.Handler.LabelsToHide();

                            if (labelsToHide != null)
                            {
                                this.HideLebels(labelsToHide);
                            }
                        }


                        // The feed entry found here is used again later for the station-submission
                        // check and for the personal-feed test that hides the web links.
                        FeedEntry fe = FeedManager.Instance.GetFeedByScriptName( m_CurrentEvent.ScriptName );

                        m_CurrentFilter = OWConfig.Instance.FeedFilter( fe.ID );



                        // The panel's Tag holds the prediction, so later code that reads the panel
                        // works on the same entry shown in the labels.
                        pnlEventDetails.Tag = evt;

                        string asteroid = evt.AsteroidName;
                        string star = evt.StarName;
                        const string FORMAT = "{0:HH:mm:ss}";

                        DateTime dt;

                        // A handler with custom caption text overrides the localized "asteroid /
                        // star" caption format.
                        if (m_CurrentEvent.Handler != null && m_CurrentEvent.Handler.HasCustomCaptionText)
                        {
                            this.txtCaption.Text = m_CurrentEvent.Handler.CaptionText;
                        }
                        else
                        {
                            this.txtCaption.Text = string.Format( Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.txtCaption" ), asteroid, star );
                        }


                        // --------------------------
                        // Distance from different elements
                        string distanceType = OWConfig.Instance.UseImperialSystem ?
                            Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "miles" ) : Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "km" );
                        // The factor is applied only when the imperial system is configured and
                        // turns path distances into miles; for example 100 km gives 62.136…, which
                        // the int casts below truncate to 62. Otherwise distances stay in km.
                        double distanceToUse = OWConfig.Instance.UseImperialSystem ? 0.62136994949495 : 1;

                        // Each distance in the tooltip is scaled and then truncated toward zero by
                        // the int cast, so 12.7 becomes 12 and -12.7 becomes -12. Shadow width and
                        // 1-sigma width come from ClosestEntry, while the five distances come from
                        // the path data itself.
                        string tooltip =
                            string.Format("{0}:\t{1}{2} {3}",
                                Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.txtDistCentLine" ),
                                System.Math.Abs( distanceToUse * m_CurrentPathData.CenterDistance ) == 1 ? "<" : "",
                                ( int ) ( distanceToUse * m_CurrentPathData.CenterDistance ),
                                distanceType ) +
                            "\r\n" +
                            string.Format("{0}:\t\t{1}{2} {3}",
                                Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.txtDistLimit1" ),
                                System.Math.Abs( distanceToUse * m_CurrentPathData.Path1Distance ) == 1 ? "<" : "",
                                ( int ) ( distanceToUse * m_CurrentPathData.Path1Distance ),
                                distanceType ) +
                            "\r\n" +
                            string.Format("{0}:\t\t{1}{2} {3}",
                                Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.txtDistLimit2" ),
                                System.Math.Abs( distanceToUse * m_CurrentPathData.Path2Distance ) == 1 ? "<" : "",
                                ( int ) ( distanceToUse * m_CurrentPathData.Path2Distance ),
                                distanceType ) +
                            "\r\n" +
                            string.Format("{0}:\t\t{1}{2} {3}",
                                Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.txtDistLimit3" ),
                                System.Math.Abs( distanceToUse * m_CurrentPathData.Sigma1Distance ) == 1 ? "<" : "",
                                ( int ) ( distanceToUse * m_CurrentPathData.Sigma1Distance ),
                                distanceType ) +
                            "\r\n" +
                            string.Format("{0}:\t\t{1}{2} {3}",
                                Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.txtDistLimit4" ),
                                System.Math.Abs( distanceToUse * m_CurrentPathData.Sigma2Distance ) == 1 ? "<" : "",
                                ( int ) ( distanceToUse * m_CurrentPathData.Sigma2Distance ),
                                distanceType ) +
                            "\r\n" +
                            string.Format("{0}:\t\t\t{1} {2}",
                                Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.txtShadowWidth" ),
                                ( int ) ( distanceToUse * m_CurrentPathData.ClosestEntry.PathWidth ),
                                distanceType ) +
                            "\r\n" +
                            string.Format("{0}:\t\t\t{1} {2}",
                                Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.txt1SigmaWidth" ),
                                ( int ) ( distanceToUse * m_CurrentPathData.ClosestEntry.Sigma1Width ),
                                distanceType );

                        // The multi-line distance text is kept on linkPosition.Tag and not shown
                        // directly, so it can be displayed on demand.
                        this.linkPosition.Tag = tooltip;

                        // -----------------------

                        if ( OWConfig.Instance.UseUniversalTime )
                            dt = m_CurrentPathData.ClosestEntryByTime.UT;
                        else
                            dt = m_CurrentPathData.ClosestEntryByTime.UT.ToLocalTime();
                        
                        // The HH:mm:ss format drops milliseconds, so the value is rounded to the
                        // nearest second by hand: 20:15:07.600 becomes 20:15:08, while
                        // 20:15:07.499 stays 20:15:07.
                        DateTime dtTemp = dt;
                        if (dt.Millisecond >= 500)
                            dtTemp = dtTemp.AddSeconds(1);

                        this.lblEventTime.Text = string.Format(FORMAT, dtTemp) + (OWConfig.Instance.UseUniversalTime ? " UT" : "");


                        // ErrorInTime is in seconds. Above 90 it is shown in minutes with one
                        // decimal, so 150 gives "2.5 min". The value -1 marks an unknown error and
                        // shows "N/A". Anything else is shown in whole seconds, so 90 gives "90
                        // sec".
                        if ( evt.ErrorInTime > 90 )
                        {
                            double val = evt.ErrorInTime / 60.0;
                            this.lblErrorInTime.Text = Utils.FillWithStartSpacesToLength( 4, val.ToString( "#0.0" ) )
                                                      + " " + Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "min" );
                        }
                        else if ( evt.ErrorInTime == -1 )
                        {
                            this.lblErrorInTime.Text = " N/A";
                        }
                        else
                        {
                            this.lblErrorInTime.Text = Utils.FillWithStartSpacesToLength( 4, evt.ErrorInTime.ToString( "#0" ) )
                                                      + " " + Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "sec" );
                        }


                        // The threshold is configured in minutes and compared against seconds; a
                        // threshold of 2 turns the error red from 120 s. The -1 "unknown" value is
                        // below any non-negative threshold and stays black.
                        if (evt.ErrorInTime >= OWConfig.Instance.ThresholdErrorInTime * 60)
                        {
                            this.lblErrorInTime.ForeColor = Color.Red;
                            this.descrErrorInTime.ForeColor = Color.Red;
                        }
                        else
                        {
                            this.lblErrorInTime.ForeColor = Color.Black;
                            this.descrErrorInTime.ForeColor = Color.Black;
                        }


                        // MaxDuration follows the same rule as the error: above 90 seconds it is
                        // shown in minutes, so 135 gives "2.3 min". At or below 90 it is shown in
                        // seconds with one decimal.
                        if ( evt.MaxDuration > 90 )
                        {
                            double val = evt.MaxDuration / 60.0;
                            this.lblMaxDuration.Text = Utils.FillWithStartSpacesToLength( 4, val.ToString( "#0.0" ) )
                                                      + " " + Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "min" );
                        }
                        else
                        {
                            this.lblMaxDuration.Text = Utils.FillWithStartSpacesToLength( 4, evt.MaxDuration.ToString( "#0.0" ) )
                                                      + " " + Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "sec" );
                        }


                        // A duration at or below the configured threshold is marked red, so short
                        // events stand out; the comparison is in seconds.
                        if ( evt.MaxDuration <= OWConfig.Instance.ThresholdMaxDuration )
                        {
                            this.lblMaxDuration.ForeColor = Color.Red;
                            this.descrMaxDuration.ForeColor = Color.Red;
                        }
                        else
                        {
                            this.lblMaxDuration.ForeColor = Color.Black;
                            this.descrMaxDuration.ForeColor = Color.Black;
                        }



                        // When a camera is selected for instrumental magnitudes and the event
                        // still needs star colours that the local catalogue is not set to supply,
                        // the magnitude labels show "..." and a worker thread fetches the colours.
                        // Otherwise magnitudes are displayed at once from the data already held.
                        if ( OWConfig.Instance.InstumentalMagsHasSelectedCamera() &&
                            WebQueries.VideoCameraDataManager.RequiresUpdateOfColoursToCalculateInstrumentalMagnitudes( evt ) &&
                            !OWConfig.Instance.InstumentalMagsUseLocalUCAC4Catalogue )
                        {
                            this.lblMagnitudeDrop.Text = "...";
                            this.lblMagnitudeDrop.ForeColor = Color.Black;
                            this.descrMagnDrop.ForeColor = Color.Indigo;

                            this.lblStarMagnitude.Text = "...";
                            this.lblStarMagnitude.ForeColor = Color.Black;
                            this.descrStarMagn.ForeColor = Color.Indigo;

                            this.lblCombinedMagnitude.Text = "...";
                            this.lblCombinedMagnitude.ForeColor = Color.Black;
                            this.descrCombinedMagn.ForeColor = Color.Indigo;

                            // Now run a thread and retrive the online info
                            //
                            System.Threading.Thread thread = new System.Threading.Thread( new System.Threading.ParameterizedThreadStart( GetStarColoursOnline ) );
                            // The thread receives m_CurrentEvent as its argument, so the event it
                            // works on is fixed at start even if the selection changes while it
                            // runs.
                            thread.Start( m_CurrentEvent );
                        }
                        else
                        {
                            // This direct display passes true, while the refresh after colours
                            // arrive (UpdateCurrentEventMagnitudes) passes false.
                            this.DisplayMagnitudes( evt, true );
                        }

                        // Altitude is rounded to whole degrees and padded to three characters,
                        // then followed by the compass direction of the azimuth from
                        // GetStarDirection.
                        this.lblStarAltitude.Text = Utils.FillWithStartSpacesToLength( 3, System.Math.Round( m_CurrentPathData.ClosestEntryByTime.StarAltitudeDisplay ).ToString( "#0" ) )
                                                  + "° " + this.GetStarDirection( m_CurrentPathData.ClosestEntryByTime.StarAzimuthDisplay );

                        // Check for user's defined horizon profile
                        if ( UserHorizon.Instance != null && UserHorizon.Instance.IsDefinedForCurrentSite )
                        {
                            // starInfo stays null when the star is too high, because the horizon
                            // profile is not consulted in that case; the null then becomes the
                            // status control's Tag.
                            string starInfo = null;

                            HorizonCheckResult result = HorizonCheckResult.OK;

                            // The upper altitude threshold is checked first and wins over the
                            // horizon profile; only below it is the user's horizon checked against
                            // the lower threshold.
                            if ( OWConfig.Instance.ThresholdStarAltitudeUpper <= m_CurrentPathData.ClosestEntryByTime.StarAltitudeDisplay )
                            {
                                result = HorizonCheckResult.TooHigh;
                            }
                            else
                            {
                                result = UserHorizon.Instance.CheckUserHorizon( m_CurrentPathData.ClosestEntryByTime.StarAltitudeDisplay,
                                                                                m_CurrentPathData.ClosestEntryByTime.StarAzimuthDisplay,
                                                                                OWConfig.Instance.ThresholdStarAltitude,
                                                                                out starInfo );
                            }

                            this.statusHorizon.Tag = starInfo;
                            // The user-horizon tooltip is emptied here, and the detail text for it
                            // is carried on statusHorizon.Tag instead.
                            this.toolTipUserHorizon.SetToolTip( this.statusHorizon, string.Empty );

                            switch ( result )
                            {
                                // Obstruction results are drawn on a black background: orange when
                                // the star is close to being obstructed, yellow when it is
                                // obstructed. The status icon appears for these unless the
                                // obstruction is only by the zero horizon.
                                case HorizonCheckResult.Obstructed:
                                case HorizonCheckResult.ObstructedByZeroHorizon:
                                case HorizonCheckResult.CloseToBeObstructed:
                                    {
                                        this.lblStarAltitude.ForeColor =
                                            result == HorizonCheckResult.CloseToBeObstructed ? Color.Orange : Color.Yellow;
                                        this.descrStarAltitude.ForeColor =
                                            result == HorizonCheckResult.CloseToBeObstructed ? Color.Orange : Color.Yellow;
                                        this.lblStarAltitude.BackColor = Color.Black;
                                        this.descrStarAltitude.BackColor = Color.Black;
                                        this.statusHorizon.Visible = result != HorizonCheckResult.ObstructedByZeroHorizon;
                                    }
                                    break;

                                // Results that are too high or too close are red on the normal
                                // background. Only TooClose, the case tied to the user's own
                                // profile, shows the status icon.
                                case HorizonCheckResult.TooHigh:
                                case HorizonCheckResult.TooClose:
                                case HorizonCheckResult.TooCloseToZeroHorizon:
                                    {
                                        this.lblStarAltitude.ForeColor = Color.Red;
                                        this.descrStarAltitude.ForeColor = Color.Red;
                                        this.lblStarAltitude.BackColor = SystemColors.Control;
                                        this.descrStarAltitude.BackColor = SystemColors.Control;
                                        this.statusHorizon.Visible = result == HorizonCheckResult.TooClose;
                                    }
                                    break;

                                case HorizonCheckResult.OK:
                                    {
                                        this.lblStarAltitude.ForeColor = Color.Black;
                                        this.descrStarAltitude.ForeColor = Color.Black;
                                        this.lblStarAltitude.BackColor = SystemColors.Control;
                                        this.descrStarAltitude.BackColor = SystemColors.Control;
                                        this.statusHorizon.Visible = false;
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Without a horizon profile the altitude is simply red when it is at
                            // or below the lower threshold or at or above the upper one, for
                            // example below 10° or above 80° with such settings.
                            if ( m_CurrentPathData.ClosestEntryByTime.StarAltitudeDisplay <= OWConfig.Instance.ThresholdStarAltitude
                                || m_CurrentPathData.ClosestEntryByTime.StarAltitudeDisplay >= OWConfig.Instance.ThresholdStarAltitudeUpper )
                            {
                                this.lblStarAltitude.ForeColor = Color.Red;
                                this.descrStarAltitude.ForeColor = Color.Red;
                                this.lblStarAltitude.BackColor = SystemColors.Control;
                                this.descrStarAltitude.BackColor = SystemColors.Control;
                            }
                            else
                            {
                                this.lblStarAltitude.ForeColor = Color.Black;
                                this.descrStarAltitude.ForeColor = Color.Black;
                                this.lblStarAltitude.BackColor = SystemColors.Control;
                                this.descrStarAltitude.BackColor = SystemColors.Control;
                            }

                            this.statusHorizon.Visible = false;
                        }


                        // The Sun's compass direction is added only when its altitude is within
                        // ±15°; outside that band the text shows the rounded altitude alone.
                        if ( m_CurrentPathData.ClosestEntryByTime.SunAltitude >= -15 && m_CurrentPathData.ClosestEntryByTime.SunAltitude <= 15 )
                        {
                            this.lblSunAltitude.Text = Utils.FillWithStartSpacesToLength( 3, System.Math.Round( m_CurrentPathData.ClosestEntryByTime.SunAltitude ).ToString( "#0" ) )
                                                      + "° " + this.GetStarDirection( m_CurrentPathData.ClosestEntryByTime.SunAzimuth );
                        }
                        else
                        {
                            this.lblSunAltitude.Text = Utils.FillWithStartSpacesToLength( 3, System.Math.Round( m_CurrentPathData.ClosestEntryByTime.SunAltitude ).ToString( "#0" ) )
                                                      + "° ";
                        }


                        this.lblConstellation.Text = evt.Constellation;


                        // A star below the observer's horizon, or a centre distance that is NaN,
                        // replaces the position text with the localized "below horizon" text and
                        // skips every distance case.
                        if ( m_CurrentPathData.ClosestEntryByTime.ObserverStarAltitude < 0 || double.IsNaN( m_CurrentPathData.CenterDistance ) )
                        {
                            this.lblPosition.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.txtBelowHorizon" );
                        }
                        else
                        {
                            // The limit type is read from the listed entry in the list item's Tag,
                            // not from the prediction, so the position wording follows the feed as
                            // listed.
                            LimitType lt = (LimitType)( (AlriLin.Core.Events.EventEntry)lvEvents.SelectedItems[0].Tag ).LimitType;

                            // Events that come in from another feed or are marked as the user's
                            // own event are described by their distance from the central line. The
                            // absolute truncated value is used, and anything under one unit shows
                            // as "<1".
                            if ( lt == LimitType.EventIncludedFromAnotherFeed || lt == LimitType.EventIncludedAsMyEvent )
                            {
                                this.lblPosition.Text =
                                    string.Format( Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.locCentralLine" ),
                                                            System.Math.Abs( ( int ) ( distanceToUse * m_CurrentPathData.CenterOnEarthDistance ) ) < 1 ? "<1" : System.Math.Abs( ( int ) ( distanceToUse * m_CurrentPathData.CenterOnEarthDistance ) ).ToString(),
                                                            distanceType );
                            }
                            else
                                if ( lt == LimitType.ShadowLine )
                            {
                                this.lblPosition.Text =
                                    string.Format( Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.locShadow" ),
                                                            System.Math.Abs( ( int ) ( distanceToUse * m_CurrentPathData.CenterOnEarthDistance ) ) < 1 ? "<1" : System.Math.Abs( ( int ) ( distanceToUse * m_CurrentPathData.CenterOnEarthDistance ) ).ToString(),
                                                            distanceType );
                            }
                            else
                                    if ( lt == LimitType.OneSigma )
                            {
                                // For the 1-sigma case the nearer of the two path-limit distances
                                // is used; for example, with 3.6 km and 7.2 km the truncated
                                // absolute values 3 and 7 give 3.
                                double dist = System.Math.Min( ( int ) System.Math.Abs( distanceToUse * m_CurrentPathData.Path1OnEarthDistance ),
                                                        ( int ) System.Math.Abs( distanceToUse * m_CurrentPathData.Path2OnEarthDistance ) );


                                string dist2 = dist < 1 ? "<1" : dist.ToString();
                                this.lblPosition.Text =
                                    string.Format( Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.loc1Sigma" ),
                                                            dist2, distanceType );
                            }
                            else
                            {
                                // Every other limit type is described as outside 1-sigma, using
                                // the nearer of the two sigma-limit distances in the same way.
                                double dist = System.Math.Min( ( int ) System.Math.Abs( distanceToUse * m_CurrentPathData.Sigma1OnEarthDistance ),
                                                        ( int ) System.Math.Abs( distanceToUse * m_CurrentPathData.Sigma2OnEarthDistance ) );

                                string dist2 = dist < 1 ? "<1" : dist.ToString();
                                this.lblPosition.Text =
                                    string.Format( Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.locOutside1Sigma" ),
                                        dist2, distanceType );
                            }


                            // A handler's custom position text replaces whichever limit-type text
                            // was just chosen, but it is not applied when the star is below the
                            // horizon.
                            if ( m_CurrentEvent.Handler != null && m_CurrentEvent.Handler.HasCustomPositionText )
                            {
                                this.lblPosition.Text = m_CurrentEvent.Handler.PositionText;
                            }
                        }


                        // The colour bar is either drawn by the event's own handler or drawn from
                        // the listed entry paired with the current path data.
                        if ( m_CurrentEvent.Handler != null && m_CurrentEvent.Handler.HasOwnerDrawBar )
                        {
                            DrawColorPath( m_CurrentEvent.Handler );
                        }
                        else
                        {
                            DrawColorPath( new KeyValuePair<AlriLin.Core.Events.EventEntry, Math.PathInterpolator.PathDistances>( m_SelectedFeedEvent, m_CurrentPathData ) );
                        }


                        // This colouring uses ClosestEntry, while the Sun altitude text above uses
                        // ClosestEntryByTime. For example, -2° is yellow on black, -6° is tomato
                        // and -12° is black.
                        if (m_CurrentPathData.ClosestEntry.SunAltitude > -4)
                        {
                            this.lblSunAltitude.ForeColor = Color.Yellow;
                            this.lblSunAltTxt.ForeColor = Color.Yellow;
                            this.lblSunAltitude.BackColor = Color.Black;
                            this.lblSunAltTxt.BackColor = Color.Black;
                        }
                        // Check for twilight
                        else if ( m_CurrentPathData.ClosestEntry.SunAltitude > -9 )
                        {
                            this.lblSunAltitude.ForeColor = Color.Tomato;
                            this.lblSunAltTxt.ForeColor = Color.Tomato;
                            this.lblSunAltitude.BackColor = SystemColors.Control;
                            this.lblSunAltTxt.BackColor = SystemColors.Control;
                        }
                        else
                        {
                            this.lblSunAltitude.ForeColor = Color.Black;
                            this.lblSunAltTxt.ForeColor = Color.Black;
                            this.lblSunAltitude.BackColor = SystemColors.Control;
                            this.lblSunAltTxt.BackColor = SystemColors.Control;
                        }


                        // Calculate moon position
                        DateTime currentTime = m_CurrentPathData.ClosestEntry.UT;

                        // The Moon is computed for the UT of ClosestEntry at the configured
                        // observer site, and the result is stored in m_MoonInfo for use elsewhere
                        // in the control.
                        xephem.JD(currentTime);
                        xephem.GetMJD(currentTime);
                        double moonRA;
                        double moonDec;

                        xephem.GetMoonPosition( currentTime, out moonRA, out moonDec );

                        double moonAltitude;
                        double moonaAzimuth;
                        xephem.AltAzCoords( moonRA, moonDec,
                                            OWConfig.Instance.ObserverSiteLatitude, OWConfig.Instance.ObserverSiteLongitude,
                                            currentTime, out moonAltitude, out moonaAzimuth );
                        m_MoonInfo.Altitude = moonAltitude;
                        m_MoonInfo.Azimuth = moonaAzimuth;

                        // A Moon below -3° counts as not visible: the label says below horizon,
                        // the image panel and distance labels are hidden, and the distance tooltip
                        // Tag is cleared.
                        this.lblMoon.Text = moonAltitude < -3 ?
                            Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.txtBelowHorizon" ) :
                            string.Format( "{0}° {1}", Utils.FillWithStartSpacesToLength( 3, moonAltitude.ToString( "#0" ) ),
                                                        this.GetStarDirection( moonaAzimuth ) );

                        this.pnlMoonImage.Visible = moonAltitude > -3;

                        if ( moonAltitude < -3 )
                        {
                            this.lblMoonAltLbl.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.lblMoonAltLblNoVis" );
                            this.lblMoonDistance.Visible = false;
                            this.lblMoonDistLbl.Visible = false;
                            this.lblMoonDistance.Tag = null;
                        }
                        else
                        {
                            this.lblMoonAltLbl.Text = Config.Translations.LanguageManagerFactory.LanguageManager.GetString( "Occultations.lblMoonAltLbl" );
                            this.lblMoonDistance.Visible = true;
                            this.lblMoonDistLbl.Visible = true;
                            // The Moon distance is taken from the event itself and turns red at or
                            // below the configured threshold.
                            this.lblMoonDistance.Text = string.Format( "{0}°", Utils.FillWithStartSpacesToLength( 3, evt.MoonDistance.ToString() ) );

                            if ( evt.MoonDistance <= OWConfig.Instance.ThresholdMoonDistance )
                            {
                                this.lblMoonDistance.ForeColor = Color.Red;
                                this.lblMoonDistLbl.ForeColor = Color.Red;
                            }
                            else
                            {
                                this.lblMoonDistance.ForeColor = Color.Black;
                                this.lblMoonDistLbl.ForeColor = Color.Black;
                            }


                            // MoonSunLit is a percentage and is scaled to 0..1. A Moon at least
                            // 95% lit maps straight to image index 10, and one at most 5% lit maps
                            // to index 0; only the cases in between need the phase dates.
                            double dMoonSunlit = evt.MoonSunLit / 100.0;
                            int moonSunlitState = 0;
                            if (dMoonSunlit >= .95)
                            {
                                moonSunlitState = 10; 
                            }
                            else if (dMoonSunlit <= .05)
                            {
                                moonSunlitState = 0;
                            }
                            else
                            {
                                DateTime dtPrevious;
                                DateTime dtNext;

                                xephem.GetMoonPhases(currentTime, out dtPrevious, out dtNext);

                                TimeSpan ts;

                                // The phase dates decide whether the index counts up (0..10) or
                                // down from 20. For example, 40% lit with dtPrevious ten days
                                // after currentTime gives floor(4.0) = 4, so 20 - 4 = 16.
                                if ( dtPrevious.Ticks > currentTime.Ticks )
                                {
                                        // waxing (next phase is first quarter normally)
                                    ts = new TimeSpan( dtPrevious.Ticks - currentTime.Ticks );
                                    if ( ts.TotalDays < 15 )
                                    {
                                        moonSunlitState = 20 -  (int)System.Math.Floor( dMoonSunlit * 10 );
                                    }
                                    else
                                    {
                                        moonSunlitState = (int)System.Math.Floor( dMoonSunlit * 10 );
                                    }

                                }
                                else
                                {
                                    // waning (next phase is last quarter normally)
                                    ts = new TimeSpan( currentTime.Ticks - dtPrevious.Ticks );

                                    // In this branch dtPrevious is at or before currentTime, so
                                    // the elapsed time since it decides the direction: more than
                                    // 15 days counts down from 20, otherwise the index is floor of
                                    // the fraction times 10.
                                    if ( ts.TotalDays > 15 )
                                    {
                                        moonSunlitState = 20 - (int)System.Math.Floor( dMoonSunlit * 10 );
                                    }
                                    else
                                    {
                                        moonSunlitState = (int)System.Math.Floor( dMoonSunlit * 10 );
                                    }
                                }
                                // The count-down formula reaches 20 only when the fraction floors
                                // to 0, and that index wraps to image 0.
                                if (moonSunlitState == 20)
                                {
                                    //made it to full phase
                                    moonSunlitState = 0;
                                }
                            }

                            // convert from the 20th size to 28th sized moon image.
                            this.m_MoonInfo.Phase = moonSunlitState * 28 / 20;
                            // The integer division maps the 0..20 index onto a 28-step phase, so
                            // index 16 gives 448 / 20 = 22. The image is set only when the index
                            // exists in the phase image list.
                            if ( moonSunlitState >= 0 && moonSunlitState < this.moonPhases.Images.Count )
                            {
                                this.pbxMoonImage.Image = this.moonPhases.Images[moonSunlitState];
                            }

                            if ( OWConfig.Instance.ObserverSiteLatitude < 0 && this.pbxMoonImage.Image != null )
                            {
                                // At southern observer latitudes the phase image is rotated by
                                // 180°.
                                this.pbxMoonImage.Image.RotateFlip( System.Drawing.RotateFlipType.Rotate180FlipNone );
                            }

                            // reset the tool tip for the lblMoon
                            this.lblMoonDistance.Tag = null;
                        }


                        // The event key joins the asteroid name, star name and yyyyMMdd date with
                        // "-" after removing dashes and spaces from both names. For example "Foo
                        // Bar" and "TYC 1-2" give "FooBar-TYC12-" followed by the date; quotes and
                        // asterisks are removed afterwards.
                        this.m_EventKey = evt.AsteroidName.Replace( "-", "" ).Replace( " ", "" )
                                            + "-" + evt.StarName.Replace( "-", "" ).Replace( " ", "" )
                                            + "-" + evt.DateTimeTo.ToString( "yyyyMMdd" );

                        this.m_EventKey = this.m_EventKey.Replace( "'", "" ).Replace( "\"", "" ).Replace( "*", "" );


                        // Asteroidal events start the station-info worker, but only when the
                        // planning service allows station submission for this feed. Other events
                        // start the weather worker only if they begin in the future and less than
                        // three days from now in UT; for example, an event two days ahead
                        // qualifies.
                        if ( m_CurrentEvent.IsAsteroidalEvent )
                        {
                            if ( Planning.Service.CanSubmitStations( fe ) )
                            {
                                System.Threading.Thread thread = new System.Threading.Thread( new System.Threading.ParameterizedThreadStart( GetStationsInfo ) );
                                thread.Start( m_CurrentEvent );
                            }
                        }
                        else if (m_CurrentEvent.DateTimeFrom > DateTime.Now.ToUniversalTime())
                        {
                            if (m_CurrentEvent.DateTimeFrom.AddDays(-3) < DateTime.Now.ToUniversalTime())
                            {
                                // start the weather status thread
                                System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(GetWeatherInfo));
                                thread.Start(m_CurrentEvent);
                            }
                        }



                        // For personal feeds disable the online link trigger
                        this.imgOnlineDetails.Visible = ( fe.ID != OccultWatcher.Feeds.FeedManager.PERSONAL_FEED_ID );
                        // Entries from the personal feed get no online-details link, so the web
                        // link is shown only for other feeds.
                        this.linkShowDetailsOnTheWeb.Visible = ( fe.ID != OccultWatcher.Feeds.FeedManager.PERSONAL_FEED_ID );


                        // The panel is made visible only after all of its fields are filled, so a
                        // failure above leaves it in its earlier state.
                        pnlEventDetails.Visible = true;


                        //----------------------------------------------------------------
                        // Check other feeds as well.
                        //
                        var combinedList = new List<AlriLin.Core.Events.EventEntry>();
                        // Alerts are cleared for the prediction and for every other feed listing
                        // the same event, so viewing the event once removes its highlight in all
                        // of those feeds.
                        combinedList.Add(evt);
                        combinedList.AddRange(evt.OtherFeedsListingThisEvent);

                        bool notificationEventCleared = false;

                        foreach ( var current in combinedList )
                        {
                        
                            // Profile properties are looked up per feed script and event id; a
                            // feed or event without stored properties is skipped.
                            AlriLin.Core.Profiles.GathererEvents ge = OWProfile.ProfileEventProps( current.ScriptName );

                            AlriLin.Core.Profiles.EventProperties ep = ge != null ? ge[current.EventId] : null;

                            if (ep != null)
                            {
                                // The stored Alert flag may be a boolean true or the string
                                // "True", so both forms are accepted. Clearing it repaints the
                                // selected row with the green background and records the version
                                // the user has now seen.
                                if (true.Equals(ep["Alert"]) || "True".Equals(ep["Alert"]))
                                {
                                    lvEvents.SelectedItems[0].BackColor = OWConfig.Instance.CurrentColorScheme.EventBackgroundGreen;
                                    lvEvents.SelectedItems[0].ForeColor = Color.Black;
                                    ep["Alert"] = false;
                                    ep["LastVersion"] = current.Version;
                                    ep.Save();

                                    // However many feeds had the alert set, only one event-cleared
                                    // message is posted, and it carries the prediction.
                                    if ( notificationEventCleared == false )
                                    {
                                        NotificationManager.PostMessage( this,
                                            EventReceiversManager.MSG_EVENT_CLEARED, null,
                                            new AddinEventEntry( evt ) );
                                        notificationEventCleared = true;
                                    }
                                }
                            }

                            // Alert state is traced for each feed with properties, but only when
                            // the event-highlight trace switch is at Info level.
                            if ( ep != null && TraceSwitches.EventHighlight.TraceInfo )
                            {
                                System.Diagnostics.Trace.WriteLine( string.Format( "{0} [{1}] : LastVersion = {2}; Alert = {3}",
                                    current.AsteroidName, current.ScriptName,
                                    ep["LastVersion"], ep["Alert"] ) );
                            }
                        }
                        //----------------------------------------------------------------
                    }

                    // This runs even when the selected item had no Tag; in that case
                    // m_CurrentEvent is whatever an earlier selection left, or null, which hides
                    // the map, Google Earth and station-sort links.
                    if (m_CurrentEvent == null || !m_CurrentEvent.IsAsteroidalEvent)
                    {
                        this.imgGoogleKMLFile.Visible = false;
                        this.lnkGE.Visible = false;
                        this.lnkShowOnlineMap.Visible = false;
                        this.imgShowOnlineMap.Visible = false;
                        this.lnkStationSort.Visible = false;
                        this.imgStationSort.Visible = false;
                    }
                    else
                    {
                        // For asteroidal events the Google Earth links appear only when it is
                        // configured as installed, while the online map and station sort links are
                        // always shown.
                        this.imgGoogleKMLFile.Visible = OWConfig.Instance.GoogleEarthInstalled;
                        this.lnkGE.Visible = OWConfig.Instance.GoogleEarthInstalled;
                        this.lnkShowOnlineMap.Visible = true;
                        this.imgShowOnlineMap.Visible = true;
                        this.lnkStationSort.Visible = true;
                        this.imgStationSort.Visible = true;
                    }
                }
                else
                {
                    // With no item or several items selected, the current add-in entry and
                    // submitted positions are dropped and the details panel and horizon status are
                    // hidden.
                    m_CurrentEventAddinEntry = null;
                    m_SubmittedPositions = null;
                    this.pnlEventDetails.Visible = false;
                    this.statusHorizon.Visible = false;
                    this.toolTipUserHorizon.SetToolTip( this.statusHorizon, string.Empty );
                }
            }
            catch ( Exception ex )
            {
                frmMain.ReportError( "Error displaying event details.", ex );
                // After the error is reported, the exception is rethrown to the caller.
                throw;
            }
        }


        /// <summary>
        /// Redraws the magnitudes of the event already displayed, through the same
        /// DisplayMagnitudes used during selection but with false as the second argument. It does
        /// nothing before any event has been selected.
        /// </summary>
        public void UpdateCurrentEventMagnitudes()
        {
            // New star colours have been recieved
            if (this.m_CurrentEvent != null)
            {
                this.DisplayMagnitudes( this.m_CurrentEvent, false );
            }
        }
        #endregion      // List View
    }
}
