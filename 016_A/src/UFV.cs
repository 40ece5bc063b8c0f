using System;

namespace A
{
    /// <summary>
    /// WWO's rebuild of the device's iTunes database files from its library's two database files
    /// (WWO.RebuildITunesDatabase: the files are copied to the device only when this succeeds).
    /// Written from that one caller: the step is the native engine's (YCV.Rebuild), on an engine
    /// object of its own, handed the two paths, the device's serial and its database type; false
    /// when the engine cannot be created (on these machines it stops at FCV) or refuses.
    /// </summary>
    internal static class UFV
    {
        internal static bool I(string secondaryPath, string primaryPath, string serial, int type)
        {
            YCV engine = VUV.I();
            if (engine == null)
            {
                return false;
            }
            try
            {
                return engine.Rebuild(secondaryPath, primaryPath, serial ?? string.Empty, type) == 0;
            }
            finally
            {
                XJW.I(engine);
            }
        }
    }
}
