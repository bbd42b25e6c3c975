/*
 * Handles the messages Occultations posts to itself, and the actions of the event details panel.
 * The worker methods GetStationsInfo, GetWeatherInfo and GetStarColoursOnline each take an
 * EventEntry as their state. Each posts its result with that event as the message Argument.
 * ReceieveMessage applies station, weather and magnitude results only while that event is still
 * m_CurrentEvent, so answers that arrive after the user has moved on are dropped. The stations it
 * keeps in m_SubmittedPositions feed the planner label, the station sort dialog, the printed
 * briefing and the online map page; the same panel can also save an iCalendar file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using AlriLin.Core.Events;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using OccultWatcher.Planning;
using OccultWatcher.WebQueries;
using Shared;
using Shared.Generics;
using Shared.Notification;

namespace OccultWatcher
{
    /// <summary>
    /// Message ids Occultations posts to itself about the report status of an event; they stay
    /// apart from the tab's own codes (1 to 5, 7, 8, 10, 17).
    /// </summary>
    internal static class NotificationType
    {
        /// <summary>
        /// Carries nothing the receiver reads; it only puts the default cursor back.
        /// </summary>
        public const byte StopGettingReportStatusMessage = 11;
        /// <summary>
        /// Posted with the event as Argument and the Exception as Message; the receiver restores
        /// the cursor and reports the error with that event in the text.
        /// </summary>
        public const byte ReportDownloadedReportStationsError = 12;
    }

    public partial class Occultations
    {
        /// <summary>
        /// A sender of any Occultations instance is accepted, not only this one; messages from
        /// anyone else are ignored.
        /// </summary>
        void INotificationReceiver.ReceieveMessage(NotificationMessage message, MessageDeliveryOptions deliveryFlags)
        {
            if (!(message.Sender is Occultations))
                return;

            switch (message.MessageId)
            {
                case MSG_PLANNER_SUBMITTED_SITES_AVAILABLE:
                    // The Argument is the event the worker ran for; if another event was selected
                    // meanwhile, the stations are thrown away, so m_SubmittedPositions stays tied
                    // to the shown event.
                    if (ReferenceEquals(message.Argument, m_CurrentEvent))
                    {
                        // `as` gives null when Message is not a station array, and the count is
                        // then 0; for example 5 stations with 2 own ones gives "5 station(s)
                        // announced, 2 of them yours".
                        m_SubmittedPositions = message.Message as SubmittedPossion[];
                        int count = m_SubmittedPositions != null ? m_SubmittedPositions.Length : 0;
                        lblPlannerInfo.Text = string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.lblPlannerInfo", "{0} station(s) announced, {1} of them yours"), count, GetMyPositions());
                        lblPlannerInfo.Visible = true;
                        // The path panel is repainted because the station list it draws from has
                        // changed.
                        pnlColorPath.Invalidate();
                    }
                    break;

                // There is no event check here, so the text replaces the planner label whatever
                // event is shown.
                case MSG_ERROR_NO_PLANNER_SVC_CONNECTION:
                    lblPlannerInfo.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.msgNoPlannerConnection", "No connection to the Occult Planner");
                    lblPlannerInfo.Visible = true;
                    break;

                case MSG_ERROR_GETTING_STATION_INFO:
                    // The exception text is appended only when Message really holds an Exception.
                    lblPlannerInfo.Text = LanguageManagerFactory.LanguageManager.GetString("Occultations.msgErrorGettingStations", "Error getting the announced stations") +
                        (message.Message is Exception ? ": " + ((Exception)message.Message).Message : string.Empty);
                    lblPlannerInfo.Visible = true;
                    break;

                case MSG_WEATHER_DATA_AVAILABLE:
                    if (ReferenceEquals(message.Argument, m_CurrentEvent))
                    {
                        // The order of the array is set by GetWeatherInfo: cloud cover, lifted
                        // index, air temperature, wind; the lifted index is not shown.
                        int[] weather = (int[])message.Message;
                        // A negative cloud cover means no forecast, and the weather label and
                        // image keep their previous state.
                        if (weather[0] >= 0)
                        {
                            // The cloud value is multiplied by ten, so 7 is shown as "Cloud cover
                            // 70%".
                            lblWeather.Text = string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.lblWeather", "Cloud cover {0}%"), weather[0] * 10) +
                                " " + TranslateAirTempAndWindData(weather[2], weather[3]);
                            lblWeather.Visible = true;
                            imgWeather.Visible = true;
                        }
                    }
                    break;

                case MSG_UPDATE_EVENT_DISPLAY_MAGNITUDES:
                    if (ReferenceEquals(message.Argument, m_CurrentEvent))
                        UpdateCurrentEventMagnitudes();
                    break;

                case 8:
                    // A message without a dictionary keeps the previous m_AllServerEventsInfo, so
                    // the columns are refreshed from the last known server counts.
                    SafeDictionary<string, AllEventsInfo> allEventsInfo = message.Message as SafeDictionary<string, AllEventsInfo>;
                    if (allEventsInfo != null)
                        m_AllServerEventsInfo = allEventsInfo;
                    // Without a row the counts are for the whole list (frmMain.LoadEvents).
                    List<ListViewItem> rows = new List<ListViewItem>();
                    // A ListViewItem argument refreshes that one row; anything else refreshes
                    // every row in the list.
                    if (message.Argument is ListViewItem)
                        rows.Add((ListViewItem)message.Argument);
                    else
                        foreach (ListViewItem row in lvEvents.Items)
                            rows.Add(row);
                    foreach (ListViewItem item in rows)
                    {
                        // Rows that have left lvEvents or whose tag is not an EventEntry are
                        // skipped.
                        if (item.ListView != lvEvents || !(item.Tag is EventEntry))
                            continue;
                        EventEntry evt = (EventEntry)item.Tag;
                        // Both counts bound the loop, so a row with fewer subitems than there are
                        // columns is not indexed past its end.
                        for (int i = 0; i < lvEvents.Columns.Count && i < item.SubItems.Count; i++)
                        {
                            // Columns whose tag is not an EventColumn are left untouched.
                            EventColumn ec = lvEvents.Columns[i].Tag as EventColumn;
                            if (ec != null)
                                ec.SetValue(item.SubItems[i], evt, evt.LimitType, m_AllServerEventsInfo);
                        }
                        // The row is regrouped, since whether it is one of my events or a
                        // follow-up may have changed.
                        SetEventGroup(item, evt);
                    }
                    break;

                case 17:
                    // The box is owned by the parent form so that it stays on top of the main
                    // window.
                    MessageBox.Show(this.ParentForm,
                        LanguageManagerFactory.LanguageManager.GetString("Occultations.msgSiteNameOptions",
                            "Your station has been announced. The default name of announced sites can be chosen in the Observation Planner settings."),
                        "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    break;

                case NotificationType.StopGettingReportStatusMessage:
                    Cursor = Cursors.Default;
                    break;

                case NotificationType.ReportDownloadedReportStationsError:
                    Cursor = Cursors.Default;
                    frmMain.ReportError("Error getting the stations to report for " + message.Argument, message.Message as Exception);
                    break;
            }
        }

        /// <summary>
        /// Puts the list row into the group its event belongs to: my events (with an announced
        /// station), events followed up, or all the others.
        /// </summary>
        internal void SetEventGroup(ListViewItem item, EventEntry evt)
        {
            string key = "All";
            // Events that are neither follow-ups nor my events stay in this default group.
            string header = LanguageManagerFactory.LanguageManager.GetString("Occultations.grpAllEvents", "Events");
            // Every cached entry is "my event", follow-ups included; a follow-up is asked first.
            if (MyEventsCache.Instance.IsFollowUpEvent(evt))
            {
                key = "FollowUp";
                header = LanguageManagerFactory.LanguageManager.GetString("Occultations.grpFollowUpEvents", "Events for Follow-up");
            }
            else if (MyEventsCache.Instance.IsMyEvent(evt))
            {
                key = "My";
                header = LanguageManagerFactory.LanguageManager.GetString("Occultations.grpMyEvents", "My Events");
            }

            // Groups are created lazily, the first time a row needs them.
            ListViewGroup group = lvEvents.Groups[key];
            if (group == null)
            {
                // Worked order: if "All" exists and "FollowUp" is created, it goes to 0, giving
                // FollowUp, All; a later "My" goes to 0, giving My, FollowUp, All; if "My" came
                // first, "FollowUp" goes to index 1.
                group = new ListViewGroup(key, header);
                // My events first, then those followed up, then the rest.
                if (key == "My")
                    lvEvents.Groups.Insert(0, group);
                else if (key == "FollowUp" && lvEvents.Groups["My"] != null)
                    lvEvents.Groups.Insert(1, group);
                else if (key == "FollowUp")
                    lvEvents.Groups.Insert(0, group);
                else
                    lvEvents.Groups.Add(group);
            }
            // Setting the Group moves the row into that group.
            item.Group = group;
        }

        /// <summary>
        /// The number of the current user's own stations among those announced for the current event.
        /// </summary>
        internal int GetMyPositions()
        {
            int count = 0;
            // With no stations loaded yet, the count is 0.
            if (m_SubmittedPositions != null)
            {
                foreach (SubmittedPossion pos in m_SubmittedPositions)
                    if (pos.IsOwnPosition)
                        count++;
            }
            return count;
        }

        /// <summary>
        /// The forecast air temperature (°C, int.MinValue or -1 when unknown) and wind (the
        /// 7Timer scale 1..8, -1 when unknown) as text.
        /// </summary>
        private string TranslateAirTempAndWindData(int airTemp, int wind)
        {
            StringBuilder sb = new StringBuilder();
            // Both int.MinValue and -1 count as unknown, so no temperature text is written for
            // either.
            if (airTemp != int.MinValue && airTemp != -1)
                sb.AppendFormat(LanguageManagerFactory.LanguageManager.GetString("txtAirTemp", "Air temperature {0}°C"), airTemp);
            // Zero or a negative wind is left out; the comma is written only when a temperature
            // came before it. For example 12 and 3 give "Air temperature 12°C, wind 3/8",
            // int.MinValue and 3 give "wind 3/8", and two unknowns give an empty string.
            if (wind > 0)
            {
                if (sb.Length > 0) sb.Append(", ");
                sb.AppendFormat(LanguageManagerFactory.LanguageManager.GetString("txtWind", "wind {0}/8"), wind);
            }
            return sb.ToString();
        }

        private void pnlColorPath_MouseMove(object sender, MouseEventArgs e)
        {
            // The tooltip waits until the mouse stops: each move restarts the hover timer.
            if (e.Location != lastMousePos)
            {
                // Only a real change of position restarts the timer, so MouseMove events at the
                // same spot do not keep postponing the tooltip.
                lastMousePos = e.Location;
                // Turning the timer off and on again restarts its interval.
                hoverTimer.Enabled = false;
                // The timer runs only when there are station coordinates to show a tooltip for.
                hoverTimer.Enabled = submittedPosCoor.Count > 0;
            }
        }

        private void lvEvents_DoubleClick(object sender, EventArgs e)
        {
            // Details open only for a single selection that has a feed event behind it.
            if (lvEvents.SelectedItems.Count == 1 && m_SelectedFeedEvent != null)
                detailsToolStripMenuItem_Click(sender, e);
        }

        private void imgStationSort_Click(object sender, EventArgs e)
        {
            if (m_CurrentEvent != null)
            {
                // Before the stations have loaded, the dialog gets an empty array instead of null.
                frmStationSort frm = new frmStationSort(m_CurrentEvent, m_EventKey, m_SubmittedPositions ?? new SubmittedPossion[0]);
                frm.ShowDialog(this);
            }
        }

        private void lnkStationSort_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link forwards to the image handler, so both controls behave the same.
            imgStationSort_Click(sender, e);
        }

        private void imgPringBriefing_Click(object sender, EventArgs e)
        {
            if (m_CurrentEvent == null)
                return;

            // The briefing is the details panel as text: the event, then each caption and value.
            List<string> lines = new List<string>();
            lines.Add(m_CurrentEvent.AsteroidName + " - " + m_CurrentEvent.StarName);
            lines.Add(string.Empty);
            // Each pair is a caption label and its value label from the details panel.
            foreach (KeyValuePair<Label, Label> pair in new KeyValuePair<Label, Label>[] {
                new KeyValuePair<Label, Label>(descrEventTime, lblEventTime),
                new KeyValuePair<Label, Label>(descrErrorInTime, lblErrorInTime),
                new KeyValuePair<Label, Label>(descrStarMagn, lblStarMagnitude),
                new KeyValuePair<Label, Label>(descrMagnDrop, lblMagnitudeDrop),
                new KeyValuePair<Label, Label>(descrCombinedMagn, lblCombinedMagnitude),
                new KeyValuePair<Label, Label>(descrMaxDuration, lblMaxDuration),
                new KeyValuePair<Label, Label>(descrStarAltitude, lblStarAltitude),
                new KeyValuePair<Label, Label>(lblSunAltTxt, lblSunAltitude),
                new KeyValuePair<Label, Label>(lblMoonAltLbl, lblMoon),
                new KeyValuePair<Label, Label>(lblMoonDistLbl, lblMoonDistance),
                new KeyValuePair<Label, Label>(descrConstellation, lblConstellation) })
            {
                // Hidden values are skipped, so the briefing lists only what the panel shows.
                if (pair.Value.Visible)
                    lines.Add(pair.Key.Text + " " + pair.Value.Text);
            }
            // The position line is added whether it is visible or not.
            lines.Add(lblPosition.Text);
            // The list of stations is added only after they have loaded, each as "site
            // (observer)".
            if (m_SubmittedPositions != null)
            {
                lines.Add(string.Empty);
                foreach (SubmittedPossion pos in m_SubmittedPositions)
                    lines.Add(string.Format("{0} ({1})", pos.SiteName, pos.ObserverName));
            }

            // The using blocks dispose the document and the dialog once the preview is closed.
            using (PrintDocument doc = new PrintDocument())
            using (PrintPreviewDialog dlg = new PrintPreviewDialog())
            {
                doc.DocumentName = m_CurrentEvent.AsteroidName;
                // The handler draws the lines down from the top margin, moving one font height per
                // line; HasMorePages is never set, so the briefing is a single page.
                doc.PrintPage += delegate(object s, PrintPageEventArgs pe)
                {
                    float y = pe.MarginBounds.Top;
                    foreach (string line in lines)
                    {
                        pe.Graphics.DrawString(line, myFont, Brushes.Black, pe.MarginBounds.Left, y);
                        y += myFont.GetHeight(pe.Graphics);
                    }
                };
                dlg.Document = doc;
                dlg.ShowDialog(this);
            }
        }

        private void printBriefing_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            imgPringBriefing_Click(sender, e);
        }

        private void imgCalendarEvent_Click(object sender, EventArgs e)
        {
            // Path data is required because the start time comes from its closest entry.
            if (m_CurrentEvent == null || m_CurrentPathData == null)
                return;

            ICSSaveFileDialog.FileName = Utils.EnsureValidFileName(m_CurrentEvent.AsteroidName) + ".ics";
            if (ICSSaveFileDialog.ShowDialog(this) != DialogResult.OK)
                return;

            // The same appointment the Outlook reminder makes: from the closest approach at the
            // home site for 15 minutes, with its caption, place, text and reminder.
            DateTime ut = m_CurrentPathData.ClosestEntry.UT;
            // The 'Z' marks UTC; ToString does not convert the time, so it is written as held in
            // ut.
            const string ICS_TIME = "yyyyMMdd'T'HHmmss'Z'";
            StringBuilder ics = new StringBuilder();
            ics.Append("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//OccultWatcher//EN\r\nBEGIN:VEVENT\r\n");
            // The UID comes from the event key, so the same event saved again carries the same
            // UID.
            ics.AppendFormat("UID:{0}@occultwatcher\r\n", IcsText(m_EventKey));
            ics.AppendFormat("DTSTAMP:{0}\r\n", DateTime.UtcNow.ToString(ICS_TIME, CultureInfo.InvariantCulture));
            // Invariant culture keeps the digits and calendar fixed whatever the user's locale.
            ics.AppendFormat("DTSTART:{0}\r\n", ut.ToString(ICS_TIME, CultureInfo.InvariantCulture));
            // The appointment lasts 15 minutes from the closest approach.
            ics.AppendFormat("DTEND:{0}\r\n", ut.AddMinutes(15).ToString(ICS_TIME, CultureInfo.InvariantCulture));
            ics.AppendFormat("SUMMARY:{0}\r\n", IcsText(string.Format(LanguageManagerFactory.LanguageManager.GetString("Occultations.txtCaption"), m_CurrentEvent.AsteroidName, m_CurrentEvent.StarName)));
            ics.AppendFormat("LOCATION:{0}\r\n", IcsText(OWConfig.Instance.HomeSite.SavedAsName));
            // GEO is latitude;longitude with four decimals; invariant culture keeps a point rather
            // than a comma as the decimal separator.
            ics.AppendFormat(CultureInfo.InvariantCulture, "GEO:{0:0.0000};{1:0.0000}\r\n", OWConfig.Instance.ObserverSiteLatitude, OWConfig.Instance.ObserverSiteLongitude);
            ics.AppendFormat("DESCRIPTION:{0}\r\n", IcsText(OutlookHelper.GetOWLHEventString(m_CurrentEvent)));
            // TRIGGER "-PT{n}M" fires n minutes before the start; for example 30 gives -PT30M.
            ics.AppendFormat(CultureInfo.InvariantCulture, "BEGIN:VALARM\r\nACTION:DISPLAY\r\nDESCRIPTION:{0}\r\nTRIGGER:-PT{1}M\r\nEND:VALARM\r\n",
                IcsText(m_CurrentEvent.AsteroidName), OWConfig.Instance.RemindMinutesBefore);
            ics.Append("END:VEVENT\r\nEND:VCALENDAR\r\n");
            // Every line ends in CRLF, as iCalendar lines do.
            File.WriteAllText(ICSSaveFileDialog.FileName, ics.ToString());
        }

        /// <summary>
        /// Text as an iCalendar value holds it: backslash, comma and semicolon escaped, line breaks as \n.
        /// </summary>
        private static string IcsText(string text)
        {
            // The backslash is escaped first, so the backslashes added for ';' and ',' are not
            // doubled again; CRLF is replaced before a lone \n so a Windows break becomes one \n.
            // For example "a,b;c" becomes "a\,b\;c", and null gives an empty string.
            return (text ?? string.Empty).Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,")
                .Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", string.Empty);
        }

        private void SaveCalendarEvent_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            imgCalendarEvent_Click(sender, e);
        }

        private void imgOnlineDetails_Click(object sender, EventArgs e)
        {
            // The link handler is called with null event args.
            ViewDetailsOnTheWeb_LinkClicked(sender, null);
        }

        private void imgGoogleKMLFile_Click(object sender, EventArgs e)
        {
            ActionSaveKMLFile();
        }

        private void imgShowOnlineMap_Click(object sender, EventArgs e)
        {
            ShowOnlineMap_LinkClicked(sender, null);
        }

        /// <summary>
        /// Opens the path and the announced stations on a Google map: a page drawing the lines
        /// of KMLGenerator's lines file, with a marker for the home site and each station.
        /// </summary>
        private void ActionShowOnlineMap()
        {
            if (m_CurrentEvent == null)
                return;

            // The lines document holds "line" elements with width and color attributes and "point"
            // children carrying lat and lon.
            XmlDocument lines = KMLGenerator.GenerateLinesFile(m_CurrentEvent, m_SubmittedPositions);
            StringBuilder js = new StringBuilder();
            foreach (XmlElement line in lines.DocumentElement.SelectNodes("line"))
            {
                // Width and colour are copied into the script as they stand in the lines document.
                js.Append("new google.maps.Polyline({map:map,strokeWeight:").Append(line.GetAttribute("width"))
                  .Append(",strokeColor:'").Append(line.GetAttribute("color")).Append("',path:[");
                foreach (XmlElement point in line.SelectNodes("point"))
                {
                    // Points off the Earth are NaN; they are left out, as in the KML.
                    if (point.GetAttribute("lat") != "NaN" && point.GetAttribute("lon") != "NaN")
                        js.AppendFormat("{{lat:{0},lng:{1}}},", point.GetAttribute("lat"), point.GetAttribute("lon"));
                }
                js.Append("]});\r\n");
            }
            // The home site gets the marker image configured for a new station.
            AppendMarker(js, OWConfig.Instance.ObserverSiteLatitude, OWConfig.Instance.ObserverSiteLongitude, OWConfig.Instance.HomeSite.Name, OWConfig.Instance.GMMarkerNewStationUrl);
            if (m_SubmittedPositions != null)
            {
                // Stations are placed at their degraded coordinates, with one marker image for own
                // stations and another for everyone else's.
                foreach (SubmittedPossion pos in m_SubmittedPositions)
                    AppendMarker(js, pos.LatitudeDegraded, pos.LongitudeDegraded, pos.SiteName,
                        pos.IsOwnPosition ? OWConfig.Instance.GMMarkerMySubmittedStationUrl : OWConfig.Instance.GMMarkerOtherSubmittedStationUrl);
            }

            // {0} is the HTML-encoded title, {1} the map base URL, {2} the API version, {3} and
            // {4} centre the map on the home site, and {5} is the script built above; the doubled
            // braces are literal braces.
            string html = string.Format(CultureInfo.InvariantCulture,
                "<html><head><title>{0}</title><script src=\"{1}maps/api/js?v={2}\"></script></head>" +
                "<body style=\"margin:0\"><div id=\"map\" style=\"width:100%;height:100%\"></div><script>\r\n" +
                "var map=new google.maps.Map(document.getElementById('map'),{{zoom:6,center:{{lat:{3},lng:{4}}}}});\r\n{5}</script></body></html>",
                System.Web.HttpUtility.HtmlEncode(m_CurrentEvent.AsteroidName + " - " + m_CurrentEvent.StarName),
                OWConfig.Instance.CustomGoogleMapUrl, OWConfig.Instance.GoogleMapsAPIVersion,
                OWConfig.Instance.ObserverSiteLatitude, OWConfig.Instance.ObserverSiteLongitude, js);

            // The page goes to the temp folder under the asteroid's name, so showing the same
            // asteroid again overwrites the file.
            string fileName = Path.Combine(Path.GetTempPath(), Utils.EnsureValidFileName(m_CurrentEvent.AsteroidName) + ".html");
            File.WriteAllText(fileName, html);
            // The page is opened with whatever program handles .html files.
            Utils.StartProcessSafe(fileName);
        }

        /// <summary>
        /// A map marker; the marker image configured for its kind of site, where there is one.
        /// </summary>
        private static void AppendMarker(StringBuilder js, double lat, double lon, string title, string iconUrl)
        {
            // Quotes and backslashes are removed from the title so it cannot end the script string
            // early (O'Neill becomes ONeill); in the icon URL an apostrophe is percent-encoded as
            // %27.
            js.AppendFormat(CultureInfo.InvariantCulture, "new google.maps.Marker({{map:map,position:{{lat:{0},lng:{1}}},title:'{2}'{3}}});\r\n",
                lat, lon, (title ?? string.Empty).Replace("'", "").Replace("\\", ""),
                string.IsNullOrEmpty(iconUrl) ? string.Empty : ",icon:'" + iconUrl.Replace("'", "%27") + "'");
        }

        /// <summary>
        /// Thread body: gets the star colours the instrumental magnitudes need, then has the
        /// magnitudes of the event redrawn.
        /// </summary>
        private void GetStarColoursOnline(object state)
        {
            EventEntry evt = (EventEntry)state;
            try
            {
                // The event's magnitudes are copied into locals that the calculation takes by
                // reference.
                double starMagnitude = evt.StarMagnitude, asteroidMagnitude = evt.AsteroidMagnitude;
                double combinedMagnitude = evt.CombinedMagnitude, magnitudeDrop = evt.MagnitudeDrop;
                bool starInstr = false, combInstr = false, dropInstr = false;
                VideoCameraDataManager.CalculateInstrumentalMagnitudes(evt, LCDBDataManager.Database.GetByNumber((int)evt.AsteroidNumber), true,
                    ref starMagnitude, ref asteroidMagnitude, ref combinedMagnitude, ref magnitudeDrop, ref starInstr, ref combInstr, ref dropInstr);
            }
            catch (Exception ex)
            {
                // A failure is only traced; the update message below is posted either way.
                Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
            }
            // The receiver redraws only if this event is still the current one.
            NotificationManager.PostMessage(this, MSG_UPDATE_EVENT_DISPLAY_MAGNITUDES, null, evt);
        }

        /// <summary>
        /// Thread body: gets the stations announced for the event from the Occult Planner.
        /// </summary>
        private void GetStationsInfo(object state)
        {
            EventEntry evt = (EventEntry)state;
            // The usage indicator is cleared in the finally block, so it ends on an early return
            // and on an exception as well.
            InternetUsageTracker.IndicateUsingInternet(InternetUsageTracker.GetSubmittedPositionsComponentId, "Getting the stations of the selected event");
            try
            {
                Service service = new Service();
                // With no connection, the error message is posted and the method returns; the
                // finally block still runs.
                if (!service.IsConnectionAvailable)
                {
                    NotificationManager.PostMessage(this, MSG_ERROR_NO_PLANNER_SVC_CONNECTION, null, evt);
                    return;
                }
                SubmittedPossion[] positions = service.SubmittedPositions(evt, true);

                // An event with own stations is one of "my events" (kept, grouped and reminded).
                if (Array.Exists(positions, delegate(SubmittedPossion pos) { return pos.IsOwnPosition; }) && MyEventsCache.Instance.RegisterMyEvent(evt))
                    MyEventsCache.Instance.Save();
                // The station array travels as Message and the event as Argument, which the
                // receiver compares with m_CurrentEvent.
                NotificationManager.PostMessage(this, MSG_PLANNER_SUBMITTED_SITES_AVAILABLE, positions, evt);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
                // The exception travels as Message, so the receiver can append its text to the
                // label.
                NotificationManager.PostMessage(this, MSG_ERROR_GETTING_STATION_INFO, ex, evt);
            }
            finally
            {
                InternetUsageTracker.IndicateStoppedUsingInternet(InternetUsageTracker.GetSubmittedPositionsComponentId);
            }
        }

        /// <summary>
        /// Thread body: gets the weather forecast for the home site at the time of the event.
        /// </summary>
        private void GetWeatherInfo(object state)
        {
            EventEntry evt = (EventEntry)state;
            int cloudCover, liftedIndex, airTemp, wind;
            // Longitude is passed before latitude; the forecast is for the home site at the
            // event's start time.
            SevenTimerWeather.WeatherForcasteForLocation(OWConfig.Instance.ObserverSiteLongitude, OWConfig.Instance.ObserverSiteLatitude,
                evt.DateTimeFrom, out cloudCover, out liftedIndex, out airTemp, out wind);
            // The receiver reads the array by index, so the order here has to match: cloud cover,
            // lifted index, air temperature, wind.
            NotificationManager.PostMessage(this, MSG_WEATHER_DATA_AVAILABLE, new int[] { cloudCover, liftedIndex, airTemp, wind }, evt);
        }
    }
}
