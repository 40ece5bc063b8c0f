/*
 * Gives names to integer codes, written in both decimal and hex, declared out of numeric order and
 * with gaps. No member is 0, so default(HohmKind) has no name, and Enum.IsDefined tells listed
 * codes from unlisted ones.
 */
namespace Syromex.iTunes
{
    public enum HohmKind: int
    {
        Unknown01 = 1,
        MediaTitle =2,
        Album =3,
        Artist = 4,
        Genre = 5,
        Kind = 6,
        Comments = 8,
        Category = 9,
        Location = 11,
        Composer = 12,
        Path = 13,
        Grouping = 14, 
        Description = 18,
        DownloadURL = 19, 
        iTunesSummary = 22, 
        iTunesPodcastKeywords = 23,
        Series = 24, 
        Episode = 25, 
        /// <summary>
        /// 0x1a is 26, which falls between Episode and AlbumArtist.
        /// </summary>
        Unknown1a = 0x1a ,
        AlbumArtist = 27, 
        ContentRating = 28, 
        AssetInfo = 29,
        SortName = 30, 
        SortAlbum = 31, 
        SortArtist = 32,
        SortAlbumArtist = 33,
        Unknown24 = 0x24, 
        Unknown2b = 0x2b,
        Copyright = 46, 
        VersionName=45, 
        PackageName = 47,
        SortComposer = 34, 
        SortSeries = 35, 
        FeedURL = 37, 
        Unknown30 = 0x30, 
        Unknown32 = 0x32,
        Unknown33 = 0x33, 
        Flavor = 0x34, 
        CloudArtworkToken = 54, 
        ReDownloadParams = 56, 
        Acount = 0x3c, 
        /// <summary>
        /// Codes jump here from 60 to 100, and later to the 200 to 514 range.
        /// </summary>
        PlaylistTitle = 100, 
        SmartCriteria = 0x65,
        SmartInfo = 0x66, 
        Subscription = 0x67, 
        Unknown69 = 0x69, 
        PodcastUnknown1 = 108,
        PlaylistItemTitle = 200,
        AlbumFeedURL = 305,
        ArtisName = 400,
        AlbumName = 300,
        AlbumNodeArtist = 301, 
        AlbumNodeArtist2 = 302,
        AppTitle = 306,
        Unknown1F7 = 503,
        Unknown1FF = 511, 
        Unknown202 = 514,
    }
}
