/*
 * Gives access to a device's lockdown-style services and the files under its root. CVL asks a
 * notification service whether a domain is known. UVL wraps a device file handle (BVL) as a .NET
 * Stream, optionally limited to a window starting at an offset. DOL runs a sync service that opens
 * with a version handshake and keeps at most one named LOL session at a time. LOL reference-counts
 * that session, opens it on first use, closes it on last release, and builds the request arrays
 * the session sends through its owner.
 */
using System;
using System.Collections;

namespace A
{
    /// <summary>
    /// Service client whose constructor binds it to the service name KOL.I(43023); the string
    /// constants name domains and are not read by the code here.
    /// </summary>
    public class CVL : VOL
    {
        public const string I = "UserDatabases";
        public const string Z = "AddressBook";
        public const string DL = "Accounts";
        /// <summary>
        /// Filled once by the static constructor with three domain names taken from KOL.I.
        /// </summary>
        public static readonly string[] tt;
        public const string LL = "Calendar";
        public const string WL = "SMS";
        public const string tu = "SystemConfiguration";

        public CVL(JVL info) : base(info, KOL.I(43023))
        {
        }

        static CVL()
        {
            string[] domains = new string[3] { KOL.I(22964), KOL.I(23011), KOL.I(43078) };
            tt = domains;
        }

        /// <summary>
        /// Sends a request holding a one-element list with domain, under GetNotificationAndDomains,
        /// and reads one reply. Returns true only when the send and the receive both succeed and
        /// the reply's status string equals KOL.I(42998); any failure gives false.
        /// </summary>
        public bool QL(string domain)
        {
            bool result = false;
            FRX request = new FRX();
            ERX domains = new ERX();
            domains.Add(domain);
            request.Add(KOL.I(9017), domains);
            if (QL(request, DMX.GetNotificationAndDomains))
            {
                FRX response;
                if (QL(out response))
                {
                    // A reply without the status key yields string.Empty, which never matches, so
                    // the result stays false.
                    string status = response.OL(KOL.I(6493), string.Empty);
                    result = string.Equals(status, KOL.I(42998));
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Stream over a device file opened through root. In unbounded mode the stream covers the whole
    /// file. In bounded mode, Position and Length are relative to start, and reads and writes are
    /// clipped to the window.
    /// </summary>
    public class UVL : System.IO.Stream
    {
        private RVL root;
        private BVL file;
        /// <summary>
        /// True when the constructor got a non-zero offset or size; it selects window arithmetic in
        /// Read, Write, Seek and SetLength.
        /// </summary>
        private bool bounded;
        private bool isOpen;
        /// <summary>
        /// File offset of the window's first byte; zero when not bounded.
        /// </summary>
        private long start;
        private long length;
        private long fileSize;
        /// <summary>
        /// Position as last read back from the device, minus start when bounded; Read and Write
        /// advance it by the bytes actually moved.
        /// </summary>
        private long position;

        public UVL(RVL root, string path, VVL mode) : this(root, path, mode, 0L, 0L)
        {
        }

        /// <summary>
        /// Opens the file with file.I() and keeps the open result in isOpen. If the open fails, no
        /// exception is raised, and the stream stays unusable: Read, Write and Seek then throw
        /// ObjectDisposedException.
        /// </summary>
        public UVL(RVL root, string path, VVL mode, long offset, long size)
        {
            this.root = root;
            file = new BVL(root, path, mode);
            file.I();
            isOpen = file.I;
            if (isOpen)
            {
                try
                {
                    // For modes LL and WL the size is not read and fileSize stays 0, so an
                    // unbounded stream starts with Length 0.
                    if (mode != VVL.LL && mode != VVL.WL)
                    {
                        fileSize = file.I;
                    }
                    bounded = offset > 0L || size > 0L;
                    if (bounded)
                    {
                        // The window start cannot pass the end of the file: with offset 500 and a
                        // 200-byte file, start becomes 200.
                        offset = Math.Min(offset, fileSize);
                        start = offset;
                        length = size;
                        // Seeking to 0 in window coordinates moves the device file to start and
                        // sets position to 0.
                        Seek(0L, System.IO.SeekOrigin.Begin);
                    }
                    else
                    {
                        start = 0L;
                        position = 0L;
                        length = fileSize;
                    }
                }
                catch (Exception)
                {
                    // If setup throws after the file was opened, the handle is released and
                    // replaced before the exception is rethrown, so Close does not dispose it
                    // again.
                    file.Dispose();
                    file = VRL.I;
                    throw;
                }
            }
        }

        /// <summary>
        /// Runs Stream's own close first, then releases the device handle if there is one.
        /// </summary>
        public override void Close()
        {
            base.Close();
            if (file != null)
            {
                file.Dispose();
            }
        }

        public override void Flush()
        {
            if (file.I)
            {
                file.LL();
            }
        }

        /// <summary>
        /// Reads into buffer through the device handle and returns the byte count. Status codes
        /// other than Success become an IOException carrying the status name. In a window, reading
        /// at or past length returns 0, which signals end of stream.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
            {
                throw new ObjectDisposedException(file.I);
            }
            if (bounded)
            {
                if (Position >= length)
                {
                    return 0;
                }
                // The request is cut to what is left of the window: with length 100, Position 90
                // and count 32, only 10 bytes are asked for.
                count = (int)Math.Min(count, length - Position);
            }
            int actual;
            FQL status = file.I(buffer, offset, count, out actual);
            if (status == FQL.DeviceLink_Error_Success)
            {
                if (actual > 0)
                {
                    position += actual;
                }
            }
            else
            {
                throw new System.IO.IOException(status.ToString());
            }
            return actual;
        }

        /// <summary>
        /// Writes through the device handle and advances position. A failed status or a short write
        /// throws IOException. In a window, a write at or past the end is dropped silently, and a
        /// longer write is clipped first.
        /// </summary>
        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!IsOpen)
            {
                throw new ObjectDisposedException(file.I);
            }
            if (bounded)
            {
                if (Position >= length)
                {
                    return;
                }
                count = (int)Math.Min(count, length - Position);
            }
            int actual;
            FQL status = file.Z(buffer, offset, count, out actual);
            if (status == FQL.DeviceLink_Error_Success && actual > 0)
            {
                position += actual;
                long end = position;
                // Only an unbounded stream can get longer this way, because bounded writes are
                // clipped so position never passes length.
                if (end > length)
                {
                    length = end;
                }
            }
            if (status != FQL.DeviceLink_Error_Success || actual < count)
            {
                throw new System.IO.IOException(status.ToString());
            }
        }

        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            if (!IsOpen)
            {
                throw new ObjectDisposedException(file.I);
            }
            // In a window, Begin is shifted by start. End is clamped to 0..length inside the
            // window and then sought from start. For example, with length 100, offset -30 gives 70
            // and offset +20 gives 100.
            if (bounded)
            {
                switch (origin)
                {
                    case System.IO.SeekOrigin.Begin:
                        offset += start;
                        break;
                    case System.IO.SeekOrigin.End:
                        long target = Math.Min(length, length + offset);
                        target = Math.Max(0L, target);
                        offset = target + start;
                        origin = System.IO.SeekOrigin.Begin;
                        break;
                }
            }
            // After a successful seek, the real offset is read back from the device instead of
            // being computed. If either call fails, position keeps its old value and that old
            // value is returned.
            if (file.I(origin, offset) == FQL.DeviceLink_Error_Success)
            {
                long actual;
                if (file.I(out actual) == FQL.DeviceLink_Error_Success)
                {
                    position = actual;
                    if (bounded)
                    {
                        position -= start;
                    }
                }
            }
            return position;
        }

        /// <summary>
        /// Truncates or extends the device file only for unbounded streams; in a window the call
        /// does nothing.
        /// </summary>
        public override void SetLength(long value)
        {
            if (!bounded)
            {
                file.I(value);
                length = value;
            }
        }

        private bool IsOpen
        {
            get { return isOpen; }
        }

        public override bool CanRead
        {
            // Readable when the file was opened with mode DL or Z.
            get { return isOpen && (file.I == VVL.DL || file.I == VVL.Z); }
        }

        public override bool CanSeek
        {
            get { return isOpen; }
        }

        public override bool CanWrite
        {
            // Writable for every non-zero mode except Z, so Z acts as read-only and DL as
            // read-write.
            get { return isOpen && ((int)file.I != 0 && file.I != VVL.Z); }
        }

        public override long Length
        {
            get { return length; }
        }

        public override long Position
        {
            get { return position; }
            set
            {
                // Seeks only when the value differs, so setting the current position makes no
                // device call.
                if (value != Position)
                {
                    Seek(value, System.IO.SeekOrigin.Begin);
                }
            }
        }
    }

    /// <summary>
    /// Sync service client that runs a handshake on start and keeps at most one LOL session open.
    /// In debug logging it switches on VL. The constants hold sync class names that are not read
    /// here.
    /// </summary>
    public class DOL : VOL
    {
        public const string ua = "com.apple.Contacts";
        public const string Z = "com.apple.mobilesync";
        private LOL session;
        /// <summary>
        /// Sent as the third element of the handshake message in I(); subclasses may change it
        /// before start.
        /// </summary>
        protected int uc = 100;

        public DOL(JVL info) : this(info, KOL.I(43216))
        {
        }

        public DOL(JVL info, string serviceName) : base(info, serviceName)
        {
            if (JKN.I(MKN.Debug))
            {
                VL = true;
            }
        }

        /// <summary>
        /// Runs the handshake after the base start. First it expects a reply equal to KOL.I(43101).
        /// Then it sends that string with KOL.I(43150) and uc, and expects KOL.I(43175) back. If
        /// any step fails, WL() tears the service down.
        /// </summary>
        protected override void I()
        {
            base.I();
            bool result = base.BL;
            if (result = QL(KOL.I(43101)))
            {
                object[] args = new object[3] { KOL.I(43101), KOL.I(43150), uc };
                result = QL(args) && QL(KOL.I(43175));
            }
            if (!result)
            {
                WL();
            }
        }

        /// <summary>
        /// Every request first passes EnsureRequestFlag; the caller's wait flag is replaced with
        /// un.LL.
        /// </summary>
        protected override bool DL(POL request, bool wait)
        {
            return EnsureRequestFlag(request) && base.DL(request, un.LL);
        }

        /// <summary>
        /// Receives one reply and accepts it only when its type is (URX)9 and the first array
        /// element, as a string, equals expected. A receive failure or any other type gives false.
        /// </summary>
        protected bool QL(string expected)
        {
            CRX response;
            bool received = BL(out response);
            bool result;
            if (received && response.I == (URX)9)
            {
                result = string.Equals(((ArrayList)response.I)[0].ToString(), expected);
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Applies only when the service name matches KOL.I(43216). When the request holds an
        /// options dictionary whose KOL.I(43335) flag is true, the flag is set to false and written
        /// back. The result is true only if that write returns MBL.I. Other requests, requests
        /// without options and requests whose flag is already false all pass with true.
        /// </summary>
        private bool EnsureRequestFlag(POL request)
        {
            bool result = true;
            if (WXL.I(base.QL, KOL.I(43216)))
            {
                FRX options = request.agj(KOL.I(43257), KOL.I(43318));
                if (options != null)
                {
                    result = !options.QL(KOL.I(43335), false);
                    if (!result)
                    {
                        options[KOL.I(43335)] = false;
                        result = request.Z(KOL.I(43257), KOL.I(43318), options) == MBL.I;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Ends the current session by sending its finish message and dropping the reference. A
        /// session that is not open stays referenced.
        /// </summary>
        public void QL()
        {
            LOL current = session;
            if (current != null)
            {
                if (current.IsOpen)
                {
                    current.LL(KOL.I(43366));
                    session = ORL.I;
                }
            }
        }

        /// <summary>
        /// While connected, sends the closing message and ends the session. Any exception is logged
        /// with the service name so the base teardown always runs.
        /// </summary>
        public override void WL()
        {
            try
            {
                if (base.BL)
                {
                    agf();
                    QL();
                }
            }
            catch (Exception ex)
            {
                JKN.I(string.Format(KOL.I(43379), base.QL), ex);
            }
            base.WL();
        }

        public bool agf()
        {
            object[] args = new object[2] { KOL.I(7602), KOL.I(8591) };
            return QL(args);
        }

        /// <summary>
        /// Called by LOL when its count reaches zero. The reference is cleared only if that session
        /// is still the current one, so an old session cannot detach its replacement.
        /// </summary>
        internal void QL(LOL closed)
        {
            if (session == closed)
            {
                session = ORL.I;
            }
        }

        /// <summary>
        /// Returns the session for name. A matching current session gets one more reference through
        /// Z(). A different current session is disposed and replaced by a new one, which is then
        /// opened. The result of Z() is not checked, so callers use IsOpen.
        /// </summary>
        public LOL age(string name)
        {
            if (session != null)
            {
                if (WXL.I(session.Name, name))
                {
                    session.Z();
                    return session;
                }
                session.Dispose();
                session = ORL.I;
            }
            LOL created = new LOL(this, name);
            session = created;
            created.Z();
            return created;
        }

        public LOL PrimarySession
        {
            get { return age(KOL.I(43428)); }
        }

        public LOL SecondarySession
        {
            get { return age(KOL.I(43465)); }
        }
    }

    /// <summary>
    /// Named sync session that shares its owner DOL's connection. Z() and DL() must be paired: the
    /// first Z() sends the open request, and the DL() that brings the count back to zero sends the
    /// finish request and detaches from the owner.
    /// </summary>
    public class LOL : IDisposable
    {
        public const string ud = "___EmptyParameterString___";
        public const string ue = "SDMessageRemapRecordIdentifiers";
        protected const string uf = "com.apple.syncservices.RecordEntityName";
        private DOL owner;
        private string name;
        private bool opened;
        /// <summary>
        /// Counts Z() calls not yet matched by DL(); opening and closing happen only at the 0
        /// boundary.
        /// </summary>
        private int refCount;

        public LOL(DOL owner, string name)
        {
            this.owner = owner;
            this.name = name;
        }

        /// <summary>
        /// The finalizer passes false, so it never calls DL() and never sends anything to the
        /// device.
        /// </summary>
        ~LOL()
        {
            I(false);
        }

        public void Dispose()
        {
            I(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void I(bool disposing)
        {
            if (disposing)
            {
                DL();
            }
        }

        /// <summary>
        /// The first caller opens the session, and later callers only increase the count. Every
        /// caller gets the stored result of that first open attempt.
        /// </summary>
        public virtual bool Z()
        {
            if (refCount == 0)
            {
                opened = LL();
            }
            refCount++;
            return opened;
        }

        /// <summary>
        /// At zero, an opened session sends BL, reads and ignores one reply if the send worked, and
        /// is marked closed. Even a session that never opened still detaches from its owner.
        /// </summary>
        public virtual void DL()
        {
            refCount--;
            if (refCount == 0)
            {
                if (opened)
                {
                    if (owner.QL(BL))
                    {
                        CRX response;
                        owner.QL(out response);
                    }
                    opened = false;
                }
                owner.QL(this);
            }
        }

        /// <summary>
        /// Sends SyncRequest and waits for one reply; true only if both steps succeed. The reply's
        /// content is not checked.
        /// </summary>
        public bool LL()
        {
            CRX response;
            return owner.QL(SyncRequest) && owner.BL(out response);
        }

        public bool LL(string text)
        {
            DOL target = owner;
            object[] args = new object[2] { KOL.I(43504), text };
            return target.QL(args);
        }

        public string Name
        {
            get { return name; }
        }

        public bool IsOpen
        {
            get { return opened && owner.BL; }
        }

        /// <summary>
        /// Builds the six-element message command, session name, KOL.I(43549), the current time
        /// converted by CRX.I, 106 and KOL.I(8591).
        /// </summary>
        protected ERX agg(string command)
        {
            object[] items = new object[6] { command, name, KOL.I(43549), CRX.I(DateTime.Now), 106, KOL.I(8591) };
            return new ERX(items);
        }

        public ERX SyncRequest
        {
            get { return agg(KOL.I(43556)); }
        }

        public ERX WL
        {
            get { return new ERX(new object[2] { KOL.I(43621), name }); }
        }

        public ERX QL
        {
            get { return new ERX(new object[2] { KOL.I(43686), name }); }
        }

        public ERX BL
        {
            get { return new ERX(new object[2] { KOL.I(43761), name }); }
        }

        public ERX VL
        {
            get { return new ERX(new object[2] { KOL.I(43822), name }); }
        }

        public ERX OL
        {
            get { return new ERX(new object[3] { KOL.I(43883), name, KOL.I(8591) }); }
        }

        /// <summary>
        /// Request layout: KOL.I(43948), name, records, true, then options. When options is null,
        /// the string KOL.I(8591) takes its slot, so the array always has five elements.
        /// </summary>
        private ERX BuildRequest(FRX records, FRX options)
        {
            ERX request = new ERX();
            request.Add(KOL.I(43948));
            request.Add(name);
            request.Add(records);
            request.Add(true);
            if (options != null)
            {
                request.Add(options);
            }
            else
            {
                request.Add(KOL.I(8591));
            }
            return request;
        }

        /// <summary>
        /// Options are built only for a non-empty identifiers list: the list plus a true flag.
        /// Otherwise options stays JSL.I and passes through BuildRequest's null check.
        /// </summary>
        public ERX LL(FRX records, params string[] identifiers)
        {
            FRX options = JSL.I;
            if (identifiers != null)
            {
                if (identifiers.Length > 0)
                {
                    options = new FRX();
                    ERX list = new ERX((object[])identifiers);
                    options.Add(KOL.I(43995), list);
                    options.Add(KOL.I(44054), true);
                }
            }
            return BuildRequest(records, options);
        }

        /// <summary>
        /// Wraps one record under key and always adds the identifier options, even when identifiers
        /// is empty.
        /// </summary>
        public ERX LL(string key, FRX record, string[] identifiers)
        {
            FRX records = new FRX();
            records.Add(key, record);
            FRX options = new FRX();
            ERX list = new ERX((object[])identifiers);
            options.Add(KOL.I(43995), list);
            options.Add(KOL.I(44054), true);
            return BuildRequest(records, options);
        }
    }
}
