using System.ComponentModel;
using System.IO;

namespace A
{
    /// <summary>
    /// Stream progress queries under the name the stream classes call; ProgressQuery
    /// (Trace.cs) is the readable copy and does the work.
    /// </summary>
    public static class ZKN
    {
        public static HKN I(Stream stream) { return ProgressQuery.GetProgress(stream); }

        public static void I(Stream stream, ProgressChangedEventHandler handler) { ProgressQuery.AddProgressChanged(stream, handler); }

        public static void Z(Stream stream, ProgressChangedEventHandler handler) { ProgressQuery.RemoveProgressChanged(stream, handler); }
    }
}
