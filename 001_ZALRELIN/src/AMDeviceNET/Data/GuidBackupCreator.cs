/*
 * Runs a backup for a given or device-supplied GUID once KE reports that an AFCHouseInitiator task
 * succeeded. CreateApplicationBackupReplacement fetches the GUID from the device when none was
 * given and IsBackupUsingManifest finds its flag set. It retries with NJB.I whenever the result
 * code QC is 207. Each attempt goes through CreateApplicationBackup, which also records
 * HasBackupFlag for callers to read afterwards.
 */
using System;
using System.IO;

namespace AMDeviceNET.Data
{
    public class GuidBackupCreator : MBB
    {
        #region Constructors

        protected string m_BackupGuid;
        protected FBB m_BackupFlags;
        private bool m_HasBackupFlag;

        public GuidBackupCreator(YEB AppleDevice, QXJ Destination, string BackupGuid, FBB BackupFlags, BKK Parent, object Key)
            : base(AppleDevice, Destination, Parent, Key)
        {
            this.m_BackupGuid = BackupGuid;
            this.m_BackupFlags = BackupFlags;
        }

        #endregion

        protected override bool I(object State)
        {
            bool retVal = false;

            AFCHouseInitiator initiator = new AFCHouseInitiator(gz, null, AIB.I);
            if (KE(initiator, 0d))
            {
                retVal = CreateApplicationBackupReplacement();
                OUK.I(string.Format(IGB.I(23119), hh), NUK.Info);
            }
            return retVal;
        }

        private bool CreateApplicationBackup()
        {
            CE(XE, TNK.None);
            bool result = false;

            using (DBB backup = new DBB(gz))
            {
                if (backup.AB())
                {
                    if (backup.DB(m_BackupGuid, m_BackupFlags))
                    {
                        result = UF(backup);
                    }
                }
            }

            // True when the backup succeeded or ended with QC 105, but only if FBB.BB was
            // requested; for example, a success without BB in the flags gives false.
            m_HasBackupFlag = (result || QC == 105) && (m_BackupFlags & FBB.BB) == FBB.BB;
            return result;
        }

        private bool CreateApplicationBackupReplacement()
        {
            object reply = null;
            bool result = false;

            // Runs until a backup succeeds, QB is set, or an attempt ends with a code other than
            // 207.
            while (!QB && !result)
            {
                // With an empty GUID and the flag set, the GUID must come from the device; if that
                // request fails or returns an empty value, the method gives up with false.
                if (string.IsNullOrEmpty(m_BackupGuid))
                {
                    if (IsBackupUsingManifest())
                    {
                        if (CE("get system backup guid", TNK.None, string.Empty, false, ref reply))
                        {
                            m_BackupGuid = UHB.I(reply);
                            if (!string.IsNullOrEmpty(m_BackupGuid))
                            {
                                result = CreateApplicationBackup();
                                if (QC == 207)
                                {
                                    m_BackupGuid = NJB.I;
                                    DE("Retrying...", TNK.None, RMK.Warning);
                                    continue;
                                }
                                break;
                            }
                        }
                        return false;
                    }
                }

                // Reached with a GUID already set, or with an empty one when IsBackupUsingManifest
                // returned false.
                result = CreateApplicationBackup();
                if (QC == 207)
                {
                    m_BackupGuid = NJB.I;
                    DE("Retrying...", TNK.None, RMK.Warning);
                }
                else
                {
                    break;
                }
            }

            return result;
        }

        private bool IsBackupUsingManifest()
        {
            // The IGB.I(6936) file in ha is parsed as a property list, and its IGB.I(7020) entry
            // is read as a boolean that defaults to false; a missing file or any read error also
            // gives false, and the error is logged.
            if (RXJ.Z((LXJ)ha, IGB.I(6936)))
            {
                try
                {
                    using (Stream stream = RXJ.I((LXJ)ha, IGB.I(6936), FileOptions.SequentialScan))
                    {
                        ILJ properties = ILJ.I(stream);
                        return properties.DB(IGB.I(7020), false);
                    }
                }
                catch (Exception e)
                {
                    OUK.Z(IGB.I(23244), e);
                }
            }
            return false;
        }

        public bool HasBackupFlag
        {
            get { return m_HasBackupFlag; }
        }
    }
}
