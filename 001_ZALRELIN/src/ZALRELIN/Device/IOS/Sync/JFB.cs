/*
 * Client for one device service, built on RFB, that checks a single domain. CheckDomain sends a
 * binary property list holding the domain in a one-element array, then compares the status string
 * in the reply to a fixed value. DefaultDomains holds three strings filled in by the static
 * constructor.
 */
using System;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Utils;
using ZALRELIN.Device.Utils;
using ZALRELIN.Device.Utils.Serialization.PropertyList;
using ZALRELIN.Device.Utils.Utils;
namespace ZALRELIN.Device.IOS.Sync
{
	public class JFB: RFB
	{
		public const string UserDatabases = "UserDatabases";
		public const string AddressBook = "AddressBook";
		public const string Accounts = "Accounts";
		public static readonly string[] DefaultDomains;
		public const string Calendar = "Calendar";
		public const string Sms = "SMS";
		public const string SystemConfiguration = "SystemConfiguration";
		public JFB(YEB device) : base(device, IGB.I(43913))
		{
		}
		static JFB()
		{
			string[] array = new string[3];
			array[0] = IGB.I(24171);
			array[1] = IGB.I(24218);
			array[2] = IGB.I(43968);
			DefaultDomains = array;
		}
		public bool CheckDomain(string domain)
		{
			bool result = false;
			ILJ request = new ILJ();
			GLJ domains = new GLJ();
			domains.Add(domain);
			request.Add(IGB.I(10283), domains);
			// A failed send or a failed read leaves the result false.
			if (DB(request, LLJ.Binary))
			{
				ILJ response;
				if (DB(out response))
				{
					string status = response.GB (IGB.I(6493), string.Empty);
					result = string.Equals(status, IGB.I(43888));
				}
			}
			return result;
		}
	}
}
