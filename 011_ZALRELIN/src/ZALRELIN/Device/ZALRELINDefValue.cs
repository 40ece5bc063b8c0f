using System;

namespace ZALRELIN.Device
{
    /// <summary>
    /// The command lines ControlService gives the device helper program (DeviceHelper.exe) and a
    /// log text. The helper program is not in the repository and no file shows its switches in
    /// full (ControlService's own note names -M/-S/-K/-A/-P/-D, not the forms these take), so each
    /// command line fails plainly when it is built.
    /// </summary>
    internal static class ZALRELINDefValue
    {
        public const string VALUE_FAIDTIP = "failed";

        public static string VALUE_SERVICESTATE { get { throw Unknown(); } }
        public static string VALUE_FILECRC { get { throw Unknown(); } }
        public static string VALUE_DRIVERINST { get { throw Unknown(); } }
        public static string VALUE_SEARCHDEVICE_INFO { get { throw Unknown(); } }
        public static string VALUE_DEFAULT_ARGS { get { throw Unknown(); } }
        public static string VALUE_DEFAULT_DRVID { get { throw Unknown(); } }
        public static string VALUE_UNINSTALL_DRIVER { get { throw Unknown(); } }
        public static string VALUE_UNINSTALL_FORCE { get { throw Unknown(); } }
        public static string VALUE_HARDID_SWITCH { get { throw Unknown(); } }
        public static string VALUE_FILES_SWITCH { get { throw Unknown(); } }
        public static string VALUE_FILE_SEPARATOR { get { throw Unknown(); } }

        private static Exception Unknown()
        {
            return new NotSupportedException("the device helper program's command line is not known: the program is absent");
        }
    }
}
