using FRX = ZALRELIN.Serialization.NSDictionary;
using CRX = ZALRELIN.Serialization.NSPropertyList;
using ERX = ZALRELIN.Serialization.NSArray;
using DMX = ZALRELIN.Serialization.NSPropertyListFormat;
using URX = ZALRELIN.Serialization.NSDataType;
using System;
using System.Text;
using System.Xml;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using System.Security.Cryptography;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Utilities;
using System.Security.Cryptography.X509Certificates;
namespace A
{
    /// <summary>
    /// Pair record: the certificates, keys and identifiers shared between host and device. The
    /// invalid flag marks a record whose data failed to parse, and IsValid checks it first.
    /// </summary>
    public class JBL
    {
        private byte[] deviceCertificate;
        private byte[] hostCertificate;
        private byte[] rootCertificate;
        private byte[] rootPrivateKey;
        private byte[] hostPrivateKey;
        private byte[] devicePublicKey;
        private string hostId;
        private string systemBuid;
        private string hostName;
        private bool paired;
        private bool invalid;
        private X509Certificate2Collection certificates;
        /// <summary>
        /// Guards the lazily built certificate collection, which IsValid and Certificates both
        /// read.
        /// </summary>
        private object syncRoot = new object();
        public JBL()
        {
            this.paired = false;
        }
        /// <summary>
        /// Parse errors are caught and logged rather than thrown, so the object always exists. It
        /// is marked invalid and its fields stay null.
        /// </summary>
        public JBL(byte[] data, bool paired)
        {
            this.syncRoot = new object();
            this.paired = paired;
            try
            {
                this.Load(CRX.FromData(data, 0, data.Length, DMX.Xml).ContentDict);
                this.invalid = false;
            }
            catch (Exception ex)
            {
                this.invalid = true;
                JKN.LogWarning("Failed to parse pairing record object.", ex);
            }
        }
        /// <summary>
        /// Unlike the byte constructor, parse problems here are not caught; missing entries simply
        /// default.
        /// </summary>
        public JBL(FRX dictionary, bool paired)
        {
            this.syncRoot = new object();
            this.paired = paired;
            this.invalid = false;
            this.Load(dictionary);
        }
        private void Load(FRX dictionary)
        {
            this.deviceCertificate = dictionary.GetData("DeviceCertificate", BPL.None);
            this.hostCertificate = dictionary.GetData("HostCertificate", BPL.None);
            this.rootCertificate = dictionary.GetData("RootCertificate", BPL.None);
            this.rootPrivateKey = dictionary.GetData("RootPrivateKey", BPL.None);
            this.hostPrivateKey = dictionary.GetData("HostPrivateKey", BPL.None);
            this.devicePublicKey = dictionary.GetData("DevicePublicKey", BPL.None);
            this.hostId = dictionary.GetString("HostID", string.Empty);
            this.systemBuid = dictionary.GetString("SystemBUID", string.Empty);
            this.hostName = dictionary.GetString("HostName", string.Empty);
        }
        /// <summary>
        /// The private keys, device public key and host name are included only when includePrivate
        /// is true. Empty identifiers and null blobs are left out, not written as empty values.
        /// </summary>
        public FRX ToDictionary(bool includePrivate)
        {
            FRX dictionary_ = new FRX();
            if (this.deviceCertificate != null)
            {
                dictionary_["DeviceCertificate"] = this.deviceCertificate;
            }
            if (this.hostCertificate != null)
            {
                dictionary_["HostCertificate"] = this.hostCertificate;
            }
            if (!string.IsNullOrEmpty(this.hostId))
            {
                dictionary_["HostID"] = this.hostId;
            }
            if (this.rootCertificate != null)
            {
                dictionary_["RootCertificate"] = this.rootCertificate;
            }
            if (!string.IsNullOrEmpty(this.systemBuid))
            {
                dictionary_["SystemBUID"] = this.systemBuid;
            }
            if (includePrivate)
            {
                if (this.rootPrivateKey != null)
                {
                    dictionary_["RootPrivateKey"] = this.rootPrivateKey;
                }
                if (this.hostPrivateKey != null)
                {
                    dictionary_["HostPrivateKey"] = this.hostPrivateKey;
                }
                if (this.devicePublicKey != null)
                {
                    dictionary_["DevicePublicKey"] = this.devicePublicKey;
                }
                if (!string.IsNullOrEmpty(this.hostName))
                {
                    dictionary_["HostName"] = this.hostName;
                }
            }
            return dictionary_;
        }
        public void Invalidate()
        {
            this.invalid = true;
        }
        public void ClearDevicePublicKey()
        {
            this.devicePublicKey = BPL.None;
        }
        /// <summary>
        /// Creates two new key pairs and three PEM certificates. The first pair self-signs the root
        /// certificate, and it also signs the host certificate for the second pair and the device
        /// certificate for the given device key. Any existing certificates and private keys are
        /// replaced.
        /// </summary>
        public void Generate(byte[] publicKey)
        {
            RSAParameters rSAKeyInfo = BDL.ParsePublicKey(publicKey);
            AsymmetricCipherKeyPair asymmetricCipherKeyPair = BDL.GenerateKeyPair();
            AsymmetricCipherKeyPair asymmetricCipherKeyPair2 = BDL.GenerateKeyPair();
            byte[] array = BDL.CreateCertificate(asymmetricCipherKeyPair, asymmetricCipherKeyPair, true, false, false);
            byte[] array2 = BDL.CreateCertificate(asymmetricCipherKeyPair2, asymmetricCipherKeyPair, false, true, false);
            byte[] array3 = BDL.CreateCertificate(rSAKeyInfo, asymmetricCipherKeyPair, false, true, true);
            this.deviceCertificate = BDL.ToPem(array3);
            this.hostCertificate = BDL.ToPem(array2);
            this.rootCertificate = BDL.ToPem(array);
            this.rootPrivateKey = BDL.ExportPrivateKey(asymmetricCipherKeyPair2);
            this.hostPrivateKey = BDL.ExportPrivateKey(asymmetricCipherKeyPair);
        }
        /// <summary>
        /// Valid requires all three certificates and a host id, and the record must not be marked
        /// invalid. When the collection is not built yet, it also checks that the root certificate
        /// and host private key can be loaded.
        /// </summary>
        public bool IsValid()
        {
            if (!this.invalid && this.deviceCertificate != null && this.hostCertificate != null && this.rootCertificate != null && !string.IsNullOrEmpty(this.hostId))
            {
                bool valid = true;
                lock (this.syncRoot)
                {
                    // Once Certificates has built the collection, this load check is skipped.
                    if (this.certificates == null || this.certificates.Count <= 0)
                    {
                        try
                        {
                            X509Certificate2 x509Certificate = new X509Certificate2(BDL.FromPem(this.rootCertificate));
                            RSACryptoServiceProvider rSACryptoServiceProvider = BDL.CreateRsaProvider(this.hostPrivateKey);
                            valid = x509Certificate != null && rSACryptoServiceProvider != OSL.None;
                        }
                        catch (Exception ex)
                        {
                            valid = false;
                            JKN.Log("Host certificates are invalid; unable to create X509 certificate.", ex);
                        }
                    }
                }
                return valid;
            }
            return false;
        }
        public bool Paired
        {
            get
            {
                return this.paired;
            }
            set
            {
                this.paired = value;
            }
        }
        public byte[] DeviceCertificate
        {
            get
            {
                return this.deviceCertificate;
            }
            set
            {
                this.deviceCertificate = value;
            }
        }
        public byte[] HostCertificate
        {
            get
            {
                return this.hostCertificate;
            }
            set
            {
                this.hostCertificate = value;
            }
        }
        public byte[] RootCertificate
        {
            get
            {
                return this.rootCertificate;
            }
            set
            {
                this.rootCertificate = value;
            }
        }
        public byte[] RootPrivateKey
        {
            get
            {
                return this.rootPrivateKey;
            }
            set
            {
                this.rootPrivateKey = value;
            }
        }
        public byte[] HostPrivateKey
        {
            get
            {
                return this.hostPrivateKey;
            }
            set
            {
                this.hostPrivateKey = value;
            }
        }
        public string HostId
        {
            get
            {
                return this.hostId;
            }
            set
            {
                this.hostId = value;
            }
        }
        public string SystemBuid
        {
            get
            {
                return this.systemBuid;
            }
            set
            {
                this.systemBuid = value;
            }
        }
        public string HostName
        {
            get
            {
                return this.hostName;
            }
            set
            {
                this.hostName = value;
            }
        }
        public byte[] DevicePublicKey
        {
            get
            {
                return this.devicePublicKey;
            }
            set
            {
                this.devicePublicKey = value;
            }
        }
        /// <summary>
        /// Built once under the lock from the root certificate and the host private key, then
        /// cached. Loading errors are not caught here and propagate to the caller.
        /// </summary>
        public X509Certificate2Collection Certificates
        {
            get
            {
                lock (this.syncRoot)
                {
                    if (this.certificates == null || this.certificates.Count <= 0)
                    {
                        this.certificates = new X509Certificate2Collection();
                        X509Certificate2 x509Certificate = new X509Certificate2(BDL.FromPem(this.rootCertificate));
                        RSACryptoServiceProvider privateKey = BDL.CreateRsaProvider(this.hostPrivateKey);
                        x509Certificate.PrivateKey = privateKey;
                        this.certificates.Add(x509Certificate);
                    }
                    return this.certificates;
                }
            }
        }
    }
}
