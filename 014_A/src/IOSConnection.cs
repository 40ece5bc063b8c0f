/*
 * Connects to iOS devices and USB mass-storage nodes, and reads its text from a resource decoded
 * at startup. AppleDeviceConnection classifies its node from a numeric value on the info's FY. LL
 * builds a status flag set from driver-node and Windows service state, and EnsureDriver brings a
 * driver service up through Windows services or DeviceManager (TBL). QL then waits for the device
 * by UDID and runs a ConnectTask, which starts a lockdown session or validates pairing, reacts to
 * named error codes by pairing or posting prompts, and refreshes cached device fields through
 * AppleDeviceConnection.OB. UUB carries out power actions, and MassStorageConnection restarts a
 * moved mass-storage child and waits for its node to start. Literal strings come from
 * ConnectionStringTable, which ConnectionResourceDecoder fills once by optionally DES-decrypting
 * and inflating a manifest resource.
 */
#pragma warning disable 1591

using ZALRELIN.Device;
using ZALRELIN.Device.Connection;
using ZALRELIN.Device.IOS.Interop;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Serialization;
using JVL = ZALRELIN.Device.IOS.Protocols.AMDevice;
using MBL = ZALRELIN.Device.IOS.Protocols.LockdownErrorCode;
using POL = ZALRELIN.Device.IOS.Protocols.Session;
using VOL = ZALRELIN.Device.IOS.Protocols.Service;
using FRX = ZALRELIN.Serialization.NSDictionary;
using TBL = A.DeviceManager;
using VDL = ZALRELIN.Device.IOS.Interop.AppleMobileDevice;
using CBB = ZALRELIN.Device.Interop.IUSBIOInterface;

namespace A
{
    /// <summary>
    /// The private fields share state between LL, EnsureDriver, QL and the connect task: which
    /// service names to try first, whether the driver path came up fully, and whether a forced
    /// restart has already succeeded.
    /// </summary>
    internal class AppleDeviceConnection : NDB, RUQ, LDV, TUQ, MUQ, AUQ
    {
        /// <summary>
        /// Created once in the constructor from the info's PY and disposed by IL(true); ConnectTask
        /// and UUB reach it through the BB property.
        /// </summary>
        private JVL device;
        /// <summary>
        /// Set true by CheckService whenever a service passes its checks, and overwritten at the
        /// end of EnsureDriver with DeviceManager's availability; QL forces a driver restart only
        /// while it is true.
        /// </summary>
        private bool serviceReady;
        /// <summary>
        /// Passed by ref to TBL.QueryStatus; EnsureDriver overwrites it with TBL.ServiceStatus,
        /// then with YBL.AMDS or YBL.AMRP depending on which start path succeeded.
        /// </summary>
        private YBL driverKind;
        /// <summary>
        /// True only when the last LL() result inside EnsureDriver had its four lowest bits all
        /// set.
        /// </summary>
        private bool fullyReady;
        /// <summary>
        /// Private and only ever set to true, after a forced restart task succeeds, so QL stops
        /// requesting forced restarts once one has worked.
        /// </summary>
        private bool driverRestarted;
        private const string AppleMobileDeviceName = "Apple Mobile Device";
        private const string AppleMobileDeviceServiceName = "Apple Mobile Device Service";
        /// <summary>
        /// Tried before secondaryServiceName by RestartDriverService and RestartAlternateDriver; LL
        /// may replace both names from the string table and swaps them when only the secondary
        /// passes CheckService.
        /// </summary>
        private string primaryServiceName;
        private string secondaryServiceName;

        /// <summary>
        /// Written from its callers and 002's USB connections (the first commit has none): the
        /// connection of an iOS device node; its device is the readable AMDevice of the node's
        /// serial number (the UDID), watched for arrival and removal. The service names start as
        /// the driver's two Windows services.
        /// </summary>
        public AppleDeviceConnection(LPB info) : base(info)
        {
            // The defaults pair the service name first and the device name second; LL can swap or
            // replace them later.
            this.primaryServiceName = AppleMobileDeviceServiceName;
            this.secondaryServiceName = AppleMobileDeviceName;
            // Must run before anything reads GY, because it sets GY and BE on the info object from
            // its FY value.
            DetectDeviceMode(info);
            this.device = new JVL(((WOB)info).PY);
            // Only Arrived is subscribed; OnDeviceChanged tells arrival from removal by
            // args.Device.IsArrived.
            this.device.Arrived += OnDeviceChanged;
        }

        /// <summary>
        /// Releases the device object only on explicit disposal, then lets the base class finish
        /// its own cleanup.
        /// </summary>
        protected override void IL(bool disposing)
        {
            if (disposing)
            {
                this.device.Dispose();
            }
            base.IL(disposing);
        }

        /// <summary>
        /// Maps DW of info.FY to a mode: 4642 or 4647 give ZOB.usbmuxd, 4736 to 4739 give ZOB.AMDS,
        /// and any other value gives ZOB.none. When FY is null, GY is left untouched.
        /// </summary>
        private void DetectDeviceMode(LPB info)
        {
            QueryDeviceMgr usbDevice = info.FY;
            if ((object)usbDevice != null)
            {
                switch (usbDevice.DW)
                {
                    case 4642:
                    case 4647:
                        ((WOB)info).GY = ZOB.usbmuxd;
                        break;
                    case 4736:
                    case 4737:
                    case 4738:
                    case 4739:
                        ((WOB)info).GY = ZOB.AMDS;
                        break;
                    default:
                        ((WOB)info).GY = ZOB.none;
                        break;
                }
            }
            // Only a classified node has its NL text parsed; BE receives the parsed id, which is 0
            // when no token matched, and the parsed name is discarded.
            if ((object)usbDevice != null && ((WOB)info).GY != ZOB.none)
            {
                ulong deviceId;
                string deviceName;
                ParseDeviceIdentifier(usbDevice.NL, out deviceId, out deviceName);
                info.BE = deviceId;
            }
        }

        /// <summary>
        /// Splits the text on single spaces and checks each token, ignoring case, against the
        /// prefix strings at table offsets 1 and 12. The remainder of an id token is parsed as hex,
        /// so the prefix followed by 1F gives 31. A later matching token overwrites an earlier one.
        /// </summary>
        private void ParseDeviceIdentifier(string text, out ulong id, out string name)
        {
            // Defaults for the case where no token matches: id 0 and an empty name.
            id = 0ul;
            name = global::System.String.Empty;
            string source = text;
            char[] separators = CharBuffer.Create(1);
            separators[0] = ' ';
            string[] parts = source.Split(separators);
            string part;
            string[] items = parts;
            int index = 0;
            while (index < ConnectionStringArrayLength.Count(items))
            {
                part = items[index];
                if (part.StartsWith(ConnectionStringTable.Get(1), global::System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // On a failed parse, TryParse writes 0 to id, which also discards any id
                    // parsed from an earlier token.
                    bool parsed = global::System.UInt64.TryParse(part.Substring(ConnectionStringTable.Get(1).Length), global::System.Globalization.NumberStyles.HexNumber, (global::System.IFormatProvider)global::System.Globalization.CultureInfo.InvariantCulture, out id);
                }
                else if (part.StartsWith(ConnectionStringTable.Get(12), global::System.StringComparison.InvariantCultureIgnoreCase))
                {
                    string value = part.Substring(ConnectionStringTable.Get(1).Length);
                    char[] openBracket = CharBuffer.Create(1);
                    openBracket[0] = '[';
                    // Leading '[' and trailing ']' characters are trimmed, so a bracketed value
                    // yields its inner text.
                    string trimmed = value.TrimStart(openBracket);
                    char[] closeBracket = CharBuffer.Create(1);
                    closeBracket[0] = ']';
                    name = trimmed.TrimEnd(closeBracket);
                }
                index++;
            }
        }

        /// <summary>
        /// On arrival, calls base.FW and then, only for unclassified nodes whose info loads,
        /// refreshes cached fields through OB. OB does its work only when the task it receives is
        /// null or has KB set.
        /// </summary>
        private void OnDeviceChanged(object sender, DeviceArriveEventArgs args)
        {
            if (args.Device.IsArrived)
            {
                base.FW();
                AMDeviceInfo connection = this.device.Info;
                if (((WOB)DB).GY == ZOB.none)
                {
                    if (connection.Load())
                    {
                        OB(DefaultTask.Value);
                    }
                }
            }
            else if (base.VQ)
            {
                base.SQ = YUQ.FEN;
                this.AW(global::System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Always returns true; ConnectTask uses its result as the final connected value after a
        /// refresh.
        /// </summary>
        internal bool CompleteRefresh()
        {
            bool completed = true;
            return completed;
        }

        /// <summary>
        /// When NQ is not GUQ.FEN, returns all four flags at once. Otherwise it starts from FEN and
        /// adds KEN when JEN.LL is false, or when the node from DB.UY() (or, if that is null and
        /// the node is classified, DB.FY) is in a usable status. MEN and OEN are always added, and
        /// service probing may reorder the service names.
        /// </summary>
        public override CUQ LL()
        {
            if (base.NQ == GUQ.FEN)
            {
                CUQ status = CUQ.FEN;
                if (JEN.LL)
                {
                    GOB driverNode = DB.UY();
                    if ((object)driverNode != null)
                    {
                        global::ZALRELIN.Device.DeviceNodeStatus nodeStatus = driverNode.PW;
                        // Five statuses withhold KEN; every other status, including ones not
                        // listed here, counts as usable.
                        if (nodeStatus != global::ZALRELIN.Device.DeviceNodeStatus.Reinstall &&
                            nodeStatus != global::ZALRELIN.Device.DeviceNodeStatus.NotConfigured &&
                            nodeStatus != global::ZALRELIN.Device.DeviceNodeStatus.FailedInstall &&
                            nodeStatus != global::ZALRELIN.Device.DeviceNodeStatus.UnsignedDriver &&
                            nodeStatus != global::ZALRELIN.Device.DeviceNodeStatus.FailedDriverEntry)
                        {
                            status = status | CUQ.KEN;
                        }
                    }
                    else if (((WOB)DB).GY != ZOB.none)
                    {
                        QueryDeviceMgr usbDevice = DB.FY;
                        if ((object)usbDevice != null)
                        {
                            global::ZALRELIN.Device.DeviceNodeStatus usbStatus = DB.FY.PW;
                            if (usbStatus != global::ZALRELIN.Device.DeviceNodeStatus.Reinstall &&
                                usbStatus != global::ZALRELIN.Device.DeviceNodeStatus.NotConfigured &&
                                usbStatus != global::ZALRELIN.Device.DeviceNodeStatus.FailedInstall &&
                                usbStatus != global::ZALRELIN.Device.DeviceNodeStatus.UnsignedDriver &&
                                usbStatus != global::ZALRELIN.Device.DeviceNodeStatus.FailedDriverEntry)
                            {
                                status = status | CUQ.KEN;
                            }
                        }
                    }
                }
                else
                {
                    status = status | CUQ.KEN;
                }
                // iTunes 12.1 or later, including 12.1.0, switches both names to table strings 23
                // and 78; for example, 12.0.1 compares lower and keeps the defaults.
                if (VDL.iTunesVersion.CompareTo(new global::System.Version(12, 1)) >= 0)
                {
                    primaryServiceName = ConnectionStringTable.Get(23);
                    secondaryServiceName = ConnectionStringTable.Get(78);
                }
                // MEN is added here unconditionally, so the MEN that CheckService adds does not
                // change the returned flags.
                status = status | CUQ.MEN;
                // Services are probed only when TBL.QueryStatus fails; its driverKind update stays
                // in the field either way.
                if (!TBL.QueryStatus((GJN)null, ref driverKind))
                {
                    if (!CheckService(primaryServiceName, ref status))
                    {
                        if (CheckService(secondaryServiceName, ref status))
                        {
                            // The swap makes RestartDriverService and RestartAlternateDriver try
                            // the service that just passed the check first on later calls.
                            string previous = primaryServiceName;
                            primaryServiceName = secondaryServiceName;
                            secondaryServiceName = previous;
                        }
                    }
                }
                status = status | CUQ.OEN;
                // The final flag set is recorded as its string form under ConnectionState before
                // it is returned.
                ConnectionDataCollector.Add(this, ConnectionDataCollectorKeys.ConnectionState, status.ToString());
                return status;
            }
            return CUQ.KEN | CUQ.FEN | CUQ.MEN | CUQ.OEN;
        }

        /// <summary>
        /// Runs CheckService with a throwaway status, so only the boolean result and the
        /// serviceReady side effect remain.
        /// </summary>
        private bool IsServiceAvailable(string serviceName)
        {
            CUQ status = CUQ.none;
            return CheckService(serviceName, ref status);
        }

        /// <summary>
        /// Returns true only when JEN.LL is true, the start type is neither Disabled nor BootStart,
        /// and reading the controller's Status does not throw. Reading Status throws for a service
        /// that does not exist, and the catch turns that, like any other exception, into false.
        /// </summary>
        private bool CheckService(string serviceName, ref CUQ status)
        {
            if (JEN.LL)
            {
                try
                {
                    IxvonoDriverStartType startMode = DeviceServiceHelper.GetServiceStartType(serviceName);
                    if (startMode != IxvonoDriverStartType.Disabled)
                    {
                        if (startMode != IxvonoDriverStartType.BootStart)
                        {
                            global::System.ServiceProcess.ServiceController controller = new global::System.ServiceProcess.ServiceController(serviceName);
                            global::System.ServiceProcess.ServiceControllerStatus controllerStatus = controller.Status;
                            status = status | CUQ.MEN;
                            serviceReady = true;
                            return true;
                        }
                    }
                }
                catch (global::System.Exception)
                {
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the base step first, then EnsureDriver without a forced restart; the caller gets
        /// EnsureDriver's result.
        /// </summary>
        public override bool WL(GJN task, bool force)
        {
            base.WL(task, force);
            return EnsureDriver(task, false);
        }

        /// <summary>
        /// Tries up to three routes in order: DeviceManager availability, starting a Windows
        /// service, then stopping a service and calling TBL.StartService. After any success it
        /// re-reads LL, may start a driver-restart task, and takes its final answer from a fresh
        /// availability check.
        /// </summary>
        private bool EnsureDriver(GJN task, bool forceRestart)
        {
            bool serviceRestarted = false;
            bool loaded = TBL.IsServiceAvailable();
            // ServiceStatus is read even when the service is already available, so driverKind
            // reflects DeviceManager's own view on that path.
            driverKind = TBL.ServiceStatus;
            if (!loaded)
            {
                // Starts the primary or secondary Windows service; on success it queries
                // DeviceManager with driverKind set to AMDS.
                loaded = RestartDriverService(task, out serviceRestarted);
                if (loaded)
                {
                    driverKind = YBL.AMDS;
                    loaded = TBL.QueryStatus(task, ref driverKind);
                }
            }
            if (!loaded)
            {
                // Stops whichever named service passes CheckService first and ignores the result,
                // then asks DeviceManager to start its own service; success marks driverKind as
                // AMRP.
                RestartAlternateDriver(task);
                loaded = TBL.StartService(task, out serviceRestarted);
                if (loaded)
                {
                    driverKind = YBL.AMRP;
                }
            }
            if (loaded)
            {
                // Requires the four lowest flag bits together; for example, a value of 11 masks to
                // 11 and leaves fullyReady false.
                this.fullyReady = ((int)LL() & 15) == 15;
                if (!((XJN)task).ZL && this.fullyReady)
                {
                    // && binds tighter than ||, so this reads as (serviceRestarted and AMDS) or
                    // forceRestart.
                    if (serviceRestarted && driverKind == YBL.AMDS || forceRestart)
                    {
                        bool reset = TBL.Start();
                        // TBL.Start's result is not used; driverRestarted depends only on whether
                        // the task from base.OB(true) completes through task.NB.
                        if (task.NB((XJN)base.OB(true), 0d))
                        {
                            driverRestarted = true;
                        }
                    }
                }
                // The returned value is a fresh availability check, not the result of the earlier
                // steps, and serviceReady mirrors it.
                loaded = TBL.IsServiceAvailable();
                serviceReady = loaded;
            }
            return loaded;
        }

        /// <summary>
        /// Checks ZL after each long step, so a cancelled task returns false before waiting on the
        /// device.
        /// </summary>
        protected override bool QL(GJN task, KUQ mode, SDB options)
        {
            if (((XJN)task).ZL)
            {
                return false;
            }
            base.PB(task, -1);
            if (((XJN)task).ZL)
            {
                return false;
            }
            EnsureDriver(task, false);
            if (((XJN)task).ZL)
            {
                return false;
            }
            bool connected = false;
            ZOB deviceMode = ((WOB)DB).GY;
            // Classified nodes (usbmuxd or AMDS) are not connected here: SQ becomes bsy and the
            // method returns false.
            if (deviceMode == ZOB.usbmuxd || deviceMode == ZOB.AMDS)
            {
                base.SQ = YUQ.bsy;
                return false;
            }
            // Each wait round on the device lasts 30000 before EnsureDriver is retried.
            int timeout = 30000;
            GOB driverNode = DB.AU();
            if ((object)driverNode != null)
            {
                if (driverNode.PW == global::ZALRELIN.Device.DeviceNodeStatus.Started)
                {
                    timeout = 30000;
                }
            }
            // Waits by UDID in rounds. Between failed rounds it calls EnsureDriver, forcing a
            // restart only if none has succeeded yet, the DB.AU() node is Started, serviceReady
            // and fullyReady are set, and SQ is not mre. The using block disposes the wait task on
            // every exit.
            using (XJN syncTask = TBL.WaitForDevice(this.device.UDID, (global::ZALRELIN.Device.SyncCompletedHandler)null, SyncState.Value))
            {
                while (!((XJN)task).ZL && !(connected = task.BB(syncTask, timeout, 0.0d)))
                {
                    bool restart = !((XJN)task).ZL && !this.driverRestarted && (object)driverNode != null && driverNode.PW == global::ZALRELIN.Device.DeviceNodeStatus.Started && serviceReady && this.fullyReady && !(base.SQ == YUQ.mre);
                    EnsureDriver(task, restart);
                }
            }
            if (connected)
            {
                // Once the device is seen, a ConnectTask performs the session and pairing work,
                // and its completion result becomes the return value.
                ConnectTask connectTask = new ConnectTask(this, mode, options);
                connected = task.NB((XJN)connectTask);
            }
            return connected;
        }

        /// <summary>
        /// Refreshes cached device fields on the info object. JU runs before the reads and AU in
        /// finally, so AU runs even if a read throws. The name and product type are overwritten
        /// only when non-empty, so earlier values survive empty reads; HY and JY are always
        /// replaced.
        /// </summary>
        public void OB(GJN task)
        {
            if ((object)task == null || ((XJN)task).KB)
            {
                AMDeviceInfo connection = this.device.Info;
                ((WOB)DB).JU();
                try
                {
                    string deviceName = connection.DeviceName;
                    if (!string.IsNullOrEmpty(deviceName))
                    {
                        ((WOB)DB).MY = deviceName;
                    }
                    string identifier = this.device.Info.ProductType;
                    if (!string.IsNullOrEmpty(identifier))
                    {
                        ((WOB)DB).XY = identifier;
                    }
                    ((WOB)DB).HY = connection.GetImagePaths(((WOB)DB).TY);
                    ((WOB)DB).JY = connection.ProductVersion;
                    bool refreshed = CompleteRefresh();
                }
                finally
                {
                    ((WOB)DB).AU();
                }
            }
        }

        /// <summary>
        /// Pairs the device with the prompt flag set.
        /// </summary>
        protected override bool OL(GJN task, object state)
        {
            return PairDevice(task, true);
        }

        /// <summary>
        /// Tries the primary service and falls back to the secondary only if the first did not
        /// start. restarted holds the out value from the last StartServiceAsync call made.
        /// IsServiceAvailable also sets serviceReady as a side effect.
        /// </summary>
        private bool RestartDriverService(GJN task, out bool restarted)
        {
            bool started = false;
            restarted = false;
            if (IsServiceAvailable(primaryServiceName))
            {
                started = task.NB(DeviceServiceHelper.StartServiceAsync(primaryServiceName, out restarted), 0.0d);
            }
            if (!started && IsServiceAvailable(secondaryServiceName))
            {
                started = task.NB(DeviceServiceHelper.StartServiceAsync(secondaryServiceName, out restarted), 0.0d);
            }
            return started;
        }

        /// <summary>
        /// Same order and fallback as RestartDriverService, but it calls StopServiceAsync;
        /// EnsureDriver ignores the result.
        /// </summary>
        private bool RestartAlternateDriver(GJN task)
        {
            bool started = false;
            bool restarted = default(bool);
            if (IsServiceAvailable(primaryServiceName))
            {
                started = task.NB(DeviceServiceHelper.StopServiceAsync(primaryServiceName, out restarted), 0.0d);
            }
            if (!started)
            {
                if (IsServiceAvailable(secondaryServiceName))
                {
                    started = task.NB(DeviceServiceHelper.StopServiceAsync(secondaryServiceName, out restarted), 0.0d);
                }
            }
            return started;
        }

        /// <summary>
        /// Disconnects the device when there is one, discards the result code, and then defers to
        /// the base close.
        /// </summary>
        protected override bool BL(GJN task, object state)
        {
            JVL current = this.device;
            if ((object)current != null)
            {
                MBL closeResult = current.DisConnect();
            }
            return base.BL(task, state);
        }

        private void StartDeviceSession()
        {
            this.device.StartSession();
        }

        protected override bool PL(GJN task, UOB state)
        {
            bool result = base.PL(task, state);
            return result;
        }

        /// <summary>
        /// Runs the UUB power task only when base.OB accepts the action; otherwise it returns false
        /// without contacting the device.
        /// </summary>
        protected override bool VL(GJN task, LDB action)
        {
            if (base.OB(action))
            {
                AppleDeviceConnection.UUB powerTask = new UUB(this, action);
                return task.NB((XJN)powerTask, 1.0d);
            }
            return false;
        }

        /// <summary>
        /// Forwards to base.NL; OL, StartSession, HandleResult and WaitForDriver all pair through
        /// here.
        /// </summary>
        internal bool PairDevice(GJN task, bool prompt)
        {
            return base.NL(task, prompt);
        }

        public JVL BB
        {
            get { return this.device; }
        }

        /// <summary>
        /// Hides the base DB by casting it to LPB; a base value of another type makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public LPB DB
        {
            get { return DeviceInfoConverter.From(base.DB); }
        }

        /// <summary>
        /// A task that performs one power action on the owner's device, with the route chosen by
        /// the owner's GY.
        /// </summary>
        public class UUB : YMN
        {
            private AppleDeviceConnection owner;
            private LDB action;

            public UUB(AppleDeviceConnection owner, LDB action)
            {
                this.owner = owner;
                this.action = action;
            }

            /// <summary>
            /// If the owner's GW rejects the action, calls base.DB and returns false. Unclassified
            /// nodes use device services, AMDS nodes use the recovery-mode interop calls, and
            /// usbmuxd nodes throw.
            /// </summary>
            protected override bool I(object state)
            {
                FRX reply = null;
                bool result = false;
                LPB info = this.owner.DB;
                if (((LUQ)this.owner).GW(this.action))
                {
                    ZOB deviceMode = ((WOB)info).GY;
                    switch (deviceMode)
                    {
                        // Acts only while the device is present. Extra asks a new session's client
                        // to enter recovery and returns true only on MBL.Success; the session is
                        // disposed by using.
                        case ZOB.none:
                            {
                                JVL device = this.owner.BB;
                                if (device.IsArrived)
                                {
                                    if (this.action == LDB.Extra)
                                    {
                                        using (POL session = device.NewSession)
                                        {
                                            result = session.Client.EnterRecovery() == MBL.Success;
                                        }
                                        return result;
                                    }
                                    // ForceReboot opens the service named by table string 117 and
                                    // sends one XML property-list request built from table
                                    // strings.
                                    if (this.action == LDB.ForceReboot)
                                    {
                                        using (VOL service = new VOL(device, ConnectionStringTable.Get(117)))
                                        {
                                            if (service.Start())
                                            {
                                                FRX request = new FRX();
                                                if (this.action == LDB.ForceReboot)
                                                {
                                                    request.Add(ConnectionStringTable.Get(186), ConnectionStringTable.Get(201));
                                                }
                                                else
                                                {
                                                    request.Add(ConnectionStringTable.Get(186), ConnectionStringTable.Get(216));
                                                }
                                                result = service.SendPacket(request, NSPropertyListFormat.Xml);
                                                if (result)
                                                {
                                                    // If a reply arrives, success additionally requires
                                                    // the value under key 233 to equal string 246; if no
                                                    // reply arrives, the successful send alone keeps
                                                    // result true.
                                                    if (service.ReceivePacket(out reply))
                                                    {
                                                        result = (object)reply != null && TextCompare.AreEqual(reply.TryGetValue<string>(ConnectionStringTable.Get(233), null), ConnectionStringTable.Get(246));
                                                    }
                                                    if (result)
                                                    {
                                                        // The owner is told the device is rebooting; that
                                                        // call's return value is discarded.
                                                        bool notified = ((LUQ)this.owner).PL((GJN)this, UOB.Rebooting);
                                                    }
                                                    if (this.action == LDB.ForceReboot)
                                                    {
                                                        // Waits up to 120 rounds of 500, about 60 seconds,
                                                        // for the device to disappear, and stops early on
                                                        // ZL; the loop does not change result.
                                                        int attempt = 0;
                                                        while (!base.ZL && device.IsArrived && attempt < 120)
                                                        {
                                                            base.TB(500);
                                                            attempt++;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case ZOB.usbmuxd:
                            // usbmuxd nodes do not support this path; the exception carries table
                            // string 261 and code 0.
                            throw new DeviceInfoException(ConnectionStringTable.Get(261), 0);
                        case ZOB.AMDS:
                            // AMDS ForceReboot opens the recovery-mode device at FY.YL, enables
                            // auto-boot, and reboots only if that succeeded. The handle is closed
                            // whatever the result, and any other action returns false.
                            if (this.action == LDB.ForceReboot)
                            {
                                string location = this.owner.DB.FY.YL;
                                CBB recoveryDevice = VDL.OpenRecoveryModeDevice(location);
                                if ((object)recoveryDevice != null)
                                {
                                    result = VDL.AMRecoveryModeDeviceSetAutoBoot(recoveryDevice, true);
                                    if (result)
                                    {
                                        result = VDL.AMRecoveryModeDeviceReboot(recoveryDevice);
                                    }
                                    VDL.CloseRecoveryModeDevice(recoveryDevice);
                                }
                            }
                            return result;
                    }
                }
                else
                {
                    base.DB();
                }
                return result;
            }
        }
    }

    internal class MassStorageConnection : NDB
    {
        public MassStorageConnection(LPB info) : base(info)
        {
        }

        /// <summary>
        /// In FEN state, FEN is added only when DB.UY() returns a node, and KEN only when both FY
        /// and that node are Started. Outside FEN state, all four flags are returned.
        /// </summary>
        public override CUQ LL()
        {
            if (base.NQ == GUQ.FEN)
            {
                CUQ status = CUQ.none;
                GOB driverNode = base.DB.UY();
                if ((object)driverNode != null)
                {
                    status = status | CUQ.FEN;
                    if (base.DB.FY.PW == global::ZALRELIN.Device.DeviceNodeStatus.Started &&
                        driverNode.PW == global::ZALRELIN.Device.DeviceNodeStatus.Started)
                    {
                        status = status | CUQ.KEN;
                    }
                }
                status = status | CUQ.MEN;
                status = status | CUQ.OEN;
                return status;
            }
            return CUQ.KEN | CUQ.FEN | CUQ.MEN | CUQ.OEN;
        }

        /// <summary>
        /// Returns true only for the exact triple WW 8, QW 6 and BW 80; for example, BW 81 gives
        /// false.
        /// </summary>
        public bool OB(GOB node)
        {
            bool isMassStorage;
            if (node.WW == 8 && node.QW == 6)
            {
                isMassStorage = node.BW == 80;
            }
            else
            {
                isMassStorage = false;
            }
            return isMassStorage;
        }

        /// <summary>
        /// Logs the name, then kills every running process with that name by id and logs each one;
        /// when no process has the name, only the first log line is written.
        /// </summary>
        public void OB(string processName)
        {
            JKN.I(TextJoin.Concat(ConnectionStringTable.Get(326), processName), MKN.T_INFORMATION);

            global::System.Diagnostics.Process[] processes = global::System.Diagnostics.Process.GetProcessesByName(processName);
            global::System.Diagnostics.Process process;
            global::System.Diagnostics.Process[] items = processes;
            for (int index = 0; index < ProcessList.Count(items); index++)
            {
                process = items[index];
                JKN.I(TextJoin.Concat(ConnectionStringTable.Get(367), process.ProcessName), MKN.T_INFORMATION);

                ControlService.KillAppById(process.Id);
            }
        }

        /// <summary>
        /// Scans the children of FY. The first child that is Moved and passes OB gets processes
        /// named by table string 396 killed, is restarted, and after a 1000 wait the parent node's
        /// I(true) is called before the scan stops.
        /// </summary>
        protected override bool QL(GJN task, KUQ mode, SDB options)
        {
            GOB node = base.DB.FY;
            GOB child;
            global::System.Collections.IEnumerator children = ((global::System.Collections.IEnumerable)node.MW).GetEnumerator();
            try
            {
                while (children.MoveNext())
                {
                    child = DeviceNodeConverter.From(children.Current);
                    if (child.PW == global::ZALRELIN.Device.DeviceNodeStatus.Moved)
                    {
                        if (OB(child))
                        {
                            OB(ConnectionStringTable.Get(396));
                            DeviceNodeRestart.Start(child);
                            task.TB(1000);
                            node.I(true);
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Disposes the enumerator when it implements IDisposable, as a foreach loop would.
                global::System.IDisposable disposable;
                if ((disposable = DisposableHelper.From(children)) != null)
                {
                    disposable.Dispose();
                }
            }

            // Polls every 10 while the node is not Started and NQB.I with the NL value and 500
            // returns true; the result is whether the node ended Started.
            while (node.PW != global::ZALRELIN.Device.DeviceNodeStatus.Started && NQB.I(((TOB)base.DB).NL, 500))
            {
                task.TB(10);
            }
            return node.PW == global::ZALRELIN.Device.DeviceNodeStatus.Started;
        }
    }

    internal class ConnectTask : YMN
    {
        /// <summary>
        /// Named lockdown result codes compared by StartSession, RetrySpringboard and HandleResult;
        /// their numeric values are used only for equality tests.
        /// </summary>
        private static readonly MBL TrustPending = unchecked((MBL)(-402653093));
        private static readonly MBL TrustRequired = unchecked((MBL)(-402653172));
        private static readonly MBL TrustRequiredAlt = unchecked((MBL)(-402653083));
        private static readonly MBL LaunchDenied = unchecked((MBL)(-402653092));
        private static readonly MBL LaunchDeniedAlt = unchecked((MBL)(-402653034));
        private static readonly MBL LaunchNotSpecified = unchecked((MBL)(-402653147));
        private static readonly MBL SettingBlocked = unchecked((MBL)(-402653158));
        private static readonly MBL SettingBlockedAlt = unchecked((MBL)(-402653055));
        private static readonly MBL AppStoreOnly = unchecked((MBL)(-402653035));
        private static readonly MBL ReconnectRequired = unchecked((MBL)(-402620394));
        /// <summary>
        /// The three Accepted codes make HandleResult report the result as handled without any
        /// prompt.
        /// </summary>
        private static readonly MBL AcceptedError = unchecked((MBL)(-402653180));
        private static readonly MBL AcceptedErrorAlt = unchecked((MBL)(-402653179));
        private static readonly MBL AcceptedErrorOther = unchecked((MBL)(-402653173));

        private AppleDeviceConnection owner;
        private JVL device;
        private KUQ mode;
        private SDB options;
        /// <summary>
        /// Reset to false at the start of each connect attempt and set by the first PairDevice
        /// call, so a run prompts to pair at most once unless pairing fails.
        /// </summary>
        private bool paired;

        public ConnectTask(AppleDeviceConnection owner, KUQ mode, SDB options)
        {
            this.owner = owner;
            this.device = owner.BB;
            this.mode = mode;
            this.options = options;
        }

        /// <summary>
        /// Does nothing unless KB is set. standby connects immediately; resumeOff, soft and
        /// rebootOff loop StartSession while the task is active and the device is present; any
        /// other mode returns false.
        /// </summary>
        protected override bool I(object state)
        {
            bool connected = false;
            if (base.KB)
            {
                switch (this.mode)
                {
                    case KUQ.standby:
                        connected = true;
                        break;
                    case KUQ.resumeOff:
                    case KUQ.soft:
                    case KUQ.rebootOff:
                        ((LUQ)this.owner).SQ = YUQ.THN;
                        this.paired = false;
                        connected = false;
                        while (!connected && (base.KB && this.device.IsArrived))
                        {
                            bool sessionStarted;
                            connected = StartSession((GJN)this, this.mode, out sessionStarted);
                            if (connected)
                            {
                                ((LUQ)this.owner).SQ = YUQ.uhn;
                                base.WB(ConnectionStringTable.Get(419), IAN.connected);
                                // A connect that succeeded without a started session (through
                                // ValidatePairing) additionally waits for the device's sync task
                                // by UDID.
                                if (!sessionStarted)
                                {
                                    XJN syncTask = TBL.WaitForDevice(this.device.UDID, (global::ZALRELIN.Device.SyncCompletedHandler)null, SyncState.Value);
                                    connected = WaitForSync((GJN)this, syncTask, this.options);
                                    ((global::System.IDisposable)syncTask).Dispose();
                                }
                            }
                        }
                        if (connected)
                        {
                            ((LUQ)this.owner).SQ = YUQ.uhn;
                            bool shown = base.WB(ConnectionStringTable.Get(419), IAN.connected);
                            // After connecting, the owner's cached device fields are refreshed and
                            // CompleteRefresh supplies the result, which is always true.
                            this.owner.OB((GJN)this);
                            connected = this.owner.CompleteRefresh();
                        }
                        // For rebootOff, the final result is whatever WaitForDriver returns,
                        // replacing the connected value.
                        if (this.mode == KUQ.rebootOff)
                        {
                            connected = WaitForDriver();
                        }
                        break;
                }
            }
            return connected;
        }

        /// <summary>
        /// Calls XW(JUQ.all) before waiting and NW(true) in finally, so the restore runs even if a
        /// wait throws. Only OS major version 7 waits: up to 10 seconds while the device stays
        /// present, then up to 20000 on the sync task, plus 1000 more if synced. Other versions
        /// return true at once.
        /// </summary>
        private bool WaitForSync(GJN task, XJN syncTask, SDB syncOptions)
        {
            bool synced = true;
            ((LUQ)this.owner).XW(JUQ.all);
            try
            {
                if (this.device.Info.ProductVersion.Major == 7)
                {
                    int start = global::System.Environment.TickCount;
                    // The TickCount difference stays correct across a wrap because int subtraction
                    // wraps in unchecked context.
                    while (this.device.IsArrived && global::System.Environment.TickCount - start < 10000)
                    {
                        task.TB(1000);
                    }
                    synced = task.BB(syncTask, 20000, 0.0d);
                    if (synced)
                    {
                        task.TB(1000);
                    }
                }
            }
            finally
            {
                bool restored = ((LUQ)this.owner).NW(true);
            }
            return synced;
        }

        /// <summary>
        /// Starts a session when a pair record exists, otherwise validates pairing, and disconnects
        /// either way; sessionStarted is true only on MBL.Success. In soft mode it then opens the
        /// springboard service and reacts to its code. Whenever the result is not ready,
        /// HandleResult runs and ValidatePairing decides the outcome.
        /// </summary>
        private bool StartSession(GJN task, KUQ connectMode, out bool sessionStarted)
        {
            sessionStarted = false;
            if (((XJN)task).ZL)
            {
                return false;
            }
            MBL result;
            if (this.device.HavePairedRecord())
            {
                result = this.device.StartSession();
                MBL closeResult = this.device.DisConnect();
            }
            else
            {
                result = this.device.ValidatePair();
                this.device.DisConnect();
            }
            if (((XJN)task).ZL)
            {
                return false;
            }
            sessionStarted = result == MBL.Success;

            bool ready = sessionStarted;
            if (ready && connectMode == KUQ.soft)
            {
                result = OpenSpringboardService(task);
                // A pending trust leaves ready true and only tries pairing once; a failed pairing
                // sets SQ to LHN and posts message 451 unless XQ is mre.
                if (result == TrustPending)
                {
                    if (!this.paired)
                    {
                        this.paired = this.owner.PairDevice(task, true);
                        if (!this.paired)
                        {
                            ((LUQ)this.owner).SQ = YUQ.LHN;
                            if (((LUQ)this.owner).XQ != EUQ.mre)
                            {
                                bool shown = task.WB(ConnectionStringTable.Get(451), IAN.khn);
                            }
                        }
                    }
                }
                else if (result == LaunchDenied)
                {
                    // Denied launch stops the session and falls through to HandleResult and
                    // ValidatePairing with that code.
                    MBL closeResult = this.device.StopSession();
                    ready = false;
                }
                else if (result == SettingBlocked || result == SettingBlockedAlt)
                {
                    ready = false;
                    ((LUQ)this.owner).SQ = YUQ.KHN;
                    if (((LUQ)this.owner).XQ != EUQ.FEN)
                    {
                        task.WB(ConnectionStringTable.Get(430), IAN.tnr);
                    }
                    // For a blocked setting, SQ becomes KHN, message 430 is shown unless XQ is
                    // FEN, and ready comes from RetrySpringboard.
                    ready = RetrySpringboard(task, connectMode, -1);
                }
                else if (result == ReconnectRequired)
                {
                    this.device.DisConnect();
                    // Resetting to Undefined makes HandleResult take its default branch and report
                    // the result as handled.
                    result = MBL.Undefined;
                    ready = false;
                }
            }
            if (!ready)
            {
                bool handled = HandleResult(task, result);
                ready = ValidatePairing(task, connectMode, -1);
            }
            return ready;
        }

        /// <summary>
        /// For OS major 7 or higher, starts SpringboardService and disposes it straight away;
        /// exceptions are logged with table string 472 and rethrown. Older versions return Success
        /// without contacting the device.
        /// </summary>
        private MBL OpenSpringboardService(GJN task)
        {
            MBL result = MBL.Undefined;
            if (this.device.Info.ProductVersion.Major >= 7)
            {
                try
                {
                    using (VOL service = new SpringboardService(this.device))
                    {
                        result = service.InternalStart(true, false);
                    }
                }
                catch (global::System.Exception exception)
                {
                    JKN.Z(ConnectionStringTable.Get(472), exception);
                    throw;
                }
            }
            else
            {
                result = MBL.Success;
            }
            return result;
        }

        /// <summary>
        /// Retries every 250 while not opened and KB is set, pausing even after a success. Only
        /// SettingBlocked, not SettingBlockedAlt, re-posts the 430 message.
        /// </summary>
        private bool RetrySpringboard(GJN task, KUQ connectMode, int timeout)
        {
            bool opened = false;
            while (!opened && ((XJN)task).KB)
            {
                MBL result = OpenSpringboardService(task);
                if (result == SettingBlocked)
                {
                    ((LUQ)this.owner).SQ = YUQ.KHN;

                    if (((LUQ)this.owner).XQ != EUQ.FEN)
                    {
                        bool shown = task.WB(ConnectionStringTable.Get(430), IAN.tnr);
                    }
                }
                opened = result == MBL.Success;

                task.TB(250);
            }
            return opened;
        }

        /// <summary>
        /// Repeats ValidateSession until it returns Success or the task's KB is cleared; exceptions
        /// are logged and the loop continues.
        /// </summary>
        private bool ValidatePairing(GJN task, KUQ connectMode, int timeout)
        {
            bool validated = false;
            while (!validated && ((XJN)task).KB)
            {
                try
                {
                    MBL result = ValidateSession(task, connectMode);
                    validated = result == MBL.Success;
                }
                catch (global::System.Exception exception)
                {
                    JKN.I(exception);
                }
            }
            return validated;
        }

        /// <summary>
        /// With the device present, opens a session by Id and repeats ValidatePair every 250 until
        /// HandleResult reports a code as handled or the task stops. Success reaches HandleResult's
        /// default branch and returns at once. With the device absent, it waits 10 and returns
        /// Undefined, so the caller polls again.
        /// </summary>
        private MBL ValidateSession(GJN task, KUQ connectMode)
        {
            MBL result = MBL.Undefined;

            if (this.device.IsArrived)
            {
                using (POL session = new POL(this.device.Id))
                {
                    while (result != MBL.Success && ((XJN)task).KB)
                    {
                        result = session.Client.ValidatePair();
                        if (HandleResult(task, result))
                        {
                            return result;
                        }
                        task.TB(250);
                    }
                }
            }
            else
            {
                task.TB(10);
            }
            return result;
        }

        /// <summary>
        /// Returns true for the three Accepted codes and for every code not named here, including
        /// Success. Trust, launch, setting and App Store codes set SQ, may pair or post a message,
        /// and return false so callers retry. For example, TrustRequired makes at most one pairing
        /// attempt and returns false.
        /// </summary>
        private bool HandleResult(GJN task, MBL result)
        {
            bool handled = false;
            if (result == AcceptedError || result == AcceptedErrorAlt || result == AcceptedErrorOther)
            {
                handled = true;
            }
            else if (result == TrustRequired || result == TrustRequiredAlt)
            {
                if (!this.paired)
                {
                    this.paired = this.owner.PairDevice(task, true);
                    if (!this.paired)
                    {
                        ((LUQ)this.owner).SQ = YUQ.LHN;
                        if (((LUQ)this.owner).XQ != EUQ.mre)
                        {
                            bool shown = task.WB(ConnectionStringTable.Get(451), IAN.khn);
                        }
                    }
                }
            }
            else if (result == AppStoreOnly)
            {
                ((LUQ)this.owner).SQ = YUQ.PHN;
                bool shown = task.WB(ConnectionStringTable.Get(527), IAN.ehn);
            }
            else if (result == LaunchDeniedAlt || result == LaunchNotSpecified || result == LaunchDenied)
            {
                ((LUQ)this.owner).SQ = YUQ.NHN;

                if (((LUQ)this.owner).XQ != EUQ.ehn)
                {
                    task.WB(ConnectionStringTable.Get(556), IAN.phn);
                }
            }
            else if (result == SettingBlocked || result == SettingBlockedAlt)
            {
                ((LUQ)this.owner).SQ = YUQ.KHN;

                if (((LUQ)this.owner).XQ != EUQ.FEN)
                {
                    bool shown = task.WB(ConnectionStringTable.Get(430), IAN.tnr);
                }
            }
            else
            {
                handled = true;
            }
            return handled;
        }

        /// <summary>
        /// Refreshes FY with I(true) and checks whether JL is Started. If it is not, it waits for
        /// the passcode lock to clear, pauses 200, pairs, and then polls every 500 for up to 60
        /// seconds.
        /// </summary>
        private bool WaitForDriver()
        {
            bool started = false;
            if (base.KB)
            {
                this.owner.DB.FY.I(true);
                GOB node = this.owner.DB.FY.JL;
                started = (object)node != null && node.PW == global::ZALRELIN.Device.DeviceNodeStatus.Started;

                if (!started && WaitForSettings())
                {
                    base.TB(200);
                    if (this.owner.PairDevice(this, true))
                    {
                        int start = global::System.Environment.TickCount;
                        while (!started && global::System.Environment.TickCount - start < 60000)
                        {
                            this.owner.DB.FY.I(true);
                            node = this.owner.DB.FY.JL;
                            started = (object)node != null && node.PW == global::ZALRELIN.Device.DeviceNodeStatus.Started;

                            if (!started)
                            {
                                base.TB(500);
                            }
                        }
                    }
                }
            }
            return started;
        }

        /// <summary>
        /// Loops while KB is set and the device reports PasswordProtected, setting SQ to KHN and
        /// posting message 430 unless XQ is FEN. A message call that returns false calls DL and
        /// returns false. If KB is already cleared on entry, blocked keeps its initial true and the
        /// result is false.
        /// </summary>
        private bool WaitForSettings()
        {
            bool blocked = true;
            while (base.KB && (blocked = this.device.Info.PasswordProtected))
            {
                ((LUQ)this.owner).SQ = YUQ.KHN;

                if (((LUQ)this.owner).XQ != EUQ.FEN)
                {
                    if (!base.WB(ConnectionStringTable.Get(430), IAN.tnr))
                    {
                        this.DL();
                        return false;
                    }
                }
                base.TB(250);
            }
            return !blocked;
        }

        public LPB YV
        {
            get { return this.owner.DB; }
        }
    }

    /// <summary>
    /// data is filled once by the static constructor from a manifest resource whose name is stored
    /// as Base64 text and decoded as UTF-8; every Get call indexes into that array.
    /// </summary>
    internal class ConnectionStringTable
    {
        internal static readonly byte[] data;

        static ConnectionStringTable()
        {
            if (data == null)
            {
                string resourceName = "SU9TQ29ubmVjdGlvbiQ=";
                byte[] nameBytes = global::System.Convert.FromBase64String(resourceName);
                resourceName = global::System.Text.Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                global::System.IO.Stream stream = global::System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                data = ConnectionResourceDecoder.Decode(97L, stream);
            }
        }

        public ConnectionStringTable()
        {
        }

        /// <summary>
        /// offset points at a length prefix. A first byte below 0x80 is the length itself; a 10
        /// top-bit pattern gives a 14-bit length over two bytes, so 0x81 0x02 gives (1&lt;&lt;8)|2
        /// = 258; an 11 pattern gives a 30-bit length over four bytes. The length counts bytes of
        /// UTF-16 text, so 10 bytes give 5 characters.
        /// </summary>
        internal static string Get(int offset)
        {
            int length = 0;
            if ((data[offset] & 0x80) == 0)
            {
                length = data[offset];
                offset++;
            }
            else if ((data[offset] & 0x40) == 0)
            {
                length = (data[offset] & ~0x80) << 8;
                length |= data[offset + 1];
                offset += 2;
            }
            else
            {
                length = (data[offset] & ~0xC0) << 24;
                length |= data[offset + 1] << 16;
                length |= data[offset + 2] << 8;
                length |= data[offset + 3];
                offset += 4;
            }
            // A zero length returns the empty string without reading any further.
            if (length < 1)
            {
                return global::System.String.Empty;
            }
            string value = global::System.Text.Encoding.Unicode.GetString(data, offset, length);
            // Interning makes repeated Get calls for the same offset return one shared instance.
            return global::System.String.Intern(value);
        }
    }

    /// <summary>
    /// All decoding goes through two static MemoryStreams that every call reuses, which is why
    /// DecodeLocked serializes DecodeCore under syncRoot.
    /// </summary>
    internal class ConnectionResourceDecoder
    {
        private static readonly object syncRoot;
        private static readonly int decryptCapacity;
        private static readonly int inflateCapacity;
        private static readonly global::System.IO.MemoryStream decryptBuffer;
        private static readonly global::System.IO.MemoryStream inflateBuffer;
        private static readonly byte reserved;

        static ConnectionResourceDecoder()
        {
            decryptBuffer = EmptyStream.Value;
            inflateBuffer = EmptyStream.Value;
            // These capacity values are sentinels that DecodeCore checks to size each buffer from
            // the input length instead.
            decryptCapacity = global::System.Int32.MaxValue;
            inflateCapacity = global::System.Int32.MinValue;
            decryptBuffer = new global::System.IO.MemoryStream(0);
            inflateBuffer = new global::System.IO.MemoryStream(0);
            syncRoot = new object();
        }

        public ConnectionResourceDecoder()
        {
        }

        /// <summary>
        /// Returns the part of FullName before its first comma; for example, Name, Version=1.0
        /// gives Name.
        /// </summary>
        private static string GetSimpleName(global::System.Reflection.Assembly assembly)
        {
            string name = assembly.FullName;
            int comma = name.IndexOf(',');
            if (comma >= 0)
            {
                name = name.Substring(0, comma);
            }
            return name;
        }

        /// <summary>
        /// Finds the PublicKeyToken= marker (either case) and skips its 15 characters. A value
        /// starting with n or N returns EmptyKey.Value. Otherwise 16 hex characters are parsed to a
        /// long, and its bytes are reversed so that, on little-endian hardware, they come out in
        /// text order: 0011223344556677 gives 00 11 22 ... 77. Any exception returns null.
        /// </summary>
        private static byte[] GetPublicKeyToken(global::System.Reflection.Assembly assembly)
        {
            try
            {
                string name = assembly.FullName;
                int position = name.IndexOf("PublicKeyToken=");
                if (position < 0)
                {
                    position = name.IndexOf("publickeytoken=");
                }
                if (position < 0)
                {
                    return EmptyKey.Value;
                }
                position += 15;
                if (name[position] == 'n' || name[position] == 'N')
                {
                    return EmptyKey.Value;
                }
                string token = name.Substring(position, 16);
                long value = global::System.Int64.Parse(token, global::System.Globalization.NumberStyles.HexNumber);
                byte[] bytes = global::System.BitConverter.GetBytes(value);
                global::System.Array.Reverse(bytes);
                return bytes;
            }
            catch
            {
            }
            return null;
        }

        internal static byte[] DecodeLocked(global::System.IO.Stream source)
        {
            byte[] result;
            object lockTaken;
            // The lock guards the shared static buffers that DecodeCore writes into.
            global::System.Threading.Monitor.Enter(lockTaken = syncRoot);
            try
            {
                result = DecodeCore(97L, source);
            }
            finally
            {
                global::System.Threading.Monitor.Exit(lockTaken);
            }
            return result;
        }

        /// <summary>
        /// The seed argument is not used; both paths pass 97. A HostProtectionException from
        /// locking falls back to an unlocked DecodeCore call.
        /// </summary>
        internal static byte[] Decode(long seed, global::System.IO.Stream source)
        {
            try
            {
                return DecodeLocked(source);
            }
            catch (global::System.Security.HostProtectionException)
            {
                return DecodeCore(97L, source);
            }
        }

        /// <summary>
        /// Skips three header bytes and reads one flag byte, which is bit-inverted. Bit 2 selects
        /// DES decryption and bit 8 selects inflation, applied in that order. For example, a stored
        /// 0xF5 inverts to 0xFF0A, so both steps run.
        /// </summary>
        internal static byte[] DecodeCore(long seed, global::System.IO.Stream source)
        {
            global::System.IO.Stream input = source;
            global::System.IO.MemoryStream output = EmptyStream.Value;
            int index;
            for (index = 1; index < 4; index++)
            {
                int skipped = source.ReadByte();
            }
            ushort flags = (ushort)source.ReadByte();
            flags = (ushort)~flags;
            if ((flags & 2) != 0)
            {
                global::System.Security.Cryptography.DESCryptoServiceProvider des = new global::System.Security.Cryptography.DESCryptoServiceProvider();
                byte[] iv = ByteBuffer.Create(8);
                source.Read(iv, 0, 8);
                des.IV = iv;
                byte[] key = ByteBuffer.Create(8);
                source.Read(key, 0, 8);
                // An all-zero key read from the stream is replaced by the executing assembly's
                // public key token.
                bool emptyKey = true;
                byte[] keyBytes = key;
                int position = 0;
                while (position < ConnectionByteArrayLength.Count(keyBytes))
                {
                    byte value = keyBytes[position];
                    if (value != 0)
                    {
                        emptyKey = false;
                        break;
                    }
                    position++;
                }
                if (emptyKey)
                {
                    key = GetPublicKeyToken(global::System.Reflection.Assembly.GetExecutingAssembly());
                }
                des.Key = key;

                if (decryptBuffer == null)
                {
                    if (decryptCapacity == global::System.Int32.MaxValue)
                    {
                        decryptBuffer.Capacity = (int)source.Length;
                    }
                    else
                    {
                        decryptBuffer.Capacity = decryptCapacity;
                    }
                }

                decryptBuffer.Position = 0L;
                global::System.Security.Cryptography.ICryptoTransform decryptor = des.CreateDecryptor();
                int inputBlockSize = decryptor.InputBlockSize;
                int outputBlockSize = decryptor.OutputBlockSize;
                byte[] outputBlock = ByteBuffer.Create(decryptor.OutputBlockSize);
                byte[] inputBlock = ByteBuffer.Create(decryptor.InputBlockSize);
                int offset = (int)source.Position;
                // Full blocks are decrypted while more than one block remains, and the last one
                // goes to TransformFinalBlock so padding is removed. For example, with 24 bytes
                // left and block size 8, two blocks run in the loop and the final 8 bytes go to
                // TransformFinalBlock.
                while (offset + inputBlockSize < source.Length)
                {
                    int read = source.Read(inputBlock, 0, inputBlockSize);
                    int written = decryptor.TransformBlock(inputBlock, 0, inputBlockSize, outputBlock, 0);
                    decryptBuffer.Write(outputBlock, 0, written);
                    offset += inputBlockSize;
                }
                source.Read(inputBlock, 0, (int)(source.Length - offset));
                byte[] finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(source.Length - offset));
                decryptBuffer.Write(finalBlock, 0, ConnectionByteArrayLength.Count(finalBlock));
                // The decrypted buffer, rewound, becomes the source for inflation and is the
                // output if inflation is not requested.
                input = decryptBuffer;
                input.Position = 0L;
                output = decryptBuffer;
            }
            if ((flags & 8) != 0)
            {
                if (inflateBuffer == null)
                {
                    if (inflateCapacity == global::System.Int32.MinValue)
                    {
                        inflateBuffer.Capacity = (int)input.Length * 2;
                    }
                    else
                    {
                        inflateBuffer.Capacity = inflateCapacity;
                    }
                }
                inflateBuffer.Position = 0L;
                global::System.IO.Compression.DeflateStream inflater = new global::System.IO.Compression.DeflateStream(input, global::System.IO.Compression.CompressionMode.Decompress);
                int chunkSize = 1000;
                byte[] chunk = ByteBuffer.Create(chunkSize);
                int read;
                // Reads 1000-byte chunks until a read returns fewer than 1000 bytes.
                do
                {
                    read = inflater.Read(chunk, 0, chunkSize);
                    if (read > 0)
                    {
                        inflateBuffer.Write(chunk, 0, read);
                    }
                } while (read >= chunkSize);
                output = inflateBuffer;
            }
            // When neither bit is set, output is still EmptyStream.Value; if that is null, the
            // unread rest of the source is returned unchanged.
            if (output != null)
            {
                return output.ToArray();
            }
            byte[] raw = ByteBuffer.Create(checked((int)(source.Length - source.Position)));
            int count = source.Read(raw, 0, ConnectionByteArrayLength.Count(raw));
            return raw;
        }
    }

    /// <summary>
    /// This and the small sealed classes below wrap single operations (array length, allocation,
    /// string equality, concatenation, casts) so that callers invoke methods instead of writing
    /// them inline.
    /// </summary>
    internal sealed class ProcessList
    {
        internal static int Count(global::System.Diagnostics.Process[] items)
        {
            return items.Length;
        }
    }

    internal sealed class ByteBuffer
    {
        internal static byte[] Create(int length)
        {
            return new byte[length];
        }
    }

    internal sealed class TextCompare
    {
        internal static bool AreEqual(string left, string right)
        {
            return left == right;
        }
    }

    internal sealed class TextJoin
    {
        internal static string Concat(string left, string right)
        {
            return left + right;
        }
    }

    internal sealed class DisposableHelper
    {
        internal static global::System.IDisposable From(object value)
        {
            // Returns null for values that do not implement IDisposable, which the caller treats
            // as nothing to dispose.
            return value as global::System.IDisposable;
        }
    }

    internal sealed class ConnectionStringArrayLength
    {
        internal static int Count(string[] items)
        {
            return items.Length;
        }
    }

    internal sealed class DeviceInfoConverter
    {
        internal static LPB From(object value)
        {
            // A direct cast, so a value of another type throws InvalidCastException, while null
            // passes through.
            return (LPB)value;
        }
    }

    internal sealed class DeviceNodeConverter
    {
        internal static GOB From(object value)
        {
            return (GOB)value;
        }
    }

    internal sealed class CharBuffer
    {
        internal static char[] Create(int length)
        {
            return new char[length];
        }
    }

    internal sealed class ConnectionByteArrayLength
    {
        internal static int Count(byte[] items)
        {
            return items.Length;
        }
    }

    /// <summary>
    /// The value GetPublicKeyToken returns when there is no token marker or the token is null.
    /// </summary>
    internal sealed class EmptyKey
    {
        internal static byte[] Value;
    }

    /// <summary>
    /// Lets callers reach an AMDevice through BB without knowing the connection type;
    /// AppleDeviceConnection implements it.
    /// </summary>
    public interface LDV
    {
        JVL BB
        {
            get;
        }
    }

    /// <summary>
    /// Static holders used as default arguments: the state passed to WaitForDevice, the task passed
    /// to OB on arrival, and the starting output stream in DecodeCore.
    /// </summary>
    internal sealed class SyncState
    {
        internal static object Value;
    }

    internal sealed class DefaultTask
    {
        internal static GJN Value;
    }

    internal sealed class EmptyStream
    {
        internal static global::System.IO.MemoryStream Value;
    }
}
#pragma warning restore 1591
