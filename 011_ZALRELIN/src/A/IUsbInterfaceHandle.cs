namespace A
{
    /// <summary>
    /// An opened USB device interface (011's files call it CBB): I opens it through the device's
    /// plug-in and tells whether an interface was had, DL releases it.
    /// </summary>
    public interface IUsbInterfaceHandle
    {
        bool I();

        void DL();
    }
}
