using System;
using System.IO;

namespace A
{
    /// <summary>
    /// The file system of a disk-mode iPod (ZDO.EL): the device's paths are paths under its
    /// mounted folder, so each call works on the local file system.
    /// </summary>
    internal class GDO : UUV
    {
        private GUV device;

        public GDO(GUV device)
        {
            this.device = device;
        }

        public bool I(out KUV I, string Z)
        {
            I = null;
            return false;
        }

        /// <summary>CUV.Z opens for reading, CUV.LL creates or truncates for writing.</summary>
        public Stream Z(string I, CUV Z)
        {
            switch (Z)
            {
                case CUV.Z:
                    return new FileStream(I, FileMode.Open, FileAccess.Read, FileShare.Read);
                case CUV.LL:
                    return new FileStream(I, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
                default:
                    return new FileStream(I, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            }
        }

        public Stream Z(string I, CUV Z, long DL, long LL)
        {
            Stream stream = this.Z(I, Z);
            stream.Position = DL;
            return stream;
        }

        /// <summary>A file opened for writing (its callers write playlist files), as CUV.LL opens it.</summary>
        public Stream DL(string I)
        {
            return this.Z(I, CUV.LL);
        }

        public string[] LL(string I)
        {
            return Directory.GetFiles(I);
        }

        public string[] WL(string I)
        {
            return Directory.GetDirectories(I);
        }

        public string[] LL(string I, FUV Z)
        {
            return Directory.GetFiles(I);
        }

        public string[] QL(string I)
        {
            return Directory.GetFileSystemEntries(I);
        }

        public bool BL(string I)
        {
            return Directory.CreateDirectory(I).Exists;
        }

        public bool VL(string I)
        {
            Directory.Delete(I, true);
            return true;
        }

        public bool OL(string I)
        {
            return Directory.Exists(I);
        }

        public bool PL(string I)
        {
            if (!File.Exists(I))
            {
                return false;
            }
            File.Delete(I);
            return true;
        }

        public bool SL(string I)
        {
            return File.Exists(I);
        }

        public bool XL(string I, string Z)
        {
            File.Move(I, Z);
            return true;
        }

        public void Dispose()
        {
            this.device = null;
        }
    }
}
