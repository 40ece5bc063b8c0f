/*
 * Detects a second running copy of the application through a named system mutex and, when one is
 * found, brings the other copy's main window forward. IsAlreadyRunning creates the mutex,
 * defaulting its name to ApplicationHelper.ProductName, and keeps it in a static field so it stays
 * referenced until Release closes it. FindOtherInstance and Activate run only when the mutex
 * already existed.
 */
namespace A
{
    using Microsoft.CSharp;
    using Microsoft.Win32.SafeHandles;
    using System;
    using System.Diagnostics;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.Versioning;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Permissions;
    using System.Threading;

    public static class SingleInstance
    {
        /// <summary>
        /// Keeps the mutex referenced for the life of the process; IsAlreadyRunning sets it and
        /// Release clears it.
        /// </summary>
        private static Mutex mutex;
        /// <summary>
        /// Becomes true on the first Release and is never reset; IsReleased reports it.
        /// </summary>
        private static bool released;
        /// <summary>
        /// ShowNormal is the show-command value that Activate passes to ShowWindowAsync.
        /// </summary>
        private const int ShowNormal = 1;
        private const int Restore = 9;

        [DllImport("User32.dll", EntryPoint="SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
        [DllImport("User32.dll", EntryPoint="ShowWindowAsync")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
        public static bool IsAlreadyRunning()
        {
            // An empty name makes the overload below fall back to the product name.
            return IsAlreadyRunning(string.Empty);
        }

        public static bool IsAlreadyRunning(string name)
        {
            bool flag;
            if (string.IsNullOrEmpty(name))
            {
                name = ApplicationHelper.ProductName;
            }
            // Requests initial ownership; flag is true only when this call created the mutex, so
            // false means the name was already in use.
            mutex = new Mutex(true, name, out flag);
            if (!flag)
            {
                Process process = FindOtherInstance();
                if (process != null)
                {
                    Activate(process);
                    // Both returns give the same result: true exactly when the mutex already
                    // existed, whether or not another process was found and activated.
                    return !flag;
                }
            }
            return !flag;
        }

        public static void Release()
        {
            released = true;
            Mutex current = mutex;
            if (current != null)
            {
                // The field is cleared before Close, so a second Release finds null and does
                // nothing beyond setting the flag again.
                mutex = null;
                current.Close();
            }
        }

        public static bool IsReleased =>
            released;

        private static Process FindOtherInstance()
        {
            Process currentProcess = Process.GetCurrentProcess();
            string location = Assembly.GetEntryAssembly().Location;
            // Candidates are processes that share this one's process name. A candidate is kept
            // only if TFN.I accepts its start time against the current process's, and RFN.I
            // matches the entry assembly's location with its main module file name. The first such
            // process is returned, or null if there is none.
            Process[] processesByName = Process.GetProcessesByName(currentProcess.ProcessName);
            for (int i = 0; i < processesByName.Length; i++)
            {
                Process process2 = processesByName[i];
                if (TFN.I(process2.StartTime, currentProcess.StartTime))
                {
                    if (RFN.I(location, process2.MainModule.FileName))
                    {
                        return process2;
                    }
                }
            }
            return null;
        }

        private static void Activate(Process process)
        {
            IntPtr mainWindowHandle = process.MainWindowHandle;
            // A process with no main window has a zero handle and is left untouched.
            if (mainWindowHandle != IntPtr.Zero)
            {
                // The window is shown first and then brought to the foreground; ShowWindowAsync
                // returns without waiting.
                ShowWindowAsync(mainWindowHandle, ShowNormal);
                SetForegroundWindow(mainWindowHandle);
            }
        }
    }
}
