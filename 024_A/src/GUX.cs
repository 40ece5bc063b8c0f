namespace A
{
    /// <summary>
    /// A writable, deletable file that can be moved (FL).
    /// </summary>
    public interface GUX : TUX, GDN, FUX, ZUX
    {
        void FL(GUX target);
    }
}
