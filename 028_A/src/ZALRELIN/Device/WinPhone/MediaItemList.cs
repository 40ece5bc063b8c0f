/*
 * Holds a folder's MediaItems and adds them either from a device MediaFile or from a local path.
 * Path-based items get a file name not already used in the list. Uniqueness is checked against
 * each item's Path, which is the device file name when one is attached.
 */
using System.IO;

using ZALRELIN.Device;

namespace ZALRELIN.Device.WinPhone
{
    internal class MediaItemList : DataItemList<MediaItem, IMediaItem>, IMediaItemList
    {
        private MediaFolder owner;

        public MediaItemList(MediaFolder owner)
        {
            this.owner = owner;
        }

        private bool ContainsPath(string path)
        {
            foreach (MediaItem item in this)
            {
                // A case-sensitive exact match against each item's Path.
                if (item.Path == path)
                    return true;
            }

            return false;
        }

        private string CalculateItemFilePath(string file)
        {
            string extension = Path.GetExtension(file);
            string name = Path.GetFileNameWithoutExtension(file);
            string result = name + extension;
            int index = 1;

            // Retries with the name, a counter and the extension formatted together. The counter
            // starts at 1 and rises until no item already uses the result.
            while (ContainsPath(result))
            {
                result = string.Format("<unreadable>", name, index, extension);
                index++;
            }

            return result;
        }

		#region  IMediaItemList members

		/// <summary>
		/// Adds an item at the specified path to the list
		/// </summary>
		/// <param name="path">The path of the item to add</param>
		/// <returns>The added item</returns>
        public IMediaItem Add(string path)
        {
            // Only the file name part of the path is kept. It goes through
            // PhoneDevice.ConvertToValidFileName with '_' as the replacement character.
            string file = Path.GetFileName(path);
            file = PhoneDevice.ConvertToValidFileName(file, '_');

            // The item has no MediaFile, so it has no device id or size until an upload attaches
            // one.
            MediaItem item = new MediaItem(owner, null, string.Empty);
            item.Path = CalculateItemFilePath(file);
            Add(item);
            return item;
        }

        public IMediaItem Add(MediaFile file)
        {
            MediaItem item = new MediaItem(owner, file, string.Empty);
            Add(item);
            return item;
        }

        /// <summary>
        /// The media type argument is ignored, and the call is the same as Add(path).
        /// </summary>
        public IMediaItem Add(string path, ZALRELIN.Device.MediaCategoryType mediaType)
        {
            return Add(path);
        }

        #endregion

        #region  explicit interface implements

        void IMediaItemList.Clear()
        {
            Clear();
        }

        bool IMediaItemList.Remove(IMediaItem item)
        {
            return Remove(item);
        }

        void IMediaItemList.RemoveAt(int index)
        {
            RemoveAt(index);
        }

        IMediaItem IMediaItemList.this[int index]
        {
            get { return this[index]; }
        }

        #endregion
    }
}
