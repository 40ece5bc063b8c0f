namespace A
{
    /// <summary>Null sentinel: no user state (DeviceManager tasks).</summary>
    internal sealed class MSL
    {
        internal static object I = null;
    }
}
