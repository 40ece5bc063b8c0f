/*
 * Holds one playlist's tracks and creates new tracks with ids issued by the device connection,
 * which it reaches through that playlist's library. Each track that is added or replaced gets the
 * playlist set on it, and Track.Library then depends on that.
 */
using System;
using WCD = ZALRELIN.Device;

namespace ZALRELIN.Device
{
    internal class TrackCollection : WCD.DataItemList<Track, ITrack>, ITrackCollection, System.Collections.ICollection, System.Collections.IEnumerable
    {
        private Playlist _playlist;

        public TrackCollection(Playlist playlist)
        {
            _playlist = playlist;
        }

        public ITrack Create(string path)
        {
            return Create(path, (WCD.MediaCategoryType)2);
        }

        /// <summary>
        /// The id is reserved on the device before the track exists locally. The new track takes
        /// its name, file name and extension from path, gets DateTime.Now as its creation time, and
        /// is flagged Created.
        /// </summary>
        public ITrack Create(string path, WCD.MediaCategoryType category)
        {
            long id;
            ((DeviceObject)_playlist.Library).Connection.CreateTrackId(out id, CategoryConverter.ToNative(category));
            Track track = new Track(id, path, category, DateTime.Now);
            Add(track);
            return track;
        }

        /// <summary>
        /// Setting Playlist here lets the track reach its library and connection.
        /// </summary>
        protected override void OnListChanged(DataItemListChangedEventArgs e)
        {
            base.OnListChanged(e);
            if (e.ChangeType == ListChangeType.Added || e.ChangeType == ListChangeType.Replaced)
            {
                Track track = (Track)e.Item;
                track.Playlist = _playlist;
            }
        }

        void ITrackCollection.Clear()
        {
            base.Clear();
        }

        bool ITrackCollection.Remove(ITrack track)
        {
            return base.Remove(track);
        }

        void ITrackCollection.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        ITrack ITrackCollection.this[int index]
        {
            get
            {
                return base[index];
            }
        }
    }
}
