namespace A
{
    /// <summary>
    /// A download task handle (DownloadTask), as TaskService and UJN hand it out.
    /// </summary>
    public interface FJN : AJN
    {
    }
}
