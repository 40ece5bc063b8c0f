namespace A
{
    /// <summary>
    /// Connection type passed to the ICV callback; 0 or 1.
    /// </summary>
    internal enum XCV
    {
        I, Z
    }
}
