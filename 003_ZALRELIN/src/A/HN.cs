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
                    foreach (NAP node in folder.IG)
                    {
                        PI item = (PI)node;
                        base.BB(MediaRequests.ScanMediaFile(folder.JU.JU.Client, item.TL, null, AJ.I));
                        string newPath = KEN.DL(folder.TL, item.AL);
                        if (base.BB(MediaRequests.ScanMediaFile(folder.JU.JU.Client, newPath, null, AJ.I)))
                        {
                            item.GG();
                            item.TL = newPath;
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
