using System;
using A;
using ZALRELIN.Device;
using Xunit;

namespace Tests
{
    public class LibraryKindTests
    {
        // The device library (JWO) files a track under the section of its category and reads the
        // category back from the section; movies and videos share one section, which reads back
        // as movies, iTunes U has its own, and a category the library has no section for is refused.
        [Fact]
        public void ACategoryIsFiledUnderItsSectionAndReadBackFromIt()
        {
            Assert.Equal(LDO.DL, JWO.JU(MediaCategoryType.Audio));
            Assert.Equal(MediaCategoryType.Audio, JWO.AU(JWO.JU(MediaCategoryType.Audio)));
            Assert.Equal(MediaCategoryType.Playlist, JWO.AU(JWO.JU(MediaCategoryType.Playlist)));
            Assert.Equal(MediaCategoryType.Unknown, JWO.AU(JWO.JU(MediaCategoryType.Unknown)));
            Assert.Equal(MediaCategoryType.Movie, JWO.AU(JWO.JU(MediaCategoryType.Video)));
            Assert.Equal(MediaCategoryType.iTunesU, JWO.AU(JWO.JU(MediaCategoryType.iTunesU)));
            Assert.Throws<InvalidCastException>(() => JWO.JU(MediaCategoryType.Photo));
        }
    }
}
