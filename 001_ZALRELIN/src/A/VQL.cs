namespace A
{
    /// <summary>
    /// A manifest record's data protection class, the byte the manifest holds; no file names a
    /// value.
    /// </summary>
    public enum VQL : byte
    {
    }
}
