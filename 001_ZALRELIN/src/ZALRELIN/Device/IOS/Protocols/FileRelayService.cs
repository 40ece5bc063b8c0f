/*
 * Asks the device's file relay service for one named source. SendRequestSource puts the name in a
 * one-item "Sources" array and sends it as a binary property list. It reports success only when
 * the reply's "Status" is "Complete". The string constants are names that callers can pass in or
 * build on.
 */
using System;

using ZALRELIN.Serialization;

namespace ZALRELIN.Device.IOS.Protocols
{
    public class FileRelayService : Service
    {
        public const string UserDatabases = "UserDatabases";

        /// <summary>The app sandbox service, which HouseArrestService starts.</summary>
        public const string ServiceName_HouseArrest = "com.apple.mobile.house_arrest";

        public const string AddressBookFolder = "AddressBook";

        public const string AccountsFolder = "Accounts";

        public const string CalendarFolder = "Calendar";
        public const string SMSFolder = "SMS";

        public const string SystemConfiguration = "SystemConfiguration";

        public static readonly string[] AddressBookFolders = { "AddressBook", "AddressBook", "CallHistory" };

        public FileRelayService(AMDevice device)
            : base(device, "com.apple.mobile.file_relay")
        { }

        public bool SendRequestSource(string sourceName)
        {
            bool success = false;
            NSDictionary request = new NSDictionary(), response = null;
            NSArray sources = new NSArray();
            sources.Add(sourceName);
            request.Add("Sources", sources);
            // A failed send or receive leaves success false. A reply without "Status" reads as an
            // empty string, which also gives false.
            if (SendPacket(request, NSPropertyListFormat.Binary))
            {
                if (ReceivePacket(out response))
                {
                    string status = response.TryGetValue("Status", String.Empty);
                    success = String.Equals(status, "Complete");
                }
            }
            return success;
        }
    }
}
