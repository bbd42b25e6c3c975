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
    public class SettingsPendingTests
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
    }
}
