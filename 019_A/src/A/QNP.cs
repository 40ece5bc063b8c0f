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
    }
}
