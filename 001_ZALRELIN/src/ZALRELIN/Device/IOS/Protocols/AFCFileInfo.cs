namespace ZALRELIN.Device.IOS.Protocols
{
    using System;
    using System.IO;
    using ZALRELIN.Common;

    /// <summary>
    /// Wraps one path on the phone's AFC file service; file details are cached and reloaded by the
    /// date and length getters, while Name, Extension and MimeType read the cache as it stands,
    /// loading it only when it is still empty.
    /// </summary>
    public class AFCFileInfo : IFileInfo, IStreamSource, IStreamStorage, IFileSystemInfo, IFileInfoExists, IFileInfoName, IFileInfoDelete, IFileInfoLength
    {
        private AFCFileService afcService;
        private string filePath;
        private AFCFileService.DevFileInfo fileInfo;
      
        public AFCFileInfo(AFCFileService service, string path)
        {
            this.afcService = service;
            this.filePath = path;
        }
        /// <summary>
        /// Takes its path from the given details, so the cache is filled before any getter runs and
        /// Name works at once.
        /// </summary>
        public AFCFileInfo(AFCFileService service, AFCFileService.DevFileInfo fileInfo)
        {
            this.afcService = service;
            this.filePath = fileInfo.Path;
            this.fileInfo = fileInfo;
        }

        /// <summary>
        /// Refetches on every call; when the service returns null, a blank record for the path
        /// replaces the cache so later reads never see null.
        /// </summary>
        private void LoadFileInfo()
        {
            fileInfo = afcService.GetFileInfo(filePath);
            if (fileInfo == null)
            {
                this.fileInfo = new AFCFileService.DevFileInfo(filePath);
            }
        }

        /// <summary>
        /// Built from the cached name, which is loaded first if the cache is still empty.
        /// </summary>
        public string MimeType
        {
            get
            {
                return MimeTypes.MimeTypeByFileName(Name);
            }
        }

        public IStreamSource Source { get { return this; } }

        public IStreamStorage Storage { get { return this; } }

        public string FullName
        {
            get { return filePath; }
        }

        public string Extension
        {
            get
            {
                return Path.GetExtension(Name).TrimStart(new char[] { '.' });
            }
        }
      

        public DateTime CreationTime
        {
            get
            {
                LoadFileInfo();
                return fileInfo.createTime;
            }
            // The creation and access time setters change only the cached record; nothing is sent
            // to the phone, and the next getter reload overwrites the value. The phone stores only
            // the last write time, which LastWriteTime's setter sends.
            set
            {
                if (fileInfo == null)
                {
                    LoadFileInfo();
                }
                fileInfo.createTime = value;
            }
        }

        public DateTime LastWriteTime
        {
           get
            {
                LoadFileInfo();
                return fileInfo.modifyTime;
            }
           set
           {
               if (fileInfo == null)
               {
                   LoadFileInfo();
               }
               fileInfo.modifyTime = value;
               afcService.SetFileModifyTime(filePath, value);
           }
        }

        public DateTime LastAccessTime
        {
           get
            {
                LoadFileInfo();
                return fileInfo.accessTime;
            }
           set
           {
               if (fileInfo == null)
               {
                   LoadFileInfo();
               }
               fileInfo.accessTime = value;
           }
        }

        public System.IO.FileAttributes Attributes
        {
            get
            {
                return FileAttributes.Device;
            }
            set
            {
            }
        }

        public bool IsVirtual { get { return true; } }

        public bool Exists
        {
            get
            {
                return afcService.FileExists(filePath);
            }
        }

        public string Name
        {
            get
            {
                if (fileInfo == null)
                {
                    LoadFileInfo();
                }
                return fileInfo.Name;
            }
        }

        /// <summary>
        /// Unlike LoadFileInfo, a failed lookup keeps the old cached record instead of replacing it
        /// with a blank one.
        /// </summary>
        public void Refresh()
        {
            AFCFileService.DevFileInfo fileInfo = afcService.GetFileInfo(filePath);
            if (fileInfo != null)
            {
                this.fileInfo = fileInfo;
            }
        }

        public void Delete()
        {
            afcService.DeleteFile(filePath);
        }

        public long Length
        {
            get
            {
                LoadFileInfo();
                return fileInfo.Size;
            }
        }

        #region IStreamSource 成员

        public System.IO.Stream OpenRead(System.IO.FileOptions options)
        {
            return afcService.OpenRead(filePath);
        }

        #endregion

        #region IStreamStorage 成员

        public System.IO.Stream Create(System.IO.FileOptions options)
        {
            return afcService.Create(filePath);
        }

        #endregion
    }
}
