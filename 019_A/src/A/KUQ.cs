namespace A
{
    /// <summary>
    /// How a connection is opened (002's readable name: OpenMode): a full open (soft), a query
    /// that counts the device as there at once (standby, QueryOnly), opens after resume or reboot,
    /// and waiting for the device to appear.
    /// </summary>
    public enum KUQ
    {
        soft = 0,
        standby = 1,
        QueryOnly = standby,
        resumeOff = 2,
        rebootOff = 3,
        WaitForDevice = 4,
    }
}
