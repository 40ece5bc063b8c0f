namespace ZALRELIN.Device.AndroidDevice
{
    /// <summary>
    /// What a trace line of TCWrapper is: a request to the phone, its response, information or a
    /// warning.
    /// </summary>
    public enum TraceKind
    {
        Request,
        Response,
        Info,
        Warning,
    }
}
