using System;
using System.Collections.Generic;
using System.Text;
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
    /// Client for the configuration service on one mux-connected device. It owns one connection and
    /// at most one session at a time, and every request goes through SendRequest, which stamps the
    /// command name and checks that the reply echoes it.
    /// </summary>
    public class RBL : IDisposable
    {
        private const string ProtocolVersion = "2";
        private const int LockdownPort = 62078;
        private SBL device;
        private UQL connection;
        private string sessionId;
        private bool sslEnabled;
        /// <summary>
        /// Reverse map built from errorCodes so that a result code can be turned back into the
        /// device's error text.
        /// </summary>
        private static readonly Dictionary<MBL, string> errorNames;
        /// <summary>
        /// Maps the device's error text to a result code. It is read-only after the static
        /// constructor finishes, so concurrent lookups need no lock.
        /// </summary>
        private static readonly Dictionary<string, MBL> errorCodes;
        public RBL(SBL device)
        {
            this.device = device;
            // The connection is created here but not opened; Connect or EnsureConnected must run
            // before any request, or SendRequest returns ConnectionFailed.
            this.connection = new UQL(20000);
        }
        static RBL()
        {
            // errorNames is filled only after every code has been added, so both tables describe
            // the same set of pairs.
            errorNames = new Dictionary<MBL, string>();
            // Dictionary.Add throws on a repeated key. A duplicate text in this list would make
            // the static constructor fail and leave the class unusable, so every key added here
            // must be distinct.
            Dictionary<string, MBL> codes = new Dictionary<string, MBL>();
            codes.Add(KOL.GetString(33278), MBL.Unknown);
            codes.Add(KOL.GetString(33297), MBL.ConnectionRefused);
            codes.Add(KOL.GetString(33316), MBL.LL);
            codes.Add(KOL.GetString(33339), MBL.ReceiveFailed);
            codes.Add(KOL.GetString(33348), MBL.SendFailed);
            codes.Add(KOL.GetString(33359), MBL.BL);
            codes.Add(KOL.GetString(33386), MBL.VL);
            codes.Add(KOL.GetString(33417), MBL.OL);
            codes.Add(KOL.GetString(33434), MBL.PL);
            codes.Add(KOL.GetString(33457), MBL.SL);
            codes.Add(KOL.GetString(33478), MBL.ConnectionFailed);
            codes.Add(KOL.GetString(33503), MBL.MuxVersionMismatch);
            codes.Add(KOL.GetString(33518), MBL.IL);
            codes.Add(KOL.GetString(33533), MBL.JL);
            codes.Add(KOL.GetString(33540), MBL.AL);
            codes.Add(KOL.GetString(33563), MBL.TL);
            codes.Add(KOL.GetString(33584), MBL.HL);
            codes.Add(KOL.GetString(33593), MBL.StartSessionFailed);
            codes.Add(KOL.GetString(33606), MBL.InvalidResponse);
            codes.Add(KOL.GetString(33637), MBL.YL);
            codes.Add(KOL.GetString(33658), MBL.EL);
            codes.Add(KOL.GetString(33683), MBL.KL);
            codes.Add(KOL.GetString(33710), MBL.FL);
            codes.Add(KOL.GetString(33737), MBL.UL);
            codes.Add(KOL.GetString(33770), MBL.DW);
            codes.Add(KOL.GetString(33799), MBL.LW);
            codes.Add(KOL.GetString(33834), MBL.WW);
            codes.Add(KOL.GetString(33861), MBL.PasswordProtected);
            codes.Add(KOL.GetString(33888), MBL.BW);
            codes.Add(KOL.GetString(33915), MBL.VW);
            codes.Add(KOL.GetString(33946), MBL.OW);
            codes.Add(KOL.GetString(33979), MBL.PW);
            codes.Add(KOL.GetString(34012), MBL.SW);
            codes.Add(KOL.GetString(34041), MBL.XW);
            codes.Add(KOL.GetString(34070), MBL.NW);
            codes.Add(KOL.GetString(34099), MBL.IW);
            codes.Add(KOL.GetString(34128), MBL.InvalidPairRecord);
            codes.Add(KOL.GetString(34163), MBL.MW);
            codes.Add(KOL.GetString(34210), MBL.JW);
            codes.Add(KOL.GetString(34257), MBL.AW);
            codes.Add(KOL.GetString(34278), MBL.TW);
            codes.Add(KOL.GetString(34307), MBL.ZW);
            codes.Add(KOL.GetString(34322), MBL.GW);
            codes.Add(KOL.GetString(34343), MBL.YW);
            codes.Add(KOL.GetString(34398), MBL.EW);
            codes.Add(KOL.GetString(34421), MBL.KW);
            codes.Add(KOL.GetString(34450), MBL.FW);
            codes.Add(KOL.GetString(34479), MBL.CW);
            codes.Add(KOL.GetString(34512), MBL.UW);
            codes.Add(KOL.GetString(32504), MBL.LQ);
            codes.Add(KOL.GetString(34537), MBL.WQ);
            codes.Add(KOL.GetString(34570), MBL.BQ);
            codes.Add(KOL.GetString(34597), MBL.ReceivedNonlockdowndResponseButNoConnectionAvailable);
            codes.Add(KOL.GetString(34604), MBL.OQ);
            codes.Add(KOL.GetString(34659), MBL.PQ);
            codes.Add(KOL.GetString(34702), MBL.SQ);
            codes.Add(KOL.GetString(34759), MBL.XQ);
            codes.Add(KOL.GetString(34808), MBL.NQ);
            codes.Add(KOL.GetString(34867), MBL.IQ);
            codes.Add(KOL.GetString(34916), MBL.RQ);
            codes.Add(KOL.GetString(34965), MBL.MQ);
            codes.Add(KOL.GetString(35012), MBL.JQ);
            codes.Add(KOL.GetString(35085), MBL.AQ);
            codes.Add(KOL.GetString(35152), MBL.TQ);
            codes.Add(KOL.GetString(35209), MBL.HQ);
            codes.Add(KOL.GetString(35256), MBL.ZQ);
            codes.Add(KOL.GetString(35295), MBL.GQ);
            codes.Add(KOL.GetString(35340), MBL.YQ);
            // This key is the same literal that CheckResponse reads from replies as the
            // description field.
            codes.Add("ExceptionLocalizedDescription", MBL.EQ);
            codes.Add(KOL.GetString(35397), MBL.KQ);
            codes.Add(KOL.GetString(35444), MBL.FQ);
            codes.Add(KOL.GetString(35485), MBL.CQ);
            codes.Add(KOL.GetString(35530), MBL.UQ);
            codes.Add(KOL.GetString(35573), MBL.DB);
            codes.Add(KOL.GetString(35612), MBL.LB);
            codes.Add(KOL.GetString(35659), MBL.WB);
            codes.Add(KOL.GetString(35706), MBL.QB);
            codes.Add(KOL.GetString(6811), MBL.BB);
            codes.Add(KOL.GetString(35741), MBL.VB);
            codes.Add(KOL.GetString(35778), MBL.OB);
            codes.Add(KOL.GetString(35825), MBL.PB);
            codes.Add(KOL.GetString(35872), MBL.SB);
            codes.Add(KOL.GetString(35907), MBL.XB);
            codes.Add(KOL.GetString(35948), MBL.NB);
            codes.Add(KOL.GetString(35993), MBL.IB);
            codes.Add(KOL.GetString(36050), MBL.RB);
            codes.Add(KOL.GetString(36089), MBL.MB);
            codes.Add(KOL.GetString(36116), MBL.JB);
            codes.Add(KOL.GetString(36169), MBL.AB);
            codes.Add(KOL.GetString(6534), MBL.TB);
            codes.Add(KOL.GetString(36224), MBL.HB);
            codes.Add(KOL.GetString(36249), MBL.InvalidHostID);
            codes.Add(KOL.GetString(36284), MBL.GB);
            codes.Add(KOL.GetString(36319), MBL.YB);
            codes.Add(KOL.GetString(36356), MBL.EB);
            codes.Add(KOL.GetString(36403), MBL.KB);
            codes.Add(KOL.GetString(36444), MBL.FB);
            codes.Add(KOL.GetString(36487), MBL.CB);
            codes.Add(KOL.GetString(36522), MBL.UB);
            codes.Add(KOL.GetString(36557), MBL.DV);
            codes.Add(KOL.GetString(36586), MBL.UsbBadDevice);
            codes.Add(KOL.GetString(36607), MBL.WV);
            codes.Add(KOL.GetString(36636), MBL.QV);
            codes.Add(KOL.GetString(36659), MBL.BV);
            codes.Add(KOL.GetString(36700), MBL.VV);
            codes.Add(KOL.GetString(36737), MBL.OV);
            codes.Add(KOL.GetString(36762), MBL.ArgumentError);
            codes.Add(KOL.GetString(36793), MBL.SV);
            codes.Add(KOL.GetString(36824), MBL.XV);
            codes.Add(KOL.GetString(36903), MBL.NV);
            codes.Add(KOL.GetString(36984), MBL.RV);
            codes.Add(KOL.GetString(37053), MBL.MV);
            codes.Add(KOL.GetString(37122), MBL.JV);
            codes.Add(KOL.GetString(37195), MBL.AV);
            codes.Add(KOL.GetString(37260), MBL.TV);
            codes.Add(KOL.GetString(37327), MBL.HV);
            codes.Add(KOL.GetString(37396), MBL.ZV);
            codes.Add(KOL.GetString(37467), MBL.GV);
            codes.Add(KOL.GetString(37536), MBL.YV);
            codes.Add(KOL.GetString(37613), MBL.EV);
            codes.Add(KOL.GetString(37674), MBL.KV);
            codes.Add(KOL.GetString(37751), MBL.FV);
            codes.Add(KOL.GetString(37834), MBL.CV);
            codes.Add(KOL.GetString(37917), MBL.UV);
            codes.Add(KOL.GetString(37992), MBL.DO);
            codes.Add(KOL.GetString(38017), MBL.LO);
            codes.Add(KOL.GetString(38060), MBL.WO);
            codes.Add(KOL.GetString(38095), MBL.QO);
            codes.Add(KOL.GetString(38144), MBL.BO);
            codes.Add(KOL.GetString(38169), MBL.VO);
            codes.Add(KOL.GetString(38204), MBL.OO);
            codes.Add(KOL.GetString(38251), MBL.PO);
            codes.Add(KOL.GetString(38288), MBL.SO);
            codes.Add(KOL.GetString(38301), MBL.XO);
            codes.Add(KOL.GetString(38338), MBL.NO);
            codes.Add(KOL.GetString(38381), MBL.IO);
            codes.Add(KOL.GetString(38414), MBL.RO);
            codes.Add(KOL.GetString(38447), MBL.MO);
            codes.Add(KOL.GetString(38480), MBL.JO);
            codes.Add(KOL.GetString(38521), MBL.AO);
            codes.Add(KOL.GetString(38580), MBL.TO);
            codes.Add(KOL.GetString(38609), MBL.HO);
            codes.Add(KOL.GetString(38632), MBL.ZO);
            codes.Add(KOL.GetString(38669), MBL.GO);
            codes.Add(KOL.GetString(38710), MBL.YO);
            codes.Add(KOL.GetString(38767), MBL.EO);
            codes.Add(KOL.GetString(38810), MBL.KO);
            codes.Add(KOL.GetString(38835), MBL.FO);
            codes.Add(KOL.GetString(38872), MBL.CO);
            codes.Add(KOL.GetString(38907), MBL.UO);
            codes.Add(KOL.GetString(38964), MBL.LP);
            codes.Add(KOL.GetString(38999), MBL.WP);
            codes.Add(KOL.GetString(39038), MBL.BP);
            codes.Add(KOL.GetString(39065), MBL.VP);
            codes.Add(KOL.GetString(39088), MBL.OP);
            codes.Add(KOL.GetString(39127), MBL.PP);
            codes.Add(KOL.GetString(39168), MBL.SP);
            codes.Add(KOL.GetString(39295), MBL.NP);
            errorCodes = codes;
            // When two texts map to the same code, the last one added wins in errorNames.
            // ErrorToString then returns that later text.
            foreach (KeyValuePair<string, MBL> pair in errorCodes)
            {
                errorNames[pair.Value] = pair.Key;
            }
        }
        /// <summary>
        /// The finalizer passes false, so the connection is not touched from the finalizer thread.
        /// Only an explicit Dispose sends StopSession and cleans up.
        /// </summary>
        ~RBL()
        {
            this.Dispose(false);
        }
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Managed cleanup runs only when disposing is true, because the connection object may
        /// already be finalized when this runs from the finalizer.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Disconnect();
            }
        }
        /// <summary>
        /// Returns Unknown when there is no open connection. Otherwise it returns StopSession's
        /// result. The connection is cleaned up even if stopping the session throws.
        /// </summary>
        public MBL Disconnect()
        {
            MBL result = MBL.Unknown;
            if (this.connection.Connected)
            {
                // A failed StopSession is logged and swallowed so that Cleanup below still runs
                // and the socket is released.
                try
                {
                    result = this.StopSession();
                }
                catch (Exception ex)
                {
                    JKN.Log("Exception:", ex);
                }
                this.connection.Cleanup();
            }
            return result;
        }
        /// <summary>
        /// Opens the mux connection on the fixed configuration-service port and confirms that the
        /// service answering is the expected one. Returns ArgumentError when no device was given.
        /// </summary>
        public MBL Connect()
        {
            MBL result = MBL.Unknown;
            if (this.device != null)
            {
                DBL dblResult;
                dblResult = this.connection.Connect(this.device.MuxDevice, 62078);
                if (dblResult == DBL.Success)
                {
                    string s;
                    // If the type query fails, the result stays Unknown and the connection is left
                    // as it is.
                    if (this.TryGetDeviceType(out s))
                    {
                        // Any other service type means a different service answered on this port,
                        // so the connection is dropped rather than used.
                        if (WXL.Matches(s, "Well"))
                        {
                            result = MBL.Success;
                        }
                        else
                        {
                            this.Disconnect();
                            result = MBL.ReceivedNonlockdowndResponseButNoConnectionAvailable;
                        }
                    }
                }
                else
                {
                    // Cleanup runs before the code is mapped so that a failed connect leaves no
                    // half-open connection behind. Mux results not listed below stay Unknown.
                    this.connection.Cleanup();
                    switch (dblResult)
                    {
                        case DBL.BadCommand:
                            result = MBL.ConnectionFailed;
                            break;
                        case DBL.BadDevice:
                            result = MBL.UsbBadDevice;
                            break;
                        case DBL.ConnectionRefused:
                            result = MBL.ConnectionRefused;
                            break;
                        case DBL.BadVersion:
                            result = MBL.MuxVersionMismatch;
                            break;
                    }
                }
            }
            else
            {
                result = MBL.ArgumentError;
            }
            return result;
        }
        /// <summary>
        /// Reuses an open connection and connects only when none is open, so it is safe to call
        /// before every operation.
        /// </summary>
        public MBL EnsureConnected()
        {
            MBL result = MBL.Unknown;
            if (this.connection.Connected)
            {
                result = MBL.Success;
            }
            else
            {
                result = this.Connect();
            }
            return result;
        }
        public bool IsSupported()
        {
            return this.device.IsSupported;
        }
        /// <summary>
        /// Checks the stored pair record against the device without creating one. Returns
        /// InvalidPairRecord when the device has no stored record.
        /// </summary>
        public MBL ValidatePairing()
        {
            MBL result = MBL.Unknown;
            result = this.EnsureConnected();
            if (result == MBL.Success)
            {
                result = MBL.Unknown;
                JBL pairRecord = this.device.PairRecord;
                if (pairRecord == null)
                {
                    return MBL.InvalidPairRecord;
                }
                result = this.ValidatePair(pairRecord);
            }
            return result;
        }
        /// <summary>
        /// Pairs only when validation fails. A missing record is generated first; if generation
        /// fails, ExtendedPair receives null and creates a record itself inside SendPairingRequest.
        /// </summary>
        public MBL PairIfNeeded()
        {
            MBL result = MBL.InvalidPairRecord;
            result = this.EnsureConnected();
            if (result == MBL.Success)
            {
                JBL jbl = this.device.PairRecord;
                if (jbl == null)
                {
                    jbl = this.CreatePairRecord();
                }
                if (jbl != null)
                {
                    result = this.ValidatePair(jbl);
                    // These two codes mean the device does not accept the current record, so a
                    // fresh extended pair is attempted with no record. SendPairingRequest then
                    // generates a new one.
                    if (result == MBL.PasswordProtected || result == MBL.InvalidHostID)
                    {
                        result = this.ExtendedPair(BIL.None);
                    }
                }
                else
                {
                    result = this.ExtendedPair(jbl);
                }
            }
            return result;
        }
        /// <summary>
        /// Like PairIfNeeded, but a record not marked Paired goes straight to pairing. After a
        /// re-pair it validates once more with no record, which makes SendPairingRequest load the
        /// saved record from storage.
        /// </summary>
        public MBL EnsurePaired()
        {
            MBL result = MBL.InvalidPairRecord;
            result = this.EnsureConnected();
            if (result == MBL.Success)
            {
                JBL jbl = this.device.PairRecord;
                if (jbl == null)
                {
                    jbl = this.CreatePairRecord();
                }
                if (jbl != null && jbl.Paired)
                {
                    result = this.ValidatePair(jbl);
                    if (result == MBL.PasswordProtected || result == MBL.InvalidHostID)
                    {
                        result = this.ExtendedPair(BIL.None);
                        if (result == MBL.Success)
                        {
                            // Passing no record makes SendPairingRequest load the record that the
                            // successful pair just saved for this device.
                            result = this.ValidatePair(BIL.None);
                        }
                    }
                }
                else
                {
                    result = this.ExtendedPair(jbl);
                }
            }
            return result;
        }
        /// <summary>
        /// The local record is cleared and deleted from storage even when Unpair fails on the
        /// device. Returns the Unpair result, or InvalidPairRecord when no record exists.
        /// </summary>
        public MBL RemovePairing()
        {
            MBL result = MBL.InvalidPairRecord;
            result = this.EnsureConnected();
            if (result == MBL.Success)
            {
                JBL jbl = this.device.PairRecord;
                if (jbl != null)
                {
                    result = this.Unpair(jbl);
                    this.device.PairRecord = BIL.None;
                    EBL.Delete(this.device.Udid);
                }
            }
            return result;
        }
        public MBL QueryType()
        {
            FRX dictionary_ = new FRX();
            FRX response;
            return this.SendRequest(dictionary_, "QueryType", out response);
        }
        /// <summary>
        /// Sends the type query labelled with the lockdown label and reads the service type from
        /// the __result__ field. On failure it returns false with an empty string.
        /// </summary>
        public bool TryGetDeviceType(out string type)
        {
            FRX dictionary_ = new FRX();
            dictionary_[KOL.GetString(32311)] = "com.apple.mobile.lockdown";
            FRX value;
            if (this.SendRequest(dictionary_, KOL.GetString(32342), out value) == MBL.Success)
            {
                type = value.GetString("__result__");
                return true;
            }
            type = string.Empty;
            return false;
        }
        /// <summary>
        /// Any existing session is stopped first, so only one session id is held at a time. When
        /// the device asks for SSL and the channel cannot start it, the call returns
        /// StartSessionFailed even though a session id was received.
        /// </summary>
        public MBL StartSession(string hostId)
        {
            if (!string.IsNullOrEmpty(this.sessionId))
            {
                this.StopSession();
            }
            FRX dictionary_ = new FRX();
            dictionary_[KOL.GetString(32311)] = "com.apple.mobile.lockdown";
            dictionary_["HostID"] = hostId;
            dictionary_["SystemBUID"] = this.device.SystemBuid;
            FRX responseDictionary;
            MBL result = this.SendRequest(dictionary_, KOL.GetString(32404), out responseDictionary);
            if (result == MBL.Success)
            {
                // A missing flag means no SSL, and a missing id leaves sessionId empty. An empty
                // sessionId makes StopSession a no-op.
                this.sslEnabled = responseDictionary.GetBoolean("EnableSessionSSL", false);
                this.sessionId = responseDictionary.GetString("SessionID", string.Empty);
                if (this.sslEnabled && !this.connection.Channel.StartSsl(this.device.MuxDevice))
                {
                    result = MBL.StartSessionFailed;
                }
            }
            return result;
        }
        /// <summary>
        /// Sends StopSession only while SSL is still active on the channel, because the request
        /// must travel over the same encrypted channel. Local session state and SSL are reset in
        /// every case once a session id exists.
        /// </summary>
        public MBL StopSession()
        {
            MBL result = MBL.Unknown;
            if (!string.IsNullOrEmpty(this.sessionId))
            {
                if (this.sslEnabled && this.connection.Channel.IsSslActive)
                {
                    FRX dictionary_ = new FRX();
                    dictionary_["SessionID"] = this.sessionId;
                    FRX response;
                    result = this.SendRequest(dictionary_, "StopSession", out response);
                }
                // The reset happens whether or not the request succeeded, so a failed stop still
                // leaves the client able to start a new session.
                this.sslEnabled = false;
                this.sessionId = LNL.None;
                this.connection.Channel.StopSsl();
            }
            return result;
        }
        public MBL RequestPairing(string pairRecord, out XBL sessionBag)
        {
            return this.RequestPairing(pairRecord, false, out sessionBag);
        }
        /// <summary>
        /// Requests pairing, then connects to the port the device returns in EscrowBag to obtain
        /// the session bag. A missing port reads as 0.
        /// </summary>
        public MBL RequestPairing(string pairRecord, bool userInterface, out XBL sessionBag)
        {
            sessionBag = null;
            MBL result = MBL.Unknown;
            FRX dictionary_ = new FRX();
            if (this.PreparePairingOptions(pairRecord, userInterface, ref result, out dictionary_))
            {
                FRX value;
                result = this.SendRequest(dictionary_, KOL.GetString(32504), out value);
                if (result == MBL.Success)
                {
                    int port = value.GetInt32("EscrowBag", 0);
                    bool enableEscrowBag = value.GetBoolean("EnableEscrowBag", false);
                    UQL service = new UQL();
                    if (service.Connect(this.device.MuxDevice, port) == DBL.Success)
                    {
                        sessionBag = service.SessionBag;
                        // The bag is unlocked only when the device asks for it. A failed unlock
                        // returns StartSessionFailed while sessionBag is still set.
                        if (enableEscrowBag)
                        {
                            if (sessionBag.Unlock(this.device.MuxDevice))
                            {
                                result = MBL.Success;
                            }
                            else
                            {
                                result = MBL.StartSessionFailed;
                            }
                        }
                        else
                        {
                            result = MBL.Success;
                        }
                    }
                    else
                    {
                        result = MBL.ConnectionFailed;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Builds the request options. With the user interface flag set, the stored record must
        /// exist so that its device public key can be sent. Otherwise the method returns false and
        /// sets result to InvalidPairRecord.
        /// </summary>
        private bool PreparePairingOptions(string pairRecord, bool userInterface, ref MBL result, out FRX options)
        {
            options = new FRX();
            options["PairRecord"] = pairRecord;
            if (userInterface)
            {
                JBL record = this.device.PairRecord;
                if (record == null)
                {
                    JKN.Log(string.Format("Constraint failed: requestPairWithUserInterface: {0} (usbmuxd device == null)\n", this.device.Udid));
                    result = MBL.InvalidPairRecord;
                    return false;
                }
                options["DevicePublicKey"] = record.DevicePublicKey;
                JKN.Log(string.Format("MobileDevice: Pairing with user interface if it's necessary; options: {0}\n", pairRecord), MKN.Debug);
            }
            return true;
        }
        /// <summary>
        /// Sends Pair with ExtendedPair set to true inside the nested Request dictionary.
        /// </summary>
        public MBL ExtendedPair(JBL record)
        {
            FRX response;
            FRX frx_ = new FRX();
            frx_.Add("ExtendedPair", true);
            return this.SendPairingRequest(record, "Pair", frx_, out response);
        }
        public MBL ValidatePair(JBL record)
        {
            FRX response;
            return this.SendPairingRequest(record, "ValidatePair", null, out response);
        }
        public MBL Unpair(JBL record)
        {
            FRX response;
            return this.SendPairingRequest(record, "Unpair", null, out response);
        }
        public MBL Pair(JBL record, FRX options, out FRX response)
        {
            return this.SendPairingRequest(record, "Pair", options, out response);
        }
        /// <summary>
        /// Shared path for Pair, ValidatePair and Unpair. It picks or creates the record, strips
        /// private fields, sends the request, and on success updates storage to match the outcome.
        /// </summary>
        private MBL SendPairingRequest(JBL record, string requestType, FRX options, out FRX response)
        {
            response = null;
            if (record != null)
            {
                // An invalid record is replaced by a freshly generated one for Pair. For the other
                // requests it fails at once with InvalidHostID without contacting the device.
                if (!record.IsValid())
                {
                    if (WXL.Matches(requestType, "Pair"))
                    {
                        record = this.CreatePairRecord();
                    }
                    else
                    {
                        return MBL.InvalidHostID;
                    }
                }
            }
            else if (WXL.Matches(requestType, "Pair"))
            {
                record = this.CreatePairRecord();
                // The return value of this read is discarded.
                this.GetValue(null, KOL.GetString(32877));
            }
            else
            {
                // Non-pair requests without a record fall back to the record stored for this
                // device's Udid. If nothing is stored, the request goes out without a record.
                record = EBL.Load(this.device.Udid);
            }
            FRX recordDictionary = JSL.None;
            if (record != null)
            {
                // ToDictionary(false) already omits the private keys and host name. The removals
                // below are a second guard so that private fields are never sent to the device.
                recordDictionary = record.ToDictionary(false);
            }
            if (recordDictionary != null)
            {
                recordDictionary.Remove("HostPrivateKey");
                recordDictionary.Remove("RootPrivateKey");
                recordDictionary.Remove(KOL.GetString(32877));
            }
            FRX dictionary_2 = new FRX();
            if (recordDictionary != null)
            {
                dictionary_2[KOL.GetString(32958)] = recordDictionary;
            }
            dictionary_2[KOL.GetString(32311)] = "com.apple.mobile.lockdown";
            if (options != null)
            {
                dictionary_2["Request"] = options;
            }
            // Every successful pairing request changes stored state: Pair saves the record with
            // the device's key, ValidatePair saves the device, and Unpair deletes the stored
            // record.
            MBL result = this.SendRequest(dictionary_2, requestType, out response);
            if (result == MBL.Success)
            {
                if (WXL.Matches(requestType, "Pair") && record != null)
                {
                    // The device public key from the reply replaces the one in the record and is
                    // saved at once, before the Paired flag changes.
                    record.DevicePublicKey = response.GetData("DevicePublicKey", BPL.None);
                    EBL.Save(this.device.Udid, record);
                    if (!record.Paired)
                    {
                        record.Paired = true;
                        this.device.Save();
                    }
                    else if (record.DevicePublicKey == null)
                    {
                        EBL.Save(this.device.Udid, record);
                    }
                }
                else if (WXL.Matches(requestType, "ValidatePair"))
                {
                    this.device.Save();
                }
                if (WXL.Matches(requestType, "Unpair"))
                {
                    EBL.Delete(this.device.Udid);
                }
            }
            return result;
        }
        /// <summary>
        /// Builds a new host record from the device's trust-set public key and attaches it to the
        /// device. Returns nothing when not connected or when the trust set cannot be read. The
        /// record is not saved here; saving happens after a successful Pair.
        /// </summary>
        private JBL CreatePairRecord()
        {
            JBL jbl = BIL.None;
            if (this.connection.Connected)
            {
                byte[] byte_ = this.GetProductCertificateTrustSet();
                if (byte_ != null)
                {
                    jbl = new JBL();
                    jbl.HostId = this.device.HostId;
                    jbl.SystemBuid = this.device.SystemBuid;
                    jbl.HostName = PSL.ToText(this.GetValue(null, KOL.GetString(32877)));
                    jbl.Generate(byte_);
                    this.device.PairRecord = jbl;
                }
            }
            return jbl;
        }
        public MBL QueryMemberType(CRX value)
        {
            FRX dictionary_ = new FRX();
            dictionary_["Purpose512"] = value.Value;
            FRX response;
            return this.SendRequest(dictionary_, "QueryMemberType512", out response);
        }
        public MBL SendRequest1()
        {
            FRX dictionary_ = new FRX();
            FRX response;
            return this.SendRequest(dictionary_, KOL.GetString(33058), out response);
        }
        public MBL SendRequest2()
        {
            FRX dictionary_ = new FRX();
            FRX response;
            return this.SendRequest(dictionary_, KOL.GetString(33079), out response);
        }
        public string GetChallenge()
        {
            return PSL.ToText(this.GetValue(null, "ChallengeResponse"));
        }
        public string SwitchToDFURelayMode()
        {
            return PSL.ToText(this.GetValue(null, "DFU-Relay-Mode"));
        }
        public byte[] GetProductCertificateTrustSet()
        {
            return YXL.ToBytes(this.GetValue(null, "ProductCertificateTrustSet"));
        }
        /// <summary>
        /// Collapses every failure to null, so a missing value and a failed request look the same
        /// to callers.
        /// </summary>
        public object GetValue(string domain, string key)
        {
            object obj;
            if (this.GetValue(domain, key, out obj) == MBL.Success)
            {
                return obj;
            }
            return null;
        }
        /// <summary>
        /// An empty domain or key is left out of the request, which asks the device for the wider
        /// set of values. value stays null when the reply has no Value field.
        /// </summary>
        public MBL GetValue(string domain, string key, out object value)
        {
            value = null;
            FRX dictionary_ = new FRX();
            if (!string.IsNullOrEmpty(domain))
            {
                dictionary_["Domain"] = domain;
            }
            if (!string.IsNullOrEmpty(key))
            {
                dictionary_["Key"] = key;
            }
            dictionary_[KOL.GetString(32311)] = "com.apple.mobile.lockdown";
            FRX response;
            MBL result = this.SendRequest(dictionary_, "GetValue", out response);
            if (result == MBL.Success)
            {
                response.TryGetValue("Value", out value);
            }
            return result;
        }
        public MBL SetValue(string domain, string key, object value)
        {
            FRX dictionary_ = new FRX();
            if (!string.IsNullOrEmpty(domain))
            {
                dictionary_["Domain"] = domain;
            }
            // The key is always sent, even when null or empty, unlike GetValue.
            dictionary_["Key"] = key;
            dictionary_["Value"] = value;
            FRX response;
            return this.SendRequest(dictionary_, "SetValue", out response);
        }
        public MBL RemoveValue(string domain, string key)
        {
            FRX dictionary_ = new FRX();
            if (!string.IsNullOrEmpty(domain))
            {
                dictionary_["Domain"] = domain;
            }
            dictionary_["Key"] = key;
            FRX response;
            return this.SendRequest(dictionary_, "RemoveValue", out response);
        }
        /// <summary>
        /// Responses that are not dictionaries cannot carry a command or an error, so they map to
        /// Unknown.
        /// </summary>
        private MBL CheckResponse(CRX node, string requestType)
        {
            if (node.Type == URX.Dictionary)
            {
                return this.CheckResponse(node.Dictionary, requestType);
            }
            return MBL.Unknown;
        }
        /// <summary>
        /// Sets the Command field on the caller's dictionary in place, then sends it in binary form
        /// and waits up to the connection timeout. response is null on every path except a received
        /// reply.
        /// </summary>
        public MBL SendRequest(FRX request, string requestType, out FRX response)
        {
            MBL result = MBL.Unknown;
            request["Command"] = requestType;
            if (this.connection.Connected)
            {
                if (this.connection.Channel.Send(request, DMX.Binary))
                {
                    if (this.connection.Channel.Receive(out response, this.connection.Timeout))
                    {
                        return this.CheckResponse(response, requestType);
                    }
                    result = MBL.ReceiveFailed;
                }
                else
                {
                    result = MBL.SendFailed;
                }
            }
            else
            {
                result = MBL.ConnectionFailed;
            }
            response = null;
            return result;
        }
        /// <summary>
        /// The reply must echo the request's command, or the result is InvalidResponse. An Error
        /// field takes precedence over an exception description.
        /// </summary>
        private MBL CheckResponse(FRX response, string requestType)
        {
            MBL result = MBL.Unknown;
            string command = response.GetString("Command");
            if (WXL.Matches(command, requestType))
            {
                string error = response.GetString("Error");
                if (!string.IsNullOrEmpty(error))
                {
                    // A DeviceLocked error is reported as Success. Every other error text is
                    // mapped through errorCodes.
                    if (WXL.Matches(error, "DeviceLocked"))
                    {
                        result = MBL.Success;
                    }
                    else
                    {
                        result = RBL.ErrorFromString(error);
                    }
                }
                else
                {
                    string description = response.GetString("ExceptionLocalizedDescription");
                    if (!string.IsNullOrEmpty(description))
                    {
                        // Texts missing from errorCodes map to Unknown.
                        result = RBL.ErrorFromString(description);
                    }
                    else
                    {
                        result = MBL.Success;
                    }
                }
            }
            else
            {
                result = MBL.InvalidResponse;
            }
            return result;
        }
        private static MBL ErrorFromString(string name)
        {
            MBL result = MBL.Unknown;
            if (!errorCodes.TryGetValue(name, out result))
            {
                result = MBL.Unknown;
            }
            return result;
        }
        /// <summary>
        /// Returns an empty string for codes that have no text.
        /// </summary>
        public static string ErrorToString(MBL error)
        {
            string result;
            if (!errorNames.TryGetValue(error, out result))
            {
                result = string.Empty;
            }
            return result;
        }
    }
}
