using System;

namespace ZALRELIN.Device
{
    public enum MediaType
    {
        Unknown = 0,

        Audio = 1,

        Video = 2,

        Image = 4,

        App = 8,

        Text = 16,

        Book = 32,

        Playlist = 64,

        Archive = 128,

        /// <summary>
        /// Media is 3, which equals Audio | Video.
        /// </summary>
        Media = 3,

        vCard = 256,

        TextFile = 512,

        // The names another version of the parts uses (003_ZALRELIN's photo/document lists).
        Document = 1024,

        // The media types of 016's device library jobs (MediaTypeTask): TV shows and movies.
        TV = 2048,

        Movie = 4096,

        // The folder kind 003's file item (YM) compares a content type's media type with.
        Directory = 8192,

        None = Unknown,

        Picture = Image,
        // 005's name for an item whose type is not known yet.
        Invalid = Unknown,
        // 003's photo service's name for a photo whose type is not known.
        UnknownMediaType = Unknown
    }

    [Flags]
    public enum MediaCategoryType
    {
        Unknown = 0,

        Music = 1,

        Movie = 2,

        Photo = 4,

        CameraPhoto = 8,

        CameraVideo = 16,

        Tones = 32,

        VoiceMemos = 64,
        // 005's name for a recorded track (its music list adds every track so).
        Recording = VoiceMemos,

        Podcast = 128,

        iTunesU = 256,

        MusicVideo = 512,

        TVShow = 1024,

        AudioBook = 2048,

        HomeVideos = 4096,

        Book = 8192,

        Data = 16384,

        Keybag = 32768,

        // The categories 016's iPod library (JWO, its track collection) lists apart from the ones
        // above: any audio, any video, the playlists, the video podcasts.
        Audio = 65536,

        Video = 131072,

        Playlist = 262144,

        VideoPodcast = 524288,

        // The categories 003's Android tool service (MediaCategoryCollection) names: their meanings
        // are only in the part's hidden string table, so they keep the obfuscated names.
        gh = 1048576,

        gi = 2097152,

        gw = 4194304,

        gx = 8388608,

        gy = 16777216,

        gz = 33554432,

        ha = 67108864,

        hb = 134217728,

        /// <summary>
        /// These composite values overlap. Podcast, iTunesU and MusicVideo appear in both AllVideo
        /// and AllAudio.
        /// </summary>
        Media = Music | Movie | Podcast | iTunesU | MusicVideo | TVShow | AudioBook | HomeVideos,
        
        AllVideo = Movie | Podcast | iTunesU | MusicVideo | TVShow | HomeVideos,

        AllAudio = Music | Podcast | iTunesU | MusicVideo | AudioBook,

        // The names 003's photo service gives its photos: those of the Pictures folder (no
        // category) and the others (camera photos).
        UnknownCategory = Unknown,

        PhoneCamera = CameraPhoto
    }
}
