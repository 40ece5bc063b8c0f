// Stands in for the log writer of the renamed utility library (DORLAVIO.Global) that 006's
// database helpers call: the message goes to the trace listeners.
namespace DORLAVIO.Global
{
    using System;

    [Flags]
    public enum LogTypeFlags
    {
        LogFile = 1,
    }

    public static class LogFiles
    {
        public static void Log(string message, LogTypeFlags kind)
        {
            System.Diagnostics.Trace.WriteLine(message);
        }
    }
}
