namespace A
{
    /// <summary>
    /// Gathers strings reported through a native callback: the constructor hands OnEntry to a
    /// native call, and every OnEntry invocation appends one decoded name to the list exposed by I.
    /// </summary>
    internal class LLL
    {

        private System.Collections.Generic.List<string> names;

        public LLL(int kind, bool alternate)
        {
            // The list must exist before the native call below, because OnEntry adds to it and may
            // run as soon as the delegate has been handed over.
            names = new System.Collections.Generic.List<string>();

            // Both branches pass the same kind, a fresh delegate and a zero context pointer, so
            // OnEntry has no context to use; alternate only chooses between UDL.I and UDL.Z.
            if (alternate == false)
                UDL.I(kind, new UDL.RDL(this.OnEntry), System.IntPtr.Zero);
            else
                UDL.Z(kind, new UDL.RDL(this.OnEntry), System.IntPtr.Zero);
        }

        /// <summary>
        /// Returns the list object itself, not a copy, so anything a caller adds or removes changes
        /// what this instance holds.
        /// </summary>
        public System.Collections.Generic.List<string> I
        {
            get
            {
                return names;
            }
        }

        /// <summary>
        /// Invoked once per reported entry; the context argument is ignored and only the name
        /// pointer of the marshalled entry is read.
        /// </summary>
        private void OnEntry(System.IntPtr entryPointer, System.IntPtr context)
        {
            // PtrToStructure copies the native block into a managed EntryInfo, so the struct's
            // field order and sizes decide which bytes end up in NamePointer.
            EntryInfo entry = (EntryInfo)System.Runtime.InteropServices.Marshal.PtrToStructure(entryPointer, typeof(EntryInfo));

            string name = UDL.I(entry.NamePointer, false);

            names.Add(name);
        }

        /// <summary>
        /// Sequential layout, the C# default for structs, maps two 32-bit integers followed by two
        /// pointer-sized fields; changing the order or types shifts where NamePointer is read from.
        /// </summary>
        private struct EntryInfo
        {

            public int Field1;
            public int Field2;
            public System.IntPtr NamePointer;
            public System.IntPtr DataPointer;
        }
    }
}
namespace A
{
    /// <summary>
    /// Wraps a single unsigned code; I, Z and DL each pass the code through a different UDL lookup
    /// and convert the resulting pointer with UDL.I(pointer, false), while LL fills a byte buffer
    /// instead.
    /// </summary>
    public struct WLL
    {
        private uint code;

        public WLL(uint code)
        {
            this.code = code;
        }

        public uint Code
        {
            get
            {
                return code;
            }
        }

        public string I
        {
            get
            {
                return UDL.I(UDL.BL(code), false);
            }
        }

        public string Z
        {
            get
            {
                return UDL.I(UDL.OL(code), false);
            }
        }

        public string DL
        {
            get
            {
                return UDL.I(UDL.VL(code), false);
            }
        }

        /// <summary>
        /// Text for the code produced through a caller-supplied buffer rather than a returned
        /// pointer; the result ends at the first zero byte or at the buffer's end, whichever comes
        /// first.
        /// </summary>
        public string LL
        {
            get
            {
                byte[] buffer = COL.I(1024);

                buffer.Initialize();

                // The buffer and the length reported by FOL.I are passed together, so the native
                // side is told how many bytes it may write.
                UDL.I(code, buffer, (int)FOL.I(buffer));

                int length = 0;

                // Scans for the first zero byte; for a buffer starting 'a', 'b', 0 the loop stops
                // with length 2 and the result is "ab", and a buffer with no zero byte is decoded
                // in full.
                while (length < (int)FOL.I(buffer))
                {
                    if (buffer[length] == 0)
                        break;
                    else
                        length += 1;
                }

                // Encoding.ASCII replaces any byte above 127 with '?', so non-ASCII text does not
                // survive this conversion.
                return System.Text.Encoding.ASCII.GetString(buffer, 0, length);
            }
        }
    }
    /// <summary>
    /// Exception whose message is the joined LL text of every error code pending in the native
    /// queue at construction; throwing new QLL() therefore captures and empties that queue at the
    /// moment of the throw.
    /// </summary>
    public class QLL : System.Exception
    {

        /// <summary>
        /// The initializer is replaced by the constructor's argument, so Z returns the same list
        /// the message was built from.
        /// </summary>
        private System.Collections.Generic.List<WLL> errors = new System.Collections.Generic.List<WLL>();

        /// <summary>
        /// Base constructor arguments are evaluated first, so FormatErrors runs on the list before
        /// it is stored in the field.
        /// </summary>
        private QLL(System.Collections.Generic.List<WLL> errors) :
            base(QLL.FormatErrors(errors))
        {
            this.errors = errors;
        }

        /// <summary>
        /// Chaining through CollectErrors drains the queue exactly once and shares the resulting
        /// list between the message and Z.
        /// </summary>
        public QLL() :
            this(CollectErrors())
        {
        }

        /// <summary>
        /// Calls UDL.zg repeatedly, keeping codes in the order returned, and stops at the first
        /// zero; if the first call returns zero the list is empty and the message becomes an empty
        /// string.
        /// </summary>
        private static System.Collections.Generic.List<WLL> CollectErrors()
        {
            System.Collections.Generic.List<WLL> list = new System.Collections.Generic.List<WLL>();

            while (true)
            {
                uint code = UDL.zg();

                if (code == 0)
                    break;

                list.Add(new WLL(code));
            }

            return list;
        }

        /// <summary>
        /// Joins each error's LL text with the KOL.I(2523) separator placed only between entries;
        /// three codes give text1, separator, text2, separator, text3.
        /// </summary>
        private static string FormatErrors(System.Collections.Generic.List<WLL> errors)
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();

            bool first = true;

            foreach (WLL error in errors)
            {
                if (first == true)
                    first = false;
                else
                    builder.Append(KOL.I(2523));

                builder.Append(error.LL);
            }

            return builder.ToString();
        }

        public System.Collections.Generic.List<WLL> Z
        {
            get
            {
                return errors;
            }
        }
    }
}
namespace A
{
    internal partial class BLL : System.IO.Stream
    {

        /// <summary>
        /// Stream the native session is set up over; Close closes it unless leaveOpen is true.
        /// </summary>
        private System.IO.Stream innerStream;
        private bool leaveOpen;
        /// <summary>
        /// Stored from the constructor chain, which fills in FSL.I and KSL.I when the caller
        /// supplies no callbacks.
        /// </summary>
        private System.Net.Security.RemoteCertificateValidationCallback remoteValidation;
        private System.Net.Security.LocalCertificateSelectionCallback localSelection;
        private System.IntPtr ssl;
        private System.IntPtr sslContext;
        /// <summary>
        /// Keeping the delegate in a field holds it referenced for the stream's lifetime, which a
        /// delegate passed to native code needs so it is not collected while still registered.
        /// </summary>
        private UDL.ADL verifyCallback;

        /// <summary>
        /// The shorter constructors only add defaults and funnel into the four-argument
        /// constructor; no argument is checked there, so a null inner stream fails only on first
        /// use.
        /// </summary>
        public BLL(System.IO.Stream innerStream, bool leaveOpen) :
            this(innerStream, leaveOpen, FSL.I)
        {
        }

        public BLL(System.IO.Stream innerStream, bool leaveOpen, System.Net.Security.RemoteCertificateValidationCallback remoteValidation) :
            this(innerStream, leaveOpen, remoteValidation, KSL.I)
        {
        }

        public BLL(System.IO.Stream innerStream, bool leaveOpen, System.Net.Security.RemoteCertificateValidationCallback remoteValidation, System.Net.Security.LocalCertificateSelectionCallback localSelection)
        {
            this.innerStream = innerStream;
            this.leaveOpen = leaveOpen;
            this.remoteValidation = remoteValidation;
            this.localSelection = localSelection;

            verifyCallback = new UDL.ADL(this.VerifyCertificate);
        }

        /// <summary>
        /// Closes the base stream first, then the inner stream when it is owned, then releases the
        /// native handles only if a check against zero on ssl passes.
        /// </summary>
        public override void Close()
        {
            base.Close();

            if (leaveOpen == false)
                innerStream.Close();

            // Works on a local copy of the handle; the fields are zeroed after release so a later
            // Close call sees no handles to release.
            System.IntPtr handle = ssl;

            if (ISL.I(handle, System.IntPtr.Zero) == true)
            {
                int shutdownResult = UDL.FB(handle);
                UDL.ada(handle);
                UDL.acw(sslContext);

                ssl = System.IntPtr.Zero;
                sslContext = System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Builds the native session in a fixed order: two buffer handles, a context, the
        /// certificate and key loaded into the context, a session from the context, buffer binding,
        /// then the call whose result must be 1. Only certificates[0] is used, and ssl and
        /// sslContext are assigned only after every step succeeds.
        /// </summary>
        public void I(string targetHost, System.Security.Cryptography.X509Certificates.X509CertificateCollection certificates, System.Security.Authentication.SslProtocols protocols, bool checkRevocation)
        {
            // A null or empty collection is rejected before any native handle is created, so
            // nothing needs releasing on this path.
            if (certificates == null || certificates.Count == 0)
                throw new System.ArgumentException(KOL.I(5787));

            // Created first because they are bound to the session near the end; the early failure
            // paths release them by hand with UDL.acr.
            System.IntPtr readBio = UDL.WQ(UDL.YO());
            System.IntPtr writeBio = UDL.WQ(UDL.YO());

            System.IntPtr context = UDL.adb(UDL.TP());

            // If the context is zero the two buffer handles are released before QLL is thrown, and
            // QLL's constructor drains whatever codes the failure left in the native queue.
            if (ZSL.I(context, System.IntPtr.Zero) == true)
            {
                JKN.I(KOL.I(5824));
                UDL.acr(readBio);
                UDL.acr(writeBio);
                throw new QLL();
            }

            // Only the first certificate is used; it is passed through YSL.I to obtain an
            // X509Certificate2 whose public part and private key both feed the steps below.
            System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = YSL.I(certificates[0]);

            // X509ContentType.Cert exports the certificate alone without its private key, and the
            // exported bytes are then passed through BDL.Z before loading.
            byte[] certificateBytes = BDL.Z(certificate.Export(System.Security.Cryptography.X509Certificates.X509ContentType.Cert));

            System.IntPtr certificateHandle;
            // A memory handle is built over the byte array with its length from FOL.I, read into
            // certificateHandle, then released; the certificate handle is what the context
            // receives.
            System.IntPtr memoryBio = UDL.QL(certificateBytes, (int)FOL.I(certificateBytes));
            UDL.I(memoryBio, out certificateHandle, null, System.IntPtr.Zero);
            UDL.acr(memoryBio);

            // Any return other than exactly 1 is logged with KOL.I(5897) and turned into a QLL
            // carrying the queued codes.
            if (UDL.AB(context, certificateHandle) != 1)
            {
                JKN.I(KOL.I(5897));
                throw new QLL();
            }

            // The certificate handle is released once the context has taken it; later steps use
            // only the context.
            UDL.aav(certificateHandle);

            System.IntPtr keyHandle;
            // The key goes through the same memory-handle path as the certificate, taking its
            // bytes from certificate.PrivateKey via ESL.I and BDL.Z.
            byte[] keyBytes = BDL.Z(ESL.I(certificate.PrivateKey));
            memoryBio = UDL.QL(keyBytes, (int)FOL.I(keyBytes));
            System.IntPtr keyResult = UDL.DL(memoryBio, out keyHandle, null, System.IntPtr.Zero);
            UDL.acr(memoryBio);

            if (UDL.TB(context, keyHandle) != 1)
            {
                JKN.I(KOL.I(5976));
                throw new QLL();
            }

            UDL.abe(keyHandle);

            // A new session handle is created from the fully loaded context; a zero result
            // releases both buffer handles and the context before throwing.
            System.IntPtr newSsl = UDL.adi(context);

            if (ZSL.I(newSsl, System.IntPtr.Zero) == true)
            {
                JKN.I(KOL.I(6053));
                UDL.acr(readBio);
                UDL.acr(writeBio);
                UDL.acw(context);
                throw new QLL();
            }

            UDL.acy(newSsl);
            int verifyResult;
            // Registers verifyCallback on the new session with mode 0; the result is stored but
            // not checked.
            verifyResult = UDL.adn(newSsl, 0, verifyCallback);

            // Binds readBio and writeBio to the session as its two sides, so data moves through
            // those buffers and not through innerStream directly.
            UDL.VQ(newSsl, readBio, writeBio);

            // Only a result of 1 counts as success; any other value is passed with the session to
            // UDL.OS, and the code it gives is turned into text by UDL.BL for the log line.
            int acceptResult = UDL.UB(newSsl);

            if (acceptResult != 1)
            {
                JKN.I(string.Format(KOL.I(6122), UDL.BL(UDL.OS(newSsl, acceptResult))));

                // On this path the session and the context are released before throwing, while ssl
                // and sslContext keep their earlier values.
                UDL.ada(newSsl);
                UDL.acw(context);

                throw new QLL();
            }

            // Assigned only here, after every check has passed, so a failed call leaves Close with
            // nothing to release.
            ssl = newSsl;
            sslContext = context;

            UDL.acs(System.IntPtr.Zero);
        }

        /// <summary>
        /// Ignores both arguments and returns 1 for every certificate it is called with.
        /// </summary>
        private int VerifyCertificate(int preverify, System.IntPtr storeContext)
        {
            return 1;
        }

        public override bool CanRead
        {
            get
            {
                return innerStream.CanRead;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return innerStream.CanWrite;
            }
        }

        /// <summary>
        /// Seeking is reported as unsupported, matching Seek, Length and the Position setter, which
        /// all throw NotSupportedException.
        /// </summary>
        public override bool CanSeek
        {
            get
            {
                return false;
            }
        }

        public override bool CanTimeout
        {
            get
            {
                return innerStream.CanTimeout;
            }
        }

        public override void Flush()
        {
            innerStream.Flush();
        }

        public override int ReadTimeout
        {
            get
            {
                return innerStream.ReadTimeout;
            }

            set
            {
                innerStream.ReadTimeout = value;
            }
        }

        public override void SetLength(long value)
        {
            innerStream.SetLength(value);
        }

        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Reading the position reports the inner stream's position, while setting it throws.
        /// </summary>
        public override long Position
        {
            get
            {
                return innerStream.Position;
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        public override long Length
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }
    }
}
namespace A
{
    public class SLL
    {

        private uint version;

        public SLL(uint version)
        {
            this.version = version;
        }

        /// <summary>
        /// Builds a new SLL on every read from the value UDL.I() returns at that moment, so two
        /// reads may differ.
        /// </summary>
        public static SLL Current
        {
            get
            {
                return new SLL(UDL.I());
            }
        }

        /// <summary>
        /// A fixed packed value decoded by the same properties as any other instance.
        /// </summary>
        public static SLL Expected
        {
            get
            {
                return new SLL(268443679U);
            }
        }

        public uint I
        {
            get
            {
                // Mask 0xF0000000 keeps the top four bits, and the shift moves them down, giving 0
                // to 15.
                return (version & 4026531840U) >> 28;
            }
        }

        public uint Z
        {
            get
            {
                // Mask 0x0FF00000 with a shift of 20 gives an eight-bit field from 0 to 255.
                return (version & 267386880U) >> 20;
            }
        }

        public uint DL
        {
            get
            {
                // Mask 0x000FF000 with a shift of 12 gives the third eight-bit field.
                return (version & 1044480U) >> 12;
            }
        }

        /// <summary>
        /// Turns the eight-bit patch field into a character by offsetting from the first byte of
        /// KOL.I(6183): field 1 yields that first character itself, field 2 the next ASCII code,
        /// and so on.
        /// </summary>
        public char? PatchLetter
        {
            get
            {
                uint patch = (version & 4080U) >> 4;

                char? letter = null;

                // A zero patch field does not go through the offset; the null value is handed to
                // USL.I by reference and whatever it leaves there is returned.
                if (patch == 0)
                {
                    USL.I(ref letter);
                    return letter;
                }

                byte first = System.Text.Encoding.ASCII.GetBytes(KOL.I(6183))[0];
                // Subtracting 1 makes field value 1 map to the base byte, so the offset is patch
                // minus one.
                uint code = (uint)(first + (patch - 1));

                char value = System.Text.Encoding.ASCII.GetString(new byte[] { (byte)code })[0];

                return value;
            }
        }

        /// <summary>
        /// Maps the low four bits to three states: 0 gives OLL.I, 15 gives OLL.DL, and every value
        /// from 1 to 14 gives OLL.Z.
        /// </summary>
        public OLL Status
        {
            get
            {
                uint status = this.WL;

                if (status == 0)
                    return OLL.I;

                if (status == 15)
                    return OLL.DL;

                return OLL.Z;
            }
        }

        public uint LL
        {
            get
            {
                return version;
            }
        }

        public uint WL
        {
            get
            {
                // Mask 15 keeps only bits 0 to 3, so WL ranges from 0 to 15.
                return (uint)(version & 15);
            }
        }

        public override string ToString()
        {
            // Formats six values with the KOL.I(6186) pattern; a null PatchLetter is formatted as
            // an empty string by string.Format.
            return string.Format(KOL.I(6186), this.I, this.Z, this.DL, this.PatchLetter, this.Status, this.LL);
        }

        /// <summary>
        /// Casts the enum to its integer value, looks it up through UDL.I and converts the result
        /// with UDL.zv.
        /// </summary>
        public static string Describe(PLL kind)
        {
            return UDL.zv(UDL.I((int)kind));
        }
        public enum OLL
        {

            I = 0,
            Z = 1,
            DL = 2
        }

        /// <summary>
        /// The values skip 1, so the integers passed by Describe are 0, 2, 3, 4 and 5.
        /// </summary>
        public enum PLL
        {

            I = 0,
            Z = 2,
            DL = 3,
            LL = 4,
            WL = 5
        }
    }
}
namespace A
{
    internal partial class XLL : System.IO.Stream
    {

        /// <summary>
        /// The socket whose handle the native session is bound to; Close does not close it, so the
        /// caller still owns it.
        /// </summary>
        private System.Net.Sockets.Socket socket;
        private System.Net.Security.RemoteCertificateValidationCallback remoteValidation;
        private System.Net.Security.LocalCertificateSelectionCallback localSelection;
        private System.IntPtr ssl;
        private System.IntPtr sslContext;
        /// <summary>
        /// Kept in a field so the delegate stays referenced while native code may still call it.
        /// </summary>
        private UDL.ADL verifyCallback;

        /// <summary>
        /// The shorter constructors fill in FSL.I and KSL.I as defaults and funnel into the
        /// three-argument constructor.
        /// </summary>
        public XLL(System.Net.Sockets.Socket socket) :
            this(socket, FSL.I)
        {
        }

        public XLL(System.Net.Sockets.Socket socket, System.Net.Security.RemoteCertificateValidationCallback remoteValidation) :
            this(socket, remoteValidation, KSL.I)
        {
        }

        public XLL(System.Net.Sockets.Socket socket, System.Net.Security.RemoteCertificateValidationCallback remoteValidation, System.Net.Security.LocalCertificateSelectionCallback localSelection)
        {
            this.socket = socket;
            this.remoteValidation = remoteValidation;
            this.localSelection = localSelection;

            verifyCallback = new UDL.ADL(this.VerifyCertificate);
        }

        /// <summary>
        /// Releases the native handles only when a check against zero on ssl passes, then zeroes
        /// both fields; the socket is left open.
        /// </summary>
        public override void Close()
        {
            base.Close();

            System.IntPtr handle = ssl;

            if (ISL.I(handle, System.IntPtr.Zero) == true)
            {
                int shutdownResult = UDL.FB(handle);
                UDL.ada(handle);
                UDL.acw(sslContext);

                ssl = System.IntPtr.Zero;
                sslContext = System.IntPtr.Zero;
            }
        }

        /// <summary>
        /// Extracts the certificate bytes and private-key bytes from the first certificate, then
        /// hands them to the byte-array overload, which does the native work.
        /// </summary>
        public void I(string targetHost, System.Security.Cryptography.X509Certificates.X509CertificateCollection certificates, System.Security.Authentication.SslProtocols protocols, bool checkRevocation)
        {
            if (certificates == null || certificates.Count == 0)
                throw new System.ArgumentException(KOL.I(5787));

            System.Security.Cryptography.X509Certificates.X509Certificate2 certificate = YSL.I(certificates[0]);

            byte[] certificateBytes = BDL.Z(certificate.Export(System.Security.Cryptography.X509Certificates.X509ContentType.Cert));
            byte[] keyBytes = BDL.Z(ESL.I(certificate.PrivateKey));

            this.I(targetHost, certificateBytes, keyBytes, protocols, checkRevocation);
        }

        /// <summary>
        /// Both arrays must be non-null, though empty arrays pass this check; after this, the steps
        /// mirror the certificate path used for the buffered stream, with one socket handle in
        /// place of two buffers.
        /// </summary>
        public void I(string targetHost, byte[] certificate, byte[] privateKey, System.Security.Authentication.SslProtocols protocols, bool checkRevocation)
        {
            if (certificate == null || privateKey == null)
                throw new System.ArgumentNullException();

            // A zero handle here is reported and thrown at once, since nothing else has been
            // created yet.
            System.IntPtr socketBio = UDL.WQ(UDL.LP());

            if (ZSL.I(socketBio, System.IntPtr.Zero) == true)
            {
                JKN.I(KOL.I(6245));
                throw new QLL();
            }

            // Attaches the handle to the socket's descriptor, converted by DXL.I, with flag 0.
            UDL.EW(socketBio, DXL.I(socket.Handle), 0);

            System.IntPtr context = UDL.adb(UDL.TP());

            if (ZSL.I(context, System.IntPtr.Zero) == true)
            {
                JKN.I(KOL.I(5824));
                UDL.acr(socketBio);
                throw new QLL();
            }

            System.IntPtr certificateHandle;
            System.IntPtr memoryBio = UDL.QL(certificate, (int)FOL.I(certificate));
            System.IntPtr certificateResult = UDL.I(memoryBio, out certificateHandle, null, System.IntPtr.Zero);
            UDL.acr(memoryBio);

            // The certificate must be accepted by the context with a return of exactly 1,
            // otherwise a QLL is thrown.
            if (UDL.AB(context, certificateHandle) != 1)
            {
                JKN.I(KOL.I(5897));
                throw new QLL();
            }

            UDL.aav(certificateHandle);

            memoryBio = UDL.QL(privateKey, (int)FOL.I(privateKey));
            System.IntPtr keyHandle;
            UDL.DL(memoryBio, out keyHandle, null, System.IntPtr.Zero);
            UDL.acr(memoryBio);

            if (UDL.TB(context, keyHandle) != 1)
            {
                JKN.I(KOL.I(5976));
                throw new QLL();
            }

            UDL.abe(keyHandle);

            System.IntPtr newSsl = UDL.adi(context);

            if (ZSL.I(newSsl, System.IntPtr.Zero) == true)
            {
                JKN.I(KOL.I(6053));
                UDL.acr(socketBio);
                UDL.acw(context);
                throw new QLL();
            }

            UDL.acy(newSsl);
            int verifyResult;
            verifyResult = UDL.adn(newSsl, 0, verifyCallback);

            // The same socket handle is given for both sides, so reads and writes both travel over
            // the socket.
            UDL.VQ(newSsl, socketBio, socketBio);

            int acceptResult = UDL.UB(newSsl);

            // Any result other than 1 is logged with the code derived through UDL.OS and UDL.BL,
            // then the session and context are released before throwing.
            if (acceptResult != 1)
            {
                JKN.I(string.Format(KOL.I(6122), UDL.BL(UDL.OS(newSsl, acceptResult))));

                UDL.ada(newSsl);
                UDL.acw(context);

                throw new QLL();
            }

            // Set only after the session succeeds, followed by a log line built from UDL.zq on the
            // new session at level MKN.DL.
            ssl = newSsl;
            sslContext = context;
            JKN.I(string.Format(KOL.I(6310), UDL.zq(newSsl)), MKN.DL);
            UDL.acs(System.IntPtr.Zero);
        }

        /// <summary>
        /// Ignores its arguments and returns 1 for every certificate.
        /// </summary>
        private int VerifyCertificate(int preverify, System.IntPtr storeContext)
        {
            return 1;
        }

        /// <summary>
        /// Reads and writes are reported as always possible, independent of the socket's state.
        /// </summary>
        public override bool CanRead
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
                return true;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return false;
            }
        }

        public override bool CanTimeout
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Has no buffered data to push, so it does nothing.
        /// </summary>
        public override void Flush()
        {
        }

        /// <summary>
        /// Maps to Socket.ReceiveTimeout in milliseconds, where 0 or -1 means no timeout.
        /// </summary>
        public override int ReadTimeout
        {
            get
            {
                return socket.ReceiveTimeout;
            }

            set
            {
                socket.ReceiveTimeout = value;
            }
        }

        public override void SetLength(long value)
        {
            throw new System.NotSupportedException();
        }

        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            throw new System.NotSupportedException();
        }

        public override long Position
        {
            get
            {
                throw new System.NotSupportedException();
            }

            set
            {
                throw new System.NotSupportedException();
            }
        }

        public override long Length
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }
    }
}
namespace A
{
    /// <summary>
    /// Presents one path in an RVL store as a file entry. Most getters reload the entry from the
    /// store through BW before reading, so they reflect the store's current state rather than a
    /// cached one.
    /// </summary>
    public class NLL : TUX, KDN, GDN, UUX, YUX, KUX, EUX, HUX, FUX
    {

        private RVL store;
        private string path;
        /// <summary>
        /// Cached entry; it stays null after the path-only constructor until the first BW call.
        /// </summary>
        private RVL.IVL info;

        public NLL(RVL store, string path)
        {
            this.store = store;
            this.path = path;
        }

        /// <summary>
        /// Takes both the path and the cached entry from an existing record, so no store lookup is
        /// needed until a getter reloads.
        /// </summary>
        public NLL(RVL store, RVL.IVL info)
        {
            this.store = store;
            this.path = info.qr;
            this.info = info;
        }

        /// <summary>
        /// Reloads the entry from the store; when the store has none, an empty entry for the path
        /// is used, so info is never null afterwards.
        /// </summary>
        private void BW()
        {
            info = store.afl(path);
            if (info == null)
                info = new RVL.IVL(path);
        }

        public string I
        {
            get
            {
                BW();
                return YKN.I(info.Z);
            }
        }

        public string Z
        {
            get
            {
                return path;
            }
        }

        public string DL
        {
            get
            {
                BW();
                // Removes every leading dot from NKN.QL's result, so ".txt" becomes "txt" and
                // "..x" becomes "x".
                return NKN.QL(info.Z).TrimStart(new char[] { '.' });
            }
        }

        public System.DateTime LL
        {
            get
            {
                BW();
                return info.qs;
            }

            // Changes only the cached entry; the next getter calls BW and replaces it with the
            // store's copy, so the value survives only if the store reflects it.
            set
            {
                if (info == null)
                    BW();
                info.qs = value;
            }
        }

        public System.DateTime WL
        {
            get
            {
                BW();
                return info.qt;
            }

            // Unlike the other two date setters, this one also writes the value to the store
            // through store.QL(path, value).
            set
            {
                if (info == null)
                    BW();
                info.qt = value;
                store.QL(path, value);
            }
        }

        public System.DateTime QL
        {
            get
            {
                BW();
                return info.qu;
            }

            set
            {
                if (info == null)
                    BW();
                info.qu = value;
            }
        }

        /// <summary>
        /// Tests equality, so only an entry type exactly equal to MVL.DL is reported as a
        /// directory; the setter ignores its value.
        /// </summary>
        public System.IO.FileAttributes BL
        {
            get
            {
                BW();

                if (info.I == MVL.DL)
                    return System.IO.FileAttributes.Directory | System.IO.FileAttributes.Device;
                else
                    return System.IO.FileAttributes.Device;
            }

            set
            {
            }
        }

        public bool VL
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Checks flags in a fixed order and the first match wins: a type carrying both MVL.DL and
        /// MVL.Z returns CUX.Z, and a type with none of the three flags returns CUX.I.
        /// </summary>
        public CUX OL
        {
            get
            {
                BW();

                MVL type = info.I;

                if ((type & MVL.DL) == MVL.DL)
                    return CUX.Z;

                if ((type & MVL.Z) == MVL.Z)
                    return CUX.DL;

                if ((type & MVL.BL) == MVL.BL)
                    return CUX.WL;

                return CUX.I;
            }
        }

        public DDN PL
        {
            get
            {
                return PCX.I;
            }
        }

        /// <summary>
        /// Asks the store each time and does not touch the cached entry.
        /// </summary>
        public bool SL
        {
            get
            {
                return store.OL(path);
            }
        }

        public string XL
        {
            get
            {
                BW();
                return info.Z;
            }
        }

        /// <summary>
        /// Unlike BW, a missing store entry leaves the previous cached entry in place instead of
        /// replacing it with an empty one.
        /// </summary>
        public void NL()
        {
            RVL.IVL current = store.afl(path);

            if (current != null)
                info = current;
        }

        public void IL()
        {
            store.afi(path);
        }

        public long JL
        {
            get
            {
                BW();
                return info.qq;
            }
        }

        public bool AL
        {
            get
            {
                return false;
            }
        }

        public NUX TL
        {
            get
            {
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// The options argument is not used; both this and ZL simply return streams from the store
        /// for the path.
        /// </summary>
        public System.IO.Stream HL(System.IO.FileOptions options)
        {
            return store.QL(path);
        }

        public System.IO.Stream ZL(System.IO.FileOptions options)
        {
            return store.BL(path);
        }

        /// <summary>
        /// Maps exactly three access values to store modes; any other value throws
        /// ArgumentException before the store is touched.
        /// </summary>
        public System.IO.Stream GL(AKN access, System.IO.FileOptions options)
        {
            VVL mode;

            switch (access)
            {
                case AKN.WL:
                    mode = VVL.LL;
                    break;

                case AKN.Z:
                    mode = VVL.Z;
                    break;

                case AKN.DL:
                    mode = VVL.DL;
                    break;

                default:
                    throw new System.ArgumentException(KOL.I(6369));
            }

            return store.QL(path, mode);
        }

        /// <summary>
        /// Copies this entry's content into a stream opened on the target; because the using blocks
        /// are nested, the input is disposed before the output.
        /// </summary>
        public void YL(GUX target, bool overwrite)
        {
            using (System.IO.Stream output = SDN.DL(target))
            {
                using (System.IO.Stream input = this.HL(System.IO.FileOptions.SequentialScan))
                {
                    QDN.I(input, output);
                }
            }
        }
    }
}
namespace A
{
    /// <summary>
    /// Subscribes to a list of notification names and, while the operation is running, raises YV
    /// for each matching message read from the connection.
    /// </summary>
    public class ILL : YMN
    {

        private SBL connection;
        private string[] notifications;
        private RLL notificationReceived;

        public ILL(SBL connection, string[] notifications)
        {
            this.connection = connection;
            this.notifications = notifications;
        }

        /// <summary>
        /// Returns true when at least one name was registered, even if the loop later ended because
        /// KB became false; returns false without looping when the proxy fails to start or no
        /// registration succeeds.
        /// </summary>
        protected override bool I(object state)
        {
            bool observing = false;

            using (FWL proxy = new FWL(connection))
            {
                if (proxy.DL() == true)
                {
                    // Every name is tried, and a single successful registration is enough to start
                    // the loop.
                    foreach (string notification in notifications)
                    {
                        if (proxy.BL(notification) == true)
                            observing = true;
                    }

                    if (observing == true)
                    {
                        while (base.KB == true)
                        {
                            FRX message;

                            // Waits up to 10000 for a message; a timeout skips handling, and the
                            // loop still pauses and checks KB again.
                            if (((VOL)proxy).QL.Z(out message, 10000) == true)
                            {
                                string command = message.OL(KOL.I(6382), string.Empty);
                                if (command != null)
                                {
                                    // One command value carries a name read from the message,
                                    // while another raises the event with an empty name.
                                    if (WXL.I(command, KOL.I(6397)) == true)
                                    {
                                        string name = message.OL(KOL.I(6453), string.Empty);
                                        RaiseNotification(name);
                                    }
                                    else if (WXL.I(command, KOL.I(6432)) == true)
                                    {
                                        RaiseNotification(string.Empty);
                                    }
                                }
                            }

                            // Called after each iteration, whether a message arrived or not.
                            base.TB(1);
                        }
                    }
                }
            }

            return observing;
        }

        private void RaiseNotification(string name)
        {
            // Copying the field first means the null check and the call use the same delegate,
            // even if another thread unsubscribes between the two.
            RLL handler = notificationReceived;

            if (handler != null)
            {
                handler(this, name);
            }
        }

        /// <summary>
        /// Add and remove avoid a lock: each builds a new combined delegate and swaps it in with
        /// CompareExchange, retrying if another thread changed the field in between. When two
        /// threads add at once, one swap fails, gets the other's delegate back, and combines again
        /// on top of it.
        /// </summary>
        public event RLL YV
        {
            add
            {
                RLL current = notificationReceived;
                RLL previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref notificationReceived, (RLL)System.Delegate.Combine(previous, value), current);
                }
                while (current != previous);
            }

            remove
            {
                RLL current = notificationReceived;
                RLL previous;
                do
                {
                    previous = current;
                    current = System.Threading.Interlocked.CompareExchange(ref notificationReceived, (RLL)System.Delegate.Remove(previous, value), current);
                }
                while (current != previous);
            }
        }
    }
}
namespace A
{
    /// <summary>
    /// Runs a session operation on a path and retries it once through Prepare when an error message
    /// contains a particular text. Before the first run, a marker file built from the path is
    /// deleted from the device if it exists.
    /// </summary>
    internal class MLL : YMN
    {

        private JVL device;
        private string path;
        private DQL session;
        private bool retryNeeded;
        /// <summary>
        /// Built by APL.I from the path between two fixed strings; exposed read-only through YV.
        /// </summary>
        private string markerPath;

        public MLL(JVL device, string path, ZALRELIN.Device.SyncCompletedHandler callback, object state) :
            base(callback, state)
        {
            this.device = device;
            this.path = path;
            retryNeeded = false;
            this.markerPath = APL.I(KOL.I(6686), path, KOL.I(6729));
        }

        protected override bool I(object state)
        {
            bool result = false;

            // The same object is stored in session so Run, Prepare and ReadMessages all use it;
            // once the block ends the field still refers to the disposed object.
            using (DQL backup = session = new DQL(this.device))
            {
                if (backup.DL() == true)
                {
                    if (device.I.OL(this.markerPath) == true)
                    {
                        device.I.afi(this.markerPath);
                    }

                    // At most two runs happen: retryNeeded is cleared before the second Run, and
                    // nothing after it checks the flag again.
                    result = this.Run();
                    if (result == false && retryNeeded == true)
                    {
                        if (this.Prepare() == true)
                        {
                            retryNeeded = false;
                            result = this.Run();
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Starts the session with OL on the path and reads its messages; it runs while retryNeeded
        /// is still true, so progress from this phase is not reported.
        /// </summary>
        private bool Prepare()
        {
            bool result = false;
            if (session != null && base.KB == true && ((VOL)session).BL == true)
            {
                if (session.OL(path) == true)
                    result = this.ReadMessages();
            }

            return result;
        }

        /// <summary>
        /// Starts the session with VL on the path and reads messages until a result is reached.
        /// </summary>
        private bool Run()
        {
            bool result = false;

            if (session != null && base.KB == true && ((VOL)session).BL == true)
            {
                if (session.VL(path) == true)
                    result = this.ReadMessages();
            }

            return result;
        }

        /// <summary>
        /// Reads until a success status, an error or the end of messages; messages matching none of
        /// the keys are skipped. Ending because no message arrived leaves the result false.
        /// </summary>
        private bool ReadMessages()
        {
            bool result = false;
            FRX message;

            while (base.KB == true && ((VOL)session).BL == true && session.QL(out message) == true && message != null)
            {
                if (message.ContainsKey(KOL.I(6462)) == true)
                {
                    int progress = message.BL(KOL.I(6462), 0);
                    // Reports only increases over the current progress and only when no retry is
                    // pending; a value of 40 after 55 is ignored.
                    if (progress > base.YV && retryNeeded == false)
                        base.IW(progress);

                    continue;
                }

                if (string.Equals(message.OL(KOL.I(6493), string.Empty), KOL.I(6506), System.StringComparison.OrdinalIgnoreCase) == true)
                {
                    result = true;
                    break;
                }

                if (message.ContainsKey(KOL.I(6523)) == true)
                {
                    result = false;

                    string error = message.I(KOL.I(6523));

                    // Compared in lower case, so an error containing the KOL.I(6534) text in any
                    // casing marks a retry instead of recording a failure.
                    if (error.ToLower().Contains(KOL.I(6534).ToLower()) == false)
                    {
                        WL = error;
                        string description = message.Z(KOL.I(6565), string.Empty);
                        // The description, when present, is merged into the error text by OPL.I;
                        // the numeric code defaults to -1 when missing.
                        if (string.IsNullOrEmpty(description) == false)
                            WL = OPL.I(WL, description);

                        TW = message.BL(KOL.I(6598), -1);
                        JKN.I(string.Format(KOL.I(6621), message), MKN.BL);
                        break;
                    }
                    else
                    {
                        retryNeeded = true;
                        break;
                    }
                }
            }

            return result;
        }

        public string YV
        {
            get
            {
                return markerPath;
            }
        }
    }
}
namespace A
{
    /// <summary>
    /// Runs a session operation on one path, reports increasing progress, and stops at the first
    /// success status or error message; there is no retry.
    /// </summary>
    internal class JLL : YMN
    {

        private JVL device;
        private string path;

        public JLL(JVL device, string path, ZALRELIN.Device.SyncCompletedHandler callback, object state) :
            base(callback, state)
        {
            this.device = device;
            this.path = path;
        }

        protected override bool I(object state)
        {
            bool result = false;

            using (DQL backup = new DQL(this.device))
            {
                if (backup.DL() == true)
                {
                    if (backup.QL(path) == true)
                    {
                        FRX message;

                        while (base.KB == true && ((VOL)backup).BL == true && backup.QL(out message) == true && message != null)
                        {
                            if (message.ContainsKey(KOL.I(6462)) == true)
                            {
                                int progress = message.BL(KOL.I(6462), 0);
                                if (progress > base.YV)
                                    base.IW(progress);

                                continue;
                            }

                            if (string.Equals(message.OL(KOL.I(6493), string.Empty), KOL.I(6506), System.StringComparison.OrdinalIgnoreCase) == true)
                            {
                                result = true;
                                break;
                            }

                            // The error text, combined with any description, goes to WL and the
                            // code to TW, which defaults to -1 when missing.
                            if (message.ContainsKey(KOL.I(6523)) == true)
                            {
                                WL = message.I(KOL.I(6523));

                                string description = message.Z(KOL.I(6565), string.Empty);
                                if (string.IsNullOrEmpty(description) == false)
                                    WL = OPL.I(WL, description);

                                TW = message.BL(KOL.I(6598), -1);
                                JKN.I(string.Format(KOL.I(6738), path, message), MKN.BL);
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
namespace A
{
    /// <summary>
    /// Runs a session operation started by BL on a path; the success status is checked first, then
    /// errors, so a message carrying both an error and progress is treated only as an error.
    /// </summary>
    internal class TLL : YMN
    {

        private JVL device;
        private string path;

        public TLL(JVL device, string path, ZALRELIN.Device.SyncCompletedHandler callback, object state) :
            base(callback, state)
        {
            this.device = device;
            this.path = path;
        }

        protected override bool I(object state)
        {
            bool result = false;

            using (DQL backup = new DQL(this.device))
            {
                if (backup.DL() == true)
                {
                    if (backup.BL(path) == true)
                    {
                        FRX message;

                        while (base.KB == true && ((VOL)backup).BL == true && backup.QL(out message) == true && message != null)
                        {
                            if (string.Equals(message.OL(KOL.I(6493), string.Empty), KOL.I(6506), System.StringComparison.OrdinalIgnoreCase) == true)
                            {
                                result = true;
                                break;
                            }

                            if (message.ContainsKey(KOL.I(6523)) == true)
                            {
                                string error = message.OL(KOL.I(6523), string.Empty);
                                // Both matches leave result false, which it already is at this
                                // point, so every error message ends the loop with a false result.
                                if (string.Equals(error, KOL.I(6811), System.StringComparison.OrdinalIgnoreCase) == true || string.Equals(error, KOL.I(6844), System.StringComparison.OrdinalIgnoreCase) == true)
                                    result = false;

                                JKN.I(string.Format(KOL.I(6877), path, message), MKN.BL);
                                // Only the raw error text is stored here; no description is merged
                                // and TW is not set.
                                base.WL = error;

                                break;
                            }
                            else if (message.ContainsKey(KOL.I(6462)) == true)
                            {
                                int progress = message.BL(KOL.I(6462), 0);
                                if (progress > base.YV)
                                    base.IW(progress);
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
namespace A
{
    /// <summary>
    /// Creates an operation object, starts it with PL and returns it whether or not starting
    /// succeeded; the extra overloads fill path or extraPath with an empty string.
    /// </summary>
    public static class HLL
    {

        public static XJN I(JVL device, string path, ZALRELIN.Device.SyncCompletedHandler callback, object state)
        {
            RWL operation = new RWL(device, path, ELL.I, callback, state);
            bool started = operation.PL();
            return operation;
        }

        public static XJN I(JVL device, string path, string target, ZALRELIN.Device.SyncCompletedHandler callback, object state)
        {
            AWL operation = new AWL(device, new BCX(path), target, KLL.Z, callback, state);
            operation.PL();

            return operation;
        }

        public static XJN Z(JVL device, string path, string extraPath, ZALRELIN.Device.SyncCompletedHandler callback, object state)
        {
            GLL operation = new GLL(device, path, extraPath, callback, state);
            bool started = operation.PL();
            return operation;
        }

        /// <summary>
        /// Same as the five-argument Z with an empty extraPath.
        /// </summary>
        public static XJN Z(JVL device, string path, ZALRELIN.Device.SyncCompletedHandler callback, object state)
        {
            return HLL.Z(device, path, string.Empty, callback, state);
        }

        /// <summary>
        /// Same as the five-argument Z with an empty path.
        /// </summary>
        public static XJN DL(JVL device, string extraPath, ZALRELIN.Device.SyncCompletedHandler callback, object state)
        {
            return HLL.Z(device, string.Empty, extraPath, callback, state);
        }

        /// <summary>
        /// Reads a boolean setting from a property file inside the directory; a missing file, a
        /// null parse result, a missing key or any exception all give false.
        /// </summary>
        public static bool I(string directory)
        {
            bool result = false;

            try
            {
                string infoPath = System.IO.Path.Combine(directory, KOL.I(6936));

                if (System.IO.File.Exists(infoPath) == false)
                {
                    JKN.I(KOL.I(6965), MKN.BL);
                    return result;
                }

                FRX info = FRX.I(infoPath);

                if (info != null)
                    result = info.QL(KOL.I(7020), false);
            }
            catch (System.Exception ex)
            {
                JKN.I(KOL.I(7043), ex);
            }

            return result;

        }
    }
    /// <summary>
    /// Loops until a pending condition on the device clears, each time fetching a path through WB
    /// and running a nested GLL on it. It returns true once nothing is pending or once a nested run
    /// succeeds.
    /// </summary>
    internal class ZLL : YMN
    {

        private JVL device;

        public ZLL(JVL device, ZALRELIN.Device.SyncCompletedHandler callback, object state) :
            base(callback, state)
        {
            this.device = device;
        }

        protected override bool I(object state)
        {
            bool result = false;
            bool failed;
            bool pending;
            object reply = null;

            while (base.ZL == false)
            {
                failed = false;
                // When nothing is pending the loop ends with true at once, before any request is
                // made.
                pending = device.I.WL;
                if (pending == false)
                {
                    result = true;
                    break;
                }

                else if (pending == true)
                {
                    // A failed request or an empty path extracted by PSL.I from the reply falls
                    // through to return false and ends the operation.
                    failed = !base.WB(KOL.I(7100), IAN.I, string.Empty, false, ref reply);
                    if (failed == false)
                    {
                        string path;
                        if (string.IsNullOrEmpty(path = PSL.I(reply)) == false)
                        {
                            // A failed nested run does not return; it continues the loop, which
                            // checks the pending state again and may request another path.
                            result = base.NB(new GLL(device, path, string.Empty, null, MSL.I));
                            if (result == true)
                                break;

                            continue;
                        }
                    }

                    return false;
                }
            }

            return result;
        }
    }
}
namespace A
{
    /// <summary>
    /// Runs a message exchange on the device: each incoming message's first argument is a command
    /// name, mapped to an action that either sends a reply or records a final status. The third
    /// argument, when present, updates progress.
    /// </summary>
    public class GLL : YMN
    {

        private JVL device;
        private string path;
        private string extraPath;
        /// <summary>
        /// Shared by every instance and built only on first use, mapping thirteen command names
        /// onto seven action indexes.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, int> commandMap;

        /// <summary>
        /// The constructor registers the new operation with the device under TVL.I, so merely
        /// creating it has that side effect.
        /// </summary>
        public GLL(JVL device, string path, string extraPath, ZALRELIN.Device.SyncCompletedHandler callback, object state) :
            base(KOL.I(7660), callback, state)
        {
            this.device = device;
            this.path = path;
            this.extraPath = extraPath;
            device.I(TVL.I, this);
        }

        protected override bool I(object state)
        {
            bool result = false;

            using (YLL backup = new YLL(device))
            {
                if (backup.DL() == true)
                {
                    if (backup.QL(path, this.extraPath) == true)
                    {
                        CRX message;
                        // Continues reading after a success or status message, so a later message
                        // can overwrite result, TW or WL; the loop ends only when KB is false, no
                        // message is read or sending fails.
                        while (base.KB == true && backup.BL(out message) == true)
                        {
                            // Default reply for this message; branches that only record status
                            // leave it unchanged.
                            CRX reply = QXL.I;
                            URX messageType = message.I;

                            // Any message not of type URX.WL marks the operation failed through
                            // YB(false) and sends the default reply.
                            if (messageType == URX.WL)
                            {
                                ERX arguments = message.I;

                                string command = arguments[0].ToString();
                                if (command != null)
                                {
                                    int commandIndex;
                                    if (commandMap == null)
                                    {
                                        System.Collections.Generic.Dictionary<string, int> map = new System.Collections.Generic.Dictionary<string, int>(13);

                                        map.Add(KOL.I(7135), 0);
                                        map.Add(KOL.I(7180), 0);
                                        map.Add(KOL.I(7223), 0);
                                        map.Add(KOL.I(7274), 1);
                                        map.Add(KOL.I(7323), 2);
                                        map.Add(KOL.I(7364), 3);
                                        map.Add(KOL.I(7411), 4);
                                        map.Add(KOL.I(7448), 4);
                                        map.Add(KOL.I(7489), 4);
                                        map.Add(KOL.I(7526), 4);
                                        map.Add(KOL.I(7567), 4);
                                        map.Add(KOL.I(7602), 5);
                                        // The same name the other operations compare against as a
                                        // success status is mapped here to index 6, which also
                                        // ends successfully.
                                        map.Add(KOL.I(6506), 6);
                                        commandMap = map;
                                    }

                                    if (commandMap.TryGetValue(command, out commandIndex) == true)
                                    {

                                        switch (commandIndex)
                                        {
                                            case 0:
                                                {
                                                    reply = backup.BL();
                                                    break;
                                                }
                                            case 1:
                                                {
                                                    reply = backup.BL();
                                                    break;
                                                }
                                            case 2:
                                                {
                                                    reply = backup.BL();
                                                    break;
                                                }
                                            case 3:
                                                {
                                                    // The status comes from the second argument when
                                                    // there is one, otherwise from JSL.I; success means
                                                    // the code read under KOL.I(7641) equals 0, and a
                                                    // missing code gives -1, which counts as failure.
                                                    FRX status = JSL.I;

                                                    if (arguments.Count > 1)
                                                        status = BXL.I(arguments[1]);

                                                    if (status != null)
                                                    {
                                                        TW = status.BL(KOL.I(7641), -1);
                                                        WL = status.OL(KOL.I(6565), string.Empty);
                                                        result = (TW == 0);
                                                        base.YB(result);
                                                    }

                                                    break;
                                                }
                                            case 4:
                                                {
                                                    reply = backup.BL();
                                                    break;
                                                }
                                            case 5:
                                                {
                                                    result = true;
                                                    base.YB(true);
                                                    break;
                                                }
                                            case 6:
                                                {
                                                    result = true;
                                                    base.YB(true);
                                                    break;
                                                }
                                        }
                                    }
                                    else
                                    {
                                        // Command names not found in the map are answered the same
                                        // way as indexes 0, 1, 2 and 4.
                                        reply = backup.BL();
                                    }
                                }
                                else
                                {
                                    reply = backup.BL();
                                }

                                if (arguments.Count > 2)
                                {
                                    object progress = arguments[2];
                                    if (VXL.I(progress) != null)
                                        base.IW((int)((double)progress));
                                }
                            }
                            else
                            {
                                base.YB(false);
                            }

                            if (base.KB == true && reply != null)
                            {
                                // A reply is sent only while the operation is still running; a
                                // failed send ends the loop.
                                if (((VOL)backup).QL(reply) == false)
                                    break;
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
