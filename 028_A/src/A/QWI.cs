using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace A
{
    /// <summary>
    /// A class to respresent the basic concept of a Windows device object.
    /// </summary>
    internal class QWI : BAP, PJP, DRN, CIN, HIN, FIN, ONP, VNP, XNP
    {
        private WmRapiConnection device;

        /// <summary>
        /// Created with this object as owner; BWI.Z(string) reads the connection's sync state and
        /// items back through it.
        /// </summary>
        private BWI media;

        private XWI mediaChanges;

        /// <summary>
        /// Six entries are fixed at construction; JW hands out a copy.
        /// </summary>
        private List<string> contentTypes;

        private int syncVersion;

        protected EIN syncState;

        /// <summary>
        /// Taken only inside DownloadChanges; readers of HI and DX do not take it.
        /// </summary>
        private readonly object syncLock = new object();

        public QWI(WmRapiConnection device)
        {
            this.device = device;

            media = new BWI(this);
            mediaChanges = new XWI(this);
            contentTypes = new List<string>();

            contentTypes.AddRange(new string[] { ZQI.I(2313), ZQI.I(2320), ZQI.I(2327), ZQI.I(2334), ZQI.I(2341), ZQI.I(2348) });
        }

        /// <summary>
        /// Compares the extension, dot included and ignoring case, against a fixed prefix joined to
        /// each content type. A path with no extension gives an empty string here.
        /// </summary>
        private bool IsSupportedFile(string path)
        {
            bool tentTypes = false;
            string s = Path.GetExtension(path);

            foreach (string item in contentTypes)
            {
                if (string.Compare(s, string.Concat(ZQI.I(2106), item), true) == 0)
                {
                    tentTypes = true;
                    break;
                }
            }

            return tentTypes;
        }

        public WmRapiConnection JU
        {
            get { return device; }
        }

        /// <summary>
        /// Returns null, so XW with SJP.LL also returns null.
        /// </summary>
        public XJN SW(ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            return null;
        }

        public XJN XW(SJP option, ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            switch (option)
            {
                case SJP.Z:
                case SJP.DL:
                    {
                        // Z and DL share this path: once a sync has completed, nothing is re-read
                        // and a finished VJN built with true is returned.
                        if (SyncState == EIN.Completed)
                        {
                            return new VJN(true, handler, state);
                        }

                        return I(handler, state);
                    }
                case SJP.LL:
                    return SW(handler, state);
                default:
                    // Any other option throws, naming importingOption.
                    throw new ArgumentOutOfRangeException("importingOption");
            }
        }

        public XJN NW(SJP option, ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            return null;
        }

        public YJP DX
        {
            get { return mediaChanges; }
        }

        /// <summary>
        /// Gets the media item collection of root
        /// </summary>
        public VAP HI
        {
            get { return media; }
        }

        /// <summary>
        /// Gets the Photo item collection which are synchronized by this object.
        /// </summary>
        public PAP LX
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the Music item collection which are synchronized by this object.
        /// </summary>
        public PAP WX
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the Video item collection which are synchronized by this object.
        /// </summary>
        public PAP QX
        {
            get { return null; }
        }

        public string[] JW
        {
            get { return contentTypes.ToArray(); }
        }

        public EIN SyncState
        {
            get { return syncState; }
        }

        public int SyncVersion
        {
            get { return syncVersion; }
        }

        public KIN DL
        {
            get { return KIN.Task; }
        }

        public JXP AW
        {
            get { return MNS.DL(HOB.Windows); }
        }

        public NNP TW
        {
            get { return NNP.MediaSync; }
        }

        protected bool DownloadChanges(YMN task, object state)
        {
            bool hasChange = false;

            // Lock to prevent cross-thread accessing.
            lock (syncLock)
            {
                // Cleared before the rebuild, so the lists stay empty when the connection has no
                // items.
                media.ListClear();
                mediaChanges.Clear();
                syncState = EIN.Running;

                // Completed needs only a non-empty ZW.I, even when no item passes the extension
                // check; a null or empty list gives Failed.
                if (null != device.ZW.I && device.ZW.I.Count > 0)
                {
                    Trace.WriteLine(string.Format(ZQI.I(2109)));
                    hasChange = true;

                    foreach (XWS item in device.ZW.I)
                    {
                        if (IsSupportedFile(item.LL))
                        {
                            // Items that SVI.I cannot convert come back null and are skipped.
                            MBS rootDir = SVI.I(item);
                            if (null != rootDir)
                            {
                                media.Z(rootDir);
                            }
                        }
                    }

                    media.AcceptChanges();

                    mediaChanges.I(null, YQI.I).VB();

                    Trace.WriteLine(string.Format(ZQI.I(2210)));
                } // end of device connected

                if (hasChange)
                {
                    syncState = EIN.Completed;
                }
                else
                {
                    syncState = EIN.Failed;
                }

                // Raised after every run, failed ones included.
                syncVersion++; // Sync got complete.
            }

            return hasChange;
        }

        /// <summary>
        /// Starts the task at once with PL before returning it.
        /// </summary>
        public XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            YMN xmn = new YMN(new OMN(DownloadChanges), null, handler, state);
            xmn.PL();
            return xmn;
        }

        /// <summary>
        /// The write: as the upload NW returns null, nothing is written and the task fails.
        /// </summary>
        public XJN LL(ZALRELIN.Device.SyncCompletedHandler handler, ZALRELIN.Device.SyncItemCompletedHandler itemHandler, object state)
        {
            return new VJN(false, handler, state);
        }

        /// <summary>
        /// Like the overload above, returns a VJN built with false and does nothing else.
        /// </summary>
        public XJN LL(ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            return new VJN(false, handler, state);
        }

        public UIN WL { get { return UIN.I; } }
    }
}
