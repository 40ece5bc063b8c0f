namespace A
{
    /// <summary>
    /// The facts a device file system (UUV.I) gives about one path; no caller reads a member.
    /// </summary>
    internal class KUV
    {
    }
}
