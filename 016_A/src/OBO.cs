using System;

namespace A
{
    internal	 static class OBO
    {
        public static readonly string I;
        /// <summary>
        /// The library's working folder (the settings' work directory, where each device gets its
        /// local copies). The folder is created on first use of OBO. CreateDirectory succeeds if it already
        /// exists.
        /// </summary>
        static OBO()
        {
            OBO.I = ConfigurationFile.Default.Paths.WorkDirectory;
            if (!System.IO.Directory.Exists(OBO.I))
            {
                System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(OBO.I);
            }
        }
    }
}
