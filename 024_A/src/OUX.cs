namespace A
{
    /// <summary>
    /// Page protection of a file mapping (CreateFileMapping flProtect). Z: read and write.
    /// </summary>
    public enum OUX
    {
        Z = 0x04,
    }
}
