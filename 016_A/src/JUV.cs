namespace A
{
    /// <summary>
    /// An iPod or iPhone as 016's device classes take it: the mobile device (019's YMP: its
    /// connection VW, its facts AW, its file system JW) with the music library it opens (ZW,
    /// the opened iPod, whose KL is the library). Its connection is a USB one (019's NDB), whose
    /// device is a driver node (JWO reads VW.DB.FY).
    /// </summary>
    internal interface JUV : YMP
    {
        new NDB VW
        {
            get;
        }

        GUV ZW
        {
            get;
        }
    }
}
