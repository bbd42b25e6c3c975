/*
 * Shows one event as aligned "caption: value" text in a read-only monospace box, plus the raw
 * stored data entry when asked. For an asteroidal event, a thread-pool query for the asteroid's
 * past observations starts once the form loads, so the window opens at once. A non-empty result is
 * sent to the UI thread with BeginInvoke, fills the combo box and reveals the bottom panel. The
 * combo box, the paint handler and the click handler share m_PastObservations and m_Zoom: a new
 * selection resets the zoom to 0, and each click on a plot caption changes it by 10.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlriLin.Core.Events;
using OccultWatcher.Config.Translations;
using OccultWatcher.Feeds;
using OccultWatcher.Occult;
using OccultWatcher.Planning;
using Shared;

namespace OccultWatcher
{
    /// <summary>
    /// The details of one event: what its feed gave, the prediction's elements and, with the
    /// "data!" flag typed in the list, the whole data entry as stored. Below them, when the
    /// Occult Planner has any, the asteroid's past observations: the chords of the chosen one,
    /// zoomed in and out by a click on the plot's two captions.
    /// </summary>
    internal class frmEventInfo : Form
    {
        internal TextBox tbxDetails;
        internal Panel pnlPastObservations;
        internal ComboBox cbxPastObservations;
        private SmoothPanel pnlPlot;
        /// <summary>
        /// Null until the query returns, and the paint handler draws nothing until then. Its
        /// indexes line up with the combo box items.
        /// </summary>
        private List<EventRecord> m_PastObservations;
        /// <summary>
        /// Passed to PlotEvent; set to 0 by each new selection and moved in steps of 10 by clicks,
        /// with no bound here.
        /// </summary>
        private int m_Zoom;
        private EventEntry m_Event;

        internal frmEventInfo(EventEntry evt, bool showData)
        {
            // Null when no feed has this script name; the script name is then shown in place of
            // the title.
            FeedEntry feed = FeedManager.Instance.GetFeedByScriptName(evt.ScriptName);

            StringBuilder sb = new StringBuilder();
            AddLine(sb, "Asteroid", evt.AsteroidName);
            AddLine(sb, "Star", evt.StarName);
            AddLine(sb, "Feed", feed != null ? feed.Title : evt.ScriptName);
            // The time at the observer, rounded to the second, as the list's event time column shows it.
            DateTime eventTime = evt.PathDistances.ClosestEntryByTime.UT;
            // Formatting with "HH:mm:ss" drops the fraction, so 500 ms or more is rounded up
            // first: 21:04:37.600 shows as 21:04:38, 21:04:37.499 as 21:04:37.
            if (eventTime.Millisecond >= 500)
                eventTime = eventTime.AddSeconds(1);
            AddLine(sb, "Event time (UT)", eventTime.ToString("yyyy MMM dd, HH:mm:ss", CultureInfo.InvariantCulture));
            AddLine(sb, "Error in time", evt.ErrorInTime.ToString("0.0", CultureInfo.InvariantCulture) + " s");
            AddLine(sb, "Star magnitude", evt.StarMagnitude.ToString("0.0", CultureInfo.InvariantCulture));
            AddLine(sb, "Asteroid magnitude", evt.AsteroidMagnitude.ToString("0.0", CultureInfo.InvariantCulture));
            AddLine(sb, "Combined magnitude", evt.CombinedMagnitude.ToString("0.0", CultureInfo.InvariantCulture));
            AddLine(sb, "Magnitude drop", evt.MagnitudeDrop.ToString("0.0", CultureInfo.InvariantCulture));
            AddLine(sb, "Max duration", evt.MaxDuration.ToString("0.0", CultureInfo.InvariantCulture) + " s");
            AddLine(sb, "Star RA / Dec (J2000)", evt.StarRAInHours.ToString("0.00000", CultureInfo.InvariantCulture) + "h " + evt.StarDEInDeg.ToString("0.0000", CultureInfo.InvariantCulture) + "°");
            AddLine(sb, "Constellation", evt.Constellation);
            AddLine(sb, "Sun distance", evt.SunDistance + "°");
            AddLine(sb, "Moon distance / illumination", evt.MoonDistance + "° / " + evt.MoonSunLit + "%");
            AddLine(sb, "Rank", evt.EventRank.ToString(CultureInfo.InvariantCulture));
            AddLine(sb, "Last updated", evt.LastUpdated);
            AddLine(sb, "Details", evt.DetailsUrl);
            // Each other feed that lists the same event gets its own line, labelled by its title
            // when that feed is known.
            if (evt.OtherFeedsListingThisEvent.Count > 0)
            {
                foreach (EventEntry other in evt.OtherFeedsListingThisEvent)
                {
                    FeedEntry otherFeed = FeedManager.Instance.GetFeedByScriptName(other.ScriptName);
                    AddLine(sb, "Also listed by", otherFeed != null ? otherFeed.Title : other.ScriptName);
                }
            }
            // Only when requested and present: the stored XML element follows after a blank line,
            // unformatted.
            if (showData && evt.DataEntry != null)
            {
                sb.AppendLine();
                sb.AppendLine(evt.DataEntry.OuterXml);
            }

            tbxDetails = new TextBox();
            tbxDetails.Multiline = true;
            tbxDetails.ReadOnly = true;
            tbxDetails.ScrollBars = ScrollBars.Both;
            tbxDetails.WordWrap = false;
            tbxDetails.Dock = DockStyle.Fill;
            // A fixed-width font keeps the values, which AddLine pads to column 31, lined up.
            tbxDetails.Font = new Font(FontFamily.GenericMonospace, 9f);
            tbxDetails.Text = sb.ToString();

            Button btnClose = new Button();
            btnClose.Text = LanguageManagerFactory.LanguageManager.GetString("SavedSitesForm.btnClose", "Close");
            btnClose.DialogResult = DialogResult.OK;
            btnClose.Dock = DockStyle.Bottom;

            cbxPastObservations = new ComboBox();
            cbxPastObservations.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxPastObservations.Dock = DockStyle.Top;
            // Every record first draws at the default zoom; Invalidate makes pnlPlot_Paint draw
            // the newly chosen one.
            cbxPastObservations.SelectedIndexChanged += delegate { m_Zoom = 0; pnlPlot.Invalidate(); };

            pnlPlot = new SmoothPanel();
            pnlPlot.Dock = DockStyle.Fill;
            pnlPlot.Paint += pnlPlot_Paint;
            pnlPlot.MouseClick += pnlPlot_MouseClick;
            // PlotEvent takes the panel's width and height, so a resize has to draw the plot
            // again.
            pnlPlot.Resize += delegate { pnlPlot.Invalidate(); };

            pnlPastObservations = new Panel();
            pnlPastObservations.Dock = DockStyle.Bottom;
            pnlPastObservations.Height = 300;
            // Stays hidden unless ShowPastObservations gets records, so the text box fills the
            // form for other events.
            pnlPastObservations.Visible = false;
            pnlPastObservations.Controls.Add(pnlPlot);
            // Docking lays out the last-added control first, so the combo box takes the top and
            // the plot fills the rest.
            pnlPastObservations.Controls.Add(cbxPastObservations);

            // In the same order the close button is docked to the bottom first, the past
            // observations above it, and the text box fills what is left.
            Controls.Add(tbxDetails);
            Controls.Add(pnlPastObservations);
            Controls.Add(btnClose);
            AcceptButton = btnClose;
            CancelButton = btnClose;
            Text = evt.AsteroidName + " - " + evt.StarName;
            ClientSize = new Size(520, 420);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);

            m_Event = evt;
            // Only asteroidal events query. Queuing on Load lets the window show before the
            // service is called.
            if (evt.IsAsteroidalEvent)
                Load += delegate { ThreadPool.QueueUserWorkItem(GetPastObservations); };
        }

        /// <summary>
        /// Thread body: asks the Occult Planner for the asteroid's reported observations. A
        /// service that has none, or cannot be reached, leaves the section hidden.
        /// </summary>
        private void GetPastObservations(object state)
        {
            try
            {
                Service service = new Service();
                DateTime lastObsDate;
                // Two service calls: the first one's result is passed to the second as its count
                // argument. lastObsDate is not used.
                List<EventRecord> recs = service.GetOccObsForAsteroid(m_Event.AsteroidNumber, m_Event.AsteroidNameOnly,
                    service.GetOccObsCountForAsteroid(m_Event.AsteroidNumber, m_Event.AsteroidNameOnly), out lastObsDate);
                // Controls may only be touched on the UI thread, hence BeginInvoke; an empty
                // result or an already disposed form shows nothing.
                if (recs.Count > 0 && !IsDisposed)
                    BeginInvoke(new Action<List<EventRecord>>(ShowPastObservations), recs);
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreachable service, is only traced and the section
                // stays hidden.
                Trace.WriteLine(DebugHelper.GetFullErrorDescription(ex));
            }
        }

        internal void ShowPastObservations(List<EventRecord> recs)
        {
            m_PastObservations = recs;
            cbxPastObservations.Items.Clear();
            foreach (EventRecord rec in recs)
                cbxPastObservations.Items.Add(string.Format(CultureInfo.InvariantCulture, "{0:0000}-{1:00}-{2:00}  ({3})",
                    rec.Header1.Year, rec.Header1.Month, rec.Header1.Day, rec.Observations.Count));
            pnlPastObservations.Visible = true;
            // The caller passes only non-empty lists. Selecting the latest record raises
            // SelectedIndexChanged, which resets the zoom and draws it.
            cbxPastObservations.SelectedIndex = recs.Count - 1;
        }

        private void pnlPlot_Paint(object sender, PaintEventArgs e)
        {
            // Nothing is drawn before records arrive or while nothing is selected.
            if (m_PastObservations != null && cbxPastObservations.SelectedIndex >= 0)
                m_PastObservations[cbxPastObservations.SelectedIndex].PlotEvent(e.Graphics, pnlPlot.Width, pnlPlot.Height, m_Zoom, false);
        }

        /// <summary>
        /// The plot writes "zoom in" at the top left and "zoom out" under it: a click on either
        /// stretches the profile or shrinks it.
        /// </summary>
        private void pnlPlot_MouseClick(object sender, MouseEventArgs e)
        {
            // The hit area is the first 100 px across and 6 to 29 px down; anywhere else is
            // ignored.
            if (e.X > 100 || e.Y < 6 || e.Y >= 30)
                return;
            // Rows 6 to 17 are "zoom in" and rows 18 to 29 "zoom out": a click at (40, 10) adds
            // 10, a click at (40, 25) takes off 10.
            m_Zoom += e.Y < 18 ? 10 : -10;
            pnlPlot.Invalidate();
        }

        private static void AddLine(StringBuilder sb, string caption, string value)
        {
            // The caption and its colon are padded to 30 characters: "Moon distance /
            // illumination:" is 29, so its value starts at column 31. Longer captions push the
            // value right.
            sb.AppendFormat("{0,-30}{1}\r\n", caption + ":", value);
        }
    }
}
