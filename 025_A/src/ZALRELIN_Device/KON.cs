using System;
using ZALRELIN;
using ZALRELIN.Device;

using A;
using DevicesUtilities;

namespace ZALRELIN_Device
{
    partial class KON : BAP, BJP, DRN, CIN, HIN, FIN, ONP, VNP, XNP
    {
        private GON m_device;
        private EIN m_syncState;
        private int m_syncVersion;
        private FON m_dataItems = new FON();

        public KON(TMP parent)
        {
            m_device = (parent as GON);
        }

        /// <summary>
        /// Nineteen RSN strings, passed to KEN.I by IsAllowedMediaType and returned by JW.
        /// </summary>
        private static String[] m_mediaRootPaths =
{
         RSN.GetString(4258),
         RSN.GetString(4265),
         RSN.GetString(4272),
         RSN.GetString(4279), 
         RSN.GetString(4286), 
         RSN.GetString(4293), 
         RSN.GetString(4300),
         RSN.GetString(4307),
         RSN.GetString(4316),
         RSN.GetString(4323), 
         RSN.GetString(4332), 
         RSN.GetString(4339),
         RSN.GetString(4346), 
         RSN.GetString(4351),
         RSN.GetString(4358), 
         RSN.GetString(4365), 
         RSN.GetString(4372),
         RSN.GetString(4377),
         RSN.GetString(4384)
        };

        public XJN I(SyncCompletedHandler callback, Object userData)
        {
            return this.I(50, null, callback, userData);
        }


        public XJN I(int eRoots, VJP options, SyncCompletedHandler callback, Object userData)
        {
            // Running is set on the caller's thread before the operation starts, so SyncState
            // reads Running straight away.
            m_syncState = EIN.Running;
            YMN asyncInitOperation = new YMN(new OMN(DoInitialize), null, callback, userData);
            asyncInitOperation.PL();
            return asyncInitOperation;
        }

        private bool DoInitialize(YMN operation, object state)
        {
            lock (this)
            {
                String path = RSN.GetString(4224);
                // The list is rebuilt from scratch on every run.
                m_dataItems.ListClear();

                IntPtr hndl = m_device.PrepareForTransfer();
                try
                {

                    // A zero handle is treated as failure, and the walk is not attempted.
                    if (hndl != IntPtr.Zero)
                    {
                        this.BuildSecondSyncList(path, hndl);
                        m_syncState = EIN.Completed;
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
                    m_device.CloseTransfer(hndl);
                }

                // Counts every run, failed ones included.
                m_syncVersion++;
            }

            return m_syncState == EIN.Completed;
        }

        /// <summary>
        /// Goes depth-first through the subfolders of parent and reuses hFile throughout; entries
        /// lying directly in parent are not examined, only those inside its subfolders.
        /// </summary>
        internal void BuildSecondSyncList(String parent, IntPtr hFile)
        {
            ZMP[] folder = m_device.GL(parent, hFile);

            foreach (ZMP directory in folder)
            {
                ZMP[] folders = m_device.ZL(directory.Z, hFile);

                foreach (ZMP file in folders)
                {
                    // An entry is added only if it is not a directory, carries the HIDDEN flag,
                    // has a size above 0 and its name passes IsAllowedMediaType.
                    if (!file.BL)
                    {
                        if ((file.LL & GMP.HIDDEN) == GMP.HIDDEN)
                        {
                            if (file.DL > 0)
                            {
                                if (IsAllowedMediaType(file.I))
                                {
                                    System.Diagnostics.Trace.WriteLine(RSN.GetString(4229) + file.Z);
                                    // The returned item is cast to IKQ and DH is called on it at
                                    // once.
                                    OAP newMediaFile = m_dataItems.JU(file, m_device);
                                    ((IKQ)newMediaFile).DH();
                                }
                            }
                        }
                    }
                }
                // Recursion follows this folder's files, so a parent's items are listed before its
                // children's.
                BuildSecondSyncList(directory.Z, hFile);
            }
        }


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
            get { return KIN.Task; }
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
