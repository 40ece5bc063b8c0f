namespace A
{
    /// <summary>
    /// A directory that can be moved (FL).
    /// </summary>
    public interface JUX
    {
        void FL(AUX target);
    }
}
