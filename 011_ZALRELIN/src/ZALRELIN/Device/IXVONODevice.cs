using System.IO;

namespace ZALRELIN.Device
{
    /// <summary>
    /// Where ControlService finds what it runs and reads: the device helper program beside the
    /// application (DeviceHelper.exe, as ControlService's note names it) and a service's key in the
    /// registry with its start type value (the Windows service database's Start).
    /// </summary>
    internal static class IXVONODevice
    {
        internal static class ConfigSettings
        {
            public static string SERVICE_HELPER_PATH
            {
                get { return Path.Combine(A.ConfigurationFile.AppDirectory, "DeviceHelper.exe"); }
            }

            public const string REGPATH = @"SYSTEM\CurrentControlSet\Services\{0}";

            public const string STARTNAME = "Start";
        }
    }
}
