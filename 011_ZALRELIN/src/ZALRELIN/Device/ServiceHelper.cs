/*
 * Gives public access to service control and start-type lookup. Starting and stopping forward
 * unchanged to ControlService, and the start type is read from the service's Start value in the
 * registry, with BootStart as the fallback.
 */
using System;
using System.ServiceProcess;
using ZALRELIN.Device;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using IxvonoAsyncResult = A.XJN;

namespace ZALRELIN.Device
{
    using Internal;
    using SafeHandle = System.Runtime.InteropServices.SafeHandle;

    /// <summary>
    /// 服务启动类型
    /// </summary>
    public enum IxvonoDriverStartType
    {
        /// <summary>
        /// 引导时必须启动的驱动程序
        /// </summary>
        BootStart = 0,
        /// <summary>
        /// 系统级驱动程序，自动启动
        /// </summary>
        SystemStart = 1,
        /// <summary>
        /// 自动启动
        /// </summary>
        AutoStart = 2,
        /// <summary>
        /// 服务程序，手动启动
        /// </summary>
        DemandStart = 3,
        /// <summary>
        /// 服务以及驱动程序，禁用
        /// </summary>
        Disabled = 4
    }

    /// <summary>
    /// Windows Driver Service Helper
    /// </summary>
    public static class DeviceServiceHelper
    {
        public static IxvonoAsyncResult StartServiceAsync(string serviceName, out bool needPost)
        {
            return ControlService.StartServiceAsync(serviceName, out needPost);
        }

        public static IxvonoAsyncResult StopServiceAsync(string serviceName, out bool needPost)
        {
            return ControlService.StopServiceAsync(serviceName, out needPost);
        }

        /// <summary>
        /// 获取服务的启动类型
        /// </summary>
        /// <param name="service">服务</param>
        /// <returns></returns>
        public static IxvonoDriverStartType GetServiceStartType(ServiceController service)
        {
            // service.ServiceName is read outside the try block, so a null controller throws
            // rather than falling back.
            return GetServiceStartType(service.ServiceName);
        }

        /// <summary>
        /// 获取服务的启动类型
        /// </summary>
        /// <param name="queryServiceName">服务名称</param>
        /// <returns></returns>
        public static IxvonoDriverStartType GetServiceStartType(string queryServiceName)
        {
            try
            {
                // REGPATH is formatted with the service name and opened read-only under
                // HKEY_LOCAL_MACHINE; a missing key yields null and falls through to the default.
                using (RegistryKey mKey = Registry.LocalMachine.OpenSubKey(string.Format(IXVONODevice.ConfigSettings.REGPATH, queryServiceName)))
                {
                    if (mKey != null)
                    {
                        object startValue = mKey.GetValue(IXVONODevice.ConfigSettings.STARTNAME);
                        if (startValue != null)
                        {
                            // Unboxing succeeds for a DWORD value, which the registry returns as
                            // int, and 0 to 4 match the Windows start types. Any other stored type
                            // throws InvalidCastException, which is logged below.
                            return (IxvonoDriverStartType)startValue;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                A.DebugTrace.WriteLine(ZALRELINDefValue.VALUE_FAIDTIP, ex);
            }
            // BootStart is also the fallback for a missing key, a missing value or a read error,
            // so it cannot be told apart from a real boot-start setting.
            return IxvonoDriverStartType.BootStart;
        }
    }
}
