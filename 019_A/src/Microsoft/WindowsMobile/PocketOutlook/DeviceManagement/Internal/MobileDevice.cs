/*
 * Declares the file-side contracts of the device model. IFileItem is the base for files: it gives
 * names, a path, MIME type and attributes, a synchronous OpenStream, and asynchronous Get, Put,
 * GetImage and Append operations. IMediaFile and IStorage build on it with a duration and with
 * volume details, and shortcuts, group nodes and folder locations cover the other entry kinds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ZALRELIN = Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public interface IFileItem : IFileEntry, IDeviceItem, IRemoteItem
    {
        string Name
        {
            get;
        }
        string Path
        {
            get;
        }
        string Extension
        {
            get;
        }
        string MimeType
        {
            get;
        }
        IFileSystem FileSystem
        {
            get;
        }
        FileItemAttributes Attributes
        {
            get;
        }
        /// <summary>
        /// OpenStream returns a stream at once, while the four methods after it run as
        /// IDeviceOperations that report through the completion handler.
        /// </summary>
        Stream OpenStream(StreamAccess access, FileOptions options);
        IDeviceOperation Get(IStreamTarget target, ZALRELIN.Device.SyncCompletedHandler completed, object userToken);
        IDeviceOperation Put(IStreamSource source, ZALRELIN.Device.SyncCompletedHandler completed, object userToken);
        IDeviceOperation GetImage(IStreamTarget target, Size imageSize, ZALRELIN.Device.SyncCompletedHandler completed, object userToken);
        IDeviceOperation Append(IStreamSource source, ZALRELIN.Device.SyncCompletedHandler completed, object userToken);
    }

    public interface IMediaFile : IMedia, IPlayable, IEntry, IFileItem, IFileEntry, IDeviceItem, IRemoteItem
    {
        double Duration
        {
            get;
        }
    }

    public interface IStorage : IFileItem, IDeviceItem, IEditable, IRemoteItem, IFileEntry
    {
        /// <summary>
        /// This Put overload adds an OverwriteMode and TransferOptions, so a storage volume can
        /// decide how a name clash is settled when a file is copied onto it.
        /// </summary>
        IDeviceOperation Put(IStreamSource source, OverwriteMode mode, TransferOptions options, ZALRELIN.Device.SyncCompletedHandler completed, object userToken);
        string Label
        {
            get;
        }
        string Identifier
        {
            get;
        }
        /// <summary>
        /// SerialNumber is a raw byte array, separate from the string Identifier.
        /// </summary>
        byte[] SerialNumber
        {
            get;
        }
        string MountPoint
        {
            get;
        }
        string FileSystemName
        {
            get;
        }
        int Index
        {
            get;
        }
        /// <summary>
        /// TotalSize, FreeSize and UsedSize are three independent properties, and nothing in the
        /// interface requires them to add up.
        /// </summary>
        long TotalSize
        {
            get;
        }
        long FreeSize
        {
            get;
        }
        long UsedSize
        {
            get;
        }
        bool IsRemovable
        {
            get;
        }
        bool IsBoot
        {
            get;
        }
        IStorageDevice Device
        {
            get;
        }
        StorageMedium Medium
        {
            get;
        }
        IDictionary<string, string> Properties
        {
            get;
        }
        /// <summary>
        /// Mounted and Unmounted are plain EventHandler events, so handlers read the new state from
        /// the storage object.
        /// </summary>
        event EventHandler Mounted;
        event EventHandler Unmounted;
    }

    public interface IShortcut : INamedEntry, IEntry, IDeviceItem, IRemoteItem
    {
        string Path
        {
            get;
        }
    }

    public interface IGroupNode : INamedEntry, INodeContainer, IEntry, IDeviceItem, IRemoteItem
    {
        /// <summary>
        /// Handle is an untyped object.
        /// </summary>
        object Handle
        {
            get;
        }
        NodeKind Kind
        {
            get;
        }
        /// <summary>
        /// Tag is the only settable property of a group node, leaving room for caller data.
        /// </summary>
        object Tag
        {
            get;
            set;
        }
        IGroupNodeCollection Items
        {
            get;
        }
    }

    public interface IFolderLocation : IDeviceItem
    {
        IFolderInfo Folder
        {
            get;
        }
        /// <summary>
        /// A folder location names its file system and a RelativePath together, so the path is
        /// meaningful only within that file system.
        /// </summary>
        IFileSystem FileSystem
        {
            get;
        }
        string RelativePath
        {
            get;
        }
    }
}
