using System;
using ZALRELIN;
using ZALRELIN.Device;

namespace ZALRELIN_Device
{
    partial class KON : BAP, BJP, DRN, CIN, HIN, FIN, ONP, VNP, XNP
    {
        /// <summary>
        /// Builds the device media list on a background thread and tracks sync state and version.
        /// </summary>
        private GON m_device;
        private EIN m_syncState;
        private int m_syncVersion;
        private FON m_dataItems = new FON();

        public KON(TMP parent)
        {
            m_device = PIN.I(parent);
        }

        private static String[] m_mediaRootPaths =
{
         RSN.I(4258),
         RSN.I(4265),
         RSN.I(4272),
         RSN.I(4279), 
         RSN.I(4286), 
         RSN.I(4293), 
         RSN.I(4300),
         RSN.I(4307),
         RSN.I(4316),
         RSN.I(4323), 
         RSN.I(4332), 
         RSN.I(4339),
         RSN.I(4346), 
         RSN.I(4351),
         RSN.I(4358), 
         RSN.I(4365), 
         RSN.I(4372),
         RSN.I(4377),
         RSN.I(4384)
        };

        public XJN I(SyncCompletedHandler callback, Object userData)
        {
            // 50 is the default root selection passed to the full overload.
            return this.I(50, null, callback, userData);
        }


        public XJN I(int eRoots, VJP options, SyncCompletedHandler callback, Object userData)
        {
            // The state is set before the background work starts, so callers see it at once.
            m_syncState = EIN.SynchronizingFiles;
            YMN asyncInitOperation = new YMN(new OMN(DoInitialize), null, callback, userData);
            bool b = asyncInitOperation.PL();
            return asyncInitOperation;
        }

        private bool DoInitialize(YMN operation, object state)
        {
            // Locked so two runs cannot clear and fill the list at the same time.
            lock (this)
            {
                String path = RSN.I(4224);
                m_dataItems.ListClear();

                IntPtr hndl = m_device.PrepareForTransfer();
                try
                {

                    if (OXN.I(hndl, IntPtr.Zero))
                    {
                        this.BuildSecondSyncList(path, hndl);
                        m_syncState = EIN.Ready;
                    }
                    else
                    {
                        m_syncState = EIN.Error;
                    }

                }
                catch (Exception ex)
                {
                    m_syncState = EIN.Error;
                    System.Diagnostics.Trace.WriteLine(ex.Message);
                    System.Diagnostics.Trace.WriteLine(ex.StackTrace);
                }
                finally
                {
                    bool closed = m_device.CloseTransfer(hndl);
                }

                // The version goes up after every run, whether it succeeded or failed.
                m_syncVersion++;
            }

            return m_syncState == EIN.Ready;
        }

        /// <summary>
        /// Walks the folder tree below parent. Files inside parent itself are not added; each
        /// subfolder's files are added before its children are visited.
        /// </summary>
        internal void BuildSecondSyncList(String parent, IntPtr hFile)
        {
            ZMP[] folder = m_device.GL(parent, hFile);

            foreach (ZMP directory in folder)
            {
                ZMP[] folders = m_device.ZL(directory.Z, hFile);

                foreach (ZMP file in folders)
                {
                    if (!file.BL)
                    {
                        // Only hidden, non-empty files whose path matches a media root are added.
                        if ((file.LL & GMP.HIDDEN) == GMP.HIDDEN)
                        {
                            if (file.DL > 0)
                            {
                                if (IsAllowedMediaType(file.I))
                                {
                                    System.Diagnostics.Trace.WriteLine(GSN.I(RSN.I(4229), file.Z));
                                    OAP newMediaFile = m_dataItems.JU(file, m_device);
                                    ((IKQ)newMediaFile).DH();
                                }
                            }
                        }
                    }
                }
                BuildSecondSyncList(directory.Z, hFile);
            }
        }


        /// <summary>
        /// Matches the path against the fixed list of media root paths.
        /// </summary>
        internal static bool IsAllowedMediaType(String filePath)
        {
            return KEN.I(m_mediaRootPaths, filePath);
        }



        public VAP HI
        {
            get { return m_dataItems; }
        }



        #region DataItemList Members




        public XJN LL(SyncCompletedHandler callback, SyncItemCompletedHandler callbackItem, Object userData)
        {
            return null;
        }

        public XJN LL(SyncCompletedHandler callback, Object userData)
        {
            return null;
        }

        public UIN WL
        {
            get { return UIN.None; }
        }

        public EIN SyncState
        {
            get { return m_syncState; }
        }

        public int SyncVersion
        {
            get { return m_syncVersion; }
        }

        public KIN DL
        {
            get { return (KIN)1; }
        }

        public String[] JW
        {
            get { return m_mediaRootPaths; }
        }

        public JXP AW
        {
            get { return null; }
        }

        public NNP TW
        {
            get { return (NNP)3; }
        }


        #endregion


        #region CIN Members




        public XJN SW(SyncCompletedHandler callback, Object userData)
        {
            return null;
        }




        #endregion

        public YJP DX
        {
            get { return null; }
        }

        public PAP LX
        {
            get { return null; }
        }

        public PAP WX
        {
            get { return null; }
        }

        public PAP QX
        {
            get { return null; }
        }
    }
}
