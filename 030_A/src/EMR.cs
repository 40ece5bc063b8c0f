using System.Runtime.InteropServices;

namespace A
{
    public static class EMR
    {
        private const string LogLibrary = "WS_Log";

        private static bool initialized;

        [DllImport("WS_Log", EntryPoint = "WSLogInit", ExactSpelling = true)]
        private static extern void LogInit(string path, bool flag1, bool flag2, int level);

        [DllImport("WS_Log", EntryPoint = "WSLog", ExactSpelling = true)]
        private static extern void WriteLog(string message);

        [DllImport("WS_Log", EntryPoint = "SetLogPath", ExactSpelling = true)]
        public static extern void LL(string path);

        [DllImport("WS_Log", EntryPoint = "SetAppPath", ExactSpelling = true)]
        public static extern void WL(string path);

        /// <summary>
        /// Because this overload's length defaults to 1024, a call with one string argument binds
        /// to Z(string) instead, so SetAppTmpPath is reached only when a length is passed.
        /// </summary>
        [DllImport("WS_Log", EntryPoint = "SetAppTmpPath", ExactSpelling = true)]
        public static extern void Z(string path, int length = 1024);

        [DllImport("WS_Log", EntryPoint = "SetFontCachePath", ExactSpelling = true)]
        public static extern void QL(string path);

        [DllImport("WS_Log", EntryPoint = "SetAppResourcePath", ExactSpelling = true)]
        public static extern void DL(string path, int length = 1024);

        public static void I(string path)
        {
            EMR.LogInit(path, false, false, 0);
            EMR.initialized = true;
        }

        public static void Z(string message)
        {
            EMR.WriteLog(message);
        }

        public static bool IsInitialized
        {
            get
            {
                return EMR.initialized;
            }
        }
    }
}
