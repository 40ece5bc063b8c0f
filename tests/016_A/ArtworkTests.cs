using A;
using Xunit;

namespace Tests
{
    public class ArtworkTests
    {
        // Reading and writing the RGB565 pixels themselves needs 16-bit bitmaps, which
        // libgdiplus does not lock or draw on: that part stops there on these machines.
        [Fact]
        public void TheThumbnailClosestInPixelCountIsChosenAndAnExactSizeStopsTheSearch()
        {
            YDO small = new YDO { Width = 50, Height = 50 }, exact = new YDO { Width = 100, Height = 90 };
            YDO large = new YDO { Width = 320, Height = 320 };
            Assert.Same(exact, EDO.I(90, 100, new[] { small, exact, large }));
            Assert.Same(small, EDO.I(60, 60, new[] { large, small }));
            Assert.Null(EDO.I(60, 60, null));
        }
    }
}
