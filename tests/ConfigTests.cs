using System.Collections.Generic;
using System.IO;
using OccultWatcher.Config;
using OccultWatcher.Core;
using Xunit;

namespace Tests
{
    [Collection("OWConfig")]
    public class ConfigTests
    {
        private static string ConfigFile
        {
            get { return Path.Combine(OWConfig.DATABASE_PATH, "OccultWatcher.xml"); }
        }

        [Fact]
        public void SettingsAreSavedAndReadBackByANewLoad()
        {
            OWConfig cfg = OWConfig.Instance;
            File.Delete(ConfigFile);
            cfg.Load();
            SiteEntry saved = new SiteEntry();
            saved.Name = "Backyard";
            saved.Longitude = 150.123456789;
            saved.Latitude = -33.5;
            cfg.SavedSites.Add(saved);
            cfg.HomeSite.Longitude = 150.123456789;
            cfg.HomeSite.Latitude = -33.5;
            cfg.HomeSite.SetSameSiteAs(saved);
            cfg.EventsListViewColumnsVisible.Clear();
            cfg.EventsListViewColumnsVisible.AddRange(new int[] { 26, 1, 14 });
            cfg.StationSortColumnsVisible.Remove(7);
            cfg.PlannerAccountName = "observer@example.org";
            cfg.HowManyDaysAhead = 90;
            cfg.ThresholdMagDrop = 0.75;
            cfg.AddFeedIndex(20);
            cfg.DefaultFilter.LimitType = LimitType.TenPaths;
            cfg.Save();

            Assert.StartsWith(Path.GetTempPath(), ConfigFile);
            Assert.True(File.Exists(ConfigFile));

            cfg.PlannerAccountName = "changed";
            cfg.HowManyDaysAhead = 30;
            cfg.EventsListViewColumnsVisible.Clear();
            cfg.Load();

            Assert.Equal("observer@example.org", cfg.PlannerAccountName);
            Assert.Equal(new List<int> { 26, 1, 14 }, cfg.EventsListViewColumnsVisible);
            Assert.False(cfg.IsDefaultStationSortColumns());
            Assert.Equal(90, cfg.HowManyDaysAhead);
            Assert.Equal(90, CoreConfig.EXPIRE_DAYS_AHEAD);
            Assert.Equal(0.75, cfg.ThresholdMagDrop);
            Assert.True(cfg.IsFeedEnabled(20));
            Assert.False(cfg.IsFeedEnabled(9));
            Assert.True(cfg.DefaultFilter.ConsiderTenPaths);
            Assert.Single(cfg.SavedSites);
            Assert.Equal(150.123456789, cfg.ObserverSiteLongitude);
            Assert.Equal(-33.5, cfg.ObserverSiteLatitude);
            Assert.Same(cfg.SavedSites[0], cfg.HomeSite.SavedAs);
            Assert.Equal("Backyard", cfg.GetDefaultSiteName(false));
        }

        [Fact]
        public void LoadWithoutAFileOrWithABrokenOneGivesTheDefaults()
        {
            OWConfig cfg = OWConfig.Instance;
            foreach (bool broken in new bool[] { false, true })
            {
                if (broken)
                    File.WriteAllText(ConfigFile, "<OWConfig><Setting name=\"Flags\">");
                else
                    File.Delete(ConfigFile);
                cfg.PlannerAccountName = "someone";
                cfg.Load();

                Assert.Equal(string.Empty, cfg.PlannerAccountName);
                Assert.Equal(1, cfg.OWLanguage);
                Assert.Equal(0, cfg.Flags);
                Assert.True(cfg.IsDefaultPlannerWebServiceUrl);
                Assert.Equal("https://www.planner-host.example/CGI-BIN/OccultPlanner/", cfg.PlannerRootWebUrl);
                Assert.True(cfg.IsDefaultStationSortColumns());
                Assert.Equal(new List<int> { 1, 3, 4, 5, 7, 10 }, cfg.EventsListViewColumnsVisible);
                Assert.Empty(cfg.SavedSites);
                Assert.Equal(60, CoreConfig.EXPIRE_DAYS_AHEAD);
                Assert.Same(ColorScheme.Pastel, cfg.CurrentColorScheme);
            }
        }

        [Fact]
        public void StarDirectionIsACompassPointOrDegreesAsTheUserChose()
        {
            OWConfig cfg = OWConfig.Instance;
            bool old = cfg.AzimuthAsWorldDirection;
            try
            {
                cfg.AzimuthAsWorldDirection = true;
                Assert.Equal("N", cfg.GetStarDirection(350));
                Assert.Equal("SE", cfg.GetStarDirection(135));
                cfg.AzimuthAsWorldDirection = false;
                Assert.Equal("@135°", cfg.GetStarDirection(135.9));
                Assert.Equal("SE", cfg.GetStarDirection(135.9, true));
            }
            finally
            {
                cfg.AzimuthAsWorldDirection = old;
            }
        }
    }
}
