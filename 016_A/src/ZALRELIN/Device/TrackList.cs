/*
 * Lists the tracks loaded on one device and looks them up by id or path. New tracks get an id from
 * the device connection before they are added, and each added or replaced track is tied back to
 * this list through its Collection property. AppleDevice fills this list during a load and asks it
 * for changed tracks when syncing.
 */
using System;
using System.Collections.Generic;
using WCD = ZALRELIN.Device;

namespace ZALRELIN.Device
{
    internal class TrackList : WCD.DataItemList<DeviceTrack, IDeviceTrack>, ITrackList, System.Collections.ICollection, System.Collections.IEnumerable
    {
        private AppleDevice _device;

        public TrackList(AppleDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// id must be a boxed long. Unboxing a boxed int or another type throws
        /// InvalidCastException, and a null id throws NullReferenceException.
        /// </summary>
        IDeviceTrack ITrackList.Find(object id)
        {
            return Find((long)id);
        }

        /// <summary>
        /// Linear search: the first track with the id is returned, or null when there is none.
        /// </summary>
        public IDeviceTrack Find(long id)
        {
            using (IEnumerator<IDeviceTrack> en = ((IEnumerable<IDeviceTrack>)this).GetEnumerator())
            {
                DeviceTrack track;
                while (en.MoveNext())
                {
                    track = (DeviceTrack)en.Current;
                    if (track.Id == id)
                    {
                        return track;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Compares paths with the case-sensitive, culture-aware string.Compare, so paths that
        /// differ only in letter case do not match.
        /// </summary>
        public IDeviceTrack Find(string path)
        {
            using (IEnumerator<IDeviceTrack> en = ((IEnumerable<IDeviceTrack>)this).GetEnumerator())
            {
                DeviceTrack track;
                while (en.MoveNext())
                {
                    track = (DeviceTrack)en.Current;
                    if (string.Compare(track.Path, path) == 0)
                    {
                        return track;
                    }
                }
            }
            return null;
        }

        public IDeviceTrack Create(string path)
        {
            return Create(path, (WCD.MediaCategoryType)1);
        }

        /// <summary>
        /// The id from the connection is assigned before Add, so the track already has its device
        /// id when the list change fires.
        /// </summary>
        public IDeviceTrack Create(string path, WCD.MediaCategoryType category)
        {
            DeviceTrack track = new DeviceTrack(path, category);
            long id;
            ((DeviceObject)_device).Connection.CreateTrackId(out id, CategoryConverter.ToNative(category));
            track.AssignId(id);
            Add(track);
            return track;
        }

        public IDeviceTrack Create(string path, string playlistName)
        {
            return null;
        }

        /// <summary>
        /// Base handling runs first; then each added or replaced track is pointed back to this
        /// list.
        /// </summary>
        protected override void OnListChanged(DataItemListChangedEventArgs e)
        {
            base.OnListChanged(e);
            if (e.ChangeType == ListChangeType.Added || e.ChangeType == ListChangeType.Replaced)
            {
                DeviceTrack track = (DeviceTrack)e.Item;
                track.Collection = this;
            }
        }

        public AppleDevice Owner
        {
            get
            {
                return _device;
            }
        }

        bool ITrackList.Contains(IDeviceTrack track)
        {
            return base.Contains(track);
        }

        void ITrackList.Clear()
        {
            base.Clear();
        }

        bool ITrackList.Remove(IDeviceTrack track)
        {
            return base.Remove(track);
        }

        void ITrackList.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        IDeviceTrack ITrackList.this[int index]
        {
            get
            {
                return base[index];
            }
        }
    }
}
