using System.Drawing;
using System.Windows.Forms;
using OccultWatcher;
using OccultWatcher.AdvancedSettings;
using OccultWatcher.Config;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Left out of the build (Tests.csproj) while frmAdvancedSettings waits for ucReminder
    /// (issue 11); it needs the feed scripts FeedManager embeds too.
    /// </summary>
    [Collection("OWConfig")]
    public class SettingsPendingTests : MainWindowState
    {
        /// <summary>
        /// A threshold set on its page of the advanced settings is saved by OK; including the
        /// asteroids' satellites changes what is listed, so OK then answers Retry (reload events).
        /// </summary>
        [Fact]
        public void AdvancedSettingsSaveTheirPagesAndAskForAReloadWhenTheListChanges()
        {
            OWConfig.Instance.Load();
            using (frmAdvancedSettings frm = new frmAdvancedSettings(null))
            {
                frm.Show();
                ucWarningThreshold page = (ucWarningThreshold)frm.Controls.Find("ucWarningThreshold", true)[0];
                page.nudStarMagn.Value = 10.5m;
                ((Button)frm.Controls.Find("btnOK", true)[0]).PerformClick();
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
            OWConfig.Instance.Load();
            Assert.Equal(10.5, OWConfig.Instance.ThresholdStarMagnitude);

            bool satellites = OWConfig.Instance.ConsiderAsteroidSatelites;
            using (frmAdvancedSettings frm = new frmAdvancedSettings(null))
            {
                frm.Show();
                ucDataAndFiltering.Instance(null).cbxIncludeSatelites.Checked = !satellites;
                ((Button)frm.Controls.Find("btnOK", true)[0]).PerformClick();
                Assert.Equal(DialogResult.Retry, frm.DialogResult);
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
    }
}
