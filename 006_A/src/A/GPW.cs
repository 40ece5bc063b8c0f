namespace A
{
    /// <summary>
    /// A BlackBerry 10 backup file (a tar archive, YDW.qm's kind 2) as BFL lists it: its name,
    /// path and date, deleted on request. No file shows how its content is opened as a device, so
    /// WL fails plainly.
    /// </summary>
    internal class GPW : YPW
    {
        private readonly System.IO.FileInfo file;

        public GPW(string path)
        {
            this.file = new System.IO.FileInfo(path);
        }

        public string I
        {
            get { return file.Name; }
        }

        public string Z
        {
            get { return file.FullName; }
        }

        public System.DateTime DL
        {
            get { return file.CreationTime; }
        }

        public YMP WL
        {
            get { throw new System.NotSupportedException("a BlackBerry 10 backup is not opened as a device"); }
        }

        public bool QL
        {
            get { return false; }
        }

        public bool VL
        {
            get { return false; }
        }

        public void LL()
        {
            System.IO.File.Delete(file.FullName);
        }
    }
}
