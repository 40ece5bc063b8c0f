/*
 * Declares a managed model for a native delegate object that answers registration queries: whether
 * the product is registered, the stored email and serial, the remaining count and days, and an
 * attempt to register with an email and serial. Each query method is virtual, and its base body
 * always throws. A subclass must therefore override every query it expects to be called, and must
 * not call base.
 */
using System;
using System.ComponentModel;
using MonoMac.Foundation;
using MonoMac.AppKit;
using MonoMac.ObjCRuntime;
using System.Reflection;

namespace A
{
				[Register ("RegisterCtlDelegate", true), Model]
				public class RegisterCtlDelegate : NSObject
				{
								[Export ("init")]
								[EditorBrowsable (EditorBrowsableState.Advanced)]
								public RegisterCtlDelegate () : base (NSObjectFlag.Empty)
								{
												// IsDirectBinding is true only when the runtime type
												// is declared in the assembly UWX.a. A subclass from
												// another assembly takes the else branch and
												// initializes through base.SuperHandle.
												IsDirectBinding = ((object)this).GetType ().Assembly == UWX.a;
												if (IsDirectBinding) {
																base.InitializeHandle (UWX.I (base.Handle, MonoMac.ObjCRuntime.Selector.Init), QQX.I (1));
												} else {
																base.InitializeHandle (UWX.Z (base.SuperHandle, MonoMac.ObjCRuntime.Selector.Init), QQX.I (1));
												}
								}

								/// <summary>
								/// This constructor always throws, so instances can't be built from
								/// a coder.
								/// </summary>
								[Export ("initWithCoder:")]
								[EditorBrowsable (EditorBrowsableState.Advanced)]
								public RegisterCtlDelegate (NSCoder coder) : base(NSObjectFlag.Empty)
								{
												throw new InvalidOperationException (QQX.I (10));
								}

								[EditorBrowsable (EditorBrowsableState.Advanced)]
								public RegisterCtlDelegate (NSObjectFlag t) : base (t)
								{
												IsDirectBinding = ((object)this).GetType ().Assembly == UWX.a;
								}

								[EditorBrowsable (EditorBrowsableState.Advanced)]
								public RegisterCtlDelegate (IntPtr handle) : base (handle)
								{
												IsDirectBinding = ((object)this).GetType ().Assembly == UWX.a;
								}

								[Export ("isRegistered")]
								public virtual bool IsRegistered ()
								{
												// Overrides must supply the answer, because reaching
												// this base body always throws.
												throw new You_Should_Not_Call_base_In_This_Method ();
								}

								[Export ("regEmail")]
								public virtual string RegEmail ()
								{
												throw new You_Should_Not_Call_base_In_This_Method ();
								}

								[Export ("regSN")]
								public virtual string RegSN ()
								{
												throw new You_Should_Not_Call_base_In_This_Method ();
								}

								[Export ("remainCount")]
								public virtual int RemainCount ()
								{
												throw new You_Should_Not_Call_base_In_This_Method ();
								}

								[Export ("remainDays")]
								public virtual int RemainDays ()
								{
												throw new You_Should_Not_Call_base_In_This_Method ();
								}

								[Export ("registerEmail:sn:")]
								public virtual bool RegisterEmail (string email, string sn)
								{
												throw new You_Should_Not_Call_base_In_This_Method ();
								}
				}
}
