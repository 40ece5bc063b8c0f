namespace A
{
    /// <summary>
    /// Options of an open or sync (002's readable name: OpenOptions); callers pass the plain
    /// default, named I or Normal.
    /// </summary>
    public enum SDB
    {
        I = 0,
        Normal = I,
    }
}
