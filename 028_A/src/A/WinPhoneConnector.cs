/*
 * Creates WmRapiConnection objects for an address and queries a device's info endpoint over HTTP.
 * CreateConnection assigns the address through IAddressable before calling Connect, and it returns
 * the connection whatever Connect returns. GetDestinationOs puts the host and port into the JSON
 * device-info URL and reads the Destinationos field from the reply.
 */
namespace A
{
    using Newtonsoft.Json.Linq;
    using System;
    using System.Net;

    public class WinPhoneConnector
    {
        public WinPhoneConnector()
        {
        }

        private static string deviceInfoUrl = "http://{0}/api/sys/deviceinfo";
        private static string formatSuffix = "?format=json";
        private static string deviceInfoJsonUrl = (deviceInfoUrl + formatSuffix);
        private static string powerStatusUrl = string.Format("http://{{0}}/api/sys/powerstatus{0}", formatSuffix);
        private static string port = ":10179";

        /// <summary>
        /// A null or empty address returns null, and no connection object is created.
        /// </summary>
        public YMP CreateConnection(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return null;
            }
            WmRapiConnection ri1 = new WmRapiConnection();
            IAddressable addressable1 = ri1;
            addressable1.Address = address;
            ri1.Connect();
            return ri1;
        }

        public static string GetDestinationOs(string host)
        {
            // The host, with the phone's port, goes into the {0} placeholder.
            string str1 = string.Format(deviceInfoJsonUrl, host + port);
            WebClient client = new WebClient();
            try
            {
                string str = client.DownloadString(new Uri(str1));
                JObject itemc = JObject.Parse(str);
                return ((string) itemc["Destinationos"]);
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
