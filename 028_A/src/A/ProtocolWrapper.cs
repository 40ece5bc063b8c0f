/*
 * Parses one file record from a byte buffer after the base JLI header into a new FLI. Fields are
 * read as length, type and body until the byte count reaches Z. Content arrives as two fields of
 * type 7: the first holds an 8-byte size, and the second, marked by length -1, holds the bytes.
 * Those bytes are written to a new temporary folder and recorded in LocalPath. On any exception QL
 * traces it and returns the index reached, leaving the FLI partly filled.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

using ZALRELIN.Device.WinPhone.Serialization;

namespace A
{
    internal class KLI<T0> : JLI<T0> where T0 : class
    {
        /// <summary>
        /// Replaced on each QL call, so BL returns the latest parse.
        /// </summary>
        private FLI fileRecord;

        public KLI(string type)
            : base(type)
        {
        }

        public override int QL(byte[] bytes, int index)
        {
            try
            {
                index = base.QL(bytes, index);

                int nrecord = 7;
                int recordLength;

                long filesize = 0;
                // Create a new FileRecord object
                fileRecord = new FLI();

                while (nrecord < this.Z)
                {
                    // Read as a signed 16-bit value, so 0xFFFF arrives as -1, the content marker.
                    recordLength = BitConverter.ToInt16(bytes, index);
                    index += 2;
                    byte type = bytes[index];
                    index++;

                    #region Parsing FileRecord

                    // Append file record
                    switch (type)
                    {
                        // Relative path
                        case 0x01:
                            fileRecord.Path = Encoding.UTF8.GetString(bytes, index, recordLength).Trim('\0');
                            break;
                        // File size
                        case 0x03:
                            // Replaced by the 8-byte size when the content is saved.
                            fileRecord.Size = BitConverter.ToInt32(bytes, index);
                            break;
                        // Storage type
                        case 0x05:
                            fileRecord.PathType = Encoding.UTF8.GetString(bytes, index, recordLength);
                            break;
                        case 0x06:
                            break;
                        // File content
                        case 0x07:
                            {
                                if (recordLength == (-1)) // 0xFFFF
                                {
                                    // Refuses a size below 0 or larger than the bytes left. If no
                                    // size field came first, filesize is 0 and an empty file is
                                    // written.
                                    if (filesize < 0 || filesize > bytes.Length - index)
                                    {
                                        throw new InvalidDataException(string.Format("File content length {0} exceeds the available data.", filesize));
                                    }

                                    // Without a path the content is not saved, though index still
                                    // moves past it below.
                                    if (!string.IsNullOrEmpty(fileRecord.Path))
                                    {
                                        // A fresh folder for each content, named from a new GUID
                                        // with a fixed string stripped, under OZW.Z.Z.DL. Only the
                                        // file name of the record path is used inside it.
                                        var tempDir = KEN.I(OZW.Z.Z.DL, ZQI.I(1943), Guid.NewGuid().ToString().Replace(ZQI.I(1972), string.Empty));
                                        if (!Directory.Exists(tempDir))
                                        {
                                            Directory.CreateDirectory(tempDir);
                                        }

                                        string tempFilePath = Path.Combine(tempDir, Path.GetFileName(fileRecord.Path));
                                        if (File.Exists(tempFilePath))
                                        {
                                            File.Delete(tempFilePath);
                                        }

                                        using (FileStream fs = new FileStream(tempFilePath, FileMode.Create, FileAccess.ReadWrite))
                                        {
                                            byte[] content = new byte[filesize];
                                            Array.Copy(bytes, index, content, 0, content.Length);
                                            fs.Write(content, 0, content.Length);
                                            fileRecord.Size = filesize;
                                            fileRecord.LocalPath = tempFilePath;
                                        }
                                    }
                                }
                                else
                                {
                                    // Any other length means the body begins with the 8-byte
                                    // content size; index then skips the whole body below.
                                    filesize = BitConverter.ToInt64(bytes, index);
                                }
                                break;
                            }
                    }
                    #endregion

                    if (recordLength > 0)
                    {
                        nrecord += (3 + recordLength);
                        index += recordLength;
                    }
                    else if (type == 0x07)
                    {
                        // Jumps to the end of the record: index moves past the content and then by
                        // Z minus nrecord. Example: nrecord 40, filesize 20 and Z 100 give nrecord
                        // 63 and move index 57 further on. nrecord is then forced to Z to end the
                        // loop.
                        nrecord += (3 + (int)filesize);
                        index += (int)filesize + (this.Z - nrecord);
                        nrecord = this.Z; // break out while
                    }
                }

                return index;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(string.Format("Exception when parsing FileRecord.[{0}]", ex.Message));
                return index;
            }
        }

        internal override T0 BL
        {
            get { return fileRecord as T0; }
        }
    }

    /// <summary>
    /// Plain holder; LocalPath is set only when content was written to a temporary file.
    /// </summary>
    internal class FLI
    {
        private string path;

        private long size;

        private string pathType;

        private string localPath;

        public FLI()
        {
        }

        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        public long Size
        {
            get { return size; }
            set { size = value; }
        }

        public string PathType
        {
            get { return pathType; }
            set { pathType = value; }
        }

        public string LocalPath
        {
            get { return localPath; }
            set { localPath = value; }
        }
    }
}
