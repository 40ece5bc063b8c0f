/*
 * Wraps one device, identified by UDID, around a handle (SDB) and a connection (WDB) that is
 * created on demand. It follows the device through the static attach and detach events of AEB,
 * which the constructor subscribes to and Dispose unsubscribes from. Query methods first ensure a
 * connection through Connect or PrepareConnection, and they run their own connection step only
 * when that first result equals XDB.Z. Attach and Disconnect swap the handle, release the
 * connection and services, and raise ConnectionChanged. Callers also get keyed wait objects,
 * per-key resource locks and reusable Service and Afc objects, which ReleaseServices tears down.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using Utility;
using Utility.BinaryParser;
using ZALRELIN.Device.IOS.Commands;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.Keys;

namespace A {
  /// <summary>
  /// 设备类
  /// </summary>
  public class AMDevice : IDisposable {
    #region 成员字段

    /// <summary>
    /// Key matched case-insensitively against AEB events; AMDeviceInfo.Load may overwrite it with
    /// the UniqueDeviceID the device reports.
    /// </summary>
    private string udid;
    /// <summary>
    /// IsConnected is true exactly when this is non-null; it is set by the constructor and Attach
    /// and cleared by Disconnect and Dispose.
    /// </summary>
    private SDB deviceHandle;
    /// <summary>
    /// Created on the first Pointer read; a Normal GCHandle keeps this object reachable, so the
    /// finalizer cannot run until Dispose frees the handle.
    /// </summary>
    private IntPtr selfHandle;
    private WDB connection;
    /// <summary>
    /// Only Dispose sets this and only Attach clears it, while Disconnect leaves it unchanged;
    /// Service and Afc build no new objects while it is true.
    /// </summary>
    private bool disconnected;
    private AMDeviceInfo info;
    private BFB connectionChanged;
    /// <summary>
    /// Guards lazy creation of the waitObjects and resourceLocks dictionaries and the entries added
    /// to them.
    /// </summary>
    private object syncRoot = new object();
    private object serviceLock = new object();
    private object afcLock = new object();
    private WEB service;
    private IFB afc;
    private Dictionary<AFB, TMK> waitObjects;
    private Dictionary<AMDeviceResKey, object> resourceLocks;

    #endregion

    #region Constructor and Destructor

    public AMDevice(string udid) {
      this.udid = udid;
      // The lookup may yield null, in which case the connect methods return XDB.Z without doing
      // anything.
      deviceHandle = AEB.I.I(udid);
      AEB.I += OnDeviceConnected;
      AEB.Z += OnDeviceDisconnected;
    }

    ~AMDevice() {
      Dispose(false);
    }

    #endregion

    #region IDispose

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// 释放设备，
    /// </summary>
    /// <param name="disposing"></param>
    protected void Dispose(bool disposing) {
      // Everything here runs only on an explicit Dispose; the finalizer's call releases nothing.
      if (disposing) {
        AEB.I -= OnDeviceConnected;
        AEB.Z -= OnDeviceDisconnected;

        //释放时，记录断开连接
        disconnected = true;

        //释放设备连接
        ReleaseConnection();

        //释放连接、读写器
        ReleaseServices();

        deviceHandle = null;

        //释放句柄
        if (this.selfHandle != IntPtr.Zero) {
          // Frees the handle allocated by Pointer so the object becomes collectable; a later
          // Pointer read would allocate a new handle.
          var handle = GCHandle.FromIntPtr(this.selfHandle);
          handle.Free();

          this.selfHandle = IntPtr.Zero;
        }
      }
    }

    private void ReleaseServices() {
      if (waitObjects != null) {
        // Copies the values first so the I() calls iterate a fixed snapshot rather than the live
        // dictionary.
        var values = new TMK[waitObjects.Values.Count];
        waitObjects.Values.CopyTo(values, 0);
        foreach (TMK waitObject in values) {
          waitObject.I();
        }
      }

      // Afc and Service are closed with CB() and dropped, so the next property read builds fresh
      // ones.
      if (afc != null) {
        afc.CB();
        afc = null;
      }

      if (service != null) {
        service.CB();
        service = null;
      }
    }

    private void ReleaseConnection() {
      // Clears the field before disposing, so any later call sees null and builds a new WDB
      // instead of reusing the disposed one.
      WDB current = connection;
      if (current != null) {
        connection = null;
        current.Dispose();
      }
    }

    #endregion

    #region 连接

    /// <summary>
    /// Shared by Pair, OpenChannel, StartService, GetValue and SetValue; it creates the WDB on
    /// demand and runs its AB() step. Without a handle it returns XDB.Z, and callers then skip
    /// their step because connection is still null.
    /// </summary>
    private XDB PrepareConnection() {
      XDB result = XDB.Z;

      if (connection == null && deviceHandle != null) {
        connection = new WDB(deviceHandle);
      }
      if (connection != null) {
        result = connection.AB();
      }

      return result;
    }

    /// <summary>
    /// 立即连接设备
    /// </summary>
    public XDB Connect() {
      XDB result = XDB.Z;

      // Unlike PrepareConnection this runs connection.Z(), and the guard is on deviceHandle, so
      // with no handle Z() is skipped and XDB.Z is returned.
      if (connection == null) {
        if (deviceHandle != null) {
          connection = new WDB(deviceHandle);
        }
      }
      if (deviceHandle != null) {
        result = connection.Z();
      }

      return result;
    }

    /// <summary>
    /// 保持设备连接
    /// </summary>
    public XDB KeepConnected() {
      XDB result = XDB.Z;

      // Only refreshes an existing connection and never creates one; with none it returns XDB.Z.
      if (connection != null) {
        result = connection.I();
      }

      return result;
    }

    /// <summary>
    /// 设备是否已经连接
    /// </summary>
    /// <returns></returns>
    public bool IsAttached() {
      // Also needs the handle's own Z flag, so a device can be IsConnected (handle present)
      // without being attached.
      return deviceHandle != null && deviceHandle.Z;
    }

    /// <summary>
    /// 设备是否已经锁定
    /// </summary>
    /// <returns></returns>
    public XDB CheckLocked() {
      // The BB query runs only when Connect returned XDB.Z, and any other Connect result is passed
      // through; the next three checks follow the same pattern with CB, DB and EB.
      XDB result = this.Connect();
      if (result == XDB.Z) {
        if (connection != null) {
          result = connection.BB();
        }
      }

      return result;
    }

    /// <summary>
    /// 判断是否填写开发者信息
    /// </summary>
    public XDB CheckDeveloperInfo() {
      XDB result = Connect();
      if (result == XDB.Z && connection != null) {
        result = connection.CB();
      }

      return result;
    }

    /// <summary>
    /// 判断是否信任开发者
    /// </summary>
    /// <returns></returns>
    public XDB CheckDeveloperTrusted() {
      XDB result = Connect();
      if (result == XDB.Z && connection != null) {
        result = connection.DB();
      }

      return result;
    }

    /// <summary>
    /// 判断是否开启了UDID模式
    /// </summary>
    public XDB CheckUdidMode() {
      XDB result = Connect();
      if (result == XDB.Z) {
        if (connection != null) {
          result = connection.EB();
        }
      }
      return result;
    }


    /// <summary>
    /// 刷新设备改回原始状态。和pair前调用,Start session
    /// </summary>
    public void ResetState() {
      if (deviceHandle != null) {
        deviceHandle.EB();
      }
    }

    /// <summary>
    /// 开始配对过程
    /// </summary>
    public XDB Pair() {
      // Runs PrepareConnection, then the pairing step with the handle's AB value; its summary says
      // ResetState belongs before it.
      XDB result = PrepareConnection();
      if (result == XDB.Z) {
        if (connection != null) {
          result = connection.I(deviceHandle.AB);
        }
      }
      return result;
    }

    public XDB OpenChannel() {
      XDB result = PrepareConnection();
      if (result == XDB.Z) {
        if (connection != null) {
          result = connection.GB();
        }
      }
      return result;
    }

    /// <summary>
    /// 启动指定名称的service
    /// </summary>
    public XDB StartService(string name, out TDB serviceHandle) {
      // Cleared first so the out value is null whenever the connection step is skipped.
      serviceHandle = null;
      XDB result = PrepareConnection();
      if (result == XDB.Z) {
        if (connection != null) {
          result = connection.I(name, out serviceHandle);
        }
      }

      return result;
    }

    /// <summary>
    /// 获取指定域（空代表所有的域），指定名称的属性
    /// </summary>
    public XDB GetValue(string domain, string key, out object value) {
      value = null;
      XDB result = PrepareConnection();
      if (result == XDB.Z) {
        if (connection != null) {
          result = connection.I(domain, key, out value);
        }
      }
      return result;
    }

    /// <summary>
    /// 设置指定域（空代表所有的域），指定名称的属性
    /// </summary>
    public XDB SetValue(string domain, string key, object value) {
      XDB result = PrepareConnection();
      if (result == XDB.Z) {
        if (connection != null) {
          result = connection.I(domain, key, value);
        }
      }
      return result;
    }


    // internal event handler
    private void OnDeviceConnected(CEB e) {
      // Events for devices whose UDID differs, ignoring case, are ignored.
      if (string.Equals(e.I.Z, this.Udid, StringComparison.OrdinalIgnoreCase)) {
        this.Attach(e.I);
      }
    }

    private void OnDeviceDisconnected(CEB e) {
      if (string.Equals(e.I.Z, this.Udid, StringComparison.OrdinalIgnoreCase)) {
        this.Disconnect();
      }
    }

    // external event handler
    internal void Attach(SDB device) {
      // Drops any connection tied to the old handle so the next call builds one on the new handle;
      // the event fires on every Attach, even if a handle was already present.
      ReleaseConnection();

      this.deviceHandle = device;
      this.disconnected = false;

      this.OnConnectionChanged(new DeviceConnectionEventArgs(this));
    }

    public void Disconnect() {
      // Captured before the handle is cleared, because IsConnected reads deviceHandle; the event
      // fires only on a connected-to-disconnected change, so a repeated Disconnect raises nothing.
      bool wasConnected = IsConnected;

      this.ReleaseConnection();
      this.ReleaseServices();

      if (deviceHandle != null) {
        // Clears the session that the Session property returns before dropping the handle.
        deviceHandle.I = null;
        deviceHandle = null;
      }

      if (wasConnected) {
        this.OnConnectionChanged(new DeviceConnectionEventArgs(this));
      }
    }

    private void OnConnectionChanged(DeviceConnectionEventArgs args) {
      // The local copy keeps a concurrent remove between the null check and the call from nulling
      // the delegate.
      BFB handler = connectionChanged;
      if (handler != null) {
        handler(this, args);
      }
    }

    public event BFB ConnectionChanged {
      add {
        connectionChanged = (BFB)Delegate.Combine(connectionChanged, value);

        // do not lock
        if (IsConnected) {
          // Only the newly added handler is told right away that the device is connected; existing
          // handlers are not called again.
          value(this, new DeviceConnectionEventArgs(this));
        }
      }

      remove {
        connectionChanged = (BFB)Delegate.Remove(connectionChanged, value);
      }
    }
    #endregion

    #region 等待资源

    /// <summary>
    /// 线程等待操作结果
    /// </summary>
    /// <param name="key"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public bool WaitFor(AFB key, SMK callback) {
      return WaitFor(key, 1, callback);
    }

    public bool WaitFor(AFB key, int count, SMK callback) {
      TMK waitObject = this.GetWaitObject(key, count);
      return waitObject.BB(callback);
    }

    /// <summary>
    /// Returns one wait object per key. For an existing key, a UMK has its count reset and other
    /// types ignore count. A new key gets a KNK when count is 1 and an SLK(count) otherwise, so
    /// count 3 gives SLK(3).
    /// </summary>
    public TMK GetWaitObject(AFB key, int count) {
      lock (syncRoot) {
        if (waitObjects == null) {
          waitObjects = new Dictionary<AFB, TMK>();
        }

        TMK waitObject;
        if (waitObjects.TryGetValue(key, out waitObject)) {
          UMK counter = waitObject as UMK;
          if (counter != null) {
            counter.GB = count;
          }
        } else {
          if (count == 1) {
            waitObject = new KNK();
          } else {
            waitObject = new SLK(count);
          }
          waitObjects.Add(key, waitObject);

        }

        return waitObject;
      }
    }

    /// <summary>
    /// get only one wait object ,lock manually
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public object GetResourceLock(AMDeviceResKey key) {
      // Creates one lock object per key on first request and returns that same object afterwards,
      // so callers locking it for one key exclude each other.
      lock (syncRoot) {
        if (resourceLocks == null) {
          resourceLocks = new Dictionary<AMDeviceResKey, object>();
        }
        object res;
        if (!resourceLocks.TryGetValue(key, out res)) {
          res = new object();
          resourceLocks.Add(key, res);
        }

        return res;
      }
    }

    public void AcquireResources(AMDeviceResKey keys) {
      List<object> toEnter = new List<object>();
      lock (syncRoot) {
        // Collects each member whose bits are all set in keys, then enters the locks outside
        // syncRoot so a thread blocked on a resource does not block GetResourceLock.
        // Enum.GetValues returns members sorted by value, so overlapping sets are entered in the
        // same order.
        foreach (AMDeviceResKey key in Enum.GetValues(typeof(AMDeviceResKey))) {
          if ((keys & key) == key) {
            toEnter.Add(this.GetResourceLock(key));
          }
        }
      }
      foreach (object resourceLock in toEnter) {
        Monitor.Enter(resourceLock);
      }
    }

    public void ReleaseResources(AMDeviceResKey keys) {
      // Must run on the thread that acquired the same keys, because Monitor.Exit throws when the
      // lock is not held; GetResourceLock re-enters syncRoot, which Monitor allows on one thread.
      lock (syncRoot) {
        foreach (AMDeviceResKey key in Enum.GetValues(typeof(AMDeviceResKey))) {
          if ((keys & key) == key) {
            object resourceLock = this.GetResourceLock(key);
            Monitor.Exit(resourceLock);
          }
        }
      }
    }

    #endregion

    #region 成员属性

    public string Udid {
      get {
        return udid;
      }

      internal set {
        udid = value;
      }
    }

    public SDB DeviceHandle {
      get {
        return deviceHandle;
      }
    }

    [System.Obsolete]
    public IntPtr Pointer {
      get {
        if (this.selfHandle == IntPtr.Zero) {
          selfHandle = GCHandle.ToIntPtr(GCHandle.Alloc(this, GCHandleType.Normal));
        }

        return selfHandle;
      }
    }

    public TFB Session {
      get {
        // The local copy keeps a concurrent Disconnect that clears the field from causing a null
        // dereference between the check and the read.
        SDB current = deviceHandle;
        if (current != null) {
          return current.I;
        }

        return null;
      }
    }

    /// <summary>
    /// Each read builds a new TFB on the handle and calls Z(true) on it; the caller owns the
    /// session and must dispose it.
    /// </summary>
    internal TFB NewSession {
      get {
        if (deviceHandle != null) {
          TFB session = new TFB(deviceHandle);
          session.Z(true);

          return session;
        }
        return null;
      }
    }

    /// <summary>
    /// 设备信息
    /// </summary>
    public AMDeviceInfo Info {
      get {
        if (info == null) {
          lock (syncRoot) {
            info = new AMDeviceInfo(this);
          }
        }
        return info;
      }
    }

    /// <summary>
    /// 设备是否连接
    /// </summary>
    public bool IsConnected {
      get {
        return deviceHandle != null;
      }
    }

    public bool IsDisconnected {
      get {
        return disconnected;
      }
    }

    /// <summary>
    /// 读写设备Service。用完要释放
    /// </summary>
    public WEB Service {
      get {
        // Reuses the cached object while its EB flag is true. Otherwise, when connected and not
        // disposed, it disposes the stale object and stores a new WEB after calling its AB(). When
        // not connected it returns the stale object or null.
        WEB current = service;
        if (current != null) {
          if (current.EB) {
            return current;
          }
        }

        if (IsConnected) {
          if (!this.IsDisconnected) {
            lock (serviceLock) {
              if (current != null) {
                current.Dispose();
              }

              current = new WEB(this);
              current.AB();

              service = current;
            }
          }
        }
        return current;
      }
    }

    /// <summary>
    /// Afc服务。用完要释放
    /// </summary>
    public IFB Afc {
      get {
        // Same reuse and rebuild rule as Service, under afcLock.
        IFB current = afc;
        if (current != null) {
          if (current.EB) {
            return current;
          }
        }

        if (IsConnected) {
          if (!IsDisconnected) {
            lock (afcLock) {
              current = new IFB(this);
              current.AB();

              afc = current;
            }
          }
        }
        return current;
      }
    }

    #endregion
  }
}
