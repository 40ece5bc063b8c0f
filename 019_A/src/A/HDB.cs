using System;
using System.ComponentModel.Design;
using ZALRELIN.Device;

namespace A
{
    /// <summary>
    /// Base of every connection (002's readable name: ConnectionBase). It keeps the device node,
    /// the kind, the status and whether the connection is open, raises GQ when the status changes
    /// and FQ when the state changes, and turns the public operations into tasks that call the
    /// engine methods a connection overrides: JL runs an operation (the default opens through QL),
    /// QL opens, BL closes, WL refreshes, VL reboots, PL passes a device event on, OL starts a
    /// session, LL reads the state flags. It holds services for its users (IServiceContainer, as
    /// 002's connections declare it).
    /// </summary>
    public abstract class HDB : RUQ, LUQ, TUQ, MUQ, AUQ, IServiceProvider, IServiceContainer
    {
        private readonly ServiceContainer services = new ServiceContainer();
        private readonly TOB device;
        private readonly GUQ kind;
        private readonly object sync = new object();
        private YUQ status;
        private EUQ notice;
        private bool opened;
        private JUQ held;
        private bool heldChange;
        private WDB statusChanged;
        private EventHandler stateChanged;

        protected HDB(TOB device, GUQ kind)
        {
            this.device = device;
            this.kind = kind;
        }

        public TOB DB
        {
            get { return device; }
        }

        public GUQ NQ
        {
            get { return kind; }
        }

        /// <summary>
        /// Setting a different status raises GQ with it, unless XW holds changes back; then NW
        /// reports the last one.
        /// </summary>
        public YUQ SQ
        {
            get { return status; }
            set
            {
                lock (sync)
                {
                    if (status == value)
                        return;
                    status = value;
                    if (held != JUQ.none)
                    {
                        heldChange = true;
                        return;
                    }
                }
                OnStatusChanged(new QDB(value));
            }
        }

        public EUQ XQ
        {
            get { return notice; }
            set { notice = value; }
        }

        public bool VQ
        {
            get { return opened; }
        }

        public event WDB GQ
        {
            add { lock (sync) statusChanged += value; }
            remove { lock (sync) statusChanged -= value; }
        }

        public event EventHandler FQ
        {
            add { lock (sync) stateChanged += value; }
            remove { lock (sync) stateChanged -= value; }
        }

        protected virtual void OnStatusChanged(QDB args)
        {
            WDB handler = statusChanged;
            if (handler != null)
                handler(this, args);
        }

        /// <summary>
        /// Raises FQ, the state change (open, close, removal).
        /// </summary>
        protected virtual void AW(EventArgs args)
        {
            EventHandler handler = stateChanged;
            if (handler != null)
                handler(this, args);
        }

        /// <summary>
        /// An operation starts (TW), reports the open connection's status (JW) or ends (ZW): each
        /// is announced to the status listeners (GQ) with the task that runs it.
        /// </summary>
        protected void TW(VDB args)
        {
            OnStatusChanged(args);
        }

        protected void JW(VDB args)
        {
            OnStatusChanged(args);
        }

        protected void ZW(VDB args)
        {
            OnStatusChanged(args);
        }

        /// <summary>
        /// The device came back: the state is announced anew.
        /// </summary>
        protected void FW()
        {
            AW(EventArgs.Empty);
        }

        /// <summary>
        /// Without a device node to ask, every state flag is set.
        /// </summary>
        public virtual CUQ LL()
        {
            return CUQ.KEN | CUQ.FEN | CUQ.MEN | CUQ.OEN;
        }

        /// <summary>
        /// Runs the action; once it has run, the status listeners (GQ) are told of it with the task
        /// it runs in, so that each can run its own step as part of it, and the status they hand
        /// back (QDB.Result) is the connection's.
        /// </summary>
        public XJN FL(FUQ action, IntPtr window, SDB options, SyncCompletedHandler handler, object state)
        {
            return new YMN(new OMN((task, arg) =>
            {
                if (!JL(task, action, window, options))
                    return false;
                QDB args = new QDB(SQ, task, action);
                OnStatusChanged(args);
                if (args.Result != args.I)
                    SQ = args.Result;
                return true;
            }), null, handler, state);
        }

        public XJN LW(SyncCompletedHandler handler, object state)
        {
            return new YMN(new OMN((task, arg) => WL(task, false)), null, handler, state);
        }

        public XJN QW(LDB mode, SyncCompletedHandler handler, object state)
        {
            return new YMN(new OMN((task, arg) => VL(task, mode)), null, handler, state);
        }

        public XJN WW(UOB option, SyncCompletedHandler handler, object state)
        {
            return new YMN(new OMN((task, arg) => PL(task, option)), null, handler, state);
        }

        /// <summary>
        /// Closes an open connection at once, without a task, and announces the change.
        /// </summary>
        public void SW()
        {
            if (!opened)
                return;
            BL(null, null);
            opened = false;
            AW(EventArgs.Empty);
        }

        /// <summary>
        /// The default operation opens the connection: an open one stays open; otherwise QL decides,
        /// and a successful open is announced.
        /// </summary>
        protected virtual bool JL(GJN task, FUQ action, IntPtr window, SDB options)
        {
            if (opened)
                return true;
            if (!QL(task, KUQ.soft, options))
                return false;
            opened = true;
            AW(EventArgs.Empty);
            return true;
        }

        protected virtual bool QL(GJN task, KUQ mode, SDB options)
        {
            return true;
        }

        protected virtual bool BL(GJN task, object state)
        {
            return true;
        }

        public virtual bool WL(GJN task, bool force)
        {
            return true;
        }

        /// <summary>
        /// The base knows no way to reboot a device.
        /// </summary>
        protected virtual bool VL(GJN task, LDB mode)
        {
            return false;
        }

        protected virtual bool PL(GJN task, UOB option)
        {
            return true;
        }

        protected virtual bool OL(GJN task, object state)
        {
            return NL(task, true);
        }

        /// <summary>
        /// Pairing is the device's own; the base has nothing to pair.
        /// </summary>
        protected bool NL(GJN task, bool prompt)
        {
            return true;
        }

        /// <summary>
        /// Ends the current session: the connection is no longer open.
        /// </summary>
        protected bool PB(GJN task, int code)
        {
            opened = false;
            return true;
        }

        /// <summary>
        /// Whether the connection supports rebooting to the mode at all; a connection that
        /// overrides VL decides what it does.
        /// </summary>
        protected virtual bool OB(LDB mode)
        {
            return true;
        }

        /// <summary>
        /// Whether the connection supports the reboot target; the engine's reboot (QW) does not
        /// open first, so a device that cannot be opened (bootloader, recovery) is asked too.
        /// </summary>
        public bool GW(LDB mode)
        {
            return OB(mode);
        }

        bool LUQ.PL(GJN task, UOB option)
        {
            return PL(task, option);
        }

        public void XW(JUQ hold)
        {
            lock (sync)
            {
                held = hold;
                heldChange = false;
            }
        }

        /// <summary>
        /// Stops holding status changes back; with raise set, a change made meanwhile is reported
        /// once, with the status as it is now. Returns whether anything had been held.
        /// </summary>
        public bool NW(bool raise)
        {
            bool changed;
            YUQ current;
            lock (sync)
            {
                if (held == JUQ.none)
                    return false;
                held = JUQ.none;
                changed = heldChange;
                heldChange = false;
                current = status;
            }
            if (changed && raise)
                OnStatusChanged(new QDB(current));
            return true;
        }

        public object GetService(Type serviceType)
        {
            return services.GetService(serviceType);
        }

        public void AddService(Type serviceType, object serviceInstance)
        {
            services.AddService(serviceType, serviceInstance);
        }

        public void AddService(Type serviceType, object serviceInstance, bool promote)
        {
            services.AddService(serviceType, serviceInstance, promote);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            services.AddService(serviceType, callback);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
        {
            services.AddService(serviceType, callback, promote);
        }

        public void RemoveService(Type serviceType)
        {
            services.RemoveService(serviceType);
        }

        public void RemoveService(Type serviceType, bool promote)
        {
            services.RemoveService(serviceType, promote);
        }

        public void Dispose()
        {
            IL(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void IL(bool disposing)
        {
            if (disposing)
            {
                statusChanged = null;
                stateChanged = null;
            }
        }
    }
}
