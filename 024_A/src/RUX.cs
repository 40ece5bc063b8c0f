namespace A
{
    /// <summary>
    /// A directory that can be created (ZL).
    /// </summary>
    public interface RUX
    {
        void ZL();
    }
}
