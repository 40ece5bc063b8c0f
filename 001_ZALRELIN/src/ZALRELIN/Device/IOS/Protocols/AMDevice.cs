/*
 * Wraps one iOS device, identified by its UDID, and tracks whether it is currently attached by
 * listening to DeviceManager attach and detach events. The attached state lives in Alpha_id: the
 * lockdown client, the file and air traffic services, and the sessions are all built from it, and
 * they are torn down when the device leaves. Lockdown operations create the client on first use
 * and then forward the call to it. Per-key task schedulers and per-key resource locks are created
 * on demand under one shared locker. Callers learn about arrivals and departures through the
 * Arrived event.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Threading;
using A;
using IAsyncTaskScheduler = A.TJN;
using IParallelAsyncTaskScheduler = A.EMN;
using SingleAsyncTaskScheduler = A.PAN;
using AsyncTaskParallelScheduler = A.EMN;
using ISchedulableAsyncTask = A.AJN;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class AMDevice : IDisposable
    {
        string Alpha_udid;
        AMDeviceId Alpha_id;
        /// <summary>
        /// Lazily allocated GCHandle to this object, exposed through Handle and freed in
        /// Dispose(true).
        /// </summary>
        IntPtr Alpha_handle;
        LockdownClient Alpha_lockdownClient;
        /// <summary>
        /// Set true by Dispose and reset to false when SetAMDeviceId sees the device again.
        /// </summary>
        bool Alpha_isDisposing;
        AMDeviceInfo Alpha_info;
        DeviceArriveEventHandler Alpha_arrived;
        AFCFileService Alpha_fileService;
        AirTrafficService Alpha_airTrafficService;
        /// <summary>
        /// Created on first GetScheduler call; entries are never removed, so one key always maps to
        /// the scheduler first made for it.
        /// </summary>
        Dictionary<AMDeviceSchedulerKey, IAsyncTaskScheduler> Alpha_schedulers;
        Dictionary<AMDeviceResKey, object> Alpha_deviceLocks;
        /// <summary>
        /// Guards the scheduler and lock dictionaries, the lazy Info instance, and service
        /// creation.
        /// </summary>
        object Alpha_locker = new object();

        /// <summary>The crash report copy service, which CrashReportCopyMobileService starts.</summary>
        public static readonly string CrashLogSysPath = "com.apple.crashreportcopymobile";

        public AMDevice(string udid)
        {
            Alpha_udid = udid;
            // Alpha_id takes whatever FindBySerial returns; when it is null the device counts as
            // not arrived until a matching DeviceAttached event sets it.
            Alpha_id = DeviceManager.Devices.FindBySerial(udid);
            DeviceManager.DeviceAttached += OnDeviceAttached;
            DeviceManager.DeviceDetached += OnDeviceDetached;
        }

        ~AMDevice()
        {
            Dispose(false);
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing first stops attach or detach events from reaching an object that
                // is being torn down.
                DeviceManager.DeviceAttached -= OnDeviceAttached;
                DeviceManager.DeviceDetached -= OnDeviceDetached;
                Alpha_isDisposing = true;

                // The lockdown client goes before the services so that nothing is left holding a
                // client after its owner is cleared.
                Dispose_LockdownClient();
                Dispose_Resources();

                // 释放托管资源 
                Alpha_id = null;

                //接触互操作句柄
                if (Alpha_handle != IntPtr.Zero)
                {
                    // The handle from Handle is a normal GCHandle, which keeps this object
                    // reachable, so it has to be freed here before the object can be collected.
                    GCHandle gch = GCHandle.FromIntPtr(Alpha_handle);
                    gch.Free();
                    Alpha_handle = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// 释放所有相关服务
        /// </summary>
        private void Dispose_Resources()
        {
            if (Alpha_schedulers != null)
            {
                int i = 0;
                // Iterating a copy means the loop does not enumerate the live dictionary, which
                // would throw if it changed during enumeration. The entries stay in
                // Alpha_schedulers afterwards.
                IAsyncTaskScheduler[] schedulers = new IAsyncTaskScheduler[Alpha_schedulers.Values.Count];
                Alpha_schedulers.Values.CopyTo(schedulers, 0);
                foreach (IAsyncTaskScheduler scheduler in schedulers)
                {
                    scheduler.I();
                    i++;
                }
            }

            if (Alpha_airTrafficService != null)
            {
                Alpha_airTrafficService.Stop();
                Alpha_airTrafficService = null;
            }

            if (Alpha_fileService != null)
            {
                Alpha_fileService.Stop();
                Alpha_fileService = null;
            }
        }

        void Dispose_LockdownClient()
        {
            LockdownClient lockdownClient = Alpha_lockdownClient;
            if (lockdownClient != null)
            {
                // The field is cleared before Dispose so that other code reading it sees null
                // rather than a disposed client.
                Alpha_lockdownClient = null;
                //释放托管资源
                lockdownClient.Dispose();
            }
        }

        /// <summary>
        /// Creates the lockdown client from Alpha_id if needed and calls AutoConnect; with no
        /// device id it returns Undefined without touching anything.
        /// </summary>
        LockdownErrorCode EnsureConnected()
        {
            LockdownErrorCode ret = LockdownErrorCode.Undefined;
            if (Alpha_lockdownClient == null)
            {
                if (Alpha_id != null) Alpha_lockdownClient = new LockdownClient(Alpha_id);
            }
            if (Alpha_lockdownClient != null)
            {
                ret = Alpha_lockdownClient.AutoConnect();
            }
            return ret;
        }

        /// <summary>
        /// Like EnsureConnected but calls the client's Connect instead of AutoConnect; the pairing
        /// methods below go through this path, while session, service and value calls use
        /// EnsureConnected.
        /// </summary>
        public LockdownErrorCode Connect()
        {
            LockdownErrorCode ret = LockdownErrorCode.Undefined;
            if (Alpha_lockdownClient == null)
            {
                if (Alpha_id != null) Alpha_lockdownClient = new LockdownClient(Alpha_id);
            }
            if (Alpha_id != null)
            {
                ret = Alpha_lockdownClient.Connect();
            }
            return ret;
        }

        public LockdownErrorCode DisConnect()
        {
            LockdownErrorCode ret = LockdownErrorCode.Undefined;
            if (Alpha_lockdownClient != null)
            {
                ret = Alpha_lockdownClient.Close();
            }
            return ret;
        }

        public bool HavePairedRecord()
        {
            // Only reports a paired record while the device is attached; after SetUnArrived,
            // Alpha_id is null and this is false.
            return Alpha_id != null && Alpha_id.HavePairedRecord;
        }

        public LockdownErrorCode ValidatePair()
        {
            // Each pairing call connects first and forwards only on Success, so a connect failure
            // code is returned as is.
            LockdownErrorCode ret = Connect();
            if (ret == LockdownErrorCode.Success)
            {
                if (Alpha_lockdownClient != null)
                {
                    ret = Alpha_lockdownClient.ValidatePair();
                }
            }
            return ret;
        }

        public LockdownErrorCode CheckPair()
        {
            LockdownErrorCode ret = Connect();
            if (ret == LockdownErrorCode.Success)
            {
                if (Alpha_lockdownClient != null)
                {
                    ret = Alpha_lockdownClient.CheckPair();
                }
            }
            return ret;
        }

        public LockdownErrorCode Pair()
        {
            LockdownErrorCode ret = Connect();
            if (ret == LockdownErrorCode.Success)
            {
                if (Alpha_lockdownClient != null)
                {
                    ret = Alpha_lockdownClient.Pair();
                }
            }
            return ret;
        }

        public LockdownErrorCode Unpair()
        {
            LockdownErrorCode ret = Connect();
            if (ret == LockdownErrorCode.Success)
            {
                if (Alpha_lockdownClient != null)
                {
                    ret = Alpha_lockdownClient.Unpair();
                }
            }
            return ret;
        }

        public void InvalidEscrowBag()
        {
            if (Alpha_id != null) Alpha_id.InvalidEscrowBag();
        }

        public LockdownErrorCode StartSession()
        {
            LockdownErrorCode ret = EnsureConnected();
            if (ret == LockdownErrorCode.Success)
            {
                if (Alpha_lockdownClient != null)
                {
                    // Alpha_id is read here without a null check; when EnsureConnected returns
                    // Success a client exists, which needed a non-null id when it was created.
                    ret = Alpha_lockdownClient.StartSession(Alpha_id.HostID);
                }
            }
            return ret;
        }

        public LockdownErrorCode StopSession()
        {
            LockdownErrorCode ret = EnsureConnected();
            if (ret == LockdownErrorCode.Success)
            {
                if (Alpha_lockdownClient != null)
                {
                    ret = Alpha_lockdownClient.StopSession();
                }
            }
            return ret;
        }

        public LockdownErrorCode StartService(string serviceName, out AppleSocket socket)
        {
            // socket is null on every path that does not reach the client's StartService.
            socket = null;
            LockdownErrorCode ret = EnsureConnected();
            if (ret == LockdownErrorCode.Success)
            {
                if (Alpha_lockdownClient != null)
                {
                    ret = Alpha_lockdownClient.StartService(serviceName, out socket);
                }
            }
            return ret;
        }

        public LockdownErrorCode GetValue(string domain, string key, out object value)
        {
            value = null;
            LockdownErrorCode ret = EnsureConnected();
            if (ret == LockdownErrorCode.Success)
            {
                if (Alpha_lockdownClient != null)
                {
                    ret = Alpha_lockdownClient.GetValue(domain, key, out value);
                }
            }
            return ret;
        }

        public LockdownErrorCode SetValue(string domain, string key, object value)
        {
            LockdownErrorCode ret = EnsureConnected();
            if (ret == LockdownErrorCode.Success)
            {
                if (Alpha_lockdownClient != null)
                {
                    ret = Alpha_lockdownClient.SetValue(domain, key, value);
                }
            }
            return ret;
        }

        /// <summary>
        /// 设备添加事件处理
        /// </summary>
        /// <param name="args"></param>
        void OnDeviceAttached(DeviceEventArgs args)
        {
            // UDIDs are compared case-insensitively, so an event UDID that differs only in letter
            // case still matches this device.
            if (string.Equals(args.Device.UDID, this.UDID, StringComparison.OrdinalIgnoreCase))
            {
                SetAMDeviceId(args.Device);
            }
        }

        /// <summary>
        /// 设备丢失处理
        /// </summary>
        /// <param name="args"></param>
        void OnDeviceDetached(DeviceEventArgs args)
        {
            if (string.Equals(args.Device.UDID, this.UDID, StringComparison.OrdinalIgnoreCase))
            {
                this.SetUnArrived();
            }
        }

        /// <summary>
        /// 设置设备信息数据
        /// </summary>
        /// <param name="id"></param>
        internal void SetAMDeviceId(AMDeviceId id)
        {
            // Dropping the old client makes the next EnsureConnected or Connect build a new one
            // from the new id.
            Dispose_LockdownClient();

            Alpha_id = id;
            Alpha_isDisposing = false;

            OnArrived(new DeviceArriveEventArgs(this));
        }

        /// <summary>
        /// 设置设备未连接状态
        /// </summary>
        public void SetUnArrived()
        {
            // Captured before Alpha_id is cleared so Arrived is raised only on a real transition
            // from attached to detached.
            bool arrived = this.IsArrived;

            this.Dispose_LockdownClient();

            this.Dispose_Resources();

            AMDeviceId id = this.Alpha_id;
            if (id != null)
            {
                // The pair record is cleared on the old id object too, not just on this reference
                // to it.
                id.PairRecord = null;
                this.Alpha_id = null;
            }

            if (arrived)
            {
                // The same Arrived event covers departure; handlers see IsArrived as false here
                // and can tell the two cases apart that way.
                OnArrived(new DeviceArriveEventArgs(this));
            }
        }

        /// <summary>
        /// 设备已连接事件处理
        /// </summary>
        /// <param name="args"></param>
        void OnArrived(DeviceArriveEventArgs args)
        {
            // Copying the delegate first means a concurrent unsubscribe cannot turn it null
            // between the check and the call.
            DeviceArriveEventHandler handler = Alpha_arrived;
            if (handler != null)
            {
                handler(this,args);
            }
        }
        /// <summary>
        /// 添加一个单任务串行执行任务
        /// </summary>
        /// <param name="key"></param>
        /// <param name="task"></param>
        public bool AddTask(AMDeviceSchedulerKey key, ISchedulableAsyncTask task)
        {
            // A count of 1 makes GetScheduler create a SingleAsyncTaskScheduler, so tasks under
            // this key run one after another.
            return AddTask(key, 1, task);
        }

        /// <summary>
        /// 添加一个任务，如果maxParallelTaskCount大于1，则并行执行，反之串行
        /// </summary>
        /// <param name="key"></param>
        /// <param name="maxParallelTaskCount"></param>
        /// <param name="task"></param>
        public bool AddTask(AMDeviceSchedulerKey key, int maxParallelTaskCount, ISchedulableAsyncTask task)
        {

            // The scheduler is fetched under Alpha_locker, but the task is handed to it after the
            // lock is released.
            IAsyncTaskScheduler scheduler = GetScheduler(key, maxParallelTaskCount);

            return scheduler.QL(task);
        }
        public IAsyncTaskScheduler GetScheduler(AMDeviceSchedulerKey key, int maxParallelTaskCount)
        {
            lock (Alpha_locker)
            {
                if (Alpha_schedulers == null)
                {
                    Alpha_schedulers = new Dictionary<AMDeviceSchedulerKey, IAsyncTaskScheduler>();
                }
                IAsyncTaskScheduler scheduler;
                if (Alpha_schedulers.TryGetValue(key, out scheduler))
                {
                    // IParallelAsyncTaskScheduler and AsyncTaskParallelScheduler alias the same
                    // type, so a scheduler first created with a count other than 1 is matched here
                    // and gets the new count written into OL on every call. A key first created
                    // with count 1 keeps its single scheduler even if later calls pass a larger
                    // count.
                    IParallelAsyncTaskScheduler parallelScheduler = scheduler as IParallelAsyncTaskScheduler;
                    if (parallelScheduler != null)
                    {
                        parallelScheduler.OL = maxParallelTaskCount;
                    }
                }
                else
                {
                    // Only exactly 1 selects the single scheduler; 0 or a negative count goes to
                    // the parallel constructor as is.
                    if (maxParallelTaskCount == 1)
                    {
                        scheduler = new SingleAsyncTaskScheduler();
                    }
                    else
                    {
                        scheduler = new AsyncTaskParallelScheduler(maxParallelTaskCount);
                    }
                    Alpha_schedulers.Add(key, scheduler);
                }
                return scheduler;
            }
        }


        public object GetResLock(AMDeviceResKey key)
        {
            lock (Alpha_locker)
            {
                if (Alpha_deviceLocks == null)
                {
                    Alpha_deviceLocks = new Dictionary<AMDeviceResKey, object>();
                }
                object lck;
                // Each key gets one lock object for the life of this instance, so every caller
                // locking the same key contends on the same monitor.
                if (!Alpha_deviceLocks.TryGetValue(key, out lck))
                {
                    lck = new object();
                    Alpha_deviceLocks.Add(key, lck);
                }
                return lck;
            }
        }

        /// <summary>
        /// 在某些任务需要连续执行而非并发执行时，使用这些方法锁定任务要使用的资源
        /// </summary>
        /// <param name="keys"></param>
        public void BeginLockRes(AMDeviceResKey keys)
        {
            // keys is a flag set. Every enum member wholly contained in it is locked, in the order
            // Enum.GetValues returns, so callers with overlapping sets take their locks in the
            // same order. The locks are entered after Alpha_locker is released, so a caller that
            // waits here does not block the EndLockRes that would free the lock.
            List<object> locks = new List<object>();
            lock (Alpha_locker)
            {
                // Example: with keys holding bits 1 and 4, members of value 1, 4 and 5 match,
                // while a member of value 2 does not. A member of value 0 would match every call.
                // GetResLock re-enters Alpha_locker here, which Monitor allows on the same thread.
                foreach (AMDeviceResKey key in Enum.GetValues(typeof(AMDeviceResKey)))
                {
                    if ((keys & key) == key)
                    {
                        locks.Add(GetResLock(key));
                    }
                }
            }
            foreach (object o in locks)
            {
                // Blocks until every selected lock is held; holding them is reentrant, so the same
                // thread may call this again for overlapping keys.
                Monitor.Enter(o);
            }
        }

        /// <summary>
        /// Releases the same set BeginLockRes selected for the same keys. It must run on the thread
        /// that entered those locks, because Monitor.Exit throws SynchronizationLockException for a
        /// lock the caller does not hold.
        /// </summary>
        public void EndLockRes(AMDeviceResKey keys)
        {
            lock (Alpha_locker)
            {
                foreach (AMDeviceResKey key in Enum.GetValues(typeof(AMDeviceResKey)))
                {
                    if ((keys & key) == key)
                    {
                        object o = GetResLock(key);
                        Monitor.Exit(o);
                    }
                }
            }
        }

        //
        // 摘要:
        //     Gets the udid of the device.
        public string UDID
        {
            get { return Alpha_udid; }
        }

        //
        // 摘要:
        //     Gets the AMDeviceId of the device.
        public AMDeviceId Id { get { return Alpha_id; } }

        //
        // 摘要:
        //     Gets the handle of the device.
        [Obsolete]
        public IntPtr Handle
        {
            get
            {
                if (Alpha_handle == IntPtr.Zero)
                {
                    // Allocated once and reused; Dispose(true) frees it and resets the field, so a
                    // later access allocates a new handle.
                    Alpha_handle = (IntPtr)GCHandle.Alloc(this, GCHandleType.Normal);
                }
                return Alpha_handle;
            }
        }

        /// <summary>
        /// 生成一个新会话
        /// </summary>
        /// <returns></returns>
        public Session NewSession
        {
            get
            {
                if (Alpha_id != null) return Alpha_id.NewSession;
                return null;
            }
        }

        /// <summary>
        /// Each access builds a new Session on the current id and starts it with
        /// InternalStart(true); nothing is cached, so every read returns a different session.
        /// </summary>
        internal Session CurrentSession
        {
            get
            {
                if (Alpha_id != null)
                {
                    Session ret = new Session(Alpha_id);
                    ret.InternalStart(true);
                    return ret;
                }
                return null;
            }
        }

        public AMDeviceInfo Info
        {
            get
            {
                lock (Alpha_locker)
                {
                    if (Alpha_info == null)
                    {
                        // Created once under the lock and kept across detach and reattach, since
                        // neither SetUnArrived nor Dispose clears it.
                        Alpha_info = new AMDeviceInfo(this);
                    }
                    return Alpha_info;
                }
            }
        }
        public bool IsArrived
        {
            get { return Alpha_id != null; }
        }
        public bool IsDisposing
        {
            get { return Alpha_isDisposing; }
        }
        public AFCFileService FileService
        {
            get
            {
                // The fast path reads the field without the lock and returns a service only if it
                // reports Started.
                AFCFileService fileService = Alpha_fileService;
                if (fileService != null)
                {
                    if (fileService.Started)
                    {
                        return fileService;
                    }
                }
                // When the device is not attached, this returns the stale unstarted service or
                // null, with no restart attempted.
                if (this.IsArrived)
                {
                    lock (Alpha_locker)
                    {
                        if (fileService != null)
                        {
                            // The unstarted service is disposed before its replacement is created
                            // and started.
                            fileService.Dispose();
                        }
                        fileService = new AFCFileService(this);
                        fileService.Start();
                        Alpha_fileService = fileService;
                    }
                }
                return fileService;
            }
        }

        public AirTrafficService AirTrafficService
        {
            get
            {
                AirTrafficService airTrafficService = Alpha_airTrafficService;
                if (airTrafficService != null)
                {
                    if (airTrafficService.Started)
                    {
                        return airTrafficService;
                    }
                }
                if (this.IsArrived)
                {
                    lock (Alpha_locker)
                    {
                        // Unlike FileService, the previous unstarted instance is simply replaced,
                        // and the new one is stored whatever Start returns.
                        airTrafficService = new AirTrafficService(this);
                        bool ret = airTrafficService.Start();
                        Alpha_airTrafficService = airTrafficService;
                    }
                }

                return airTrafficService;
            }
        }

        public event DeviceArriveEventHandler Arrived
        {
            add
            {
                // A subscriber added while the device is attached gets one immediate call, so it
                // learns the current state without waiting for the next attach event.
                this.Alpha_arrived += value;
                if (this.IsArrived)
                {
                    value(this, new DeviceArriveEventArgs(this));
                }
            }
            remove
            {
                this.Alpha_arrived -= value;
            }
        }
    }
}
