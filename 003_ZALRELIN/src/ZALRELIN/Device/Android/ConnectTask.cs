/*
 * Runs the Android connect sequence as a feature task. The sequence checks for the USB device,
 * connects the sync processor to the target address, loads the device over the connection, checks
 * that the session is authorized, and then loads device and media info. InternalRun drives this in
 * a retry loop and, between passes, restarts the connection service, installs a driver or prompts
 * for authorization. The result is left in stageCode. Each step records its outcome in the
 * connection data collector when one is given, and the loops stop as soon as base.UserState is
 * seen true.
 */
using A;
using System;
using ZALRELIN.Device.Tasks;
using ZALRELIN.Device.Android;
using ZALRELIN.Device.Connection;
using ZALRELIN.Common.DataCollect.DriverConnect;
using ZALRELIN.Common.DataCollect;
using ZALRELIN.Libusb;
using ZALRELIN.Device.Common;
using ZALRELIN.Diagnostics;
using ZALRELIN.Common.Device;

namespace ZALRELIN.Device.Android
{
    class ConnectTask : AbstractFeature
    {
        private AndroidDevice device;
        private TaskParameter parameter;
        private ConnectionDataCollector cDataCollector;
        private ConnectStage stageCode;
        /// <summary>
        /// Set by RetryConnect; once it is true, StartRun checks twice more for a missing USB
        /// device before reporting it absent.
        /// </summary>
        private bool authorizeRequested;

        public ConnectTask(AndroidDevice device, TaskParameter parameter)
        {
            this.device = device;
            this.parameter = parameter;
            // Starts as the stage carried in the parameter. It changes only when LoadDeviceInfo
            // succeeds, in the outer exception handlers, and in the final cancel check.
            stageCode = ((ConnectParameter)parameter).Stage;
            cDataCollector = ((ConnectParameter)parameter)._DataCollector;
        }


        /// <summary>
        /// Returns true only when a pass reaches an authorized session and LoadDeviceInfo succeeds.
        /// The outer loop normally runs once. It repeats only when a USB library error before any
        /// retry is followed by a successful driver install from the collector.
        /// </summary>
        protected override bool InternalRun(object inputData)
        {
            if (base.UserState)
                return false;

            bool connectSuccessFlag = false;
            int retry = 0;
            // Sleep before connecting: 500 ms on the first pass of a manual connect, 2000 ms after
            // a failed pass, and 0 for any other connect type.
            int waittime = 500;
            bool start = false;
            // Limits the driver install for a missing USB device to one attempt per run.
            bool loaddriver = false;
            ConnectTarget target = ((ConnectParameter)parameter).Target;
            if (cDataCollector != null)
            {
                DataCollectorHelper.Add((ConnectParameter)parameter, ConnectionDataCollectorKeys.Target, target.Id.ToString());
            }
            while (true)
            {
                try
                {
                    DataCollectorHelper.Append(cDataCollector, "Connection type: " + device.Connection.ConnectType);
                    DataCollectorHelper.Add(cDataCollector, ConnectionDataCollectorKeys.HardwareType, device.Connection.ConnectType);
                    // With the USB device present and every connect failing, pass one sets retry
                    // to 1 and continues. Pass two restarts the service and fails, so retry
                    // becomes 2 and the bottom increment makes it 3. At most two connect passes
                    // are therefore made.
                    while (retry < 3 && !base.UserState)
                    {
                        WriteLog("Connect Task Retry: " + retry.ToString(), PrintLevel.Log);

                        if (retry > 0 && cDataCollector != null)
                        {
                            DataCollectorHelper.Append(cDataCollector, "TryCount" + retry.ToString());
                        }

                        try
                        {
                            if (start)
                            {
                                WriteLog("Connect Task restart service:", PrintLevel.Log);
                                base.WaitStep("restart service", WaitTime.Ms50);
                                device.Connection.RestartService(this);
                                start = false;
                            }
                            if (base.UserState)
                                break;
                            // A missing USB device on the first pass only falls through to the
                            // bottom of the loop. From the second pass on, the driver install
                            // branch below can run.
                            bool isUSBExist = StartRun(cDataCollector);
                            if (isUSBExist)
                            {
                                base.SetProcess(0, 0.2);

                                if (base.UserState)
                                    break;

                                if (((ConnectParameter)parameter).ConnectType != ConnectType.Manual)
                                {
                                    waittime = 0;
                                }
                                base.Sleep(waittime);

                                base.SetProcess(20, 0.2);
                                if (base.UserState)
                                    break;
                                bool isConnectSuccess = StartConnect(cDataCollector, target);
                                if (isConnectSuccess)
                                {
                                    base.SetProcess(40, 0.2);
                                    DriverConnectUtil.SetDevice(device);
                                    if (base.UserState)
                                        break;

                                    // The device load is awaited, and the pass then goes on to the
                                    // mode logging and authorization check.
                                    base.WaitFor((IAsyncSyncOperation)device.Connection.BeginLoadDevice(null, null), 0d);

                                    DataCollectorHelper.Append(cDataCollector, ConnectionDataCollectorKeys.Mode.ToString(), device.Connection.Mode);
                                    if (base.UserState)
                                        break;

                                    // Authorization is read from the session after the device
                                    // load. If the session is authorized but LoadDeviceInfo fails,
                                    // the pass counts as failed without any error stage being set.
                                    if (((DeviceSession)device.SyncProcessor.Session).IsAuthorized)
                                    {
                                        if (LoadDeviceInfo(cDataCollector))
                                        {
                                            connectSuccessFlag = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (cDataCollector != null)
                                            DataCollectorHelper.Add(cDataCollector, 6, "DeviceInfo.IsAuthorized failed");
                                        // Records the authorization failure as the driver connect
                                        // stage, and the loop still goes on to the next pass.
                                        DriverConnectUtil.Stage = StageCode.AD_AuthorizeError;
                                    }
                                }
                                retry++;
                                waittime = 2000;
                                // The service restart is requested only after the first failed
                                // pass. The continue also skips the extra retry increment and the
                                // two-second sleep at the bottom.
                                if (retry == 1)
                                {
                                    start = true;
                                    continue;
                                }
                            }
                            else if (!base.UserState && retry > 0 && !loaddriver)
                            {
                                // Runs at most once per run: it installs a driver and then prompts
                                // for authorization, and a failed prompt ends the inner loop.
                                WriteLog("Have tried to kill adb.exe and adb deamon failed. Skip kill adb server process now.", PrintLevel.Debug);
                                loaddriver = true;
                                base.WaitFor((IAsyncSyncOperation)device.Connection.BeginInstallDriver(CheckDriverMode.Default, null, null), 0d);
                                if (!RetryConnect())
                                {
                                    break;
                                }
                            }
                        }
                        catch (ZALRELIN.Error.CancelException)
                        {
                            if (cDataCollector != null)
                            {
                                DataCollectorHelper.AppendWarning(cDataCollector, "Have tried to kill adb.exe and adb deamon failed. Handle CancelException.");
                            }
                        }
                        catch (ZALRELIN.Error.TimeOutException)
                        {
                            if (cDataCollector != null)
                            {
                                DataCollectorHelper.Append(cDataCollector, "Have tried to kill adb.exe and adb deamon failed. Deal with TimeOutException.");
                            }
                            // A timeout also goes through the authorization prompt and ends the
                            // inner loop if the prompt fails, while a cancel inside a pass is only
                            // noted and the loop goes on.
                            if (!RetryConnect())
                            {
                                break;
                            }
                        }
                        // This is the bottom of a pass for every path that did not continue or
                        // break: one more retry, then two seconds before the next pass.
                        retry++;
                        if (base.UserState)
                            break;
                        base.Sleep(2000);
                    }
                }
                catch (LibusbException)
                {
                    WriteLog("Have tried to kill adb.exe and adb deamon failed. Deal with LibusbException.", PrintLevel.Error);
                    // Only a USB library error before any retry, with a collector present, gets a
                    // driver install from the collector. Success restarts the outer loop with
                    // retry at 1, and any other outcome marks a driver error.
                    if (!base.UserState && retry == 0 && cDataCollector != null)
                    {
                        if (base.WaitFor(cDataCollector.BeginInstallDriver(true), 0d))
                        {
                            retry++;
                            continue;
                        }
                    }
                    stageCode = ConnectStage.DriverError;
                }
                catch (ZALRELIN.Device.Error.IOSyncException)
                {
                    WriteLog("Have tried to kill adb.exe and adb deamon failed. Deal with IOSyncException.", PrintLevel.Error);
                    stageCode = ConnectStage.ServiceError;
                }
                catch (ZALRELIN.Error.CancelException)
                {
                    WriteLog("Have tried to kill adb.exe and adb deamon failed. Handle CancelException.", PrintLevel.Error);
                }
                catch (System.Exception ex)
                {
                    WriteLog(ex.ToString(), PrintLevel.Error);
                    // Other exceptions are logged and rethrown, so no stage is recorded for them.
                    throw;
                }
                break;
            }

            // Checks the parameter's own stage, not stageCode, so the recorded stage becomes
            // Canceled even when the connection succeeded.
            if (((ConnectParameter)parameter).Stage == ConnectStage.Canceling)
            {
                stageCode = ConnectStage.Canceled;
            }
            DataCollectorHelper.Add((ConnectParameter)parameter, ConnectionDataCollectorKeys.Stage, stageCode.ToString());
            return connectSuccessFlag;
        }

        /// <summary>
        /// Prompts for authorization, waits for it, and sets authorizeRequested so later USB checks
        /// retry. For a manual connect, the result code and message go to the device's data
        /// collector. With auto-confirm on and result code 4, the outcome comes from
        /// AuthorizeHelper.Confirm instead. With result code 8, it waits three seconds, prompts
        /// once more and returns the second wait's result.
        /// </summary>
        public bool RetryConnect()
        {
            authorizeRequested = true;
            AbstractFeature authorizeTask = device.Connection.BeginAuthorize(string.Empty, AuthorizeMode.Prompt, null, null);
            bool isConnected = base.WaitFor((IAsyncSyncOperation)authorizeTask, "User Authorize step", WaitTime.Ms30, 0d);
            DeviceDataCollector collector = null;
            if (((ConnectParameter)device.Parameter).ConnectType == ConnectType.Manual)
            {
                collector = device.DeviceInfo.DataCollector;
                DataCollectorHelper.Add(collector, ConnectionDataCollectorKeys.Authorize.ToString(), ((AuthorizeTask)authorizeTask).ResultCode, device.Connection.Name + ":" + ((AuthorizeTask)authorizeTask).Message);
            }
            if (device.Parameter.AutoConfirm && ((AuthorizeTask)authorizeTask).ResultCode == 4)
            {
                isConnected = AuthorizeHelper.Confirm(this, device.DeviceInfo.SerialNumber, device.Connection.ConnectType);
            }
            if (((AuthorizeTask)authorizeTask).ResultCode == 8)
            {
                base.Sleep(3000);
                authorizeTask = device.Connection.BeginAuthorize(string.Empty, AuthorizeMode.Prompt, null, null);
                isConnected = base.WaitFor((IAsyncSyncOperation)authorizeTask, "User Authorize step", WaitTime.Ms30, 0d);
                if (collector != null)
                {
                    DataCollectorHelper.Add(collector, ConnectionDataCollectorKeys.Authorize.ToString(), ((AuthorizeTask)authorizeTask).ResultCode, device.Connection.Name + ":" + ((AuthorizeTask)authorizeTask).Message);
                }
            }
            return isConnected;
        }

        /// <summary>
        /// Checks for the USB device once. Only after an authorization request does a missing
        /// device get two more checks one second apart, and these stop early if the task is no
        /// longer alive.
        /// </summary>
        private bool StartRun(ConnectionDataCollector collector)
        {
            WriteLog("Check usb device", PrintLevel.Log);
            base.WaitStep("Check usb", WaitTime.Ms40);
            bool isUSBExist = device.Connection.CheckUsbDevice(this);
            if (collector != null)
            {
                DataCollectorHelper.Add(collector, isUSBExist ? 0 : 1, "Usb device check");
            }
            if (authorizeRequested)
            {
                if (!isUSBExist)
                {
                    int retry = 0;
                    while (retry <= 1 && base.IsAlive)
                    {
                        base.Sleep(1000);
                        isUSBExist = device.Connection.CheckUsbDevice(this);
                        if (isUSBExist)
                        {
                            if (collector != null)
                            {
                                DataCollectorHelper.Add(collector, 0, "Usb device found on retry");
                            }
                            break;
                        }
                        retry++;
                    }
                }
            }
            return isUSBExist;
        }

        /// <summary>
        /// Connects to the target address and, on failure, tries up to three more times one second
        /// apart, stopping when base.UserState turns true.
        /// </summary>
        private bool StartConnect(ConnectionDataCollector collector, ConnectTarget target)
        {
            bool waited = base.WaitStep("Connect", WaitTime.Ms60);
            bool isConnected = device.SyncProcessor.Connect(this, target.Address);
            if (collector != null)
            {
                DataCollectorHelper.Add(collector, !isConnected ? 2 : 0, "Connect result");
            }
            if (!isConnected)
            {
                int retry = 0;
                while (retry <= 2 && !base.UserState)
                {
                    base.Sleep(1000);
                    isConnected = device.SyncProcessor.Connect(this, target.Address);
                    if (isConnected)
                    {
                        if (collector != null)
                        {
                            DataCollectorHelper.Add(collector, 0, "Connect retry success");
                        }
                        break;
                    }
                    retry++;
                }
            }
            return isConnected;
        }

        /// <summary>
        /// Loads device info and then media info. Only when both succeed is the connection's
        /// transport given to the sync processor and the stage set to Connected. A media info
        /// failure closes the session, but a device info failure returns false without closing it.
        /// </summary>
        private bool LoadDeviceInfo(ConnectionDataCollector collector)
        {
            bool success = false;
            base.WaitStep("Load device info", WaitTime.Ms100);
            bool loaded = base.WaitFor(device.DeviceInfo.BeginLoad(null, null), 0d);
            if (collector != null)
            {
                DataCollectorHelper.Add(collector, !loaded ? 4 : 0, "Load device info");
            }
            if (loaded)
            {
                base.SetProcess(60, 0.2);
                if (base.WaitFor(device.MediaInfo.BeginLoad(null, null), 0d))
                {
                    base.SetProcess(80, 0.2);
                    device.SyncProcessor.Transport = device.Connection.Transport;
                    stageCode = ConnectStage.Connected;
                    bool waited = base.WaitStep("Wait ready", WaitTime.Ms200);
                    success = true;
                    if (collector != null)
                    {
                        DataCollectorHelper.Add(collector, 0, "Device info loaded");
                    }
                    return success;
                }
                if (collector != null)
                {
                    DataCollectorHelper.Add(collector, 5, "Media info load failed");
                }
                device.SyncProcessor.Session.Close();
            }
            return success;
        }

        /// <summary>
        /// Writes the message to the trace output and, when a collector exists, also adds it to the
        /// collector at the same level.
        /// </summary>
        public void WriteLog(string message, PrintLevel level)
        {
            TraceHelper.WriteLine(message, level);
            if (cDataCollector != null)
            {
                DataCollectorHelper.Add(cDataCollector, level, message);
            }
        }

        public ConnectStage Stage
        {
            get
            {
                return stageCode;
            }
        }
    }
}
