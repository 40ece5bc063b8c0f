/*
 * Wraps a file path or a caller's Stream in the matching source or target adapter and forwards it
 * to the same-named IFileItem method. Each helper returns the item's operation as it is, so
 * completion is reported through the handler and userToken the caller passed in.
 */
using System;
using System.Drawing;
using System.IO;
using ZALRELIN = Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    // Methods shared by family of file items
    //
    [PublicApi]
    public static class FileItemHelpers
    {
        /// <summary>
        /// A path goes into a FileStreamTarget, so the item's data is written to that file.
        /// </summary>
        [PublicApi]
        static public IDeviceOperation Get(IFileItem item, string targetPath, ZALRELIN.Device.SyncCompletedHandler completed, object userToken)
        {
            return item.Get(new FileStreamTarget(targetPath), completed, userToken);
        }

        /// <summary>
        /// Wraps a caller-owned Stream in a StreamTarget; newer callers pass a path to the Get
        /// overload above.
        /// </summary>
        [Obsolete("Use Get instead.")]
        [PublicApi]
        static public IDeviceOperation Get(IFileItem item, Stream target, ZALRELIN.Device.SyncCompletedHandler completed, object userToken)
        {
            return item.Get(new StreamTarget(target), completed, userToken);
        }

        /// <summary>
        /// A path is read through a FileStreamSource and sent to the item.
        /// </summary>
        [PublicApi]
        static public IDeviceOperation Put(IFileItem item, string sourcePath, ZALRELIN.Device.SyncCompletedHandler completed, object userToken)
        {
            return item.Put(new FileStreamSource(sourcePath), completed, userToken);
        }

        /// <summary>
        /// Sends the contents of a caller-owned Stream, wrapped in a StreamSource.
        /// </summary>
        [Obsolete("Use Put instead.")]
        [PublicApi]
        static public IDeviceOperation Put(IFileItem item, Stream source, ZALRELIN.Device.SyncCompletedHandler completed, object userToken)
        {
            return item.Put(new StreamSource(source), completed, userToken);
        }

        /// <summary>
        /// The Size argument sends the call to GetImage instead of Get, so the item is delivered as
        /// an image of that size rather than as raw bytes.
        /// </summary>
        [Obsolete("Use IStreamStorage instead.")]
        [PublicApi]
        static public IDeviceOperation Get(IFileItem item, Stream target, Size imageSize, ZALRELIN.Device.SyncCompletedHandler completed, object userToken)
        {
            return item.GetImage(new StreamTarget(target), imageSize, completed, userToken);
        }

        /// <summary>
        /// Append adds the stream's contents through the item's Append method rather than replacing
        /// them through Put.
        /// </summary>
        [PublicApi]
        static public IDeviceOperation Append(IFileItem item, Stream source, ZALRELIN.Device.SyncCompletedHandler completed, object userToken)
        {
            return item.Append(new StreamSource(source), completed, userToken);
        }
    }
}
