using A;
using System;
using System.Collections.Generic;
using System.Drawing;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace ZALRELIN.Device.Android
{
    /// <summary>
    /// The playlists of the music service KN (its DX, 019's YJP), written from KN's calls: KN
    /// creates it for the hub (new WN(device)), empties it (JU(), ListClear), sets its state once
    /// the phone's library is cleared (SyncState), reads its change counter (PKQ.AU) and loads and
    /// sends it (HIN.I, FIN.LL). The list comes from the helper app through
    /// MediaRequests.GetPlaylists and each change goes out as a PlaylistQuery, as the readable
    /// Data/PlaylistList of another version's transfer layer does.
    /// </summary>
    internal class WN : DataItemList<WN.Playlist, EJP>, YJP
    {
        private FV device;
        private EIN syncState;

        public WN(FV device)
        {
            this.device = device;
        }

        /// <summary>
        /// Drops the loaded playlists without sending anything; KN calls it when it is cleared.
        /// </summary>
        internal void JU()
        {
            syncState = EIN.None;
            ListClear();
        }

        public FV Device
        {
            get { return device; }
        }

        public XJN I(SyncCompletedHandler completed, object state)
        {
            syncState = EIN.Running;
            // The state stays Running until the reply sets it.
            return MediaRequests.GetPlaylists(device.Client, new IQResponseEventHandler(OnListResponse), completed, state);
        }

        /// <summary>
        /// A good reply replaces the whole list; each playlist read from the phone starts
        /// unchanged, so the next upload skips it. An error keeps the list.
        /// </summary>
        private void OnListResponse(object sender, IQResponseEventArgs e)
        {
            if (e.State == IQResponseType.response)
            {
                ListClear();
                PlaylistResponse response = e.GetResponse<PlaylistResponse>();
                if (response.items != null)
                {
                    foreach (PlaylistResponse.PlaylistNode node in response.items)
                    {
                        Playlist playlist = new Playlist(this, node);
                        ListAdd(playlist);
                        playlist.DH();
                    }
                }
                syncState = EIN.Completed;
            }
            else
            {
                syncState = EIN.Failed;
            }
        }

        public XJN LL(SyncCompletedHandler completed, object state)
        {
            return LL(completed, null, state);
        }

        /// <summary>
        /// Sends every changed playlist, one request each, in one batch; a removed playlist the
        /// phone never had is settled locally and sends nothing.
        /// </summary>
        public XJN LL(SyncCompletedHandler completed, SyncItemCompletedHandler itemCompleted, object state)
        {
            syncState = EIN.Running;
            YN batch = new YN(device.Client, new SyncCompletedHandler(OnUploadCompleted), completed, state);
            foreach (Playlist playlist in GetChanges())
            {
                batch.YV(playlist.Request(itemCompleted, state));
            }
            batch.PL();
            return batch;
        }

        private void OnUploadCompleted(object sender, SyncCompletedEventArgs e)
        {
            syncState = e.Result == PRN.Success ? EIN.Completed : EIN.Failed;
        }

        /// <summary>
        /// A playlist made here: it has no phone id until the add reply gives one.
        /// </summary>
        public EJP Z(string title)
        {
            Playlist playlist = new Playlist(this, title);
            Add(playlist);
            return playlist;
        }

        /// <summary>
        /// The playlist with the given phone id (a boxed int), or null.
        /// </summary>
        public EJP UQ(object id)
        {
            foreach (Playlist playlist in ToArray())
            {
                if (playlist.NL.Equals(id))
                {
                    return playlist;
                }
            }
            return null;
        }

        bool YJP.CI(EJP item)
        {
            return Contains(item);
        }

        void YJP.Clear()
        {
            base.Clear();
        }

        bool YJP.UI(EJP item)
        {
            return Remove(item);
        }

        void YJP.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        EJP YJP.this[int index]
        {
            get { return base[index]; }
        }

        public EIN SyncState
        {
            get { return syncState; }
            internal set { syncState = value; }
        }

        public int SyncVersion
        {
            get { return base.AU; }
        }

        public KIN DL
        {
            get { return KIN.Audio; }
        }

        public UIN WL
        {
            get { return UIN.ReadWrite; }
        }

        /// <summary>
        /// One playlist (EJP): its phone id, title and tracks.
        /// </summary>
        internal class Playlist : XKQ<Playlist.Data>, EJP
        {
            private WN owner;
            private TrackList tracks;

            internal Playlist(WN owner, string title)
            {
                this.owner = owner;
                // A random placeholder id until the add reply replaces it, as the readable
                // CPlaylist gives.
                QT.Id = new Random(Guid.NewGuid().GetHashCode()).Next();
                QT.Title = title;
                tracks = new TrackList(this);
            }

            internal Playlist(WN owner, PlaylistResponse.PlaylistNode node)
            {
                this.owner = owner;
                QT.Id = node.id;
                QT.Title = node.name;
                tracks = new TrackList(this, node.members);
            }

            public int NL
            {
                get { return QT.Id; }
                internal set { QT.Id = value; }
            }

            object RJP.NL
            {
                get { return QT.Id; }
            }

            public string Title
            {
                get { return QT.Title; }
                set { QT.Title = value; }
            }

            public HNP Category
            {
                get { return HNP.Playlist; }
            }

            public BNP GL
            {
                get { return BNP.None; }
            }

            public TrackList IG
            {
                get { return tracks; }
            }

            CJP EJP.IG
            {
                get { return tracks; }
            }

            /// <summary>
            /// Playlists on the phone are not nested: no parent, as CPlaylist's tag gives 0.
            /// </summary>
            public object EZ
            {
                get { return 0; }
            }

            public FJP YP
            {
                get { return FJP.Normal; }
            }

            /// <summary>
            /// A playlist has no picture of its own to write; nothing is started (CPlaylist's
            /// AddMedia gives null too).
            /// </summary>
            public XJN FL(GDN target, Size size, SyncCompletedHandler completed, object state)
            {
                return null;
            }

            /// <summary>
            /// Sends this playlist's change at once over the helper-app connection.
            /// </summary>
            public XJN LL(SyncItemCompletedHandler completed, object state)
            {
                JN request = Request(completed, state);
                if (request != null)
                {
                    request.PL(owner.device.Client);
                }
                return request;
            }

            /// <summary>
            /// The request for the pending change: an add, a removal (settled locally when the
            /// phone never had the playlist) or an update (none while the phone id is 0).
            /// </summary>
            internal JN Request(SyncItemCompletedHandler completed, object state)
            {
                switch (WY)
                {
                    case RKQ.Added:
                        return CreateRequest(MediaAction.add, new IQResponseEventHandler(OnAddResponse), completed, state);
                    case RKQ.Deleted:
                        if (NL != 0)
                        {
                            return CreateRequest(MediaAction.remove, null, completed, state);
                        }
                        DH();
                        if (completed != null)
                        {
                            completed(this, new SyncItemCompletedEventArgs(state, this, PRN.Success, 0, string.Empty, SRN.Delete));
                        }
                        break;
                    case RKQ.Modified:
                        if (NL != 0)
                        {
                            return CreateRequest(MediaAction.update, new IQResponseEventHandler(OnUpdateResponse), completed, state);
                        }
                        break;
                }
                return null;
            }

            private JN CreateRequest(MediaAction action, IQResponseEventHandler responseHandler, SyncItemCompletedHandler completed, object state)
            {
                IQPacket packet = new IQPacket(IQPacketType.set, new PlaylistQuery(action, ToNode()));
                return new TN(this, packet, responseHandler, completed, state);
            }

            /// <summary>
            /// The node sent: an add or update carries the title and the changed tracks, a
            /// removal the id alone.
            /// </summary>
            private PlaylistResponse.PlaylistNode ToNode()
            {
                PlaylistResponse.PlaylistNode node = new PlaylistResponse.PlaylistNode();
                node.id = NL;
                RKQ state = WY;
                if (state == RKQ.Added || state == RKQ.Modified)
                {
                    node.name = Title;
                    node.members = tracks.ToNodes(state);
                }
                return node;
            }

            /// <summary>
            /// The first node of the reply gives the phone id; the tracks sent with it are
            /// accepted.
            /// </summary>
            private void OnAddResponse(object sender, IQResponseEventArgs e)
            {
                if (e.State == IQResponseType.response)
                {
                    PlaylistResponse response = e.GetResponse<PlaylistResponse>();
                    if (response.items != null && response.items.Length > 0)
                    {
                        NL = response.items[0].id;
                        tracks.AcceptChanges();
                    }
                }
            }

            /// <summary>
            /// Tracks added in the update carry placeholder ids, which the phone returns as oldid
            /// beside their new ids; the tracks are accepted once the phone answers.
            /// </summary>
            private void OnUpdateResponse(object sender, IQResponseEventArgs e)
            {
                if (e.State == IQResponseType.response)
                {
                    PlaylistResponse response = e.GetResponse<PlaylistResponse>();
                    if (response.items != null)
                    {
                        foreach (PlaylistResponse.PlaylistNode node in response.items)
                        {
                            if (node.members == null)
                            {
                                continue;
                            }
                            foreach (PlaylistItemNode member in node.members)
                            {
                                if (member.oldid != 0)
                                {
                                    foreach (Track track in tracks.ToArray())
                                    {
                                        if (track.NL == member.oldid)
                                        {
                                            track.NL = member.id;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    tracks.AcceptChanges();
                }
            }

            internal class Data : NKQ
            {
                public int Id;
                public string Title;
            }
        }

        /// <summary>
        /// The tracks of one playlist (CJP); a change of a track marks an unchanged playlist
        /// modified, so the playlist sends it.
        /// </summary>
        internal class TrackList : DataItemList<Track, KJP>, CJP
        {
            private Playlist playlist;

            internal TrackList(Playlist playlist)
            {
                this.playlist = playlist;
            }

            internal TrackList(Playlist playlist, PlaylistItemNode[] members)
            {
                this.playlist = playlist;
                if (members != null)
                {
                    foreach (PlaylistItemNode member in members)
                    {
                        Track track = new Track(playlist, member);
                        ListAdd(track);
                        track.DH();
                    }
                }
            }

            protected override void CX(HKQ e)
            {
                base.CX(e);
                MKQ action = e.I;
                if (action == MKQ.Created || action == MKQ.Removed || action == MKQ.Modified)
                {
                    if (playlist.WY == RKQ.Unchanged)
                    {
                        playlist.CG();
                    }
                }
            }

            /// <summary>
            /// The nodes of the tracks to send with the playlist in the given state: all of them
            /// for a new playlist, the changed ones for a modified one.
            /// </summary>
            internal PlaylistItemNode[] ToNodes(RKQ playlistState)
            {
                List<PlaylistItemNode> nodes = new List<PlaylistItemNode>();
                foreach (Track track in GetSubChanges(playlistState))
                {
                    nodes.Add(track.ToNode(track.WY));
                }
                return nodes.ToArray();
            }

            /// <summary>
            /// Adds a track for a media id (a boxed int).
            /// </summary>
            public KJP Z(object mediaId)
            {
                Track track = new Track(playlist, (int)mediaId);
                Add(track);
                return track;
            }

            /// <summary>
            /// The first track of the given media id, or null.
            /// </summary>
            public KJP DN(object mediaId)
            {
                foreach (Track track in ToArray())
                {
                    if (track.EX.Equals(mediaId))
                    {
                        return track;
                    }
                }
                return null;
            }

            /// <summary>
            /// Removes the last track with the given track id, as the readable PlaylistItemList
            /// does; false when none has it.
            /// </summary>
            public bool LN(object id)
            {
                for (int i = Count - 1; i >= 0; i--)
                {
                    if (((RJP)base[i]).NL.Equals(id))
                    {
                        RemoveAt(i);
                        return true;
                    }
                }
                return false;
            }

            bool CJP.CI(KJP item)
            {
                return Contains(item);
            }

            void CJP.Clear()
            {
                base.Clear();
            }

            bool CJP.UI(KJP item)
            {
                return Remove(item);
            }

            void CJP.RemoveAt(int index)
            {
                base.RemoveAt(index);
            }

            KJP CJP.this[int index]
            {
                get { return base[index]; }
            }
        }

        /// <summary>
        /// One track of a playlist (KJP): its id in the playlist, the media id it plays and its
        /// place.
        /// </summary>
        internal class Track : XKQ<Track.Data>, KJP
        {
            private Playlist playlist;
            private bool isChecked;
            private IXVONO media;

            internal Track(Playlist playlist, int mediaId)
            {
                this.playlist = playlist;
                QT.MediaId = mediaId;
                // A random placeholder id until the update reply maps it to the phone's id.
                QT.Id = new Random(Guid.NewGuid().GetHashCode()).Next();
            }

            internal Track(Playlist playlist, PlaylistItemNode node)
            {
                this.playlist = playlist;
                QT.Id = node.id;
                QT.MediaId = node.mediaid;
                QT.Order = node.order;
            }

            public int NL
            {
                get { return QT.Id; }
                internal set { QT.Id = value; }
            }

            object RJP.NL
            {
                get { return QT.Id; }
            }

            public object EX
            {
                get { return QT.MediaId; }
            }

            public int KX
            {
                get { return QT.Order; }
                set { QT.Order = value; }
            }

            public bool Checked
            {
                get { return isChecked; }
                set { isChecked = value; }
            }

            public IXVONO FX
            {
                get { return media; }
                set { media = value; }
            }

            /// <summary>
            /// A track's change goes out with its playlist.
            /// </summary>
            public XJN LL(SyncItemCompletedHandler completed, object state)
            {
                return playlist.LL(completed, state);
            }

            /// <summary>
            /// A new track sends its place and the add state, a moved one its place, a removed one
            /// the remove state; the id and media id always.
            /// </summary>
            internal PlaylistItemNode ToNode(RKQ state)
            {
                PlaylistItemNode node = new PlaylistItemNode();
                node.id = QT.Id;
                node.mediaid = QT.MediaId;
                switch (state)
                {
                    case RKQ.Added:
                        node.state = DataUpdateState.Add;
                        node.order = QT.Order;
                        break;
                    case RKQ.Modified:
                        node.order = QT.Order;
                        break;
                    case RKQ.Deleted:
                        node.state = DataUpdateState.Remove;
                        break;
                }
                return node;
            }

            internal class Data : NKQ
            {
                public int Id;
                public int MediaId;
                public int Order;
            }
        }
    }
}
