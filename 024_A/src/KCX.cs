namespace A
{
    /// <summary>
    /// A directory that knows the drive it lies on.
    /// </summary>
    public interface KCX
    {
        ECX LW { get; }
    }
}
