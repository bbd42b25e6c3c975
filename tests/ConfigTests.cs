/*
 * Checks OWConfig.GetStarDirection under both settings of AzimuthAsWorldDirection, then puts the
 * shared singleton's setting back.
 */
using OccultWatcher.Config;
using Xunit;

namespace Tests
{
    [Collection("OWConfig")]
    public class ConfigTests
    {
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
                // With degrees chosen, 135.9 shows as @135°, so the fraction is cut off. The
                // second argument forces the compass form anyway.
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
