namespace A
{
    /// <summary>
    /// An iPod or iPhone as 016's device classes take it: the mobile device (019's YMP: its
    /// connection VW, its facts AW, its file system JW) with the music library it opens (ZW,
    /// the opened iPod, whose KL is the library).
    /// </summary>
    internal interface JUV : YMP
    {
        GUV ZW
        {
            get;
        }
    }
}
