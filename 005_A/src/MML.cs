/*
 * Drives a backup connection built on an FRL file node and takes its task flags from the JML
 * style. JL starts a save pass only from a state other than Loading or Saving. For style DL it
 * runs the device's CreateSyncOperation through I.NB and moves to Loading or Invalid. For style Z
 * with Path.I false it moves straight to Loading. The finally block builds a VDB from the
 * resulting state, passes it to ZW, and also passes it to JW when VQ is set. BL resets the state
 * to Invalid and calls QL on the path.
 */
using System;
using ZALRELIN.Device;

namespace A
{
    internal class MML : HDB
    {
        JML _backupStyle;
        CRL _device;

        public MML(CRL device, string localMyDocumentsPath, string cloudStorageDir, JML backupStyle)
            : base(new FRL(localMyDocumentsPath, cloudStorageDir, backupStyle), StyleToTask(backupStyle))
        {
            _device = device;
            _backupStyle = backupStyle;
        }

        /// <summary>
        /// Builds the node from an existing ARL, and _device stays null here.
        /// </summary>
        public MML(ARL path, JML backupStyle)
            : base(new FRL(path, backupStyle), StyleToTask(backupStyle))
        {
            _backupStyle = backupStyle;
        }

        protected override void IL(bool I)
        {
            base.IL(I);
            // The backup file node was made by this connection: disposing it closes the archive,
            // which writes what was added to it.
            if (I)
            {
                DB.Dispose();
            }
        }

        /// <summary>
        /// Style Z gives call-log and data tasks, DL adds media, and any other value gives none.
        /// </summary>
        private static GUQ StyleToTask(JML I)
        {
            switch (I)
            {
                case JML.Z:
                    return GUQ.CalllogsDI | GUQ.DataDI;

                case JML.DL:
                    return GUQ.CalllogsDI | GUQ.DataDI | GUQ.MediaDI;

                default:
                    return GUQ.None;
            }
        }

        public override CUQ LL()
        {
            if (Task)
            {
                return CUQ.RingUnity;
            }
            else
            {
                return CUQ.None;
            }
        }

        protected override bool JL(GJN I, FUQ Z, IntPtr DL, SDB LL)
        {
            // A connection already Loading accepts the call, one Saving refuses it, and any other
            // state starts a pass.
            switch (SQ)
            {
                case YUQ.Loading:
                    return true;

                case YUQ.Saving:
                    return false;

                default:
                    SQ = YUQ.Saving;

                    VDB eventArgs = new VDB(I, SQ, I.ZL);
                    TW(eventArgs);

                    try
                    {
                        switch (_backupStyle)
                        {
                            case JML.DL:
                                {
                                    I.WB(G.O(G.Code.ConnDeviceFileSystem), IAN.Prepare);

                                    bool succeeded = I.NB(_device.AW.CreateSyncOperation(null, GSN.Code));
                                    if (succeeded)
                                    {
                                        I.WB(G.O(G.Code.ActDecodeAndAccumulate), IAN.Complete);
                                        SQ = YUQ.Loading;
                                    }
                                    else
                                    {
                                        SQ = YUQ.Invalid;
                                    }

                                    return succeeded;
                                }

                            case JML.Z:
                                // With Path.I false the state becomes Loading and the method
                                // returns true. With it true the switch breaks and the method
                                // returns false with the state still Saving.
                                if (!Path.I)
                                {
                                    SQ = YUQ.Loading;
                                    return true;
                                }
                                break;
                        }
                    }
                    catch (Exception E)
                    {
                        // Any exception, including one from a null Path or _device, ends in
                        // Invalid and is written to the trace.
                        SQ = YUQ.Invalid;

                        System.Diagnostics.Trace.WriteLine("MML.JL, " + E.ToString());
                    }
                    finally
                    {
                        // Runs on every exit, including the returns inside try, so listeners
                        // always receive the final state.
                        eventArgs = new VDB(I, SQ, I.ZL);

                        if (VQ)
                        {
                            JW(eventArgs);
                        }

                        ZW(eventArgs);
                    }
                    return false;
            }
        }

        protected override bool QL(GJN I, KUQ Z, SDB DL)
        {
            // Accepts only when Task is true.
            return Task;
        }

        protected override bool BL(GJN I, object Z)
        {
            SQ = YUQ.Invalid;

            ARL path = Path;
            if (path != null)
            {
                path.QL();
            }

            AW(EventArgs.Empty);
            return true;
        }

        public GUQ BackupStyle
        {
            get { return StyleToTask(_backupStyle); }
        }

        internal string Result
        {
            get { return DB.TL; }
        }

        public FRL DB
        {
            get { return (FRL)base.DB; }
        }

        public ARL Path
        {
            get { return DB.JU; }
        }

        internal bool Task
        {
            get
            {
                // False when Path is null, so callers need no separate null check.
                return (Path != null) && (Path.I);
            }
        }
    }
}
