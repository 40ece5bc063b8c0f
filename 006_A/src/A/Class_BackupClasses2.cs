namespace A
{
    /// <summary>
    /// Sync base for objects that are not collections. State is kept the same way as in KKL:
    /// success or failure sets SyncState, and every run bumps SyncVersion.
    /// </summary>
    internal abstract class DFL : HIN
    {
        protected EIN syncState;
        protected int syncVersion;

        protected abstract bool SA(YMN operation, object state);

        protected DFL()
            : base()
        {
        }

        internal YMN JU(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            YMN operation = new YMN(new OMN(this.RunSync), null, completed, state);
            return operation;
        }

        private bool RunSync(YMN operation, object state)
        {
            bool result = this.SA(operation, state);
            if (result)
            {
                this.syncState = EIN.I;
            }
            else
            {
                this.syncState = EIN.PL;
            }
            this.syncVersion++;
            return result;
        }

        /// <summary>
        /// Runs synchronously. With a parent operation the work is nested through NB; without one,
        /// OB runs it directly.
        /// </summary>
        public bool JU(YMN parent)
        {
            YMN operation = this.JU(null, XQW.I);
            if (parent != null)
            {
                return parent.NB(operation);
            }
            return operation.OB();
        }

        public XJN I(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            syncState = EIN.JU;
            YMN operation = this.JU(completed, state);
            operation.PL();
            return operation;
        }

        public EIN SyncState
        {
            get
            {
                return this.syncState;
            }
        }

        public int SyncVersion
        {
            get
            {
                return this.syncVersion;
            }
        }

        public virtual KIN DL
        {
            get
            {
                return KIN.JU;
            }
        }
    }

    internal abstract class LFL : DFL, FIN, DRN, CIN, HIN
    {
        protected LFL()
            : base()
        {
        }

        public bool JU(YMN parent)
        {
            // Both handlers are null, so this call binds to the three-argument overload.
            YMN operation = this.JU(null, null, XQW.I);
            if (parent != null)
            {
                return parent.NB(operation);
            }
            return operation.OB();
        }

        public XJN LL(ZALRELIN.Device.SyncCompletedHandler completed, ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, object state)
        {
            YMN operation = this.JU(completed, itemCompleted, state);
            operation.PL();
            return operation;
        }

        public XJN LL(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            return this.LL(completed, (ZALRELIN.Device.SyncItemCompletedHandler)null, state);
        }

        internal YMN JU(ZALRELIN.Device.SyncCompletedHandler completed, ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, object state)
        {
            YMN operation = new YMN(new OMN(this.RunSync), (object)itemCompleted, completed, state);
            return operation;
        }

        /// <summary>
        /// Unlike DFL, this RunSync does not update SyncState or SyncVersion; PA is responsible for
        /// that.
        /// </summary>
        private bool RunSync(YMN operation, object state)
        {
            return PA(operation, state);
        }

        /// <summary>
        /// The refresh operation is started here, as the sync operation is in I.
        /// </summary>
        public XJN SW(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            YMN operation = new YMN(new OMN(ApplyRefresh), null, completed, state);
            operation.PL();
            return operation;
        }

        /// <summary>
        /// SyncState becomes EIN.I only on success. On failure the previous state is left as it
        /// was.
        /// </summary>
        private bool ApplyRefresh(YMN operation, object state)
        {
            bool result = this.VZ(operation, state);
            if (result)
            {
                syncState = EIN.I;
            }
            return result;
        }

        protected virtual bool VZ(YMN operation, object state)
        {
            return true;
        }

        /// <summary>
        /// SJP.I completes at once with success. SJP.Z syncs only if the object is not already
        /// synced. SJP.DL returns the started refresh operation. Any other mode throws.
        /// </summary>
        public XJN XW(SJP mode, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            switch (mode)
            {
                case SJP.I:
                    {
                        return new VJN(true, completed, state);
                    }
                case SJP.Z:
                    {
                        if (this.SyncState == EIN.I)
                        {
                            return new VJN(true, completed, state);
                        }
                        return this.I(completed, state);
                    }
                case SJP.DL:
                    {
                        return this.SW(completed, state);
                    }
                default:
                    {
                        throw new System.ArgumentOutOfRangeException(PQW.I(1));
                    }
            }
        }

        public XJN NW(SJP mode, ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            return null;
        }

        protected abstract bool PA(YMN operation, object state);

        public override KIN DL
        {
            get
            {
                return base.DL | KIN.Z;
            }
        }

        public virtual UIN WL
        {
            get
            {
                return UIN.JU;
            }
        }
    }
}
