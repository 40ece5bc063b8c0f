namespace A
{
    /// <summary>
    /// Base for list collections that sync as one unit: subclasses implement SA, and this class
    /// records the outcome in SyncState and bumps SyncVersion after each run.
    /// </summary>
    internal abstract class KKL<T0> : System.Collections.Generic.List<T0>, HIN
    {
        protected abstract bool SA(YMN operation, object state);

        protected EIN syncState;
        protected int syncVersion;

        protected KKL()
            : base()
        {
        }

        internal YMN JU(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            YMN operation = new YMN(new OMN(this.RunSync), null, completed, state);
            return operation;
        }

        /// <summary>
        /// Runs when the operation executes. Success sets SyncState to EIN.I and failure to EIN.PL.
        /// SyncVersion goes up either way, so callers can see that a sync was attempted even if it
        /// failed.
        /// </summary>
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
            // The increment is unchecked, so after int.MaxValue runs the value wraps to a negative
            // number.
            this.syncVersion++;
            return result;
        }

        /// <summary>
        /// SyncState is set to EIN.JU before the operation starts, so it already reads as in
        /// progress while PL runs the work.
        /// </summary>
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

    /// <summary>
    /// List variant that can also report per-item results. The item handler travels as the
    /// operation's state object and is handed to RunSync.
    /// </summary>
    internal abstract class FKL<TItem> : KKL<TItem>, FIN, DRN, CIN, HIN where TItem : class
    {
        protected FKL()
            : base()
        {
        }

        public XJN LL(ZALRELIN.Device.SyncCompletedHandler completed, ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, object state)
        {
            YMN operation = this.JU(completed, itemCompleted, state);
            operation.PL();
            return operation;
        }

        public XJN LL(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            // The null is cast so the call binds to the three-argument overload and not back to
            // this one.
            return this.LL(completed, (ZALRELIN.Device.SyncItemCompletedHandler)null, state);
        }

        internal YMN JU(ZALRELIN.Device.SyncCompletedHandler completed, ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, object state)
        {
            YMN operation = new YMN(new OMN(this.RunSync), (object)itemCompleted, completed, state);
            return operation;
        }

        /// <summary>
        /// Works out one overall status for every item: success gives PRN.I, a ZL (cancel) flag on
        /// the operation gives PRN.PL, and any other failure gives PRN.Z.
        /// </summary>
        private bool RunSync(YMN operation, object itemHandlerState)
        {
            bool result = this.PA(operation, itemHandlerState);
            PRN status = (result) ? PRN.I : ((((KMN)operation).ZL) ? PRN.PL : PRN.Z);
            // The handler comes back out of the state that JU stored. When no handler was
            // supplied, no item events are raised.
            ZALRELIN.Device.SyncItemCompletedHandler itemHandler = (ZALRELIN.Device.SyncItemCompletedHandler)SQW.I(itemHandlerState);
            if (itemHandler != null)
            {
                TItem item;
                using (System.Collections.Generic.List<TItem>.Enumerator enumerator = this.GetEnumerator())
                    while (enumerator.MoveNext())
                    {
                        item = enumerator.Current;
                        // These lists track no per-item state, so every item is reported with
                        // SRN.None.
                        ZALRELIN.Device.SyncItemCompletedEventArgs args = new ZALRELIN.Device.SyncItemCompletedEventArgs(itemHandlerState, (object)item, status, ((KMN)operation).TW, ((KMN)operation).WL, SRN.None);
                        itemHandler((object)operation, args);
                    }
            }
            return result;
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
                return UIN.DL;
            }
        }
    }

    /// <summary>
    /// Sync base for DataItemList collections. SyncVersion is taken from the base list's AU and not
    /// from a counter kept here.
    /// </summary>
    internal abstract class CKL<TItem, TBase> : ZALRELIN.Device.DataItemList<TItem, TBase>, HIN where TItem : class, IKQ, TBase
    {
        protected EIN syncState;

        protected abstract bool SA(YMN operation, object state);

        protected CKL()
            : base()
        {
        }

        internal YMN JU(ZALRELIN.Device.SyncCompletedHandler completed, object state)
        {
            YMN operation = new YMN(new OMN(this.RunSync), null, completed, state);
            return operation;
        }

        /// <summary>
        /// base.JU() runs before SA. If SA throws, SyncState is set to EIN.PL first and the
        /// exception is rethrown unchanged.
        /// </summary>
        private bool RunSync(YMN operation, object state)
        {
            base.JU();
            bool result = false;
            try
            {
                result = SA(operation, state);
            }
            catch (System.Exception)
            {
                syncState = EIN.PL;
                throw;
            }
            if (result)
            {
                syncState = EIN.I;
            }
            else
            {
                syncState = EIN.PL;
            }
            return result;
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
            set
            {
                syncState = value;
            }
        }

        public virtual KIN DL
        {
            get
            {
                return KIN.JU;
            }
        }

        int HIN.SyncVersion
        {
            get
            {
                return base.AU;
            }
        }
    }

    internal abstract class UKL<TItem, TBase> : CKL<TItem, TBase>, FIN, DRN, CIN, HIN where TItem : class, IKQ, TBase
    {
        protected UKL()
            : base()
        {
        }

        /// <summary>
        /// Empties the list and resets SyncState to EIN.DL before calling the base JU.
        /// </summary>
        public void JU()
        {
            base.ListClear();
            syncState = EIN.DL;
            base.JU();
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
        /// Same overall status rules as FKL. In addition, each item's own WY value is mapped to an
        /// SRN item status.
        /// </summary>
        private bool RunSync(YMN operation, object itemHandlerState)
        {
            bool result = this.PA(operation, itemHandlerState);
            PRN status;
            if (result)
            {
                status = PRN.I;
            }
            else if (((KMN)operation).ZL)
            {
                status = PRN.PL;
            }
            else
            {
                status = PRN.Z;
            }
            ZALRELIN.Device.SyncItemCompletedHandler itemHandler = (ZALRELIN.Device.SyncItemCompletedHandler)SQW.I(itemHandlerState);
            if (itemHandler != null)
            {
                foreach (TBase entry in (System.Collections.Generic.IEnumerable<TBase>)this)
                {
                    // The foreach walks the list as TBase, and the constraint TItem : TBase lets
                    // each entry be cast back to TItem through object.
                    TItem item = (TItem)(object)entry;
                    SRN itemStatus;
                    switch (item.WY)
                    {
                        case RKQ.Z:
                            itemStatus = SRN.I;
                            break;
                        case RKQ.PL:
                            itemStatus = SRN.PL;
                            break;
                        case RKQ.BL:
                            itemStatus = SRN.BL;
                            break;
                        // Any WY value not listed here is reported as SRN.None.
                        default:
                            itemStatus = SRN.None;
                            break;
                    }
                    ZALRELIN.Device.SyncItemCompletedEventArgs args = new ZALRELIN.Device.SyncItemCompletedEventArgs(itemHandlerState, (object)item, status, ((KMN)operation).TW, ((KMN)operation).WL, itemStatus);
                    itemHandler((object)operation, args);
                }
            }
            return result;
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
