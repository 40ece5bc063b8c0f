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
    }
}
