using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using OccultWatcher;
using OccultWatcher.Config;
using OccultWatcher.SavedCoordinatorUsers;
using Xunit;

namespace Tests
{
    /// <summary>The planner's site dialogs, driven through their own buttons.</summary>
    [Collection("OWConfig")]
    public class PlannerFormTests
    {
        private static void Type(Form form, string name, string longitude, string latitude)
        {
            form.Controls[1].Text = name;
            form.Controls[2].Text = longitude;
            form.Controls[3].Text = latitude;
            ((Button)form.Controls[4]).PerformClick();
        }

        [Fact]
        public void SavedSitesAreKeptOnlyOnOk()
        {
            int before = OWConfig.Instance.SavedSites.Count;
            using (frmSavedSites form = new frmSavedSites())
            {
                form.Show();
                Type(form, "Ridge", "-70.5", "-30.25");
                Type(form, "", "1", "2");
                form.Close();
            }
            Assert.Equal(before, OWConfig.Instance.SavedSites.Count);

            using (frmSavedSites form = new frmSavedSites())
            {
                form.Show();
                Type(form, "Ridge", "-70.5", "-30.25");
                ((Button)form.AcceptButton).PerformClick();
            }
            SiteEntry ridge = OWConfig.Instance.SavedSites.Last();
            Assert.Equal(before + 1, OWConfig.Instance.SavedSites.Count);
            Assert.Equal("Ridge", ridge.Name);
            Assert.Equal(-30.25, ridge.Latitude, 6);
            OWConfig.Instance.SavedSites.Remove(ridge);
            OWConfig.Instance.Save();
        }

        [Fact]
        public void CoordinatedSitesAreSavedAndTheTickedOnesChosen()
        {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "coordinatedSites.dat"));
            using (frmIOTAUsers form = new frmIOTAUsers())
            {
                form.Show();
                Type(form, "Anna", "10 30 00", "45");
                Type(form, "Ben", "11", "-46");
                ((ListView)form.Controls[0]).Items[1].Checked = true;
                ((Button)form.AcceptButton).PerformClick();
                Assert.Equal(new[] { "Ben" }, form.SelectedSites.Select(s => s.Name).ToArray());
            }
            Assert.Equal(new[] { 10.5, 11 }, SavedSitesManager.LoadUserSites().Select(s => s.Longitude).ToArray());
        }
    }
}
