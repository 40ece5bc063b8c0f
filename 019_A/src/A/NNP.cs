using System;
namespace A
{
    /// <summary>
    /// Single-bit values, so NNP can hold any mix of them. The trailing comments give each value in
    /// hex.
    /// </summary>
    [Flags]
    public enum NNP
    {
        I = 1, //1
        Z = 2, //2
        DL = 4, //4
        LL = 8, //8
        WL = 16, //10
        QL = 32, //20
        // The sync kinds 005's photo and music providers give.
        PhotoSync = 64, //40
        MediaSync = 128, //80
		// The sync kinds 007's BlackBerry media service gives.
		CallLogItem = 256,
		ApplicationData = 512,
		Note = 1024,
		File = 2048,
        // The sync kind 016's iPod library gives (new value, after 007's up to 2048).
        AppleIPod = 4096, //1000
        // The sync kinds 003's Android hub gives (new values): its app and video services (All),
        // its music (CategoryIQ) and cloud media (GX's BL).
        All = 8192,
        CategoryIQ = 16384,
        BL = 32768,
        // 003's photo service's data type (the readable ImageDataType): the photo sync kind, as
        // 005's and 025's photo services give.
        Image = PhotoSync
    }
}
