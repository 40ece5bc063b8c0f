/*
 * Represents one member of a playlist, linking a media id (nPlayID) to a playlist entry id
 * (NState) and an order. An item sends nothing itself: NotifyReceived and Update hand off to the
 * owning CPlaylist, so member edits travel inside the playlist's update packet. In that packet,
 * CPlaylistItemPropertySet.ToNode describes the item according to its state.
 */
namespace ZALRELIN.Device.Android.Data
{
    using A;
    using System;
    using System.Runtime.InteropServices;
    using System.Net.Sockets;
    using System.Diagnostics;
    using ZALRELIN.Device.Android.Protocols.Packets;
    using ZALRELIN.Device.Android.Protocols;
    using ZALRELIN.Utility;
    using ZALRELIN.Device;


    internal class CPlaylistItem : DataItemBase<CPlaylistItem.CPlaylistItemPropertySet>, EDPlaylistItem, PackageItem, ITransferItem, ISyncItem
    {
        private CPlaylist mPlaylist;

        private ItemCheckState mDisplayState;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool bCheck;

        public CPlaylistItem(CPlaylist pPlaylist, int nID)
        {
            mPlaylist = pPlaylist;
            PropertySet.nPlayID = nID;
            // A new member gets a random temporary entry id. CPlaylist.OnUpdateResponse replaces
            // it when the device returns that id as oldid.
            PropertySet.NState = new Random(Guid.NewGuid().GetHashCode()).Next();
        }

        public CPlaylistItem(CPlaylist pPlaylist, PlaylistItemNode pInfo)
        {
            mPlaylist = pPlaylist;
            PropertySet.SetPropertySetData(pInfo);
        }

        public TransferJob NotifyReceived(SyncItemCompletedHandler pEvent, object pData)
        {
            return mPlaylist.NotifyReceived(pEvent, pData);
        }

        public JobInfo Update(SyncItemCompletedHandler pEvent, object pData)
        {
            // Returns the playlist's pending transfer without starting it; the playlist's
            // scheduled callback starts it.
            TransferJob pJob = NotifyReceived(pEvent, pData);
            return pJob;
        }

        public object MediaID
        {
            // Boxed nPlayID, which is what PlaylistItemList.Find compares against.
            get { return PropertySet.nPlayID; }
        }

        public int Order
        {
            get { return PropertySet.order; }
            set { PropertySet.order = value; }
        }

        object PackageItem.NID
        {
            get { return PropertySet.NState; }
        }

        public int NID
        {
            get { return PropertySet.NState; }
            set { PropertySet.NState = value; }
        }

        public bool Checked
        {
            get { return bCheck; }
            set { bCheck = value; }
        }

        public ItemCheckState DisplayState
        {
            get { return mDisplayState; }
            set { mDisplayState = value; }
        }



        public class CPlaylistItemPropertySet : ANPropertySet
        {
            public int NState;

            public int order;

            public int nPlayID;

            /// <summary>
            /// A new item sends Add with its order, and a modified item sends only the order, with
            /// its state left at the default. A removed item sends Remove. An unmodified item sends
            /// just its id and media id.
            /// </summary>
            public PlaylistItemNode ToNode(DataItemState ddId)
            {
                PlaylistItemNode pNode = new PlaylistItemNode();
                pNode.id = NState;
                pNode.mediaid = nPlayID;
                switch (ddId)
                {
                    case DataItemState.New:
                        pNode.state   = DataUpdateState.Add;
                        pNode.order = order;
                        break;
                    case DataItemState.Modified:
                        pNode.order = order;
                        break;
                    case DataItemState.Removed:
                        pNode.state   = DataUpdateState.Remove;
                        break;
                }
                return pNode;
            }

            public void SetPropertySetData(PlaylistItemNode pInfo)
            {
                NState = pInfo.id;
                nPlayID = pInfo.mediaid;
                order = pInfo.order;
            }
        }
    }
}
