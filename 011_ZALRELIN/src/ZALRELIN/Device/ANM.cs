/*
 * Declares a dual COM interface pair for running a file with arguments, working directory and
 * timeout, reporting success, exit code and elapsed time, and cancelling by handle; the second
 * interface adds a ProcessRunMode and returns the process id.
 */
using System;
using System.Runtime.InteropServices;

namespace ZALRELIN.Device
{
    public enum ProcessRunMode : int
    {
        Default = 0,
        Elevated = 1,
        Hidden = 2,
    }

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [Guid("45DAF66A-C1D7-42B0-9671-CCE17CE57186")]
    [CoClass(typeof(ProcessRunnerClass))]
    public interface IProcessRunner
    {
        bool Run(int handle, string fileName, string arguments, string workingDirectory, int timeout, bool wait, out int exitCode, out long elapsed);
        void Cancel(int handle);
    }

    [ComImport]
    [CoClass(typeof(ProcessRunnerClass))]
    [Guid("1410F019-7F2B-425B-A731-11F502BE0409")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IProcessRunner2 : IProcessRunner
    {
        /// <summary>
        /// The base members are restated with new because COM interop does not carry them into the
        /// derived interface's vtable, and they must keep their slots ahead of the added overload.
        /// </summary>
        new bool Run(int handle, string fileName, string arguments, string workingDirectory, int timeout, bool wait, out int exitCode, out long elapsed);
        new void Cancel(int handle);

        bool Run(int handle, string fileName, string arguments, string workingDirectory, int timeout, bool wait, ProcessRunMode mode, out int exitCode, out long elapsed, out int processId);
    }
}
