/*
 * Exception types for device information errors, rooted in IOException, with the error code kept
 * in HResult.
 */
namespace A
{
	using System;
	using System.IO;

	public class DeviceInfoException : IOException
	{
		/// <summary>
		/// Passes error to IOException, which stores it as HResult.
		/// </summary>
		public DeviceInfoException(string message, int error)
			: base(message, error)
		{
		}

		public DeviceInfoException(string message)
			: base(message)
		{
		}

		public DeviceInfoException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Exposes HResult as a plain int.
		/// </summary>
		public int ErrorCode
		{
			get
			{
				return HResult;
			}
		}
	}
	public class DeviceEnumerationException : DeviceInfoException
	{
		public DeviceEnumerationException(string message, int error)
			: base(message, error)
		{
		}

		public DeviceEnumerationException(string message)
			: base(message)
		{
		}

		public DeviceEnumerationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
	public class DeviceManagerException : DeviceInfoException
	{
		public DeviceManagerException(string message, int error)
			: base(message, error)
		{
		}

		public DeviceManagerException(string message)
			: base(message)
		{
		}

		public DeviceManagerException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Hides the base ErrorCode and reads the same HResult as a DeviceManagerErrorCode; the
		/// setter writes the cast value back into HResult.
		/// </summary>
		public new DeviceManagerErrorCode ErrorCode
		{
			get
			{
				return (DeviceManagerErrorCode)HResult;
			}
			set
			{
				HResult = (int)value;
			}
		}
	}
}
