/*
 * Presents one logical file as a seekable stream spread across several numbered segment files of
 * bounded size, and supplies the backup objects and lookups built on top of such files. GRL maps
 * its single logical position onto a segment index and an in-segment offset, opens each segment's
 * FileStream only when first used and creates further numbered segment files as writes cross
 * segment boundaries. YRL and ERL build timestamped backup paths from configuration or list
 * existing backup files, wrapping each in KRL or CRL, and CRL owns an MML and creates each of its
 * providers on first access. UZL holds a byte table read once from an embedded resource that CZL
 * can decrypt and inflate, and DML runs account and entry synchronisation as combined operations.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace A
{
    /// <summary>
    /// Segment i covers logical bytes from i*segmentSize up to (i+1)*segmentSize; the position and
    /// length fields describe the whole logical file, not any single segment.
    /// </summary>
    internal class GRL : Stream, RLM
    {
        /// <summary>
        /// Path of segment 0 and the template for numbered segment names, which replace its
        /// extension.
        /// </summary>
        private string basePath;
        /// <summary>
        /// Bytes per segment. A negative value asks DetectSegmentSize to choose one from the drive
        /// format, and opening existing numbered files overrides it with segment 0's length. A
        /// value of zero or less after construction means a single unbounded segment: the index
        /// stays 0 and the available space is long.MaxValue.
        /// </summary>
        private long segmentSize;

        /// <summary>
        /// Ordered by segment index; element 0 is always the basePath segment once it exists.
        /// </summary>
        private List<Segment> segments;
        /// <summary>
        /// Passed to every segment FileStream when it opens; OpenSegments rewrites Create and
        /// Truncate to Create, so later segments are also created fresh.
        /// </summary>
        private FileMode mode;
        private FileAccess access;
        private FileShare share;
        private string extension;
        /// <summary>
        /// First character of the base extension, or 'z' when there is none; numbered segments use
        /// this letter followed by a two-digit index.
        /// </summary>
        private char segmentLetter;
        private long position;
        /// <summary>
        /// Grows only through Write or SetLength, or through summing file sizes when existing
        /// segments are opened.
        /// </summary>
        private long length;

        /// <summary>
        /// Size detection must run before OpenSegments, because OpenSegments may replace
        /// segmentSize with the measured length of an existing first segment.
        /// </summary>
        public GRL(string path, FileMode mode, FileAccess access, FileShare share, long segmentSize)
        {
	        basePath = path;
	        this.mode = mode;
	        this.access = access;
	        this.share = share;
	        this.segmentSize = segmentSize;
	        segments = new List<Segment>();

	        DetectSegmentSize();
	        OpenSegments();
        }

        /// <summary>
        /// Segment streams are closed only on explicit disposal; finalization leaves them to their
        /// own FileStream finalizers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
	        if (disposing)
            {
                foreach (Segment segment in segments)
                {
                    segment.Close();
                }
	        }
	        base.Dispose(disposing);
        }

        /// <summary>
        /// Segments whose streams were never opened, or that are not writable, are skipped by
        /// Segment.Flush.
        /// </summary>
        public override void Flush()
        {
	        foreach(Segment segment in segments)
	        {
		        segment.Flush();
	        }
        }

        /// <summary>
        /// Builds a wildcard that matches the base file and its numbered siblings in the same
        /// directory, one character per extension letter. For example "backup.bak" gives letter 'b'
        /// and the pattern "backup.b??", which matches backup.bak and backup.b01; a file without an
        /// extension gives "backup.z??".
        /// </summary>
        public static FileInfo[] Z(FileInfo file)
        {
	        DirectoryInfo directory = file.Directory;
	        string fileExtension = file.Extension;
	        string trimmedExtension = fileExtension.TrimStart(new char[] { '.' });
	        char letter = 'z';
	        if(trimmedExtension.Length > 0)
	        {
		        letter = trimmedExtension[0];
	        }
	        string pattern = Path.ChangeExtension(file.Name, null) + "." + letter + new string('?', trimmedExtension.Length > 0 ? trimmedExtension.Length - 1 : 2);
	        return directory.GetFiles(pattern, SearchOption.TopDirectoryOnly);
        }

        /// <summary>
        /// Deletes only the files of segments already in the list; numbered files this instance
        /// never opened or created stay on disk.
        /// </summary>
        public void Z()
        {
	        foreach(Segment segment in segments)
	        {
		        File.Delete(segment.FileName);
	        }
        }

        /// <summary>
        /// Acts only when segmentSize is negative. A failed drive lookup is traced and leaves the
        /// format as "FAT", which gives 2147483647-byte segments. An unrecognised format gives
        /// long.MaxValue for read-only access, so effectively one segment, and 2147483647
        /// otherwise.
        /// </summary>
        private void DetectSegmentSize()
        {
	        if (segmentSize < 0)
	        {
		        string fileSystem = "FAT";
		        try
		        {
                    FileInfo file = new FileInfo(basePath);
                    DirectoryInfo root = file.Directory.Root;
                    DriveInfo drive = new DriveInfo(root.Name);
                    fileSystem = drive.DriveFormat;
		        }
		        catch(Exception ex)
		        {
			        System.Diagnostics.Trace.WriteLine("An error has occurred while trying to discover the file system type. " + ex.Message);
		        }
		        // ToUpper makes the match case-insensitive, so "ntfs" and "NTFS" pick the same
		        // size.
		        switch (fileSystem.ToUpper())
		        {
		            case "NTFS":
			            segmentSize = 2199023254528L; break;
			        case "FAT32":
			            segmentSize = 4294967295L; break;
			        case "EXFAT":
			            segmentSize = 9223372034707292160L; break;
			        case "FAT":
			            segmentSize = 2147483647L; break;
			        case "FAT16":
			        segmentSize = 9223372034707292160; break;
                    default:
			            if (access == FileAccess.Read)
			            {
				            segmentSize = long.MaxValue;
			            }
			            else
			            {
				            segmentSize	= 2147483647;
			            }
			            break;
		        }
	        }
        }

        /// <summary>
        /// Collects files matching the split pattern, then either clears them, refuses to overwrite
        /// them or opens them, depending on the mode.
        /// </summary>
        private void OpenSegments()
        {
	        FileInfo file = new FileInfo(basePath);
	        DirectoryInfo directory = file.Directory;
	        FileInfo[] existing;
	        // A missing directory is created for every mode except Open.
	        if (!file.Directory.Exists)
	        {
		        if (mode != FileMode.Open)
		        {
			        directory.Create();
			        existing = new FileInfo[] { };
		        }
		        else
		        {
			        existing = Z(file);
		        }
	        }
	        else
	        {
		        existing = Z(file);
	        }
	        extension = file.Extension;
	        extension = extension.TrimStart(new char[] { '.' });
	        segmentLetter = 'z';
	        if (extension.Length > 0)
	        {
		        segmentLetter = extension[0];
	        }
	        switch (mode)
	        {
		        case FileMode.Create:
		        case FileMode.Truncate:
			        // Create and Truncate remove every matching file, including the base file and
			        // all numbered segments, before anything is written.
			        foreach (FileInfo existingFile in existing)
			        {
				        existingFile.Delete();
			        }
			        mode = FileMode.Create;
			        break;
		        // CreateNew refuses if even one matching file exists, whether it is the base file
		        // or a numbered segment.
		        case FileMode.CreateNew:
			        if (existing.Length > 0)
			        {
				        throw new DeviceInfoException(string.Format("The file \"{0}\" or another split segment already exists.", existing[0]));
			        }
			        break;
		        case FileMode.Append:
			        throw new ArgumentException(null, "Cannot append to a split file.");
		        case FileMode.Open:
		        case FileMode.OpenOrCreate:
			        // Numbered files are keyed by their number, so they are appended in ascending
			        // numeric order regardless of the order GetFiles returns them in.
			        SortedList<int, FileInfo> numberedFiles = new SortedList<int, FileInfo>();
			        foreach (FileInfo existingFile in existing)
			        {
				        string fileExtension = existingFile.Extension;
				        string trimmedExtension = fileExtension.TrimStart(new char[] { '.' });
				        // Only the file whose extension equals the base extension creates segment
				        // 0 here, and its size is added to the logical length.
				        if (string.Equals(trimmedExtension, extension, StringComparison.InvariantCultureIgnoreCase))
				        {
					        Segment first = GetFirstSegment();
					        length += existingFile.Length;
				        }
				        // Strips the segment letter in either case from the extension, so "b01"
				        // gives "01", which parses as 1, while "bak" gives "ak", which does not
				        // parse, so the base file is not added twice.
				        string numberText = trimmedExtension.TrimStart(new char[] { char.ToUpper(segmentLetter), char.ToLower(segmentLetter) });
				        int number;
				        if (int.TryParse(numberText, out number))
				        {
					        numberedFiles.Add(number, existingFile);
				        }
			        }
			        // Numbered files are attached only when segment 0 was found. Reading its
			        // Stream opens the first FileStream at this point, and its length becomes the
			        // segment size for every later position calculation.
			        if (numberedFiles.Count > 0 && segments.Count > 0)
			        {
				        segmentSize = segments[0].Stream.Length;
				        foreach (KeyValuePair<int, FileInfo> entry in numberedFiles)
				        {
					        Segment segment = new Segment(this, entry.Value.FullName);
					        segments.Add(segment);
					        length += entry.Value.Length;
				        }
			        }
			        break;
	        }
        }

        /// <summary>
        /// Creates segment 0 for basePath on first request; no file is opened until its Stream is
        /// read.
        /// </summary>
        private Segment GetFirstSegment()
        {
	        if (segments.Count == 0)
            {
                Segment segment = new Segment(this, basePath);
		        segments.Add(segment);
		        return segment;
	        }
	        return segments[0];
        }

        /// <summary>
        /// Requests past the end append every missing segment up to and including the requested
        /// index, after flushing the current last segment.
        /// </summary>
        private Segment GetSegment(int index)
        {
	        if (index == 0)
	        {
		        return GetFirstSegment();
	        }
	        int count = segments.Count;
	        if (index >= count)
	        {
		        Segment last = segments[count - 1];
		        last.Flush();
		        for (int j = count; j <= index; j++)
                {
                    // With letter 'b' and j = 3, "dir\backup.bak" becomes "dir\backup.b03"; D2
                    // pads to two digits but does not cap, so index 123 gives "b123".
                    string segmentPath = Path.ChangeExtension(basePath, string.Format("" + segmentLetter + "{0:D2}", j));
			        Segment segment = new Segment(this, segmentPath);
			        segments.Add(segment);
		        }
	        }
            return segments[index];
        }

        /// <summary>
        /// With segmentSize 100 and position 250 the result is segment 2 at offset 50; with no
        /// positive size everything maps to segment 0 at the full position.
        /// </summary>
        private Segment GetCurrentSegment(out long offset)
        {
	        int index = 0;
	        if (segmentSize > 0)
	        {
		        index = (int)(position / segmentSize);
		        offset = position % segmentSize;
	        }
	        else
	        {
		        offset = position;
	        }
	        return GetSegment(index);
        }

        /// <summary>
        /// Keeps reading across segment boundaries until count bytes are copied or a segment
        /// returns no data, and returns the number of bytes actually read.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
	        int totalRead = 0;
	        int remaining = count;
	        do
	        {
		        long segmentOffset = 0L;
		        Stream stream = GetCurrentSegment(out segmentOffset).Stream;
		        // Segment streams keep their own positions between calls, so each is re-aligned
		        // with the logical position before use.
		        if (segmentOffset != stream.Position)
		        {
			        stream.Position = segmentOffset;
		        }
		        // When writable, the limit is the space left in the segment's nominal size. When
		        // read-only, it is the bytes left in that segment's actual file, so a short last
		        // segment ends the read once it is used up.
		        long available = segmentSize - segmentOffset;
		        if (!CanWrite)
		        {
			        available = stream.Length - segmentOffset;
		        }
		        if (segmentSize <= 0L)
		        {
			        available = long.MaxValue;
		        }
		        int read;
		        if (remaining <= available)
		        {
			        read = stream.Read(buffer, offset, remaining);
		        }
		        else
		        {
			        read = stream.Read(buffer, offset, (int)available);
		        }
		        // A zero-byte read means the current segment has no more data; returning the
		        // partial total tells the caller it has reached the end.
		        if (read <= 0)
		        {
			        break;
		        }
		        totalRead += read;
		        remaining -= read;
		        offset += read;
		        position += read;
	        }
	        while (remaining > 0);
	        return totalRead;
        }

        /// <summary>
        /// Only computes the new logical position; no segment is touched until the next Read or
        /// Write, and positions beyond Length are accepted.
        /// </summary>
        public override long Seek(long offset, SeekOrigin origin)
        {
	        long target = position;
	        switch (origin)
	        {
	            case SeekOrigin.Begin:
		            target = offset;
		            break;
	            case SeekOrigin.Current:
		            target += offset;
		            break;
	            case SeekOrigin.End:
		            target = length + offset;
		            break;
	        }
	        if (target < 0L)
	        {
		        // Negative targets are rejected and the current position is left unchanged.
		        throw new DeviceInfoException("Cannot seek to a position less than zero.");
	        }
	        position = target;
	        return target;
        }

        /// <summary>
        /// Only the recorded logical length changes; no segment file is truncated or extended here.
        /// </summary>
        public override void SetLength(long value)
        {
	        length = value;
        }

        /// <summary>
        /// Splits the buffer across segments. For example, with segmentSize 100, position 90 and
        /// count 30, it writes 10 bytes to segment 0 at offset 90, then 20 bytes to segment 1 at
        /// offset 0, leaving position at 120 and length at least 120.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
	        int remaining = count;
	        do
	        {
		        long segmentOffset = 0;
		        Stream stream = GetCurrentSegment(out segmentOffset).Stream;
		        // Set on every pass because a shared segment stream may have been moved by an
		        // earlier Read or Write.
		        stream.Position = segmentOffset;
		        long available = segmentSize - segmentOffset;
		        if (segmentSize <= 0L)
		        {
			        available = long.MaxValue;
		        }
		        int written = 0;
		        if (remaining <= available)
		        {
			        written = remaining;
			        stream.Write(buffer, offset, remaining);
		        }
		        else
		        {
			        written = (int)available;
			        stream.Write(buffer, offset, written);
		        }
		        remaining -= written;
		        offset += written;
		        position += written;
		        // Length only grows here, so writing inside existing data does not shrink the
		        // logical file.
		        if (position > length)
		        {
			        length = position;
		        }
	        }
	        while (remaining > 0);
        }

        /// <summary>
        /// False only when the caller passed zero, or a non-negative size that is not positive,
        /// because negative sizes are always replaced during detection.
        /// </summary>
        public bool IsSplit
        {
	        get
	        {
                return segmentSize > 0L;
	        }
        }

        /// <summary>
        /// The index of the segment that holds the current position, computed the same way as in
        /// GetCurrentSegment but without creating any segment.
        /// </summary>
        public int I
        {
	        get
	        {
		        int index = 0;
		        if (segmentSize > 0L)
		        {
			        index = (int)(position / segmentSize);
		        }
		        return index;
	        }
        }

        public override bool CanRead
        {
            get
            {
	            return (access & FileAccess.Read) == FileAccess.Read;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return true;
            }
        }

        public override bool CanWrite
        {
            get
            {
	            return (access & FileAccess.Write) == FileAccess.Write;
            }
        }

        public override long Length
        {
            get
            {
	            return length;
            }
        }

        /// <summary>
        /// Setting the position goes through Seek, so negative values throw instead of being
        /// stored.
        /// </summary>
        public override long Position
        {
            get
            {
                return position;
            }
            set
            {
	            Seek(value, SeekOrigin.Begin);
            }
        }
        /// <summary>
        /// The FileStream opens on first access to Stream using the owner's current mode, access
        /// and share values, so a rewritten mode affects segments opened later.
        /// </summary>
        private class Segment
        {
	        private GRL owner;
	        private string fileName;
	        private Stream stream;

	        public Segment(GRL owner, string fileName)
	        {
		        this.owner = owner;
		        this.fileName = fileName;
	        }

	        /// <summary>
	        /// The field is cleared before disposing, so a later Stream access reopens the file
	        /// instead of returning a disposed stream.
	        /// </summary>
	        public void Close()
	        {
		        Stream current = stream;
		        if (current != null)
		        {
			        stream = null;
			        current.Dispose();
		        }
	        }

	        /// <summary>
	        /// A segment that was never opened has nothing to flush, and read-only streams are
	        /// skipped.
	        /// </summary>
	        public void Flush()
	        {
		        if (stream != null)
		        {
			        if (stream.CanWrite)
			        {
				        stream.Flush();
			        }
		        }
	        }

	        public Stream Stream
	        {
		        get
		        {
			        if (stream == null)
			        {
				        stream = new FileStream(fileName, owner.mode, owner.access,  owner.share);
			        }
			        return stream;
		        }
	        }

	        public string FileName
	        {
		        get
		        {
                    return fileName;
		        }
	        }
        }
    }

    /// <summary>
    /// Static entry points that turn configured folders, device names and timestamps into backup
    /// objects.
    /// </summary>
    public static class YRL
    {
	    /// <summary>
	    /// Returns one folder wrapper for each configured schedule path, in configuration order.
	    /// </summary>
	    public static ERL[] I()
	    {
		    List<ERL> list = new List<ERL>();
		    string[] folders = ConfigurationFile.Default.Backup.SchedulePaths;
		    foreach (string folder in folders)
		    {
			    list.Add(new ERL(folder));
		    }
		    return list.ToArray();
	    }

        /// <summary>
        /// Collects the backups of every configured schedule folder into one array, folder by
        /// folder.
        /// </summary>
        public static WXP[] hj()
        {
            List<WXP> list = new List<WXP>();
            ERL[] array = I();
            foreach (ERL location in array)
            {
                list.AddRange(location.I());
            }
            return list.ToArray();
        }

        public static WXP[] I(string folder)
	    {
		    ERL location = new ERL(folder);
		    return location.I();
	    }

        /// <summary>
        /// A folder that yields null is skipped, so the result holds only the backups that were
        /// found.
        /// </summary>
        public static WXP[] I(string[] folders)
        {
            List<WXP> list = new List<WXP>();
            string[] array = folders;
            foreach (string text in array)
            {
                WXP[] backups = I(text);
                if (backups != null)
                {
                    list.AddRange(backups);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Only builds a new timestamped path and wraps it for mode JML.Z; no backup is created on
        /// disk here.
        /// </summary>
        public static WXP I(YMP device)
        {
            KRL backup;
            string path = Z(device);
            backup = new KRL(path, JML.Z);
            return backup;
        }

        /// <summary>
        /// The configured password is used only when password protection is enabled; otherwise the
        /// empty string is passed.
        /// </summary>
        public static YMP hl(YMP device)
	    {
		    string password = (!ConfigurationFile.Default.Backup.PasswordEnabled) ? string.Empty : ConfigurationFile.Default.Backup.Password;
		    return I(device, password);
	    }

	    /// <summary>
	    /// Calls ZW on the new backup and returns the backup whatever ZW reports.
	    /// </summary>
	    public static YMP I(YMP device, string password)
	    {
		    CRL backup = new CRL(Z(device), password, JML.Z);
            bool created = backup.ZW();
		    return backup;
	    }

        /// <summary>
        /// Unlike the other factories, this one does not call ZW, so creating the backup is left to
        /// the caller.
        /// </summary>
        public static YMP I(string path, string password, JML mode)
	    {
            return new CRL(path, password, mode);
        }

        public static YMP hk(string name)
        {
            // The timestamp uses local time with a 24-hour clock down to seconds, so two calls
            // with the same name in the same second produce the same path.
            string text = name + "_iTunes_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "_.bak";
            string path = Path.Combine(ConfigurationFile.Default.Backup.BackupDirectory, MakeValidFileName(text));
            string password = (!ConfigurationFile.Default.Backup.PasswordEnabled) ? string.Empty : ConfigurationFile.Default.Backup.Password;
            CRL backup = new CRL(path, password, JML.Z);
            bool created = backup.ZW();
            return backup;
        }

        /// <summary>
        /// The same naming scheme as hk, but the name comes from the device's display name.
        /// </summary>
        public static string Z(YMP device)
        {
            string text = device.AW.DisplayName + "_iTunes_" + DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss") + "_.bak";
            return Path.Combine(ConfigurationFile.Default.Backup.BackupDirectory, MakeValidFileName(text));
        }

        private static string MakeValidFileName(string fileName)
        {
            return KEN.I(fileName, ' ');
        }
    }

    /// <summary>
    /// Holds one table of length-prefixed strings, loaded in the static constructor from an
    /// embedded resource whose name is decoded from Base64 and whose bytes pass through CZL.I.
    /// </summary>
    internal class UZL
    {
        internal static readonly byte[] ap;

        static UZL()
        {
            if(ap == null) {
                string name = "QmFja3VwRGV2aWNlJA==";
                byte[] array = Convert.FromBase64String (name);
                name = System.Text.Encoding.UTF8.GetString(array, 0, array.Length);
                Stream manifestResourceStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(name);
                ap = CZL.I(97L, manifestResourceStream);
            }
        }

        public UZL()
        {
        }

        /// <summary>
        /// The first byte's top bits choose the prefix size: top bit 0 gives a one-byte length from
        /// 0 to 127; bits 10 give two bytes with 14 length bits; bits 11 give four bytes with 30
        /// length bits. For example, 0x81 0x00 gives (0x81 &amp; 127) &lt;&lt; 8 = 256 bytes, that
        /// is 128 UTF-16 characters.
        /// </summary>
        internal static string I(int offset)
	    {
		    int length = 0;
		    if ((ap[offset] & 128) == 0)
		    {
			    length = ap[offset];
			    offset++;
		    }
		    else if ((ap[offset] & 64) == 0)
		    {
			    // Subtraction binds tighter than &, so the mask is 127 and only the marker bit is
			    // removed; the mask on the four-byte branch is likewise 63.
			    length = (ap[offset] & 255 - 128) << 8;
                length |= ap[offset + 1];
			    offset += 2;
		    }
		    else
		    {
			    length = (ap[offset] & 255 - 192) << 24;
			    length |= ap[offset + 1] << 16;
			    length |= ap[offset + 2] << 8;
			    length |= ap[offset + 3];
			    offset += 4;
		    }
		    // A zero length returns the shared empty string without reading any text bytes.
		    if (length < 1)
		    {
			    return string.Empty;
		    }
		    // Length counts bytes rather than characters, and the text is read as UTF-16
		    // little-endian; interning makes repeated lookups share one instance.
		    string @string = System.Text.Encoding.Unicode.GetString(ap, offset, length);
		    return string.Intern(@string);
	    }

    }
    
    /// <summary>
    /// Names a folder whose "*.sbdevice" files are treated as existing backups.
    /// </summary>
    public class ERL
    {
        private string searchPattern = "*.sbdevice";

	    private string folderPath = string.Empty;

	    public ERL(string folder)
	    {
		    folderPath = folder;
	    }

	    /// <summary>
	    /// A missing folder yields an empty array. Any exception during listing is traced, and
	    /// whatever was collected before it is returned.
	    /// </summary>
	    public KRL[] I()
	    {
		    List<KRL> list = new List<KRL>();
		    if (Directory.Exists(folderPath))
		    {
			    try
			    {
				    string[] files = Directory.GetFiles(folderPath, searchPattern);
				    if (files.Length > 0)
				    {
					    string[] array = files;
					    foreach (string text in array)
					    {
						    KRL item = new KRL(text, JML.DL);
						    list.Add(item);
					    }
				    }
			    }
			    catch (Exception ex)
			    {
				    System.Diagnostics.Trace.WriteLine(ex.Message);
			    }
		    }
		    return list.ToArray();
	    }
        
        /// <summary>
        /// Path.GetFileName returns the empty string when the folder path ends with a separator.
        /// </summary>
        public string Name
        {
            get
            {
                return Path.GetFileName(folderPath);
            }
	    }

        public string Z
        {
            get
            {
                return folderPath;
            }
	    }

        /// <summary>
        /// Reads the directory's creation time from the file system on every access.
        /// </summary>
        public DateTime CreationTime
        {
            get
            {
                return Directory.GetCreationTime(folderPath);
            }
        }
    }
    
    /// <summary>
    /// Describes one backup file and opens it as a CRL only when WL is first read, using the
    /// configured password and the mode given at construction.
    /// </summary>
    public class KRL : WXP
    {
	    private FileInfo file;

	    private CRL backup;

	    private JML mode;
	    
        public KRL(string path, JML mode)
	    {
		    file = new FileInfo(path);
		    this.mode = mode;
	    }

        public string I
        {
		    get
		    {
			    return file.Name;
		    }
	    }

        public string Z
        {
		    get
		    {
			    return file.FullName;
		    }
	    }

        public DateTime DL
        {
		    get
		    {
			    return file.CreationTime;
		    }
	    }

        /// <summary>
        /// Does nothing if the backup was never opened. Otherwise it calls hn and the backup file's
        /// DL, disposes the backup and clears the field, so the next WL read opens it again.
        /// </summary>
        public void LL()
	    {
		    if (backup != null)
		    {
			    backup.hn();
			    ARL backupFile = backup.a_;
			    backupFile.DL();
			    backup.Dispose();
			    backup = null;
		    }
	    }

        public YMP WL
        {
            get
            {
                if (backup == null)
                {
                    string password = (!ConfigurationFile.Default.Backup.PasswordEnabled) ? string.Empty : ConfigurationFile.Default.Backup.Password;
                    backup = new CRL(file.FullName, password, mode);
                }
                return backup;
            }
        }

        /// <summary>
        /// Reports true for every instance.
        /// </summary>
        public bool QL
        {
            get
            {
                return true;
            }
        }
    }

    /// <summary>
    /// Wraps an ARL backup file. The path constructor opens the file itself, while the ARL
    /// constructor only stores it, leaving path and password null and mode at its default value.
    /// </summary>
    internal class FRL : WOB, PXP, IDisposable
    {
        private string path;
        private string password;

        private ARL file;

        private JML mode;

        public FRL(string path, string password, JML mode)
            : base(path, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, HOB.I, string.Empty, string.Empty, false)
        {
            this.password = password;
            this.mode = mode;
            this.path = path;
            Open(path, mode);
        }

        public FRL(ARL file, JML mode)
            : base(file.FullName, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, HOB.I, string.Empty, string.Empty, false)
        {
            this.file = file;
        }

        /// <summary>
        /// Only JML.Z opens the file read-write; every other mode opens it read-only.
        /// </summary>
        private void Open(string path, JML mode)
        {
            FileAccess access;
            if (mode == JML.Z)
            {
                access = FileAccess.ReadWrite;
            }
            else
            {
                access = FileAccess.Read;
            }
            file = new ARL(path, access, password, 0);
        }

        /// <summary>
        /// The base class is cleaned up first, then the wrapped file is disposed.
        /// </summary>
        protected override void WT(bool disposing)
        {
            base.WT(disposing);
            if (disposing)
            {
                file.Dispose();
            }
        }


        public ARL JU
        {
            get
            {
                return file;
            }
        }

        public string TL
        {
            get
            {
                return path;
            }
            // Assigning a different path disposes the current file and opens the new one with the
            // stored mode and password; assigning the same path does nothing.
            set
            {
                if (value != path)
                {
                    if (file != null)
                    {
                        file.Dispose();
                    }
                    path = value;
                    Open(value, mode);
                }
            }
        }

        public DateTime QW
        {
            get
            {
                return file.CreationTime;
            }
        }

        public DateTime BW
        {
            get
            {
                return file.LastWriteTime;
            }
        }
    }

    /// <summary>
    /// Turns a resource stream into bytes by optionally DES-decrypting and then optionally
    /// inflating it, as directed by a flag byte near its start.
    /// </summary>
    internal class CZL
    {
        /// <summary>
        /// Guards the two shared static buffers, which every decoding call reuses.
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        /// int.MaxValue marks "size the decrypted buffer from the input length"; inflatedCapacity
        /// uses int.MinValue in the same way.
        /// </summary>
        private static readonly int decryptedCapacity;

        private static readonly int inflatedCapacity;

        private static readonly MemoryStream decrypted;

        private static readonly MemoryStream inflated;
	
        static CZL()
        {
            decrypted = null;
            inflated = null;
            decryptedCapacity = int.MaxValue;
            inflatedCapacity = int.MinValue;
            decrypted = new MemoryStream(0);
            inflated = new MemoryStream(0);
        }
        
        public CZL()
        {
        }

        /// <summary>
        /// Reads the 16 hex digits after "PublicKeyToken=" in the assembly's full name as 8 bytes.
        /// For example, "0123456789abcdef" gives 01 23 45 67 89 AB CD EF once the little-endian
        /// bytes are reversed. It returns null for a "null" token, when no token is present or when
        /// parsing fails.
        /// </summary>
        private static byte[] GetPublicKeyToken(System.Reflection.Assembly assembly)
        {
            try
            {
                string text = assembly.FullName;
                int num = text.IndexOf("PublicKeyToken=");
                if (num < 0)
                {
                    num = text.IndexOf("publickeytoken=");
                }
                if (num < 0)
                {
                    return null;
                }
                num += 15;
                if (text[num] == 'n' || text[num] == 'N')
                {
                    return null;
                }
                string value = text.Substring(num, 16);
                long value2 = long.Parse(value, System.Globalization.NumberStyles.HexNumber);
                byte[] bytes = BitConverter.GetBytes(value2);
                Array.Reverse(bytes);
                return bytes;
            }
            catch
            {
            }
	        return null;
        }

        /// <summary>
        /// Holds the lock for the whole decode so that concurrent callers do not overwrite each
        /// other's data in the shared buffers.
        /// </summary>
        internal static byte[] I(Stream input)
        {
            byte[] result;
            var obj = syncRoot;
            try
            {
                System.Threading.Monitor.Enter(obj);
                result = Z(97L, input);
            }
            finally
            {
                System.Threading.Monitor.Exit(obj);
            }
            return result;
        }

        /// <summary>
        /// If taking the lock raises HostProtectionException, the stream is decoded without
        /// locking.
        /// </summary>
        internal static byte[] I(long tag, System.IO.Stream input)
        {
            try
            {
                return I(input);
            }
            catch (System.Security.HostProtectionException)
            {
                return Z(97L, input);
            }
        }

        /// <summary>
        /// Skips three bytes, then reads one flag byte stored inverted: bit 2 requests DES
        /// decryption and bit 8 requests deflate. The input must support Length and Position.
        /// </summary>
        internal static byte[] Z(long tag, Stream input)
        {
            Stream stream = input;
            MemoryStream memoryStream = null;
            for (int i = 1; i < 4; i++)
            {
                int value = input.ReadByte();
            }
            ushort flags = (ushort)input.ReadByte();
            flags = (ushort)(flags ^ 255);
            if ((flags & 2) != 0)
            {
                DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
                byte[] array = new byte[8];
                // The 8-byte IV comes first, followed by the 8-byte key.
                input.Read(array, 0, 8);
                dESCryptoServiceProvider.IV = array;
                array = new byte[8];
                input.Read(array, 0, 8);
                bool flag = true;
                byte[] array2 = array;
                foreach (byte b in array2)
                {
                    if (b != 0)
                    {
                        flag = false;
                        break;
                    }
                }
                // When all eight key bytes are zero, the key is taken from the executing
                // assembly's public key token instead.
                if (flag)
                {
                     array = CZL.GetPublicKeyToken(System.Reflection.Assembly.GetExecutingAssembly());
                }

                dESCryptoServiceProvider.Key = array;
                if (decrypted == null)
                {
                    if (decryptedCapacity == int.MaxValue)
                    {
                        decrypted.Capacity = (int)input.Length;
                    }
                    else
                    {
                        decrypted.Capacity = decryptedCapacity;
                    }
                }
                decrypted.Position = 0L;
                ICryptoTransform cryptoTransform = dESCryptoServiceProvider.CreateDecryptor();
                int inputBlockSize = cryptoTransform.InputBlockSize;
                int outputBlockSize = cryptoTransform.OutputBlockSize;
                byte[] array3 = new byte[cryptoTransform.OutputBlockSize];
                byte[] array4 = new byte[cryptoTransform.InputBlockSize];
                int num2 = (int)input.Position;
                // Transforms whole blocks while more than one block remains, leaving the last
                // block for TransformFinalBlock to remove the padding. For example, 24 remaining
                // bytes with 8-byte blocks give two TransformBlock calls and one final call.
                while (num2 + inputBlockSize < input.Length)
                {
                    input.Read(array4, 0, inputBlockSize);
                    int count = cryptoTransform.TransformBlock(array4, 0, inputBlockSize, array3, 0);
                    decrypted.Write(array3, 0, count);
                    num2 += inputBlockSize;
                }
                input.Read(array4, 0, (int)(input.Length - num2));
                byte[] array5 = cryptoTransform.TransformFinalBlock(array4, 0, (int)(input.Length - num2));
                decrypted.Write(array5, 0, array5.Length);
                stream = decrypted;
                stream.Position = 0L;
                memoryStream = decrypted;
            }
            // Inflates from the decrypted buffer when decryption ran, or from the raw input after
            // the header when it did not.
            if ((flags & 8) != 0)
            {
                if (inflated == null)
                {
                    if (inflatedCapacity == -2147483648)
                    {
                        inflated.Capacity = (int)stream.Length * 2;
                    }
                    else
                    {
                        inflated.Capacity = inflatedCapacity;
                    }
                }
                inflated.Position = 0L;
                System.IO.Compression.DeflateStream deflateStream = new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Decompress);
                int num4 = 1000;
                byte[] array6 = new byte[num4];
                int num5;
                // Reads in 1000-byte chunks and stops at the first chunk that comes back shorter
                // than 1000 bytes.
                do
                {
                    num5 = deflateStream.Read(array6, 0, num4);
                    if (num5 > 0)
                    {
                        inflated.Write(array6, 0, num5);
                    }
                }
                while (num5 >= num4);
                memoryStream = inflated;
            }
            if (memoryStream != null)
            {
                return memoryStream.ToArray();
            }
            // With neither flag set, the bytes after the header are returned unchanged.
            byte[] array7 = new byte[input.Length - input.Position];
            input.Read(array7, 0, array7.Length);
            return array7;
        }
    }

    /// <summary>
    /// A backup-backed device. Its MML does the file work, and every provider property creates its
    /// provider on first access and returns that cached instance afterwards.
    /// </summary>
    internal class CRL : YMP, IDisposable
    {
        private MML backup;

        private BackupDevice.DeviceInfo deviceInfo;

        private JZL wwProvider;

        private TZL qwProvider;

        private WAL jwProvider;

        private EAL hlProvider;

        private GZL glProvider;

        private XRL jlProvider;

        private NML klProvider;

        private AML bwProvider;

        private PZL tlProvider;

        private ZAL zlProvider;

        private DML elProvider;

        public CRL(string path, string password, JML mode)
        {
            this.backup = new MML(this, path, password, mode);
        }

        public CRL(ARL file, JML mode)
        {
            this.backup = new MML(file, mode);
        }

        /// <summary>
        /// Finalization passes false, so the MML and providers are not touched on that path.
        /// </summary>
        ~CRL()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// On disposal, only the jw provider gets its FL call, and it runs before the MML is
        /// disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (jwProvider != null)
                {
                    jwProvider.FL();
                }
                ((IDisposable)this.backup).Dispose();
            }
        }

        /// <summary>
        /// Asks the MML to perform the FL operation and reports the result's VB value.
        /// </summary>
        public bool ZW()
        {
            XJN result = backup.FL(FUQ.Z, IntPtr.Zero, SDB.I, null, QYL.I);
            return result.VB();
        }

        public void hn()
        {
            XJN result = backup.LW(null, QYL.I);
        }

        /// <summary>
        /// Returns null for every instance.
        /// </summary>
        public System.Drawing.Bitmap QL()
        {
            return null;
        }

        public bool LL
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// The explicit interface members return the same MML and DeviceInfo objects as the public
        /// properties, so both views share one state.
        /// </summary>
        RUQ YMP.VW
        {
            get
            {
                return backup;
            }
        }

        public MML VW
        {
            get
            {
                return backup;
            }
        }

        /// <summary>
        /// Built once from the MML's DB value and then cached.
        /// </summary>
        public BackupDevice.DeviceInfo AW
        {
            get
            {
                if (deviceInfo == null)
                {
                    deviceInfo = new BackupDevice.DeviceInfo(this, this.backup.DB);
                }
                return deviceInfo;
            }
        }

        OXP YMP.AW
        {
            get
            {
                return AW;

            }
        }

        /// <summary>
        /// LW and QL return null and PL returns a constant, while NL and YL throw
        /// NotSupportedException.
        /// </summary>
        public VXP LW
        {
            get
            {
                return null;
            }
        }

        public KMP PL
        {
            get
            {
                return KMP.DL;
            }
        }

        public AAP NL
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public NTP WW
        {
            get
            {
                if (wwProvider == null)
                {
                    wwProvider = new JZL(this);
                }
                return wwProvider;
            }
        }

        public MTP QW
        {
            get
            {
                if (qwProvider == null)
                {
                    qwProvider = new TZL(this);
                }
                return qwProvider;
            }
        }

        internal WAL JW
        {
            get
            {
                if (jwProvider == null)
                {
                    jwProvider = new WAL(this);
                }
                return jwProvider;
            }
        }

        TMP YMP.JW
        {
            get
            {
                return JW;
            }
        }

        public WRP BW
        {
            get
            {
                if (bwProvider == null)
                {
                    bwProvider = new AML(this);
                }
                return bwProvider;
            }
        }

        public ZAP TL
        {
            get
            {
                if (tlProvider == null)
                {
                    tlProvider = new PZL(this);
                }
                return tlProvider;
            }
        }

        public XAP HL
        {
            get
            {
                if (hlProvider == null)
                {
                    hlProvider = new EAL(this);
                }
                return hlProvider;
            }
        }

        public BAP ZL
        {
            get
            {
                if (zlProvider == null)
                {
                    zlProvider = new ZAL(this);
                }
                return zlProvider;
            }
        }

        public UJP GL
        {
            get
            {
                if (glProvider == null)
                {
                    glProvider = new GZL(this);
                }
                return glProvider;
            }
        }

        public ZNP JL
        {
            get
            {
                if (jlProvider == null)
                {
                    jlProvider = new XRL(this);
                }
                return jlProvider;
            }
        }

        public SNP YL
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public YIP KL
        {
            get
            {
                if (klProvider == null)
                {
                    klProvider = new NML(this);
                }
                return klProvider;
            }
        }

        public SIP EL
        {
            get
            {
                if (elProvider == null)
                {
                    elProvider = new DML(this);
                }
                return elProvider;
            }
        }

        /// <summary>
        /// Exposes the MML's Path as the ARL file, which KRL.LL uses before disposing the backup.
        /// </summary>
        internal ARL a_
        {
            get
            {
                return backup.Path;
            }
        }
    }

    /// <summary>
    /// Synchronises the account collection and the entry collection, keeping one combined sync
    /// state for both.
    /// </summary>
    internal class DML : SIP, PJP, CIN, HIN, FIN
    {
        internal CRL bq;

        private EIN syncState;

        private WML accounts;

        private QML entries;

        public DML(CRL backup)
        {
            bq = backup;
            accounts = new WML(this);
            entries = new QML(this);
        }

        /// <summary>
        /// Marks the sync state as EIN.I while running, attaches one child operation per collection
        /// to a QAN, and calls PL on it. The final state is set by OnSyncCompleted.
        /// </summary>
        public XJN I(ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            syncState = EIN.I;
            QAN operation = new QAN(OnSyncCompleted, handler, null, state);
            operation.YV(((JAL<LML, XIP>)this.accounts).JU(null, QYL.I));
            operation.YV(((JAL<BML, JIP>)this.entries).JU(null, QYL.I));
            operation.PL();
            return operation;
        }

        /// <summary>
        /// Only PRN.I counts as success and gives EIN.Z; every other result gives EIN.DL.
        /// </summary>
        private void OnSyncCompleted(object sender, ZALRELIN.Device.SyncCompletedEventArgs e)
        {
            if (e.Result == PRN.I)
            {
                syncState = EIN.Z;
            }
            else
            {
                syncState = EIN.DL;
            }
        }

        public EIN SyncState
        {
            get
            {
                return syncState;
            }
        }

        /// <summary>
        /// Sums both collections' AU values, so a change in either one changes the combined
        /// version.
        /// </summary>
        public int SyncVersion
        {
            get
            {
                return accounts.AU + entries.AU;
            }
        }

        public KIN DL
        {
            get
            {
                return KIN.DL;
            }
        }
        

        /// <summary>
        /// Empties both collections and marks each one and this object as EIN.Z, then returns an
        /// already-successful VJN without any device work.
        /// </summary>
        public XJN SW(ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            accounts.ListClear();
            accounts.SyncState = EIN.Z;
            accounts.JU();
            entries.ListClear();
            entries.SyncState = EIN.Z;
            entries.JU();
            syncState = EIN.Z;
            return new VJN(true, handler, state);
        }

        /// <summary>
        /// SJP.I succeeds at once; SJP.Z skips work when already in EIN.Z and otherwise runs a full
        /// sync; SJP.DL resets through SW; every other mode throws.
        /// </summary>
        public XJN XW(SJP mode, ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            switch (mode)
            {
                case SJP.I:
                    return new VJN(true, handler, state);
                case SJP.Z:
                    if (SyncState == EIN.Z)
                    {
                        return new VJN(true, handler, state);
                    }
                    return this.I(handler, state);
                case SJP.DL:
                    return SW(handler, state);
                default:
                    throw new ArgumentOutOfRangeException(mode + " not supported");
            }
        }

        /// <summary>
        /// Returns null for every mode.
        /// </summary>
        public XJN NW(SJP mode, ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            return null;
        }

        public IIP FQ
        {
            get
            {
                return this.accounts;
            }
        }

        public RIP KQ
        {
            get
            {
                return entries;
            }
        }

        public UIN WL
        {
            get
            {
                return UIN.I;
            }
        }

        /// <summary>
        /// Combines the LL operations of both collections into one QAN and returns it after calling
        /// PL.
        /// </summary>
        public XJN LL(ZALRELIN.Device.SyncCompletedHandler handler, object state)
        {
            QAN operation = new QAN(handler, state);
            operation.YV(accounts.LL(null, QYL.I));
            operation.YV(entries.LL(null, QYL.I));
            bool completed = operation.PL();
            return operation;
        }
    }

    /// <summary>
    /// Presents an RTL account through the item interfaces; every property reads and writes the
    /// wrapped QT object directly.
    /// </summary>
    internal class LML : QAL<RTL>, XIP, QRN, NIP, IKQ, XJP, WRN
    {
        private DML owner;

        public LML(DML owner, RTL account)
        {
            this.owner = owner;
            QT = account;
        }

        public LML(DML owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Copies the id, name, account name and account type from whatever BYL.I makes of value; a
        /// null result leaves this item unchanged.
        /// </summary>
        public void CQ(object value)
        {
            XIP source = BYL.I(value);
            if (source != null)
            {
                NL = ((XJP)source).NL;
                DW = ((NIP)source).DW;
                MV = ((NIP)source).MV;
                JV = ((NIP)source).JV;
            }
        }

        public string MV
        {
            get
            {
                return QT.AccountName;
            }
            set
            {
                QT.AccountName = value;
            }
        }

        public string JV
        {
            get
            {
                return QT.AccountType;
            }
            set
            {
                QT.AccountType = value;
            }
        }

        public string DW
        {
            get
            {
                return QT.Name;
            }
            set
            {
                QT.Name = value;
            }
        }

        public int NL
        {
            get
            {
                return QT.Id;
            }
            set
            {
                QT.Id = value;
            }
        }

        /// <summary>
        /// The WRN interface call forwards to the LL inherited from the base class.
        /// </summary>
        XJN WRN.LL(ZALRELIN.Device.SyncItemCompletedHandler handler, object state)
        {
            return LL(handler, state);
        }
    }
}
