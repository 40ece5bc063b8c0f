using System;
using System.Runtime.InteropServices;

namespace A
{
    internal class SyncSession
    {
        private const string HostVersion = "12.3.0.44";

        private TDB connection;

        private string libraryId;

        private int sessionNumber;

        private bool hostInfoSent;

        private int messageCounter;

        private static volatile int sessionCounter = 0;

        private static byte[] hostToken;

        private EZ.WY signer = new EZ.WY();

        public SyncSession(TDB connection)
        {
            this.connection = connection;
            this.connection.EB = true;
        }

        public bool SendHostInfo(string name, string libraryId)
        {
            this.libraryId = libraryId;
            ILJ parameters = new ILJ();
            ILJ hostInfo = new ILJ();
            hostInfo[IGB.I(32394)] = libraryId;
            hostInfo[IGB.I(32413)] = Environment.MachineName;
            hostInfo[IGB.I(32438)] = new GLJ();
            hostInfo[IGB.I(5097)] = IGB.I(32473);
            parameters.Add(IGB.I(32492), hostInfo);
            this.hostInfoSent = this.SendCommand(IGB.I(32492), parameters);
            return this.hostInfoSent;
        }

        private bool SendCommand(string command, ILJ parameters)
        {
            ILJ message = new ILJ();
            message[IGB.I(6382)] = command;
            // Ids start at 0 and rise by one per message sent on this instance, whatever the
            // command or its success, so a reply can be matched to the message it answers.
            message[IGB.I(32509)] = this.messageCounter++;
            // When there are no parameters the key is left out entirely rather than sent empty.
            if (parameters != null)
            {
                message[IGB.I(32514)] = parameters;
            }
            // This is stamped on every message, so anything sent before RequestSync carries
            // session number 0.
            message[IGB.I(32527)] = this.sessionNumber;
            return this.connection.Z(message, LLJ.AB);
        }

        public bool RequestSync(VDB dataClass)
        {
            // Each sync request takes the next shared number, counted across all instances; the
            // first request in the process gets 0.
            this.sessionNumber = SyncSession.sessionCounter++;
            GLJ syncedClasses = new GLJ();
            GLJ requestedClasses = new GLJ();
            ILJ anchors = new ILJ();
            // VDB values other than I, Z and AB leave both class lists and the anchors empty, yet
            // the request is still sent.
            switch (dataClass)
            {
                case VDB.I:
                        syncedClasses.Add(IGB.I(23527));
                        requestedClasses.Add(IGB.I(23527));
                        anchors.I(IGB.I(23527), IGB.I(32542));
                    break;
                case VDB.Z:
                        syncedClasses.Add(IGB.I(21348));
                        requestedClasses.Add(IGB.I(21348));
                    break;
                default:
                    if (dataClass != VDB.AB)
                        break;
                    syncedClasses.Add(IGB.I(32545));
                    requestedClasses.Add(IGB.I(32545));
                    anchors.I(IGB.I(32545), IGB.I(32542));
                    break;
            }
            ILJ addParams = new ILJ();
            addParams[IGB.I(32562)] = anchors;
            addParams[IGB.I(32595)] = requestedClasses;
            ILJ hostInfo = new ILJ();
            addParams[IGB.I(32492)] = hostInfo;
            // Host details are sent again here, and this time they include the shared token and
            // the synced class list built above.
            hostInfo[IGB.I(32618)] = SyncSession.hostToken;
            hostInfo[IGB.I(32394)] = this.libraryId;
            hostInfo[IGB.I(32413)] = Environment.MachineName;
            hostInfo[IGB.I(32438)] = syncedClasses;
            hostInfo[IGB.I(5097)] = IGB.I(32473);
            hostInfo[IGB.I(32631)] = 0;
            return this.SendCommand(IGB.I(32648), addParams);
        }

        public bool SendStatus(bool value)
        {
            ILJ parameters = new ILJ();
            parameters.Add(IGB.I(32677), value);
            return this.SendCommand(IGB.I(32692), parameters);
        }

        public bool SendPrimaryCommand()
        {
            return this.SendCommand(IGB.I(32721), BIB.I);
        }

        public bool SendSecondaryCommand()
        {
            return this.SendCommand(IGB.I(32730), BIB.I);
        }

        /// <summary>
        /// Byte progress sends whole counts as longs under different keys from SendProgress, which
        /// sends doubles.
        /// </summary>
        public bool SendByteProgress(VDB dataClass, string assetId, long completed, long total)
        {
            return this.SendByteProgress(this.GetDataClassName(dataClass), assetId, completed, total);
        }

        public bool SendByteProgress(string dataClass, string assetId, long completed, long total)
        {
            ILJ parameters = new ILJ();
            parameters.I(IGB.I(32755), assetId);
            parameters.I(IGB.I(32770), dataClass);
            parameters.Add(IGB.I(32789), completed);
            parameters.Add(IGB.I(32806), total);
            return this.SendCommand(IGB.I(32825), parameters);
        }

        public bool SendProgress(VDB dataClass, string assetId, double completed, double total)
        {
            return this.SendProgress(this.GetDataClassName(dataClass), assetId, completed, total);
        }

        public bool SendProgress(string dataClass, string assetId, double completed, double total)
        {
            ILJ parameters = new ILJ();
            parameters.I(IGB.I(32755), assetId);
            parameters.I(IGB.I(32770), dataClass);
            parameters.Add(IGB.I(32844), completed);
            parameters.Add(IGB.I(32871), total);
            return this.SendCommand(IGB.I(32902), parameters);
        }

        public bool SendAssetMessage(VDB dataClass, string assetId, string value)
        {
            return this.SendAssetMessage(this.GetDataClassName(dataClass), assetId, value);
        }

        public bool SendAssetMessage(string dataClass, string assetId, string value)
        {
            ILJ parameters = new ILJ();
            parameters.I(IGB.I(32755), assetId);
            parameters.I(IGB.I(32770), dataClass);
            parameters.I(IGB.I(32927), value);
            return this.SendCommand(IGB.I(32946), parameters);
        }

        public bool SendAssetMessage(VDB dataClass, string assetId, string value, ILJ details, string extra)
        {
            return this.SendAssetMessage(this.GetDataClassName(dataClass), assetId, value, details, extra);
        }

        /// <summary>
        /// Details are added only when non-null.
        /// </summary>
        public bool SendAssetMessage(string dataClass, string assetId, string value, ILJ details, string extra)
        {
            ILJ parameters = new ILJ();
            parameters.I(IGB.I(32755), assetId);
            parameters.I(IGB.I(32770), dataClass);
            parameters.I(IGB.I(32927), value);
            if (details != null)
            {
                parameters.Add(IGB.I(32971), details);
            }
            return this.SendCommand(IGB.I(32946), parameters);
        }

        public bool SendAssetCode(VDB dataClass, string assetId, int code)
        {
            return this.SendAssetCode(this.GetDataClassName(dataClass), assetId, code);
        }

        public bool SendAssetCode(string dataClass, string assetId, int code)
        {
            ILJ parameters = new ILJ();
            parameters.I(IGB.I(32755), assetId);
            parameters.I(IGB.I(32770), dataClass);
            parameters.Add(IGB.I(7641), code);
            return this.SendCommand(IGB.I(32988), parameters);
        }

        public bool SendCode(int code)
        {
            ILJ parameters = new ILJ();
            parameters.Add(IGB.I(7641), code);
            return this.SendCommand(IGB.I(33007), parameters);
        }

        public bool FinishSync(VDB dataClass)
        {
            ILJ anchors = new ILJ();
            ILJ finished = new ILJ();
            // This must pick the same classes and anchors as RequestSync for the same VDB value,
            // so the finish notice matches the request.
            switch (dataClass)
            {
                case VDB.I:
                        anchors.I(IGB.I(23527), IGB.I(32542));
                        // Each finished class is flagged with the value 1.
                        finished.Add(IGB.I(23527), 1);
                    break;
                case VDB.Z:
                        finished.Add(IGB.I(21348), 1);
                    break;
                default:
                    if (dataClass != VDB.AB)
                        break;
                    anchors.I(IGB.I(32545), IGB.I(32542));
                    finished.Add(IGB.I(32545), 1);
                    break;
            }
            ILJ parameters = new ILJ();
            parameters.Add(IGB.I(32562), anchors);
            parameters.Add(IGB.I(33028), finished);
            return this.SendCommand(IGB.I(33047), parameters);
        }

        public bool SendRequest(string value)
        {
            ILJ parameters = new ILJ();
            parameters.I(IGB.I(33094), value);
            return this.SendCommand(IGB.I(33121), parameters);
        }

        public bool Receive(out JLJ message)
        {
            return this.connection.Z(out message, 0);
        }

        public bool Receive(out ILJ message)
        {
            return this.connection.Z(out message, 0);
        }

        private string GetDataClassName(VDB dataClass)
        {
            switch (dataClass)
            {
                case VDB.I:
                    return IGB.I(23527);
                case VDB.Z:
                    return IGB.I(21348);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// The signer writes into a fresh buffer, which is returned; dataLength and keyLength are
        /// passed on with the arrays unchanged.
        /// </summary>
        public byte[] Sign([In] [Out] byte[] data, int dataLength, byte[] key, int keyLength)
        {
            byte[] signature = KGB.I(21);
            this.signer.I(data, dataLength, key, keyLength, signature);
            return signature;
        }

        /// <summary>
        /// Exposes the signer's state as it stands after the last Sign call.
        /// </summary>
        public int SignerState { get {
            return this.signer.I;
        }
        }

        public int SessionNumber { get {
            return this.sessionNumber;
        }
        }
    }
}
