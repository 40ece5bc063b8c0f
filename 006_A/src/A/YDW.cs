using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Text;
using System.Xml;

namespace A
{
    /// <summary>
    /// The reader of BlackBerry backup files, written from its callers (BFL's scan and single open,
    /// the extract tasks VFL and OFL). qm tells a file's kind from its opening bytes: 1 for a
    /// Desktop backup (a zip archive: its schema and one file a database, as 007's GNW reads it),
    /// 2 for a BlackBerry 10 backup (a tar archive), 0 for anything else. qn makes the Desktop
    /// backup of a file, with the version its schema gives first (the first element of the
    /// archive's XML entry, as GNW reads the version before the rest); the device's ids are named
    /// in the hidden table and stay empty. An instance extracts a Desktop backup's files into a
    /// folder, reporting each file to its progress handler; I() cancels it between files.
    /// </summary>
    internal class YDW
    {
        private volatile bool cancelled;

        internal static int qm(string path)
        {
            byte[] head = new byte[262];
            int read;
            using (FileStream stream = File.OpenRead(path))
            {
                read = stream.Read(head, 0, head.Length);
            }
            if (read >= 4 && head[0] == (byte)'P' && head[1] == (byte)'K' && head[2] == 3 && head[3] == 4)
            {
                return 1;
            }
            if (read >= 262 && Encoding.ASCII.GetString(head, 257, 5) == "ustar")
            {
                return 2;
            }
            return 0;
        }

        /// <summary>The Desktop backup of the file, or null when its schema gives no version.</summary>
        internal static WFL qn(string path)
        {
            EWM archive = new EWM(path);
            try
            {
                foreach (ZipEntry entry in archive)
                {
                    if (!entry.Name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    XmlDocument schema = new XmlDocument();
                    schema.XmlResolver = null;
                    using (Stream stream = archive.DL(entry))
                    {
                        schema.Load(stream);
                    }
                    XmlNode version = schema.DocumentElement == null ? null : schema.DocumentElement.FirstChild;
                    Version parsed;
                    if (version != null && Version.TryParse(version.InnerText.Trim(), out parsed))
                    {
                        return new WFL(path, string.Empty, string.Empty, version.InnerText.Trim());
                    }
                }
                return null;
            }
            finally
            {
                archive.Close();
            }
        }

        public void I()
        {
            this.cancelled = true;
        }

        public int I(WFL backup, string targetPath)
        {
            string message = string.Empty;
            return this.I(backup, targetPath, ref message, null);
        }

        /// <summary>
        /// Extracts the backup's files into targetPath; 0 when all were written, 1 when reading or
        /// writing failed (message says why), 2 when cancelled.
        /// </summary>
        public int I(WFL backup, string targetPath, ref string message, EventHandler progress)
        {
            try
            {
                EWM archive = new EWM(backup.Z);
                try
                {
                    foreach (ZipEntry entry in archive)
                    {
                        if (this.cancelled)
                        {
                            message = "cancelled";
                            return 2;
                        }
                        if (!entry.IsFile)
                        {
                            continue;
                        }
                        string target = Path.Combine(targetPath, entry.Name);
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        using (Stream input = archive.DL(entry))
                        using (Stream output = File.Create(target))
                        {
                            input.CopyTo(output);
                        }
                        if (progress != null)
                        {
                            progress(this, EventArgs.Empty);
                        }
                    }
                }
                finally
                {
                    archive.Close();
                }
                return 0;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return 1;
            }
        }
    }
}
