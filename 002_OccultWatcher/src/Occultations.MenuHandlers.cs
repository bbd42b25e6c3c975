/*
 * Implements the context-menu and layout handlers of the Occultations events list: adding or
 * undoing follow-up events, announcing and cancelling observing stations through the planner
 * Service, CSV export, KML sky files, add-in actions, observation reporting and localized labels.
 * The handlers share the selected event in m_CurrentEvent, its server-side stations in
 * m_SubmittedPositions and its add-in view in m_CurrentEventAddinEntry. eventsPopUp_Opening runs
 * before the menu appears and decides which items are shown and enabled from these fields and
 * MyEventsCache. Click handlers that change local state update MyEventsCache, call Save, then
 * regroup and re-sort the selected item. Handlers that change server state queue
 * UpdateStationsFromServerAndUpdateEvent on the thread pool, which posts fresh server data back
 * through NotificationManager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using OccultWatcher.Planning;
using OccultWatcher.SDK;
using Shared;
using Shared.Generics;
using Shared.Notification;
using AlriLin.Core.Events;

namespace OccultWatcher
{
    public partial class Occultations : UserControl, INotificationReceiver
    {
        /// <summary>
        /// Cancels every station of the current event that the server marks as this user's own,
        /// after a confirmation that shows how many there are. The event must be one of the user's
        /// events and the submitted positions must already be loaded, otherwise nothing happens.
        /// </summary>
        private void miCancelAllStations_Click(object sender, EventArgs e)
        {
            if (m_CurrentEvent != null && m_SubmittedPositions != null && MyEventsCache.Instance.IsMyEvent(m_CurrentEvent))
            {
                // Counted before anything is cancelled. The count goes into the confirmation text
                // and is later stored on the EventEntry as the previous station count.
                int ownStations = 0;
                foreach (SubmittedPossion position in m_SubmittedPositions)
                {
                    if (position.IsOwnPosition)
                        ownStations++;
                }

                if (MessageBox.Show(
                        this.ParentForm,
                        string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.txtConfirmCancellingAllStations"), ownStations),
                        "Occult Watcher",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    Service service = new Service();
                    InternetUsageTracker.IndicateUsingInternet(InternetUsageTracker.DeletingAllSitesComponentId, "Canceling all submitted stations");
                    try
                    {
                        string password;
                        // The planner password is stored encrypted in the config and is decrypted
                        // for each call. All cancellations use the same account name and password.
                        CryptoHelper.DecryptSymetric(OWConfig.Instance.PlannerPasswordHash, Service.OCCULT_PLANNER_PASS, out password);
                        // Cancellation uses the Old form of the event key, while the cached server
                        // info below is keyed by the New form, so both keys are needed.
                        string oldEventKey = Service.GetEventKey(m_CurrentEvent, Service.EventKeyType.Old);

                        foreach (SubmittedPossion position in m_SubmittedPositions)
                        {
                            // Only the user's own positions are cancelled; stations from other
                            // observers in the same list are skipped.
                            if (position.IsOwnPosition)
                                service.CancelSubmittedSite(OWConfig.Instance.PlannerAccountName, password, oldEventKey, position.PositionId, true);
                        }

                        string newEventKey = Service.GetEventKey(m_CurrentEvent, Service.EventKeyType.New);
                        // The cached server info entry for this event is dropped so stale station
                        // counts are not shown before the background refresh replaces them.
                        Dictionary<string, AllEventsInfo> allEventsInfo = m_AllServerEventsInfo;
                        if (allEventsInfo.ContainsKey(newEventKey))
                            allEventsInfo.Remove(newEventKey);
                    }
                    finally
                    {
                        // Runs even when a service call throws. In that case the exception
                        // propagates, and the local cache below is left unchanged.
                        InternetUsageTracker.IndicateStoppedUsingInternet(InternetUsageTracker.DeletingAllSitesComponentId);
                    }

                    // Local state is reset only after every server cancellation succeeded: the
                    // follow-up flag and own stations are cleared, then the cache is persisted.
                    MyEventsCache.Instance.ResetFollowUpEvent(m_CurrentEvent);
                    MyEventsCache.Instance.ClearEventOwnStations(m_CurrentEvent);
                    MyEventsCache.Instance.Save();

                    // The list UI is touched only when exactly one item is selected and its Tag is
                    // the very same object as m_CurrentEvent. The selection could have moved while
                    // the dialog and the server calls were running.
                    if (lvEvents.SelectedItems.Count == 1 &&
                        lvEvents.SelectedItems[0] != null &&
                        lvEvents.SelectedItems[0].Tag is EventEntry &&
                        ReferenceEquals(lvEvents.SelectedItems[0].Tag, m_CurrentEvent))
                    {
                        // The event's group depends on MyEventsCache, so it is recomputed after
                        // the cache change, and the list is re-sorted because moving groups can
                        // change the order.
                        SetEventGroup(lvEvents.SelectedItems[0], m_CurrentEvent);
                        SortByLastSortedColumn();
                        Trace.WriteLineIf(TraceSwitches.UIEvents.TraceInfo, "Sort on miCancelAllStations_Click()", "Sort");

                        lvEvents.SelectedItems[0].EnsureVisible();
                        // The item is captured before clearing the selection. Reselecting it
                        // raises the list's selection events again for the same item.
                        ListViewItem selectedItem = lvEvents.SelectedItems[0];
                        lvEvents.SelectedItems.Clear();
                        selectedItem.Selected = true;
                        (selectedItem.Tag as EventEntry).Tag = ownStations;

                        // The server refresh runs off the UI thread and receives the list item as
                        // its state. UpdateStationsFromServerAndUpdateEvent reads the station
                        // count stored just above from the item's EventEntry.Tag.
                        ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateStationsFromServerAndUpdateEvent), selectedItem);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the current event from follow-up, clears its own-station record in the cache and
        /// saves. It acts only when the event is currently a follow-up event.
        /// </summary>
        private void miUndoFollowUpEvent_Click(object sender, EventArgs e)
        {
            if (m_CurrentEvent != null && MyEventsCache.Instance.IsFollowUpEvent(m_CurrentEvent))
            {
                MyEventsCache.Instance.ResetFollowUpEvent(m_CurrentEvent);
                MyEventsCache.Instance.ClearEventOwnStations(m_CurrentEvent);
                MyEventsCache.Instance.Save();

                if (lvEvents.SelectedItems.Count == 1 &&
                    lvEvents.SelectedItems[0] != null &&
                    lvEvents.SelectedItems[0].Tag is EventEntry &&
                    ReferenceEquals(lvEvents.SelectedItems[0].Tag, m_CurrentEvent))
                {
                    SetEventGroup(lvEvents.SelectedItems[0], m_CurrentEvent);
                    SortByLastSortedColumn();
                    Trace.WriteLineIf(TraceSwitches.UIEvents.TraceInfo, "Sort on miUndoFollowUpEvent_Click()", "Sort");
                }
            }
        }

        /// <summary>
        /// Writes the events list to a user-chosen CSV file, one row per item, grouped the same way
        /// as the list, then opens the file.
        /// </summary>
        private void miExportToExcel_Click(object sender, EventArgs e)
        {
            exportToCSVDialog.FileName = "OWExport.csv";
            exportToCSVDialog.Filter = "Comma Separated Values (*.csv)|*.csv";

            if (exportToCSVDialog.ShowDialog(this) == DialogResult.OK)
            {
                StringBuilder output = new StringBuilder();

                foreach (ColumnHeader header in lvEvents.Columns)
                    output.AppendFormat("\"{0}\",", header.Text.Replace("\"", "\"\""));
                output.AppendLine();

                foreach (ListViewGroup group in lvEvents.Groups)
                {
                    // Empty groups are left out entirely so the file has no header without rows.
                    if (group.Items.Count == 0)
                        continue;

                    output.AppendLine();
                    // The group header is written as a bare line after a blank line, without
                    // quotes or a trailing comma, so it acts as a section title between row
                    // blocks.
                    output.AppendLine(group.Header);

                    foreach (ListViewItem item in group.Items)
                    {
                        foreach (ListViewItem.ListViewSubItem subItem in item.SubItems)
                            output.AppendFormat("\"{0}\",", subItem.Text.Replace("\"", "\"\""));
                        output.AppendLine();
                    }
                }

                File.WriteAllText(exportToCSVDialog.FileName, output.ToString());
                // Opens the written file with whatever program the system associates with it.
                Utils.StartProcessSafe(exportToCSVDialog.FileName);
            }
        }

        /// <summary>
        /// Generates a KML sky file for the event shown in the details panel and opens it.
        /// </summary>
        private void miViewInGoogleSky_Click(object sender, EventArgs e)
        {
            if (m_CurrentEvent != null)
            {
                EventEntry evt = pnlEventDetails.Tag as EventEntry;
                // The file is named after the star, passed through EnsureValidFileName, inside the
                // configured Google Earth files folder. A later export for the same star
                // overwrites the earlier file.
                string fileName = Path.GetFullPath(OWConfig.Instance.GoogleEarthFilesPath + "\\" + Utils.EnsureValidFileName(evt.StarName) + ".kml");
                // The path entry closest in time from the current path data is passed along with
                // the event.
                KMLGenerator.GenerateSkyKMLFile(fileName, evt, m_CurrentPathData.ClosestEntryByTime);
                Utils.StartProcessSafe(fileName);
            }
        }

        /// <summary>
        /// Registers the current event for follow-up and saves the cache. It does nothing when the
        /// event is already a follow-up event, so repeated clicks do not register it twice.
        /// </summary>
        private void miFollowUpEvent_Click(object sender, EventArgs e)
        {
            if (m_CurrentEvent != null && !MyEventsCache.Instance.IsFollowUpEvent(m_CurrentEvent))
            {
                MyEventsCache.Instance.RegisterFollowUpEvent(m_CurrentEvent);
                MyEventsCache.Instance.Save();

                if (lvEvents.SelectedItems.Count == 1 &&
                    lvEvents.SelectedItems[0] != null &&
                    lvEvents.SelectedItems[0].Tag is EventEntry &&
                    ReferenceEquals(lvEvents.SelectedItems[0].Tag, m_CurrentEvent))
                {
                    // As in the other handlers, the group and sort order are refreshed only when
                    // the selected item is still the current event.
                    SetEventGroup(lvEvents.SelectedItems[0], m_CurrentEvent);
                    SortByLastSortedColumn();
                    Trace.WriteLineIf(TraceSwitches.UIEvents.TraceInfo, "Sort on miFollowUpEvent_Click()", "Sort");
                }
            }
        }

        private void miConfigureSavedSites_Click(object sender, EventArgs e)
        {
            frmSavedSites frm = new frmSavedSites();
            frm.ShowDialog(this);
        }

        private void miChooseSiteFromGM_Click(object sender, EventArgs e)
        {
            if (m_CurrentEvent != null)
                ActionShowOnlineMap();
        }

        /// <summary>
        /// Handles the saved-site entries in the announce menus. Each entry's Tag holds the
        /// SiteEntry to announce for the current event.
        /// </summary>
        private void miObserveFromSite_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem != null && menuItem.Tag != null)
            {
                OccultWatcher.Config.SiteEntry site = (OccultWatcher.Config.SiteEntry)menuItem.Tag;
                if (site != null && m_CurrentEvent != null)
                {
                    // Remembers whether the saved site had no longitude before the confirmation
                    // and submission step.
                    bool noCoordinates = double.IsNaN(site.Longitude);

                    ConfirmAndSubmitUserSite(site, m_CurrentEvent, false);

                    // Whatever coordinates that step left on the site object are reset to NaN. A
                    // saved site without coordinates therefore stays without them for the next
                    // use.
                    if (noCoordinates)
                    {
                        site.Longitude = double.NaN;
                        site.Latitude = double.NaN;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the confirmation dialog for a site and, on OK, announces it to the planner with
        /// the station name, method, timing and path distance chosen there. forceSiteName is passed
        /// through unchanged to the dialog.
        /// </summary>
        private void ConfirmAndSubmitUserSite(OccultWatcher.Config.SiteEntry site, EventEntry evt, bool forceSiteName)
        {
            // The user's position count is taken before the announcement, so the background
            // refresh can tell whether the server now has exactly one more.
            int myPositions = GetMyPositions();

            frmConfirmSite frm = new frmConfirmSite(site, evt, forceSiteName);
            if (frm.ShowDialog(this) == DialogResult.OK)
            {
                this.Cursor = Cursors.WaitCursor;
                // Forces a repaint so the wait cursor shows before the blocking service call.
                this.Update();
                try
                {
                    try
                    {
                        Service.AnnounceSite(site, evt, frm.SelectedStationName, frm.SelectedMethod, frm.SelectedTiming, frm.SiteFPDistance);

                        // After a successful announcement the selected item is reselected and
                        // refreshed in the background, the same way as after cancelling all
                        // stations.
                        if (lvEvents.SelectedItems.Count == 1)
                        {
                            ListViewItem selectedItem = lvEvents.SelectedItems[0];
                            lvEvents.SelectedItems.Clear();
                            selectedItem.Selected = true;
                            (selectedItem.Tag as EventEntry).Tag = myPositions;

                            ThreadPool.QueueUserWorkItem(new WaitCallback(UpdateStationsFromServerAndUpdateEvent), selectedItem);
                        }
                    }
                    catch (SoapException sex)
                    {
                        // For SOAP faults only the text of the fault's detail element is shown.
                        // Other exceptions also go to the error reporter.
                        MessageBox.Show(this, sex.Detail.InnerText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        frmMain.ReportError("Error caling AcnnounceSite()", ex);
                    }
                }
                finally
                {
                    // The cursor is restored whether the announcement succeeded, failed or was
                    // reported.
                    this.Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread with the list item as state. It fetches all event info from
        /// the server and always posts message 8 with the result, or null if the fetch failed or no
        /// connection was available, and the original state object.
        /// </summary>
        private void UpdateStationsFromServerAndUpdateEvent(object status)
        {
            // -1 means no previous count is known, and it turns off the one-more-station check
            // below.
            int previousStations = -1;
            ListViewItem item = status as ListViewItem;

            // The previous count is read only while UpgradeTasks still needs to show the site-name
            // options, and only if the EventEntry's Tag actually holds an int.
            if (UpgradeTasks.NeedToShow31_to_32SiteNameOptions() &&
                item != null &&
                item.Tag is EventEntry &&
                (item.Tag as EventEntry).Tag != null)
            {
                object tag = (item.Tag as EventEntry).Tag;
                if (tag is int)
                    previousStations = (int)tag;
            }

            SafeDictionary<string, AllEventsInfo> allEventsInfo = null;

            InternetUsageTracker.IndicateUsingInternet(InternetUsageTracker.GetStationsInfo3ComponentId, "Getting all submitted stations for the current user");
            try
            {
                try
                {
                    Service service = new Service();
                    if (service.IsConnectionAvailable)
                        allEventsInfo = service.GetAllEventsInfo(false);
                }
                catch (Exception ex)
                {
                    // Fetch errors are only traced. The null result is still posted below, so the
                    // receiver must handle null.
                    Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
                }
            }
            finally
            {
                InternetUsageTracker.IndicateStoppedUsingInternet(InternetUsageTracker.GetStationsInfo3ComponentId);
            }

            if (UpgradeTasks.NeedToShow31_to_32SiteNameOptions() && previousStations != -1 && m_CurrentEvent != null && allEventsInfo != null)
            {
                string eventKey = Service.GetEventKey(m_CurrentEvent, Service.EventKeyType.New);
                // The assignment to a Dictionary shows that SafeDictionary derives from
                // Dictionary, so the same object is iterated here.
                Dictionary<string, AllEventsInfo> eventsInfo = allEventsInfo;

                foreach (AllEventsInfo info in eventsInfo.Values)
                {
                    // Matches when the server reports exactly one more own station for the current
                    // event than was recorded. For example, with a stored count of 2 the check
                    // needs MyStations == 3. After a cancel-all, which stores the pre-cancel
                    // count, this only matches if the server reports one more than before.
                    if (info.Key == eventKey && info.MyStations == previousStations + 1)
                    {
                        NotificationManager.PostMessage(this, 17, 1, null);
                        // Marked as displayed right after posting message 17, so later refreshes
                        // skip this check.
                        UpgradeTasks.Mark31_to_32SiteNameOptionsDisplayed();
                        break;
                    }
                }
            }

            NotificationManager.PostMessage(this, 8, allEventsInfo, status);
        }

        /// <summary>
        /// Runs a third-party add-in action. The menu item's Tag holds the add-in paired with the
        /// action whose Id is passed, together with the current event's add-in entry.
        /// </summary>
        private void mi_Click(object sender, EventArgs e)
        {
            if (sender is ToolStripMenuItem)
            {
                object tag = (sender as ToolStripMenuItem).Tag;
                if (tag is KeyValuePair<IOWAddin, OWAddinAction>)
                {
                    KeyValuePair<IOWAddin, OWAddinAction> addinAction = (KeyValuePair<IOWAddin, OWAddinAction>)tag;
                    try
                    {
                        addinAction.Key.ExecuteAction(addinAction.Value.Id, m_CurrentEventAddinEntry, this.ParentForm, OWEventArguments.Empty);
                    }
                    catch (Exception ex)
                    {
                        // Add-in exceptions are reported and stop here, so a failing add-in cannot
                        // break the menu handling.
                        frmMain.ReportError("Error running addin.", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Reloads every localized label and menu text from the active language. It can be called
        /// again after the language changes.
        /// </summary>
        internal void LoadLanguageSpecificResources()
        {
            descrEventTime.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.descrEventTime");
            descrErrorInTime.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.descrErrorInTime");
            descrMaxDuration.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.descrMaxDuration");
            descrMagnDrop.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.descrMagnDrop");
            descrStarMagn.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.descrStarMagn");
            descrConstellation.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.descrConstellation");
            descrStarAltitude.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.descrStarAltitude");
            lblSunAltTxt.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.lblSunAltTxt");
            lblMoonAltLbl.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.lblMoonAltLbl");
            lblMoonDistLbl.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.lblMoonDistLbl");
            lnkStationSort.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.lnkStationSort");
            lnkGE.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.lnkGE");
            linkShowDetailsOnTheWeb.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.linkShowDetailsOnTheWeb");
            linkPosition.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.linkPosition");

            foreach (ColumnHeader header in lvEvents.Columns)
            {
                // Columns whose Tag is null keep their header text. The others get a fresh
                // EventColumn of the same type, and the header text comes from its DisplayName.
                EventColumn column = (EventColumn)header.Tag;
                if (column != null)
                {
                    column = new EventColumn(column.ColumnType);
                    header.Text = column.DisplayName;
                    header.Tag = column;
                }
            }

            miChooseColumns.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miChooseColumns");
            miEventDetails.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miEventDetails");
            // miAddToMyEvents uses the follow-up text key. eventsPopUp_Opening also switches this
            // text between this key and its ".2" variant whenever the menu opens.
            miAddToMyEvents.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miFollowUpEvent");
            miAnnounceMoreStations.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miAnnounceMoreSites");
            miUndoFollowUpEvent.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miUndoFollowUpEvent");
            miCancelAllStations.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miCancelAllStations");
            miViewInGoogleSky.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miViewInGoogleSky");
            miChooseSiteFromGM.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miChooseSiteFromGM");
            miAddEventForFollowUp.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miAddEventForFollowUp");
            miConfigureSavedSites.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miConfigureSavedSites");
            miReportObs.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miReportObs");
            descrCombinedMagn.Text = LanguageManagerFactory.LanguageManager.GetString("frmChooseEventColumns.clbColumns.24") + ":";
        }

        /// <summary>
        /// Shows event details. A feed handler with its own details view takes precedence over the
        /// built-in dialog.
        /// </summary>
        private void detailsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (m_SelectedFeedEvent.Handler != null && m_SelectedFeedEvent.Handler.HasCustomDetails)
            {
                m_SelectedFeedEvent.Handler.ShowDetails(this);
                return;
            }

            frmEventInfo frm = new frmEventInfo(m_SelectedFeedEvent, m_DataEasterEgg);
            // The flag is handed to this one dialog and then cleared, so only the next details
            // dialog opened after it is set sees it.
            m_DataEasterEgg = false;
            frm.ShowDialog(this);
        }

        private void miChooseColumns_Click(object sender, EventArgs e)
        {
            frmChooseEventColumns frm = new frmChooseEventColumns(lvEvents, m_CurrentEvent, null, m_EventsMemento);
            // Message 7 is posted to the parent form only when the column dialog is confirmed.
            if (frm.ShowDialog(this) == DialogResult.OK)
                NotificationManager.PostMessage(this.ParentForm, 7, null, null);
        }

        /// <summary>
        /// Adds up Left and Top from the control through each parent. The top-level form's own Left
        /// and Top are screen coordinates, so the total can be compared with Control.MousePosition.
        /// For example, the list at Top 10 inside a panel at Top 50 on a form at Top 200 gives y =
        /// 260.
        /// </summary>
        private void AbsolutePosition(Control ctl, out int x, out int y)
        {
            x = 0;
            y = 0;
            do
            {
                x += ctl.Left;
                y += ctl.Top;
                ctl = ctl.Parent;
            }
            while (ctl != null);
        }

        /// <summary>
        /// Runs before the context menu shows. It sets the visibility, enabled state and text of
        /// every item from the current event's state, add-in results and where the mouse was
        /// clicked.
        /// </summary>
        private void eventsPopUp_Opening(object sender, CancelEventArgs e)
        {
            int left, top;
            AbsolutePosition(lvEvents, out left, out top);

            foreach (ToolStripItem item in eventsPopUp.Items)
            {
                if (item.Tag != null && item.Tag is KeyValuePair<IOWAddin, OWAddinAction>)
                {
                    KeyValuePair<IOWAddin, OWAddinAction> addinAction = (KeyValuePair<IOWAddin, OWAddinAction>)item.Tag;
                    try
                    {
                        // Each add-in decides whether its action applies to the current entry.
                        // Without an entry, or if the add-in throws, the item is disabled.
                        item.Enabled = m_CurrentEventAddinEntry != null && addinAction.Key.ShouldDisplayAction(addinAction.Value.Id, m_CurrentEventAddinEntry);
                    }
                    catch (Exception ex)
                    {
                        frmMain.ReportError("Error calling addin class.", ex);
                        item.Enabled = false;
                    }
                }
            }

            miEventDetails.Enabled = m_CurrentEventAddinEntry != null;
            miViewInGoogleSky.Enabled = m_CurrentEventAddinEntry != null;

            bool isFollowUpEvent = MyEventsCache.Instance.IsFollowUpEvent(m_CurrentEvent);
            bool isMyEvent = MyEventsCache.Instance.IsMyEvent(m_CurrentEvent);
            // An event counts as future while its start time is at or after the current UTC time.
            bool isFutureEvent = m_CurrentEvent != null && m_CurrentEvent.DateTimeFrom.CompareTo(DateTime.Now.ToUniversalTime()) >= 0;

            // A future event offers follow-up unless it is already one of the user's non-follow-up
            // events. Announce-more and cancel-all are offered only for the user's own,
            // non-follow-up, future events.
            miAddToMyEvents.Visible = isMyEvent && !isFollowUpEvent ? false : isFutureEvent;
            miAnnounceMoreStations.Visible = !isMyEvent || isFollowUpEvent ? false : isFutureEvent;
            miCancelAllStations.Visible = !isMyEvent || isFollowUpEvent ? false : isFutureEvent;

            if (isFollowUpEvent)
            {
                miAddToMyEvents.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miFollowUpEvent.2");
                // For follow-up events the first item switches to its ".2" text and is shown only
                // for asteroidal events, and the station items are hidden.
                miAddToMyEvents.Visible = m_CurrentEvent.IsAsteroidalEvent;
                miAnnounceMoreStations.Visible = false;
                miCancelAllStations.Visible = false;
            }
            else
                miAddToMyEvents.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.miFollowUpEvent");

            miAddToMyEvents.Enabled = m_CurrentEventAddinEntry != null;

            // Treats clicks less than 42 pixels below the list's computed top as clicks on the
            // header area. With top = 260, a click at screen Y 300 counts as the header and Y 302
            // does not.
            bool clickedOnHeader = Control.MousePosition.Y < top + 24 + 18;
            miChooseColumnsSep.Visible = m_CurrentEventAddinEntry == null || clickedOnHeader;
            // The column chooser is shown when no event is under the menu or the header area was
            // clicked.
            miChooseColumns.Visible = m_CurrentEventAddinEntry == null || clickedOnHeader;

            // Both follow-up entries start hidden and at most one is shown below: undo for a
            // follow-up event, add for an event that is not the user's.
            miAddEventForFollowUp.Visible = false;
            miUndoFollowUpEvent.Visible = false;

            if (m_CurrentEvent != null && m_CurrentEventAddinEntry != null)
            {
                if (isFollowUpEvent)
                {
                    miUndoFollowUpEvent.Visible = true;
                    miUndoFollowUpEvent.Enabled = true;
                }
                else if (!isMyEvent)
                    miAddEventForFollowUp.Visible = true;
            }

            // Follow-up events are passed as not being the user's own events, so planner and
            // reporting items treat them like other observers' events.
            EnableDisablePlannerRelatedMenus(isMyEvent && !isFollowUpEvent);
        }

        /// <summary>
        /// Sets the planner (station) items and the report item for the current event. isMyEvent
        /// arrives already false for follow-up events.
        /// </summary>
        private void EnableDisablePlannerRelatedMenus(bool isMyEvent)
        {
            bool disablePlanner;
            // The planner items are disabled when no planner password is stored or the event is
            // not asteroidal. For "Personal" script events the config flag decides. With no
            // current event and a stored password, they stay enabled.
            if (string.IsNullOrEmpty(OWConfig.Instance.PlannerPasswordHash) ||
                (m_CurrentEvent != null && !m_CurrentEvent.IsAsteroidalEvent))
                disablePlanner = true;
            else if (m_CurrentEvent != null && m_CurrentEvent.ScriptName == "Personal")
                disablePlanner = OWConfig.Instance.PersonalPredictionsFeedsOverwriteSet;
            else
                disablePlanner = false;

            // Locks on the menu item object while both drop-downs and the list-related items are
            // updated.
            lock (miAddToMyEvents)
            {
                foreach (ToolStripItem item in miAddToMyEvents.DropDownItems)
                {
                    // Only drop-down entries tagged with a SiteEntry (saved sites) are changed.
                    // They are hidden when the planner is disabled, otherwise shown and enabled
                    // only once submitted positions are loaded.
                    if (item != null && item.Tag is OccultWatcher.Config.SiteEntry)
                    {
                        if (disablePlanner)
                            item.Visible = false;
                        else
                        {
                            item.Enabled = m_SubmittedPositions != null;
                            item.Visible = true;
                        }
                    }
                }

                foreach (ToolStripItem item in miAnnounceMoreStations.DropDownItems)
                {
                    if (item != null && item.Tag is OccultWatcher.Config.SiteEntry)
                    {
                        if (disablePlanner)
                            item.Visible = false;
                        else
                        {
                            item.Enabled = m_SubmittedPositions != null;
                            item.Visible = true;
                        }
                    }
                }

                if (!disablePlanner)
                {
                    miAnnounceAsLongLat2.Enabled = true;
                    miChooseSiteFromGM2.Enabled = true;
                    miCancelAllStations.Enabled = true;
                    // The choose-from-list items are shown only to a user the code marks as
                    // coordinator.
                    miChooseFromList.Visible = m_CurrentUserIsCoordinator;
                    miChooseFromList.Enabled = true;
                    miChooseFromList2.Visible = m_CurrentUserIsCoordinator;
                    miChooseFromList2.Enabled = true;
                }
            }

            if (disablePlanner)
            {
                miAnnounceMoreStations.Visible = false;
                miCancelAllStations.Visible = false;
            }
            else
            {
                miAnnounceAsLongLat2.Visible = true;
                miChooseSiteFromGM2.Visible = true;
                // These enabled states override the ones set inside the lock: until
                // m_SubmittedPositions is loaded the items are visible but disabled.
                miAnnounceAsLongLat2.Enabled = m_SubmittedPositions != null;
                miChooseFromList.Enabled = m_SubmittedPositions != null;
                miChooseFromList2.Enabled = m_SubmittedPositions != null;
                miChooseSiteFromGM2.Enabled = m_SubmittedPositions != null;
                miCancelAllStations.Enabled = m_SubmittedPositions != null;
            }

            bool canReport = false;
            bool eventHasStarted = false;

            if (m_CurrentEvent != null && m_CurrentEvent.IsAsteroidalEvent)
            {
                // Reporting is considered once the event starts less than 30 minutes from now or
                // has already started. For example, an event starting 20 minutes from now
                // qualifies, and one starting in 40 minutes does not.
                if (m_CurrentEvent.DateTimeFrom.CompareTo(DateTime.Now.ToUniversalTime().AddMinutes(30)) < 0)
                {
                    eventHasStarted = true;

                    if (m_SubmittedPositions != null && m_SubmittedPositions.Length > 0)
                    {
                        foreach (SubmittedPossion position in m_SubmittedPositions)
                        {
                            if (position.IsOwnPosition)
                            {
                                // An own position is skipped when all of these hold: its status is
                                // neither 0 nor 6, its update deadline
                                // (AllowReportUpdatesBeforeUT) has passed, and it cannot go to a
                                // reporting add-in (no entry, no add-in, or a status other than 1
                                // or 4). The first own position that fails any of these allows
                                // reporting.
                                if (position.ReportedStatus != 0 && position.ReportedStatus != 6 &&
                                    position.AllowReportUpdatesBeforeUT.CompareTo(DateTime.Now.ToUniversalTime()) < 0 &&
                                    (m_CurrentEventAddinEntry == null || m_ReportingAddin.Key == null || (position.ReportedStatus != 1 && position.ReportedStatus != 4)))
                                {
                                    continue;
                                }

                                canReport = true;
                                break;
                            }
                        }
                    }

                    // Without a stored planner password, reporting is allowed no matter what the
                    // positions say.
                    if (string.IsNullOrEmpty(OWConfig.Instance.PlannerPasswordHash))
                        canReport = true;

                    // For events that are not the user's own, the position checks are replaced:
                    // reporting depends only on a reporting add-in being present.
                    canReport = isMyEvent ? canReport : m_ReportingAddin.Key != null;
                }
            }

            miReportObs.Visible = isMyEvent || (eventHasStarted && m_ReportingAddin.Key != null);
            // The computed permission is also kept in the item's Tag next to its enabled state.
            miReportObs.Tag = canReport;
            miReportColSep.Visible = isMyEvent || (eventHasStarted && m_ReportingAddin.Key != null);
            miReportObs.Enabled = canReport;
        }

        private void lvEvents_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // Width changes are traced always but saved only after the control has loaded. Width
            // changes that happen during initialization are not persisted.
            Trace.WriteLineIf(TraceSwitches.UIEvents.TraceInfo, "ColumnWidthChanged: " + e.ColumnIndex);

            if (m_EventsListViewVisible)
                m_EventsMemento.SaveControlPosition();
        }

        private void lvEvents_ColumnReordered(object sender, ColumnReorderedEventArgs e)
        {
            // Dropping a column at its own index changes nothing and saves nothing.
            if (e.OldDisplayIndex != e.NewDisplayIndex)
            {
                m_EventsMemento.SaveControlPosition();

                EventColumn column = (EventColumn)e.Header.Tag;
                // The stored visible-column list is changed only when its entry at the old index
                // is this column's type, so the stored order never moves a mismatched entry. For
                // example, with [A,B,C], moving B from 1 to 2 removes it to give [A,C], then
                // inserts it to give [A,C,B].
                if (OWConfig.Instance.EventsListViewColumnsVisible[e.OldDisplayIndex] == column.ColumnType)
                {
                    OWConfig.Instance.EventsListViewColumnsVisible.RemoveAt(e.OldDisplayIndex);
                    OWConfig.Instance.EventsListViewColumnsVisible.Insert(e.NewDisplayIndex, column.ColumnType);
                    OWConfig.Instance.Save();
                }
            }
        }

        private void Occultations_Load(object sender, EventArgs e)
        {
            // Enables the column-width saving in lvEvents_ColumnWidthChanged.
            m_EventsListViewVisible = true;
        }

        private void pnlColorPath_Resize(object sender, EventArgs e)
        {
            // Forces the path panel to repaint after a resize.
            pnlColorPath.Invalidate();
        }

        private void pnlEventDetails_Resize(object sender, EventArgs e)
        {
            // The adaptive label layout applies only at 96 DPI and for languages other than 9, 10
            // and 11. Otherwise the current layout is left alone.
            if (Utils.GetScreenDPI() == 96 &&
                LanguageManagerFactory.LanguageManager.Language != 10 &&
                LanguageManagerFactory.LanguageManager.Language != 11 &&
                LanguageManagerFactory.LanguageManager.Language != 9)
            {
                // Widths above 1082 use four rows, widths above 920 use three rows, and anything
                // narrower uses two. For example, width 1000 gives three rows. m_LabelsState
                // caches the chosen layout so the labels are rebuilt only when the width crosses a
                // threshold.
                if (pnlEventDetails.Width > 1082)
                {
                    if (m_LabelsState != 4)
                    {
                        SetupFourRowLebels();
                        m_LabelsState = 4;
                    }
                }
                else if (pnlEventDetails.Width > 920)
                {
                    if (m_LabelsState != 3)
                    {
                        SetupTreeRowLebels();
                        m_LabelsState = 3;
                    }
                }
                else if (m_LabelsState != 2)
                {
                    SetupTwoRowLebels();
                    m_LabelsState = 2;
                }
            }
        }
    }
}
