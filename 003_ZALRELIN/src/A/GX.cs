using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace A
{
    class GX : SNP, PJP, DRN, CIN, HIN, FIN, ONP, VNP, XNP
    {
        public GX(FV device)
        {
            this.device = device;
            // The list gets the device's ZL as its item source and GL as its folder source. The
            // default source is read once from ZL.DX and never refreshed.
            this.items = new CloudMediaItemList(device.ZL, device.GL);
            this.defaultSource = this.device.ZL.DX;
        }

        public INP KS
        {
            get
            {
                return this.items;
            }
        }

        public RNP FS
        {
            get
            {
                // Created on first read and reused after that, with this GX as its owner.
                if (this.categories == null)
                {
                    this.categories = new MediaCategoryCollection(this);
                }
                return this.categories;
            }
        }

        public string[] CS(ZALRELIN.Device.MediaCategoryType category)
        {
            throw new NotImplementedException();
        }

        public JXP US(ZALRELIN.Device.MediaType mediaType, ZALRELIN.Device.MediaCategoryType category)
        {
            throw new NotImplementedException();
        }

        public XJN LL(ZALRELIN.Device.SyncCompletedHandler completed, ZALRELIN.Device.SyncItemCompletedHandler itemCompleted, object userState)
        {
            throw new NotImplementedException();
        }

        public UIN WL
        {
            get
            {
                return UIN.gg;
            }
        }

        public XJN I(ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            YMN request = this.CreateSyncRequest(completed, userState);
            // The state is set to Running before PL is called, so it reads Running from the moment
            // the request starts.
            this.syncState = EIN.Running;
            request.PL();
            return request;
        }

        private YMN CreateSyncRequest(ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            return new YMN(new OMN(this.RunSync), null, completed, userState);
        }
        /// <summary>
        /// The Synchronized attribute locks this instance for the whole method, so two syncs on the
        /// same GX run one after another.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool RunSync(YMN request, object userState)
        {
            // The first query is created before the list is cleared, and the list is cleared even
            // if that query then fails, leaving it empty.
            XJN iqrequest = ((HIN)this.device.ZL).I(null, userState);
            lock (this.items.SyncRoot)
            {
                this.items.ListClear();
            }
            // A failed first request sets Failed and returns false.
            if (request.BB(iqrequest))
            {
                lock (this.items.SyncRoot)
                {
                    foreach (IXVONO cloudMediaItem in this.device.ZL.HI)
                    {
                        // Each item added from ZL is also given a DH() call. GL's items get the
                        // same call below.
                        this.items.ListAdd(cloudMediaItem);
                        cloudMediaItem.DH();
                    }
                }
                // If this second request fails, the list keeps only the ZL items and syncState
                // is set to Failed.
                XJN iqrequest2 = ((HIN)this.device.GL).I(null, userState);
                if (request.BB(iqrequest2))
                {
                    lock (this.items.SyncRoot)
                    {
                        foreach (LAP cloudMediaFolder in this.device.GL.HZ)
                        {
                            // GL items are gathered one folder at a time, in the order of each
                            // folder's IG list.
                            foreach (DAP cloudMediaItem2 in cloudMediaFolder.IG)
                            {
                                this.items.ListAdd((IXVONO)cloudMediaItem2);
                                cloudMediaItem2.DH();
                            }
                        }
                    }
                    this.syncState = EIN.Completed;
                    return true;
                }
                Trace.WriteLine(IJ.I(4720));
                this.syncState = EIN.Failed;
            }
            else
            {
                Trace.WriteLine(IJ.I(4753));
                this.syncState = EIN.Failed;
                return false;
            }
            return false;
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
                // The version comes straight from the item list cast to PKQ.
                return ((PKQ)this.items).AU;
            }
        }

        public KIN DL
        {
            get
            {
                return KIN.GL;
            }
        }

        public XJN LL(ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        public XJN SW(ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        public XJN XW(SJP item, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            throw new NotImplementedException();
        }

        public XJN NW(SJP item, ZALRELIN.Device.SyncCompletedHandler completed, object userState)
        {
            return null;
        }

        public YJP DX
        {
            get
            {
                return this.defaultSource;
            }
        }

        public PAP LX
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public PAP WX
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public PAP QX
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public string[] JW
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public JXP AW
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public NNP TW
        {
            get
            {
                return NNP.BL;
            }
        }

        private MediaCategoryCollection categories;

        private EIN syncState;

        private FV device;

        private YJP defaultSource;

        private CloudMediaItemList items;
    }
}
