/*
 * Holds one folder's videos. Z creates a new IN with id 0 under the folder path TL and adds it to
 * the list. Before any data change, JU is called on the folder's HZ object. The WAP members
 * forward to the base list.
 */
namespace A
{
    using System;
    using System.IO;
    using ZALRELIN.Device;
    using ZALRELIN.Device.Android;

    internal class MN : DataItemList<IN, DAP>, WAP
    {
        private XN folder;

        public MN(XN folder)
        {
            this.folder = folder;
        }

        protected override void OnBeforeDataChanged(AKQ item)
        {
            base.OnBeforeDataChanged(item);
            ((PKQ)folder.JU.HZ).JU();
        }

        public DAP Z(string path) =>
            this.Z(path, ZALRELIN.Device.MediaCategoryType.Movie);

        public DAP Z(string path, ZALRELIN.Device.MediaCategoryType category)
        {
            // A path whose root contains the IJ.I(5805) text is first passed through NKN.I before
            // it is joined to the folder path.
            if (Path.GetPathRoot(path).Contains(IJ.I(5805)))
            {
                path = NKN.I(path);
            }
            string fullPath = NKN.Z(folder.TL, path);
            // Id 0 marks the item as new, and both times are the local current time until device
            // data replaces them.
            IN item = new IN(folder, 0, NKN.Z(path), fullPath, DateTime.Now, DateTime.Now);
            base.Add(item);
            return item;
        }

        void WAP.Clear()
        {
            base.Clear();
        }

        bool WAP.UI(DAP item) =>
            base.Remove(item);

        void WAP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        DAP WAP.this[int index] =>
            base[index];
    }
}
