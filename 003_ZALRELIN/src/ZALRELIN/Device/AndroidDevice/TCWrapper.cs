/*
 * Writes protocol traffic and log lines to System.Diagnostics.Trace. Request and response text is
 * cut to a fixed length unless the configuration's DebugView flag is set; that flag is read once
 * in the static constructor.
 */
using System;
using System.Diagnostics;

namespace ZALRELIN.Device.AndroidDevice
{
    static class TCWrapper
    {
        static bool debug;
        /// <summary>
        /// Longest request or response text written; 0 means no limit.
        /// </summary>
        static int length;

        static TCWrapper()
        {
            // The limit is 1024 characters by default, and debug mode sets it to 0 so full
            // messages are traced.
            length = 1024;
            debug = A.ConfigurationFile.Default.Diagnostics.DebugView;
            if (debug)
            {
                length = 0;
            }
        }
        public static void Write(string str, TraceKind lo)
        {
            // AutoFlush is turned off while the prefix, body and newline go out as separate calls,
            // then restored to the caller's setting.
            bool value = Trace.AutoFlush;
            Trace.AutoFlush = false;

            string MyStr = string.Empty;
            string String = str;
            // Any TraceKind value not listed below writes nothing.
            switch (lo)
            {
                case TraceKind.Request:
                    Trace.Write("Far Call:      ");
                    // With length 1024, a 3000-character request is written as its first 1024
                    // characters; with length 0 the whole string is written.
                    if (String.Length > length && length > 0)
                    {
                        MyStr = str.Substring(0, length);
                    }
                    else
                    {
                        MyStr = str; 
                    }
                    Trace.Write(MyStr);
                    Trace.Write(Environment.NewLine);
                    break;
                case TraceKind.Response:
                    Trace.Write("Far Response:  ");
                    if (String.Length > length && length > 0)
                    {
                        MyStr = str.Substring(0, length);
                    }
                    else
                    {
                        MyStr = str;
                    }
                    Trace.Write(MyStr);
                    Trace.Write(Environment.NewLine);
                    break;
                case TraceKind.Info:
                    // Info and Warning lines are not truncated and carry a local timestamp.
                    Trace.WriteLine(string.Format("{0:yyyyMMdd HH:mm:ss}  コ  {1}", DateTime.Now, str));
                    break;
                case TraceKind.Warning:
                    Trace.WriteLine(string.Format("{0:yyyyMMdd HH:mm:ss}  ≡  {1}", DateTime.Now, str));
                    break;
            }
            Trace.AutoFlush = value;
        }

        /// <summary>
        /// Writes the text as one line, with no prefix, truncation or AutoFlush change.
        /// </summary>
        public static void Write(string str)
        {
            Trace.WriteLine(str);
        }
    }
}
