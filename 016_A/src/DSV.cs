namespace A
{
    /// <summary>
    /// The tag keys of a library record's text tags (BDO.WF), as the records and their readers
    /// name them.
    /// </summary>
    internal enum DSV
    {
        Title,
        SortName,
        Album,
        AlbumArtist,
        Artist,
        TrackArtist,
        Genre,
        Grouping,
        Comment,
        Description,
        Category,
        EpisodeNumber,
        SeasonNumber,
        Artwork,
        ArtworkCrc,
        AlbumRating,
        CddbId,
        DatabaseId,
        PlaylistId,
        LocationKind,
        VideoInfo,
        VideoQuality
    }
}
