/*
 * Runs the mobile sync protocol over a device service connection and keeps at most one
 * MobileSyncSession on it. Start first adjusts a backup setting through the lockdown session, and
 * only then does the base service start. OnStarted performs the handshake: it waits for an
 * SDMessageSyncAllowed array, sends the protocol version and expects DLMessageProtocolVersion,
 * stopping the service if any step fails. NewSession reuses the held session when its data class
 * matches, and otherwise disposes it and starts a new one. Stop cancels the held session and sends
 * a disconnect message before the base service stops.
 */
using System;
using A;

using ZALRELIN.Serialization;
using ZALRELIN.Device.IOS;
using ZALRELIN.Common;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class MobileSyncService : Service
    {
        /// <summary>
        /// Name of the service in iDevice
        /// </summary>
        public const string ServiceName = "com.apple.mobilesync";

        /// <summary>
        /// Sync data class for address book on device
        /// </summary>
        public const string ContactsDataClass = "com.apple.Contacts";

        /// <summary>
        /// Session
        /// </summary>
        MobileSyncSession syncSession = null;

        public MobileSyncService(AMDevice device)
            : this(device, ServiceName)
        {
        }

        protected int versionOk = 100;
        /// <summary>
        /// Start new service on device
        /// </summary>
        /// <param name="device">Opened and validated AMDevice object</param>
        /// <param name="serviceName">Name of sync service</param>
        public MobileSyncService(AMDevice device, string serviceName)
            : base(device, serviceName)
        {
            if (JKN.I(MKN.Debug))
                WriteLog = true;
        }

        protected override void OnStarted()
        {
            base.OnStarted();

            bool success = this.Started;
            // The assignment inside the condition replaces the starting value, so success depends
            // on the SDMessageSyncAllowed packet and then on the version exchange.
            if (success = ReceiveBinaryPacket("SDMessageSyncAllowed"))
            {
                object[] versionMessage = { "SDMessageSyncAllowed", "DLMessageGetProtocolVersion", versionOk };
                success = SendBinaryPacket(versionMessage) &&
                          ReceiveBinaryPacket("DLMessageProtocolVersion");
            }
            if (!success)
                Stop();
        }

        protected override bool Start(Session session, bool sendEscrowBag)
        {
            // If the setting update fails, base.Start is not called and false is returned.
            return session_FixIdleTimeout(session)
                && base.Start(session, id.NeedSendEscrowBag);
        }

        protected bool ReceiveBinaryPacket(string expectPacketName)
        {
            NSPropertyList response;
            var ret = ReceiveBinaryPacket(out response);
            // True only for a received array whose first element's text equals expectPacketName;
            // any other packet shape gives false.
            return ret
                && response.ContectType == NSDataType.Array
                && String.Equals(((NSArray)response.ContentArray)[0].ToString(), expectPacketName);
        }

        #region Session

        private bool session_FixIdleTimeout(Session session)
        {
            bool success = true;
            // Only the default mobilesync service name makes this change. Other names, or a
            // missing DiagnosticsDisabled dictionary, return true with nothing changed. When
            // "Trusting" is true it is set to false and the dictionary is written back, and
            // success follows the SetValue result.
            if (Name == MobileSyncService.ServiceName)
            {
                NSDictionary diagnostics = session.GetValueObject("com.apple.mobile.backup", "DiagnosticsDisabled") as NSDictionary;
                if (diagnostics != null)
                {
                    var trusting = diagnostics.TryGetValue("Trusting", false);
                    if (trusting)
                    {
                        diagnostics["Trusting"] = false;
                        success = (session.SetValue("com.apple.mobile.backup", "DiagnosticsDisabled", diagnostics) == LockdownErrorCode.Success);
                    }
                }
            }
            return success;
        }
        #endregion

        public void CancelSession()
        {
            var session = this.syncSession;
            if (session != null)
            {
                if (session.Started)
                {
                    // The field is cleared whatever Cancel returns; the session object itself is
                    // not stopped here.
                    bool success = session.Cancel("__kCancelReasonKey");
                    syncSession = null;
                }
            }
        }

        /// <summary>
        /// Send stop to device, check for errors.
        /// </summary>
        public override void Stop()
        {
            // Close the connection
            try
            {
                if (Started)
                {
                    CancelSession();
                    // Disconnect
                    bool success = SendBinaryPacket(new object[] { "kDLMessageDisconnect", "All done, thanks for the memories" });
                }
            }
            catch (Exception ex)
            {
                // Errors while cancelling or disconnecting are logged, and base.Stop still runs.
                JKN.I(String.Format("Bad error while stopping service \"{0}\"", this.Name), ex);
            }

            // Stop service
            base.Stop();
        }

        internal void SyncSession_Disposing(MobileSyncSession session)
        {
            // Comparing references keeps an older session's Stop from clearing a newer session
            // held here.
            if (syncSession == session)
                syncSession = null;
        }

        public MobileSyncSession NewSession(string dataClass)
        {
            if (syncSession != null)
            {
                if (syncSession.DataClass == dataClass)
                {
                    // Reuse calls Start again, which raises the session's start count, so each
                    // returned session needs its own Stop or Dispose.
                    syncSession.Start();
                    return syncSession;
                }
                else
                {
                    syncSession.Dispose();
                    syncSession = null;
                }
            }
            var session = new MobileSyncSession(this, dataClass);
            syncSession = session;
            // Start the session...
            bool started = session.Start();
            // The session is returned even when Start fails; its Started property shows the
            // outcome.
            return session;
        }

        public MobileSyncSession NewContactsSession
        {
            get
            {
                // Each read of this property calls NewSession, so it starts or reuses a session
                // and adds one start.
                return NewSession(ContactsDataClass);
            }
        }

        public MobileSyncSession NewCalendarSession
        {
            get
            {
                return NewSession("com.apple.Calendars");
            }
        }
    }
}
