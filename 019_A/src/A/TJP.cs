namespace A {
    /// <summary>
    /// None and User share 0. The negative values are a separate group from the non-negative ones,
    /// so range checks must allow for values below zero.
    /// </summary>
    public enum TJP {
        None = 0,
        User = 0,
        Default = 1,
		// 005's name for the default subclass of a folder.
		DC = Default,
        Face = 3,
        Event = 4,
        Library = 5,
        // 007's kind of a BlackBerry playlist (its VSW).
        Outlook = 6,
        Selfies = -1,
        Panoramas = -2,
        Videos = -3,
        SloMo = -4,
        TimeLapse = -5,
        Bursts = -6,
        Screenshots = -7,
        AllImport = -8,
        LastImport = -9,
        LivePhotos = -10,
        Favorites = -11,
        Places = -12,
        People = -13,
        DepthEffect = -14
    }
}
