namespace A
{
    /// <summary>Allocates a zero-filled int array of the given length.</summary>
    internal static class OUN
    {
        internal static int[] I(int length) { return new int[length]; }
    }
}
