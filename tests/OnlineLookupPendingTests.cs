using System;
using System.IO;
using OccultWatcher.Config;
using OccultWatcher.StarCatalogues.UCAC4;
using OccultWatcher.WebQueries;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Left out of the build (Tests.csproj) while their classes wait: JPLSmallBodyDB for
    /// SmallBodyInfo (its using of Microsoft.Web.Services3), VideoCameraDataManager for OWProfile.
    /// </summary>
    [Collection("OWConfig")]
    public class OnlineLookupPendingTests : IClassFixture<StandInFixture>
    {
        public OnlineLookupPendingTests(StandInFixture fixture)
        {
            StandInFixture.PointAt(fixture.Server.BaseUrl);
        }

        [Fact]
        public void AsteroidDetailsAreReadFromItsSmallBodyPage()
        {
            SmallBodyInfo vesta = JPLSmallBodyDB.GetAsteroidInfo("4 Vesta");

            Assert.False(vesta.Error);
            Assert.Equal("Main-belt Asteroid", vesta.Classification);
            Assert.Equal("3.20", vesta.AbsoluteMagnitude);
            Assert.Equal("525.4 km", vesta.Diameter);
            Assert.Equal("5.342 h", vesta.RotationPeriod);
            Assert.Equal("1807-Mar-29", vesta.DiscoveredOn);
            Assert.Equal("H. W. Olbers at Bremen", vesta.DiscoveredBy);
            Assert.Equal(new[] { "A807 FA ", " 1827 RA" }, vesta.AlternateDesignations);

            SmallBodyInfo back = SmallBodyInfo.Deserialize(vesta.Serialize());
            Assert.Equal(vesta.Diameter, back.Diameter);
            Assert.Equal(vesta.AlternateDesignations, back.AlternateDesignations);
        }

        [Fact]
        public void MissingSmallBodyDataAndMissingBodiesGiveNA()
        {
            // a page without diameter and period
            SmallBodyInfo hencke = JPLSmallBodyDB.GetAsteroidInfo("2005");
            Assert.Equal(new[] { "12.2", "N/A", "N/A" }, new[] { hencke.AbsoluteMagnitude, hencke.Diameter, hencke.RotationPeriod });

            SmallBodyInfo none = JPLSmallBodyDB.GetAsteroidInfo("Nowhere");
            Assert.False(none.Error);
            Assert.Equal(new[] { "N/A", "N/A", "" }, new[] { none.Classification, none.Diameter, none.DiscoveredOn });
            // the discovery section alone keeps the error's text
            Assert.NotEqual("N/A", none.DiscoveredBy);
            Assert.Null(none.AlternateDesignations);

            StandInFixture.PointAt("http://127.0.0.1:" + StandInFixture.FreePort() + "/");
            Assert.True(JPLSmallBodyDB.GetAsteroidInfo("4 Vesta").Error);
        }

        [Fact]
        public void InstrumentalMagnitudesOfAStarForACamera()
        {
            VideoCameraDataManager.DownloadLatestVideoCameraDataUpdate();
            Assert.Equal(3, VideoCameraDataManager.CamerasConfig.Version);

            UCAC4OnlineEntry star = UCAC4VotableResolver.GetUCAC4Stars(82.6875, 22.258333).FoundStars[0];
            VideoCameraDataManager.TransformationContext context;

            // B-V first: V + c * ((B - V) - ZP)
            double mag = VideoCameraDataManager.CalculateInstrumentalMagnitude(star.VMag, star.BMag, star.JMag, star.KMag, 0, out context);
            Assert.Equal(MagnitudeColour.BV, context.UsedTransform);
            Assert.Equal(9.870 - 0.248 * ((10.512 - 9.870) - 0.85), mag, 6);

            // a camera with J-K only: K + c * ((J - K) - ZP)
            mag = VideoCameraDataManager.CalculateInstrumentalMagnitude(star.VMag, star.BMag, star.JMag, star.KMag, 7, out context);
            Assert.Equal(MagnitudeColour.JK, context.UsedTransform);
            Assert.Equal(8.247 + 3.010 * ((8.611 - 8.247) + 0.17), mag, 6);

            // no colours, or an unknown camera
            Assert.True(double.IsNaN(VideoCameraDataManager.CalculateInstrumentalMagnitude(double.NaN, 10.5, null, null, 0, out context)));
            Assert.True(double.IsNaN(VideoCameraDataManager.CalculateInstrumentalMagnitude(star.VMag, star.BMag, star.JMag, star.KMag, 42, out context)));
        }
    }
}
