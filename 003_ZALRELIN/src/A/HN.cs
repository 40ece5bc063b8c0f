using VI = ZALRELIN.Device.Android.ngImageCategory;
using PI = ZALRELIN.Device.Android.PhotoFile;

namespace A
{
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class HN : TN
    {
        public HN(VI folder, IQPacket packet, ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventHandler responseHandler, ZALRELIN.Device.SyncItemCompletedHandler completedHandler, object userState) : base(folder, packet, responseHandler, completedHandler, userState)
        {
        }

        /// <summary>
        /// After a folder rename succeeds, each child's old and new paths are scanned by the phone (ScanMediaFile),
        /// and a child's path is updated only if the new path is accepted.
        /// </summary>
        protected internal override void SL(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                VI folder = (VI)YV;
                if (folder != null)
                {
                    // The folder's and photo's obfuscated names (IG, TL, AL, JU) are their readable
                    // members: Photos, Path, FileName, the service Parent and its hub Device.
                    foreach (NAP node in folder.Photos)
                    {
                        PI item = (PI)node;
                        base.BB(MediaRequests.ScanMediaFile(folder.Parent.Device.Client, item.Path, null, AJ.I));
                        string newPath = KEN.DL(folder.Path, item.FileName);
                        if (base.BB(MediaRequests.ScanMediaFile(folder.Parent.Device.Client, newPath, null, AJ.I)))
                        {
                            item.GG();
                            item.Path = newPath;
                            item.YG();
                            item.DH();
                        }
                    }
                }
            }
            base.SL(sender, e);
        }
    }
}
