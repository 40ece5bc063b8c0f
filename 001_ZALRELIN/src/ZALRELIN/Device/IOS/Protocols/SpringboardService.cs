/*
 * Connects to the springboardservices service. Once the base service has started, it sends one
 * request chosen at construction: a getIconPNGData request for the given app ID, or a getIconState
 * request when the ID is null or empty.
 */
using ZALRELIN.Serialization;


namespace ZALRELIN.Device.IOS.Protocols
{
    public class SpringboardService: Service
    {
        /// <summary>
        /// Null when the one-argument constructor is used, which makes Start send the icon state
        /// request instead.
        /// </summary>
        private string mAppID;

        public SpringboardService(AMDevice device, string appId): base(device, "com.apple.springboardservices")
        {
            this.mAppID = appId;
        }

        public SpringboardService(AMDevice device)
            : base(device, "com.apple.springboardservices")
        {
        }

        /// <summary>
        /// Returns false without sending anything when base.Start fails. Otherwise it returns the
        /// SendBinaryPacket result of whichever request was chosen.
        /// </summary>
        protected override bool Start(Session session, bool sendEscrowBag)
        {
            if(base.Start(session, sendEscrowBag))
            {
                if (!string.IsNullOrEmpty(this.mAppID))
                {
                    return this.SendAppIconRequest(this.mAppID);
                }
                return this.SendAppIconStateRequest();
            }
            return false;
        }


        /// <summary>
        /// Get App ICON
        /// </summary>
        /// <param name="appId">App</param>
        public bool SendAppIconRequest(string appId)
        {
            // The bundle ID is sent exactly as given; null or empty values are not checked here.
            NSDictionary per = new NSDictionary();

            per.Add("command", "getIconPNGData");
            per.Add("bundleId", appId);

            return this.SendBinaryPacket(per);
        }


        public bool SendAppIconStateRequest()
        {
            NSDictionary per = new NSDictionary();
            per.Add("command", "getIconState");
            // formatVersion is sent as the string "2", not as a number.
            per.Add("formatVersion", "2");
            return this.SendBinaryPacket(per);
        }


    }
}
