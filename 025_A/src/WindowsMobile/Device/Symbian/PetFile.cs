/*
 * Device file system that puts a SymbianConnectionManager in front of the base operations.
 * PhoneAsleep creates and initializes the manager on demand and runs before directory listing and
 * transport decisions, and request processing also waits for the manager to report ready. For
 * open, copy and remount requests, a nested SyncRequest starts a transfer for the device's port
 * and id, then completes or fails when the matching TransferCompleted event arrives.
 */
namespace WindowsMobile.Device.Symbian
{
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Device file system
    /// </summary>
    internal class PetFile : DeviceConnectionUserFile
    {
        private SymbianConnectionManager _connectionManager;

        public PetFile(DeviceNode node)
            : base(node)
        {
        }

        /// <summary>
        /// When not connected, every type is reported. When connected, Storage is added if device
        /// properties exist or the port is available, and RAM if both the root node and the
        /// properties report status 0. DRM and System are added if a given file exists under the
        /// install path, and Storage is added if no install path is set.
        /// </summary>
        public override StorageSegmentTypes TypesOfSupportedStorage()
        {
            if (ConnectionState == DeviceConnectionState.Connected)
            {
                StorageSegmentTypes type = StorageSegmentTypes.None;
                DeviceProperties propHolder = Database.GetDeviceProperties();
                if (propHolder != null)
                {
                    type |= StorageSegmentTypes.Storage;
                    if (Database.RootNode.Status == 0)
                    {
                        if (propHolder.Status == 0)
                        {
                            type |= StorageSegmentTypes.RAM;
                        }
                    }
                }
                else if (Database.IsPortAvailable()) //if port is available, consider adding storage segment types
                {
                    type |= StorageSegmentTypes.Storage;
                }

                string installPath = SymbianConnectionManager.InstallPath;
                if (!string.IsNullOrEmpty(installPath))
                {
                    if (System.IO.File.Exists(System.IO.Path.Combine(SymbianConnectionManager.InstallPath, RSN.I(3905))))
                    {
                        type |= StorageSegmentTypes.DRM | StorageSegmentTypes.System;
                    }
                }
                else
                {
                    type |= StorageSegmentTypes.Storage;
                }
                return type;
            }
            return StorageSegmentTypes.All;
        }

        public override bool EnumDirectory(DeviceTransaction folder, bool bFiles)
        {
            PhoneAsleep();
            return base.EnumDirectory(folder, bFiles);
        }

        /// <summary>
        /// Creates the manager if it is missing and initializes the shared state whenever it is not
        /// initialized; an exception is traced, not thrown. Returns whether the manager exists and
        /// is initialized.
        /// </summary>
        internal bool PhoneAsleep()
        {
            if (_connectionManager == null || !SymbianConnectionManager.IsInitialized)
            {
                try
                {
                    if (_connectionManager == null)
                    {
                        _connectionManager = new SymbianConnectionManager();
                    }
                    SymbianConnectionManager.Initialize();
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(RSN.I(272) + ex.Message);
                }
            }
            return ((_connectionManager != null) && SymbianConnectionManager.IsInitialized);
        }

        /// <summary>
        /// Delegates to the manager created by PhoneAsleep.
        /// </summary>
        public bool DownloadRemoteFile(string sFileName, ref string remoteInfo)
        {
            return _connectionManager.DownloadRemoteFile(sFileName, ref remoteInfo);
        }

        /// <summary>
        /// Ensures the manager first. Only Open, Copy and Remount go through a SyncRequest built
        /// with the database's port and device id, and the method returns whether waiting on it
        /// succeeded; other request types return false.
        /// </summary>
        protected override bool DecideUsingTransportChannel(DeviceTransaction async, StorageRequestTypes eval, TransferChannel channel)
        {
            PhoneOwed(async, -1);
            PhoneAsleep();
            switch (eval)
            {
                case StorageRequestTypes.Open:
                case StorageRequestTypes.Copy:
                case StorageRequestTypes.Remount:
                    {
                        SyncRequest request = new SyncRequest(
                            _connectionManager,
                            ((BaseConnectionDevice)Database).PortName,
                            ((BaseConnectionDevice)Database).DeviceId,
                            null,
                            null);
                        return async.WaitForNextMessage(request);
                    }
            }
            return false;
        }

        protected override bool CanProcessRequest(DeviceTransaction async, object state)
        {
            // The base check runs only when the manager reports ready.
            return _connectionManager.IsReady() && base.CanProcessRequest(async, state);
        }

        internal SymbianConnectionManager ConnectionManager
        {
            get
            {
                return _connectionManager;
            }
        }

        private class SyncRequest : AsyncDeviceRequest
        {
            private SymbianConnectionManager _manager;
            private string _portName;
            private string _deviceId;

            public SyncRequest(SymbianConnectionManager manager, string portName, string deviceId, ZALRELIN.Device.SyncCompletedHandler handler, object state)
                : base(handler, state)
            {
                _manager = manager;
                _portName = portName;
                _deviceId = deviceId;
                // Subscribes to a static event; the handler is removed once the request finishes.
                SymbianConnectionManager.TransferCompleted += new TransferCompletedHandler(OnTransferCompleted);
            }

            private void OnTransferCompleted(object sender, TransferCompletedEventArgs e)
            {
                // Transfers for this device, compared without regard to case, complete the
                // request on success and fail it otherwise.
                if (string.Equals(e.DeviceId, _deviceId, StringComparison.OrdinalIgnoreCase))
                {
                    // A new delegate built from the same method and target compares equal, so this
                    // removes the earlier subscription.
                    SymbianConnectionManager.TransferCompleted -= new TransferCompletedHandler(OnTransferCompleted);
                    if (e.Succeeded)
                    {
                        base.Complete();
                    }
                    else
                    {
                        base.Fail();
                    }
                }
            }

            protected override bool Execute(object state)
            {
                // _deviceId is passed by reference, so the manager may update it, and that value
                // is what OnTransferCompleted matches against. If the transfer cannot start, the
                // handler is removed and the request fails at once.
                if (_manager.StartTransfer(_portName, ref _deviceId))
                {
                    return true;
                }
                SymbianConnectionManager.TransferCompleted -= new TransferCompletedHandler(OnTransferCompleted);
                return base.Fail();
            }
        }
    }
}
