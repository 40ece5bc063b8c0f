/*
 * Adapts one local file path to the file-item operations: it opens streams on the file, copies it
 * to or from stream targets and sources as DeviceOperations, and renders it as a scaled PNG image.
 * Get and Put build a StreamTransfer and start it before returning, so the caller receives an
 * operation that is already running. GetImage runs SaveImage inside a DeviceOperation, and
 * SaveImage in turn uses LoadImage.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ZALRELIN = Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
    public sealed class FileStorage
    {
        /// <summary>
        /// FileInfo records the path without requiring that the file exists; a missing file shows
        /// up only when a stream is opened.
        /// </summary>
        private FileInfo _file;

        public FileStorage(string path)
        {
            _file = new FileInfo(path);
        }

        public Stream OpenRead()
        {
            return _file.OpenRead();
        }

        public Stream Create()
        {
            return _file.Create();
        }

        /// <summary>
        /// Create makes a new file or truncates an existing one, while ReadWrite uses FileMode.Open
        /// and so throws if the file is missing. Any other access value returns null instead of a
        /// stream.
        /// </summary>
        public Stream OpenStream(StreamAccess access, FileOptions options)
        {
            switch (access)
            {
                case StreamAccess.Create:
                    return _file.Create();
                case StreamAccess.Read:
                    return _file.OpenRead();
                case StreamAccess.ReadWrite:
                    return _file.Open(FileMode.Open, FileAccess.ReadWrite);
                default:
                    return null;
            }
        }

        public IDeviceOperation Get(IStreamTarget target, ZALRELIN.Device.SyncCompletedHandler completed, object userToken)
        {
            // The file is the source and the caller's target is the destination; Start is called
            // here, so the caller must not start the operation again.
            DeviceOperation operation = StreamTransfer.Create(new FileStreamSource(_file.FullName), target, completed, userToken);
            operation.Start();
            return operation;
        }

        public IDeviceOperation Put(IStreamSource source, ZALRELIN.Device.SyncCompletedHandler completed, object userToken)
        {
            // Passes the FileInfo itself to the target, so the transfer writes to the same file
            // this object was built for.
            DeviceOperation operation = StreamTransfer.Create(source, new FileStreamTarget(_file), completed, userToken);
            operation.Start();
            return operation;
        }

        public IDeviceOperation GetImage(IStreamTarget target, Size imageSize, ZALRELIN.Device.SyncCompletedHandler completed, object userToken)
        {
            // The work delegate ignores its state argument and returns SaveImage's bool as the
            // result of the work.
            DeviceOperationWork work = new DeviceOperationWork((op, state) => SaveImage(op, target, imageSize));
            DeviceOperation operation = new DeviceOperation(work, null, completed, userToken);
            operation.Start();
            return operation;
        }

        /// <summary>
        /// Returns false and opens no target stream when the image cannot be loaded. Otherwise it
        /// always writes PNG, whatever the source format.
        /// </summary>
        private bool SaveImage(DeviceOperation operation, IStreamTarget target, Size imageSize)
        {
            using (Image image = LoadImage(imageSize))
            {
                if (image != null)
                {
                    using (Stream s = target.OpenStream(FileOptions.SequentialScan))
                    {
                        image.Save(s, ImageFormat.Png);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null for a missing file. Any exception while reading, decoding or scaling is
        /// logged and also gives null, so callers need to handle only the null case.
        /// </summary>
        public Image LoadImage(Size imageSize)
        {
            try
            {
                if (_file.Exists)
                {
                    using (Stream s = _file.OpenRead())
                    {
                        using (Image fullImage = Image.FromStream(s))
                        {
                            // The full-size image is disposed when the using block exits, which
                            // happens after Scale has produced the image that is returned.
                            return ImageScaler.Scale(fullImage, imageSize, ImageScaleMode.Uniform, false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ResourceStrings.Get(397), ex);
            }
            return null;
        }
    }
}
