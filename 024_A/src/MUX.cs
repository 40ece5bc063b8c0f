namespace A
{
    /// <summary>
    /// A directory that can be deleted with or without its contents.
    /// </summary>
    public interface MUX
    {
        void IL(bool recursive);
    }
}
