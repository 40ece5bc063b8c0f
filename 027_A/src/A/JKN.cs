using System;

namespace A
{
    /// <summary>
    /// The logger under the name the other parts call it by; DebugTrace (Trace.cs) is its
    /// readable copy and does the work. I = the WriteLine overloads and IsEnabled,
    /// Z = WriteException and Write, Log/LogWarning = the names a later version used.
    /// </summary>
    public static class JKN
    {
        public static void I(string message) { DebugTrace.WriteLine(message); }

        public static void I(string message, MKN level) { DebugTrace.WriteLine(message, level); }

        public static void I(MKN level, string format, params object[] args) { DebugTrace.WriteLine(level, format, args); }

        public static void I(string message, Exception exception) { DebugTrace.WriteLine(message, exception); }

        public static void I(Exception exception) { DebugTrace.WriteLine(exception); }

        public static bool I(MKN level) { return DebugTrace.IsEnabled(level); }

        public static void Z(string message, Exception exception) { DebugTrace.WriteException(message, exception); }

        public static void Z(string message, MKN level) { DebugTrace.Write(message, level); }

        public static void Log(string message) { DebugTrace.WriteLine(message); }

        public static void Log(string message, MKN level) { DebugTrace.WriteLine(message, level); }

        public static void Log(string message, Exception exception) { DebugTrace.WriteLine(message, exception); }

        public static void LogWarning(string message, Exception exception) { DebugTrace.WriteLine(MKN.Warning, "{0} {1}", message, exception); }

        public static MKN Level {
            get { return DebugTrace.Level; }
            set { DebugTrace.Level = value; }
        }
    }
}
