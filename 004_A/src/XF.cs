namespace A
{
    /// <summary>
    /// A resource value, one for each configuration of an entry (KeyStruct.Value).
    /// </summary>
    public abstract class XF
    {
    }
}
