namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>The kind of a picture file of a BlackBerry backup: a photo or a video.</summary>
    public enum PhotoType
    {
        Photo,
        Video
    }
}
