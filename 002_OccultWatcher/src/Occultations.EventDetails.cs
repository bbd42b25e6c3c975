using System;
using System.IO;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Security.Principal;

#if _DEBUG_FAKE_
#endif

using OccultWatcher.Feeds;
using OccultWatcher.Config;
using OccultWatcher.Config.Translations;
using OccultWatcher.WebQueries;
using OccultWatcher.SDK;

using Shared.Notification;

using AlriLin.Core.Events;

namespace OccultWatcher
{
    public partial class Occultations: System.Windows.Forms.UserControl, INotificationReceiver
    {
        public void DisplayMagnitudes(EventEntry data, bool updateColoursIfNeeded)
        {
            toolTipInstrMags.RemoveAll();

            double magnitudeDrop = data.MagnitudeDrop;
            double starMagnitude = data.StarMagnitude;
            double combinedMagnitude = double.NaN;
            double asteroidMagnitude = double.NaN;

            bool isStarMagnitudeInstrumental = false;
            bool isMagnitudeDropInstrumental = false;
            bool isCombinedMagnitudeInstrumental = false;

            if ((data.Occelmnts != null) || (data.DataEntry.SelectSingleNode("//DataEntry/@AsteroidMagnitude") != null))
            {
                combinedMagnitude = data.CombinedMagnitude;
                asteroidMagnitude = data.AsteroidMagnitude;
            }

            LCDBEntry astdata = LCDBDataManager.Database.GetByNumber((int)data.AsteroidNumber);

            if (OWConfig.Instance.InstumentalMagsHasSelectedCamera())
            {
                VideoCameraDataManager.CalculateInstrumentalMagnitudes(data, astdata, updateColoursIfNeeded,
                    ref starMagnitude, ref asteroidMagnitude,
                    ref combinedMagnitude, ref magnitudeDrop, ref isStarMagnitudeInstrumental,
                    ref isCombinedMagnitudeInstrumental, ref isMagnitudeDropInstrumental);
            }
            //Star magnitude
            lblStarMagnitude.Text = Utils.FillWithStartSpacesToLength(4, starMagnitude.ToString("#0.0")) + " " + LanguageManagerFactory.LanguageManager.GetString("m");
            if (starMagnitude >= OWConfig.Instance.ThresholdStarMagnitude)
            {
                lblStarMagnitude.ForeColor = Color.Red;
                descrStarMagn.ForeColor = isStarMagnitudeInstrumental ? Color.Indigo : Color.Red;
            }
            else
            {
                lblStarMagnitude.ForeColor = Color.Black;
                descrStarMagn.ForeColor = isStarMagnitudeInstrumental ? Color.Indigo : Color.Black;
            }

            // Magnitude drop with amplitude
            if ((astdata != null) && (!double.IsNaN(astdata.MaxAmplitude)) && (!double.IsNaN(combinedMagnitude)))
            {
                double corrMagnitudeDrop = -2.5 * System.Math.Log10(System.Math.Pow(10, ((asteroidMagnitude - (astdata.MaxAmplitude / 2.0)) / -2.5)) + System.Math.Pow(10, starMagnitude / -2.5));
                double corrMagnitudeDrop2 = -2.5 * System.Math.Log10(System.Math.Pow(10, ((asteroidMagnitude + (astdata.MaxAmplitude / 2.0)) / -2.5)) + System.Math.Pow(10, starMagnitude / -2.5));

                // Combined magnitude with amplitude
                if (System.Math.Abs(corrMagnitudeDrop2 - corrMagnitudeDrop) > 0.2)
                {
                    // Combined magnitude range
                    lblCombinedMagnitude.Text = Utils.FillWithStartSpacesToLength(7,
                        String.Format("{0}-{1} {2}",
                        corrMagnitudeDrop.ToString("#0.0"),
                        corrMagnitudeDrop2.ToString("#0.0"),
                        LanguageManagerFactory.LanguageManager.GetString("m")));
                }
                else
                {
                    lblCombinedMagnitude.Text = Utils.FillWithStartSpacesToLength(4, combinedMagnitude.ToString("#0.0")) + " " + LanguageManagerFactory.LanguageManager.GetString("m");
                }

                if (corrMagnitudeDrop2 >= OWConfig.Instance.ThresholdStarMagnitude)
                {
                    lblCombinedMagnitude.ForeColor = Color.Red;
                    descrCombinedMagn.ForeColor = isCombinedMagnitudeInstrumental ? Color.Indigo : Color.Red;
                }
                else
                {
                    lblCombinedMagnitude.ForeColor = Color.Black;
                    descrCombinedMagn.ForeColor = isCombinedMagnitudeInstrumental ? Color.Indigo : Color.Black;
                }

                // Magn drop range
                double magnitudeUpDrop = (asteroidMagnitude - (astdata.MaxAmplitude / 2.0)) - corrMagnitudeDrop;
                double magnitudeDownDrop = (asteroidMagnitude + (astdata.MaxAmplitude / 2.0)) - corrMagnitudeDrop2;

                double magnitudeDropError = 100.0 * System.Math.Abs(magnitudeDownDrop - magnitudeUpDrop) / magnitudeDrop;

                if ((System.Math.Abs(magnitudeDownDrop - magnitudeUpDrop) > 0.2) && (magnitudeUpDrop < 2.0))
                {
                    lblMagnitudeDrop.Text = Utils.FillWithStartSpacesToLength(7,
                        String.Format("{0}-{1} {2}",
                        magnitudeUpDrop.ToString("#0.0"),
                        magnitudeDownDrop.ToString("#0.0"),
                        LanguageManagerFactory.LanguageManager.GetString("m")));
                }
                else if (magnitudeDrop < 0.1)
                {
                    lblMagnitudeDrop.Text = Utils.FillWithStartSpacesToLength(4, magnitudeDrop.ToString("#0.00")) + " " + LanguageManagerFactory.LanguageManager.GetString("m");
                }
                else
                {
                    lblMagnitudeDrop.Text = Utils.FillWithStartSpacesToLength(4, magnitudeDrop.ToString("#0.0")) + " " + LanguageManagerFactory.LanguageManager.GetString("m");
                }
                if (((magnitudeUpDrop) <= OWConfig.Instance.ThresholdMagDrop) ||
                    (magnitudeDropError >= OWConfig.Instance.ThresholdMagDropErrorPercentage))
                {
                    lblMagnitudeDrop.ForeColor = Color.Red;
                    descrMagnDrop.ForeColor = isMagnitudeDropInstrumental ? Color.Indigo : Color.Red;
                }
                else
                {
                    lblMagnitudeDrop.ForeColor = Color.Black;
                    descrMagnDrop.ForeColor = isMagnitudeDropInstrumental ? Color.Indigo : Color.Black;
                }
            }
            // Magnitude drop without amplitude
            else
            {
                if (magnitudeDrop < 0.1)
                {
                    lblMagnitudeDrop.Text = Utils.FillWithStartSpacesToLength(4, magnitudeDrop.ToString("#0.00")) + " " + LanguageManagerFactory.LanguageManager.GetString("m");
                }
                else
                {
                    lblMagnitudeDrop.Text = Utils.FillWithStartSpacesToLength(4, magnitudeDrop.ToString("#0.0")) + " " + LanguageManagerFactory.LanguageManager.GetString("m");
                }
                if (magnitudeDrop <= OWConfig.Instance.ThresholdMagDrop)
                {
                    lblMagnitudeDrop.ForeColor = Color.Red;
                    descrMagnDrop.ForeColor = isMagnitudeDropInstrumental ? Color.Indigo : Color.Red;
                }
                else
                {
                    lblMagnitudeDrop.ForeColor = Color.Black;
                    descrMagnDrop.ForeColor = isMagnitudeDropInstrumental ? Color.Indigo : Color.Black;
                }

                // Combined magnitude without amplitude
                if (!double.IsNaN(combinedMagnitude))
                {
                    lblCombinedMagnitude.Text = Utils.FillWithStartSpacesToLength(4, combinedMagnitude.ToString("#0.0")) + " " + LanguageManagerFactory.LanguageManager.GetString("m");
                    if (combinedMagnitude >= OWConfig.Instance.ThresholdStarMagnitude)
                    {
                        lblCombinedMagnitude.ForeColor = Color.Red;
                        descrCombinedMagn.ForeColor = isCombinedMagnitudeInstrumental ? Color.Indigo : Color.Red;
                    }
                    else
                    {
                        lblCombinedMagnitude.ForeColor = Color.Black;
                        descrCombinedMagn.ForeColor = isCombinedMagnitudeInstrumental ? Color.Indigo : Color.Black;
                    }
                }
                else
                {
                    lblCombinedMagnitude.Text = "N/A";
                    lblCombinedMagnitude.ForeColor = Color.Black;
                    descrCombinedMagn.ForeColor = isCombinedMagnitudeInstrumental ? Color.Indigo : Color.Black;
                }
            }
        }

        private void ShowAllLabels()
        {
            descrEventTime.Visible = true;
            lblEventTime.Visible = true;
            descrErrorInTime.Visible = true;
            lblErrorInTime.Visible = true;
            descrMaxDuration.Visible = true;
            lblMaxDuration.Visible = true;
            descrMagnDrop.Visible = true;
            lblMagnitudeDrop.Visible = true;
            descrCombinedMagn.Visible = true;
            lblCombinedMagnitude.Visible = true;
            descrStarMagn.Visible = true;
            lblStarMagnitude.Visible = true;
            descrConstellation.Visible = true;
            lblConstellation.Visible = true;
            descrStarAltitude.Visible = true;
            lblStarAltitude.Visible = true;
            linkPosition.Visible = true;
        }

        private void HideLebels(List<string> labelsToHide)
        {
            if (labelsToHide.IndexOf("descrEventTime") > -1)
            {
                descrEventTime.Visible = false;
            }
            if (labelsToHide.IndexOf("lblEventTime") > -1)
            {
                lblEventTime.Visible = false;
            }
            if (labelsToHide.IndexOf("descrErrorInTime") > -1)
            {
                descrErrorInTime.Visible = false;
            }
            if (labelsToHide.IndexOf("lblErrorInTime") > -1)
            {
                lblErrorInTime.Visible = false;
            }
            if (labelsToHide.IndexOf("descrMaxDuration") > -1)
            {
                descrMaxDuration.Visible = false;
            }
            if (labelsToHide.IndexOf("lblMaxDuration") > -1)
            {
                lblMaxDuration.Visible = false;
            }
            if (labelsToHide.IndexOf("descrMagnDrop") > -1)
            {
                descrMagnDrop.Visible = false;
            }
            if (labelsToHide.IndexOf("lblMagnDrop") > -1)
            {
                lblMagnitudeDrop.Visible = false;
            }
            if (labelsToHide.IndexOf("descrCombinedMagn") > -1)
            {
                descrCombinedMagn.Visible = false;
            }
            if (labelsToHide.IndexOf("lblCombinedMagn") > -1)
            {
                lblCombinedMagnitude.Visible = false;
            }
            if (labelsToHide.IndexOf("descrStarMagn") > -1)
            {
                descrStarMagn.Visible = false;
            }
            if (labelsToHide.IndexOf("lblStarMagn") > -1)
            {
                lblStarMagnitude.Visible = false;
            }
            if (labelsToHide.IndexOf("descrConstellation") > -1)
            {
                descrConstellation.Visible = false;
            }
            if (labelsToHide.IndexOf("lblConstellation") > -1)
            {
                lblConstellation.Visible = false;
            }
            if (labelsToHide.IndexOf("descrStarAltitude") > -1)
            {
                descrStarAltitude.Visible = false;
            }
            if (labelsToHide.IndexOf("lblStarAltitude") > -1)
            {
                lblStarAltitude.Visible = false;
            }
            if (labelsToHide.IndexOf("linkPosition") > -1)
            {
                linkPosition.Visible = false;
            }
        }

        private string GetStarDirection(double azimuth)
        {
            return OWConfig.Instance.GetStarDirection(azimuth);

        }

        private void ViewDetailsOnTheWeb_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (OWConfig.HasActiveInternetConnection())
            {
                ViewDetailsOnTheWeb();
            }
            else
            {
                MessageBox.Show(this, LanguageManagerFactory.LanguageManager.GetString("Occultations.msgNeedInternet1"),
                        "OccultWatcher", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void ViewDetailsOnTheWeb()
        {
            if (this.pnlEventDetails.Tag != null)
            {
                EventEntry eventEntry = this.pnlEventDetails.Tag as EventEntry;

                if (eventEntry.OtherFeedsListingThisEvent.Count == 0)
                {
                    Utils.StartProcessSafe(eventEntry.DetailsUrl);
                }
                else
                {
                    // Build menu
                    contextMenuWebDetails.Items.Clear();

                    ToolStripItem menuItem;

                    foreach (EventEntry eventEntryAux in eventEntry.OtherFeedsListingThisEvent)
                    {
                        FeedEntry feedListing = FeedManager.Instance.GetFeedByScriptName(eventEntryAux.ScriptName);
                        menuItem = contextMenuWebDetails.Items.Add(feedListing.Title);
                        menuItem.Tag = eventEntryAux.DetailsUrl;
                        menuItem.Click += new EventHandler(MenuWebDetailsClick);
                    }
                    {
                        FeedEntry feed = FeedManager.Instance.GetFeedByScriptName(eventEntry.ScriptName);
                        menuItem = contextMenuWebDetails.Items.Add(feed.Title);
                        menuItem.Tag = eventEntry.DetailsUrl;
                        menuItem.Click += new EventHandler(MenuWebDetailsClick);
                    }
                    contextMenuWebDetails.Show(this.linkShowDetailsOnTheWeb, new Point(0,0), ToolStripDropDownDirection.AboveRight);
                }
            }
        }

        private void MenuWebDetailsClick(object sender, EventArgs e)
        {
            if (sender is ToolStripItem)
            {
                ToolStripItem item = sender as ToolStripItem;
                if ((item.Tag != null) && (item.Tag is string))
                {
                    Utils.StartProcessSafe(item.Tag as string);
                }
            }
        }

        private void SaveKMLFile_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            ActionSaveKMLFile();
        }

        private void ActionSaveKMLFile()
        {
            if (this.pnlEventDetails.Tag != null)
            {
                EventEntry eventEntry = this.pnlEventDetails.Tag as EventEntry;
                string defaultFileName = Path.GetFullPath(OWConfig.Instance.GoogleEarthFilesPath + @"\" + Utils.EnsureValidFileName(eventEntry.AsteroidName) + ".kml");

                saveFileDialog.FileName = Path.GetFileName(defaultFileName);
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    defaultFileName = saveFileDialog.FileName;
                }
                else
                {
                    return;
                }

                System.Xml.XmlDocument xmlKMLFile;
                xmlKMLFile = KMLGenerator.GenerateKMLFile(eventEntry, m_SubmittedPositions);
                xmlKMLFile.Save(defaultFileName);

                Utils.StartProcessSafe(defaultFileName);
            }
        }

        private void linkPosition_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
        }

        private void lvEvents_ColumnClick(object sender, System.Windows.Forms.ColumnClickEventArgs e)
        {
            SortByColumn(e.Column);
            System.Diagnostics.Trace.WriteLineIf(TraceSwitches.UIEvents.TraceInfo, "Sort on lvEvents_ColumnClick()", "Sort");
        }

        internal void SortByColumn(int columnId)
        {
            lock (m_SyncRoot)
            {
                this.lvEvents.BeginUpdate();
                try
                {
                    m_ColumnToSort = columnId;
                    if (m_ColumnToSort == m_LastSortedColumn)
                    {
                        m_Descending = !m_Descending;
                    }
                    else
                    {
                        m_LastSortedColumn = m_ColumnToSort;
                        m_Descending = false;
                    }

                    this.lvEvents.Sorting = m_Descending ? SortOrder.Descending : SortOrder.Ascending;

                    (this.lvEvents.ListViewItemSorter as EventsSorter).m_Descending = m_Descending;
                    (this.lvEvents.ListViewItemSorter as EventsSorter).m_ColumnToSort = m_ColumnToSort;

                    this.lvEvents.Sort();
                }
                finally
                {
                    this.lvEvents.EndUpdate();
                }
            }
        }

        internal void SortByColumn(int columnId, bool descending)
        {
            m_LastSortedColumn = columnId;
            m_Descending = !descending;
            this.SortByColumn(columnId);
        }

        internal void SortByLastSortedColumn()
        {
            if (m_LastSortedColumn == -1)
            {
                m_LastSortedColumn = 1;
            }

            m_Descending = !m_Descending;

            this.SortByColumn(m_LastSortedColumn);
        }

        private void DrawColorPath(object info)
        {
            pnlColorPath.Tag = info;
            pnlColorPath.Invalidate();
        }
    }
}
