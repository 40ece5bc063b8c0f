/*
 * Holds the members of one CPlaylist and ties list edits to the playlist's change state. Items
 * loaded from the device are added and accepted at once. Later additions, removals and
 * modifications call Update on the parent when the parent is unmodified. ToItemNodes then turns
 * the changed members into nodes for the playlist's packet.
 */
namespace ZALRELIN.Device.Android.Data
{
    using A;
    using ZALRELIN.Device.Android.Protocols;
    using ZALRELIN.Device.Android.Protocols.Packets;
    using ZALRELIN.Device;
    using System;
    using System.Collections.Generic;
    using System.Collections;

    internal class PlaylistItemList : DataItemList<CPlaylistItem, EDPlaylistItem>, EDPlaylistItemList, ICollection, IEnumerable
    {
        private CPlaylist mParent;

        public PlaylistItemList(CPlaylist pParent)
        {
            mParent = pParent;
        }

        /// <summary>
        /// A null mediaItems gives an empty list. Each loaded item is accepted right after ListAdd
        /// because it already exists on the device.
        /// </summary>
        public PlaylistItemList(CPlaylist pParent, PlaylistItemNode[] mediaItems)
        {
            mParent = pParent;
            if (mediaItems != null)
            {
                foreach (PlaylistItemNode pNode in mediaItems)
                {
                    CPlaylistItem pItem = new CPlaylistItem(pParent, pNode);
                    ListAdd(pItem);
                    pItem.AcceptChanges();
                }
            }
        }

        protected override void OnListChanged(ListChangedEventArgs pEvent)
        {
            base.OnListChanged(pEvent);
            ListChangedType pType = pEvent.ListChangedType;
            if (pType == ListChangedType.ItemAdded || pType == ListChangedType.ItemDeleted || pType == ListChangedType.ItemModified)
            {
                // Only an unmodified parent gets Update called; a parent that is already new,
                // modified or removed is left as it is.
                if (mParent.State == DataItemState.Unmodified)
                {
                    mParent.Update();
                }
            }
        }

        public PlaylistItemNode[] ToItemNodes(DataItemState state)
        {
            List<PlaylistItemNode> list = new List<PlaylistItemNode>();
            // Each node uses the item's own State, not the state passed in, which only selects the
            // items through GetSubChanges.
            foreach (CPlaylistItem item in GetSubChanges(state))
            {
                list.Add(item.PropertySet.ToNode(item.State));
            }
            return list.ToArray();
        }

        /// <summary>
        /// NID here is the media id and must be a boxed int; any other type makes the cast throw.
        /// </summary>
        EDPlaylistItem EDPlaylistItemList.Add(object NID)
        {
            CPlaylistItem pItem = new CPlaylistItem(mParent, (int)NID);
            base.Add(pItem);
            return pItem;
        }

        public EDPlaylistItem Find(object ID)
        {
            foreach (EDPlaylistItem pItem in (IEnumerable<EDPlaylistItem>)this)
            {
                CPlaylistItem pInfo = (CPlaylistItem)pItem;
                // Matches by media id with object Equals, so ID must be a boxed int: a boxed long
                // 5 never equals the int 5.
                if (pInfo.PropertySet.nPlayID.Equals(ID))
                {
                    return pItem;
                }
            }
            return null;
        }

        public bool RemoveNID(object ID)
        {
            // Matches the entry id, not the media id, and scans from the end, so only the last
            // matching item is removed.
            for (int i = base.Count - 1; i >= 0; i--)
            {
                EDPlaylistItem pItem = base[i];
                if (((PackageItem)pItem).NID.Equals(ID))
                {
                    base.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        bool EDPlaylistItemList.Contains(EDPlaylistItem pItem)
        {
            return base.Contains(pItem);
        }

        void EDPlaylistItemList.Clear()
        {
            base.Clear();
        }

        bool EDPlaylistItemList.Remove(EDPlaylistItem pItem)
        {
            return base.Remove(pItem);
        }

        void EDPlaylistItemList.RemoveAt(int Index)
        {
            base.RemoveAt(Index);
        }

        EDPlaylistItem EDPlaylistItemList.this[int Index]
        {
            get
            {
                return base[Index];
            }
        }
    }
}
