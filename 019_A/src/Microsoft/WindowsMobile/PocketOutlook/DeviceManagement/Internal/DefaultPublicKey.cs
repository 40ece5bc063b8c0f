using System;

namespace Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal
{
	/// <summary>
	/// The key EncryptDecrypt falls back to for the hidden string table MobileDevice$ when the
	/// assembly carries no public key token. Neither the key nor the table is in the repository,
	/// and nothing exists to join it to, so it fails plainly.
	/// </summary>
	internal static class DefaultPublicKey
	{
		internal static byte[] Bytes
		{
			get
			{
				throw new NotSupportedException("hidden string table MobileDevice$: resource absent");
			}
		}
	}
}
