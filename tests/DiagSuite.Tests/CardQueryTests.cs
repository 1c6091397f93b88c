/*
 * Checks that extended standard timings are equal when width, height and refresh rate match,
 * whatever ratio they carry.
 */
using System.Linq;
using Nordevia.CardQuery;
using Xunit;

namespace DiagSuite.Tests
{
    public class CardQueryTests
    {
        [Fact]
        public void ExtendedStandardTimings_AreEqualByResolutionAndRefreshRate()
        {
            var modes = new[]
            {
                new EDIDExtendedStandardTiming(1920, 1080, 60, new Ratio(16, 9)),
                new EDIDExtendedStandardTiming(1920, 1080, 60, new Ratio(1920, 1080)),
                new EDIDExtendedStandardTiming(1920, 1080, 50, new Ratio(16, 9)),
                new EDIDExtendedStandardTiming(1080, 1920, 60, new Ratio(9, 16)),
            };

            // The first two differ only in ratio and count once. The 50 Hz mode and the swapped
            // 1080x1920 mode stay separate, which leaves three.
            Assert.Equal(3, modes.Distinct().Count());
            Assert.Equal(modes[0].GetHashCode(), modes[1].GetHashCode());
            // Equals must return false for null rather than throw.
            Assert.False(modes[0].Equals(null));
        }
    }
}
