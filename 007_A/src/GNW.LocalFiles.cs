using System.Drawing;

namespace A
{
    /// <summary>
    /// The rest of TMP for the backup reader: its QL, Z and I work on local paths (the files a
    /// backup holds are read out to the computer), so these do too, as 028's WWI does them on the
    /// same local paths; OB is the backup file's path.
    /// </summary>
    internal partial class GNW
    {
        private readonly TMP localFiles = new WWI(null);

        public string OB
        {
            get { return this.backupPath; }
        }

        public bool OL(string path) { return localFiles.OL(path); }

        public bool PL(string path, string target) { return localFiles.PL(path, target); }

        public XJN SL(string path, string target, bool move, ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            return localFiles.SL(path, target, move, handler, state);
        }

        public long JL(string path) { return localFiles.JL(path); }

        public bool AL(string path) { return localFiles.AL(path); }

        public bool HL(string path, bool recursive) { return localFiles.HL(path, recursive); }

        public bool XL(string path) { return localFiles.XL(path); }

        public ZMP IL(string path) { return localFiles.IL(path); }

        public string NL(string path) { return localFiles.NL(path); }

        public ZMP[] ZL(string path) { return localFiles.ZL(path); }

        public ZMP[] GL(string path) { return localFiles.GL(path); }

        public ZMP[] YL(string path) { return localFiles.YL(path); }

        public bool EL(string path) { return localFiles.EL(path); }

        public XJN BL(GDN target, string path, Size size, ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            return localFiles.BL(target, path, size, handler, state);
        }

        public XJN VL(string path, string target, ZALRELIN.Device.SyncCompletedHandler handler, VJP format, object state)
        {
            return localFiles.VL(path, target, handler, format, state);
        }
    }
}
