/*
 * Specific device manager exceptions, each supplying a default message and a fixed code kept in
 * HResult, which DeviceManagerException.ErrorCode exposes as an enum.
 */
namespace A
{
	using System.IO;

	public class DeviceManagerFailureException : DeviceManagerException
	{
		/// <summary>
		/// Calls the base constructor that takes only a message, then sets HResult afterwards.
		/// </summary>
		public DeviceManagerFailureException(string message, int error)
			: base(message)
		{
			HResult = error;
		}

		/// <summary>
		/// Adds a fixed prefix to the message and uses code 4.
		/// </summary>
		public DeviceManagerFailureException(string message)
			: this(string.Format("DeviceInfo.DeviceManager Error: {0}", message), 4)
		{
		}

		/// <summary>
		/// Uses FileNotFoundException's default message together with code 4.
		/// </summary>
		public DeviceManagerFailureException()
			: base(new FileNotFoundException().Message)
		{
			HResult = 4;
		}
	}
	public class NoDeviceNodeFoundException : DeviceManagerException
	{
		public NoDeviceNodeFoundException(string message, int error)
			: base(message)
		{
			HResult = error;
		}

		/// <summary>
		/// Puts the device id into the message and uses code 5.
		/// </summary>
		public NoDeviceNodeFoundException(string deviceId)
			: this(string.Format("No device node found. DeviceId: {0}", deviceId), 5)
		{
		}

		/// <summary>
		/// Default message for the case where no prototype exists, also with code 5.
		/// </summary>
		public NoDeviceNodeFoundException()
			: this("No prototype found for constructing a device node instance.", 5)
		{
		}
	}
	public class NoResourcesException : DeviceManagerException
	{
		public NoResourcesException(string message, int error)
			: base(message, error)
		{
		}

		public NoResourcesException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Default message with code 3.
		/// </summary>
		public NoResourcesException()
			: this("No free resources. Please close other external applications for uninterrupted management of devices.", 3)
		{
		}
	}
	public class CreationFailureException : DeviceManagerException
	{
		public CreationFailureException(string message, int error)
			: base(message, error)
		{
		}

		public CreationFailureException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Default message with code 2.
		/// </summary>
		public CreationFailureException()
			: this("Object creation failed.", 2)
		{
		}
	}
}
