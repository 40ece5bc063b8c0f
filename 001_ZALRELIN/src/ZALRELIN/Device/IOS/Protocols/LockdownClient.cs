/*
 * Speaks the lockdownd request/reply protocol with one device over a USB mux connection. Connect
 * opens the mux link to LockdownPort and checks it with a QueryType exchange. Every command then
 * goes through Request, which stamps the Command key, sends an XML property list, reads one reply
 * and turns it into a LockdownErrorCode through ParseResponse. The pairing helpers build or load a
 * PairRecordData, strip its certificate, private key and WiFi address, send Pair, ValidatePair or
 * Unpair, and update the device record and the PairingRecords store on success. StartSession can
 * switch the same link to SSL, StartService opens a second mux connection to the port the device
 * returns, and two static tables translate between error names and codes.
 */
using UsbMuxClient = A.MuxConnection;
using UsbMuxResult = A.DBL;
using A;
namespace ZALRELIN.Device.IOS.Protocols
{
    using System;
    using System.Collections.Generic;
    using ZALRELIN.Common;
    using ZALRELIN.Serialization;

    /// <summary>连接iOS lockdownd</summary>
    public partial class LockdownClient : IDisposable
    {
        /// <summary>
        /// Connect compares the Type value from the QueryType reply with this string: equal gives
        /// Success, and any other value closes the link and gives Mux.
        /// </summary>
        private const string PacketForName = "2";
        /// <summary>
        /// Device-side port passed to the mux connect call in Connect.
        /// </summary>
        private const int LockdownPort = 62078;
        /// <summary>
        /// Set from EnableSessionSSL by StartSession and cleared by StopSession; StopSession sends
        /// its request only when this flag and the connection's own IsUseSSL are both true.
        /// </summary>
        private bool useSSL;
        /// <summary>
        /// Non-empty only between a successful StartSession and the next StopSession; StartSession
        /// checks it so that an earlier session is stopped before a new one is requested.
        /// </summary>
        private string sessionID;
        /// <summary>
        /// Carries every lockdown request made through Request; service connections made by
        /// StartServiceWithEscrowBag use separate mux clients.
        /// </summary>
        private UsbMuxClient socket;
        /// <summary>
        /// Supplies the Id used to address the mux, plus the pair record, HostID, SystemBuid and
        /// UDID used by pairing; Connect returns DeviceRefNoGood when it is null.
        /// </summary>
        private AMDeviceId device;

        /// <summary>
        /// Reverse of ErrorCodeDict, filled by the static constructor so that StringFromErrorCode
        /// can name a code.
        /// </summary>
        static readonly Dictionary<LockdownErrorCode, string> CodeErrorDict;

        /// <summary>
        /// Maps the strings found under the Error or ServiceError reply keys to codes; lookups use
        /// the default string comparer, so they are exact and case-sensitive.
        /// </summary>
        static readonly Dictionary<String, LockdownErrorCode> ErrorCodeDict;

        /// <summary>
        /// Only stores the device and creates the mux client object; nothing is opened until
        /// Connect or AutoConnect runs.
        /// </summary>
        public LockdownClient(AMDeviceId id)
        {
            this.device = id;
            this.socket = new UsbMuxClient(20000);
        }

        /// <summary>
        /// Runs once before the class is first used; the reverse table is derived from the forward
        /// one, so adding a name to ErrorCodeDict is enough for both directions.
        /// </summary>
        static LockdownClient()
        {
            CodeErrorDict = new Dictionary<LockdownErrorCode, string>();
            ErrorCodeDict = new Dictionary<String, LockdownErrorCode>
            {
                { "Undefined", LockdownErrorCode.Undefined },
                { "BadHeader", LockdownErrorCode.BadHeader },
                { "NoResources", LockdownErrorCode.NoResources },
                { "Read", LockdownErrorCode.Read },
                { "Write", LockdownErrorCode.Write },
                { "UnknownPacket", LockdownErrorCode.UnknownPacket },
                { "InvalidArgument", LockdownErrorCode.InvalidArgument },
                { "NotFound", LockdownErrorCode.NotFound },
                { "IsDirectory", LockdownErrorCode.IsDirectory },
                { "Permission", LockdownErrorCode.Permission },
                { "NotConnected", LockdownErrorCode.NotConnected },
                { "TimeOut", LockdownErrorCode.TimeOut },
                { "Overrun", LockdownErrorCode.Overrun },
                { "EOF", LockdownErrorCode.EOF },
                { "Unsupported", LockdownErrorCode.Unsupported },
                { "FileExists", LockdownErrorCode.FileExists },
                { "Busy", LockdownErrorCode.Busy },
                { "Crypto", LockdownErrorCode.Crypto },
                { "InvalidResponse", LockdownErrorCode.InvalidResponse },
                { "MissingKey", LockdownErrorCode.MissingKey },
                { "MissingValue", LockdownErrorCode.MissingValue },
                { "GetProhibited", LockdownErrorCode.GetProhibited },
                { "SetProhibited", LockdownErrorCode.SetProhibited },
                { "RemoveProhibited", LockdownErrorCode.RemoveProhibited },
                { "ImmutableValue", LockdownErrorCode.ImmutableValue },
                { "PasswordProtected", LockdownErrorCode.PasswordProtected },
                { "MissingHostID", LockdownErrorCode.MissingHostID },
                { "InvalidHostID", LockdownErrorCode.InvalidHostID },
                { "SessionActive", LockdownErrorCode.SessionActive },
                { "SessionInactive", LockdownErrorCode.SessionInactive },
                { "MissingSessionID", LockdownErrorCode.MissingSessionID },
                { "InvalidSessionID", LockdownErrorCode.InvalidSessionID },
                { "MissingService", LockdownErrorCode.MissingService },
                { "InvalidService", LockdownErrorCode.InvalidService },
                { "InvalidCheckin", LockdownErrorCode.InvalidCheckin },
                { "CheckinTimeout", LockdownErrorCode.CheckinTimeout },
                { "MissingPairRecord", LockdownErrorCode.MissingPairRecord },
                { "InvalidActivationRecord", LockdownErrorCode.InvalidActivationRecord },
                { "MissingActivationRecord", LockdownErrorCode.MissingActivationRecord },
                { "WrongDroid", LockdownErrorCode.WrongDroid },
                { "SUVerification", LockdownErrorCode.SUVerification },
                { "SUPatch", LockdownErrorCode.SUPatch },
                { "SUFirmware", LockdownErrorCode.SUFirmware },
                { "ProvisioningProfileNotValid", LockdownErrorCode.ProvisioningProfileNotValid },
                { "SendMessage", LockdownErrorCode.SendMessage },
                { "ReceiveMessage", LockdownErrorCode.ReceiveMessage },
                { "MissingOptions", LockdownErrorCode.MissingOptions },
                { "MissingImageType", LockdownErrorCode.MissingImageType },
                { "DigestFailed", LockdownErrorCode.DigestFailed },
                { "StartService", LockdownErrorCode.StartService },
                { "InvalidDiskImage", LockdownErrorCode.InvalidDiskImage },
                { "MissingDigest", LockdownErrorCode.MissingDigest },
                { "Mux", LockdownErrorCode.Mux },
                { "ApplicationAlreadyInstalled", LockdownErrorCode.ApplicationAlreadyInstalled },
                { "ApplicationMoveFailed", LockdownErrorCode.ApplicationMoveFailed },
                { "ApplicationSINFCaptureFailed", LockdownErrorCode.ApplicationSINFCaptureFailed },
                { "ApplicationSandboxFailed", LockdownErrorCode.ApplicationSandboxFailed },
                { "ApplicationVerificationFailed", LockdownErrorCode.ApplicationVerificationFailed },
                { "ArchiveDestructionFailed", LockdownErrorCode.ArchiveDestructionFailed },
                { "BundleVerificationFailed", LockdownErrorCode.BundleVerificationFailed },
                { "CarrierBundleCopyFailed", LockdownErrorCode.CarrierBundleCopyFailed },
                { "CarrierBundleDirectoryCreationFailed", LockdownErrorCode.CarrierBundleDirectoryCreationFailed },
                { "CarrierBundleMissingSupportedSIMs", LockdownErrorCode.CarrierBundleMissingSupportedSIMs },
                { "CommCenterNotificationFailed", LockdownErrorCode.CommCenterNotificationFailed },
                { "ContainerCreationFailed", LockdownErrorCode.ContainerCreationFailed },
                { "ContainerP0wnFailed", LockdownErrorCode.ContainerP0wnFailed },
                { "ContainerRemovalFailed", LockdownErrorCode.ContainerRemovalFailed },
                { "EmbeddedProfileInstallFailed", LockdownErrorCode.EmbeddedProfileInstallFailed },
                { "ServiceError", LockdownErrorCode.Error },
                { "ExecutableTwiddleFailed", LockdownErrorCode.ExecutableTwiddleFailed },
                { "ExistenceCheckFailed", LockdownErrorCode.ExistenceCheckFailed },
                { "InstallMapUpdateFailed", LockdownErrorCode.InstallMapUpdateFailed },
                { "ManifestCaptureFailed", LockdownErrorCode.ManifestCaptureFailed },
                { "MapGenerationFailed", LockdownErrorCode.MapGenerationFailed },
                { "MissingBundleExecutable", LockdownErrorCode.MissingBundleExecutable },
                { "MissingBundleIdentifier", LockdownErrorCode.MissingBundleIdentifier },
                { "MissingBundlePath", LockdownErrorCode.MissingBundlePath },
                { "MissingContainer", LockdownErrorCode.MissingContainer },
                { "NotificationFailed", LockdownErrorCode.NotificationFailed },
                { "PackageExtractionFailed", LockdownErrorCode.PackageExtractionFailed },
                { "PackageInspectionFailed", LockdownErrorCode.PackageInspectionFailed },
                { "PackageMoveFailed", LockdownErrorCode.PackageMoveFailed },
                { "PathConversionFailed", LockdownErrorCode.PathConversionFailed },
                { "RestoreContainerFailed", LockdownErrorCode.RestoreContainerFailed },
                { "SeatbeltProfileRemovalFailed", LockdownErrorCode.SeatbeltProfileRemovalFailed },
                { "StageCreationFailed", LockdownErrorCode.StageCreationFailed },
                { "SymlinkFailed", LockdownErrorCode.SymlinkFailed },
                { "iTunesArtworkCaptureFailed", LockdownErrorCode.iTunesArtworkCaptureFailed },
                { "iTunesMetadataCaptureFailed", LockdownErrorCode.iTunesMetadataCaptureFailed },
                { "AlreadyArchived", LockdownErrorCode.AlreadyArchived },
                { "ServiceLimit", LockdownErrorCode.ServiceLimit },
                { "InvalidPairRecord", LockdownErrorCode.InvalidPairRecord },
                { "ServiceProhibited", LockdownErrorCode.ServiceProhibited },
                { "CheckinSetupFailed", LockdownErrorCode.CheckinSetupFailed },
                { "CheckinConnectionFailed", LockdownErrorCode.CheckinConnectionFailed },
                { "CheckinReceiveFailed", LockdownErrorCode.CheckinReceiveFailed },
                { "CheckinResponseFailed", LockdownErrorCode.CheckinResponseFailed },
                { "CheckinSendFailed", LockdownErrorCode.CheckinSendFailed },
                { "MuxCreateListener", LockdownErrorCode.MuxCreateListener },
                { "MuxGetListener", LockdownErrorCode.MuxGetListener },
                { "MuxConnect", LockdownErrorCode.MuxConnect },
                { "UnknownCommand", LockdownErrorCode.UnknownCommand },
                { "APIInternal", LockdownErrorCode.APIInternal },
                { "SavePairRecordFailed", LockdownErrorCode.SavePairRecordFailed },
                { "CheckinOutOfMemory", LockdownErrorCode.CheckinOutOfMemory },
                { "DeviceTooNew", LockdownErrorCode.DeviceTooNew },
                { "DeviceRefNoGood", LockdownErrorCode.DeviceRefNoGood },
                { "CannotTranslate", LockdownErrorCode.CannotTranslate },
                { "MobileImageMounterMissingImageSignature", LockdownErrorCode.MobileImageMounterMissingImageSignature },
                { "MobileImageMounterResponseCreationFailed", LockdownErrorCode.MobileImageMounterResponseCreationFailed },
                { "MobileImageMounterMissingImageType", LockdownErrorCode.MobileImageMounterMissingImageType },
                { "MobileImageMounterMissingImagePath", LockdownErrorCode.MobileImageMounterMissingImagePath },
                { "MobileImageMounterImageMapLoadFailed", LockdownErrorCode.MobileImageMounterImageMapLoadFailed },
                { "MobileImageMounterAlreadyMounted", LockdownErrorCode.MobileImageMounterAlreadyMounted },
                { "MobileImageMounterImageMoveFailed", LockdownErrorCode.MobileImageMounterImageMoveFailed },
                { "MobileImageMounterMountPathMissing", LockdownErrorCode.MobileImageMounterMountPathMissing },
                { "MobileImageMounterMountPathNotEmpty", LockdownErrorCode.MobileImageMounterMountPathNotEmpty },
                { "MobileImageMounterImageMountFailed", LockdownErrorCode.MobileImageMounterImageMountFailed },
                { "MobileImageMounterTrustCacheLoadFailed", LockdownErrorCode.MobileImageMounterTrustCacheLoadFailed },
                { "MobileImageMounterDigestFailed", LockdownErrorCode.MobileImageMounterDigestFailed },
                { "MobileImageMounterDigestCreationFailed", LockdownErrorCode.MobileImageMounterDigestCreationFailed },
                { "MobileImageMounterImageVerificationFailed", LockdownErrorCode.MobileImageMounterImageVerificationFailed },
                { "MobileImageMounterImageInfoCreationFailed", LockdownErrorCode.MobileImageMounterImageInfoCreationFailed },
                { "MobileImageMounterImageMapStoreFailed", LockdownErrorCode.MobileImageMounterImageMapStoreFailed },
                { "BonjourSetup", LockdownErrorCode.BonjourSetup },
                { "DeviceOSVersionTooLow", LockdownErrorCode.DeviceOSVersionTooLow },
                { "NoWifiSyncSupport", LockdownErrorCode.NoWifiSyncSupport },
                { "DeviceFamilyNotSupported", LockdownErrorCode.DeviceFamilyNotSupported },
                { "EscrowLocked", LockdownErrorCode.EscrowLocked },
                { "PairingProhibited", LockdownErrorCode.PairingProhibited },
                { "ProhibitedBySupervision", LockdownErrorCode.ProhibitedBySupervision },
                { "DeviceDisconnected", LockdownErrorCode.DeviceDisconnected },
                { "TooBig", LockdownErrorCode.TooBig },
                { "PackagePatchFailed", LockdownErrorCode.PackagePatchFailed },
                { "IncorrectArchitecture", LockdownErrorCode.IncorrectArchitecture },
                { "PluginCopyFailed", LockdownErrorCode.PluginCopyFailed },
                { "BreadcrumbFailed", LockdownErrorCode.BreadcrumbFailed },
                { "BreadcrumbUnlock", LockdownErrorCode.BreadcrumbUnlock },
                { "GeoJSONCaptureFailed", LockdownErrorCode.GeoJSONCaptureFailed },
                { "NewsstandArtworkCaptureFailed", LockdownErrorCode.NewsstandArtworkCaptureFailed },
                { "MissingCommand", LockdownErrorCode.MissingCommand },
                { "NotEntitled", LockdownErrorCode.NotEntitled },
                { "MissingPackagePath", LockdownErrorCode.MissingPackagePath },
                { "MissingContainerPath", LockdownErrorCode.MissingContainerPath },
                { "MissingApplicationIdentifier", LockdownErrorCode.MissingApplicationIdentifier },
                { "MissingAttributeValue", LockdownErrorCode.MissingAttributeValue },
                { "LookupFailed", LockdownErrorCode.LookupFailed },
                { "DictCreationFailed", LockdownErrorCode.DictCreationFailed },
                { "UserDeniedPairing", LockdownErrorCode.UserDeniedPairing },
                { "PairingDialogResponsePending", LockdownErrorCode.PairingDialogResponsePending },
                { "InstallProhibited", LockdownErrorCode.InstallProhibited },
                { "UninstallProhibited", LockdownErrorCode.UninstallProhibited },
                { "FMiPProtected", LockdownErrorCode.FMiPProtected },
                { "MCProtected", LockdownErrorCode.MCProtected },
                { "MCChallengeRequired", LockdownErrorCode.MCChallengeRequired },
                { "MissingBundleVersion", LockdownErrorCode.MissingBundleVersion },
                { "ProfileNotFound", LockdownErrorCode.ProfileNotFound },
                { "EscrowFailure", LockdownErrorCode.EscrowFailure }
            };
            // If two names map to the same code, the later entry overwrites the earlier one here.
            // For example, the reply name "ServiceError" maps to LockdownErrorCode.Error, so
            // StringFromErrorCode(Error) returns "ServiceError".
            foreach (KeyValuePair<string, LockdownErrorCode> pair in ErrorCodeDict)
            {
                CodeErrorDict[pair.Value] = pair.Key;
            }
        }

		#region Error Code

        /// <summary>
        /// Returns the protocol name for a code, or an empty string when the code has no entry;
        /// Success, for instance, is not in the table and gives an empty string.
        /// </summary>
        public static string StringFromErrorCode(LockdownErrorCode errorCode)
        {
            string value;
            if (!CodeErrorDict.TryGetValue(errorCode, out value))
            {
                value = string.Empty;
            }
            return value;
        }

		#endregion
		
		#region IDisposable  

        /// <summary>
        /// The finalizer passes false, so it never calls Close; only an explicit Dispose stops the
        /// session and closes the socket.
        /// </summary>
        ~LockdownClient()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Closes through Dispose(true), then suppresses the finalizer because nothing is left for
        /// it to do.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the disposing path does any work, because Close talks to the device through the
        /// socket.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Close();
            }
        }

		#endregion

		#region Connection  

        /// <summary>
        /// Returns Undefined when the socket was already closed. Otherwise it returns the result of
        /// StopSession, which is itself Undefined when no session was open.
        /// </summary>
        public LockdownErrorCode Close()
        {
            LockdownErrorCode code = LockdownErrorCode.Undefined;
            if (this.socket.IsConnected)
            {
                // Stopping the session sends a request that can fail on a dead link; the exception
                // is logged and swallowed so that the socket close below still runs.
                try
                {
                    code = this.StopSession();
                }
                catch (Exception exception)
                {
                    JKN.I("Error closing lockdown client session, lockdown might already be closed.", exception);
                }
                this.socket.Close();
            }
            return code;
        }

        public LockdownErrorCode Connect()
        {
            LockdownErrorCode success = LockdownErrorCode.Undefined;
            if (this.device != null)
            {
                // The device Id addresses the device on the mux; only a Success result goes on to
                // the QueryType check.
                UsbMuxResult code = this.socket.Connect(this.device.Id, LockdownPort);
                if (code == UsbMuxResult.Success)
                {
                    string str;
                    // QueryType goes through Request, so this is the first full request and reply
                    // on the new link; if it fails the result stays Undefined.
                    if (this.QueryType(out str))
                    {
                        if (str == PacketForName)
                        {
                            success = LockdownErrorCode.Success;
                        }
                        else
                        {
                            this.Close();
                            success = LockdownErrorCode.Mux;
                        }
                    }
                }
                else
                {
                    // The mux socket is closed before the result is mapped. Mux results other than
                    // the four listed leave Undefined; for example a mux Timeout becomes TimeOut
                    // and ConnectFailed becomes MuxConnect.
                    this.socket.Close();
                    switch (code)
                    {
                        case UsbMuxResult.DeviceNotConnected:
                            success = LockdownErrorCode.NotConnected;
                            break;

                        case UsbMuxResult.ConnectFailed:
                            success = LockdownErrorCode.MuxConnect;
                            break;

                        case UsbMuxResult.BadHeader:
                            success = LockdownErrorCode.BadHeader;
                            break;

                        case UsbMuxResult.Timeout:
                            success = LockdownErrorCode.TimeOut;
                            break;
                    }
                }
            }
            else
            {
                // With no device there is nothing to address, so the socket is not touched.
                success = LockdownErrorCode.DeviceRefNoGood;
            }
            return success;
        }

        /// <summary>
        /// Lets the pairing helpers reuse an open link. An already connected socket counts as
        /// Success with no exchange, so the QueryType check in Connect runs only when a new link is
        /// opened.
        /// </summary>
        public LockdownErrorCode AutoConnect()
        {
            LockdownErrorCode success = LockdownErrorCode.Undefined;
            if (this.socket.IsConnected)
            {
                success = LockdownErrorCode.Success;
            }
            else
            {
                success = this.Connect();
            }
            return success;
        }

		#endregion

		#region Pair

        /// <summary>
        /// Reads the device object's own flag only; nothing is sent to the device.
        /// </summary>
        public bool HasPaired()
        {
            return this.device.HasPaired;
        }

        /// <summary>验证配对</summary>
        public LockdownErrorCode ValidatePair()
        {
            LockdownErrorCode success = LockdownErrorCode.Undefined;
            // The link must be up before the record is read, so a failed connect returns its own
            // code and MissingPairRecord is reported only after a successful connect.
            success = this.AutoConnect();
            if (success == LockdownErrorCode.Success)
            {
                // Reset so that only the ValidatePair reply decides the final result.
                success = LockdownErrorCode.Undefined;
                PairRecordData pairRecord = this.device.PairRecord;
                if (pairRecord == null)
                {
                    return LockdownErrorCode.MissingPairRecord;
                }
                success = this.ValidatePair(pairRecord);
            }
            return success;
        }

        /// <summary>检验配对</summary>
        public LockdownErrorCode CheckPair()
        {
            LockdownErrorCode missingPairRecord = LockdownErrorCode.MissingPairRecord;
            // The initial value is overwritten at once, so a failed connect returns the connect
            // code rather than MissingPairRecord.
            missingPairRecord = this.AutoConnect();
            if (missingPairRecord == LockdownErrorCode.Success)
            {
                PairRecordData pairRecord = this.device.PairRecord;
                if (pairRecord == null)
                {
                    // CreatePairRecord needs the device public key from GetValue and returns null
                    // when it cannot read it.
                    pairRecord = this.CreatePairRecord();
                }
                if (pairRecord != null)
                {
                    missingPairRecord = this.ValidatePair(pairRecord);
                    // These two replies mean the stored record was not accepted, so a fresh Pair
                    // is sent; passing null makes PairWithOptionsInternal create a new record.
                    if ((missingPairRecord == LockdownErrorCode.InvalidHostID) || (missingPairRecord == LockdownErrorCode.InvalidPairRecord))
                    {
                        missingPairRecord = this.Pair(null);
                    }
                }
                else
                {
                    // The record is null on this branch, so PairWithOptionsInternal receives null
                    // and tries once more to create a record for the Pair request.
                    missingPairRecord = this.Pair(pairRecord);
                }
            }
            return missingPairRecord;
        }


        /// <summary>
        /// 测试匹配连接
        /// </summary>
        public LockdownErrorCode Pair()
        {
            LockdownErrorCode missingPairRecord = LockdownErrorCode.MissingPairRecord;
            missingPairRecord = this.AutoConnect();
            if (missingPairRecord == LockdownErrorCode.Success)
            {
                PairRecordData pairRecord = this.device.PairRecord;
                if (pairRecord == null)
                {
                    pairRecord = this.CreatePairRecord();
                }
                // A record already marked as paired is validated first; a new or not-yet-paired
                // record goes straight to a Pair request.
                if ((pairRecord != null) && pairRecord.HasPaired)
                {
                    missingPairRecord = this.ValidatePair(pairRecord);
                    if ((missingPairRecord == LockdownErrorCode.InvalidHostID) || (missingPairRecord == LockdownErrorCode.InvalidPairRecord))
                    {
                        // Re-pairs with a new record, and after success validates again with null,
                        // which makes PairWithOptionsInternal load the record from PairingRecords
                        // by UDID instead of using the one in memory.
                        missingPairRecord = this.Pair(null);
                        if (missingPairRecord == LockdownErrorCode.Success)
                        {
                            missingPairRecord = this.ValidatePair(null);
                        }
                    }
                }
                else
                {
                    missingPairRecord = this.Pair(pairRecord);
                }
            }
            return missingPairRecord;
        }

        /// <summary>
        /// 解绑电脑
        /// </summary>
        public LockdownErrorCode Unpair()
        {
            LockdownErrorCode missingPairRecord = LockdownErrorCode.MissingPairRecord;
            missingPairRecord = this.AutoConnect();
            if (missingPairRecord == LockdownErrorCode.Success)
            {
                PairRecordData pairRecord = this.device.PairRecord;
                if (pairRecord != null)
                {
                    // The local record is dropped and deleted whatever the device replies, so the
                    // host forgets the pairing even when the Unpair request fails; on success
                    // PairWithOptionsInternal has already deleted it once.
                    missingPairRecord = this.Unpair(pairRecord);
                    this.device.PairRecord = null;
                    PairingRecords.Delete(this.device.UDID);
                }
            }
            return missingPairRecord;
        }

        /// <summary>
        /// 发送Goodbye
        /// </summary>
        public LockdownErrorCode Goodbye()
        {
            // The request holds only the Command key that Request adds; the reply body is
            // discarded and only its code is returned.
            NSDictionary request = new NSDictionary();
            NSDictionary dictionary;
            return this.Request(request, "Goodbye", out dictionary);
        }

        #endregion
		
        public bool QueryType(out string servicetype)
        {
            NSDictionary request = new NSDictionary();
            // RequestType is set here and Command is set to QueryType by Request.
            request["RequestType"] = "QueryType";
            NSDictionary dictionary;
            // True only when Request reports Success; servicetype is then whatever TryGetString
            // gives for the Type key, and it is an empty string on failure.
            if (this.Request(request, "QueryType", out dictionary) == LockdownErrorCode.Success)
            {
                servicetype = dictionary.TryGetString("Type");
                return true;
            }
            servicetype = string.Empty;
            return false;
        }

        /// <summary>
        /// 开始session，需要时使用SSL连接手机
        /// </summary>
        public LockdownErrorCode StartSession(string hostId)
        {
            // Only one session per connection is kept: an open session is stopped before the new
            // one is requested.
            if (!string.IsNullOrEmpty(this.sessionID))
            {
                this.StopSession();
            }
            NSDictionary request = new NSDictionary();
            request["RequestType"] = "QueryType";
            request["HostID"] = hostId;
            request["SystemBUID"] = this.device.SystemBuid;
            NSDictionary response;
            LockdownErrorCode code = this.Request(request, "StartSession", out response);
            if (code == LockdownErrorCode.Success)
            {
                // Both values come from the reply. When EnableSessionSSL is true, the existing
                // lockdown connection is upgraded in place with the device pair record; a failed
                // upgrade changes the result to Crypto while sessionID stays set.
                this.useSSL = response.TryGetValue<bool>("EnableSessionSSL", false);
                this.sessionID = response.TryGetValue<string>("SessionID", string.Empty);
                if (this.useSSL && !this.socket.Connection.StartSSL(this.device.PairRecord))
                {
                    code = LockdownErrorCode.Crypto;
                }
            }
            return code;
        }

        /// <summary>
        /// 终止session
        /// </summary>
        public LockdownErrorCode StopSession()
        {
            // Returns Undefined when no session is open.
            LockdownErrorCode success = LockdownErrorCode.Undefined;
            if (!string.IsNullOrEmpty(this.sessionID))
            {
                // The StopSession request is sent only for SSL sessions. For a plain session the
                // fields are cleared locally and the result stays Undefined.
                if (this.useSSL && this.socket.Connection.IsUseSSL)
                {
                    NSDictionary request = new NSDictionary();
                    request["SessionID"] = this.sessionID;
                    NSDictionary dictionary2;
                    success = this.Request(request, "StopSession", out dictionary2);
                }
                this.useSSL = false;
                this.sessionID = null;
                // StopSSL runs for every open session, SSL or not, after the local state is
                // cleared.
                this.socket.Connection.StopSSL();
            }
            return success;
        }

        /// <summary>
        /// 开始服务
        /// </summary>
        public LockdownErrorCode StartService(string serviceName, out AppleSocket socket)
        {
            // Same as StartServiceWithEscrowBag with no escrow bag, so the pair record is not
            // needed.
            return this.StartServiceWithEscrowBag(serviceName, false, out socket);
        }

        /// <summary>
        /// Asks lockdownd to start a service, then connects a new mux client to the Port in the
        /// reply; the caller receives its detached connection while the lockdown socket stays open.
        /// The result is NotConnected if that second connect fails and Crypto if the service asks
        /// for SSL and SSL cannot start.
        /// </summary>
        public LockdownErrorCode StartServiceWithEscrowBag(string serviceName, bool sendEscrowBag, out AppleSocket socket)
        {
            socket = null;
            LockdownErrorCode success = LockdownErrorCode.Undefined;
            NSDictionary request = new NSDictionary();
            // The out parameter replaces the request built above; on false, success already holds
            // the error set by ConstructStartServiceRequest and no request is sent.
            if (this.ConstructStartServiceRequest(serviceName, sendEscrowBag, ref success, out request))
            {
                NSDictionary response;
                success = this.Request(request, "StartService", out response);
                if (success == LockdownErrorCode.Success)
                {
                    // A reply without Port gives 0, which is still passed to the mux connect.
                    int port = response.TryGetValue<int>("Port", 0);
                    bool flag = response.TryGetValue<bool>("EnableServiceSSL", false);
                    // Built with the default constructor, unlike the lockdown socket, which is
                    // built with 20000.
                    UsbMuxClient ed = new UsbMuxClient();
                    if (ed.Connect(this.device.Id, port) == UsbMuxResult.Success)
                    {
                        // The out parameter is set before SSL starts, so on a Crypto result the
                        // caller still receives the connection.
                        socket = ed.DetachedConnection;
                        if (flag)
                        {
                            if (socket.StartSSL(this.device.PairRecord))
                            {
                                success = LockdownErrorCode.Success;
                            }
                            else
                            {
                                success = LockdownErrorCode.Crypto;
                            }
                        }
                        else
                        {
                            success = LockdownErrorCode.Success;
                        }
                    }
                    else
                    {
                        success = LockdownErrorCode.NotConnected;
                    }
                }
            }
            return success;
        }

        /// <summary>
        /// 构造 开始服务 的网络请求报文
        /// </summary>
        private bool ConstructStartServiceRequest(string serviceName, bool sendEscrowBag, ref LockdownErrorCode errorCode, out NSDictionary request)
        {
            // Returns true with a request holding Service in every case except one: an escrow bag
            // is wanted but the device has no pair record, and then errorCode is set to
            // MissingPairRecord.
            request = new NSDictionary();
            request["Service"] = serviceName;
            if (sendEscrowBag)
            {
                PairRecordData pairRecord = this.device.PairRecord;
                if (pairRecord == null)
                {
                    JKN.Log(string.Format("Cannot send escrow bag if the device is not paired. Device UDID:{0}", this.device.UDID));
                    errorCode = LockdownErrorCode.MissingPairRecord;
                    return false;
                }
                // The bag comes from the stored record, where PairWithOptionsInternal saves the
                // EscrowBag from a successful Pair reply.
                request["EscrowBag"] = pairRecord.EscrowBag;
                JKN.I(string.Format("Starting service {0} with escrow bag", serviceName), MKN.Info);
            }
            return true;
        }

        /// <summary>
        /// 配对码验证，发送Pair请求
        /// </summary>
        public LockdownErrorCode Pair(PairRecordData pairRecord)
        {
            NSDictionary dictionary;
            // PairingOptions set to true travels as the Options dictionary of the request.
            NSDictionary dictionary2 = new NSDictionary();
            dictionary2.Add("PairingOptions", true);
            return this.PairWithOptionsInternal(pairRecord, "Pair", dictionary2, out dictionary);
        }

        /// <summary>
        /// 发送检验匹配码的报文
        /// </summary>
        public LockdownErrorCode ValidatePair(PairRecordData pairRecord)
        {
            NSDictionary dictionary;
            // ValidatePair sends no options, and its reply body is discarded.
            return this.PairWithOptionsInternal(pairRecord, "ValidatePair", null, out dictionary);
        }

        /// <summary>
        /// 解绑
        /// </summary>
        public LockdownErrorCode Unpair(PairRecordData pairRecord)
        {
            NSDictionary dictionary;
            return this.PairWithOptionsInternal(pairRecord, "Unpair", null, out dictionary);
        }

        /// <summary>
        /// 带选项发送Pair请求
        /// </summary>
        public LockdownErrorCode PairWithOtions(PairRecordData pairRecord, NSDictionary options, out NSDictionary response)
        {
            // Lets callers supply their own options and read the full reply, which
            // Pair(PairRecordData) does not.
            return this.PairWithOptionsInternal(pairRecord, "Pair", options, out response);
        }

        /// <summary>
        /// 发送配对相关的请求
        /// </summary>
        private LockdownErrorCode PairWithOptionsInternal(PairRecordData pairRecord, string commandName, NSDictionary options, out NSDictionary response)
        {
            // Record choice: a supplied record that fails CheckValidate is replaced by a new one
            // for Pair and rejected with InvalidPairRecord for other commands; a null record is
            // created for Pair and loaded from PairingRecords by UDID for the rest.
            response = null;
            if (pairRecord != null)
            {
                if (!pairRecord.CheckValidate())
                {
                    if (commandName == "Pair")
                    {
                        pairRecord = this.CreatePairRecord();
                    }
                    else
                    {
                        return LockdownErrorCode.InvalidPairRecord;
                    }
                }
            }
            else if (commandName == "Pair")
            {
                if (pairRecord == null)
                {
                    pairRecord = this.CreatePairRecord();
                }
                var guid = this.GetValue(null, "WiFiAddress") as string;
            }
            else
            {
                pairRecord = PairingRecords.Load(this.device.UDID);
            }
            NSDictionary dictionary = null;
            if (pairRecord != null)
            {
                // The record is sent as a plist without Certificate, PrivateKey and WiFiAddress;
                // with no record, for example when creation failed, the request carries no
                // PairRecord key at all.
                dictionary = pairRecord.ToPList(false);
            }
            if (dictionary != null)
            {
                bool Result = dictionary.Remove("Certificate");
                dictionary.Remove("PrivateKey");
                Result = dictionary.Remove("WiFiAddress");
            }
            NSDictionary request = new NSDictionary();
            if (dictionary != null)
            {
                request["PairRecord"] = dictionary;
            }
            request["RequestType"] = "QueryType";
            if (options != null)
            {
                request["Options"] = options;
            }
            // Request adds Command from commandName, so one request shape serves Pair,
            // ValidatePair and Unpair.
            LockdownErrorCode code = this.Request(request, commandName, out response);
            if (code == LockdownErrorCode.Success)
            {
                // On the first successful Pair of a record, it is marked paired, keeps the reply
                // EscrowBag (null when absent), is saved under the device UDID and the device
                // object is notified. A Pair of an already paired record changes nothing locally.
                if (pairRecord != null && !pairRecord.HasPaired && commandName == "Pair")
                {
                    pairRecord.HasPaired = true;
                    pairRecord.EscrowBag = response.TryGetValue("EscrowBag", (byte[])null);
                    bool Result = PairingRecords.Save(this.device.UDID, pairRecord);
                    this.device.OnPaired();
                }
                else if (commandName == "ValidatePair")
                {
                    // A successful ValidatePair only notifies the device object; nothing is saved.
                    this.device.OnPaired();
                }
                if (commandName == "Unpair")
                {
                    // A successful Unpair removes the stored record for this UDID.
                    bool Result = PairingRecords.Delete(this.device.UDID);
                }
            }
            return code;
        }

        /// <summary>
        /// 创建配对记录
        /// </summary>
        private PairRecordData CreatePairRecord()
        {
            // Returns null without a connected socket or when the public key cannot be read.
            // Otherwise it fills a record from the device HostID and SystemBuid and the WiFi
            // address, calls Generate with the public key, and makes it the current device record
            // without saving it.
            PairRecordData data = null;
            if (this.socket.IsConnected)
            {
                byte[] publicKey = this.GetPublicKey();
                if (publicKey != null)
                {
                    data = new PairRecordData();
                    data.HostID = this.device.HostID;
                    data.SystemBUID = this.device.SystemBuid;
                    // A separate GetValue request on the same link; if it fails, WiFiMACAddress is
                    // null.
                    data.WiFiMACAddress = this.GetValue(null, "WiFiAddress") as string;
                    data.Generate(publicKey);
                    this.device.PairRecord = data;
                }
            }
            return data;
        }

		#region Get & Set device value  

        public LockdownErrorCode Activate(NSPropertyList activeRecord)
        {
            NSDictionary request = new NSDictionary();
            // The ContentObject of the property list is sent, not the wrapper itself.
            request["ActivationRecord"] = activeRecord.ContentObject;
            NSDictionary dictionary;
            return this.Request(request, "Activate", out dictionary);
        }

        public LockdownErrorCode Deactivate()
        {
            NSDictionary request = new NSDictionary();
            NSDictionary dictionary;
            return this.Request(request, "Deactivate", out dictionary);
        }

        public LockdownErrorCode EnterRecovery()
        {
            NSDictionary request = new NSDictionary();
            NSDictionary dictionary;
            return this.Request(request, "EnterRecovery", out dictionary);
        }

        public string GetDeviceName()
        {
            return (this.GetValue(null, "DeviceName") as string);
        }

        public string GetDeviceUDID()
        {
            return (this.GetValue(null, "UniqueDeviceID") as string);
        }

        public byte[] GetPublicKey()
        {
            return (this.GetValue(null, "DevicePublicKey") as byte[]);
        }

        /// <summary>
        /// Collapses every failure to null, so a failed request and a missing value look the same.
        /// The helpers above also cast with as, which gives null for a value of another type.
        /// </summary>
        public object GetValue(string domain, string key)
        {
            object obj2;
            if (this.GetValue(domain, key, out obj2) == LockdownErrorCode.Success)
            {
                return obj2;
            }
            return null;
        }

        public LockdownErrorCode GetValue(string domain, string key, out object value)
        {
            value = null;
            NSDictionary request = new NSDictionary();
            // Null or empty domain and key are left out, so GetValue(null, "DeviceName") sends a
            // Key with no Domain.
            if (!string.IsNullOrEmpty(domain))
            {
                request["Domain"] = domain;
            }
            if (!string.IsNullOrEmpty(key))
            {
                request["Key"] = key;
            }
            request["RequestType"] = "QueryType";
            NSDictionary dictionary;
            LockdownErrorCode success = this.Request(request, "GetValue", out dictionary);
            if (success == LockdownErrorCode.Success)
            {
                // The returned code reflects only the request; value is whatever TryGetValue gives
                // for the Value key, and its own result is not checked.
                bool Result = dictionary.TryGetValue("Value", out value);
            }
            return success;
        }

        public LockdownErrorCode SetValue(string domain, string key, object plist)
        {
            NSDictionary request = new NSDictionary();
            if (!string.IsNullOrEmpty(domain))
            {
                request["Domain"] = domain;
            }
            // Key is always written here, even when null or empty, unlike in GetValue; plist goes
            // into Value as given.
            request["Key"] = key;
            request["Value"] = plist;
            NSDictionary dictionary;
            return this.Request(request, "SetValue", out dictionary);
        }

        public LockdownErrorCode RemoveValue(string domain, string key)
        {
            NSDictionary request = new NSDictionary();
            if (!string.IsNullOrEmpty(domain))
            {
                request["Domain"] = domain;
            }
            // Only Domain is optional here; Key is always written.
            request["Key"] = key;
            NSDictionary dictionary;
            return this.Request(request, "RemoveValue", out dictionary);
        }

        #endregion

		#region Res

        private LockdownErrorCode ParseResponse(NSPropertyList response, string responseName)
        {
            // Replies whose content is not a dictionary give Undefined; a dictionary goes to the
            // overload below.
            if (response.ContectType == NSDataType.Dictionary)
            {
                return this.ParseResponse(response.ContentDict, responseName);
            }
            return LockdownErrorCode.Undefined;
        }

        /// <summary>
        /// Every command passes through here, and the Command key is written into the caller's
        /// dictionary. Codes: NotConnected before sending, Write if sending fails, Read if no reply
        /// arrives within the socket Timeout, otherwise the parsed reply. response stays set
        /// whenever a reply arrived, even when its code is an error.
        /// </summary>
        public LockdownErrorCode Request(NSDictionary request, string requestName, out NSDictionary response)
        {
            LockdownErrorCode success = LockdownErrorCode.Undefined;
            request["Command"] = requestName;
            if (this.socket.IsConnected)
            {
                if (this.socket.Connection.SendPacket(request, NSPropertyListFormat.Xml))
                {
                    if (this.socket.Connection.ReceivePacket(out response, this.socket.Timeout))
                    {
                        return this.ParseResponse(response, requestName);
                    }
                    success = LockdownErrorCode.Read;
                }
                else
                {
                    success = LockdownErrorCode.Write;
                }
            }
            else
            {
                success = LockdownErrorCode.NotConnected;
            }
            response = null;
            return success;
        }

        /// <summary>
        /// A reply counts only if its "Command" echoes the request name; anything else is
        /// InvalidResponse. A non-empty "Error" is mapped through ErrorCodeDict, except
        /// "PairingDialogResponsePending", which is treated as success so pairing can go on while
        /// the user is asked on the device. Without "Error", a "ServiceError" string is mapped
        /// through ErrorCodeDict, and no error string at all means Success.
        /// </summary>
        private LockdownErrorCode ParseResponse(NSDictionary response, string responseName)
        {
            LockdownErrorCode undefined = LockdownErrorCode.Undefined;
            // For example, a GetValue request needs Command GetValue in the reply; a reply naming
            // another command gives InvalidResponse.
            string str = response.TryGetString("Command");
            if (str == responseName)
            {
                string serviceType = response.TryGetString("Error");
                if (!string.IsNullOrEmpty(serviceType))
                {
                    if (serviceType == "PairingDialogResponsePending")
                    {
                        undefined = LockdownErrorCode.Success;
                    }
                    else
                    {
                        // Names missing from ErrorCodeDict come back as Undefined.
                        undefined = GetErrorCodeFromString(serviceType);
                    }
                }
                else
                {
                    string errorCode = response.TryGetString("ServiceError");
                    if (!string.IsNullOrEmpty(errorCode))
                    {
                        undefined = GetErrorCodeFromString(errorCode);
                    }
                    else
                    {
                        undefined = LockdownErrorCode.Success;
                    }
                }
            }
            else
            {
                undefined = LockdownErrorCode.InvalidResponse;
            }
            return undefined;
        }

        /// <summary>
        /// A name that is not in the table gives Undefined, whatever TryGetValue wrote on the miss.
        /// </summary>
        private static LockdownErrorCode GetErrorCodeFromString(string errorString)
        {
            LockdownErrorCode success = LockdownErrorCode.Undefined;
            if (!ErrorCodeDict.TryGetValue(errorString, out success))
            {
                success = LockdownErrorCode.Undefined;
            }
            return success;
        }

		#endregion
	}
}
