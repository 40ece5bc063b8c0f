/*
 * Represents one playlist on a connected Android device and turns its local edits into IQ set
 * packets that add, update or remove it on the device. The playlist's own state picks the action
 * in UTransfer. ToNode snapshots the title and changed members into a PlaylistNode, and the
 * response handlers copy device-assigned ids back and accept the changes. Edits reported through
 * NotifyReceived, including those forwarded by member items, are gathered into a single pending
 * TransferInfo held in mSendTask. That transfer is started once, either by a callback posted to
 * the current SynchronizationContext or when a DelayTimer fires. Update and UUpdate take over that
 * pending transfer instead of building a second one.
 */
namespace ZALRELIN.Device.Android.Data
{
    using A;
    using System;
    using System.Collections.Generic;
    using System.Text;
    using ZALRELIN.Device.Android.Protocols.Packets;
    using ZALRELIN.Device.Android.Protocols;
    using System.Runtime.InteropServices;
    using System.Net.Sockets;
    using System.Drawing;
    using System.Security.Cryptography;
    using System.Threading;
    using System.Collections;
    using ZALRELIN.Utility;
    using ZALRELIN.Multimedia;
    using ZALRELIN.Device;

    internal class CPlaylist : DataItemBase<CPlaylist.CPlaylistPropertySet>, EDPlaylist, EDMediaItem, PackageItem, ITransferItem, ISyncItem
    {
        private CDevice mDevice;

        private PlaylistItemList mItems;

        /// <summary>
        /// Transfer built by NotifyReceived but not yet started, or null when nothing is pending.
        /// OnNotifyReceived and UUpdate clear it when they take it over.
        /// </summary>
        private TransferInfo mSendTask;

        /// <summary>
        /// Timer that starts the pending transfer when there is no SynchronizationContext. Each
        /// further NotifyReceived restarts it, so a burst of edits shares one send.
        /// </summary>
        private DelayTimer mScanTimer;

        private EMediaSource mSource = EMediaSource.Playlist;

        internal CPlaylist(CDevice pDevice, string sTitle)
        {
            mDevice = pDevice;
            // A new playlist gets a random non-negative temporary id. OnAddResponse replaces it
            // with the id the device returns.
            PropertySet.NState = new Random(Guid.NewGuid().GetHashCode()).Next();
            PropertySet.sTitle = sTitle;
            mItems = new PlaylistItemList(this);
        }

        internal CPlaylist(CDevice pDevice, PlaylistResponse.PlaylistNode pInfo)
        {
            mDevice = pDevice;
            // Loaded from a device listing, so the id and name come straight from the node.
            PropertySet.SetPropertySetData(this, pInfo);
            mItems = new PlaylistItemList(this, pInfo.members);
        }

        /// <summary>
        /// Only new or modified playlists carry a name and members; a removed or unmodified one
        /// sends just its id. Members come from mItems.ToItemNodes, and each node is built from
        /// that item's own state.
        /// </summary>
        public PlaylistResponse.PlaylistNode ToNode()
        {
            PlaylistResponse.PlaylistNode pNode = new PlaylistResponse.PlaylistNode();
            pNode.id = NID;

            DataItemState state = State;
            if (state == DataItemState.New || state == DataItemState.Modified)
            {
                pNode.name = Title;
                pNode.members = mItems.ToItemNodes(State);
            }
            return pNode;
        }

        /// <summary>
        /// The first call builds the transfer and schedules its start. Calls that arrive before it
        /// starts only add their completion handler to the same transfer and, in the timer case,
        /// push the start back.
        /// </summary>
        internal TransferJob NotifyReceived(SyncItemCompletedHandler pEvent, object pData)
        {
            TransferInfo pTransfer = mSendTask;
            if (pTransfer != null)
            {
                if (mScanTimer != null)
                {
                    mScanTimer.Restart();
                }
                pTransfer.AddCompletiton(pEvent, pData);
            }
            else
            {
                // The node is captured now by UTransfer; the pending transfer is held in mSendTask
                // and started later.
                pTransfer = UTransfer(pEvent, pData);
                mSendTask = pTransfer;
                SynchronizationContext pContext = SynchronizationContext.Current;
                if (pContext != null)
                {
                    // Posting runs OnNotifyReceived after the current work on this context, so
                    // edits made in the same pass join the one transfer.
                    pContext.Post(OnNotifyReceived, Context.EMPTY);
                }
                else
                {
                    // Without a context, the start is deferred through a DelayTimer created with
                    // 500 as its delay argument.
                    mScanTimer = new DelayTimer(500, OnNotifyReceived, Context.EMPTY);
                }
            }
            // Can be null when UTransfer has nothing to send, for example for an unmodified
            // playlist. The scheduled callback then finds mSendTask null and does nothing.
            return pTransfer;
        }

        private void OnNotifyReceived(object pState)
        {
            TransferInfo pTransfer = mSendTask;
            if (pTransfer != null)
            {
                // Both fields are cleared before the start, so a NotifyReceived that comes later
                // builds a fresh transfer instead of adding to this one.
                mScanTimer = null;
                mSendTask = null;
                pTransfer.Start(mDevice.mTransport);
            }
        }

        /// <summary>
        /// Chooses the action from State. New sends an add, and Modified sends an update only when
        /// NID is non-zero. Removed sends a remove only when NID is non-zero; with NID 0 the
        /// playlist is accepted locally and reported as Success at once, with no packet. Any other
        /// state returns null.
        /// </summary>
        public TransferInfo UTransfer(SyncItemCompletedHandler pEvent, object pData)
        {
            TransferInfo pTask = null;
            switch (State)
            {
                case DataItemState.New:
                    pTask = CreateTransfer(MediaAction.add, OnAddResponse, pEvent, pData);
                    break;
                case DataItemState.Removed:
                    if (NID != 0)
                    {
                        pTask = CreateTransfer(MediaAction.remove, null, pEvent, pData);
                    }
                    else
                    {
                        AcceptChanges();
                        if(pEvent != null)
                            pEvent(this, new SyncItemCompletedEventArgs(pData, this, SyncResult.Success, 0, string.Empty, EDProgressType.Hidden));
                    }
                    break;
                case DataItemState.Modified:
                    if (NID != 0)
                    {
                        pTask = CreateTransfer(MediaAction.update, OnUpdateResponse, pEvent, pData);
                    }
                    break;
            }
            return pTask;
        }

        /// <summary>
        /// Takes over a pending NotifyReceived transfer, adds this caller's completion and stops
        /// its timer so the timer does not start it as well. The caller must start what is
        /// returned. A callback already posted to a context later finds mSendTask null and does
        /// nothing.
        /// </summary>
        public TransferInfo UUpdate(SyncItemCompletedHandler pEvent, object pClient)
        {
            TransferInfo pTransfer = mSendTask;
            if (pTransfer != null)
            {
                pTransfer.AddCompletiton(pEvent, pClient);
                mSendTask = null;
                DelayTimer pTimer = mScanTimer;
                if (pTimer != null)
                {
                    mScanTimer = null;
                    pTimer.Stop();
                }
                return pTransfer;
            }
            return UTransfer(pEvent, pClient);
        }

        private TransferInfo CreateTransfer(MediaAction eAction, IQResponseEventHandler pHandler, SyncItemCompletedHandler pEvent, object pData)
        {
            // The node is built when the transfer is created, so edits made after this point are
            // not in this packet.
            PlaylistResponse.PlaylistNode pNode = ToNode();
            IQPacket pPacket = new IQPacket(IQPacketType.set, new PlaylistQuery(eAction, pNode));
            return new TransferInfo(this, pPacket, pHandler, pEvent, pData);
        }

        /// <summary>
        /// Only a successful response counts. On an error the playlist keeps its New state, so
        /// UTransfer would choose add again.
        /// </summary>
        private void OnAddResponse(object pSender, IQResponseEventArgs pEvent)
        {
            if (pEvent.State == IQResponseType.response)
            {
                PlaylistResponse pResponse = pEvent.GetResponse<PlaylistResponse>();
                if (pResponse.items != null)
                {
                    // Only the first returned node is used: its id replaces the temporary NID,
                    // then the members and the playlist accept their changes.
                    foreach (PlaylistResponse.PlaylistNode pNode in pResponse.items)
                    {
                        NID = pNode.id;
                        mItems.AcceptChanges();
                        AcceptChanges();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The device reports each member whose id changed, with oldid holding the id sent in
        /// ToNode and id holding the new one. Every local item still carrying that old id is
        /// renumbered. Example: a member sent with temporary id 12345 and returned as oldid 12345,
        /// id 7 ends with NID 7.
        /// </summary>
        private void OnUpdateResponse(object pSender, IQResponseEventArgs pEvent)
        {
            if (pEvent.State == IQResponseType.response)
            {
                PlaylistResponse pResponse = pEvent.GetResponse<PlaylistResponse>();
                if (pResponse.items != null)
                {
                    foreach (PlaylistResponse.PlaylistNode pNode in pResponse.items)
                    {
                        foreach (PlaylistItemNode pMember in pNode.members)
                        {
                            if (pMember.oldid != 0)
                            {
                                foreach (EDPlaylistItem pEntry in (IEnumerable<EDPlaylistItem>)Items)
                                {
                                    CPlaylistItem pItem = (CPlaylistItem)pEntry;
                                    if (pItem.NID == pMember.oldid)
                                    {
                                        pItem.NID = pMember.id;
                                    }
                                }
                            }
                        }
                    }
                }
                // Accepted after any successful response, even one that lists no items.
                Items.AcceptChanges();
                AcceptChanges();
            }
        }

        /// <summary>
        /// Starts the transfer at once, whether it was taken over from a pending notification or
        /// newly built. Returns null when nothing needs sending.
        /// </summary>
        public JobInfo Update(SyncItemCompletedHandler pEvent, object pData)
        {
            TransferJob pTransfer = UUpdate(pEvent, pData);
            if (pTransfer != null)
            {
                pTransfer.Start(mDevice.mTransport);
            }
            return pTransfer;
        }

        public JobInfo AddMedia(ImportSource pSrc, Size pThumbSize, SyncCompletedHandler pEvent, object pData)
        {
            return null;
        }

        public CDevice Device
        {
            get { return mDevice; }
        }

        object PackageItem.NID
        {
            get { return PropertySet.NState; }
        }

        public int NID
        {
            get
            {
                return PropertySet.NState;
            }
            set { PropertySet.NState = value; }
        }

        public string Title
        {
            get { return PropertySet.sTitle; }
            set { PropertySet.sTitle = value; }
        }

        public EMediaFormat TType
        {
            get { return EMediaFormat.NONE; }
        }

        public EMediaSource Source
        {
            get { return mSource; }
        }

        public EMediaCategory Category
        {
            get { return EMediaCategory.Playlist; }
        }

        EDPlaylistItemList EDPlaylist.List
        {
            get { return mItems; }
        }

        public PlaylistItemList Items
        {
            get { return mItems; }
        }

        object EDPlaylist.Tag
        {
            get { return 0; }
        }

        public bool NRead
        {
            get { return false; }
        }

        public bool UWrite
        {
            get { return false; }
        }

        /// <summary>
        /// Both byte arrays hold the four bytes of the int 0 from BitConverter; they are not empty
        /// arrays.
        /// </summary>
        public byte[] AThumbData
        {
            get { return BitConverter.GetBytes(0); }
        }

        public byte[] UData
        {
            get { return BitConverter.GetBytes(0); }
        }

        public DateTime SDateAdded
        {
            get { return DateTime.MinValue; }
        }

        public DateTime DDateModified
        {
            get { return DateTime.MinValue; }
        }

        public bool EHidden
        {
            get { return false; }
        }

        public bool UBrowsable
        {
            get { return false; }
        }

        public int LDRMState
        {
            get { return 0; }
        }

        public bool TLocked
        {
            get { return false; }
        }

        public bool CHideTN
        {
            get { return false; }
        }

        /// <summary>
        /// NState serves both as the temporary local id of an unsent playlist and as the device id
        /// after an add or a load.
        /// </summary>
        public class CPlaylistPropertySet : ANPropertySet
        {
            public int NState;

            public string sTitle;

            public CPlaylistPropertySet()
            {
            }

            public void SetPropertySetData(CPlaylist pPlaylist, PlaylistResponse.PlaylistNode pInfo)
            {
                NState = pInfo.id;
                this.sTitle = pInfo.name;
            }
        }
    }
}
