/*
 * Base for stores that save and refresh through YMN tasks. Save tasks wrap PA, and refresh tasks
 * wrap VZ and mark the store Synced when VZ succeeds. XW chooses how to bring the store into sync
 * from an SJP mode, and DL adds the Synced flag to the base flags.
 */
using DEVICE = ZALRELIN.Device;

namespace A
{
    internal abstract class HAL : TAL, FIN, DRN, CIN, HIN
    {
        /// <summary>
        /// With no parent, the save task runs through OB; with a parent, it is handed to NB and
        /// that result is returned.
        /// </summary>
        public bool JU(YMN parent)
        {
            var task = JU((DEVICE.SyncCompletedHandler)null, (DEVICE.SyncItemCompletedHandler)null,
                       QYL.I);
            return parent == null ? task.OB() : parent.NB(task);
        }

        public XJN LL(DEVICE.SyncCompletedHandler onCompleted,
                      DEVICE.SyncItemCompletedHandler onItemCompleted,
                      object state)
        {
            var task = JU(onCompleted, onItemCompleted, state);
            // The task is started with PL before being returned.
            task.PL();
            return task;
        }

        public XJN LL(DEVICE.SyncCompletedHandler onCompleted, object state) => LL(onCompleted, null, state);

        internal YMN JU(DEVICE.SyncCompletedHandler onCompleted, DEVICE.SyncItemCompletedHandler onItemCompleted, object state)
        {
            var task = new YMN(new OMN(SaveItems), onItemCompleted, onCompleted, state);
            return task;
        }

        private bool SaveItems(YMN task, object state) => PA(task, state);

        protected abstract bool PA(YMN I, object Z);

        /// <summary>
        /// Returns the refresh task without starting it; XW's Forced case calls PL itself.
        /// </summary>
        public XJN SW(DEVICE.SyncCompletedHandler onCompleted, object state)
        {
            var task = new YMN(new OMN(Refresh), null, onCompleted, state);
            return task;
        }

        private bool Refresh(YMN task, object state)
        {
            var loaded = VZ(task, state);
            // When VZ fails, the sync state stays as it was.
            if (loaded)
                eq = EIN.Synced;
            return loaded;
        }

        protected virtual bool VZ(YMN I, object Z) => true;

        public XJN XW(SJP mode, DEVICE.SyncCompletedHandler onCompleted, object state)
        {
            // Enabled, and Auto when already synced, give an immediate VJN built with true. Auto
            // when not synced goes to I, and any other mode throws ArgumentOutOfRangeException.
            switch (mode)
            {
                case SJP.Enabled: return new VJN(true, onCompleted, state);
                case SJP.Auto:
                    if (SyncState == EIN.Synced)
                        return new VJN(true, onCompleted, state);
                    return I(onCompleted, state);
                case SJP.Forced:
                    var refresh = (YMN)SW(onCompleted, state);
                    refresh.PL();
                    return refresh;
                default: throw new System.ArgumentOutOfRangeException(UZL.I(1));
            }
        }

        public XJN NW(SJP mode, DEVICE.SyncCompletedHandler onCompleted, object state) => null;

        public override KIN DL
        {
            get { return base.DL | KIN.Synced; }
        }

        public virtual UIN WL
        {
            get { return UIN.None; }
        }
    }
}
