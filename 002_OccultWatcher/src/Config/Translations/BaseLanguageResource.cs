using System.Collections.Generic;
using OccultWatcher.Core;

namespace OccultWatcher.Config.Translations
{
    /// <summary>
    /// The English texts every language starts from (the texts the forms and helpers hold), and
    /// the order in which the languages are offered.
    /// </summary>
    internal class BaseLanguageResource : IBaseLanguageResource, IComparer<ILanguageManager>
    {
        public static BaseLanguageResource Instance = new BaseLanguageResource();

        public int Compare(ILanguageManager x, ILanguageManager y)
        {
            // Equal orders fall back to the language id, so the list order is always the same.
            int result = x.Order.CompareTo(y.Order);
            return result != 0 ? result : x.Language.CompareTo(y.Language);
        }

        public void LoadEnglishResources(ILanguageManager target)
        {
            target.AddResource("AccountOptionsForm.cbxNotify2", "Notify me of site updates and observation reports");
            target.AddResource("AdvancedForm.DataAndFilt.lblAllEventsSize", "Currently the local event database size is");
            target.AddResource("AdvancedForm.DataAndFilt.lblCachedDataSize2", "Cached data size:");
            target.AddResource("AdvancedForm.DataAndFilt.lblDeleteEventsOlderThan", "Automatically delete events older than");
            target.AddResource("AdvancedForm.DataAndFilt.lblDeleteEventsOlderThan2", "days");
            target.AddResource("AdvancedForm.DataAndFilt.lblHideFutureEventsLaterThan", "Don\'t display events that are more than");
            target.AddResource("AdvancedForm.DataAndFilt.lblHideFutureEventsLaterThan2", "days in future");
            target.AddResource("AdvancedForm.InstrMag.cbxEnableQuickDropdown", "Allow Quick Change");
            target.AddResource("AdvancedForm.InstrMag.cbxProvideMagsToAddins", "Enabled for Add-ins");
            target.AddResource("AdvancedForm.InstrMag.lblAcquiringMagnitudes", "Acquiring the colour magnitudes of the star from:");
            target.AddResource("AdvancedForm.InstrMag.lblCalculatedValuesNote", "The calculated values will be displayed on the event details panel.");
            target.AddResource("AdvancedForm.InstrMag.lblCameraModel", "Camera Model");
            target.AddResource("AdvancedForm.InstrMag.rbLocalUCAC4", "Local UCAC4 catalogue located at");
            target.AddResource("AdvancedForm.InstrMag.rbOnline", "VizieR (online)");
            target.AddResource("AdvancedForm.Planner.lblHomeSite", "Home Site");
            target.AddResource("AdvancedForm.Planner.lblMobileSite", "Mobile Site");
            target.AddResource("AdvancedForm.Planner.rbFixedSiteName", "User defined default site names");
            target.AddResource("AdvancedForm.Planner.rbOWDefaultSiteName", "Use default site names");
            target.AddResource("AdvancedForm.Planner.rbRememberSiteName", "Remember the last submitted site name");
            target.AddResource("AdvancedForm.Reminder.cbxDailyReminder", "Daily reminder");
            target.AddResource("AdvancedForm.Reminder.cbxEmailReminder", "Email reminder");
            target.AddResource("AdvancedForm.Reminder.cbxIndividualReminder", "Individual event reminder");
            target.AddResource("AdvancedForm.Reminder.lblBeforeTheEvent", "before the event");
            target.AddResource("AdvancedForm.Reminder.lblDailyReminder", "Remind me once a day for any My Events happening in the next 24 hours. OccultWatcher must be running at this time for the reminder to work.");
            target.AddResource("AdvancedForm.Reminder.lblDaysBefore", "day(s) before the event");
            target.AddResource("AdvancedForm.Reminder.lblIndividualReminder", "Remind me for any event in \'My Events\' a fixed time before the event.");
            target.AddResource("AdvancedForm.Reminder.lblRemindAt", "Remind me at");
            target.AddResource("AdvancedForm.Reminder.lblRemindMe", "Remind me");
            target.AddResource("AdvancedForm.Reminder.lblReminder", "Reminder:");
            target.AddResource("AdvancedForm.Reminder.lvlEmailReminder", "Send me an email reminder to my registered Occult Planner email address. Occult Watcher doesn't have to be running at the time for the reminder to work.");
            target.AddResource("AdvancedForm.Services.btnUseDefaults", "Use Defaults");
            target.AddResource("AdvancedForm.Services.lblGoogleMapsUrl", "Google Maps Url");
            target.AddResource("AdvancedForm.Services.lblJPLSmallBodyDBUrl", "JPL Small Body Database Url");
            target.AddResource("AdvancedForm.Services.lblPlannerUrl", "Occult Planner Web Service Url");
            target.AddResource("AdvancedForm.Services.lblVisieRUrl", "VisieR Web Service Url");
            target.AddResource("AdvancedForm.Services.lblVotableUrl", "VisieR Url");
            target.AddResource("AdvancedForm.Thresholds.lblMagnDrop", "Magnitude drop is less than");
            target.AddResource("AdvancedForm.Thresholds.lblMaxDur", "Max duration is less than");
            target.AddResource("AdvancedForm.Thresholds.lblStarMagn", "Star is fainter than");
            target.AddResource("AdvancedForm.Thresholds.lblWarning", "Event properties that exceed the specified thresholds will be displayed in red:");
            target.AddResource("AdvancedForm.Title", "Advanced Settings");
            target.AddResource("CANCEL", "Cancel");
            target.AddResource("ChordOffset", "Chord Offset");
            target.AddResource("FeedPropsForm.Title", "Feed Info");
            target.AddResource("GoogleMap.txtMethod", "Method");
            target.AddResource("GoogleMap.txtSiteName", "Site Name");
            target.AddResource("GoogleMap.txtTiming", "Timing");
            target.AddResource("OK", "OK");
            target.AddResource("Occultations.descrConstellation", "Constellation:");
            target.AddResource("Occultations.descrErrorInTime", "Error in time:");
            target.AddResource("Occultations.descrEventTime", "Event time:");
            target.AddResource("Occultations.descrMagnDrop", "Magnitude drop:");
            target.AddResource("Occultations.descrMaxDuration", "Max duration:");
            target.AddResource("Occultations.descrStarAltitude", "Star altitude:");
            target.AddResource("Occultations.descrStarMagn", "Star magnitude:");
            target.AddResource("Occultations.lblMoonAltLbl", "Moon altitude:");
            target.AddResource("Occultations.lblMoonDistLbl", "Moon distance:");
            target.AddResource("Occultations.lblSunAltTxt", "Sun altitude:");
            target.AddResource("Occultations.linkPosition", "Position:");
            target.AddResource("Occultations.linkShowDetailsOnTheWeb", "View details on the web");
            target.AddResource("Occultations.lnkGE", "Save \'Google Earth\' kml file");
            target.AddResource("Occultations.lnkShowOnlineMapNoStations", "Show online map with stations");
            target.AddResource("Occultations.lnkStationSort", "View station sorts");
            target.AddResource("Occultations.miAddEventForFollowUp", "Add Event for Follow Up");
            target.AddResource("Occultations.miAnnounceMoreSites", "Annonce More Stations");
            target.AddResource("Occultations.miCancelAllStations", "Cancel All Stations");
            target.AddResource("Occultations.miChooseColumns", "Select Visible Columns");
            target.AddResource("Occultations.miChooseSiteFromGM", "Choose Observing Site from GoogleMap");
            target.AddResource("Occultations.miConfigureSavedSites", "Configure Saved Sites");
            target.AddResource("Occultations.miEventDetails", "Event Details");
            target.AddResource("Occultations.miReportObs", "Report Observation");
            target.AddResource("Occultations.miUndoFollowUpEvent", "Remove from \'My Events\'");
            target.AddResource("Occultations.miViewInGoogleSky", "View Target Star in \'Google Sky\'");
            target.AddResource("Occultations.txtHorizon", "Custom");
            target.AddResource("OptionsForm.btnForgotPassword", "Forgot Password");
            target.AddResource("OptionsForm.cbxClearPassword", "Show password in clear text");
            target.AddResource("OptionsForm.lblEmail", "Email Address");
            target.AddResource("OptionsForm.lblEmailDescr", "Your email address is used as your login name and uniquely identifies your account");
            target.AddResource("OptionsForm.lblLatitude", "Site Latitude:");
            target.AddResource("OptionsForm.lblLongitude", "Site Longitude:");
            target.AddResource("OptionsForm.lblPassword", "Password");
            target.AddResource("OptionsForm.lblRepeatPassword", "Repeat password");
            target.AddResource("SavedSitesForm.btnClose", "Cancel");
            target.AddResource("StationSort.btnCopy", "Copy");
            target.AddResource("StationSort.btnVisibleColumns", "Visible Columns");
            target.AddResource("StationSort.lvStations.1", "Probability");
            target.AddResource("StationSort.lvStations.11", "Cloud cover forecast");
            target.AddResource("StationSort.lvStations.2", "Station Info");
            target.AddResource("StationSort.lvStations.3", "Submitted by");
            target.AddResource("StationSort.lvStations.4", "Email address");
            target.AddResource("StationSort.lvStations.7", "Long/Lat");
            target.AddResource("StationSort.lvStations.8", "Observation report");
            target.AddResource("UT", "UT");
            target.AddResource("direction.E", "E");
            target.AddResource("direction.N", "N");
            target.AddResource("direction.NE", "NE");
            target.AddResource("direction.NW", "NW");
            target.AddResource("direction.S", "S");
            target.AddResource("direction.SE", "SE");
            target.AddResource("direction.SW", "SW");
            target.AddResource("direction.W", "W");
            target.AddResource("frmChooseEventColumns.Title", "Visible Columns");
            target.AddResource("frmChooseEventColumns.btnRename", "Rename");
            target.AddResource("frmChooseEventColumns.clbColumns.14", "Star altitude");
            target.AddResource("frmConfirmSite.Title", "Confirm Site Submition");
            target.AddResource("frmConfirmSite.lblEvent", "Event:");
            target.AddResource("frmConfirmSite.lblFeed", "Feed:");
            target.AddResource("frmConfirmSite.lblSiteLocation", "Site Locaton:");
            target.AddResource("frmEventInfo.txtEvTUT", "Event time");
            target.AddResource("frmReminder.btnDismiss", "&Dismiss");
            target.AddResource("frmReminder.btnSettings", "Settings");
            target.AddResource("frmReminder.btnSnooze", "&Snooze");
            target.AddResource("frmReminder.btnViewEvent", "&View Event");
            target.AddResource("frmReminder.cbxNewReniderTime.Items.1", "15 minutes before the event");
            target.AddResource("frmReminder.cbxNewReniderTime.Items.10", "3 days before the event");
            target.AddResource("frmReminder.cbxNewReniderTime.Items.11", "1 week before the event");
            target.AddResource("frmReminder.cbxNewReniderTime.Items.2", "30 minutes before the event");
            target.AddResource("frmReminder.cbxNewReniderTime.Items.3", "45 minutes before the event");
            target.AddResource("frmReminder.cbxNewReniderTime.Items.4", "1 hour before the event");
            target.AddResource("frmReminder.cbxNewReniderTime.Items.5", "1.5 hours before the event");
            target.AddResource("frmReminder.cbxNewReniderTime.Items.6", "2 hours before the event");
            target.AddResource("frmReminder.cbxNewReniderTime.Items.7", "4 hours before the event");
            target.AddResource("frmReminder.cbxNewReniderTime.Items.8", "1 day before the event");
            target.AddResource("frmReminder.cbxNewReniderTime.Items.9", "2 days before the event");
            target.AddResource("frmReminder.lblEventTime", "Event time:");
            target.AddResource("frmReminder.lblLocation", "Station:");
            target.AddResource("frmReminder.lblSnoozeInfo", "Click Snooze to be reminded again:");
            target.AddResource("frmReportObservation.btnPrefillReport", "Prefill Report File");
            target.AddResource("frmReportObservation.lblChooseStation", "Choose your station:");
            target.AddResource("frmReportObservation.lblComment", "Comment (optional):");
            target.AddResource("frmReportObservation.lblDuration", "Duration:");
            target.AddResource("frmReportObservation.lblEvent", "Event:");
            target.AddResource("frmReportObservation.lblReportAs", "Report as:");
            target.AddResource("frmSatInfo.btnPrint", "Print Event Info");
            target.AddResource("frmUserInfo.btnChangeEmail", "Change Email");
            target.AddResource("frmUserInfo.btnDelete", "Delete Account");
            target.AddResource("frmUserInfo.cbHighestPrivacy", "Use extra site location privacy");
            target.AddResource("frmUserInfo.cbxPublicEmail", "Make my email address public");
            target.AddResource("frmUserInfo.cbxResetPassword", "Reset password");
            target.AddResource("frmUserInfo.lblAffiliation", "Affiliation");
            target.AddResource("frmUserInfo.lblAffiliationDescr", "Observatory, Club, Organization, etc");
            target.AddResource("frmUserInfo.lblCity", "City");
            target.AddResource("frmUserInfo.lblCountry", "Country");
            target.AddResource("frmUserInfo.lblName", "Name");
            target.AddResource("frmUserInfo.lblNameDescr", "Observer's Name");
            target.AddResource("frmUserInfo.lblPublicEmail", "Other observers that have submitted stations for the same events as you will be able to see your email address.");
            target.AddResource("frmUserInfo.pageAccount", "User Account");
            target.AddResource("frmUserInfo.pagePersonal", "Observer Information");
            target.AddResource("frmUserInfo.pagePreferences", "Preferences");
            target.AddResource("km", "km");
            target.AddResource("m", "m");
            target.AddResource("min", "min");
            target.AddResource("sec", "sec");
        }
    }
}
