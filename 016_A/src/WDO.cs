namespace A
{
    /// <summary>
    /// Powers of two after 0, but the type has no Flags attribute.
    /// </summary>
    internal enum WDO
    {
        I = 0,
        Z = 1,
        DL = 2,
        LL = 4,
        WL = 8,
        // WWO.HLO.Operations's readable names for a track's class: Music the audio kind (Z, as JWO maps it to
        // MediaType.Audio), Spoken (podcasts, audiobooks) the one value no file gives a meaning,
        // WL (a guess from the five values: none, music, video, picture, spoken).
        Music = Z,
        Spoken = WL,
    }
}
