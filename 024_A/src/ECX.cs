namespace A
{
    /// <summary>
    /// A drive (ZCX); no caller reads it through this type.
    /// </summary>
    public interface ECX
    {
    }
}
