/*
 * An HBB task that always adds EBB.DB to the requested flags and overrides TB and UB to return
 * true without doing any work, leaving the rest to the base class.
 */
namespace AMDeviceNET.Data
{
    public class PlistCreator : HBB
    {
        #region Constructors

        public PlistCreator(YEB AppleDevice, QXJ Destination, EBB BackupFlags, BKK Parent, object Key)
            : base(AppleDevice, Destination, BackupFlags | EBB.DB, Parent, Key)
        {
        }

        /// <summary>
        /// Chains to the first constructor, which ORs EBB.DB in again with no further effect.
        /// </summary>
        public PlistCreator(YEB AppleDevice, string Destination, EBB BackupFlags, BKK Parent, object Key)
            : this(AppleDevice, new OWJ(Destination), BackupFlags | EBB.DB, Parent, Key)
        {
        }

        #endregion

        protected override bool TB(string SubFolder, string RootDir, ref string Domains)
        {
            return true;
        }

        protected override bool UB(string SubFolder, string Domain, string RootDir)
        {
            return true;
        }
    }
}
