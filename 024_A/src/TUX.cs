namespace A
{
    /// <summary>
    /// A file: a readable item that can be copied to a writable file (YL).
    /// </summary>
    public interface TUX : KDN, UUX, HUX
    {
        void YL(GUX destination, bool overwrite);
    }
}
