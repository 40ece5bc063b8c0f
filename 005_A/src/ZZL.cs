using System;

namespace A
{
    /// <summary>
    /// Conversions of the backup file's items: times are stored in universal time (I) and shown
    /// in local time (Z); a path's storage medium is that of the storage whose root holds it.
    /// </summary>
    static class ZZL
    {
        internal static DateTime I(DateTime time)
        {
            return time.ToUniversalTime();
        }

        internal static DateTime Z(DateTime time)
        {
            return time.ToLocalTime();
        }

        internal static QNP I(MTP storage, string path)
        {
            if (storage != null && path != null)
            {
                foreach (JTP drive in new JTP[] { storage.NQ, storage.QA, storage.BA })
                {
                    if (drive != null && drive.WL != null && path.StartsWith(drive.WL, StringComparison.OrdinalIgnoreCase))
                        return drive.LL;
                }
            }
            return QNP.Unknown;
        }
    }
}
