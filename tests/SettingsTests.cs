using System;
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
            doc.LoadXml("<DataEntry Id='OCC-1234' TimeStamp='3/1/2024 10:00:00' Expires='3/16/2024 00:00:00'/>");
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
            Assert.Null(DataManager.Instance.GetDataEntry(script, "OCC-1234"));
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
