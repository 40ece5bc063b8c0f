/*
 * SafeHandle helpers that accept null: a handle counts as valid only when it is non-null, not
 * IsInvalid and not closed, Close ignores null, and GetHandle returns the raw pointer or the given
 * default.
 */
using System;
using System.Runtime.InteropServices;

namespace Atlas.Utility {
[HideFromCallStack]
public static class SafeHandleHelper {
	[HideFromCallStack]
	public static bool IsValid( SafeHandle handle ) {
		bool valid;
		if ( handle != null && !handle.IsInvalid ) {
			valid = !handle.IsClosed;
		} else {
			valid = false;
		}
		return valid;
	}

	[HideFromCallStack]
	public static void Close( SafeHandle handle ) {
		if ( handle != null ) {
			handle.Close();
		}
	}

	[HideFromCallStack]
	public static IntPtr GetHandle( SafeHandle handle, IntPtr defaultValue ) {
		if ( handle != null ) {
			return handle.DangerousGetHandle();
		}
		return defaultValue;
	}
}
}
