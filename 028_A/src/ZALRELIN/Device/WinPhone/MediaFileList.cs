/*
 * Holds the files of one media folder and creates new file items in it. Items created from a path
 * get a file name with invalid characters replaced by underscores, made unique within this list,
 * and they have no MTP object until they are uploaded. Items created from an MtpObject wrap that
 * object and keep its name unchanged. Lookup by id is a linear scan over each item's MTP object
 * id.
 */
using System;
using ZALRELIN.Device;

namespace ZALRELIN.Device.WinPhone
{
    internal class MediaFileList : DataItemList<MediaFileItem, IMediaFileItem>, IMediaFileList
    {
        private MediaFolderItem folder;

        public MediaFileList(MediaFolderItem folder)
        {
            this.folder = folder;
        }

        /// <summary>
        /// Compares the item Key with id cast to string. An item with no MTP object has a null Key,
        /// so it matches a null id.
        /// </summary>
        public IMediaFileItem GetItemById(object id)
        {
            foreach (MediaFileItem item in (System.Collections.IEnumerable)this)
            {
                if (item.Key == (string)id)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Exact, case-sensitive comparison, and only against the names of files in this list.
        /// </summary>
        private bool ContainsName(string name)
        {
            foreach (MediaFileItem item in this)
            {
                if (item.FileName == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The original name is tried first. After that the name is rebuilt from the StringTable
        /// 2358 format, using the base name, a counter starting at 1 and the extension, and the
        /// counter goes up until no file in the list has that name.
        /// </summary>
        private string GetUniqueName(string name)
        {
            string extension = System.IO.Path.GetExtension(name);
            string baseName = System.IO.Path.GetFileNameWithoutExtension(name);
            string candidate = baseName + extension;
            int counter = 1;
            while (ContainsName(candidate))
            {
                candidate = string.Format(StringTable.Get(2358), baseName, counter, extension);
                counter++;
            }
            return candidate;
        }

        public IMediaFileItem CreateItem(string path)
        {
            string name = System.IO.Path.GetFileName(path);
            // Invalid characters are replaced before the uniqueness check, so two names that
            // differ only in those characters are still made distinct.
            name = WinPhoneDevice.ReplaceInvalidChars(name, '_');
            FileKind kind = FileKind.File;
            string extension = System.IO.Path.GetExtension(name);
            // GetExtension keeps the leading dot, and the comparison with the StringTable entry is
            // exact and case-sensitive.
            if (extension == StringTable.Get(2995))
            {
                kind = FileKind.Photo;
            }
            MediaFileItem item = new MediaFileItem(this.folder, null, kind);
            item.FileName = GetUniqueName(name);
            Add(item);
            return item;
        }

        public IMediaFileItem CreateItem(MtpObject source, FileKind kind)
        {
            MediaFileItem item = new MediaFileItem(this.folder, source, kind);
            Add(item);
            return item;
        }

        public IMediaFileItem CreateItem(string path, MediaType type, DateTime addedTime, DateTime modifiedTime)
        {
            string name = System.IO.Path.GetFileName(path);
            name = WinPhoneDevice.ReplaceInvalidChars(name, '_');
            FileKind kind = FileKind.File;
            // A media type value of 1 makes the item a Photo; every other value makes it a File.
            if (type == (MediaType)1)
            {
                kind = FileKind.Photo;
            }
            MediaFileItem item = new MediaFileItem(this.folder, null, kind);
            item.FileName = GetUniqueName(name);
            Add(item);
            return item;
        }

        void IMediaFileList.Clear()
        {
            base.Clear();
        }

        bool IMediaFileList.Remove(IMediaFileItem item)
        {
            return base.Remove(item);
        }

        void IMediaFileList.RemoveAt(int index)
        {
            base.RemoveAt(index);
        }

        IMediaFileItem IMediaFileList.this[int index]
        {
            get
            {
                return base[index];
            }
        }
    }
}
