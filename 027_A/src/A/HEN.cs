namespace A
{
    /// <summary>Windows product type; I is a workstation (VER_NT_WORKSTATION = 1).</summary>
    public enum HEN
    {
        I = 1,
    }
}
