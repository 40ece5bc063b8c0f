/*
 * Wraps one connected Android device. It keeps device properties as strings in the base class's
 * property dictionary and handles battery, screen-status and notify-service messages pushed over
 * the connection manager's packet channel. It also sends query packets whose responses update its
 * own state. Both constructors bind the three push handlers, so every instance calls PacketBind on
 * the shared packet object. Many members cast connectionManager.FocusDevice to ConnectedDevice to
 * read its connection mode or data collector, so a ConnectedDevice must be focused when they run.
 * Query methods return the SyncClient from SendPacket and report completion through the caller's
 * handler, passing along the caller's object.
 */
using A;
using System;

using ZALRELIN.Device.Connection;
using ZALRELIN.Device.Android.DataElements;
using ZALRELIN.Device.AndroidConnection;
using ZALRELIN.Device.Android.Protocols.Packets;
using System.Xml;
using ZALRELIN.Device.Android.Connection;
using ZALRELIN.Device.Android.Serialization;
using ZALRELIN.Device.Android.Device;
using ZALRELIN.Device.AndroidDeviceInfo;
using ZALRELIN.Device.Android.LoadPackage;
using ZALRELIN.Device.MediaHandle;
using ZALRELIN.Device.Authorize;
using ZALRELIN.Device.Rabc;

using ZALRELIN.Device.LoadPackage;
using ZALRELIN.Device.Compress;
using ZALRELIN.SystemLog;
using ZALRELIN.Database;
using ZALRELIN.Device.Android.WidgetInfo;
using ZALRELIN.Device.Phone.DataElements;
namespace ZALRELIN.Device.AndroidDevice
{
    /// <summary>
    /// 设备的操作类，主要封装了对设备的各种操作相关的类。
    /// </summary>
    internal class DeviceAccess : AndroidDevice, IAndroidDevice
    {
        /// <summary>
        /// Shared source of the packet sender and the focused device; every query, push
        /// subscription and FocusDevice lookup in this class goes through it.
        /// </summary>
        private ConnectionManager connectionManager;

        /// <summary>
        /// Builds the device from a stored record. The connection mode of the focused device
        /// decides which identity fields are copied from the record: the Wi-Fi address for any mode
        /// other than WiFi, and the IMEI only for USB.
        /// </summary>
        public DeviceAccess(ConnectionManager connectionManager, DeviceRecord pcbDevice)
            : base(pcbDevice)
        {
            this.connectionManager = connectionManager;
            SyncState = SyncStatus.Unkown;
            // The cast throws InvalidCastException if FocusDevice is some other type, so the
            // manager must already have a ConnectedDevice focused when this constructor runs.
            if (((ConnectedDevice)connectionManager.FocusDevice).ConnectionMode != ConnectionMode.WiFi)
            {
                WiFiAddress = pcbDevice.WifiAdd;
                if (((ConnectedDevice)connectionManager.FocusDevice).ConnectionMode == ConnectionMode.USB)
                {
                    IMEI = pcbDevice.IMEI;
                }
            }

            // Binding happens per instance, after the fields above are set; both constructors make
            // the same three PacketBind calls.
            RegisterNotificationHandlers();
        }
        /// <summary>
        /// Builds the device from an extended record, cast to DeviceRecord for the base
        /// constructor; unlike the other constructor it copies no fields by connection mode.
        /// </summary>
        public DeviceAccess(ConnectionManager connectionManager, ExtendedDeviceRecord pcbDevice, string UDID)
            : base((DeviceRecord)pcbDevice)
        {
            this.connectionManager = connectionManager;
            SyncState = SyncStatus.Unkown;
            // SerialNumber takes whatever IMEI holds once the base constructor has run.
            SerialNumber = IMEI;
            RegisterNotificationHandlers();
        }

        /// <summary>
        /// Puts the sync state back to the value the constructors start with; Synchronize moves it
        /// to Syncing and does not reset it itself.
        /// </summary>
        internal void ResetSyncState()
        {
            SyncState = SyncStatus.Unkown;
        }

        /// <summary>
        /// Seeds the property dictionary with an empty string for each listed key, so the setters
        /// below that assign through the indexer replace an existing entry. ICCID is not seeded
        /// here, and its getter falls back to an empty string through TryGetProperty.
        /// </summary>
        protected override void CreateDeviceProperties()
        {
            base.DeviceProperties.Add(DeviceInfoElement.IMEI, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.Brand, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.Model, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.OSVersion, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.BaseBandVersion, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.IMSI, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.RouterMac, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.HostIP, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.Level, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.Channel, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.GoogleRuntime, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.SysPartition, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.ApkRunSupport, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.Phoneroot, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.Apkroot, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.noroot, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.Resolution, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.LargestResolution, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.MACAddress, string.Empty);
            base.DeviceProperties.Add(DeviceInfoElement.CPUFrequency, string.Empty);
        }

        /// <summary>
        /// Binds three push channels on the shared packet object to handlers in this class:
        /// battery, screen status and notify-service state. Each handler receives the raw
        /// XmlElement of the message.
        /// </summary>
        private void RegisterNotificationHandlers()
        {
            // 添加一个对电池状态的监听
            connectionManager.PacketSender.Packet.PacketBind(
                BatteryNotifyMsgBody.e.channel_s_s_s_received,
                new RecivedHandler(OnBatteryRecived));

            connectionManager.PacketSender.Packet.PacketBind(
                ScreenStatusNotifyMsgBody.e.channel_s_s_s_received,
                new RecivedHandler(OnScreenStatusRecived));

            connectionManager.PacketSender.Packet.PacketBind(
                 MGNotifySeviceBody.e.channel_s_s_s_received,
                 new RecivedHandler(OnNotifySeviceRecived));
        }

        /// <summary>
        /// Handles a notify-service push by parsing the element as an MGNotifySeviceBody, storing
        /// its running flag and raising NotifySeviceRuningStausChanged. A null element, a body of
        /// another type or a missing item changes nothing and raises no event.
        /// </summary>
        private void OnNotifySeviceRecived(object sender, XmlElement re)
        {
            if (re == null)
            {
                return;
            }

            MsgResponsePacket mrp = new MsgResponsePacket(re, typeof(MGNotifySeviceBody));

            MGNotifySeviceBody body = mrp.Body as MGNotifySeviceBody;                                     

            if ((body != null) && (body.item != null))
            {
                this.IsNotifySeviceRuning = body.item.isrunning;
                if (this.NotifySeviceRuningStausChanged != null)
                {
                    this.NotifySeviceRuningStausChanged.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Handles a screen-status push by casting the integer screenstate straight to ScreenStatus
        /// and passing it to DeviceScreenStatusChanged. Nothing is stored on this object, so
        /// without subscribers the value is dropped.
        /// </summary>
        private void OnScreenStatusRecived(object sender, XmlElement re)
        {
            if (re == null)
            {
                return;
            }

            MsgResponsePacket mrp = new MsgResponsePacket(re, typeof(ScreenStatusNotifyMsgBody));

            ScreenStatusNotifyMsgBody body = mrp.Body as ScreenStatusNotifyMsgBody;
            
            if (body != null)
            {
                {
                    if (body.item != null)
                    {
                        int screenState = body.item.screenstate;
                        if (this.DeviceScreenStatusChanged != null)
                        {
                            this.DeviceScreenStatusChanged((ZALRELIN.Device.Android.Protocols.Packets.ScreenStatus)screenState);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles a battery push. The power status is stored whenever the body has an item.
        /// BatteryLevel and the battery-state event follow only when the level text parses as an
        /// integer after trailing percent signs are trimmed.
        /// </summary>
        private void OnBatteryRecived(object sender, XmlElement re)
        {
            if (re == null)
            {
                return;
            }

            MsgResponsePacket mrp = new MsgResponsePacket(re, typeof(BatteryNotifyMsgBody));

            BatteryNotifyMsgBody body = mrp.Body as BatteryNotifyMsgBody;

            if ((body != null) && (body.item != null))
            {
                string batteryLevel = body.item.batterylevel;

                // The wire value is shifted down by one before the cast, so batterystatus 1 maps
                // to PowerState value 0 and 3 maps to value 2.
                PowerState batteryStatus = (PowerState)(body.item.batterystatus - 1);
                this.BatteryStatus = batteryStatus;

                if (!string.IsNullOrEmpty(batteryLevel))
                {
                    int nPower;
                    // For example "85%" trims to "85" and gives nPower 85, while BatteryLevel
                    // keeps the original "85%". A level of "85.5%" fails to parse and leaves
                    // BatteryLevel and the event untouched, though BatteryStatus was already set
                    // above.
                    if (int.TryParse(batteryLevel.TrimEnd('%'), out nPower))
                    {
                        this.BatteryLevel = batteryLevel;

                        OnBatteryStateChanged(new BatteryState(
                            (ConnectionState)body.item.batterystate,
                            batteryStatus, nPower));
                    }
                }
            }
        }

        /// <summary>
        /// Starts a full sync by marking the state Syncing and then sending a get packet for the
        /// list of all media. The response note is turned into a whole-megabyte free-space string
        /// by GetFreeSpace, and completion is reported through syncCompleted with o passed along.
        /// </summary>
        public override SyncClient Synchronize(ZALRELIN.Device.SyncCompletedHandler syncCompleted, object o)
        {
            SyncState = SyncStatus.Syncing;
            return connectionManager.PacketSender.SendPacket(
                new IQPacket(IQPacketType.get, new GetAllListQuery(Media.All)),
                new IQResponseEventHandler(
                delegate(string note)
                {
                    return GetFreeSpace(note);
                }), syncCompleted, o);
        }

        #region Private Methods
        /// <summary>
        /// GetFreeSpace
        /// </summary>
        private string GetFreeSpace(string note)
        {
            // Converts bytes to megabytes by integer division with invariant formatting. For
            // example "2GB" becomes 2147483648 bytes and the text "2048", while "512KB" is 524288
            // bytes and rounds down to "0".
            return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo,
              "{0}", GetSizeValue(note) / 1024 / 1024);
        }

        /// <summary>
        /// Parses a size note ending in KB, MB or GB, ignoring case, into bytes using powers of
        /// 1024. The two-letter suffix is cut off and the rest must parse as a whole number, so
        /// "3mb" gives 3145728 and "512 KB" also parses because surrounding spaces are accepted.
        /// "1.5GB", a null or empty note, or any other suffix gives 0.
        /// </summary>
        private long GetSizeValue(string note)
        {
            if (!string.IsNullOrEmpty(note))
            {
                long value;
                if (note.EndsWith("KB", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (long.TryParse(note.Substring(0, note.Length - 2), out value))
                    {
                        return value * 1024;
                    } 
                }
                else if (note.EndsWith("MB", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (long.TryParse(note.Substring(0, note.Length - 2), out value))
                    {
                        return value * 1024 * 1024;
                    }
                }
                else if (note.EndsWith("GB", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (long.TryParse(note.Substring(0, note.Length - 2), out value))
                    {
                        return value * 1024 * 1024 * 1024;
                    }
                }
            }
            return 0;
        }

        #endregion

        #region IAndroidDevice Members

        public GabageInfo GabageInfo
        {
            // Reads GabageInfo from GabageDatabase for the focused device's DataCollector on every
            // access; nothing is cached on this object.
            get { return GabageDatabase.GetGabageDatabase(((ConnectedDevice)this.connectionManager.FocusDevice).DataCollector).GabageInfo; }
        }

        #endregion

        public string DeviceId
        {
            get
            {
                // Comes from the focused device's data collector, not from the record this object
                // was built with.
                return ((ConnectedDevice)this.connectionManager.FocusDevice).DataCollector.DeviceId;
            }
        }

        public override string CustomName
        {
            get
            {
                return base.CustomName;
            }
            set
            {
                // In WiFi mode the new name is also written into the matching DeviceNameRecord of
                // the owner's GabageInfo device list, found by device id. If the collector is not
                // a WifiDeviceRecord, or the info or the name record is null, that step is
                // skipped; the base name is set in every mode.
                if (((ConnectedDevice)connectionManager.FocusDevice).ConnectionMode == ConnectionMode.WiFi)
                {
                    WifiDeviceRecord record = ((ConnectedDevice)connectionManager.FocusDevice).DataCollector as WifiDeviceRecord;
                    if (record != null)
                    {
                        GabageInfo info = record.Owner.GabageInfo;
                        if (info != null)
                        {
                            DeviceNameRecord nameRecord = DeviceNameRecord.Find(info.Devices, ((DeviceRecord)record).DeviceId);
                            if (nameRecord != null)
                            {
                                nameRecord.Name = value;
                            }
                        }
                    }
                }
                base.CustomName = value;
            }
        }

        public int OSMajorVersion
        {
            get
            {
                return base.OSVersionNumber.Major;
            }
        }

        public int OSMinorVersion
        {
            get
            {
                return base.OSVersionNumber.Minor;
            }
        }

        /// <summary>
        /// Maps the OS major and minor version numbers to a release name. For example, major 2 with
        /// minor 3 or higher gives Gingerbread, 4.1 to 4.3 give JellyBean, any 4.x above 4.3 gives
        /// KitKat, and majors above 6 give Unknown.
        /// </summary>
        public AndroidRelease Release
        {
            get
            {
                AndroidRelease release;
                int minor = OSMinorVersion;
                switch (OSMajorVersion)
                {
                    case 0:
                        release = AndroidRelease.Froyo;
                        break;
                    case 1:
                        switch (minor)
                        {
                            case 5:
                                release = AndroidRelease.Cupcake;
                                break;
                            case 6:
                                release = AndroidRelease.Donut;
                                break;
                            default:
                                release = AndroidRelease.Early;
                                break;
                        }
                        break;
                    case 2:
                        switch (minor)
                        {
                            case 0:
                            case 1:
                                release = AndroidRelease.Eclair;
                                break;
                            case 2:
                                release = AndroidRelease.Froyo;
                                break;
                            default:
                                release = AndroidRelease.Gingerbread;
                                break;
                        }
                        break;
                    case 3:
                        release = AndroidRelease.Honeycomb;
                        break;
                    case 4:
                        switch (minor)
                        {
                            case 0:
                                release = AndroidRelease.IceCreamSandwich;
                                break;
                            case 1:
                            case 2:
                            case 3:
                                release = AndroidRelease.JellyBean;
                                break;
                            default:
                                release = AndroidRelease.KitKat;
                                break;
                        }
                        break;
                    case 5:
                        release = AndroidRelease.Lollipop;
                        break;
                    case 6:
                        release = AndroidRelease.Marshmallow;
                        break;
                    default:
                        release = AndroidRelease.Unknown;
                        break;
                }
                return release;
            }
            // Writes a representative version string for the release, such as "4.1" for JellyBean.
            // Early, Unknown and any other value leave OSVersion as it was.
            internal set
            {
                switch (value)
                {
                    case AndroidRelease.Cupcake:
                        base.OSVersion = "1.5";
                        break;
                    case AndroidRelease.Donut:
                        base.OSVersion = "1.6";
                        break;
                    case AndroidRelease.Eclair:
                        base.OSVersion = "2.1";
                        break;
                    case AndroidRelease.Froyo:
                        base.OSVersion = "2.2";
                        break;
                    case AndroidRelease.Gingerbread:
                        base.OSVersion = "2.3";
                        break;
                    case AndroidRelease.Honeycomb:
                        base.OSVersion = "3.0";
                        break;
                    case AndroidRelease.IceCreamSandwich:
                        base.OSVersion = "4.0";
                        break;
                    case AndroidRelease.JellyBean:
                        base.OSVersion = "4.1";
                        break;
                    case AndroidRelease.KitKat:
                        base.OSVersion = "4.4";
                        break;
                    case AndroidRelease.Lollipop:
                        base.OSVersion = "5.0";
                        break;
                    case AndroidRelease.Marshmallow:
                        base.OSVersion = "6.0";
                        break;
                }
            }
        }

        public string GoogleAccount { get; set; }

        /// <summary>
        /// ICCID, IMSI, RouterMac, HostLanAddr and MacAddress all read from the base property
        /// dictionary with an empty-string default and write through its indexer.
        /// </summary>
        public string ICCID
        {
            get
            {
                return base.TryGetProperty(DeviceInfoElement.ICCID, string.Empty);
            }
            set { base.DeviceProperties[DeviceInfoElement.ICCID] = value; }
        }

        public string IMSI
        {
            get
            {
                return base.TryGetProperty(DeviceInfoElement.IMSI, string.Empty);
            }
            set { base.DeviceProperties[DeviceInfoElement.IMSI] = value; }
        }

        public string RouterMac
        {
            get
            {
                return base.TryGetProperty(DeviceInfoElement.RouterMac, string.Empty);
            }

            set { base.DeviceProperties[DeviceInfoElement.RouterMac] = value; }
        }

        public string HostLanAddr
        {
            get
            {
                // Stored under the HostIP key, not a key named after this property.
                return base.TryGetProperty(DeviceInfoElement.HostIP, string.Empty);
            }
            set { base.DeviceProperties[DeviceInfoElement.HostIP] = value; }
        }

        public string MacAddress
        {
            get
            {
                return base.TryGetProperty(DeviceInfoElement.MACAddress, string.Empty);
            }
            set { base.DeviceProperties[DeviceInfoElement.MACAddress] = value; }
        }

        /// <summary>
        /// 是否需要获取手机的root的权限
        /// </summary>
        public bool Haspermanent { get; private set; }


        public ZALRELIN.Device.Android.Protocols.Packets.ScreenRotation ScreenRotation { get; private set; }
        /// <summary>
        /// 判断服务是否在运行。
        /// </summary>
        public bool IsNotifySeviceRuning { get; private set; }

        /// <summary>
        /// Raised from OnScreenStatusRecived with the pushed screen state.
        /// </summary>
        public  event ScreenStatusHandler DeviceScreenStatusChanged;

        /// <summary>
        /// 获取屏幕方向
        /// </summary>
        public  SyncClient IsHasScreenRotationnAuthority(SyncCompletedHandler reCompleted, object o)
        {
            // Sends a screen device-info query. GetScreenRotator stores the reported rotation, and
            // reCompleted receives completion along with o.
            return connectionManager.PacketSender.SendPacket(
                new IQPacket(IQPacketType.get, new DeviceInfoQuery(MediaAction.screen)),
                 new IQResponseEventHandler(GetScreenRotator), reCompleted, o);

        }

        /// <summary>
        /// Updates ScreenRotation only for a response state that carries a screenRotation element;
        /// any other state keeps the previous value. The rotation integer is cast directly to
        /// ScreenRotation.
        /// </summary>
        private void GetScreenRotator(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                DeviceScreenRotation ds = e.GetResponse<DeviceScreenRotation>();
                if (ds != null && ds.screenRotation != null)
                {
                    this.ScreenRotation = (ZALRELIN.Device.Android.Protocols.Packets.ScreenRotation)ds.screenRotation.rotation;
                 }
            }
        }

        /// <summary>
        /// 判断服务状态
        /// </summary>
        public  SyncClient IsHasMobileCMCCAuthority(SyncCompletedHandler reCompleted, object o)
        {
            // Queries whether the notify service is running; GetNotifyState stores the answer.
            return connectionManager.PacketSender.SendPacket(
                new IQPacket(IQPacketType.get, new NotifyQuery(NotifyAction.isrunning)),
                 new IQResponseEventHandler(GetNotifyState), reCompleted, o);
        }


        /// <summary>
        /// Sets IsNotifySeviceRuning from a successful response, but unlike the push handler it
        /// raises no NotifySeviceRuningStausChanged event.
        /// </summary>
        private void GetNotifyState(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                NotifyResponse notires = e.GetResponse<NotifyResponse>();
                if (notires != null)
                {
                    this.IsNotifySeviceRuning = notires.isrunning;
                }
            }
        }

        public SyncClient IsHasAppInJump(SyncCompletedHandler reCompleted, object o)
        {
            // Sends an appjump notify query with no response handler, so this object keeps nothing
            // from the reply; only reCompleted learns the outcome.
            return connectionManager.PacketSender.SendPacket(
                new IQPacket(IQPacketType.get, new NotifyQuery(NotifyAction.appjump)),
                null, reCompleted, o);
        }

        /// <summary>
        /// Raised by OnNotifySeviceRecived after IsNotifySeviceRuning has been updated from a push.
        /// </summary>
        public event EventHandler NotifySeviceRuningStausChanged;

        /// <summary>
        /// Explicit interface implementation that exposes the base HasRoot through IAndroidDevice.
        /// </summary>
        bool IAndroidDevice.HasRoot
        {
            get
            {
                return base.HasRoot;
            }
        }
    }//end DeviceAccess
}
