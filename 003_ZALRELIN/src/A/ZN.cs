/*
 * Handles the reply to a video folder rename. On success, each video is scanned at its old path
 * and at the folder path joined with its file name. Only when the new-path scan succeeds is the
 * video's path changed, between GG and YG, and then marked with DH. base.SL runs last.
 */
namespace A
{
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class ZN : TN
    {
        public ZN(XN folder, IQPacket packet, ZALRELIN.Device.Android.Protocols.Packets.IQResponseEventHandler responseHandler, ZALRELIN.Device.SyncItemCompletedHandler completedHandler, object userState) : base(folder, packet, responseHandler, completedHandler, userState)
        {
        }

        protected internal override void SL(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                XN folder = YV as XN;
                if (folder != null)
                {
                    foreach (DAP node in folder.IG)
                    {
                        IN video = (IN)node;
                        // The result of the old-path scan is not checked.
                        base.BB(MediaRequests.ScanMediaFile(folder.JU.Client, video.TL, null, AJ.I));
                        string newPath = KEN.DL(folder.TL, video.AL);
                        if (base.BB(MediaRequests.ScanMediaFile(folder.JU.Client, newPath, null, AJ.I)))
                        {
                            video.GG();
                            video.TL = newPath;
                            video.YG();
                            video.DH();
                        }
                    }
                }
            }
            // Runs after the path updates, so TN's DH call and the completion handlers see the new
            // paths.
            base.SL(sender, e);
        }
    }
}
