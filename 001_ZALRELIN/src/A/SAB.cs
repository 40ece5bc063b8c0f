namespace A
{
    using System;
    using System.Net.Security;
    using System.Net.Sockets;
    using System.Security.Authentication;
    using System.Security.Cryptography.X509Certificates;

    internal partial class SAB : System.IO.Stream
    {
        private Socket socket;
        private RemoteCertificateValidationCallback remoteCertificateValidation;
        private LocalCertificateSelectionCallback localCertificateSelection;
        private IntPtr ssl;
        private IntPtr context;
        private IAB.YZ verifyCallback;

        public SAB(Socket socket) : this(socket, KIB.I)
        {
        }

        public SAB(Socket socket, RemoteCertificateValidationCallback userCertificateValidationCallback) : this(socket, userCertificateValidationCallback, JIB.I)
        {
        }

        public SAB(Socket socket, RemoteCertificateValidationCallback userCertificateValidationCallback, LocalCertificateSelectionCallback userCertificateSelectionCallback)
        {
            this.socket = socket;
            this.remoteCertificateValidation = userCertificateValidationCallback;
            this.localCertificateSelection = userCertificateSelectionCallback;
            this.verifyCallback = new IAB.YZ(this.VerifyPeer);
        }

        public override void Close()
        {
            base.Close();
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
            X509Certificate2 certificate = HIB.I(clientCertificates[0]);
            byte[] certData = NZ.Z(certificate.Export(X509ContentType.Cert));
            byte[] keyData = NZ.Z(IIB.I(certificate.PrivateKey));
            this.I(targetHost, certData, keyData, enabledSslProtocols, checkCertificateRevocation);
        }

        public void I(string targetHost, byte[] certificateData, byte[] keyData, SslProtocols enabledSslProtocols, bool checkCertificateRevocation)
        {
            if (certificateData == null || keyData == null)
            {
                throw new ArgumentNullException();
            }
            IntPtr bio = IAB.AD(IAB.BH());
            if (bio == IntPtr.Zero)
            {
                OUK.I("create IO_BUF err!");
                throw new MAB();
            }
            IAB.UC(bio, NIB.I(this.socket.Handle), 0);
            IntPtr context = IAB.adf(IAB.OH());
            if (context == IntPtr.Zero)
            {
                OUK.I("create SSL_CTX failed!");
                IAB.acu(bio);
                throw new MAB();
            }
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
                IAB.acu(bio);
                IAB.acz(context);
                throw new MAB();
            }
            IAB.adb(ssl);
            IAB.adq(ssl, 0, this.verifyCallback);
            IAB.CD(ssl, bio, bio);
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
            OUK.I(string.Format("[handleShakeHands] SSL version: {0}", IAB.zt(ssl)), NUK.Info);
            IAB.acv(IntPtr.Zero);
        }

        private int VerifyPeer(int preverified, IntPtr storeContext) =>
            1;

        public override bool CanRead =>
            true;

        public override bool CanWrite =>
            true;

        public override bool CanSeek =>
            false;

        public override bool CanTimeout =>
            true;

        public override void Flush()
        {
        }

        public override int ReadTimeout
        {
            get =>
                this.socket.ReceiveTimeout;
            set
            {
                this.socket.ReceiveTimeout = value;
            }
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override long Position
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public override long Length
        {
            get
            {
                throw new NotSupportedException();
            }
        }
    }
}
