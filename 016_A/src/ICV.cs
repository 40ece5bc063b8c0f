/*
 * Delegate signature taking a native handle, a BSTR string, a COM interface object and an XCV
 * value.
 */
using System;
using System.Runtime.InteropServices;


namespace A {
	internal delegate void ICV(nint devAcess, [MarshalAs(UnmanagedType.BStr)]string psn,[MarshalAs(UnmanagedType.Interface)]object pInOutReceiver, XCV connType);
}
