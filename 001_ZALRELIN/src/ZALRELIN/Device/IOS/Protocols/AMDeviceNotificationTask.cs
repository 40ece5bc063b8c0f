/*
 * Posts a set of event names to the device over a lockdown connection, then listens for relayed
 * notifications and raises Notification for each one. The constructor only stores the device id
 * and the names. The work runs in I, which keeps reading packets while base.KB is true and calls
 * handlers on its own thread.
 */
using AsyncTask = A.YMN;
namespace ZALRELIN.Device.IOS.Protocols
{
    using System;
    using ZALRELIN.Device.IOS;
    using ZALRELIN.Serialization;

    public class AMDeviceNotificationTask : AsyncTask
    {
        private AMDeviceId mobileDevice;
        private string[] eventNames;

        public AMDeviceNotificationTask(AMDeviceId id, string[] eventNames)
        {
            this.mobileDevice = id;
            this.eventNames = eventNames;
        }

        /// <summary>
        /// Returns false without listening when the client fails to start or when every
        /// PostNotification call fails. The using block disposes the client once the loop ends.
        /// </summary>
        protected override bool I(object workUserState)
        {
            bool rs = false;
            using (LockdownClient client = new LockdownClient(mobileDevice))
            {
                if (client.Start())
                {
                    // 发送事件名(Post notification)
                    foreach (string evt in eventNames)
                    {
                        if (client.PostNotification(evt))
                            rs = true;
                    }
                    if (rs)
                    {
                        while (base.KB)
                        {
                            NSDictionary packet;
                            // A timed-out or failed receive is not an error. The loop goes on to
                            // TB(1) and checks base.KB again.
                            if (client.Socket.ReceivePacket(out packet, 10000))
                            {
                                // A packet without a message key yields an empty string, which
                                // matches neither branch, so it is ignored like any other message
                                // type.
                                string cmd = packet.TryGetValue(MobileDeviceProtocol.MESSAGE, string.Empty);
                                //如果收到RelayResponse的事件
                                if (string.Equals(cmd, MobileDeviceProtocol.RESPONSE_RelayResponse))
                                {
                                    string evt = packet.TryGetValue(MobileDeviceProtocol.NOTIFICATION_PostNotification, string.Empty);
                                    this.OnNotification(evt);
                                }//如果收到RelayResponse结果的成功结束的事件
                                else if (string.Equals(cmd, MobileDeviceProtocol.RESPONSE_SetValue))
                                {
                                    // Handlers get an empty event name for this response, so an
                                    // empty string means the SetValue reply rather than a relayed
                                    // event.
                                    this.OnNotification(string.Empty);
                                }
                            }
                            this.TB(1);
                        }//while
                    }//if
                }//if
            }
            return rs;
        }

        private void OnNotification(string evt)
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot lead to invoking null.
            AMDeviceNotificationEventHandler handler = this.Notification;
            if (handler != null)
                handler(this, evt);
        }
        public event AMDeviceNotificationEventHandler Notification;
    }
}
