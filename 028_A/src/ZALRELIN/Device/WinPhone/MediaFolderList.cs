/*
 * Keeps a category's folders and finds them by full path, ignoring case, or by category. It also
 * maps requested bind addresses onto paths under a device storage. AddNew appends a new folder
 * unconditionally and commits the list. Add reuses a folder found at the raw address; otherwise it
 * normalizes the address, looks again and creates a folder only if both lookups miss. The explicit
 * IMediaFolderList members forward to the base list.
 */
using System;

using ZALRELIN.Device;

namespace ZALRELIN.Device.WinPhone
{
    internal class MediaFolderList : DataItemList<MediaFolder, IMediaFolder>, IMediaFolderList
    {
        private MediaCategory owner;

        public MediaFolderList(MediaCategory owner)
        {
            this.owner = owner;
        }

        #region  public methods

        public IMediaFolder AddNew(string path, MediaFolderCategory category)
        {
            // No duplicate check is made here. MediaCategory.OnSync calls Find first, but the
            // default folder it adds is not checked.
            MediaFolder folder = new MediaFolder(owner, path, category);
            Add(folder);
            AcceptChanges();

            return folder;
        }

        public IMediaFolder Add(string bindAddress, MediaFolderCategory category)
        {
            // The storage list is touched only when this first lookup misses, and then at least
            // one storage must exist.
            MediaFolder folder = (MediaFolder)Find(bindAddress);
            if (folder == null)
            {
                MtpObject firstStorage = owner.Device.Connection.Storages[0];
                // An empty or null address becomes the first storage's Unnamed folder.
                if (string.IsNullOrEmpty(bindAddress))
                    bindAddress = firstStorage.FullPath + @"\Unnamed";
                else
                {
                    bool findBindAddress = false;
                    // Only the last path segment survives normalization. For example, with a
                    // storage at \Phone, the address \Phone\A\B becomes \Phone\B.
                    string bindFolder = System.IO.Path.GetFileName(bindAddress);
                    string root = bindAddress;
                    // The root prefix takes each storage's path length in turn, so every storage
                    // compares against a cut of its own size.
                    foreach (MtpStorage storage in owner.Device.Connection.Storages)
                    {
                        root = bindAddress;
                        if (bindAddress.Length > storage.FullPath.Length)
                            root = bindAddress.Substring(0, storage.FullPath.Length);
                        // This comparison is case-sensitive, unlike Find. With a storage path
                        // \Phone and the address \Phone\Pictures, root is \Phone, it matches and
                        // the result is \Phone\Pictures.
                        if (string.Compare(root, storage.FullPath) == 0)
                        {
                            findBindAddress = true;
                            break;
                        }
                    }

                    // An address under no known storage is moved to the first storage, keeping its
                    // last segment. For example, \Other\X becomes \First\X, where \First stands
                    // for the first storage's path.
                    if(!findBindAddress)
                        bindAddress = firstStorage.FullPath + @"\" + bindFolder;
                    else
                    {
                        // An Unnamed folder under a matched storage is placed in a Sent Items
                        // subfolder, so \Phone\Unnamed becomes \Phone\Sent Items\Unnamed.
                        if (string.Compare(@"Unnamed", bindFolder) == 0)
                            bindAddress = root + @"\Sent Items\" + bindFolder;
                        else
                            bindAddress = root + @"\" + bindFolder;
                    }
                }

                // A second lookup catches an address that matches an existing folder only after
                // normalization.
                folder = (MediaFolder)Find(bindAddress);
                if (folder == null)
                {
                    folder = new MediaFolder(owner, bindAddress, category);
                    Add(folder);
                    AcceptChanges();
                }
            }

            return folder;
        }

        public IMediaFolder Find(string bindAddress)
        {
            foreach (MediaFolder folder in this)
            {
                if (string.Equals(folder.FullPath, bindAddress, StringComparison.CurrentCultureIgnoreCase))
                {
                    return folder;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first folder in list order with the given category, or null if there is
        /// none.
        /// </summary>
        public MediaFolder Find(MediaFolderCategory category)
        {
            foreach (MediaFolder folder in this)
                if (folder.Category == category)
                    return folder;

            return null;
        }

        public IMediaFolder Current
        {
            // Always returns null.
            get { return null; }
        }

        #endregion

        #region interface method IMediaFolderList overrides

        void IMediaFolderList.Clear()
        {
            Clear();
        }

        bool IMediaFolderList.Remove(IMediaFolder item)
        {
            return Remove(item);
        }

        void IMediaFolderList.RemoveAt(int index)
        {
            RemoveAt(index);
        }

        IMediaFolder IMediaFolderList.this[int index]
        {
            get { return this[index]; }
        }

        #endregion
    }
}
