namespace A {

    /// <summary>
    /// The type the stored device information is read into.
    /// </summary>
    static class IEL {

        internal static System.RuntimeTypeHandle I() {
            return typeof(BackupDevice.DeviceInfo).TypeHandle;
        }
    }
}
