/*
 * Connects to the installation_proxy service on a device. Once the base service has started, it
 * sends a single Browse request asking for applications of the type given at construction, with
 * the returned fields limited to a fixed list of bundle attributes.
 */
using ZALRELIN.Serialization;
using ZALRELIN.Device.IOS;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class InstallationProxyService : Service
    {
        /// <summary>
        /// Sent unchanged as ClientOptions.ApplicationType in the Browse request. Null or empty
        /// values are not checked here.
        /// </summary>
        private string mApplicationType;

        public InstallationProxyService(AMDevice device, string applicationType)
            : base(device, "com.apple.mobile.installation_proxy")
        {
            this.mApplicationType = applicationType;
        }

        /// <summary>
        /// The request goes out only when base.Start returns true. A false from base.Start, or from
        /// SendBinaryPacket, is returned as false.
        /// </summary>
        protected override bool Start(Session session, bool sendEscrowBag)
        {
            if (base.Start(session, sendEscrowBag))
            {
                // The request has the shape { ClientOptions: { ApplicationType, ReturnAttributes:
                // [...] }, Command: "Browse" }.
                NSDictionary per = new NSDictionary();
                NSDictionary dictOption = new NSDictionary();
                per.Add("ClientOptions", dictOption);
                dictOption.Add("ApplicationType", this.mApplicationType);
                // Lists the seven attribute names sent as ReturnAttributes, in this order.
                NSArray retAttrs = new NSArray();
                dictOption.Add("ReturnAttributes", retAttrs);
                retAttrs.Add("CFBundleIdentifier");
                retAttrs.Add("CFBundleName");
                retAttrs.Add("CFBundleDisplayName");
                retAttrs.Add("CFBundleShortVersionString");
                retAttrs.Add("CFBundleSupportedPlatforms");
                retAttrs.Add("ItemName");
                retAttrs.Add("ApplicationSINF");
                per.Add("Command", "Browse");

                return this.SendBinaryPacket(per);
            }
            return false;
        }
    }
}
