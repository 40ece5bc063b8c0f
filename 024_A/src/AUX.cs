namespace A
{
    /// <summary>
    /// A writable directory: its children are writable directories (UL) and files (DW).
    /// </summary>
    public interface AUX : NUX, FUX, RUX, MUX, JUX
    {
        new AUX UL(string name);
        new GUX DW(string name);
    }
}
