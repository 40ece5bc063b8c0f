using System;
using System.IO;
using System.Security.Cryptography;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;

namespace ZALRELIN.Device.IOS.Protocols
{
    /// <summary>
    /// The pairing certificates of a pair record (PairRecordData.Generate, CheckValidate,
    /// Certificates), through BouncyCastle: RSA key pairs, X.509 certificates signed by the root
    /// key, and their PEM forms. The device's public key comes as PEM (PKCS#1 or
    /// SubjectPublicKeyInfo); private keys are written as PKCS#8.
    /// </summary>
    internal static class RSAHelper
    {
        private static readonly SecureRandom Random = new SecureRandom();

        internal static RSAParameters ReadDeviceKey(byte[] publicKey)
        {
            using (TextReader reader = new StreamReader(new MemoryStream(publicKey)))
            {
                object key = new PemReader(reader).ReadObject();
                RsaKeyParameters rsa = key as RsaKeyParameters;
                if (rsa == null)
                {
                    throw new ArgumentException("not an RSA public key", "publicKey");
                }
                return DotNetUtilities.ToRSAParameters(rsa);
            }
        }

        internal static AsymmetricCipherKeyPair GenerateKey()
        {
            RsaKeyPairGenerator generator = new RsaKeyPairGenerator();
            generator.Init(new KeyGenerationParameters(Random, 2048));
            return generator.GenerateKeyPair();
        }

        /// <summary>
        /// A certificate for the subject's key, signed with the issuer's private key (the root
        /// signs itself), with empty names as pairing certificates have. isAuthority marks a CA; isEndEntity adds the signing and key-encipherment
        /// key usage of the host and device certificates; withKeyIdentifier adds the subject key
        /// identifier that the device certificate carries.
        /// </summary>
        internal static byte[] convert_key_pair_to_pem(AsymmetricCipherKeyPair subject, AsymmetricCipherKeyPair issuer, bool isAuthority, bool isEndEntity, bool withKeyIdentifier)
        {
            return CreateCertificate(subject.Public, issuer, isAuthority, isEndEntity, withKeyIdentifier);
        }

        internal static byte[] convert_key_pair_to_pem(RSAParameters subject, AsymmetricCipherKeyPair issuer, bool isAuthority, bool isEndEntity, bool withKeyIdentifier)
        {
            AsymmetricKeyParameter key = new RsaKeyParameters(false, new BigInteger(1, subject.Modulus), new BigInteger(1, subject.Exponent));
            return CreateCertificate(key, issuer, isAuthority, isEndEntity, withKeyIdentifier);
        }

        private static byte[] CreateCertificate(AsymmetricKeyParameter subject, AsymmetricCipherKeyPair issuer, bool isAuthority, bool isEndEntity, bool withKeyIdentifier)
        {
            X509V3CertificateGenerator generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.One);
            X509Name empty = new X509Name(new System.Collections.ArrayList(), new System.Collections.ArrayList());
            generator.SetIssuerDN(empty);
            generator.SetSubjectDN(empty);
            generator.SetNotBefore(DateTime.UtcNow.Date);
            generator.SetNotAfter(DateTime.UtcNow.Date.AddYears(10));
            generator.SetPublicKey(subject);
            generator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(isAuthority));
            if (isEndEntity)
            {
                generator.AddExtension(X509Extensions.KeyUsage, true, new KeyUsage(KeyUsage.DigitalSignature | KeyUsage.KeyEncipherment));
            }
            if (withKeyIdentifier)
            {
                generator.AddExtension(X509Extensions.SubjectKeyIdentifier, false, new SubjectKeyIdentifierStructure(subject));
            }
            return generator.Generate(new Asn1SignatureFactory("SHA1WITHRSA", issuer.Private, Random)).GetEncoded();
        }

        internal static byte[] generate_root_certificate(byte[] certificate)
        {
            return WritePem(new X509CertificateParser().ReadCertificate(certificate));
        }

        internal static byte[] convert_PKSC8_private_key(AsymmetricCipherKeyPair pair)
        {
            return WritePem(new Pkcs8Generator(pair.Private));
        }

        internal static byte[] convert_pem_to_der(byte[] certificate)
        {
            return ((Org.BouncyCastle.X509.X509Certificate)ReadPem(certificate)).GetEncoded();
        }

        internal static RSACryptoServiceProvider create_rsa_key(byte[] privateKey)
        {
            object key = ReadPem(privateKey);
            AsymmetricCipherKeyPair pair = key as AsymmetricCipherKeyPair;
            RsaPrivateCrtKeyParameters rsa = (RsaPrivateCrtKeyParameters)(pair != null ? pair.Private : key);
            RSACryptoServiceProvider provider = new RSACryptoServiceProvider();
            provider.ImportParameters(DotNetUtilities.ToRSAParameters(rsa));
            return provider;
        }

        private static byte[] WritePem(object value)
        {
            using (StringWriter text = new StringWriter())
            {
                PemWriter writer = new PemWriter(text);
                if (value is Org.BouncyCastle.Utilities.IO.Pem.PemObjectGenerator)
                {
                    writer.WriteObject((Org.BouncyCastle.Utilities.IO.Pem.PemObjectGenerator)value);
                }
                else
                {
                    writer.WriteObject(value);
                }
                writer.Writer.Flush();
                return System.Text.Encoding.ASCII.GetBytes(text.ToString());
            }
        }

        private static object ReadPem(byte[] pem)
        {
            using (TextReader reader = new StreamReader(new MemoryStream(pem)))
            {
                return new PemReader(reader).ReadObject();
            }
        }
    }
}
