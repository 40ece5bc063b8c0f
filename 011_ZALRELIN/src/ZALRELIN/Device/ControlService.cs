/*
 * Builds command lines for the helper executable at
 * IXVONODevice.ConfigSettings.SERVICE_HELPER_PATH to change service and driver state, install,
 * bind and uninstall drivers, check files and look up driver ids. Each launch goes through
 * RunDeviceHelper, which adds the elevation verb on Vista or later when the process lacks
 * administrator rights. The service start and stop methods call ServiceController directly when
 * that condition does not hold, waiting up to 30 seconds for the target state, and otherwise hand
 * the change to the helper. Results are IxvonoAsyncResult objects, and several methods return null
 * on empty input or a caught exception.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using ZALRELIN.Device.Internal;
using System.ServiceProcess;
using SystemInfo = A.SystemInfo;
using System.IO;
using Microsoft.Win32;
using ZALRELIN.Device;
using IxvonoAsyncResult = A.XJN;
using IxvonoProcessAsyncResult = A.OJN;
using IxvonoCompletedAsyncResult = A.VJN;
using IxvonoAsyncTask = A.YMN;
using ElevateRunHelperAsyncTaskCallback = A.OMN;

namespace ZALRELIN.Device
{
    /// <summary>
    /// -M【操作模式】x
    /// -S【服务名】s
    /// -K【服务KEY】x
    /// -A【参数】s
    /// -P【路径】s
    /// -D【进程ID】x
    /// 
    /// -M【操作模式】Stop|Start|Disable|Pause|Contune
    /// -M【操作模式】EnableDriver|DisableDriver|DriverPropChange（驱动专用）
    /// </summary>
    internal static class ControlService
    {
        #region 控制服务

        /// <summary>
        /// 停止|启动服务
        /// </summary>
        public enum controlMode
        {
            Start = 1,
            Stop = 2,
            Pause = 3,
            Contune = 4,
            Disable = 5,
        }

        /// <summary>
        /// 驱动操作模式
        /// </summary>
        public enum DriverControlMode
        {
            Enable = 1,
            Disable = 2,
            PropChange = 3,
            Start = 4,
            Stop = 5,
        }

        public static void Initialize()
        {
        }

        #region Start|Stop

        /// <summary>
        /// Every ProcessStartInfo built in this class is launched through here, so all launches
        /// share the same elevation rule.
        /// </summary>
        private static IxvonoAsyncResult RunDeviceHelper(ProcessStartInfo info)
        {
            return ElevateRunHelper(info);
        }

        private static IxvonoAsyncResult ElevateRunHelper(ProcessStartInfo info)
        {
            // The elevation verb is set only on Vista or later without administrator rights; in
            // every other case the process starts with the caller's own rights.
            if (SystemInfo.IsVistaOrLater && !SystemInfo.IsAdministrator)
            {
                info.Verb = NotifyService.ELEVATE_NAME;
            }
            // Verb is honoured only by shell execution, so this is set unconditionally.
            info.UseShellExecute = true;
            SyncCompletedHandler completed = null;
            // The start info goes to the process result object with no completion handler and no
            // state, and that object is what callers receive.
            IxvonoProcessAsyncResult result = new IxvonoProcessAsyncResult(info, completed, null);
            return result;
        }

        /// <summary>
        /// 启动驱动
        /// </summary>
        /// <param name="driverName"></param>
        /// <returns></returns>
        public static IxvonoAsyncResult StartDriveService(string driverName, DriverControlMode mode)
        {
            ProcessStartInfo info = new ProcessStartInfo(IXVONODevice.ConfigSettings.SERVICE_HELPER_PATH);
            // mode.ToString() yields the enum name, so DriverControlMode.Enable for a driver named
            // foo gives "-M Enable -S foo".
            info.Arguments = string.Format("-M {0} -S {1}", mode.ToString(), driverName);
            return RunDeviceHelper(info);
        }

        /// <summary>
        /// 卸载驱动
        /// </summary>
        public static IxvonoAsyncResult UninstallDriver(IntPtr handle, string hardID, string[] drvFiles, bool force)
        {
            ProcessStartInfo inf = new ProcessStartInfo(IXVONODevice.ConfigSettings.SERVICE_HELPER_PATH);
            inf.ErrorDialogParentHandle = handle;
            inf.CreateNoWindow = true;
            inf.WindowStyle = ProcessWindowStyle.Hidden;
            // The file names are joined with the separator constant; a null drvFiles makes
            // string.Join throw ArgumentNullException before anything runs.
            string files = string.Join(ZALRELINDefValue.VALUE_FILE_SEPARATOR, drvFiles);
            string command = ZALRELINDefValue.VALUE_UNINSTALL_DRIVER;
            if (force)
            {
                command = command + ZALRELINDefValue.VALUE_UNINSTALL_FORCE;
            }
            // The force suffix, when present, follows the uninstall command directly. The handle
            // follows as its decimal value, then the hardware id and the joined file list, each
            // after its switch constant.
            inf.Arguments = command + handle.ToString() + ZALRELINDefValue.VALUE_HARDID_SWITCH + hardID + ZALRELINDefValue.VALUE_FILES_SWITCH + files;
            return RunDeviceHelper(inf);
        }

        /// <summary>
        /// 启动驱动
        /// </summary>
        /// <param name="driverName"></param>
        /// <param name="guid"></param>
        /// <returns></returns>
        public static IxvonoAsyncResult InstallDriverService(IntPtr handle, string driverName, Guid guid)
        {
            ProcessStartInfo inf = new ProcessStartInfo(IXVONODevice.ConfigSettings.SERVICE_HELPER_PATH);
            inf.ErrorDialogParentHandle = handle;
            inf.WindowStyle = ProcessWindowStyle.Hidden;
            inf.CreateNoWindow = true;
            // An empty Guid drops the third argument, so the helper receives only the handle and
            // driver name, e.g. "1234 mydrv".
            if(guid != Guid.Empty)
            {
                // guid is already in braced form from ToString("B"). The :B in the placeholder has
                // no effect on a string argument, so the text passes through unchanged.
                inf.Arguments = string.Format(NumberFormatInfo.InvariantInfo, "{0} {1} {2:B}", handle, driverName, guid.ToString("B"));
            }
            else
            {
                inf.Arguments = string.Format(NumberFormatInfo.InvariantInfo, "{0} {1}", handle, driverName);
            }
            return RunDeviceHelper(inf);
        }

        public static IxvonoAsyncResult BindService(IntPtr handle, string driverFile, string hardID)
        {
            ProcessStartInfo inf = new ProcessStartInfo(IXVONODevice.ConfigSettings.SERVICE_HELPER_PATH);
            inf.ErrorDialogParentHandle = handle;
            inf.WindowStyle = ProcessWindowStyle.Hidden;
            inf.CreateNoWindow = true;
            // The driver's folder is passed last, after the handle; for example, driverFile
            // C:\d\x.inf with handle 1234 gives "install C:\d\x.inf HWID 1234 C:\d".
            string driverFolder = Path.GetDirectoryName(driverFile);
            inf.Arguments = string.Format(NumberFormatInfo.InvariantInfo, "install {0} {1} {2} {3}", driverFile, hardID, handle, driverFolder);
            return RunDeviceHelper(inf);
        }

        public static IxvonoAsyncResult RunDriverSetup(IntPtr handle, string strFile, string arguments)
        {
            // Unlike the other launchers, this runs strFile itself with the caller's arguments and
            // uses the file's own folder as working directory. It still goes through the shared
            // elevation path.
            ProcessStartInfo inf = new ProcessStartInfo(strFile, arguments);
            inf.ErrorDialogParentHandle = handle;
            inf.WorkingDirectory = Path.GetDirectoryName(strFile);
            inf.WindowStyle = ProcessWindowStyle.Hidden;
            inf.CreateNoWindow = true;
            return RunDeviceHelper(inf);
        }
        
        public static IxvonoAsyncResult RunDriverInstS(IntPtr handle, string parameters)
        {
            ProcessStartInfo inf = new ProcessStartInfo(IXVONODevice.ConfigSettings.SERVICE_HELPER_PATH);
            inf.ErrorDialogParentHandle = handle;
            inf.UseShellExecute = true;
            inf.CreateNoWindow = true;
            inf.WindowStyle = ProcessWindowStyle.Hidden;
            // parameters is substituted into the VALUE_DRIVERINST format string.
            inf.Arguments = string.Format(ZALRELINDefValue.VALUE_DRIVERINST, parameters);
            return RunDeviceHelper(inf);
        }

        /// <summary>
        /// 检查文件CRC
        /// </summary>
        /// <param name="strFile"></param>
        /// <returns></returns>
        public static IxvonoAsyncResult CheckFile(string strFile)
        {
            ProcessStartInfo info = new ProcessStartInfo(IXVONODevice.ConfigSettings.SERVICE_HELPER_PATH);
            // The file path is substituted into the VALUE_FILECRC format; no check is made on the
            // path here.
            info.Arguments = string.Format(ZALRELINDefValue.VALUE_FILECRC, strFile);
            return RunDeviceHelper(info);
        }

        /// <summary>
        /// 开始驱动，但执行是异步的
        /// </summary>
        /// <param name="serviceName"> 要启动的服务名称</param>
        /// <returns>服务开始成功返回true否则返回false</returns>
        public static IxvonoAsyncResult StartServiceAsync(string serviceName, out bool needPost)
        {
            // Because waitCount is the constant 30, the waitCount > 0 tests below always hold.
            // Every direct Continue or Start therefore falls into the StartPending wait of up to
            // 30 seconds.
            const int waitCount = 30; 
            needPost = false;
            try
            {
                // hasParent is true on Vista or later without administrator rights. In that case
                // the state change is handed to the helper, and the method returns at once without
                // waiting.
                bool hasParent = SystemInfo.IsVistaOrLater && !SystemInfo.IsAdministrator;
                using (ServiceController driverHost = new ServiceController(serviceName))
                {
                    // Running, and any other status not listed, skips the switch and is judged by
                    // the final status check alone. An already running service therefore yields a
                    // true result with needPost false.
                    switch (driverHost.Status)
                    {
                        case ServiceControllerStatus.Paused:
                            needPost = true;
                            if (hasParent)
                            {
                                return RunCommand(driverHost, controlMode.Contune);
                            }
                            driverHost.Continue(); //Vista/WIN7报UAC
                            if (waitCount > 0)
                            {
                                goto case ServiceControllerStatus.StartPending;
                            }
                            break;
                        case ServiceControllerStatus.Stopped:
                            needPost = true;
                            if (hasParent)
                            {
                                return RunCommand(driverHost, controlMode.Start);
                            }
                            driverHost.Start();
                            if (waitCount > 0)
                            {
                                goto case ServiceControllerStatus.StartPending;
                            }
                            break;
                        case ServiceControllerStatus.StartPending:
                        case ServiceControllerStatus.ContinuePending:
                            // When the 30 seconds expire, WaitForStatus throws
                            // System.ServiceProcess.TimeoutException. The catch below turns that
                            // into a null return rather than a false result.
                            driverHost.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(waitCount));
                            break;
                    }
                    // The returned result is already complete and carries only whether the service
                    // ended up Running.
                    return new IxvonoCompletedAsyncResult(driverHost.Status == ServiceControllerStatus.Running, null, null);
                }
            }
            catch (Exception ex)
            {
                A.DebugTrace.WriteLine("StartTheServiceASync", ex);
            }
            // Null means an exception was caught, for example from an unknown service name, a
            // refused control request or an expired wait, so callers must test for it.
            return null;
        }

        /// <summary>
        /// 关闭驱动
        /// </summary>
        /// <param name="serviceName"> 启动/停止的服务名称</param>
        /// <param name="needPost">是否发送了服务状态命令</param>
        /// <returns>服务关闭成功返回true否则返回false</returns>
        public static IxvonoAsyncResult StopServiceAsync(string serviceName, out bool needPost)
        {
            const int waitCount = 30 ; // 30S
            needPost = false;
            try
            {
                bool hasParent = SystemInfo.IsVistaOrLater && !SystemInfo.IsAdministrator;
                using (ServiceController driverHost = new ServiceController(serviceName))
                {
                    // Every active or transitional state except StopPending is sent a stop.
                    // Stopped skips the switch and reports success with needPost false.
                    switch (driverHost.Status)
                    {
                        case ServiceControllerStatus.Paused:
                        case ServiceControllerStatus.ContinuePending:
                        case ServiceControllerStatus.PausePending:
                        case ServiceControllerStatus.Running:
                        case ServiceControllerStatus.StartPending:
                            needPost = true;
                            if (hasParent)
                            {
                                return RunCommand(driverHost, controlMode.Stop);
                            }
                            else
                            {
                                driverHost.Stop();
                                if (waitCount > 0)
                                {
                                    // This branch is always taken because waitCount is the
                                    // constant 30, so a direct Stop waits up to 30 seconds for
                                    // Stopped.
                                    goto case ServiceControllerStatus.StopPending;
                                }
                            }
                            break;
                        case ServiceControllerStatus.StopPending:
                            driverHost.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(waitCount));
                            break;
                    }
                    return new IxvonoCompletedAsyncResult(driverHost.Status == ServiceControllerStatus.Stopped, null, null);
                }
            }
            catch (Exception ex)
            {
                A.DebugTrace.WriteLine("StartTheServiceASync", ex);
            }
            return null;
        }

        /// <summary>
        /// Hands a service state change to the helper by substituting the service name and the mode
        /// into the VALUE_SERVICESTATE format. The mode is passed boxed, so how it renders depends
        /// on that format's placeholder.
        /// </summary>
        private static IxvonoAsyncResult RunCommand(ServiceController sc, controlMode mode)
        {
            ProcessStartInfo inf = new ProcessStartInfo(IXVONODevice.ConfigSettings.SERVICE_HELPER_PATH);
            inf.Arguments = string.Format(ZALRELINDefValue.VALUE_SERVICESTATE, sc.ServiceName, mode);
            return RunDeviceHelper(inf);
        }

        public static IxvonoAsyncResult RunDefaultHelper()
        {
            // Before Vista nothing is launched, and an already completed false result is returned.
            if (SystemInfo.IsVistaOrLater)
            {
                ProcessStartInfo inf = new ProcessStartInfo(IXVONODevice.ConfigSettings.SERVICE_HELPER_PATH);
                inf.Arguments = ZALRELINDefValue.VALUE_DEFAULT_ARGS;
                return RunDeviceHelper(inf);
            }
            return new IxvonoCompletedAsyncResult(false, null, null);
        }

        #endregion

        /// <summary>
        ///  DeviceHelper.exe /k test /b
        /// </summary>
        public static IxvonoAsyncResult RunCallback(string args)
        {
            string strExeFile = IXVONODevice.ConfigSettings.SERVICE_HELPER_PATH;
            ProcessStartInfo inf = new ProcessStartInfo(strExeFile);
            // A non-empty args is passed after /k, so "test" becomes "/k test". A null or empty
            // args uses the default id argument constant instead.
            if (!string.IsNullOrEmpty(args))
            {
                inf.Arguments = string.Format("/k {0}", args);
            }
            else
            {
                inf.Arguments = ZALRELINDefValue.VALUE_DEFAULT_DRVID;
            }
            return RunDeviceHelper(inf);
        }

        /// <summary>
        /// 异步运行程序
        /// </summary>
        /// <param name="cmdParam">程序启动参数</param>
        /// <returns></returns>
        public static IxvonoAsyncResult RunCommand(string cmdParam)
        {
            // On Vista or later without administrator rights, the text goes to the helper after /k
            // through RunCallback. Otherwise no process is started, and the text becomes the
            // process name that IsRunProcess checks for.
            if (SystemInfo.IsVistaOrLater && !SystemInfo.IsAdministrator)
            {
                return RunCallback(cmdParam);
            }

            // The callback delegate is created on first use and reused by later calls.
            if (s_BeStartedCallback == null)
            {
                s_BeStartedCallback = new ElevateRunHelperAsyncTaskCallback(IsRunProcess);
            }

            // cmdParam becomes the task state that IsRunProcess receives as its state argument.
            IxvonoAsyncTask taskResult = new IxvonoAsyncTask(s_BeStartedCallback, cmdParam);
            taskResult.OB();
            return taskResult;
        }

        /// <summary>
        /// Cached callback shared by every RunCommand(string) call that does not go to the helper.
        /// </summary>
        private static ElevateRunHelperAsyncTaskCallback s_BeStartedCallback;

        /// <summary>
        /// 异步运行程序
        /// </summary>
        /// <returns></returns>
        public static IxvonoAsyncResult GetDriverID(string deviceID)
        {
            ProcessStartInfo inf = new ProcessStartInfo(IXVONODevice.ConfigSettings.SERVICE_HELPER_PATH);
            // A null or empty device id returns null without launching the helper, so callers must
            // handle a null result.
            if (!string.IsNullOrEmpty(deviceID))
            {
                inf.Arguments = string.Format(ZALRELINDefValue.VALUE_SEARCHDEVICE_INFO, deviceID);
            }
            else
            {
                return null;
            }
            return RunDeviceHelper(inf);
        }
        /// <summary>
        /// 异步运行程序
        /// </summary>
        /// <returns></returns>
        public static IxvonoAsyncResult RunElevateCommand(string value)
        {
            // This only forwards, so value is treated as a device id and follows the same
            // null-on-empty rule.
            return GetDriverID(value);
        }

        #endregion

        #region 运行Helper

        /// <summary>
        /// 隐藏窗口运行指定程序
        /// </summary>
        /// <param name="arguments">程序启动参数</param>
        /// <param name="execPath">程序路径</param>
        public static IxvonoAsyncResult RunProcessHidden(string arguments, string execPath)
        {
            ProcessStartInfo inf = new ProcessStartInfo(execPath);
            // Without arguments nothing runs and null is returned. The hidden window style is set
            // only when arguments exist.
            if (!string.IsNullOrEmpty(arguments))
            {
                inf.Arguments = arguments;
                inf.WindowStyle = ProcessWindowStyle.Hidden;
            }
            else
            {
                return null;
            }
            return RunDeviceHelper(inf);
        }

        /// <summary>
        /// 检测指定程序是否存在
        /// </summary>
        /// <param name="task">异步任务</param>
        /// <param name="state">指定程序的名称</param>
        /// <returns>检测指定程序是否存在</returns>
        private static Boolean IsRunProcess(IxvonoAsyncTask task, Object state)
        {
            // A state that is not a string becomes null before the running-process check.
            string appName = state as string;
            return A.DeviceWatcher.IsProcessRunning(appName);
        }

        #endregion

        /// <summary>
        /// 终止指定进程
        /// </summary>
        /// <param name="processID"></param>
        public static void KillAppById(Int32 processID)
        {
            // GetProcessById throws ArgumentException when no process has that id. Kill can also
            // throw, and neither exception is caught here.
            Process handle = Process.GetProcessById(processID);
            handle.Kill();
        }

        /// <summary>
        /// 停止进程
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="appName"></param>
        public static void StopProcess(Process handle, string appName)
        {
            // The caller's appName is replaced with an empty string. It only feeds the failure
            // log, and it is filled from handle.ProcessName when the process is still live.
            appName = string.Empty;
            try
            {
                if (SystemInfo.IsVistaOrLater)
                {
                    // An exited process is left untouched. The handle is disposed only after Kill
                    // returns without throwing.
                    if (!handle.HasExited)
                    {
                        if (string.IsNullOrEmpty(appName))
                        {
                            appName = handle.ProcessName;
                        }
                        handle.Kill();
                        handle.Dispose();
                    }
                }
                else
                {
                    // Before Vista the process is looked up again by its id and killed; the passed
                    // handle is not disposed on this path.
                    ControlService.KillAppById(handle.Id);
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so callers get no signal that the process
                // survived.
                A.DebugTrace.WriteLine(string.Format(" 终止进程{0}失败", appName), ex);
            }
        }
    }
}
