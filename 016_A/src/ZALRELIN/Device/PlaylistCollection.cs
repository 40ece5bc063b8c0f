/*
 * Holds a media library's playlists, creates new ones through the library's connection, and finds
 * them by name or by the master kind. Every playlist that is added to the list or replaced in it
 * gets this collection set as its owner.
 */
using System.Collections.Generic;
using WCD = ZALRELIN.Device;

namespace ZALRELIN.Device
{
    internal class PlaylistCollection : WCD.DataItemList<Playlist, IPlaylist>, IPlaylistCollection, System.Collections.ICollection, System.Collections.IEnumerable
    {
        private MediaLibrary _library;

        internal PlaylistCollection(MediaLibrary library)
        {
            _library = library;
        }

        /// <summary>
        /// The connection supplies the new id. The playlist is marked Readable, Writable and
        /// Created and is added to this collection at once.
        /// </summary>
        public IPlaylist Create(string name, PlaylistKind kind)
        {
            long id;
            ((DeviceObject)_library).Connection.CreatePlaylist(out id);
            Playlist playlist = new Playlist(id, name, kind, DataItemStatus.Readable | DataItemStatus.Writable | DataItemStatus.Created);
            Add(playlist);
            return playlist;
        }

        /// <summary>
        /// Reading this property can change the collection. When no playlist has the Master kind,
        /// one is created through the connection with a name from the string table and added, so a
        /// second read returns that same playlist.
        /// </summary>
        public Playlist MasterPlaylist
        {
            get
            {
                using (IEnumerator<IPlaylist> en = ((IEnumerable<IPlaylist>)this).GetEnumerator())
                {
                    Playlist playlist;
                    while (en.MoveNext())
                    {
                        playlist = (Playlist)en.Current;
                        if (playlist.Category == PlaylistKind.Master)
                        {
                            return playlist;
                        }
                    }
                }
                Playlist created = (Playlist)Create(StringData.Get(70076), PlaylistKind.Master);
                return created;
            }
        }

        IPlaylist IPlaylistCollection.MasterPlaylist
        {
            get
            {
                return MasterPlaylist;
            }
        }

        /// <summary>
        /// Returns the first playlist whose name matches while ignoring case, using the current
        /// culture's comparison, e.g. "Favorites" finds "FAVORITES". Returns null when none match.
        /// </summary>
        public Playlist Find(string name)
        {
            using (IEnumerator<IPlaylist> en = ((IEnumerable<IPlaylist>)this).GetEnumerator())
            {
                Playlist playlist;
                while (en.MoveNext())
                {
                    playlist = (Playlist)en.Current;
                    if (string.Compare(playlist.Name, name, true) == 0)
                    {
                        return playlist;
                    }
                }
            }
            return null;
        }

        IPlaylist IPlaylistCollection.Find(string name)
        {
            return Find(name);
        }

        /// <summary>
        /// Base handling runs first; then each added or replaced playlist is pointed back to this
        /// collection.
        /// </summary>
        protected override void OnListChanged(DataItemListChangedEventArgs e)
        {
            base.OnListChanged(e);
            if (e.ChangeType == ListChangeType.Added || e.ChangeType == ListChangeType.Replaced)
            {
                Playlist playlist = (Playlist)e.Item;
                playlist.Collection = this;
            }
        }

        public MediaLibrary Library
        {
            get
            {
                return _library;
            }
        }

        void IPlaylistCollection.Clear()
        {
            base.Clear();
        }

        bool IPlaylistCollection.Remove(IPlaylist playlist)
        {
            return base.Remove(playlist);
        }

        void IPlaylistCollection.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        IPlaylist IPlaylistCollection.this[int index]
        {
            get
            {
                return base[index];
            }
        }
    }
}
