namespace A
{
    /// <summary>
    /// A 32-bit value in MJW's native layouts (IJW.f, RJW.h); no code reads or sets a member of it.
    /// </summary>
    public enum WAW
    {
    }
}
