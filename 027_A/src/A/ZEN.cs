namespace A
{
    /// <summary>System kind; GetSystemKindCode reports Z as 2 and DL as 1, any other as 0.</summary>
    public enum ZEN
    {
        Z = 1,
        DL = 2,
    }
}
