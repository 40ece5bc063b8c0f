using System;

namespace A
{
	/// <summary>
	/// The store of role data that WmRapiConnection loads by the role's name when the linked
	/// phone's sync is done, and saves when the link closes (the name PWS in 028; 012's PWS is
	/// another class, the device-model catalogue).
	/// Written to fail plainly: no file shows where the role data is kept.
	/// </summary>
	internal static class SyncRoleStore
	{
		internal static SyncRole I (string roleName, string kind)
		{
			throw new NotSupportedException ("SyncRoleStore: no file shows where the role data is kept.");
		}

		internal static void I (SyncRole role)
		{
			throw new NotSupportedException ("SyncRoleStore: no file shows where the role data is kept.");
		}
	}
}
