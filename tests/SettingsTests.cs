using System.Windows.Forms;
using OccultWatcher;
using OccultWatcher.Config;
using Xunit;

namespace Tests
{
    [Collection("OWConfig")]
    public class SettingsTests
    {
        [Fact]
        public void HomeSiteSetInTheOptionsDialogIsSaved()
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
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }

            // What the events filter reads for the site.
            Assert.Equal(150.858333, OWConfig.Instance.ObserverSiteLongitude, 5);
            Assert.Equal(-34.6712, OWConfig.Instance.ObserverSiteLatitude, 5);

            OWConfig.Instance.Load();
            SiteEntry home = OWConfig.Instance.HomeSite;
            Assert.Equal("Kiama", home.Name);
            Assert.Equal(150.858333, home.Longitude, 5);
            Assert.Equal(-34.6712, home.Latitude, 5);
            Assert.True(OWConfig.Instance.UseUniversalTime);
            Assert.Same(OWConfig.Instance.SavedSites.Find(s => s.Name == "Kiama"), home.SavedAs);

            // The dialog opens with what was saved, and OK keeps it.
            using (frmOptions frm = new frmOptions())
            {
                frm.Show();
                frm.btnOK.PerformClick();
            }
            Assert.Equal(150.858333, OWConfig.Instance.HomeSite.Longitude, 5);
            Assert.Equal(-34.6712, OWConfig.Instance.HomeSite.Latitude, 5);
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
    }
}
