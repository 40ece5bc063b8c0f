namespace A
{
    /// <summary>
    /// A directory entry (marker; the directory classes carry it).
    /// </summary>
    public interface XUX : YUX, KUX
    {
    }
}
