/*
 * Holds the device's playlists and runs both sync directions for them. ReadSync asks the device
 * for its playlists and, on a successful reply, replaces the list with accepted CPlaylist objects.
 * UWriteSync gathers a transfer for every changed playlist into one PlaylistTransferTask and
 * starts it. mState is active while a run is in progress, then becomes succeeded or failed from
 * the reply or the task's result.
 */
using A;
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN.Device.Android.Protocols.Packets;
using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols;
using ZALRELIN.Device.Android.Data;

namespace ZALRELIN.Device.Android.Data
{
    internal class PlaylistList : DataItemList<CPlaylist, EDPlaylist>, EDPlaylistSource, ICollection, IEnumerable, ISyncSource, ISyncCapable, ISyncTarget, ISyncWriter
    {
        private CDevice mDevice;
        private SyncState mState;

        internal PlaylistList(CDevice pDevice)
        {
            mDevice = pDevice;
        }

        public void Clear()
        {
            // Resets the sync state as well. EDPlaylistSource.Clear below calls base.Clear and
            // leaves mState as it is.
            mState = SyncState.non;
            ListClear();
        }

        public JobInfo ReadSync(SyncCompletedHandler pEvent, Object pData)
        {
            mState = SyncState.active;
            return PlaylistQuery.RequestList(mDevice.mTransport, new IQResponseEventHandler(OnResponseRecieved), pEvent, pData);
        }

        private void OnResponseRecieved(object sender, IQResponseEventArgs responseEvent)
        {
            if (responseEvent.State == IQResponseType.response)
            {
                // The list is cleared only on success; an error reply keeps the current playlists
                // and only records failed.
                base.ListClear();
                PlaylistResponse pResponse = responseEvent.GetResponse<PlaylistResponse>();
                if (pResponse.items != null)
                {
                    foreach (PlaylistResponse.PlaylistNode info in pResponse.items)
                    {
                        CPlaylist pFile = new CPlaylist(mDevice, info);
                        ListAdd(pFile);
                        // Accepted at once, since these playlists already exist on the device.
                        pFile.AcceptChanges();
                    }
                }
                mState = SyncState.succeeded;
            }
            else
            {
                mState = SyncState.failed;
            }
        }

        public JobInfo UWriteSync(SyncCompletedHandler pEvent, Object pData)
        {
            return this.UWriteSync(pEvent, null, pData);
        }

        public JobInfo UWriteSync(SyncCompletedHandler pEvent, SyncItemCompletedHandler pNotify, Object pArgument)
        {
            mState = SyncState.active;
            PlaylistTransferTask pGroup = new PlaylistTransferTask(mDevice.mTransport, new SyncCompletedHandler(OnWriteSyncCompleted), pEvent, pArgument);
            foreach (CPlaylist pPlaylist in GetChanges())
            {
                // Each changed playlist adds its UTransfer, whose action follows that playlist's
                // state. The call passes null as the completion handler and pNotify as the data
                // argument.
                pGroup.AddTask(pPlaylist.UTransfer(null, pNotify));
            }
            pGroup.Start();
            return pGroup;
        }

        private void OnWriteSyncCompleted(object sender, SyncCompletedEventArgs info)
        {
            if (info.Result == SyncResult.Success)
            {
                mState = SyncState.succeeded;
            }
            else
            {
                mState = SyncState.failed;
            }
        }

        EDPlaylist EDPlaylistSource.Find(object ID)
        {
            // ID must be a boxed int; the cast throws for any other type.
            return Find((int)ID);
        }

        public CPlaylist Find(int nID)
        {
            foreach (EDPlaylist pPlaylist in this)
            {
                CPlaylist pItem = (CPlaylist)pPlaylist;
                // Compares NState, which is the device id or, for a playlist not yet sent, its
                // temporary random id.
                if (pItem.PropertySet.NState == (int)nID)
                {
                    return pItem;
                }
            }
            return null;
        }

        public SupportedMediaTypes SupportedMediaTypes
        {
            get
            {
                return SupportedMediaTypes.Playlist;
            }
        }

        public SyncState SyncState
        {
            get
            {
                return mState;
            }
            internal set
            {
                mState = value;
            }
        }

        public EMediaType SourceType
        {
            get
            {
                return EMediaType.HYBRID;
            }
        }

        public EDPlaylist Add(string sTitle)
        {
            // Unlike playlists read from the device, the new one is added through Add rather than
            // ListAdd and is not accepted, and it starts with a temporary random id.
            CPlaylist pFile = new CPlaylist(mDevice, sTitle);
            Add(pFile);
            return pFile;
        }

        bool EDPlaylistSource.Contains(EDPlaylist pItem)
        {
            return base.Contains(pItem);
        }

        void EDPlaylistSource.Clear()
        {
            base.Clear();
        }

        bool EDPlaylistSource.Remove(EDPlaylist pItem)
        {
            return base.Remove(pItem);
        }

        void EDPlaylistSource.RemoveAt(int Index)
        {
            base.RemoveAt(Index);
        }

        EDPlaylist EDPlaylistSource.this[int Index]
        {
            get
            {
                return base[Index];
            }
        }

        /// <summary>
        /// The sync version is the base list's Version.
        /// </summary>
        int ISyncTarget.SyncVersion => base.Version;
    }
}
