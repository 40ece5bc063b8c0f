namespace A {
    public enum HNP {
        None = 0,
        Library = 1,
        Camera = 2,
        Download = 3,
        Virtual = 4,
        MyStream = 5,
        SharedStream = 6,
        CloudCamera = 7,
        RecentlyDeleted = 8,
		// The names 005's backup uses: its photo stream album, a playlist, a folder.
		Photostream = MyStream,
		BookCover = 9,
		Folder = 10,
		// 025's folder of voice recordings on the phone (its media service and folder list).
		Recording = 11,
		// 016's name for a playlist, the kind 005 calls BookCover.
		Playlist = BookCover,
		// The names 007's BlackBerry media give: the ringtone folder (and the category its albums
		// are forced to) and the call-log recordings its count reads.
		Ringtones = 12,
		CallLogs = 13,
		// The folder kinds 003's photo service (the readable ImageDataSource) names: the phone's
		// Pictures folder (the library, as 025 gives its Pictures folder), the camera's DCIM
		// folders (their photos are camera photos) and a folder of no kind.
		Pictures = Library,
		Dcim = Camera,
		UnknownCategory = None,
    }
}
