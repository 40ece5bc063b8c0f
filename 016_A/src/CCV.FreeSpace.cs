using System;
using System.IO;

namespace A {
    // Moved out of MobileDeviceManagement.cs: the one member of CCV that takes the disk-mode iPod
    // ZDO.
    internal static partial class CCV
    {
        /// <summary>
        /// Returns true only when free space on the system drive is strictly greater than the total
        /// size of the files directly in the device folder. Subfolders are not counted, and a
        /// missing folder counts as 0 bytes.
        /// </summary>
        public static bool I(ZDO device)
        {
            long totalSize = 0L;
            string folder = Path.Combine(device.ZL, UBO.I(740));
            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder);
                foreach (string path in files)
                {
                    FileInfo fileInfo = new FileInfo(path);
                    totalSize += fileInfo.Length;
                }
            }
            // The system drive is measured, not the drive of device.ZL.
            DriveInfo driveInfo = new DriveInfo(Directory.GetDirectoryRoot(Environment.SystemDirectory));
            if ((driveInfo.AvailableFreeSpace) > totalSize)
            {
                return true;
            }
            return false;
        }
    }
}
