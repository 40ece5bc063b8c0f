/*
 * Wraps one device, identified by its UDID, around a context taken from TBL.Instance and an RBL
 * session that is created lazily from that context. Each public operation first goes through
 * StartSession (queries, pair record, load) or ConnectDevice (lockdown and service connections)
 * and makes its own session call only when that step returned MBL.Z. Static TBL events drive state
 * changes: a matching lock event swaps in a new context through UpdateContext, and a matching
 * change event runs Reset; both close the session and may raise DeviceChanged. The class also
 * hands out per-type filters, per-key resource locks and cached configuration services, and
 * Dispose tears these down.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using ZALRELIN.Device.IOS.Protocols;

namespace A
{
    /// <summary>
    /// 设备操作管理器
    /// </summary>
    public class AMDevice : IDisposable
    {
        #region fields

        /// <summary>
        /// Compared case-insensitively against the UDID carried by TBL event arguments.
        /// </summary>
        private string udid;
        /// <summary>
        /// Null means not recognized. It is set in the constructor and by UpdateContext, and
        /// cleared by Reset and Dispose; with no context, StartSession and ConnectDevice create no
        /// session.
        /// </summary>
        private SBL context;
        /// <summary>
        /// Stays zero until Handle is first read; after that it holds a normal GCHandle to this
        /// object, which only Dispose() frees.
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// Created on demand from context and dropped by CloseSession whenever the context is
        /// replaced or cleared.
        /// </summary>
        private RBL session;
        /// <summary>
        /// Dispose sets this to true and UpdateContext sets it back to false; while it is true,
        /// ConfigManager and ConfigService return what they already cached instead of building new
        /// instances.
        /// </summary>
        private bool reconnecting;

        private AMDeviceInfo details;
        private HVL deviceChanged;

        /// <summary>
        /// Guards the creation of filterMap, resourceLocks and details.
        /// </summary>
        private object syncRoot;
        private object configLock;
        private object serviceLock;
        private RVL configManager;
        private FVL configService;
        /// <summary>
        /// Holds one filter per TVL, created by GetFilter on first request; ReleaseServices calls
        /// I() on each but does not clear the map.
        /// </summary>
        private Dictionary<TVL, TJN> filterMap;
        /// <summary>
        /// Holds one monitor object per AMDeviceResKey flag, created on demand and never removed.
        /// </summary>
        private Dictionary<AMDeviceResKey, object> resourceLocks;

        #endregion

        #region constructor

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="udid"></param>
        public AMDevice(string udid)
        {
            this.syncRoot = new object();
            this.configLock = new object();
            this.serviceLock = new object();
            this.udid = udid;
            this.context = TBL.Instance.I(udid);

            // These are static events, so the publisher keeps a reference to this instance until
            // Dispose() removes both handlers.
            TBL.I += new HBL(this.OnDeviceLocked);
            TBL.Z += new HBL(this.OnDeviceChanged);
        }

        /// <summary>
        /// Dispose(false) does no work, so the handlers, session, services and GC handle are
        /// released only through Dispose(); while Handle's GCHandle is held, the object stays
        /// reachable and this finalizer cannot run.
        /// </summary>
        ~AMDevice() { this.Dispose(false); }

        #endregion

        #region IDispose

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new delegate over the same method and target compares equal, so this removes
                // the handler added in the constructor.
                TBL.I -= new HBL(this.OnDeviceLocked);
                TBL.Z -= new HBL(this.OnDeviceChanged);

                // Set before the teardown so that ConfigManager and ConfigService, if read during
                // or after it, do not build replacements.
                this.reconnecting = true;
                this.CloseSession();
                this.ReleaseServices();

                // Clearing the context makes IsRecognized false and stops StartSession and
                // ConnectDevice from creating a session.
                this.context = null;

                if (this.handle != IntPtr.Zero) // 原则：有分配必有清理。有清理才有分配
                {
                    // Releases the handle allocated by Handle, so the object can be collected.
                    GCHandle.FromIntPtr(this.handle).Free();
                    this.handle = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Calls I() on every filter, working from a copy of the map's values, then calls WL() on
        /// the config service and manager and clears both fields so their getters can rebuild them.
        /// </summary>
        private void ReleaseServices()
        {
            if (this.filterMap != null)
            {
                TJN[] filters = new TJN[this.filterMap.Values.Count];
                this.filterMap.Values.CopyTo(filters, 0);
                foreach (TJN filter in filters)
                {
                    filter.I();
                }
            }

            if (this.configService != null)
            {
                this.configService.WL();
                this.configService = null;
            }

            if (this.configManager != null)
            {
                this.configManager.WL();
                this.configManager = null;
            }
        }

        private void CloseSession()
        {
            if (this.session != null)
            {
                // The field is cleared before Dispose runs, so code that reads session afterwards
                // finds null and creates a fresh one rather than reusing the one being disposed.
                RBL temp = this.session;
                this.session = null;
                temp.Dispose();
            }
        }

        #endregion

        #region function

        /// <summary>
        /// Creates the session the same way StartSession does but then calls DL() instead of Z().
        /// With no context and no session it returns its initial MBL.Z while session stays null,
        /// which is why callers test session again.
        /// </summary>
        private MBL ConnectDevice()
        {
            MBL result = MBL.Z;

            if (this.session == null)
                if (this.context != null)
                    this.session = new RBL(this.context);

            if (this.session != null)
                result = this.session.DL();

            return result;
        }

        /// <summary>
        /// 连接设备
        /// </summary>
        /// <returns></returns>
        public MBL StartSession()
        {
            MBL result = MBL.Z;

            if (this.session == null)
                if (this.context != null)
                    this.session = new RBL(this.context);

            // When context is non-null, the block above has already set session, so Z() is never
            // called on null; with a null context the result stays MBL.Z and no call is made.
            if (this.context != null)
                result = this.session.Z();

            return result;
        }

        /// <summary>
        /// 关闭设备连接
        /// </summary>
        /// <returns></returns>
        public MBL StopSession()
        {
            MBL result = MBL.Z;

            // Does not create a session; with none it returns MBL.Z unchanged.
            if (this.session != null)
                result = this.session.I();

            return result;
        }

        public bool IsConnected()
        {
            // Unlike IsRecognized, this also requires the context's Z flag.
            return this.context != null && this.context.Z;
        }

        public MBL QueryServices()
        {
            // The four query methods share this shape: StartSession runs first, and the single
            // session call follows only when it returned MBL.Z; any other result is passed back
            // unchanged.
            MBL result = this.StartSession();

            if (result == MBL.Z)
                if (this.session != null)
                    result = this.session.LL();

            return result;
        }

        public MBL QueryError()
        {
            MBL result = this.StartSession();

            if (result == MBL.Z)
                if (this.session != null)
                    result = this.session.WL();

            return result;
        }

        /// <summary>
        /// 发送PairRecord通知
        /// </summary>
        /// <returns></returns>
        public MBL SendPairRecord()
        {
            MBL result = this.StartSession();

            if (result == MBL.Z)
                if (this.session != null)
                    result = this.session.QL();

            return result;
        }

        /// <summary>
        /// Load初始化
        /// </summary>
        /// <returns></returns>
        public MBL LoadSession()
        {
            MBL result = this.StartSession();

            if (result == MBL.Z)
                if (this.session != null)
                    result = this.session.BL();

            return result;
        }

        /// <summary>
        /// 缓存刷新使用
        /// </summary>
        public void RefreshCache()
        {
            if (this.context != null)
                this.context.BL();
        }

        /// <summary>
        /// 启动Lockdown服务
        /// </summary>
        /// <returns></returns>
        public MBL StartLockdown()
        {
            MBL result = this.ConnectDevice();

            if (result == MBL.Z)
                if (this.session != null)
                    result = this.session.I(this.context.DL);

            return result;
        }

        /// <summary>
        /// Lockdown重启
        /// </summary>
        /// <returns></returns>
        public MBL RestartLockdown()
        {
            MBL result = this.ConnectDevice();

            if (result == MBL.Z)
                if (this.session != null)
                    result = this.session.OL();

            return result;
        }

        /// <summary>
        /// 创建服务链接
        /// </summary>
        /// <param name="name"></param>
        /// <param name="service"></param>
        /// <returns></returns>
        public MBL CreateServiceConnection(string name, out XBL service)
        {
            MBL result = this.ConnectDevice();

            // Every path that does not reach the session call sets service to null, so callers
            // always get a defined out value.
            if (result == MBL.Z && this.session != null)
            {
                result = this.session.I(name, out service);
            }
            else
            {
                service = null;
            }

            return result;
        }

        /// <summary>
        /// 创建服务链接
        /// </summary>
        /// <param name="service"></param>
        /// <param name="handle"></param>
        /// <param name="connection"></param>
        /// <returns></returns>
        public MBL CreateServiceConnection(string service, string handle, out object connection)
        {
            // Cleared up front; it stays null when ConnectDevice fails or no session exists.
            connection = null;
            MBL result = this.ConnectDevice();

            if (result == MBL.Z)
            {
                if (this.session != null)
                {
                    result = this.session.I(service, handle, out connection);
                }
            }

            return result;
        }

        /// <summary>
        /// 启动服务（兼容性适配）
        /// </summary>
        /// <param name="service"></param>
        /// <param name="handle"></param>
        /// <param name="connection"></param>
        /// <returns></returns>
        public MBL StartService(string service, string handle, object connection)
        {
            MBL result = this.ConnectDevice();

            if (result == MBL.Z)
            {
                if (this.session != null)
                {
                    result = this.session.I(service, handle, connection);
                }
            }

            return result;
        }

        /// <summary>
        /// 设备状态锁定事件代理
        /// </summary>
        /// <param name="args"></param>
        private void OnDeviceLocked(ZBL args)
        {
            // TBL raises these events for any device; only those whose args.I.Z matches this UDID,
            // ignoring case, are handled, and args.I becomes the new context.
            if (string.Equals(args.I.Z, this.Udid, StringComparison.OrdinalIgnoreCase))
            {
                this.UpdateContext(args.I);
            }
        }

        /// <summary>
        /// 设备状态发生变化通知
        /// </summary>
        /// <param name="args"></param>
        private void OnDeviceChanged(ZBL args)
        {
            // Same UDID match as OnDeviceLocked; a matching change runs Reset instead of replacing
            // the context.
            if (string.Equals(args.I.Z, this.Udid, StringComparison.OrdinalIgnoreCase))
            {
                this.Reset();
            }
        }

        /// <summary>
        /// 设备状态发生变化
        /// </summary>
        /// <param name="ctx"></param>
        internal void UpdateContext(SBL ctx)
        {
            // The old session was built on the previous context, so it is closed first; the next
            // call creates a session from ctx.
            this.CloseSession();

            this.context = ctx;
            // Clearing the flag that Dispose set lets ConfigManager and ConfigService build
            // instances again.
            this.reconnecting = false;

            // Raised on every update, unlike Reset, which raises the event only for a previously
            // recognized device.
            this.RaiseDeviceChanged(new AMDeviceEventArgs(this));
        }

        /// <summary>
        /// Device或implService重置应用
        /// </summary>
        public void Reset()
        {
            // Captured before the context is cleared, so DeviceChanged fires only on a change from
            // recognized to unrecognized; resetting a device that is already unrecognized raises
            // nothing.
            bool flag = this.IsRecognized;
            this.CloseSession();
            this.ReleaseServices();

            SBL ctx = this.context;
            if (ctx != null)
            {
                ctx.I = false;
                this.context = null;
            }

            if (flag)
            {
                this.RaiseDeviceChanged(new AMDeviceEventArgs(this));
            }
        }

        private void RaiseDeviceChanged(AMDeviceEventArgs args)
        {
            // Copying to a local means a handler removed by another thread between the null check
            // and the call cannot cause a call through null.
            HVL handler = this.deviceChanged;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// 包装器拦截
        /// </summary>
        /// <param name="type"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool Intercept(TVL type, AJN param)
        {
            return this.Intercept(type, 1, param);
        }
        public bool Intercept(TVL type, int count, AJN param)
        {
            // GetFilter may create the filter here; whether to intercept is whatever LL returns
            // for param.
            TJN filter = this.GetFilter(type, count);
            return filter.LL(param);
        }

        public TJN GetFilter(TVL type, int count)
        {
            lock (this.syncRoot)
            {
                if (this.filterMap == null)
                {
                    this.filterMap = new Dictionary<TVL, TJN>();
                }

                TJN filter;
                if (this.filterMap.TryGetValue(type, out filter))
                {
                    // A reused filter keeps its class; only an HJN gets OL overwritten. For
                    // example, Intercept(t, 3, p) followed by Intercept(t, p) keeps the filter
                    // made for 3 and sets OL to 1 if that filter is an HJN.
                    HJN limited = filter as HJN;
                    if (limited != null)
                    {
                        limited.OL = count;
                    }
                }
                else
                {
                    // The first request for a type fixes the filter class: a count of 1 gives PAN,
                    // and any other count gives EMN(count).
                    if (count == 1)
                    {
                        filter = new PAN();
                    }
                    else
                    {
                        filter = new EMN(count);
                    }

                    this.filterMap.Add(type, filter);
                }

                return filter;
            }
        }

        /// <summary>
        /// Returns the same object for a key on every call. Monitor locks are reentrant, so
        /// LockResources and UnlockResources can call this while they already hold syncRoot.
        /// </summary>
        public object GetResourceLock(AMDeviceResKey key)
        {
            lock (this.syncRoot)
            {
                if (this.resourceLocks == null)
                {
                    this.resourceLocks = new Dictionary<AMDeviceResKey, object>();
                }

                object resourceLock;
                if (!this.resourceLocks.TryGetValue(key, out resourceLock))
                {
                    resourceLock = new object();
                    this.resourceLocks.Add(key, resourceLock);
                }

                return resourceLock;
            }
        }

        public void LockResources(AMDeviceResKey keys)
        {
            List<object> toEnter = new List<object>();
            lock (this.syncRoot)
            {
                // Enum.GetValues lists members in ascending value order, so every caller enters
                // the monitors in the same order and two overlapping masks cannot deadlock. With
                // flags valued 1, 2 and 4, keys = 5 enters the locks for 1 and then 4; a member
                // valued 0 would match any mask.
                foreach (AMDeviceResKey key in Enum.GetValues(typeof(AMDeviceResKey)))
                {
                    if ((keys & key) == key)
                    {
                        toEnter.Add(this.GetResourceLock(key));
                    }
                }
            }
            // The monitors are entered after syncRoot is released, so a thread waiting here does
            // not block the unlock that would free it.
            foreach (object resourceLock in toEnter)
            {
                System.Threading.Monitor.Enter(resourceLock);
            }
        }

        /// <summary>
        /// Must run on the thread that called LockResources, with the same mask, because
        /// Monitor.Exit throws SynchronizationLockException when the thread does not own the lock.
        /// Locks are released in the same ascending order in which they were taken.
        /// </summary>
        public void UnlockResources(AMDeviceResKey keys)
        {
            lock (this.syncRoot)
            {
                foreach (AMDeviceResKey key in Enum.GetValues(typeof(AMDeviceResKey)))
                {
                    if ((keys & key) == key)
                    {
                        object resourceLock = this.GetResourceLock(key);
                        System.Threading.Monitor.Exit(resourceLock);
                    }
                }
            }
        }

        #endregion

        #region property

        /// <summary>
        /// 设备UDID
        /// </summary>
        public string Udid
        {
            get { return this.udid; }
            // Changes only the stored UDID; context and session are left as they are.
            internal set { this.udid = value; }
        }

        /// <summary>
        /// 设备服务配置
        /// </summary>
        public SBL Context
        {
            get { return this.context; }
        }

        /// <summary>
        /// AMDevice对象地址
        /// </summary>
        [Obsolete]
        public IntPtr Handle
        {
            get
            {
                if (this.handle == IntPtr.Zero)
                {
                    // Allocated once per instance and then reused; the Normal handle keeps this
                    // object alive until Dispose() frees it.
                    this.handle = GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.Normal));
                }

                return this.handle;
            }
        }

        /// <summary>
        /// Pair证书
        /// </summary>
        public POL PairRecord
        {
            get
            {
                // Null whenever the device is not recognized, so callers must check before use.
                if (this.context != null)
                {
                    return this.context.I;
                }

                return null;
            }
        }

        /// <summary>
        /// 只读Pair证书
        /// </summary>
        internal POL ReadOnlyPairRecord
        {
            get
            {
                if (this.context != null)
                {
                    // Builds a separate POL on the context instead of returning context.I. The MBL
                    // from Z(true) is not checked, so the record is returned whatever that call
                    // yields, and the caller disposes it.
                    POL pair = new POL(this.context);
                    MBL result = pair.Z(true);
                    return pair;
                }

                return null;
            }
        }

        /// <summary>
        /// 设备详情
        /// </summary>
        public AMDeviceInfo Details
        {
            get
            {
                // Created once and kept across Reset and UpdateContext, so its cached values
                // survive context changes unless they are reloaded with Load(true).
                lock (this.syncRoot)
                {
                    if (this.details == null)
                    {
                        this.details = new AMDeviceInfo(this);
                    }

                    return this.details;
                }
            }
        }

        /// <summary>
        /// 设备已识别
        /// </summary>
        public bool IsRecognized
        {
            get { return this.context != null; }
        }

        /// <summary>
        /// 状态：断线重连 
        /// </summary>
        public bool IsReconnecting
        {
            get { return this.reconnecting; }
        }

        /// <summary>
        /// 配置管理器接口
        /// </summary>
        public RVL ConfigManager
        {
            get
            {
                // The field is read once into a local, so the checks and the return refer to the
                // same instance even if another thread replaces the field.
                RVL service = this.configManager; // local cache.
                if (service != null)
                {
                    // A cached manager is reused only while its BL flag is true.
                    if (service.BL)
                    {
                        return service;
                    }
                }

                // When the device is unrecognized or reconnecting, the stale instance, or null, is
                // returned as it is.
                if (this.IsRecognized && !this.reconnecting)
                {
                    lock (this.configLock)
                    {
                        if (service != null)
                        {
                            // The stale manager is disposed before its replacement is created and
                            // DL() is called on it.
                            service.Dispose();
                        }

                        service = new RVL(this);
                        service.DL();

                        this.configManager = service;
                    }
                }

                return service;
            }
        }

        /// <summary>
        /// 配置管理器服务
        /// </summary>
        public FVL ConfigService
        {
            get
            {
                FVL service = this.configService; // local cache.
                if (service != null)
                {
                    if (service.BL)
                    {
                        return service;
                    }
                }

                if (this.IsRecognized && !this.reconnecting)
                {
                    // Follows the same rebuild rule as ConfigManager but under its own lock; the
                    // stale service is replaced without being disposed here.
                    lock (this.serviceLock)
                    {
                        service = new FVL(this);
                        service.DL();

                        this.configService = service;
                    }
                }

                return service;
            }
        }

        /// <summary>
        /// 设备事件通知
        /// </summary>
        public event HVL DeviceChanged
        {
            add
            {
                this.deviceChanged = (HVL)Delegate.Combine(this.deviceChanged, value);

                // A new handler is called at once if the device is already recognized, so late
                // subscribers learn the current state; handlers already attached are not called
                // again.
                if (this.IsRecognized)
                {
                    value(this, new AMDeviceEventArgs(this));
                }
            }

            remove
            {
                this.deviceChanged = (HVL)Delegate.Remove(this.deviceChanged, value);
            }
        }


        #endregion
    }
}
