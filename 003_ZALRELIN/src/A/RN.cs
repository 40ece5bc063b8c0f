/*
 * Holds the folders of one PN owner. Z adds a new folder flagged DP|RP, RG returns the Camera
 * folder and creates one when none exists, and UQ looks up a folder by path. The QAP members
 * forward to the base list.
 */
namespace A
{
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android;

    internal class RN : DataItemList<XN, LAP>, QAP
    {
        private PN owner;

        internal RN(PN owner)
        {
            this.owner = owner;
        }

        public LAP Z(string path, HNP category)
        {
            // The path is passed through NKN.VL before the folder is created.
            path = NKN.VL(path);
            XN item = new XN(owner, path, category, BNP.DP | BNP.RP);
            base.Add(item);
            return item;
        }

        public XN RG
        {
            get
            {
                foreach (LAP lap in this)
                {
                    XN folder;
                    if ((folder = (XN)lap).Category == HNP.Camera)
                    {
                        return folder;
                    }
                }
                // When no Camera folder exists, one is built under the SD card storage path with
                // DP only, not RP. It is added through ListAdd rather than Add, and DH is called
                // on it. Later reads find it in the loop above.
                XN item = new XN(owner, NKN.BL(owner.Device.QW.SDCardStorage.WL, IJ.I(6280), IJ.I(6289)), HNP.Camera, BNP.DP);
                base.ListAdd(item);
                item.DH();
                return item;
            }
        }

        LAP QAP.RG =>
            this.RG;

        public XN UQ(string path)
        {
            foreach (LAP lap in this)
            {
                XN folder;
                // The comparison ignores case, and the first match wins. A path that matches no
                // folder returns null.
                if (string.Compare((folder = (XN)lap).TL, path, true) == 0)
                {
                    return folder;
                }
            }
            return null;
        }

        LAP QAP.UQ(string path) =>
            this.UQ(path);

        void QAP.Clear()
        {
            base.Clear();
        }

        bool QAP.UI(LAP item) =>
            base.Remove(item);

        void QAP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        LAP QAP.this[int index] =>
            base[index];
    }
}
