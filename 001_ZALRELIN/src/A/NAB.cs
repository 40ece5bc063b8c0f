namespace A
{
    using System;
    using System.IO;
    using System.Net.Security;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;

    internal partial class NAB : Stream
    {
        private Stream innerStream;
        private bool leaveInnerStreamOpen;
        private RemoteCertificateValidationCallback remoteCertificateValidation;
        private LocalCertificateSelectionCallback localCertificateSelection;
        private IntPtr ssl;
        private IntPtr context;
        private IAB.YZ verifyCallback;

        public NAB(Stream innerStream, bool leaveInnerStreamOpen) : this(innerStream, leaveInnerStreamOpen, KIB.I)
        {
        }

        public NAB(Stream innerStream, bool leaveInnerStreamOpen, RemoteCertificateValidationCallback userCertificateValidationCallback) : this(innerStream, leaveInnerStreamOpen, userCertificateValidationCallback, JIB.I)
        {
        }

        public NAB(Stream innerStream, bool leaveInnerStreamOpen, RemoteCertificateValidationCallback userCertificateValidationCallback, LocalCertificateSelectionCallback userCertificateSelectionCallback)
        {
            this.innerStream = innerStream;
            this.leaveInnerStreamOpen = leaveInnerStreamOpen;
            this.remoteCertificateValidation = userCertificateValidationCallback;
            this.localCertificateSelection = userCertificateSelectionCallback;
            this.verifyCallback = new IAB.YZ(this.VerifyPeer);
        }

        public override void Close()
        {
            base.Close();
            if (!this.leaveInnerStreamOpen)
            {
                this.innerStream.Close();
            }
            IntPtr ssl = this.ssl;
            if (ssl != IntPtr.Zero)
            {
                IAB.XE(ssl);
                IAB.ade(ssl);
                IAB.acz(this.context);
                this.ssl = IntPtr.Zero;
                this.context = IntPtr.Zero;
            }
        }

        public void I(string targetHost, X509CertificateCollection clientCertificates, SslProtocols enabledSslProtocols, bool checkCertificateRevocation)
        {
            if (clientCertificates == null || clientCertificates.Count == 0)
            {
                throw new ArgumentException("invalid clientCertificates paramer");
            }
            IntPtr readBio = IAB.AD(IAB.VG());
            IntPtr writeBio = IAB.AD(IAB.VG());
            IntPtr context = IAB.adf(IAB.OH());
            if (context == IntPtr.Zero)
            {
                OUK.I("create SSL_CTX failed!");
                IAB.acu(readBio);
                IAB.acu(writeBio);
                throw new MAB();
            }
            X509Certificate2 certificate = HIB.I(clientCertificates[0]);
            byte[] certificateData = NZ.Z(certificate.Export(X509ContentType.Cert));
            IntPtr buffer = IAB.DB(certificateData, certificateData.Length);
            IntPtr x509;
            IAB.I(buffer, out x509, null, IntPtr.Zero);
            IAB.acu(buffer);
            if (IAB.PE(context, x509) != 1)
            {
                OUK.I("Load cert failed!");
                throw new MAB();
            }
            IAB.aay(x509);
            byte[] keyData = NZ.Z(IIB.I(certificate.PrivateKey));
            buffer = IAB.DB(keyData, keyData.Length);
            IntPtr privateKey;
            IAB.AB(buffer, out privateKey, null, IntPtr.Zero);
            IAB.acu(buffer);
            if (IAB.QE(context, privateKey) != 1)
            {
                OUK.I("Load private key failed!");
                throw new MAB();
            }
            IAB.abh(privateKey);
            IntPtr ssl = IAB.adl(context);
            if (ssl == IntPtr.Zero)
            {
                OUK.I("Create SSL failed!");
                IAB.acu(readBio);
                IAB.acu(writeBio);
                IAB.acz(context);
                throw new MAB();
            }
            IAB.adb(ssl);
            IAB.adq(ssl, 0, this.verifyCallback);
            IAB.CD(ssl, readBio, writeBio);
            int result = IAB.ZE(ssl);
            if (result != 1)
            {
                OUK.I(string.Format("SSL connection error: {0}", IAB.EB(IAB.DI(ssl, result))));
                IAB.ade(ssl);
                IAB.acz(context);
                throw new MAB();
            }
            this.ssl = ssl;
            this.context = context;
            IAB.acv(IntPtr.Zero);
        }

        private int VerifyPeer(int preverified, IntPtr storeContext) =>
            1;

        public override bool CanRead =>
            this.innerStream.CanRead;

        public override bool CanWrite =>
            this.innerStream.CanWrite;

        public override bool CanSeek =>
            false;

        public override bool CanTimeout =>
            this.innerStream.CanTimeout;

        public override void Flush()
        {
            this.innerStream.Flush();
        }

        public override int ReadTimeout
        {
            get =>
                this.innerStream.ReadTimeout;
            set
            {
                this.innerStream.ReadTimeout = value;
            }
        }

        public override void SetLength(long value)
        {
            this.innerStream.SetLength(value);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override long Length =>
            throw new NotSupportedException();

        public override long Position
        {
            get =>
                this.innerStream.Position;
            set
            {
                throw new NotSupportedException();
            }
        }
    }
}
