using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using AlriLin.Core.Events;
using OccultWatcher.Config.Translations;
using OccultWatcher.Feeds;

namespace OccultWatcher
{
    /// <summary>
    /// The details of one event: what its feed gave, the prediction's elements and, with the
    /// "data!" flag typed in the list, the whole data entry as stored.
    /// </summary>
    internal class frmEventInfo : Form
    {
        internal TextBox tbxDetails;

        internal frmEventInfo(EventEntry evt, bool showData)
        {
            FeedEntry feed = FeedManager.Instance.GetFeedByScriptName(evt.ScriptName);

            StringBuilder sb = new StringBuilder();
            AddLine(sb, "Asteroid", evt.AsteroidName);
            AddLine(sb, "Star", evt.StarName);
            AddLine(sb, "Feed", feed != null ? feed.Title : evt.ScriptName);
            AddLine(sb, "Event time (UT)", evt.DateTimeFrom.ToString("yyyy MMM dd, HH:mm:ss", CultureInfo.InvariantCulture));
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
            if (evt.OtherFeedsListingThisEvent.Count > 0)
            {
                foreach (EventEntry other in evt.OtherFeedsListingThisEvent)
                {
                    FeedEntry otherFeed = FeedManager.Instance.GetFeedByScriptName(other.ScriptName);
                    AddLine(sb, "Also listed by", otherFeed != null ? otherFeed.Title : other.ScriptName);
                }
            }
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
            tbxDetails.Font = new Font(FontFamily.GenericMonospace, 9f);
            tbxDetails.Text = sb.ToString();

            Button btnClose = new Button();
            btnClose.Text = LanguageManagerFactory.LanguageManager.GetString("SavedSitesForm.btnClose", "Close");
            btnClose.DialogResult = DialogResult.OK;
            btnClose.Dock = DockStyle.Bottom;

            Controls.Add(tbxDetails);
            Controls.Add(btnClose);
            AcceptButton = btnClose;
            CancelButton = btnClose;
            Text = evt.AsteroidName + " - " + evt.StarName;
            ClientSize = new Size(520, 420);
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            LanguageManagerFactory.LanguageManager.ConfigureRightToLeft(this);
        }

        private static void AddLine(StringBuilder sb, string caption, string value)
        {
            sb.AppendFormat("{0,-30}{1}\r\n", caption + ":", value);
        }
    }
}
