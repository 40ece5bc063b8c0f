/*
 * Models one Android application on a connected device and runs its install, move, refresh, icon
 * export and uninstall, keeping its data in QT, an AppInfoParams record filled either by parsing
 * an APK or from a device AppNode. Each operation first picks a route: an ADB task from EW when
 * the manager uses ADB, or a request through WR on the device Syncor when ADB isn't used, a rooted
 * work queue is ready, or the app is a system app. Completion callbacks are combined ahead of the
 * caller's handler, so they update operationFlags, reload QT and call DH before the caller's
 * handler is invoked. Installs and moves over the device route create waitHandle, which
 * WaitForOperation reads and ReleaseWait passes to YB, both under a lock on the instance.
 * AppStorageList and AppStorageItem hold the app's named storage entries.
 */
using AI = ZALRELIN.Device.Android.Protocols.AsyncTask.ApplicationInstallTask;
using II = ZALRELIN.Device.Android.Protocols.AsyncTask.FileRetrieveTask;
using EW = ZALRELIN.Device.Connection.AdbCommands;

namespace A
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android.Protocols.Packets;

    /// <summary>
    /// State lives in two places: QT, read by every public property, and operationFlags, a bit set
    /// raised when an operation starts and cleared by its completion callback. An instance built
    /// from a path starts with BNP.New, which CreateUninstallTask answers with DH and a null task.
    /// </summary>
    internal class AppInfo : XKQ<AppInfo.AppInfoParams>, ENP, CNP, CXP, FXP, IKQ, WRN, XJP
    {
        private IO device;
        private BNP operationFlags;
        private AppStorageList storageList;
        /// <summary>
        /// Created by Move and by the push branch of Install with WaitForRefresh as its callback.
        /// It is never reset to null, so after an operation it keeps that operation's handle until
        /// the next one replaces it.
        /// </summary>
        private YMN waitHandle;
        /// <summary>
        /// Device path of the package pushed by Install's non-ADB branch; RemoveInstallFile uses it
        /// after an install or a failed push.
        /// </summary>
        private string installPath;
        /// <summary>
        /// Package being installed, kept so OnInstallCompleted can reopen it and read its manifest;
        /// both install completions set it back to null.
        /// </summary>
        private KDN installFile;

        /// <summary>
        /// Builds an app from a local package path before it is on the device: name, file name and
        /// extension come from the path, InstallTime is the current time and the flags hold only
        /// BNP.New. SourceDir stays null.
        /// </summary>
        public AppInfo(IO device, string path)
        {
            this.device = device;
            this.storageList = new AppStorageList(this);
            this.QT.Name = NKN.Z(path);
            this.QT.FileName = NKN.I(path);
            // TrimStart removes every leading '.', so an extension read as ".apk" is stored as
            // "apk".
            this.QT.Extension = NKN.QL(path).TrimStart(new char[1]
            {
        '.'
            });
            this.QT.InstallTime = DateTime.Now;
            this.operationFlags = BNP.New;
        }

        /// <summary>
        /// QT is loaded before storageList is created, and operationFlags keeps its default value,
        /// so BNP.New is not set for a device-reported app.
        /// </summary>
        public AppInfo(IO device, AppResponse.AppNode node)
        {
            this.device = device;
            this.QT.Load(node, this);
            this.storageList = new AppStorageList(this);
        }

        public IO Device
        {
            get
            {
                return this.device;
            }
        }

        public AX FileSystem
        {
            get { return this.device.Manager.JW; }
        }

        /// <summary>
        /// Both routes set Uploading and Synchronizing first. The device route calls WR.QL with
        /// OnMoveResponse and creates waitHandle; the ADB route reinstalls from SourceDir with mode
        /// (LIP)3, with OnMoveCompleted run ahead of handler.
        /// </summary>
        public XJN Move(DIP location, SyncCompletedHandler handler, object state)
        {
            this.operationFlags |= BNP.Uploading;
            this.operationFlags |= BNP.Synchronizing;
            VXP workQueue = this.device.Manager.LW;
            // A rooted queue counts only when the manager has root, LW exists and its SS is true.
            bool hasRootQueue = this.device.Manager.AW.HasRoot && workQueue != null && workQueue.SS;
            // Example: UsesAdb true, no rooted queue and a non-system app take the ADB branch
            // below; the same app on a manager without ADB, or any system app, takes the device
            // request.
            if (!this.device.Manager.VW.UsesAdb || hasRootQueue || this.IsSystem)
            {
                this.waitHandle = new YMN(new OMN(this.WaitForRefresh), AJ.I);
                return WR.QL(this.device.Syncor, this.PackageName, new IQResponseEventHandler(this.OnMoveResponse), handler, state);
            }
            SyncCompletedHandler func = new SyncCompletedHandler(this.OnMoveCompleted);
            // Delegate.Combine keeps order, so OnMoveCompleted clears the flags and starts a
            // refresh before the caller's handler is invoked.
            func = (SyncCompletedHandler)SyncCompletedHandler.Combine(func, handler);
            return EW.CreateInstallTask(((RUQ)this.device.Manager.VW).DB.PY, this.SourceDir, location, (LIP)3, func, state);
        }

        /// <summary>
        /// Clears the bits with values 16 and 64 whatever the outcome; only a real response reloads
        /// QT, and only when WY isn't (RKQ)1.
        /// </summary>
        private void OnMoveResponse(object sender, IQResponseEventArgs e)
        {
            this.operationFlags &= (BNP)~16;
            this.operationFlags &= (BNP)~64;
            if (e.State == IQResponseType.response)
            {
                InstallAppResponse response = e.GetResponse<InstallAppResponse>();
                if (response.item != null && base.WY != (RKQ)1)
                {
                    this.QT.Load(response.item, this);
                    if (response.item.icon != null)
                    {
                        this.QT.Icon = Convert.FromBase64String(response.item.icon);
                    }
                }
            }
        }

        /// <summary>
        /// 安装应用(异步接口）
        /// </summary>
        public XJN Install(KDN file, DIP location, LIP mode, SyncCompletedHandler handler, object state)
        {
            // Size is recorded before the transfer starts. With ADB the package goes to an ADB
            // install task completed by OnInstallCompleted; otherwise it is pushed into a storage
            // directory and OnPushInstallCompleted reads the result.
            this.QT.Size = ((EUX)file).JL;
            this.operationFlags |= BNP.Uploading;
            this.installFile = file;
            if (this.device.Manager.VW.UsesAdb)
            {
                SyncCompletedHandler func = new SyncCompletedHandler(this.OnInstallCompleted);
                func = (SyncCompletedHandler)SyncCompletedHandler.Combine(func, handler);
                return EW.CreateInstallTask(this.device.Manager.AW.PY, file, location, mode, func, state);
            }

            // The manager's LL value is passed as preferAlternate; GetInstallDirectory still uses
            // internal storage when the SD card's Z isn't larger.
            string watchPath = this.GetInstallDirectory(this.device.Manager.LL);
            string text = IDN.I(file);
            Guid guid;
            // When IDN.I yields no name, a new Guid formatted with IJ.I(769) and suffixed with
            // IJ.I(772) names the pushed file, so the push always has a target name.
            if (string.IsNullOrEmpty(text))
            {
                guid = Guid.NewGuid();
                text = guid.ToString(IJ.I(769)) + IJ.I(772);
            }

            this.installPath = NKN.Z(watchPath, text);
            SyncCompletedHandler func2 = (SyncCompletedHandler)SyncCompletedHandler.Combine(new SyncCompletedHandler(this.OnPushInstallCompleted), handler);
            // Created before the push starts, so a WaitForOperation call made right after Install
            // returns already sees this handle.
            this.waitHandle = new YMN(new OMN(this.WaitForRefresh), AJ.I);
            return this.device.Manager.JW.LL(this.installPath, file, (AppInstallLocation)location, func2, state);
        }

        /// <summary>
        /// Callback given to each YMN this class creates; it returns VB on the same handle cast to
        /// KMN.
        /// </summary>
        private bool WaitForRefresh(YMN handle, object state)
        {
            return ((KMN)handle).VB();
        }

        /// <summary>
        /// Runs ahead of the caller's handler on the ADB move route; on success it starts Refresh
        /// and calls VB on the returned task before returning.
        /// </summary>
        private void OnMoveCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.operationFlags &= (BNP)~16;
            this.operationFlags &= (BNP)~64;
            if (e.Result == PRN.Success)
            {
                XJN refreshTask = this.Refresh(null, AJ.I);
                refreshTask.VB();
            }
        }

        /// <summary>
        /// Bits with values 8 and 16 are cleared on every result. On success with base.JU true, the
        /// package name is read from the installed file's manifest, InstallTime is reset and QT is
        /// refreshed with VB(20000), checking for a null refresh task first.
        /// </summary>
        private void OnInstallCompleted(object sender, SyncCompletedEventArgs e)
        {
            this.operationFlags &= (BNP)~8;
            this.operationFlags &= (BNP)~16;
            if (e.Result == PRN.Success)
            {
                if (base.JU)
                {
                    try
                    {
                        // Manifest failures are only traced, so the install still counts as done
                        // and the refresh uses whatever PackageName QT already held.
                        using (Stream stream = this.installFile.HL(FileOptions.RandomAccess))
                        {
                            using (ApkInfo decoder = new ApkInfo(stream))
                            {
                                if (decoder.GetManifestInfo())
                                {
                                    this.QT.PackageName = decoder.PackageName;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message);
                    }

                    this.QT.InstallTime = DateTime.Now;
                    XJN refreshTask = this.Refresh(null, AJ.I);
                    if (refreshTask != null)
                    {
                        refreshTask.VB(20000);
                    }

                    this.DH();
                }
            }

            // Reached for every result, so installFile is dropped and ReleaseWait runs even after
            // a failed install.
            this.installFile = null;
            this.ReleaseWait();
        }

        /// <summary>
        /// The SD card's root is chosen only when asked for and its Z value exceeds the internal
        /// storage's; otherwise the internal storage's root is used.
        /// </summary>
        private string GetInstallDirectory(bool preferAlternate)
        {
            string defaultDirectory = this.device.Manager.QW.InternalStorage.WL;
            string alternateDirectory = this.device.Manager.QW.SDCardStorage.WL;
            if (preferAlternate && this.device.Manager.QW.SDCardStorage.Z > this.device.Manager.QW.InternalStorage.Z)
            {
                return alternateDirectory;
            }

            return defaultDirectory;
        }

        /// <summary>
        /// Does nothing until Install's push branch has set installPath; otherwise passes it to
        /// JW.OL.
        /// </summary>
        internal void RemoveInstallFile()
        {
            if (!string.IsNullOrEmpty(this.installPath))
            {
                this.device.Manager.JW.OL(this.installPath);
            }
        }

        /// <summary>
        /// sender is cast to ApplicationInstallTask without a check. On success QT is loaded from
        /// the task's Replay item when present, otherwise by parsing the pushed file; a failure
        /// whose ErrorCode isn't 1 calls KG and removes the pushed file.
        /// </summary>
        private void OnPushInstallCompleted(object sender, SyncCompletedEventArgs e)
        {
            AI pushTask = (AI)sender;
            this.operationFlags &= (BNP)~8;
            this.operationFlags &= (BNP)~16;
            if (e.Result == PRN.Success)
            {
                if (pushTask.Replay != null && pushTask.Replay.item != null)
                {
                    this.QT.Load(pushTask.Replay.item, this);
                    this.DH();
                }
                else
                {
                    // Load(Stream) leaves QT unchanged if the APK can't be parsed, but DH is still
                    // called.
                    using (Stream stream = ((II)pushTask).SourceFile.HL(FileOptions.RandomAccess))
                    {
                        this.QT.Load(stream);
                        this.DH();
                    }
                }
            }
            else if (((AsyncTaskCompletedEventArgs)e).ErrorCode != 1)
            {
                base.KG();
                this.RemoveInstallFile();
            }

            // This handler doesn't call ReleaseWait; in this class that is done by
            // OnInstallCompleted and RaiseInstalled.
            this.installFile = null;
        }

        /// <summary>
        /// DH, removal of the pushed file, a Refresh with VB(10000) and ReleaseWait all come before
        /// Installed is raised.
        /// </summary>
        internal void RaiseInstalled(EventArgs e)
        {
            this.DH();
            this.RemoveInstallFile();
            XJN refreshTask = this.Refresh(null, AJ.I);
            refreshTask.VB(10000);
            this.ReleaseWait();
            // Copying the delegate to a local keeps a subscriber detaching between the null check
            // and the call from causing a null invocation.
            EventHandler handler = this.Installed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        internal void RaiseUninstalled(EventArgs e)
        {
            this.DH();
            EventHandler handler = this.Uninstalled;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public XJN Upgrade(KDN file, SyncCompletedHandler handler, object state)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Requests the app through WR.LL and, when a response carries an icon and WY isn't (RKQ)1,
        /// decodes it into QT.Icon and writes the raw bytes to file. A decode failure is traced and
        /// the earlier QT.Icon, if any, is written instead.
        /// </summary>
        public XJN SaveIcon(GDN file, Size size, SyncCompletedHandler handler, object state)
        {
            return WR.LL(this.device.Syncor, this.PackageName, delegate (object sender, IQResponseEventArgs e)
            {
                if (e.State == IQResponseType.response)
                {
                    InstallAppResponse response = e.GetResponse<InstallAppResponse>();
                    if (response.item != null && this.WY != (RKQ)1 && response.item.icon != null)
                    {
                        try
                        {
                            this.QT.Icon = Convert.FromBase64String(response.item.icon);
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Trace.WriteLine(IJ.I(860) + ex.Message);
                        }

                        if (this.QT.Icon != null)
                        {
                            // The stream is opened only when an icon exists, so an app without one
                            // leaves file untouched.
                            using (Stream stream = file.ZL(FileOptions.SequentialScan))
                            {
                                stream.Write(this.QT.Icon, 0, this.QT.Icon.Length);
                            }
                        }
                    }
                }
            }, handler, state);
        }

        public XJN Refresh(SyncCompletedHandler handler, object state)
        {
            return WR.I(this.device.Syncor, this.PackageName, new IQResponseEventHandler(this.OnRefreshResponse), handler, state);
        }

        /// <summary>
        /// Overwrites QT from the returned item unless WY is (RKQ)1; any state other than response
        /// leaves QT as it was.
        /// </summary>
        private void OnRefreshResponse(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                InstallAppResponse response = e.GetResponse<InstallAppResponse>();
                if (response.item != null && this.WY != (RKQ)1)
                {
                    this.QT.Load(response.item, this);
                }
            }
        }

        /// <summary>
        /// Only system apps send a request; other apps get a VJN built with true, the handler and
        /// state, and nothing is sent to the device.
        /// </summary>
        public XJN RequestDetails(SyncCompletedHandler handler, object state)
        {
            if (this.IsSystem)
            {
                return WR.Z(this.device.Syncor, this.PackageName, new IQResponseEventHandler(this.OnDetailsResponse), handler, state);
            }
            VJN completed = new VJN(true, handler, state);
            return completed;
        }

        private void OnDetailsResponse(object sender, IQResponseEventArgs e)
        {
        }

        /// <summary>
        /// Returns null for system apps, so callers must check the result before using it.
        /// </summary>
        public XJN Stop(SyncCompletedHandler handler, object state)
        {
            if (!this.IsSystem)
            {
                return WR.DL(this.device.Syncor, this.PackageName, new IQResponseEventHandler(this.OnStopResponse), handler, state);
            }
            return null;
        }

        private void OnStopResponse(object sender, IQResponseEventArgs e)
        {
        }

        /// <summary>
        /// Both package accessors read through the manager's JW from SourceDir, which only a
        /// device-loaded QT sets; a path-built app has a null SourceDir.
        /// </summary>
        public XJN ExportPackage(GDN file, SyncCompletedHandler handler, object state)
        {
            return this.device.Manager.JW.Z(this.SourceDir, file, handler, state);
        }

        public Stream OpenPackage(AKN filepath, FileOptions options)
        {
            return this.device.Manager.JW.QL(this.SourceDir, filepath, options);
        }

        /// <summary>
        /// Location (DIP)0 and mode (LIP)0 go unchanged to the five-argument Install, so the same
        /// ADB or push choice applies.
        /// </summary>
        public XJN Install(KDN file, SyncCompletedHandler handler, object state)
        {
            return this.Install(file, (DIP)0, (LIP)0, handler, state);
        }

        /// <summary>
        /// Clears the bit with value 8, the same bit both install completions clear.
        /// </summary>
        internal void ClearLocalFlag()
        {
            this.operationFlags &= (BNP)~8;
        }

        /// <summary>
        /// Returns null unless WY is (RKQ)8. A BNP.New app only calls DH and returns null.
        /// Otherwise the same route test as Move picks a set/remove IQ packet wrapped in AN with
        /// OnUninstallResponse, or an AppUninstallTask given AW.PY as its deviceSerial.
        /// </summary>
        public JN CreateUninstallTask(SyncItemCompletedHandler handler, object state)
        {
            RKQ status = base.WY;
            JN result;
            if (status != (RKQ)8)
            {
                result = null;
            }
            else
            {
                if ((this.operationFlags & BNP.New) == BNP.New)
                {
                    this.DH();
                    result = null;
                }
                else
                {
                    VXP workQueue = this.device.Manager.LW;
                    bool hasRootQueue = this.device.Manager.AW.HasRoot && workQueue != null && workQueue.SS;
                    if (!this.device.Manager.VW.UsesAdb || hasRootQueue || this.IsSystem)
                    {
                        IQPacket packet = new IQPacket(IQPacketType.@set, new AppInfoQuery(MediaAction.@remove, this.PackageName));
                        result = new AN(packet, new IQResponseEventHandler(this.OnUninstallResponse), handler, state, this, SRN.Update);
                    }
                    else
                    {
                        result = new AppUninstallTask(this, this.device.Manager.AW.PY, this.PackageName, (WIP)0, handler, state);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A response calls DH; a cancelled result or state value 0 calls KG unless ErrorCode is 2,
        /// and any other state is ignored.
        /// </summary>
        private void OnUninstallResponse(object sender, IQResponseEventArgs e)
        {
            IQResponseType state = e.State;
            if (state == IQResponseType.response)
            {
                this.DH();
            }
            else if (state == IQResponseType.cancelled || (int)state == 0)
            {
                if (e.ErrorCode != 2)
                {
                    base.KG();
                }
            }
        }

        /// <summary>
        /// Hands the task to PL with the device Syncor and returns it; when CreateUninstallTask
        /// returns null, nothing runs and null comes back.
        /// </summary>
        public XJN Uninstall(SyncItemCompletedHandler handler, object state)
        {
            JN task = this.CreateUninstallTask(handler, state);
            if (task != null)
            {
                task.PL(this.device.Syncor);
            }

            return task;
        }

        /// <summary>
        /// The handle is read under the lock but VB runs outside it, so ReleaseWait, which takes
        /// the same lock, isn't held up by a waiter. With no handle yet it returns true at once.
        /// </summary>
        public bool WaitForOperation(int timeout)
        {
            object syncRoot = this;
            YMN handle;
            lock (syncRoot)
            {
                handle = this.waitHandle;
            }

            if (handle != null)
            {
                return ((KMN)handle).VB(timeout);
            }

            return true;
        }

        /// <summary>
        /// With no handle this does nothing; the handle itself stays in place afterwards.
        /// </summary>
        private void ReleaseWait()
        {
            object syncRoot = this;
            lock (syncRoot)
            {
                if (this.waitHandle != null)
                {
                    ((KMN)this.waitHandle).YB();
                }
            }
        }

        /// <summary>
        /// Reads the same QT.Name as AppName.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.QT.Name;
            }
            set
            {
            }
        }

        public string PackageName
        {
            get
            {
                return this.QT.PackageName;
            }
        }

        public string AppName
        {
            get
            {
                return this.QT.Name;
            }
        }

        public string FileName
        {
            get
            {
                return this.QT.FileName;
            }
        }

        public string Extension
        {
            get
            {
                return this.QT.Extension;
            }
        }

        public byte[] Icon
        {
            get
            {
                return this.QT.Icon;
            }
        }

        public string SourceDir
        {
            get
            {
                return this.QT.SourceDir;
            }
        }

        public string DataDir
        {
            get
            {
                return this.QT.DataDir;
            }
        }

        public DateTime InstallTime
        {
            get
            {
                return this.QT.InstallTime;
            }
        }

        public string VersionName
        {
            get
            {
                return this.QT.VersionName;
            }
        }

        public int VersionCode
        {
            get
            {
                return this.QT.VersionCode;
            }
        }

        public long Size
        {
            get
            {
                return this.QT.Size;
            }
        }

        public long CacheSize
        {
            get
            {
                return this.QT.CacheSize;
            }
        }

        public long DataSize
        {
            get
            {
                return this.QT.DataSize;
            }
        }

        public long MemorySize
        {
            get
            {
                return this.QT.MemorySize;
            }
        }

        public int UserId
        {
            get
            {
                return this.QT.UserId;
            }
        }

        public BNP OperationFlags
        {
            get
            {
                return this.operationFlags;
            }
        }

        public UNP AppFlags
        {
            get
            {
                return this.QT.AppFlags;
            }
        }

        /// <summary>
        /// Each Is* property tests one bit of AppFlags by value: 2 IsSystem, 4 IsProtected, 8
        /// IsRunning, 16 IsFixedLocation, 32 IsBoot.
        /// </summary>
        public bool IsSystem
        {
            get
            {
                return ((int)this.AppFlags & 2) == 2;
            }
        }

        public bool IsFixedLocation
        {
            get
            {
                return ((int)this.AppFlags & 16) == 16;
            }
        }

        public bool IsBoot
        {
            get
            {
                return ((int)this.AppFlags & 32) == 32;
            }
            // Setting true ORs in UNP.IsBoot. Setting false rebuilds AppFlags from the four other
            // tested bits, so any other bit is dropped too; an app whose IsSystem and IsBoot read
            // true ends with only UNP.IsSystem.
            internal set
            {
                if (value)
                {
                    this.QT.AppFlags |= UNP.IsBoot;
                }
                else
                {
                    UNP appFlags = UNP.None;
                    if (this.IsSystem)
                    {
                        appFlags |= UNP.IsSystem;
                    }

                    if (this.IsProtected)
                    {
                        appFlags |= UNP.IsDaemon;
                    }

                    if (this.IsRunning)
                    {
                        appFlags |= UNP.IsRunning;
                    }

                    if (this.IsFixedLocation)
                    {
                        appFlags |= UNP.CanntMove;
                    }

                    this.QT.AppFlags = appFlags;
                }
            }
        }

        public bool IsProtected
        {
            get
            {
                return ((int)this.AppFlags & 4) == 4;
            }
        }

        public bool IsRunning
        {
            get
            {
                return ((int)this.AppFlags & 8) == 8;
            }
        }

        public MediaType MediaKind
        {
            get
            {
                return (MediaType)8;
            }
        }

        /// <summary>
        /// No separate modification time is kept; this reads QT.InstallTime like InstallTime.
        /// </summary>
        public DateTime ModifiedTime
        {
            get
            {
                return this.QT.InstallTime;
            }
        }

        /// <summary>
        /// Location 1 maps to Memory and 2 to SDCard; InstallLocation only returns 1 or 2, so
        /// Unknown isn't produced through it.
        /// </summary>
        public QNP StorageKind
        {
            get
            {
                DIP location = this.InstallLocation;
                QNP result;
                if (location != (DIP)1)
                {
                    if (location != (DIP)2)
                    {
                        result = QNP.Unknown;
                    }
                    else
                    {
                        result = QNP.SDCard;
                    }
                }
                else
                {
                    result = QNP.Memory;
                }
                return result;
            }
        }

        /// <summary>
        /// Stored as the single QT.IsExternal bool: 2 means external, and any other value,
        /// including 0, reads back as 1.
        /// </summary>
        public DIP InstallLocation
        {
            get
            {
                return this.QT.IsExternal ? ((DIP)2) : ((DIP)1);
            }
            private set
            {
                this.QT.IsExternal = (value == (DIP)2);
            }
        }

        public string TypeName
        {
            get
            {
                return IJ.I(781);
            }
        }

        public IDictionary<string, string> Permissions
        {
            get
            {
                return this.QT.Permissions;
            }
        }

        public AppStorageList StorageList
        {
            get
            {
                return this.storageList;
            }
        }

        KNP ENP.QU
        {
            get { return this.storageList; }
        }

        // The contracts' members (ENP, CXP, FXP, WRN, XJP), which the hub and its services read
        // under their obfuscated names, answered by the readable members above.
        string ENP.BQ { get { return this.PackageName; } }
        string ENP.VQ { get { return this.AppName; } }
        byte[] ENP.OQ { get { return this.Icon; } }
        string ENP.PQ { get { return this.DataDir; } }
        string ENP.XL { get { return this.VersionName; } }
        int ENP.SQ { get { return this.VersionCode; } }
        long ENP.XQ { get { return this.Size; } }
        long ENP.IL { get { return this.CacheSize; } }
        long ENP.NQ { get { return this.DataSize; } }
        bool ENP.RQ { get { return this.IsSystem; } }
        UNP ENP.IQ { get { return this.AppFlags; } }
        IDictionary<string, string> ENP.MQ { get { return this.Permissions; } }
        event EventHandler ENP.AQ { add { this.Installed += value; } remove { this.Installed -= value; } }
        event EventHandler ENP.TQ { add { this.Uninstalled += value; } remove { this.Uninstalled -= value; } }
        /// <summary>
        /// ENP.KL reaches the five-argument Install, while CXP.KL below uses the three-argument
        /// overload with default location and mode.
        /// </summary>
        XJN ENP.KL(KDN file, DIP location, LIP mode, SyncCompletedHandler handler, object state) { return this.Install(file, location, mode, handler, state); }
        string CXP.AL { get { return this.FileName; } }
        string CXP.TL { get { return this.SourceDir; } }
        string CXP.HL { get { return this.Extension; } }
        string CXP.ZL { get { return this.TypeName; } }
        QNP CXP.JL { get { return this.StorageKind; } }
        BNP CXP.GL { get { return this.OperationFlags; } }
        Stream CXP.YL(AKN access, FileOptions options) { return this.OpenPackage(access, options); }
        XJN CXP.EL(GDN file, SyncCompletedHandler handler, object state) { return this.ExportPackage(file, handler, state); }
        XJN CXP.KL(KDN file, SyncCompletedHandler handler, object state) { return this.Install(file, handler, state); }
        XJN CXP.FL(GDN file, Size size, SyncCompletedHandler handler, object state) { return this.SaveIcon(file, size, handler, state); }
        XJN CXP.UL(KDN file, SyncCompletedHandler handler, object state) { return this.Upgrade(file, handler, state); }
        string FXP.DW { get { return this.DisplayName; } set { this.DisplayName = value; } }
        MediaType FXP.LW { get { return this.MediaKind; } }
        long FXP.WW { get { return this.Size; } }
        DateTime FXP.QW { get { return this.InstallTime; } }
        DateTime FXP.BW { get { return this.ModifiedTime; } }
        XJN WRN.LL(SyncItemCompletedHandler handler, object state) { return this.Uninstall(handler, state); }
        int XJP.NL { get { return this.UserId; } }

        public event EventHandler Installed;

        public event EventHandler Uninstalled;

        /// <summary>
        /// Field record held in QT; Extension starts as IJ.I(733), and Permissions is created once
        /// and cleared on each load from a node.
        /// </summary>
        internal class AppInfoParams : NKQ
        {
            public string PackageName;
            public string Name;
            public string FileName;
            public byte[] Icon;
            public string SourceDir;
            public string DataDir;
            public DateTime InstallTime;
            public string VersionName;
            public int VersionCode;
            public long CacheSize;
            public long DataSize;
            public long Size;
            public long MemorySize;
            public UNP AppFlags;
            public bool IsExternal;
            public int UserId;
            public string Extension = IJ.I(733);
            public Dictionary<string, string> Permissions = new Dictionary<string, string>();

            public AppInfoParams()
            {
            }

            /// <summary>
            /// Both APK loaders change only PackageName, Name, Icon, VersionName, VersionCode and
            /// Size, and only when GetApkInfo succeeds; other fields keep their values.
            /// </summary>
            public void Load(string path)
            {
                ApkInfo decoder = new ApkInfo(path);
                if (decoder.GetApkInfo())
                {
                    this.PackageName = decoder.PackageName;
                    this.Name = decoder.getAppName(string.Empty, string.Empty);
                    this.Icon = decoder.AppIcon;
                    this.VersionName = decoder.VersionName;
                    this.VersionCode = decoder.VersionCode;
                    this.Size = decoder.FileLen;
                }
            }

            /// <summary>
            /// Same as Load(string) but reads from a stream that the caller owns and disposes.
            /// </summary>
            public void Load(Stream stream)
            {
                ApkInfo decoder = new ApkInfo(stream);
                if (decoder.GetApkInfo())
                {
                    this.PackageName = decoder.PackageName;
                    this.Name = decoder.getAppName(string.Empty, string.Empty);
                    this.Icon = decoder.AppIcon;
                    this.VersionName = decoder.VersionName;
                    this.VersionCode = decoder.VersionCode;
                    this.Size = decoder.FileLen;
                }
            }

            /// <summary>
            /// Fills the record from a device node. The body sits in one try, so an exception part
            /// way through leaves earlier fields updated and later ones stale; it goes to JKN.I
            /// instead of being rethrown.
            /// </summary>
            public void Load(AppResponse.AppNode node, AppInfo owner)
            {
                try
                {
                    // Reset first so flag bits from an earlier load don't survive a reload.
                    this.AppFlags = UNP.None;
                    this.Name = node.appname;
                    this.PackageName = node.packagename;
                    this.DataDir = string.Format(IJ.I(740), node.packagename);
                    if (node.icon != null)
                    {
                        // A bad base64 icon is traced and skipped, keeping the previous Icon
                        // instead of abandoning the load.
                        try
                        {
                            this.Icon = Convert.FromBase64String(node.icon);
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Trace.WriteLine(IJ.I(860) + ex.Message);
                        }
                    }

                    this.SourceDir = node.sourcedir;
                    this.FileName = NKN.I(node.sourcedir);
                    // With no source directory the extension becomes empty rather than keeping the
                    // IJ.I(733) default.
                    if (string.IsNullOrEmpty(node.sourcedir))
                    {
                        this.Extension = string.Empty;
                    }
                    else
                    {
                        this.Extension = NKN.QL(node.sourcedir).TrimStart(new char[1]
                        {
                '.'
                        });
                    }
                    this.VersionName = node.versionname;
                    this.VersionCode = node.versioncode;
                    this.Size = node.size;
                    this.CacheSize = node.cachesize;
                    this.DataSize = node.datasize;
                    this.UserId = node.uid;
                    // Scaled by 1000: a memory of 512 becomes 512000, and ToNode divides by 1000
                    // to give 512 back.
                    this.MemorySize = node.memory * 1000;
                    this.InstallTime = ConvertHelper.FromUnixTime((double)node.installdate);
                    // Two package names from IJ.I, compared ignoring case, get IsDaemon whatever
                    // the node says.
                    if (string.Equals(this.PackageName, IJ.I(915), StringComparison.OrdinalIgnoreCase))
                    {
                        this.AppFlags |= UNP.IsDaemon;
                    }
                    else if (string.Equals(this.PackageName, IJ.I(964), StringComparison.OrdinalIgnoreCase))
                    {
                        this.AppFlags |= UNP.IsDaemon;
                    }

                    if (node.issystem != 0)
                    {
                        this.AppFlags |= UNP.IsSystem;
                    }

                    if (node.isrunning != 0)
                    {
                        this.AppFlags |= UNP.IsRunning;
                    }

                    // The test is inverted: a zero iscanmove is what sets CanntMove.
                    if (node.iscanmove == 0)
                    {
                        this.AppFlags |= UNP.CanntMove;
                    }

                    if (node.isbootapp != 0)
                    {
                        this.AppFlags |= UNP.IsBoot;
                    }

                    this.IsExternal = (node.isextstorage != 0);
                    // Cleared before parsing, so a node without a permissions string leaves the
                    // dictionary empty.
                    this.Permissions.Clear();
                    if (node.permissions != null)
                    {
                        // Entries are ';'-separated and empty ones are skipped; a repeated entry
                        // makes Add throw ArgumentException, which is swallowed so the first label
                        // stays. Example: "a;;a;b" gives keys a and b.
                        string[] array = node.permissions.Split(new char[1]
                        {
              ';'
                        });
                        for (int i = 0; i < array.Length; i++)
                        {
                            string text = array[i];
                            if (!string.IsNullOrEmpty(text))
                            {
                                string label = RCR.I(text);
                                try
                                {
                                    this.Permissions.Add(text, label);
                                }
                                catch (ArgumentException)
                                {
                                }
                            }
                        }
                    }
                }
                catch (Exception ex2)
                {
                    JKN.I(IJ.I(1033), ex2);
                }
            }

            /// <summary>
            /// Flags, permissions, DataDir and UserId aren't written, so the node keeps its
            /// defaults for them. Any exception goes to JKN.I and null is returned.
            /// </summary>
            public AppResponse.AppNode ToNode(RKQ type)
            {
                AppResponse.AppNode result;
                try
                {
                    AppResponse.AppNode appNode = new AppResponse.AppNode();
                    appNode.appname = this.Name;
                    appNode.packagename = this.PackageName;
                    if (this.Icon != null)
                    {
                        appNode.icon = Convert.ToBase64String(this.Icon);
                    }

                    appNode.sourcedir = this.SourceDir;
                    appNode.versionname = this.VersionName;
                    appNode.versioncode = this.VersionCode;
                    appNode.size = this.Size;
                    appNode.cachesize = this.CacheSize;
                    appNode.datasize = this.DataSize;
                    appNode.installdate = ConvertHelper.ToUnixMilliseconds(this.InstallTime);
                    // The int cast applies before the division: 512000 becomes 512.
                    appNode.memory = (int)this.MemorySize / 1000;
                    appNode.isextstorage = (this.IsExternal ? 1 : 0);
                    result = appNode;
                }
                catch (Exception ex)
                {
                    JKN.I(IJ.I(1072), ex);
                    result = null;
                }
                return result;
            }
        }
    }

    /// <summary>
    /// The app's storage entries, reached through KNP as well as directly; each entry shares the
    /// app's FileSystem.
    /// </summary>
    internal class AppStorageList : DataItemList<AppStorageItem, FNP>, KNP, System.Collections.ICollection, System.Collections.IEnumerable, SKQ
    {
        private AppInfo app;
        public AppStorageList(AppInfo app)
        {
            this.app = app;
        }

        /// <summary>
        /// The list is emptied before the request is sent, so it stays empty from this call until
        /// entries are added again.
        /// </summary>
        public XJN Reload(SyncCompletedHandler handler, object state)
        {
            base.ListClear();
            return WR.Z(this.app.Device.Syncor, this.app.PackageName, new IQResponseEventHandler(this.OnReloadResponse), handler, state);
        }

        private void OnReloadResponse(object sender, IQResponseEventArgs e)
        {
        }

        /// <summary>
        /// The new item joins this list at once and is returned; nothing is sent to the device.
        /// </summary>
        public FNP Create(string name, QNP kind)
        {
            AppStorageItem item = new AppStorageItem(this.app.FileSystem, kind, name);
            this.Add(item);
            return item;
        }

        XJN KNP.HQ(SyncCompletedHandler handler, object state)
        {
            return this.Reload(handler, state);
        }

        FNP KNP.Z(string name, QNP kind)
        {
            return this.Create(name, kind);
        }

        bool KNP.UI(FNP item)
        {
            return base.Remove(item);
        }

        void KNP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        FNP KNP.this[int index]
        {
            get { return base[index]; }
        }
    }

    /// <summary>
    /// One named storage entry of a given kind; name and kind live in the AppStorageParams record
    /// QT, and the file system is fixed at construction.
    /// </summary>
    internal class AppStorageItem : XKQ<AppStorageItem.AppStorageParams>, FNP, IKQ
    {
        private TMP fileSystem;
        internal AppStorageItem(TMP fileSystem, QNP kind, string name)
        {
            this.fileSystem = fileSystem;
            this.QT.Kind = kind;
            this.QT.Name = name;
        }

        public TMP FileSystem
        {
            get
            {
                return this.fileSystem;
            }
        }

        public QNP Kind
        {
            get
            {
                return this.QT.Kind;
            }
        }

        public string Name
        {
            get
            {
                return this.QT.Name;
            }
        }

        TMP FNP.EQ { get { return this.FileSystem; } }
        QNP FNP.JL { get { return this.Kind; } }
        string FNP.VW { get { return this.Name; } }

        internal class AppStorageParams : NKQ
        {
            public QNP Kind;

            public string Name;

            public AppStorageParams()
            {
            }
        }
    }
}
