namespace A
{
    /// <summary>
    /// One thumbnail of an artwork file as EDO finds it: the file that holds it, the artwork or
    /// thumbnail id, where its RGB565 pixels start and how many bytes they take, its format
    /// (correlation id), its size and the padding around the picture.
    /// </summary>
    internal class YDO
    {
        public string ArtworkFilePath;
        public long Artworkpid;
        public int HeigthPading;
        public int WidthPading;
        public int CollerationID;
        public int Width;
        public int Height;
        public int ImageSize;
        public int Offset;
    }
}
