namespace A
{
    /// <summary>
    /// A drive: Z is the free space available to the user.
    /// </summary>
    public interface ECX
    {
        long Z { get; }
    }
}
