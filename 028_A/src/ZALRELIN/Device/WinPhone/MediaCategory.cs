/*
 * Presents the phone's picture storage as a photo media service by rebuilding a folder list from
 * the device connection on each sync. RequestSync wraps OnSync in a SyncCommandDispatcher and
 * starts it. OnSync takes syncRoot and clears the folders, then marks the state Synchronizing.
 * Next it creates a default folder under the first storage and files every supported device file
 * into a folder keyed by its parent's full path. It ends by setting Synchronized or Failed and
 * bumping syncVersion. Callers read the result through Folders and ItemCount, and use SyncState
 * and SyncVersion to tell whether a newer sync has run.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;

using ZALRELIN.Device;

namespace ZALRELIN.Device.WinPhone
{
    internal class MediaCategory : MediaCategoryBase, IMediaCategory, IBackupSource, IMediaService, IService, IItemSyncService, IMediaFormatProvider
    {
        private PhoneDevice owner;
        private MediaFolderList folders;
        private int syncVersion;
        protected SyncState state;
        /// <summary>
        /// IsSupportedFile compares each entry only after prepending a fixed prefix.
        /// SupportedExtensions hands out a ToArray copy, so callers cannot change this list.
        /// </summary>
        private List<string> extensions = new List<string>() { "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>", "<unreadable>" };
        /// <summary>
        /// Serializes OnSync runs so that two syncs cannot clear and refill the shared folder list
        /// at the same time.
        /// </summary>
        private object syncRoot = new object();

        public MediaCategory(PhoneDevice owner)
        {
            this.owner = owner;
            folders = new MediaFolderList(this);
        }

        private bool IsSupportedFile(string path)
        {
            // Compares the extension returned by Path.GetExtension against each entry with the
            // prefix prepended, ignoring case, and returns false when no entry matches.
            string extension = Path.GetExtension(path);
            foreach (string supported in extensions)
            {
                if (string.Compare(extension, "<unreadable>" + supported, true) == 0)
                    return true;
            }

            return false;
        }

        public virtual IMediaFolderList Folders
        {
            get { return folders; }
        }

        public virtual int ItemCount
        {
            get
            {
                // Recomputed on every read by summing the item counts of all folders, so it
                // reflects whatever the last sync left in the list.
                int count = 0;
                foreach (MediaFolder folder in folders)
                    count += folder.Items.Count;

                Trace.WriteLine(string.Format("<unreadable>", count));
                return count;
            }
        }

        public PhoneDevice Device
        {
            get { return owner; }
        }

        public SyncCommand RequestSyncThumbnails(SyncCompletedHandler handler, object tag)
        {
            return null;
        }

        public SyncCommand RequestSync(SyncScope scope, SyncCompletedHandler handler, object tag)
        {
            switch (scope)
            {
                // All and ChangedOnly behave the same. If the category is already Synchronized, an
                // immediate SyncRequest built with true is returned and nothing is reread;
                // otherwise a full OnSync run starts.
                case SyncScope.All:
                case SyncScope.ChangedOnly:
                    if (SyncState == SyncState.Synchronized)
                        return new SyncRequest(true, handler, tag);
                    return RequestSync(handler, tag);
                // Thumbnails goes to RequestSyncThumbnails, which returns null, and any other
                // scope value throws ArgumentOutOfRangeException.
                case SyncScope.Thumbnails:
                    return RequestSyncThumbnails(handler, tag);
                default:
                    throw new ArgumentOutOfRangeException("<unreadable>");
            }
        }

        public SyncCommand RequestRestore(SyncScope scope, SyncCompletedHandler handler, object tag)
        {
            return null;
        }

        public SyncCommand RequestSyncItems(SyncCompletedHandler handler, SyncItemCompletedHandler itemHandler, object tag)
        {
            throw new NotSupportedException();
        }

        public SyncType SupportedSyncType
        {
            get { return SyncType.Both; }
        }

        public SyncCommand RequestSyncDetails(SyncCompletedHandler handler, object tag)
        {
            throw new NotSupportedException();
        }

        public string[] SupportedExtensions
        {
            get { return extensions.ToArray(); }
        }

        public SyncState SyncState
        {
            get { return state; }
        }

        public int SyncVersion
        {
            get { return syncVersion; }
        }

        public ServiceType ServiceType
        {
            get { return ServiceType.Photo; }
        }

        public MediaFormat PreferredFormat
        {
            // The preferred format comes from the device's screen size, with the media type fixed
            // to image and the picture format fixed to JPEG.
            get { return MediaFormatFactory.Create(owner.DeviceInfo.ScreenSize, MediaType.Image, PictureFormat.Jpeg); }
        }

        public MediaCapabilities Capabilities
        {
            get
            {
                return MediaCapabilities.Browse | MediaCapabilities.Download | MediaCapabilities.Upload
                    | MediaCapabilities.Delete | MediaCapabilities.Thumbnail;
            }
        }

        protected bool OnSync(SyncCommandDispatcher command, object userState)
        {
            bool result = false;

            lock (syncRoot)
            {
                // The list is cleared before the storages are checked. A sync that finds no
                // storage therefore leaves the category with no folders rather than the previous
                // ones.
                folders.ListClear();
                state = SyncState.Synchronizing;

                if (owner.Connection.Storages != null)
                {
                    if (owner.Connection.Storages.Count > 0)
                    {
                        MtpObject root = Device.Connection.Storages[0];
                        // The default folder is made under the first storage before any file is
                        // read, so it exists even when no supported file is found. Reaching this
                        // point is what makes the sync count as successful.
                        MediaFolder defaultFolder = (MediaFolder)folders.AddNew(root.FullPath + @"\Unnamed", MediaFolderCategory.Default);
                        defaultFolder.AcceptChanges();
                        Trace.WriteLine(string.Format("<unreadable>"));
                        result = true;

                        // For each file that passes IsSupportedFile, Find looks up a folder by the
                        // parent's full path, ignoring case, and a Normal folder is created when
                        // none exists. For example, two photos in the same directory end up in one
                        // folder.
                        List<MtpObject> files = owner.Connection.GetAllFiles();
                        foreach (MtpObject file in files)
                        {
                            if (IsSupportedFile(file.Name))
                            {
                                MediaFolder folder = (MediaFolder)folders.Find(file.Parent.FullPath);
                                if (folder == null)
                                    folder = (MediaFolder)folders.AddNew(file.Parent.FullPath, MediaFolderCategory.Normal);

                                // Only objects that are MediaFile instances become items. A
                                // supported object of another type still causes its parent folder
                                // to be created.
                                MediaFile mediaFile = file as MediaFile;
                                if (mediaFile != null)
                                    folder.Items.Add(mediaFile);

                                // Committing after each file marks the folder and its items as
                                // unchanged, so the rebuilt list reports no pending edits.
                                folder.Items.AcceptChanges();
                                folder.AcceptChanges();
                            }
                        }

                        Trace.WriteLine(string.Format("<unreadable>"));
                    }
                }

                // A null or empty storage list leaves result false and the state Failed.
                // syncVersion rises in both cases, so it counts sync attempts, not successes.
                if (result)
                    state = SyncState.Synchronized;
                else
                    state = SyncState.Failed;

                syncVersion++;
            }

            return result;
        }

        public SyncCommand RequestSync(SyncCompletedHandler handler, object tag)
        {
            // OnSync receives a null user state. The dispatcher is started here, before it is
            // returned to the caller.
            SyncCommandDispatcher command = new SyncCommandDispatcher(new SyncCommandHandler(OnSync), null, handler, tag);
            command.RequestSync();
            return command;
        }
    }
}
