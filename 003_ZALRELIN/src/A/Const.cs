namespace A
{
	using System;

	/// <summary>
	/// The message service's constants (SmsManager), written from its two uses.
	/// </summary>
	internal static class Const
	{
		/// <summary>
		/// The namespace of the query that reads the phone's default SMS application
		/// (SmsManager.DefaultApplication); ZP sends the same query (smsapp) under this name.
		/// </summary>
		public const string ID_ANDROID_SMS = "com.max2.smsapp";

		/// <summary>
		/// The prefix of the ids of pushed messages that the message service ignores
		/// (SmsManager's received-message handler). No file gives its value, so it fails plainly.
		/// </summary>
		public static string ID_DEVICE_ANDROID
		{
			get { throw new NotSupportedException("Const.ID_DEVICE_ANDROID: the id prefix of the messages the phone pushes that are to be ignored is in no file."); }
		}
	}
}
