/*
 * Client for a device sync service with a notification loop. Connecting reads a 104-byte header
 * from a root file when it is there. Without it, a generated pairing record is used. Then handlers
 * and a finish wait are registered with the YVL dispatcher, an NBL client connects and the
 * dispatcher's read loop starts. That loop reads messages, calls the handler for each command
 * name, and completes every pending GVL wait for that name. Public methods send requests through
 * the NBL client and return XJN objects built from such waits.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using ZalrelinDevice = ZALRELIN.Device;
using AtcCommands = ZALRELIN.Device.IOS.Protocols.ATCCommands;

namespace A
{
    public partial class FVL : VOL
    {
        /// <summary>
        /// Callback for one incoming message, given its command name and the whole property-list
        /// dictionary.
        /// </summary>
        public delegate void EVL(string command, FRX msgPList);

        private JVL infoV;
        private NBL syncClient;
        private string pairingId;
        /// <summary>
        /// Bytes taken from the ReadyForSync message; afz needs them and returns null until they
        /// arrive.
        /// </summary>
        private byte[] grappa;
        /// <summary>
        /// Value read from the sync client right after a successful connect.
        /// </summary>
        private int connectionId;
        private bool readyForSync;
        private FVL.YVL dispatcher;
        /// <summary>
        /// Wait for the KOL.I(42748) message, recreated on each connect so it belongs to the
        /// current connection.
        /// </summary>
        private XJN pendingCommand;
        private bool marked;
        private const int PrefsHeaderSize = 104;
        private const string PrefsPath = "/iTunes_Control/iTunes/iTunesPrefs";
        /// <summary>
        /// Starts true, goes false while connecting, and returns to true when the KOL.I(42748)
        /// message arrives.
        /// </summary>
        private bool idle = true;
        /// <summary>
        /// Serializes Connect and WL, so a teardown cannot run in the middle of a connect.
        /// </summary>
        private object syncLock = new object();

        public FVL(JVL info) : base(info, KOL.I(42883))
        {
            this.infoV = info;
            dispatcher = new FVL.YVL(this);
            if (JKN.I(MKN.Debug))
            {
                base.VL = true;
            }
        }

        /// <summary>
        /// A forced stop first fails every pending wait through WL(), then lets the base stop.
        /// </summary>
        protected override void LL(bool forced)
        {
            if (forced)
            {
                WL();
            }
            base.LL(forced);
        }

        /// <summary>
        /// The sync client connects only after the base request succeeds.
        /// </summary>
        protected override bool DL(POL request, bool wait)
        {
            return base.DL(request, wait) && Connect();
        }

        /// <summary>
        /// A header of the full 104 bytes goes to QL(buffer). A missing file or a shorter read
        /// falls back to the generated pairing record.
        /// </summary>
        private bool Connect()
        {
            RVL root = infoV.I;
            if (root.OL(KOL.I(42679)))
            {
                byte[] buffer = new byte[104];
                int bytesRead = 0;
                using (System.IO.Stream stream = root.QL(KOL.I(42679), VVL.Z))
                {
                    bytesRead = stream.Read(buffer, 0, buffer.Length);
                }
                if (bytesRead >= 104)
                {
                    return QL(buffer);
                }
            }
            return Connect(FVL.KVL.I);
        }

        /// <summary>
        /// Uses only the udid field, formatted with the format string KOL.I(2229).
        /// </summary>
        private bool Connect(FVL.KVL pairData)
        {
            string udid = pairData.udid.ToString(KOL.I(2229));
            return Connect(udid);
        }

        /// <summary>
        /// Everything runs under syncLock. The four message handlers are added only when absent, so
        /// a reconnect keeps the first set. The finish wait is created before the client connects
        /// and before the loop starts, so the first finish message cannot be missed. The loop is
        /// started only after a successful connect.
        /// </summary>
        private bool Connect(string udid)
        {
            bool connected = false;
            object lockObject = syncLock;
            Monitor.Enter(lockObject);
            try
            {
                pairingId = udid;
                idle = false;
                dispatcher.I(KOL.I(42748), new FVL.EVL(OnFinished));
                dispatcher.I(KOL.I(31792), new FVL.EVL(OnMessage));
                dispatcher.I(KOL.I(42771), new FVL.EVL(OnDisconnectRequested));
                dispatcher.I(KOL.I(42806), new FVL.EVL(OnReadyForSync));
                // A wait left from an earlier connect is disposed, which also removes it from the
                // pending list.
                if (pendingCommand != null)
                {
                    ((IDisposable)pendingCommand).Dispose();
                    pendingCommand = QRL.I;
                }
                pendingCommand = dispatcher.agc(KOL.I(42748));
                syncClient = new NBL(base.QL);
                connected = syncClient.I(infoV.I, udid);
                if (connected)
                {
                    connectionId = syncClient.Z;
                    dispatcher.I();
                }
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
            return connected;
        }

        /// <summary>
        /// Fails all pending waits under syncLock, then runs the base teardown. The read loop also
        /// calls this when it exits.
        /// </summary>
        public override void WL()
        {
            object lockObject = syncLock;
            Monitor.Enter(lockObject);
            try
            {
                dispatcher.Z();
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
            base.WL();
        }

        private XJN GetPendingCommand()
        {
            if (pendingCommand == null)
            {
                pendingCommand = dispatcher.agc(KOL.I(42748));
            }
            return pendingCommand;
        }

        private void OnDisconnectRequested(string command, FRX message)
        {
            WL();
        }

        private void OnFinished(string command, FRX message)
        {
            readyForSync = false;
            idle = true;
        }

        /// <summary>
        /// Copies the event to a local first, so an unsubscribe on another thread cannot leave a
        /// null delegate between the check and the call.
        /// </summary>
        private void OnMessage(string command, FRX message)
        {
            FVL.EVL handler = MessageReceived;
            if (handler != null)
            {
                handler(command, message);
            }
        }

        /// <summary>
        /// Maps a media category to the client's category value: 4 gives IBL.Z, and every other
        /// value, listed or not, gives IBL.I.
        /// </summary>
        public IBL QL(ZalrelinDevice.MediaCategoryType category)
        {
            switch (category)
            {
                case (ZalrelinDevice.MediaCategoryType)1:
                case (ZalrelinDevice.MediaCategoryType)2:
                case (ZalrelinDevice.MediaCategoryType)128:
                case (ZalrelinDevice.MediaCategoryType)256:
                case (ZalrelinDevice.MediaCategoryType)512:
                case (ZalrelinDevice.MediaCategoryType)1024:
                case (ZalrelinDevice.MediaCategoryType)2048:
                case (ZalrelinDevice.MediaCategoryType)4096:
                case (ZalrelinDevice.MediaCategoryType)8067:
                    return IBL.I;
                case (ZalrelinDevice.MediaCategoryType)4:
                    return IBL.Z;
            }
            return IBL.I;
        }

        /// <summary>
        /// When not connected, returns an already-built VJN with false. Otherwise the wait for
        /// KOL.I(31792) is registered before the request goes out. If the request fails, DL() is
        /// called on the wait before it is returned.
        /// </summary>
        public XJN QL(ZalrelinDevice.SyncCompletedHandler handler, object state)
        {
            if (!base.BL)
            {
                return new VJN(false, handler, state);
            }
            XJN command = dispatcher.I(KOL.I(31792), true, handler, state);
            if (!syncClient.DL())
            {
                command.DL();
            }
            return command;
        }

        /// <summary>
        /// Like the other bool senders below, this returns false without sending while
        /// disconnected, and otherwise returns the client's send result.
        /// </summary>
        public bool QL(string text, ZalrelinDevice.MediaCategoryType category, long first, long second)
        {
            if (!base.BL)
            {
                return false;
            }
            return syncClient.I(QL(category), text, first, second);
        }

        public bool QL(string text, ZalrelinDevice.MediaCategoryType category, int value)
        {
            if (!base.BL)
            {
                return false;
            }
            return syncClient.I(QL(category), text, value);
        }

        public bool QL(int value)
        {
            if (!base.BL)
            {
                return false;
            }
            return syncClient.Z(value);
        }

        public bool BL(string text)
        {
            if (!base.BL)
            {
                return false;
            }
            return syncClient.Z(text);
        }

        /// <summary>
        /// Same as the next overload with no handler and MSL.I as state.
        /// </summary>
        public XJN BL()
        {
            return BL((ZalrelinDevice.SyncCompletedHandler)null, MSL.I);
        }

        /// <summary>
        /// Only registers waits and sends nothing. The first wait starts as success. The second and
        /// third start as failure, and a matching message cannot turn them into success. VAN
        /// combines them with mode 1 and uses the first as its main result.
        /// </summary>
        public XJN BL(ZalrelinDevice.SyncCompletedHandler handler, object state)
        {
            XJN first = dispatcher.I(KOL.I(42831), true);
            XJN second = dispatcher.I(KOL.I(32069), false);
            XJN third = dispatcher.I(KOL.I(42748), false);
            XJN[] commands = new XJN[3] { first, second, third };
            VAN command = new VAN(commands, (VAN.BAN)1, first, handler, state);
            return command;
        }

        public XJN VL()
        {
            XJN command = dispatcher.I(KOL.I(42748), true);
            return command;
        }

        public bool agb()
        {
            if (base.BL)
            {
                return syncClient.Z();
            }
            return false;
        }

        public bool aga(ZalrelinDevice.MediaCategoryType category)
        {
            return syncClient.I(true);
        }

        public bool BL(string text, ZalrelinDevice.MediaCategoryType category, string value)
        {
            if (!base.BL)
            {
                return false;
            }
            return syncClient.Z(QL(category), text, value);
        }

        /// <summary>
        /// Both waits are registered before the request is sent. A failed send calls DL() on the
        /// combined command, which is still returned.
        /// </summary>
        public XJN QL(string text, ZalrelinDevice.MediaCategoryType category, string value, ZalrelinDevice.SyncCompletedHandler handler, object state)
        {
            XJN first = dispatcher.agc(KOL.I(42831));
            XJN second = dispatcher.agc(KOL.I(32069));
            XJN[] commands = new XJN[2] { first, second };
            VAN command = new VAN(commands, (VAN.BAN)1, first, handler, state);
            if (BL(text, category, value))
            {
                return command;
            }
            command.DL();
            return command;
        }

        public bool QL(string text, ZalrelinDevice.MediaCategoryType category, string value, FRX data, string extra)
        {
            if (!base.BL)
            {
                return false;
            }
            return syncClient.I(QL(category), text, value, data, extra);
        }

        public XJN QL(string text, ZalrelinDevice.MediaCategoryType category, string value, FRX data, string extra, ZalrelinDevice.SyncCompletedHandler handler, object state)
        {
            XJN first = dispatcher.agc(KOL.I(42831));
            XJN second = dispatcher.agc(KOL.I(32069));
            XJN[] commands = new XJN[2] { first, second };
            VAN command = new VAN(commands, (VAN.BAN)1, first, handler, state);
            if (this.QL(text, category, value, data, extra))
            {
                return command;
            }
            command.DL();
            return command;
        }

        /// <summary>
        /// Turns a percentage into a fraction: 50 becomes 0.5, with 0 as the second value.
        /// </summary>
        public bool BL(string text, ZalrelinDevice.MediaCategoryType category, int percent)
        {
            return BL(text, category, percent / 100d, 0d);
        }

        public bool BL(string text, ZalrelinDevice.MediaCategoryType category, double first, double second)
        {
            if (!base.BL)
            {
                return false;
            }
            return syncClient.Z(QL(category), text, first, second);
        }

        private bool StartCategorySync(ZalrelinDevice.MediaCategoryType category)
        {
            if (!base.BL)
            {
                return false;
            }
            return syncClient.I(QL(category));
        }

        /// <summary>
        /// Waits for KOL.I(42806), the same message that OnReadyForSync handles, and for
        /// KOL.I(32069). Both waits exist before the category request is sent.
        /// </summary>
        public XJN BL(ZalrelinDevice.MediaCategoryType category, ZalrelinDevice.SyncCompletedHandler handler, object state)
        {
            XJN first = dispatcher.I(KOL.I(42806), true);
            XJN second = dispatcher.I(KOL.I(32069), false);
            XJN[] commands = new XJN[2] { first, second };
            VAN command = new VAN(commands, (VAN.BAN)1, first, handler, state);
            if (!StartCategorySync(category))
            {
                command.DL();
            }
            return command;
        }

        /// <summary>
        /// Marks the session ready and reads the message into an AirCommand&lt;ReadyForSync&gt;. If
        /// the conversion returns null, the earlier grappa value is kept.
        /// </summary>
        private void OnReadyForSync(string command, FRX message)
        {
            readyForSync = true;
            WMX reader = new WMX();
            AtcCommands.AirCommand<AtcCommands.ReadyForSync> airCommand =
                (AtcCommands.AirCommand<AtcCommands.ReadyForSync>)reader.I(message, typeof(AtcCommands.AirCommand<AtcCommands.ReadyForSync>));
            if (airCommand != null)
            {
                grappa = airCommand.Params.DeviceInfo.Grappa;
            }
        }

        public bool OL(ZalrelinDevice.MediaCategoryType category)
        {
            if (!base.BL)
            {
                return false;
            }
            return syncClient.DL(QL(category));
        }

        /// <summary>
        /// Registers three waits and orders them KOL.I(42856), KOL.I(42831), KOL.I(32069). VAN mode
        /// 2 takes its main result from the last one, which starts as failure.
        /// </summary>
        public XJN VL(ZalrelinDevice.SyncCompletedHandler handler, object state)
        {
            XJN first = dispatcher.I(KOL.I(42831), true);
            XJN second = dispatcher.I(KOL.I(42856), true);
            XJN third = dispatcher.I(KOL.I(32069), false);
            XJN[] commands = new XJN[3] { second, first, third };
            VAN command = new VAN(commands, (VAN.BAN)2, third, handler, state);
            return command;
        }

        /// <summary>
        /// Needs a connection, grappa from a ReadyForSync message and non-null input; otherwise
        /// returns null. Both arrays are passed along with their lengths.
        /// </summary>
        public byte[] afz(byte[] bytes)
        {
            if (!base.BL || grappa == null || bytes == null)
            {
                return null;
            }
            return syncClient.I(grappa, grappa.Length, bytes, bytes.Length);
        }

        /// <summary>
        /// Gives null when disconnected or when the client read fails; the loop skips null and asks
        /// again.
        /// </summary>
        private FRX ReadMessage()
        {
            FRX message;
            if (base.BL && syncClient.I(out message))
            {
                return message;
            }
            return null;
        }

        public bool IsReadyForSync
        {
            get { return readyForSync; }
        }

        public bool IsIdle
        {
            get { return idle; }
        }

        public bool Marked
        {
            get { return marked; }
            set { marked = value; }
        }

        /// <summary>
        /// Reads the same root file as Connect and builds a 16-byte Guid from the header; the
        /// result stays empty when the file is missing or too short. The Guid is formatted by
        /// CYN.I.
        /// </summary>
        public string PrefsGuid
        {
            get
            {
                string text = string.Empty;
                if (infoV.I.OL(KOL.I(42679)))
                {
                    byte[] buffer = new byte[104];
                    int bytesRead = 0;
                    using (System.IO.Stream stream = infoV.I.QL(KOL.I(42679), VVL.Z))
                    {
                        bytesRead = stream.Read(buffer, 0, buffer.Length);
                        if (bytesRead >= 71)
                        {
                            byte[] guidBytes = new byte[16];
                            for (int i = 0; i < guidBytes.Length; i++)
                            {
                                // The bytes come in reverse order: i = 0 reads buffer[71], and i =
                                // 15 reads buffer[56].
                                guidBytes[i] = buffer[guidBytes.Length - i + 55];
                            }
                            text = CYN.I(new Guid(guidBytes));
                        }
                    }
                }
                return text;
            }
        }

        public int ConnectionId
        {
            get { return connectionId; }
        }

        public FVL.YVL Dispatcher
        {
            get { return dispatcher; }
        }

        public event FVL.EVL MessageReceived;

        /// <summary>
        /// Dispatcher shared by the session and its GVL waits. handlers maps one callback to each
        /// command name. pending holds every live wait, and sync guards pending and the handler
        /// lookup in the loop.
        /// </summary>
        public class YVL
        {
            private FVL session;
            private bool running;
            private Dictionary<string, FVL.EVL> handlers = new Dictionary<string, FVL.EVL>();
            private List<FVL.YVL.GVL> pending = new List<FVL.YVL.GVL>();
            private object sync = new object();
            private AutoResetEvent signal = new AutoResetEvent(false);

            public YVL(FVL session)
            {
                this.session = session;
            }

            /// <summary>
            /// Queues the read loop on the thread pool unless it is already running; Run clears the
            /// flag when it exits.
            /// </summary>
            public void I()
            {
                if (!running)
                {
                    running = true;
                    ThreadPool.QueueUserWorkItem(new WaitCallback(Run));
                }
            }

            internal void I(ICollection<FVL.YVL.GVL> commands)
            {
                Monitor.Enter(sync);
                try
                {
                    foreach (FVL.YVL.GVL command in commands)
                    {
                        pending.Add(command);
                    }
                }
                finally
                {
                    Monitor.Exit(sync);
                }
            }

            /// <summary>
            /// Removes and returns all pending waits for name. It walks backwards so that RemoveAt
            /// does not move entries it has not checked yet.
            /// </summary>
            internal ICollection<FVL.YVL.GVL> I(string name)
            {
                List<FVL.YVL.GVL> list = new List<FVL.YVL.GVL>();
                Monitor.Enter(sync);
                try
                {
                    for (int index = pending.Count - 1; index >= 0; index--)
                    {
                        FVL.YVL.GVL command = pending[index];
                        if (WXL.I(command.Command, name))
                        {
                            list.Add(command);
                            pending.RemoveAt(index);
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(sync);
                }
                return list;
            }

            public XJN I(string name, bool success)
            {
                return I(name, success, null, MSL.I);
            }

            public XJN agc(string name)
            {
                return I(name, true, null, MSL.I);
            }

            /// <summary>
            /// The GVL constructor adds itself to pending, so the returned wait is live at once.
            /// </summary>
            public XJN I(string name, bool success, ZalrelinDevice.SyncCompletedHandler handler, object state)
            {
                FVL.YVL.GVL command = new FVL.YVL.GVL(this, name, success, handler, state);
                return command;
            }

            /// <summary>
            /// Reads messages while the session is connected and routes each one by its KOL.I(6382)
            /// name. If reading throws, the error is logged only while the session still counts as
            /// connected, so the expected failure during teardown stays quiet. In every case the
            /// loop then tears the session down and clears running.
            /// </summary>
            private void Run(object state)
            {
                try
                {
                    while (((VOL)session).BL)
                    {
                        FRX message = session.ReadMessage();
                        if (message != null)
                        {
                            string name = message.I(KOL.I(6382));
                            if (!string.IsNullOrEmpty(name))
                            {
                                FVL.EVL handler = null;
                                Monitor.Enter(sync);
                                try
                                {
                                    handlers.TryGetValue(name, out handler);
                                }
                                finally
                                {
                                    Monitor.Exit(sync);
                                }
                                // The handler runs outside the lock, so it can call back into the
                                // dispatcher, for example to register new waits, without waiting
                                // on itself.
                                if (handler != null)
                                {
                                    handler(name, message);
                                }
                                Monitor.Enter(sync);
                                try
                                {
                                    // The list is copied because YB removes each wait from pending
                                    // while the lock is held. The removal works because Monitor is
                                    // reentrant on the same thread.
                                    FVL.YVL.GVL[] commands = pending.ToArray();
                                    foreach (FVL.YVL.GVL command in commands)
                                    {
                                        if (WXL.I(command.Command, name))
                                        {
                                            command.YB(true, message);
                                        }
                                    }
                                }
                                finally
                                {
                                    Monitor.Exit(sync);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    if (((VOL)session).BL)
                    {
                        JKN.I(OPL.I(KOL.I(42910), ex.ToString()), MKN.Error);
                    }
                }
                session.WL();
                running = false;
            }

            /// <summary>
            /// Completes every pending wait as failed, with JSL.I as the message. The copy has the
            /// same role as in Run.
            /// </summary>
            public void Z()
            {
                Monitor.Enter(sync);
                try
                {
                    FVL.YVL.GVL[] commands = pending.ToArray();
                    foreach (FVL.YVL.GVL command in commands)
                    {
                        command.YB(false, JSL.I);
                    }
                }
                finally
                {
                    Monitor.Exit(sync);
                }
            }

            public bool agd(string name)
            {
                return handlers.ContainsKey(name);
            }

            /// <summary>
            /// Keeps the first handler for a name and ignores later ones.
            /// </summary>
            public void I(string name, FVL.EVL handler)
            {
                if (!handlers.ContainsKey(name))
                {
                    handlers.Add(name, handler);
                }
            }

            /// <summary>
            /// Uses Dictionary.Add, which throws ArgumentException when the name is already
            /// registered.
            /// </summary>
            public void Z(string name, FVL.EVL handler)
            {
                handlers.Add(name, handler);
            }

            public bool Z(string name)
            {
                return handlers.Remove(name);
            }

            private void Register(string name, FVL.YVL.GVL command)
            {
                Monitor.Enter(sync);
                try
                {
                    pending.Add(command);
                }
                finally
                {
                    Monitor.Exit(sync);
                }
            }

            private void Unregister(FVL.YVL.GVL command)
            {
                Monitor.Enter(sync);
                try
                {
                    pending.Remove(command);
                }
                finally
                {
                    Monitor.Exit(sync);
                }
            }

            /// <summary>
            /// One pending wait for a named message. The success flag given at creation is combined
            /// with the outcome, and completing or disposing it removes it from pending.
            /// </summary>
            internal class GVL : KMN
            {
                private FVL.YVL owner;
                private string command;
                private bool registered;
                private FRX response;

                public GVL(FVL.YVL owner, string command, bool success, ZalrelinDevice.SyncCompletedHandler handler, object state)
                    : base(handler, state)
                {
                    this.owner = owner;
                    this.command = command;
                    // A wait created with false stays unsuccessful: EV & true is still false.
                    base.EV = success;
                    Register();
                }

                /// <summary>
                /// When disposing, removes the wait from pending, then drops the owner reference
                /// before the base cleanup.
                /// </summary>
                protected override void Z(bool disposing)
                {
                    if (disposing)
                    {
                        Unregister();
                    }
                    owner = null;
                    base.Z(disposing);
                }

                private void Register()
                {
                    owner.Register(command, this);
                    registered = true;
                }

                /// <summary>
                /// The registered flag makes removal happen once, even when YB is followed by
                /// Dispose.
                /// </summary>
                private void Unregister()
                {
                    if (registered)
                    {
                        owner.Unregister(this);
                        registered = false;
                    }
                }

                /// <summary>
                /// Leaves pending, stores the message, and on success records the command name and
                /// KOL.I(42965) from the message (0 when missing). Then it calls PW().
                /// </summary>
                internal void YB(bool succeeded, FRX message)
                {
                    Unregister();
                    response = message;
                    if (succeeded)
                    {
                        WL = command;
                        if (message != null)
                        {
                            base.TW = message.BL(KOL.I(42965), 0);
                        }
                    }
                    base.EV = base.EV & succeeded;
                    base.PW();
                }

                protected override void IL(ZalrelinDevice.SyncCompletedEventArgs args)
                {
                    base.IL(args);
                }

                public string Command
                {
                    get { return command; }
                }

                public FRX Response
                {
                    get { return response; }
                }

                public override object QL
                {
                    get { return response; }
                }
            }
        }

        /// <summary>
        /// Pairing record laid out in field order with Pack = 1, so no padding is added between
        /// fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct KVL
        {
            public uint magic1;
            public uint unknown_84;
            public byte always_1;
            public byte always_1_1;
            public byte pad_1;
            public byte unknown_3;
            public ulong udid;
            public ulong device_id;
            public byte pad_1_1;
            public byte pad_1_2;
            public byte pad_1_3;
            public byte pad_1_4;
            public ushort tag_13;
            public byte pad_1_5;
            public ushort pad_2;
            public ulong host_id;
            public uint ProductionStatus;
            public byte always_1_2;
            public ushort pad_2_1;
            public byte pad_1_6;
            public ushort pad_2_2;
            public byte always_1_3;
            public ulong unknown_64;
            public ulong unknown_65;
            public byte pad_1_7;
            public byte pad_1_8;
            public ulong salt;
            public uint tag_12;
            public ushort pad_2_3;
            public byte pad_1_9;
            public byte pad_1_10;
            public byte pad_1_11;
            public uint device_class;
            public byte always_1_4;
            public ulong buid;
            public ushort access_token;
            public ushort tag_1;
            public ulong device_model;
            public ulong device_name;
            public byte pad_1_12;

            /// <summary>
            /// Builds a new record on each read: fixed values, a zeroed middle section and two
            /// random 64-bit fields. Connect only uses udid, which is fixed here.
            /// </summary>
            public static KVL I
            {
                get
                {
                    KVL pairData = default(KVL);
                    pairData.magic1 = 1953526374u;
                    pairData.unknown_84 = 1441793u;
                    pairData.always_1 = 1;
                    pairData.always_1_1 = 1;
                    pairData.pad_1 = 0;
                    pairData.unknown_3 = 1;
                    pairData.udid = 7922087075060153240uL;
                    pairData.device_id = 15444088864504619533uL;
                    pairData.pad_1_1 = 0;
                    pairData.pad_1_2 = 0;
                    pairData.pad_1_3 = 0;
                    pairData.pad_1_4 = 0;
                    pairData.tag_13 = 0;
                    pairData.pad_1_5 = 0;
                    pairData.pad_2 = 0;
                    pairData.host_id = 0uL;
                    pairData.ProductionStatus = 0u;
                    pairData.always_1_2 = 0;
                    pairData.pad_2_1 = 0;
                    pairData.pad_1_6 = 0;
                    pairData.pad_2_2 = 0;
                    pairData.always_1_3 = 0;
                    Random random = new Random();
                    // Joins two Random.Next(int.MaxValue) results as high and low 32 bits. Each
                    // half is below 2^31, so bits 31 and 63 are always zero.
                    pairData.unknown_64 = (ulong)random.Next(int.MaxValue) << 32 | (ulong)random.Next(int.MaxValue);
                    pairData.unknown_65 = (ulong)random.Next(int.MaxValue) << 32 | (ulong)random.Next(int.MaxValue);
                    return pairData;
                }
            }
        }
    }
}
