namespace A
{
    /// <summary>A device attached or detached (DeviceManager.DeviceAttached/DeviceDetached).</summary>
    public delegate void HBL(DeviceEventArgs e);
}
