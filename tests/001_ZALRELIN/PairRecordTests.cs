using System.IO;
using System.Text;
using A;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Serialization;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job 2 of 001, the part that runs here: a pair record (PairRecordData) made for a device's public key,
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

            PairRecordData record = new PairRecordData();
            Assert.False(record.CheckValidate());
            record.HostID = "HOST-1";
            record.SystemBUID = "BUID-1";
            record.Generate(Encoding.ASCII.GetBytes(pem.ToString()));
            Assert.True(record.CheckValidate());

            X509Certificate root = ReadCertificate(record.RootCertificate);
            X509Certificate deviceCertificate = ReadCertificate(record.DeviceCertificate);
            Assert.Equal(device.Public, deviceCertificate.GetPublicKey());
            deviceCertificate.Verify(root.GetPublicKey());
            ReadCertificate(record.HostCertificate).Verify(root.GetPublicKey());
            root.Verify(root.GetPublicKey());
            // Certificates (the SSL client certificate) needs X509Certificate2.PrivateKey's
            // setter, which Mono does not have: the lockdown SSL stops there on this machine.

            NSDictionary dictionary = record.ToPList(true);
            Assert.False(record.ToPList(false).ContainsKey("HostPrivateKey"));
            // The record's bytes are an XML plist, whose reader and writer (023) stop at the hidden
            // table NMX here; the dictionary is what they carry.
            PairRecordData read = new PairRecordData(dictionary, true);
            Assert.True(read.CheckValidate());
            Assert.Equal("HOST-1", read.HostID);
            Assert.Equal("BUID-1", read.SystemBUID);
            Assert.Equal(record.RootCertificate, read.RootCertificate);
            Assert.Equal(record.HostPrivateKey, read.HostPrivateKey);
            Assert.True(read.HasPaired);
            read.Invalid();
            Assert.False(read.CheckValidate());
        }

        private static X509Certificate ReadCertificate(byte[] pem)
        {
            return (X509Certificate)new PemReader(new StreamReader(new MemoryStream(pem))).ReadObject();
        }
    }
}
