namespace ZALRELIN.Device.IOS.Protocols
{
  using System;
  using System.Security.Cryptography;
  using System.Security.Cryptography.X509Certificates;
  using Org.BouncyCastle.Crypto;
  using ZALRELIN.Serialization;

  /// <summary>
  /// Holds one pairing record: three certificates, two private keys and identifiers, kept as the
  /// raw bytes and strings read from or written to the property list.
  /// </summary>
  public class PairRecordData
  {
    private byte[] _DeviceCertificate;
    private byte[] _HostCertificate;
    private byte[] _RootCertificate;

    private byte[] _HostPrivateKey;
    private byte[] _RootPrivateKey;

    private string _HostID;
    private string _SystemBUID;
    private string _WiFiMACAddress;

    private bool _HasPaired;

    private bool invalid;

    private byte[] _EscrowBag;

    private X509Certificate2Collection _Certificates;
    private object _lock = new object();

    public PairRecordData()
    {
      this._HasPaired = false;
    }

    public PairRecordData(NSDictionary dict, bool hasPaired)
    {
      this._HasPaired = hasPaired;
      this.invalid = false;
      // Missing keys become null byte arrays or empty strings, which ToPList and CheckValidate
      // both treat as absent.
      this._DeviceCertificate = dict.TryGetValue("DeviceCertificate", (byte[])null);
      this._HostCertificate = dict.TryGetValue("HostCertificate", (byte[])null);
      this._RootCertificate = dict.TryGetValue("RootCertificate", (byte[])null);
      this._HostPrivateKey = dict.TryGetValue("HostPrivateKey", (byte[])null);
      this._RootPrivateKey = dict.TryGetValue("RootPrivateKey", (byte[])null);
      this._EscrowBag = dict.TryGetValue("EscrowBag", (byte[])null);
      this._HostID = dict.TryGetValue("HostID", string.Empty);
      this._SystemBUID = dict.TryGetValue("SystemBUID", string.Empty);
      this._WiFiMACAddress = dict.TryGetValue("WiFiMACAddress", string.Empty);
    }

    public NSDictionary ToPList(bool completed)
    {
      NSDictionary dict = new NSDictionary();
      if (this._DeviceCertificate != null)
        dict["DeviceCertificate"] = this._DeviceCertificate;

      if (this._HostCertificate != null)
        dict["HostCertificate"] = this._HostCertificate;

      if (!string.IsNullOrEmpty(this._HostID))
        dict["HostID"] = this._HostID;

      if (this._RootCertificate != null)
        dict["RootCertificate"] = this._RootCertificate;

      if (!string.IsNullOrEmpty(this._SystemBUID))
        dict["SystemBUID"] = this._SystemBUID;

      // The private keys, escrow bag and WiFi MAC address are written only when completed is true.
      // Otherwise only certificates and identifiers go out.
      if (completed)
      {
        if (this._HostPrivateKey != null)
          dict["HostPrivateKey"] = this._HostPrivateKey;

        if (this._RootPrivateKey != null)
          dict["RootPrivateKey"] = this._RootPrivateKey;

        if (this._EscrowBag != null)
          dict["EscrowBag"] = this._EscrowBag;

        if (!string.IsNullOrEmpty(this.WiFiMACAddress))
          dict["WiFiMACAddress"] = this._WiFiMACAddress;
      }

      return dict;
    }

    public void Invalid()
    {
      // Nothing in this class clears the flag, so CheckValidate returns false for the rest of this
      // object's life.
      this.invalid = true;
    }

    public void InvalidEscrowBag()
    {
      // With the bag null, ToPList leaves out the EscrowBag key even when completed.
      this._EscrowBag = null;
    }

    /// <summary>
    /// HostID, SystemBUID and the escrow bag are not set here. CheckValidate fails until HostID is
    /// given a value.
    /// </summary>
    public void Generate(byte[] publicKeyData)
    {
      RSAParameters deviceKey = RSAHelper.ReadDeviceKey(publicKeyData);

      AsymmetricCipherKeyPair rootKey = RSAHelper.GenerateKey();

      AsymmetricCipherKeyPair hostKey = RSAHelper.GenerateKey();

      // The root key is the issuer for all three, so the root certificate is issued by its own
      // key.
      byte[] rootKeyData = RSAHelper.convert_key_pair_to_pem(rootKey, rootKey, true, false, false);
      byte[] hostKeyData = RSAHelper.convert_key_pair_to_pem(hostKey, rootKey, false, true, false);
      // The device side comes only from the public key data passed in. No device private key is
      // kept.
      byte[] deviceKeyData = RSAHelper.convert_key_pair_to_pem(deviceKey, rootKey, false, true, true);

      this.DeviceCertificate = RSAHelper.generate_root_certificate(deviceKeyData);
      this.HostCertificate = RSAHelper.generate_root_certificate(hostKeyData);
      this.RootCertificate = RSAHelper.generate_root_certificate(rootKeyData);
      this.HostPrivateKey = RSAHelper.convert_PKSC8_private_key(hostKey);
      this.RootPrivateKey = RSAHelper.convert_PKSC8_private_key(rootKey);
    }

    public bool CheckValidate()
    {
      bool valide = (!this.invalid)
                  && (this._DeviceCertificate != null) && (this._HostCertificate != null) && (this._RootCertificate != null)
                  && (!string.IsNullOrEmpty(this._HostID));

      if (valide)
      {
        lock (this._lock)
        {
          // The parse check runs only while nothing is cached. Once Certificates has built the
          // collection, the stored root certificate and key are not checked again.
          if (this._Certificates == null || this._Certificates.Count <= 0)
          {
            try
            {
              // The stored root certificate is PEM, but X509Certificate2 here is built from DER.
              X509Certificate2 certificate = new X509Certificate2(RSAHelper.convert_pem_to_der(this._RootCertificate));
              RSACryptoServiceProvider key = RSAHelper.create_rsa_key(this._RootPrivateKey);

              valide = (certificate != null) && (key != null);
            }
            catch (Exception ex)
            {
              A.JKN.I("{Ext.RsaHelper.ImportPrivateKey}", ex);
            }
          }
        }
      }

      return valide;
    }

    public bool HasPaired
    {
      get { return this._HasPaired; }
      set { this._HasPaired = value; }
    }

    public byte[] DeviceCertificate
    {
      get { return this._DeviceCertificate; }
      set { this._DeviceCertificate = value; }
    }

    public byte[] HostCertificate
    {
      get { return this._HostCertificate; }
      set { this._HostCertificate = value; }
    }

    public byte[] RootCertificate
    {
      get { return this._RootCertificate; }
      set { this._RootCertificate = value; }
    }

    public byte[] HostPrivateKey
    {
      get { return this._HostPrivateKey; }
      set { this._HostPrivateKey = value; }
    }

    public byte[] RootPrivateKey
    {
      get { return this._RootPrivateKey; }
      set { this._RootPrivateKey = value; }
    }

    public string HostID
    {
      get { return this._HostID; }
      set { this._HostID = value; }
    }

    public string SystemBUID
    {
      get { return this._SystemBUID; }
      set { this._SystemBUID = value; }
    }

    public string WiFiMACAddress
    {
      get { return this._WiFiMACAddress; }
      set { this._WiFiMACAddress = value; }
    }

    public byte[] EscrowBag
    {
      get { return this._EscrowBag; }
      set { this._EscrowBag = value; }
    }

    public X509Certificate2Collection Certificates
    {
      get
      {
        lock (this._lock)
        {
          // The collection is built once under the lock and then shared by all callers, so
          // changing RootCertificate or RootPrivateKey later does not rebuild it.
          if ((this._Certificates == null) || (this._Certificates.Count <= 0))
          {
            this._Certificates = new X509Certificate2Collection();

            X509Certificate2 certificate = new X509Certificate2(RSAHelper.convert_pem_to_der(this._RootCertificate));
            RSACryptoServiceProvider key = RSAHelper.create_rsa_key(this._RootPrivateKey);

            // Attaching the root private key makes the root certificate usable as the local
            // certificate for the encrypted session. The collection always holds just this one
            // entry.
            certificate.PrivateKey = key;
            this._Certificates.Add(certificate);
          }

          return this._Certificates;
        }
      }
    }
  }
}
