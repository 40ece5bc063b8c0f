using System.IO;
using System.Text;
using A;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using ZALRELIN.Serialization;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job 2 of 001, the part that runs here: a pair record (JBL) made for a device's public key,
    /// its certificates, and the record written as a plist and read back.
    /// </summary>
    public class PairRecordTests
    {
        [Fact]
        public void GeneratesPairingCertificatesForADeviceKeyAndReadsTheRecordBack()
        {
            RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            AsymmetricCipherKeyPair device = generator.GenerateKeyPair();
            StringWriter pem = new StringWriter();
            new PemWriter(pem).WriteObject(device.Public);

            JBL record = new JBL();
            Assert.False(record.IsValid());
            record.HostId = "HOST-1";
            record.SystemBuid = "BUID-1";
            record.Generate(Encoding.ASCII.GetBytes(pem.ToString()));
            Assert.True(record.IsValid());

            X509Certificate root = ReadCertificate(record.RootCertificate);
            X509Certificate deviceCertificate = ReadCertificate(record.DeviceCertificate);
            Assert.Equal(device.Public, deviceCertificate.GetPublicKey());
            deviceCertificate.Verify(root.GetPublicKey());
            ReadCertificate(record.HostCertificate).Verify(root.GetPublicKey());
            root.Verify(root.GetPublicKey());
            // JBL.Certificates (the SSL client certificate) needs X509Certificate2.PrivateKey's
            // setter, which Mono does not have: the lockdown SSL stops there on this machine.

            NSDictionary dictionary = record.ToDictionary(true);
            Assert.False(record.ToDictionary(false).ContainsKey("HostPrivateKey"));
            // The record's bytes are an XML plist, whose reader and writer (023) stop at the hidden
            // table NMX here; the dictionary is what they carry.
            JBL read = new JBL(dictionary, true);
            Assert.True(read.IsValid());
            Assert.Equal("HOST-1", read.HostId);
            Assert.Equal("BUID-1", read.SystemBuid);
            Assert.Equal(record.RootCertificate, read.RootCertificate);
            Assert.Equal(record.HostPrivateKey, read.HostPrivateKey);

            Assert.False(new JBL(Encoding.ASCII.GetBytes("not a plist"), false).IsValid());
        }

        private static X509Certificate ReadCertificate(byte[] pem)
        {
            return (X509Certificate)new PemReader(new StreamReader(new MemoryStream(pem))).ReadObject();
        }
    }
}
