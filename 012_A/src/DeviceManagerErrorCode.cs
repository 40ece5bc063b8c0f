namespace A
{
    /// <summary>
    /// The error code a DeviceManagerException carries in its HResult (the exception classes set
    /// 2 to 5).
    /// </summary>
    public enum DeviceManagerErrorCode
    {
    }
}
