namespace WindowsMobile.Device.Symbian
{
    using System;
    using System.Drawing;

    /// <summary> 
    /// Complete Symbian device.
    /// </summary>
    internal class CompleteSymbianDevice : IDevice, IDisposable
    {
        private PetFile _symbianConnectionManager;
        private bool _bDisposed;
        private DeviceFilterDB _deviceFilter;
        private FilesHolder _filesHolder;
        private FolderHolder _folderHolder;
        private ProcessHolder _processHolder;
        private MemHolder _dhMem;
        private DescHolder _discHolder;
        private DiscoveryInfoHolder _dhDiscInfo;
        private PropertiesInfoHolder _dhSAProp;
        private TypeHolder _typeHolder;

        /// <summary>
        /// symbian device
        /// </summary>
        /// <param name="devRoot">device/node - represents the device</param>
        public CompleteSymbianDevice(PetFile devRoot)
        {
            // Removing the handler before adding it keeps it attached once, even if the same node
            // is wrapped again.
            _symbianConnectionManager = devRoot;
            ((IStatusSource)devRoot).StatusChanged -= new StatusChangedHandler(ChangeStatus);
            ((IStatusSource)devRoot).StatusChanged += new StatusChangedHandler(ChangeStatus);
            _deviceFilter = new DeviceFilterDB(this, devRoot.Database);
            _filesHolder = new FilesHolder(this);
            _folderHolder = new FolderHolder(this);
            _typeHolder = new TypeHolder(this);
            _processHolder = new ProcessHolder(this);
        }

        /// <summary>
        /// The finalizer disposes the shared node, so it must not run after the node is already
        /// gone; _bDisposed guards this.
        /// </summary>
        ~CompleteSymbianDevice()
        {
            if (!_bDisposed)
            {
                Dispose();
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose event handling
        /// </summary>
        public void Dispose()
        {
            if (!_bDisposed)
            {
                _bDisposed = true;
                ((IDeviceResource)_symbianConnectionManager).Dispose();
            }
        }

        #endregion

        private void ChangeStatus(object sender, StatusChangedEventArgs e)
        {
            DeviceTransaction buffer = e.Request;
            // Tries up to 30 times with a 3000 wait between tries. It returns early with
            // OperationMode.Bi once the device answers; otherwise e.Result is left unchanged.
            for (int t = 0; t < 30; ++t)
            {
                buffer.SendCommand(RSN.I(3928), XFlowSpeed.SPEED_DEVICE_UNREACHABLE);
                // Another asynchronous request is still running, so this attempt waits for the
                // next round.
                if (!((DeviceRequest)buffer).IsProcessingAsyncRequest)
                {
                    if (_symbianConnectionManager.ConnectionManager.Retrieve(_deviceFilter.PortName, _deviceFilter.DeviceId))
                    {
                        buffer.ProcessingFilter(80, 0.1);
                        DeviceRequest request = _deviceFilter.GetInfo((ZALRELIN.Device.SyncCompletedHandler)null, null);
                        if (buffer.WaitForNextMessage(request, RSN.I(3953), XFlowSpeed.SPEED_TOTAL, 0.2))
                        {
                            e.Result = OperationMode.Bi;
                            return;
                        }
                    }
                }

                buffer.AddRequest(3000);
            }
        }

        #region FA - Framework Access

        public DeviceConnectionService ConnectionClass
        {
            get
            {
                return _symbianConnectionManager;
            }
        }

        /// <summary>
        /// Return Connection Description.
        /// Use this to tell if a devide can do a futur connection or not
        /// </summary>
        public DescriptionConnectionStatus DescriptiveConnectionStatus
        {
            get
            {
                return DescriptionConnectionStatus.HelpReceived;
            }
        }

        /// <summary>
        /// Return Memory Access.
        /// </summary>
        public DeviceSectionEntity Memory
        {
            get
            {
                // Null here, and in the other null getters, means the feature is not offered for
                // this device.
                return null;
            }
        }

        public DeviceFileSystem FileSystem
        {
            get
            {
                return _filesHolder;
            }
        }

        public Bitmap GetImageIcon()
        {
            //Returning null to allow for the Icon Factory to provide us with the stock icon.
            return null;
        }

        public IntelligentBundler IconSymbianImageBundler
        {
            get
            {
                return null;
            }
        }

        public ApplicationInstaller DeviceAppInstaller
        {
            get
            {
                return null;
            }
        }

        public DeviceFilterDB DfFile
        {
            get
            {
                return _deviceFilter;
            }
        }

        DeviceRequestController IDevice.DfFile
        {
            get
            {
                return _deviceFilter;
            }
        }

        public ProcessDevice ProcessClass
        {
            get
            {
                if (_dhMem == null)
                {
                    _dhMem = new MemHolder(this);
                }
                return _dhMem;
            }
        }

        /// <summary>
        /// Returns true if the device know for a fact that it is connected
        /// The device is  then rescannable for info
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Lock > 0 counts as connected; a null connection means not connected.
                if (DeviceApplicationDatastore.OpenConnection != null)
                    return DeviceApplicationDatastore.OpenConnection.Lock > 0;
                else
                    return false;
            }
        }

        public PropertiesInformation PlugAndPlaySubsystemProperties
        {
            get
            {
                if (_dhSAProp == null)
                {
                    // Cast is safe only because ProcessClass always creates a MemHolder.
                    _dhSAProp = new PropertiesInfoHolder((MemHolder)ProcessClass);
                }
                return _dhSAProp;
            }
        }

        public ManufactureInformation ManufactureInformation
        {
            get
            {
                if (_dhDiscInfo == null)
                {
                    _dhDiscInfo = new DiscoveryInfoHolder(ProcessClass);
                }
                return _dhDiscInfo;
            }
        }

        public ModelSpesificInfo ModelSpesificInfo
        {
            get
            {
                if (_discHolder == null)
                {
                    _discHolder = new DescHolder((MemHolder)ProcessClass);
                }
                return _discHolder;
            }
        }

        public DeviceStatusInfo DeviceStatusInfo
        {
            get
            {
                return null;
            }
        }

        public KnownFoldersInformation KnownFolders
        {
            get
            {
                return _folderHolder;
            }
        }

        public ProcessInformation Processes
        {
            get
            {
                if (_processHolder == null)
                {
                    _processHolder = new ProcessHolder(this);
                }
                return _processHolder;
            }
        }

        public DatastoreInformation DeviceApplicationDatastore
        {
            get
            {
                return _typeHolder;
            }
        }

        public SyncInformation SyncProvider
        {
            get
            {
                return null;
            }
        }

        public InboxInformation InboxProvider
        {
            get
            {
                return null;
            }
        }
        #endregion
    }

    internal class DeviceDisposedException : Exception
    {
        internal DeviceDisposedException(int result)
            : base(string.Format("Error", result))
        {
            HResult = result;
        }

        internal DeviceDisposedException(int result, string message)
            : base(message)
        {
            HResult = result;
        }

    }

    internal class FOLDLOSTException : Exception
    {
        internal FOLDLOSTException()
            : base("No connection, try to reconnect")
        {
        }
    }

    /// <summary>
    /// This class are used between the symbian class and the M-core. Since we can't refine the error codes for these two windows mobile,
    /// We must include a way to find out if the error came from a symbian class or both symbian and a wm device.
    /// </summary>
    public class ErrorCodes
    {
        /// <summary>
        /// Codes build on one base: the base plus 1, 2 and 3 tell the wrapper families apart. These
        /// are public static fields that other code can change.
        /// </summary>
        public ErrorCodes() { }
        /// <summary>
        /// The base error code to use when WM is the error thrower.
        /// </summary>
        public static int settingExceptionGenericError = -2145910784;
        /// <summary>
        /// This is the base error code for Symbian wrapper classes.
        /// </summary>
        public static int iNetworkExceptionGenericError = settingExceptionGenericError + 1;
        /// <summary>
        /// The derivment of the iNetworkExceptionGenericError-exception.
        /// </summary>
        public static int ProcessExceptionGenericError = settingExceptionGenericError + 2;
        /// <summary>
        /// The derivment of the iNetworkExceptionGenericError-exception.
        /// </summary>
        public static int IApplicationExceptionGenericError = settingExceptionGenericError + 3;
    }

    /// <summary>
    /// Exception that carries an error code as its HResult.
    /// </summary>
    public class WMException : Exception
    {
        /// <summary>
        /// Constructor that takes error code and message string
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="message"></param>
        public WMException(int errorCode, string message) : base(message)
        {
            HResult = errorCode;
        }
    }

    /// <summary>
    /// This class defines a SettingException for the INetwork - interface
    /// </summary>
    public class INetworkException : WMException
    {
        /// <summary>
        /// Constructor that takes message string
        /// </summary>
        /// <param name="message"></param>
        public INetworkException(string message) : base(ErrorCodes.iNetworkExceptionGenericError, message) { }
    }

    /// <summary>
    /// This class defines a SettingException for the process - class
    /// </summary>
    public class ProcessException : WMException
    {
        /// <summary>
        /// Constructor that takes message string
        /// </summary>
        /// <param name="message"></param>
        public ProcessException(string message) : base(ErrorCodes.ProcessExceptionGenericError, message) { }
    }

    /// <summary>
    /// This class defines a SettingException for the IApplication - interface
    /// </summary>
    public class IApplicationException : WMException
    {
        /// <summary>
        /// Constructor that takes message string
        /// </summary>
        /// <param name="message"></param>
        public IApplicationException(string message) : base(ErrorCodes.IApplicationExceptionGenericError, message) { }
    }
}
