/*
 * Reads a BlackBerry 10 messages SQLite database from an extracted backup folder and turns message
 * rows into SmsRecord objects with attachment records. The constructor settles the database folder
 * ("data" or "Databases"), the database path and an SmsAttach output folder, then opens a
 * SQLHelper on the database. ConvertToSmsRecord queries the attachment rows of one message id. It
 * folds inline text into the content and hands every other row to ConvertToSmsAtt. That method
 * resolves device paths through ConvertToPath, copies or writes files into SmsAttach, and
 * otherwise searches under a data_disk folder. Attachments that end with no file are dropped, and
 * conversion errors are traced and yield null.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data.SQLite;
using ZALRELIN.Device;
using ZALRELIN.Device.BlackBerry;
using DORLAVIO.Global;

namespace A
{
    public class BB10MessageTranslater
    {
        /// <summary>
        /// Root of the extracted backup; when not on a macOS partition its forward slashes are
        /// turned into backslashes in the constructor.
        /// </summary>
        private readonly string _mWork;
        /// <summary>
        /// The "data" subfolder of the work root if it exists, otherwise "Databases"; it holds
        /// messages.db and is the base that MMS attachment paths are joined to in ConvertToPath.
        /// </summary>
        private readonly string _mMediaWork;
        private readonly string _mMessageWork;
        private readonly string _mSmsDB;
        private const string DBFileName = "messages.db";
        private readonly string _mBackupFile;
        private readonly SQLHelper _mSqlHelper;

        private readonly List<SmsRecord> _mSms = new List<SmsRecord>();

        /// <summary>
        /// Folder that receives copied or freshly written attachment files; IsInsideAttachWork uses
        /// it as the boundary for written file names.
        /// </summary>
        private readonly string _mSmsAttWork;

        public BB10MessageTranslater(string work)
        {
            // A null or empty root throws before any path is built, so every later field can
            // assume a non-empty base.
            if (string.IsNullOrEmpty(work))
            {
                throw new ArgumentException("work");
            }

            _mWork = work;
            _mMediaWork = Path.Combine(work, "data");
            // Example: for a root "X", "X\data" is used if present, otherwise "X\Databases", even
            // if that one does not exist either.
            if (!Directory.Exists(_mMediaWork))
            {
                _mMediaWork = Path.Combine(work, "Databases");
            }

            _mSmsDB = Path.Combine(_mMediaWork, "messages.db");
            _mBackupFile = Path.Combine(_mWork, "media");

            // The normalization runs after all four paths are combined, so every stored path uses
            // one separator style.
            if (!Utility.MacOsPartition)
            {
                _mWork = _mWork.Replace(@"/", @"\");
                _mMediaWork = _mMediaWork.Replace(@"/", @"\");
                _mSmsDB = _mSmsDB.Replace(@"/", @"\");
                _mBackupFile = _mBackupFile.Replace(@"/", @"\");
            }

            _mSqlHelper = new SQLHelper(_mSmsDB);
            // The field is still unassigned here, so Directory.Exists receives null and returns
            // false; the SmsAttach folder under the media work folder is therefore set and created
            // on every construction, and CreateDirectory does nothing if it already exists.
            if (!Directory.Exists(_mSmsAttWork))
            {
                _mSmsAttWork = Path.Combine(_mMediaWork, "SmsAttach");
                Directory.CreateDirectory(_mSmsAttWork);
            }
        }

        /// <summary>
        /// Returns a new array on each read, so callers cannot change the internal list through it.
        /// </summary>
        public SmsRecord[] Sms
        {
            get { return _mSms.ToArray(); }
        }

        /// <summary>
        /// Rows come back ordered by ascending thread id, so the messages of one conversation
        /// arrive together.
        /// </summary>
        private const string CMessages = @"select _id, type, account_id, folder_id, thread_id, subject, timestamp, status, "
            + @"transmission_status, inbound, senders_name, senders_address, senders_id from messages order by thread_id ASC";

        private const string CAttachments = @"select _id,name,type,path,icon_path,message_id,encoding,body_bytes,at_index from attachments where message_id=@message_id";

        private const string CParts = @"select message_id,address,display_name,contact_id from messages_message_parts where message_id=@message_id";

        private const string CLocalThreads = @"select _id,account_id,status,subject,name,timestamp from threads";

        /// <summary>
        /// Builds one SmsRecord from a message row: id, local time, sender, type and thread come
        /// from the row, the attachment rows decide content, subject and attachments, and the
        /// folder id decides send state; any exception is traced and null is returned.
        /// </summary>
        private SmsRecord ConvertToSmsRecord(SmsDataTable data)
        {
            try
            {
                var sms = new SmsRecord
                          {
                              Id = data.id,
                              Time = UnixTimeToDateTime(data.timeStamp),
                              Locked = false
                          };
                if (!string.IsNullOrEmpty(data.sendersAddress))
                {
                    sms.Number = data.sendersAddress;
                }

                // sendersId defaults to -1, so a row without a sender id gives the string "-1".
                sms.ContactId = data.sendersId.ToString();

                if (data.type != null)
                {
                    // Type strings other than "sms" and "mms" leave SmsType at its default value.
                    switch (data.type)
                    {
                        case "sms":
                            sms.SmsType = SmsType.Sms;
                            break;
                        case "mms":
                            sms.SmsType = SmsType.Mms;
                            break;
                    }
                }

                sms.ThreadId = data.threadId;


                var atts = GetAttachments(data.id);
                var mAtt = new List<BB10SmsAttachRecord>();
                foreach (var at in atts)
                {
                    if (at.type == "attachment/text")
                    {
                        // Only a text row with no file path and index 0 counts as inline body;
                        // other text rows go through ConvertToSmsAtt like media.
                        if (string.IsNullOrEmpty(at.path) && at.attIndex == 0)
                        {
                            // The verbatim @"\n" is the two characters backslash and n, so bodies
                            // "Hi" and "there" join into the single string "Hi\nthere".
                            if (!string.IsNullOrEmpty(sms.Content)) sms.Content += @"\n"; 
                            sms.Content += at.bodyBytes;
                            continue;
                        }
                    }

                    var mSmsAtt = ConvertToSmsAtt(at, sms.Time);
                    if (mSmsAtt != null)
                    {
                        mAtt.Add(mSmsAtt);
                    }
                }

                sms.Attachments = mAtt.ToArray();
                // When at least one attachment survives, the text moves into Subject and Content
                // is emptied; with none, the message is forced to Sms even if the row said "mms".
                if (sms.Attachments.Length > 0)
                {
                    sms.Subject = sms.Content;
                    sms.Content = string.Empty;
                }
                else
                {
                    sms.SmsType = SmsType.Sms;
                }

                // Folder 1 gives Success and sets Read from status == 1; folders 2, 3 and 4 map to
                // Pending, Fail and Received; any other folder leaves SendState and Read at their
                // defaults.
                switch (data.folderId)
                {
                    case 1:  // SENT
                        sms.SendState = SmsSendState.Success;
                        sms.Read = data.status == 1;
                        break;
                    case 2:
                        sms.SendState = SmsSendState.Pending;
                        break;
                    case 3:
                        sms.SendState = SmsSendState.Fail;
                        break;
                    case 4:
                        sms.SendState = SmsSendState.Received;
                        break;
                }
                
                return sms;
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format("Get Sms contents error: {0}", e.Message));
            }

            return null;
        }

        /// <summary>
        /// Turns one attachment row into a record whose Path points at a real file, trying in turn
        /// the resolved device path, a search under data_disk, and writing inline text bytes into
        /// SmsAttach; null means no file was found or an exception occurred.
        /// </summary>
        private BB10SmsAttachRecord ConvertToSmsAtt(AttachDataTable at, DateTime smsTime)
        {
            try
            {
                var mSmsAtt = new BB10SmsAttachRecord();
               
                // Both timestamps take the message time, since the row itself carries no file
                // times.
                mSmsAtt.AddedTime = mSmsAtt.ModifiedTime = smsTime;
                mSmsAtt.Extension = Path.GetExtension(at.name).TrimStart('.');
                mSmsAtt.FileName = at.name;
                mSmsAtt.Id = at.rowId;
                mSmsAtt.MediaType = CheckMediaType(at.type);
                // The MIME type guessed from the extension wins; the raw row type is the fallback
                // when the extension gives nothing.
                mSmsAtt.MimeType = MimeTypeHelper.GetMimeType(mSmsAtt.Extension);
                if (String.IsNullOrEmpty(mSmsAtt.MimeType))
                {
                    mSmsAtt.MimeType = at.type;
                }
                mSmsAtt.StoreMedium = DeviceMedium.Internal;
                mSmsAtt.Title = at.name;
                mSmsAtt.Type = at.type;

                if (!string.IsNullOrEmpty(at.path))
                {
                    var attached = ConvertToPath(at.path);
                    if (!string.IsNullOrEmpty(attached) && File.Exists(attached))
                    {
                        var att = Path.GetFileName(attached);
                        // A file whose on-disk name matches the row name and has an extension is
                        // copied into SmsAttach, overwriting any earlier copy of that name;
                        // otherwise the record points at the file where it lies.
                        if (att == at.name && !string.IsNullOrEmpty(mSmsAtt.Extension))
                        {
                            var copy2 = Path.Combine(_mSmsAttWork, at.name);
                            File.Copy(attached, copy2, true);
                            mSmsAtt.Path = copy2;
                        }
                        else
                        {
                            mSmsAtt.Path = attached;
                        }

                        var fi = new FileInfo(mSmsAtt.Path);
                        // Size is read from whichever file Path ended up naming, copy or original.
                        mSmsAtt.Size = fi.Length;
                    }
                    else
                    {
                        Trace.WriteLine(String.Format(@"Can not find attach path:{0}", at.path));

                        // Fallback when the resolved path is missing: search the data_disk tree
                        // for a file whose name contains the attachment title.
                        var file = GetMediaFileInfo(attached, mSmsAtt.Title, mSmsAtt.Extension);
                        if (file != null)
                        {
                            mSmsAtt.Path = file.FullName;
                            mSmsAtt.Size = file.Length;
                        }
                        else
                        {
                            Trace.WriteLine(String.Format(@"Can not find attached path:{0}", at.path));
                        }
                    }
                }

                // A message-body row without a path is materialized by writing its body_bytes text
                // to a file in SmsAttach.
                if (string.IsNullOrEmpty(at.path) && mSmsAtt.MediaType == MediaType.MessageBody)
                {
                    // Text type, content in bodybytes
                    try
                    {
                        // The text is encoded with the system default code page, so the file's
                        // bytes depend on the machine running the conversion.
                        var byData = System.Text.Encoding.Default.GetBytes(at.bodyBytes);
                        var copy2 = Path.Combine(_mSmsAttWork, at.name);

                        // Names ending in "smstxt" or "vpm" lose their last four characters in
                        // both the target path and the name, and title, extension and file name
                        // are rederived; e.g. "clip.amr.vpm" becomes "clip.amr" with extension
                        // "amr".
                        if (at.name.EndsWith("smstxt") || at.name.EndsWith("vpm"))
                        {
                            copy2 = copy2.Substring(0, copy2.Length - 4);
                            at.name = at.name.Substring(0, at.name.Length - 4);
                            mSmsAtt.Title = at.name;
                            mSmsAtt.Extension = Path.GetExtension(at.name).TrimStart('.');
                            mSmsAtt.FileName = at.name;
                        }

                        // The name comes from the database, so the combined path is checked
                        // against SmsAttach before writing; a name such as "..\x.txt" resolves
                        // outside and is only traced.
                        if (IsInsideAttachWork(copy2))
                        {
                            using (var tFs = new FileStream(copy2, FileMode.Create, FileAccess.ReadWrite))
                            {
                                tFs.Write(byData, 0, byData.Length);
                                tFs.Close();
                            }
                            var fi = new System.IO.FileInfo(copy2);
                            mSmsAtt.Path = fi.FullName;
                            mSmsAtt.Size = fi.Length;
                        }
                        else
                        {
                            Trace.WriteLine(String.Format(@"Attach name outside attach folder:{0}", at.name));
                        }
                    }
                    catch
                    {
                    }
                }


                // If no extension,get extension from path,then combine the filename with extension
                if (String.IsNullOrEmpty(mSmsAtt.Extension))
                {
                    if (!String.IsNullOrEmpty(mSmsAtt.Path))
                    {
                        mSmsAtt.Extension = (Path.GetExtension(mSmsAtt.Path)).TrimStart('.');

                        if (!String.IsNullOrEmpty(mSmsAtt.Extension))
                        {
                            // Example: name "photo" with Path ending in "photo.jpg" gives
                            // extension "jpg" and file name and title "photo.jpg".
                            mSmsAtt.FileName = mSmsAtt.Title = (at.name + "." + mSmsAtt.Extension);
                        }
                    }
                }


                // No thumbnail is produced for message attachments; an empty byte array is stored.
                mSmsAtt.Thumbnail = ByteHelper.Empty;

                // Records without a file path are returned as null, so ConvertToSmsRecord leaves
                // them out of Attachments; this includes text writes that threw inside the silent
                // inner catch.
                return String.IsNullOrEmpty(mSmsAtt.Path) ? null : mSmsAtt;
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format(@"Convert SMS Attach error:{0}", e.Message));
            }

            return null;
        }

        /// <summary>
        /// Compares full paths case-insensitively against the SmsAttach folder plus one trailing
        /// separator, so a sibling such as "SmsAttachX\a" does not count as inside while
        /// "SmsAttach\a" does.
        /// </summary>
        private bool IsInsideAttachWork(string path)
        {
            var baseDir = Path.GetFullPath(_mSmsAttWork).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Searches the whole folder directly below data_disk for the best file matching name,
        /// first with names as read and then with names re-decoded as UTF-8; paths without
        /// "apps\sys.pim" return null at once.
        /// </summary>
        private FileInfo GetMediaFileInfo(string path, string name, string ext)
        {
            path = path.Replace("/", @"\");
            if (!path.Contains(@"apps\sys.pim"))
            {
                return null;
            }

            var bpath = GetMediaDataDiskPath(path);

            FileInfo res = null;

            if (Directory.Exists(bpath))
            {
                var d = new DirectoryInfo(bpath);
                var files = d.GetFiles("*", SearchOption.AllDirectories);
                res = SearchCorrectFile(files, name, ext, false);
                if (res == null)
                {
                    // Maybe the data encoding is incurrect,we try utf-8 encoding name string                 
                    res = SearchCorrectFile(files, name, ext, true);
                }
            }

            return res;
        }

        /// <summary>
        /// Walks up the parent chain until the parent ends in "data_disk" and returns the child of
        /// that folder; e.g. "x\data_disk\apps\sys.pim\a.jpg" yields "x\data_disk\apps". With no
        /// such ancestor the walk reaches a root, GetDirectoryName returns null and the exception
        /// surfaces in ConvertToSmsAtt's handler.
        /// </summary>
        private string GetMediaDataDiskPath(string path)
        {
            var d = Path.GetDirectoryName(path);
            if (d.ToLower().EndsWith(@"data_disk"))
            {
                return path;
            }

            return GetMediaDataDiskPath(d);
        }

        /// <summary>
        /// Returns the largest file whose name contains name; when ext is not empty, files whose
        /// lowercased Extension equals ext are skipped. An exception midway is traced and the best
        /// match found so far is returned.
        /// </summary>
        private FileInfo SearchCorrectFile(FileInfo[] files, string name, string ext, bool utf8)
        {
            FileInfo res = null;
            try
            {
                foreach (var file in files)
                {
                    if (!String.IsNullOrEmpty(ext))
                    {
                        if (file.Extension.ToLower() == ext) continue;
                    }
                    var fileName = file.Name;
                    if (utf8)
                    {
                        // Takes the name's bytes in the default code page and reads them again as
                        // UTF-8, which can recover names stored under the wrong encoding.
                        var utfbyte = Encoding.Default.GetBytes(fileName);
                        fileName = Encoding.UTF8.GetString(utfbyte);
                    }

                    if (fileName.Contains(name))
                    {
                        if (res == null)
                        {
                            res = file;
                        }
                        else
                        {
                            // Only a strictly larger file replaces the current pick, so among
                            // equal sizes the first one listed wins.
                            if (res.Length < file.Length)
                            {
                                res = file;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format(@"File encoding error:{0}", e.Message));
            }
            return res;
        }


        /// <summary>
        /// Substring checks for image, audio and video run first and ignore case, e.g. "IMAGE/JPEG"
        /// gives Image; the two exact matches that follow are case-sensitive, and anything else
        /// gives None.
        /// </summary>
        private MediaType CheckMediaType(string mimeType)
        {
            if (String.IsNullOrEmpty(mimeType))
            {
                return MediaType.None;
            }

            if (mimeType.ToLower().Contains("image")) return MediaType.Image;
            if (mimeType.ToLower().Contains("audio")) return MediaType.Audio;
            if (mimeType.ToLower().Contains("video")) return MediaType.Video;
            switch (mimeType)
            {
                case "attachment/text":
                    return MediaType.MessageBody;

                case "recording/voice":
                    return MediaType.VCard;
            }
            return MediaType.None;
        }

        /// <summary>
        /// Maps a device-relative attachment path to a backup path by its prefix: camera files
        /// under the media folder, MMS files under the media work folder; an unknown prefix or an
        /// exception leaves an empty string.
        /// </summary>
        private string ConvertToPath(string attachStr)
        {
            var result = string.Empty;
            try
            {
                if (attachStr.StartsWith("shared/camera/"))
                {
                    var attName = Path.GetFileName(attachStr);
                    var attPath = attachStr.Replace("shared/camera/", string.Empty);
                    // Example: "shared/camera/abc/x.jpg" keeps "abc" as the folder and "x.jpg" as
                    // the name; with no separator after the prefix IndexOfAny returns -1,
                    // Substring throws and the result stays empty.
                    attPath = attPath.Substring(0, attPath.IndexOfAny(new[] { '/', '\\' }));

                    result = Path.Combine(_mWork, @"media");
                    result = Path.Combine(result, attPath);
                    if (!Utility.MacOsPartition)
                    {
                        result = result.Replace('\\', '/');
                    }
                    else
                    {
                        result = result.Replace('/', '\\');
                    }

                    result = PathHelper.CombinePathWithIgnoreCase(result, attName);
                }
                else if (attachStr.StartsWith(@"sys.pim.messages/mms_download_"))
                {
                    // Example: "sys.pim.messages/mms_download_123/a.jpg" becomes "123/a.jpg" below
                    // the media work folder; Replace removes every occurrence of the prefix, not
                    // just the leading one.
                    result = attachStr.Replace(@"sys.pim.messages/mms_download_", string.Empty);
                    result = Path.Combine(_mMediaWork, result);
                }
                else if (attachStr.StartsWith(@"sys.pim.messages/mms/"))
                {
                    result = attachStr.Replace(@"sys.pim.messages/mms/", string.Empty);
                    result = Path.Combine(_mMediaWork, result);
                }
                else
                {
                    Trace.WriteLine(String.Format("Not exists path:{0}", attachStr));
                }

                // Separators in the result are unified: forward slashes when not on a macOS
                // partition, backslashes otherwise.
                if (!Utility.MacOsPartition)
                {
                    result = result.Replace('\\', '/');
                }
                else
                {
                    result = result.Replace('/', '\\');
                }


            }
            catch (Exception e)
            {
                Trace.WriteLine(String.Format(@"Convert Path Error:{0}", e.Message));
            }

            return result;
        }

        /// <summary>
        /// Converts the epoch to local time and then adds the milliseconds, e.g. 86,400,000 gives
        /// the local time one day after the epoch.
        /// </summary>
        private DateTime UnixTimeToDateTime(long msSinceEpoch)
        {
            return TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddMilliseconds(msSinceEpoch);
        }

        private class LocalThreadDataTable
        {
            public int threadId = -1;
            public int accountId = -1;
            public int status = -1;
            public string subject = string.Empty;
            public string name = string.Empty;
            public long timeStamp = -1;
        }

        /// <summary>
        /// Row of the messages query; -1 and empty strings are the values left when a column was
        /// not filled.
        /// </summary>
        private class SmsDataTable
        {
            public int id = -1;
            public string type = string.Empty;
            public int accountId = -1;
            public int folderId = -1;
            public int threadId = -1;
            public string subject = string.Empty;
            public long timeStamp = -1;
            public int status = -1;
            public int transmissionStatus = -1;
            public int inbound = -1;
            public string sendersName = string.Empty;
            public string sendersAddress = string.Empty;
            public int sendersId = -1;

        }

        /// <summary>
        /// Row of the attachments query; attIndex and bodyBytes take part in the inline-text rule
        /// in ConvertToSmsRecord.
        /// </summary>
        private class AttachDataTable
        {
            public int rowId = -1;
            public string name = string.Empty;
            public string type = string.Empty;
            public string path = string.Empty;
            public string iconPath = string.Empty;
            public int msgId = -1;
            public string encoding = string.Empty;
            public string bodyBytes = string.Empty;
            public int attIndex = -1;
        }

        private class PartsDataTable
        {
            public int contactId = -1;
            public int threadId = -1;
            public string name = string.Empty;
            public string address = string.Empty;
        }

        private List<LocalThreadDataTable> GetLocalThreadData()
        {
            return _mSqlHelper.Query<LocalThreadDataTable>(CLocalThreads);
        }

        private List<AttachDataTable> GetAttachments(int msgId)
        {
            // The message id is passed as a SQLite parameter rather than spliced into the SQL
            // text.
            return _mSqlHelper.Query<AttachDataTable>(CAttachments, new SQLiteParameter("@message_id", msgId));
        }

        private List<SmsDataTable> GetMessagesData(int msgId)
        {
            return _mSqlHelper.Query<SmsDataTable>(CMessages, new SQLiteParameter("@message_id", msgId));
        }

        private List<PartsDataTable> GetParts(int threadId)
        {
            return _mSqlHelper.Query<PartsDataTable>(CParts, new SQLiteParameter("@message_id", threadId));
        }
    }
}
