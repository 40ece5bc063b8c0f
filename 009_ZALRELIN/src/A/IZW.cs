namespace A
{
    /// <summary>
    /// How many video conversions may run at once (ConversionSection.MultiJob, stored as an
    /// integer, default 1): Z = one for each processor; any other value = one at a time.
    /// </summary>
    public enum IZW
    {
        Z = 1,
    }
}
