namespace A
{
    /// <summary>
    /// Path operations of one file system (OCX local paths, PCX '/'-separated paths).
    /// </summary>
    public interface DDN
    {
        string DL(string path);
        string QL(string root, string path);
    }
}
