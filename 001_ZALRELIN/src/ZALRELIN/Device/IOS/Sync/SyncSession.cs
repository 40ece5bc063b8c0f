/*
 * SyncSession is a SyncTask that hands out a DeviceLinkSession built from its lockdown connection.
 * The getter creates and opens one on first use and marks it owned. OnCompleted releases the
 * session after base completion and disposes it only if owned. A session assigned through the
 * setter is borrowed and left undisposed. The nested SocketService and SocketSession tasks run one
 * request/reply exchange over a given DeviceLinkSession and expose the reply.
 */
using ZALRELIN.Device.IOS.Network.Plist;
using ZALRELIN.Device.IOS.Network.Protocols.DeviceLink;
using ZALRELIN.Device.IOS.Network.Protocols.LockdownValues;

namespace ZALRELIN.Device.IOS.Sync
{
    public class SyncSession : SyncTask
    {
        LockdownConnection _lockdown;

        DeviceLinkSession _deviceLinkSession;

        /// <summary>
        /// True only for a session the getter created; decides whether OnCompleted disposes it.
        /// </summary>
        bool _ownsSession;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncSession"/> class.
        /// </summary>
        /// <param name="lockdown">The <see cref="LockdownConnection"/>.</param>
        /// <param name="doneHandler"></param>
        /// <param name="state"></param>
        public SyncSession(LockdownConnection lockdown, SyncCompletedHandler doneHandler, object state)
            : base(doneHandler, state)
        {
            _lockdown = lockdown;
        }

        /// <summary>
        /// Closes the session whether owned or borrowed but keeps the reference, so the getter
        /// returns that closed session instead of creating a new one.
        /// </summary>
        public override void Close()
        {
            DeviceLinkSession session = _deviceLinkSession;
            if (session != null)
                _deviceLinkSession.Close();

            base.Close();
        }

        protected override void OnCompleted(SyncCompletedEventArgs e)
        {
            base.OnCompleted(e);

            DeviceLinkSession session = _deviceLinkSession;
            if (session == null)
                return;

            // Clearing the field lets the next DeviceLinkSession read create a fresh session, and
            // the getter then sets ownership again.
            _deviceLinkSession = null;
            if (_ownsSession)
                session.Dispose();
        }

        public DeviceLinkSession DeviceLinkSession
        {
            get
            {
                // With no lockdown connection and no assigned session, the getter returns null.
                if (_deviceLinkSession == null && _lockdown != null)
                {
                    _ownsSession = true;

                    _deviceLinkSession = new DeviceLinkSession(_lockdown);

                    // Open's bool result is ignored, so the session is returned whether or not it
                    // opened; check IsOpen where that matters.
                    _deviceLinkSession.Open();
                }

                return _deviceLinkSession;
            }

            // Assigning releases a session the getter created and leaves the assigned one to its
            // owner, so it is not disposed on completion.
            set
            {
                // Assigning the session already held keeps it but drops ownership, so it is no
                // longer disposed on completion.
                if (_ownsSession && _deviceLinkSession != null && _deviceLinkSession != value)
                    _deviceLinkSession.Dispose();
                _ownsSession = false;
                _deviceLinkSession = value;
            }
        }

        /// <summary>
        /// Task base that talks over a caller-supplied session and never closes or disposes it.
        /// </summary>
        internal class SocketService : SyncTask
        {
            DeviceLinkSession _session;

            public SocketService(DeviceLinkSession session, SyncCompletedHandler doneHandler, object state) : base(doneHandler, state)
            {
                _session = session;
            }

            protected bool SendRequest(PlistObject request)
            {
                // Calling through Service selects Service.Send(PlistObject), which encodes as
                // binary plist, rather than any Send member DeviceLinkSession declares itself.
                return ((Service)Session).Send(request);
            }

            protected bool ReceiveReply(out PlistObject reply)
            {
                // The codec-less overload reads the reply as binary plist.
                return Session.ReceiveResultObject(out reply);
            }

            public DeviceLinkSession Session => _session;
        }

        internal class SocketSession : SocketService
        {
            PlistObject _request;
            PlistObject _reply;

            public SocketSession(DeviceLinkSession session, PlistObject request, SyncCompletedHandler doneHandler, object state)
                : base(session, doneHandler, state)
            {
                _request = request;
            }

            public SocketSession(DeviceLinkSession session, PlistArray request, SyncCompletedHandler doneHandler, object state)
                : base(session, doneHandler, state)
            {
                _request = new PlistObject(request);
            }

            /// <summary>
            /// base.OnInitialize runs only if the send and receive succeed. If the task is
            /// cancelled after the send, success stays true, the receive is skipped and _reply
            /// stays null.
            /// </summary>
            protected override bool OnInitialize(object state)
            {
                bool success = SendRequest(_request);

                if (success)
                {
                    if (!IsCancelled)
                        success = ReceiveReply(out _reply);
                }

                return success && base.OnInitialize(state);
            }

            /// <summary>
            /// Exposes the reply as the task's Tag; it is null until a reply has been received.
            /// </summary>
            public override object Tag => _reply;

            public PlistObject Reply => _reply;
        }
    }
}
