namespace ZALRELIN.Device.BlackBerry
{
    /// <summary>
    /// The kind of an album of a BlackBerry backup (GSW holds it); no file names a kind.
    /// </summary>
    public enum AlbumKind
    {
    }
}
