namespace A
{
    /// <summary>Null sentinel: no listening task (DeviceManager).</summary>
    internal sealed class RIL
    {
        internal static YMN I = null;
    }
}
