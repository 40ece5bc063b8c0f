namespace A
{
    /// <summary>Null sentinel: a start signal already given (DeviceManager).</summary>
    internal sealed class IIL
    {
        internal static FMN I = null;
    }
}
