namespace A {
    /// <summary>
    /// Unknown is 0 and is the default storage location.
    /// </summary>
    public enum QNP {
        Unknown = 0,
        Memory = 1,
        SDCard = 2,
        BuiltinCard = 3,
        Local = 4,
        Cloud = 5,
        // 005's name for the phone's own memory.
        Internal = Memory,
		// The stores 007's BlackBerry media items name: their default, and the one every item
		// read from a backup is given.
		Cover = 6,
		CallLog = 7,
		// The folder kinds 003's Android hub picks a storage root for (new values), and the app
		// storage kinds of its app lists: the app's container and its data.
		DCIM = 8,
		Videos = 9,
		Pictures = 10,
		Container = 11,
		Data = 12,
    }
}
