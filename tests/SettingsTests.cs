using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using AlriLin.Core.Data;
using AlriLin.Core.Events;
using OccultWatcher;
using OccultWatcher.AdvancedSettings;
using OccultWatcher.Config;
using OccultWatcher.Feeds;
using OccultWatcher.Workers;
using Xunit;

namespace Tests
{
    [Collection("OWConfig")]
    public class SettingsTests : MainWindowState
    {
        /// <summary>
        /// What the options add to the home site that MainWindowTests sets: the site saved under a
        /// name becomes the home site's saved site, and universal time is kept.
        /// </summary>
        [Fact]
        public void SiteSavedAndUniversalTimeChosenInTheOptionsAreKept()
        {
            OWConfig.Instance.Load();
            using (frmOptions frm = new frmOptions())
            {
                frm.Show();
                frm.tbxSiteName.Text = "Kiama";
                frm.tbxLongitude.Text = "+150 51 30";
                frm.tbxLatitude.Text = "-34.6712";
                frm.btnAddSite.PerformClick();
                frm.rbUniversalTime.Checked = true;
                frm.btnOK.PerformClick();
            }

            OWConfig.Instance.Load();
            Assert.True(OWConfig.Instance.UseUniversalTime);
            Assert.Same(OWConfig.Instance.SavedSites.Find(s => s.Name == "Kiama"), OWConfig.Instance.HomeSite.SavedAs);
        }

        [Theory]
        [InlineData("+190 10", "45")]
        [InlineData("12 3x", "45")]
        [InlineData("20", "-91")]
        public void InvalidCoordinateIsRefusedByTheDialog(string longitude, string latitude)
        {
            OWConfig.Instance.Load();
            double before = OWConfig.Instance.HomeSite.Longitude;
            using (frmOptions frm = new frmOptions())
            {
                frm.Show();
                frm.tbxLongitude.Text = longitude;
                frm.tbxLatitude.Text = latitude;
                frm.btnOK.PerformClick();
                Application.DoEvents();
                Assert.True(frm.Visible);
                Assert.NotEqual(DialogResult.OK, frm.DialogResult);
            }
            OWConfig.Instance.Load();
            Assert.Equal(before, OWConfig.Instance.HomeSite.Longitude);
        }

        /// <summary>
        /// An event of March 2024 stored in a feed's database the way a gathering stores it; the
        /// data page's "delete old events" removes it, and its space report then counts no old
        /// data.
        /// </summary>
        [Fact]
        public void DeletingEventsOlderThanTheSetDaysRemovesThemFromTheStore()
        {
            OWConfig.Instance.Load();
            string script = FeedManager.Instance.Feeds.First().ScriptName;
            var doc = new XmlDocument();
            doc.LoadXml("<DataEntry Id='OCC-OLD' TimeStamp='3/1/2024 10:00:00' Expires='3/16/2024 00:00:00'/>");
            var parse = new ParseOCCELMNT();
            parse.SetParameterValue("DataEntryXmlElement", doc.DocumentElement);
            parse.SetParameterValue("TextData", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "occelmnt_sample.txt")));
            parse.Invoke();
            int version = DataManager.Instance.SaveDataEntry(script, doc);
            EventManager.Intance.RaiseOnDataEntryCreatedEvent(script, doc, version);
            Assert.True(DataManager.Instance.GetUsageReport(script, DateTime.Now.AddDays(-30)).OldBytes > 0);

            OWConfig.Instance.DeleteEventsOlderThan = 30;
            using (Form form = new Form())
            {
                ucDataAndFiltering page = ucDataAndFiltering.Instance(null);
                form.Controls.Add(page);
                form.Show();
                Button delete = (Button)page.Controls.Find("btnDeleteOldEvents", true)[0];
                WaitUntil(() => delete.Enabled);
                delete.PerformClick();
                WaitUntil(() => !delete.Enabled);
                WaitUntil(() => delete.Enabled);
                form.Controls.Remove(page);
            }

            SpaceUsageReport report = DataManager.Instance.GetUsageReport(script, DateTime.Now.AddDays(-30));
            Assert.Equal(0, report.OldBytes);
            Assert.Null(DataManager.Instance.GetDataEntry(script, "OCC-OLD"));
        }

        /// <summary>
        /// A threshold set on its page of the advanced settings is saved by OK; including the
        /// asteroids' satellites changes what is listed, so OK then answers Retry (reload events).
        /// </summary>
        [Fact]
        public void AdvancedSettingsSaveTheirPagesAndAskForAReloadWhenTheListChanges()
        {
            OWConfig.Instance.Load();
            // Not disposed, as the main window does not: that would dispose the data page.
            {
                frmAdvancedSettings frm = new frmAdvancedSettings(null);
                frm.Show();
                ucWarningThreshold page = (ucWarningThreshold)frm.Controls.Find("ucWarningThreshold", true)[0];
                page.nudStarMagn.Value = 10.5m;
                ((Button)frm.Controls.Find("btnOK", true)[0]).PerformClick();
                Assert.Equal(DialogResult.OK, frm.DialogResult);
                frm.Hide();
            }
            OWConfig.Instance.Load();
            Assert.Equal(10.5, OWConfig.Instance.ThresholdStarMagnitude);

            bool satellites = OWConfig.Instance.ConsiderAsteroidSatelites;
            // Not disposed, as the main window does not: that would dispose the data page.
            {
                frmAdvancedSettings frm = new frmAdvancedSettings(null);
                frm.Show();
                ucDataAndFiltering.Instance(null).cbxIncludeSatelites.Checked = !satellites;
                ((Button)frm.Controls.Find("btnOK", true)[0]).PerformClick();
                Assert.Equal(DialogResult.Retry, frm.DialogResult);
                frm.Hide();
            }
            OWConfig.Instance.Load();
            Assert.Equal(!satellites, OWConfig.Instance.ConsiderAsteroidSatelites);
        }

        /// <summary>
        /// A star magnitude threshold set below the listed event's star (4.8) through Settings >
        /// Advanced Settings turns that magnitude red when the window shows the event again.
        /// </summary>
        [Fact]
        public void StarMagnitudeThresholdSetOnItsPageColoursTheEventsMagnitude()
        {
            using (frmMain main = MainWindowTests.Start())
            {
                Occultations occ = main.m_Occultations;
                occ.lvEvents.Items[0].Selected = true;
                MainWindowTests.Pump(() => occ.pnlEventDetails.Visible, 5000);
                Assert.Equal(Color.Black, occ.lblStarMagnitude.ForeColor);

                ToolStripMenuItem settings = (ToolStripMenuItem)main.MainMenuStrip.Items[1];
                MainWindowTests.WithDialog<frmAdvancedSettings>(() => settings.DropDownItems[1].PerformClick(), f =>
                {
                    // The data page lives as long as the program: it may still hold the other test's tick.
                    ucDataAndFiltering.Instance(null).cbxIncludeSatelites.Checked = OWConfig.Instance.ConsiderAsteroidSatelites;
                    ((ucWarningThreshold)f.Controls.Find("ucWarningThreshold", true)[0]).nudStarMagn.Value = 4.5m;
                    ((Button)f.Controls.Find("btnOK", true)[0]).PerformClick();
                });
                Assert.Equal(Color.Red, occ.lblStarMagnitude.ForeColor);
                main.Close();
            }
        }

        /// <summary>
        /// The data page is one instance for the whole run: closing Advanced Settings while it is
        /// shown leaves it for the next dialog.
        /// </summary>
        [Fact]
        public void DataPageShowsAgainInTheNextAdvancedSettingsDialog()
        {
            using (frmMain main = MainWindowTests.Start())
            {
                ToolStripMenuItem settings = (ToolStripMenuItem)main.MainMenuStrip.Items[1];
                Exception error = null;
                for (int i = 0; i < 2; i++)
                    MainWindowTests.WithDialog<frmAdvancedSettings>(() => settings.DropDownItems[1].PerformClick(), f =>
                    {
                        TreeView tree = (TreeView)f.Controls.Find("tvSettings", true)[0];
                        try { tree.SelectedNode = tree.Nodes.Cast<TreeNode>().First(n => (string)n.Tag == "3"); }
                        catch (Exception ex) { error = ex; }
                        ((Button)f.Controls.Find("btnCancel", true)[0]).PerformClick();
                    });
                Assert.Null(error);
                Assert.False(ucDataAndFiltering.Instance(null).IsDisposed);
                main.Close();
            }
        }

        private static void WaitUntil(Func<bool> condition)
        {
            DateTime until = DateTime.Now.AddSeconds(60);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(condition());
        }
    }
}
