/*
 * Creates WmRapiConnection objects for a given address and reads a device's operating-system field
 * from a JSON web response. CreateConnection sets the address through the IAddressable interface
 * before it calls Connect, and it returns the connection whatever Connect returns.
 * GetDestinationOs downloads a URL built from the device-info strings and the host, then reads the
 * Destinationos field.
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
        private static string powerStatusUrl = string.Format("http://{{0}}/api/sys/powerstatus{0}", deviceInfoUrl);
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
            WmRapiConnection ri = new WmRapiConnection();
            IAddressable addressable = ri;
            addressable.Address = address;
            ri.Connect();
            return ri;
        }

        /// <summary>
        /// Any exception thrown while building the URI, downloading or parsing the JSON gives an
        /// empty string, while a response that lacks the field gives null.
        /// </summary>
        public static string GetDestinationOs(string host)
        {
            string str = deviceInfoJsonUrl + host;
            WebClient client = new WebClient();
            try
            {
                string str2 = client.DownloadString(new Uri(str));
                JObject obj2 = JObject.Parse(str2);
                return ((string)obj2["Destinationos"]);
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
