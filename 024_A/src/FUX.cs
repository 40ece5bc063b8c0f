namespace A
{
    /// <summary>
    /// An entry that can be deleted.
    /// </summary>
    public interface FUX
    {
        void IL();
    }
}
