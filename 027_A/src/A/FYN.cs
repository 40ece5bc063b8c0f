using System;
using System.IO;
using System.Threading;

namespace A
{
    /// <summary>
    /// Deletes a file, reporting success instead of throwing: true when the file is gone
    /// afterwards. With a count, a failed delete is tried again that many times in all, with
    /// a short pause between tries (a file another process is closing).
    /// </summary>
    public static class FYN
    {
        public static bool I(string path)
        {
            return I(path, 1);
        }

        public static bool I(string path, int attempts)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    File.Delete(path);
                    return true;
                }
                catch (Exception ex)
                {
                    if (attempt >= attempts)
                    {
                        JKN.I(path, ex);
                        return false;
                    }
                }
                Thread.Sleep(100);
            }
        }
    }
}
