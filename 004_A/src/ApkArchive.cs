/*
 * Reads entries from a zip archive held in one seekable stream, which is either opened read-only
 * from a path or passed in. Each lookup rewinds the stream to position 0 and scans the entries in
 * order with a fresh ZipInputStream that does not own the stream, so lookups can follow one
 * another on the same archive. Entry names match ignoring case under the current culture.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace A
{
    public class ApkArchive
    {
        /// <summary>
        /// Every lookup shares this stream, so it must allow setting Position, because each scan
        /// starts by rewinding it.
        /// </summary>
        private Stream stream;
        public ApkArchive(string inputFile)
        {
            this.stream = new FileStream(inputFile, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public ApkArchive(Stream stream)
        {
            this.stream = stream;
        }

        // Methods
        public bool HasEntry(string fileName)
        {
            bool result = false;
            try
            {
                this.stream.Position = 0L;
                ZipInputStream zipInputStream = new ZipInputStream(this.stream);
                // Keeps Close on the zip reader from closing the shared stream, which later
                // lookups still read.
                zipInputStream.IsStreamOwner = false;
                ZipEntry entry;
                while ((entry = zipInputStream.GetNextEntry()) != null)
                {
                    if (fileName.Equals(entry.Name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        result = true;
                        zipInputStream.Close();
                        break;
                    }
                }
            }
            catch
            {
                // Any read or format error is reported as the entry being absent.
                return false;
            }
            return result;
        }

        public MemoryStream GetEntryStream(string zipEntryName)
        {
            // Stays null when no entry matches, which is how callers tell that an entry is
            // missing.
            MemoryStream memoryStream = null;
            this.stream.Position = 0L;
            ZipInputStream zipInputStream = new ZipInputStream(this.stream);
            zipInputStream.IsStreamOwner = false;
            ZipEntry entry;
            while ((entry = zipInputStream.GetNextEntry()) != null)
            {
                if (zipEntryName.Equals(entry.Name, StringComparison.CurrentCultureIgnoreCase))
                {
                    memoryStream = new MemoryStream();
                    try
                    {
                        byte[] array = new byte[2048];
                        while (true)
                        {
                            int count = zipInputStream.Read(array, 0, 2048);
                            if (count <= 0)
                            {
                                break;
                            }
                            memoryStream.Write(array, 0, count);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Rewinds the copy so the caller reads it from its first byte.
                        memoryStream.Position = 0L;
                        zipInputStream.Close();
                    }
                    break;
                }
            }
            // Leaves the shared stream rewound for the next caller.
            this.stream.Position = 0L;
            return memoryStream;
        }
    }
}
