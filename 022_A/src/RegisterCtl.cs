								/*
								 * Wraps a native registration controller object and exposes its
								 * actions, windows, URLs and flags to managed code. Every member
								 * picks one of two call paths from IsDirectBinding. It uses this
								 * object's Handle when the runtime type is declared in assembly
								 * UWX.a, and otherwise uses base.SuperHandle so a managed subclass
								 * reaches the native superclass. Selector handles are resolved
								 * once into static fields that all instances share. Object-valued
								 * properties keep what they last returned or received in cache
								 * fields, and Dispose overwrites those fields. Every action that
								 * takes a sender rejects null before any native call.
								 */
								using System;
								using System.ComponentModel;

								using MonoMac.AppKit;
								using MonoMac.Foundation;
								using MonoMac.ObjCRuntime;

namespace A
{
	[Register ("RegisterCtl", true)]

	public class RegisterCtl : NSObject
	{
		#region Constructors

		/// <summary>
		/// This constructor always throws, so a controller can't be created from a coder or an
		/// archive.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		[Export ("initWithCoder:")]
		public RegisterCtl (NSCoder coder) : base(NSObjectFlag.Empty)
		{
			throw new InvalidOperationException (QQX.I (10));
		}

		/// <summary>
		/// Builds the native object itself. Base is given NSObjectFlag.Empty, and InitializeHandle
		/// then sets the handle from the init message sent along the path that IsDirectBinding
		/// selects.
		/// </summary>
		[Export ("init")]
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public RegisterCtl () : base(NSObjectFlag.Empty)
		{
			// Only a type declared in the same assembly as UWX.a binds directly. A subclass from
			// another assembly sends init through base.SuperHandle via UWX.Z instead.
			IsDirectBinding = GetType ().Assembly == UWX.a;
			if (IsDirectBinding) {
				InitializeHandle (UWX.I (base.Handle, MonoMac.ObjCRuntime.Selector.Init), QQX.I (1));
			} else {
				InitializeHandle (UWX.Z (base.SuperHandle, MonoMac.ObjCRuntime.Selector.Init), QQX.I (1));
			}
		}

		/// <summary>
		/// Only IsDirectBinding is computed here. No init message is sent, so creating the native
		/// object is left to whoever chains to this constructor.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public RegisterCtl (NSObjectFlag t) : base (t)
		{
			IsDirectBinding = GetType ().Assembly == UWX.a;
		}

		/// <summary>
		/// Wraps an existing native object by its handle. As with the NSObjectFlag constructor, no
		/// init is sent and only IsDirectBinding is set.
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public RegisterCtl (IntPtr handle) : base (handle)
		{
			IsDirectBinding = GetType ().Assembly == UWX.a;
		}
		#endregion

		/// <summary>
		/// Each selector handle is resolved once, when the class is first used, and then reused by
		/// every instance. The field names pair each handle with the member whose Export name
		/// matches it.
		/// </summary>
		static readonly IntPtr selClickBuyURL_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (101));

		static readonly IntPtr selClickCustomerServiceURL_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (126));

		static readonly IntPtr selClickHelpOnlineURL_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (175));

		static readonly IntPtr selClickHomePageURL_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (214));

		static readonly IntPtr selClickProductPageURL_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (249));

		static readonly IntPtr selClickSupportURL_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (290));

		static readonly IntPtr selClickSurveyURL_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (323));

		static readonly IntPtr selDelegate = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (354));

		static readonly IntPtr selFirstWindow = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (371));

		static readonly IntPtr selHelpOnlineURL = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (394));

		static readonly IntPtr selIsForLaunch = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (421));

		static readonly IntPtr selIsRegisting = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (444));

		static readonly IntPtr selJumpCBS = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (467));

		static readonly IntPtr selLaunchWnd = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (482));

		static readonly IntPtr selOpenCustom1URL_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (501));

		static readonly IntPtr selOpenCustom2URL_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (532));

		static readonly IntPtr selOpenCustom3URL_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (563));

		static readonly IntPtr selOpenCustom4URL_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (594));

		static readonly IntPtr selOpenCustom5URL_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (625));

		static readonly IntPtr selRegWnd = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (656));

		static readonly IntPtr selRunModalWindow = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (669));

		/// <summary>
		/// Setters use their own selector fields. Read-write properties such as Delegate,
		/// FirstWindow and IsForlaunch therefore need two fields each.
		/// </summary>
		static readonly IntPtr selSetDelegate_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (698));

		static readonly IntPtr selSetDesplayleftDays_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (723));

		static readonly IntPtr selSetDesplayLetfTimes_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (762));

		static readonly IntPtr selSetFirstWindow_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (803));

		static readonly IntPtr selSetIsForLaunch_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (834));

		static readonly IntPtr selShowAbout_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (865));

		static readonly IntPtr selShowRegister_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (886));

		static readonly IntPtr selShowRegisterSheet_ = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (913));

		static readonly IntPtr selSupportURL = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (950));

		static readonly IntPtr selUpdateState = MonoMac.ObjCRuntime.Selector.GetHandle (QQX.I (971));

		/// <summary>
		/// These four fields hold a managed reference to the last object got or set through
		/// Delegate, FirstWindow, LaunchWnd and RegWnd. That keeps those wrappers reachable for as
		/// long as this controller is.
		/// </summary>
		object delegateCache;
		object firstWindowCache;
		object launchWndCache;
		object regWndCache;

		/// <summary>
		/// Resolved once by class name and reported to NSObject through the ClassHandle override
		/// below.
		/// </summary>
		static readonly IntPtr classHandle = MonoMac.ObjCRuntime.Class.GetHandle (QQX.I (994));
		public override IntPtr ClassHandle { get { return classHandle; } }

		/// <summary>
		/// Forwards the action together with the sender's handle. A null sender throws
		/// ArgumentNullException before any native call, so a caller with no natural sender must
		/// still pass some object.
		/// </summary>
		[Export ("clickBuyURL:")]
		public virtual void ClickBuyURL (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			// A direct binding passes this object's Handle to UWX.bp. A subclass from another
			// assembly passes SuperHandle to UWX.bq, so the native superclass implementation is
			// the one targeted.
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selClickBuyURL_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selClickBuyURL_, sender.Handle);
			}
		}

		/// <summary>
		/// Same null check and two-path dispatch as ClickBuyURL, differing only in the selector
		/// field.
		/// </summary>
		[Export ("clickCustomerServiceURL:")]
		public virtual void ClickCustomerServiceURL (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selClickCustomerServiceURL_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selClickCustomerServiceURL_, sender.Handle);
			}
		}

		[Export ("clickHelpOnlineURL:")]
		public virtual void ClickHelpOnlineURL (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selClickHelpOnlineURL_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selClickHelpOnlineURL_, sender.Handle);
			}
		}

		[Export ("clickHomePageURL:")]
		public virtual void ClickHomePageURL (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selClickHomePageURL_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selClickHomePageURL_, sender.Handle);
			}
		}

		[Export ("clickProductPageURL:")]
		public virtual void ClickProductPageURL (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selClickProductPageURL_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selClickProductPageURL_, sender.Handle);
			}
		}

		[Export ("clickSupportURL:")]
		public virtual void ClickSupportURL (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selClickSupportURL_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selClickSupportURL_, sender.Handle);
			}
		}

		[Export ("clickSurveyURL:")]
		public virtual void ClickSurveyURL (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selClickSurveyURL_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selClickSurveyURL_, sender.Handle);
			}
		}

		/// <summary>
		/// Every read queries the native side afresh and converts the returned handle with
		/// Runtime.GetNSObject. The result is stored in delegateCache, but the cache is never read
		/// back here.
		/// </summary>
		public virtual MonoMac.Foundation.NSObject Delegate {
			[Export ("delegate")]
			get {
				MonoMac.Foundation.NSObject result;
				if (IsDirectBinding) {
					result = MonoMac.ObjCRuntime.Runtime.GetNSObject (UWX.I (base.Handle, selDelegate));
				} else {
					result = MonoMac.ObjCRuntime.Runtime.GetNSObject (UWX.Z (base.SuperHandle, selDelegate));
				}
				delegateCache = result;
				return result;
			}
			[Export ("setDelegate:")]
			set {
				// Null is refused, so the native delegate can't be cleared through this property.
				if (value == null) {
					throw new ArgumentNullException (QQX.I (90));
				}
				if (IsDirectBinding) {
					UWX.bp (base.Handle, selSetDelegate_, value.Handle);
				} else {
					UWX.bq (base.SuperHandle, selSetDelegate_, value.Handle);
				}
				// Stored only after the native call, so if that call throws, the cache keeps its
				// previous object.
				delegateCache = value;
			}
		}

		/// <summary>
		/// Write-only: with no getter, the value sent is never read back in managed code.
		/// </summary>
		public virtual bool DesplayleftDays {
			[Export ("setDesplayleftDays:")]
			set {
				if (IsDirectBinding) {
					UWX.I (base.Handle, selSetDesplayleftDays_, value);
				} else {
					UWX.Z (base.SuperHandle, selSetDesplayleftDays_, value);
				}
			}
		}

		/// <summary>
		/// Same shape as DesplayleftDays: a bool is passed with its setter selector, and there is
		/// no getter.
		/// </summary>
		public virtual bool DesplayLetfTimes {
			[Export ("setDesplayLetfTimes:")]
			set {
				if (IsDirectBinding) {
					UWX.I (base.Handle, selSetDesplayLetfTimes_, value);
				} else {
					UWX.Z (base.SuperHandle, selSetDesplayLetfTimes_, value);
				}
			}
		}

		/// <summary>
		/// Reads are typed through GetNSObject&lt;NSWindow&gt;. The setter, like the Delegate
		/// setter, refuses null and keeps the window in firstWindowCache.
		/// </summary>
		public virtual NSWindow FirstWindow {
			[Export ("firstWindow")]
			get {
				NSWindow result;
				if (IsDirectBinding) {
					result = MonoMac.ObjCRuntime.Runtime.GetNSObject<NSWindow> (UWX.I (base.Handle, selFirstWindow));
				} else {
					result = MonoMac.ObjCRuntime.Runtime.GetNSObject<NSWindow> (UWX.Z (base.SuperHandle, selFirstWindow));
				}
				firstWindowCache = result;
				return result;
			}
			[Export ("setFirstWindow:")]
			set {
				if (value == null) {
					throw new ArgumentNullException (QQX.I (90));
				}
				if (IsDirectBinding) {
					UWX.bp (base.Handle, selSetFirstWindow_, value.Handle);
				} else {
					UWX.bq (base.SuperHandle, selSetFirstWindow_, value.Handle);
				}
				firstWindowCache = value;
			}
		}

		/// <summary>
		/// Each read builds a new managed string from the returned handle with NSString.FromHandle.
		/// Nothing is cached.
		/// </summary>
		public virtual string HelpOnlineURL {
			[Export ("helpOnlineURL")]
			get {
				if (IsDirectBinding) {
					return MonoMac.Foundation.NSString.FromHandle (UWX.I (base.Handle, selHelpOnlineURL));
				}
				return MonoMac.Foundation.NSString.FromHandle (UWX.Z (base.SuperHandle, selHelpOnlineURL));
			}
		}

		/// <summary>
		/// The managed name IsForlaunch differs in case from the exported selectors isForLaunch and
		/// setIsForLaunch:, which are the names native callers use. The getter goes through UWX.DL
		/// or UWX.LL, and the setter through UWX.I or UWX.Z.
		/// </summary>
		public virtual bool IsForlaunch {
			[Export ("isForLaunch")]
			get {
				if (IsDirectBinding) {
					return UWX.DL (base.Handle, selIsForLaunch);
				}
				return UWX.LL (base.SuperHandle, selIsForLaunch);
			}
			[Export ("setIsForLaunch:")]
			set {
				if (IsDirectBinding) {
					UWX.I (base.Handle, selSetIsForLaunch_, value);
				} else {
					UWX.Z (base.SuperHandle, selSetIsForLaunch_, value);
				}
			}
		}

		/// <summary>
		/// Read-only: this class defines no setter selector for the flag.
		/// </summary>
		public virtual bool IsRegisting {
			[Export ("isRegisting")]
			get {
				if (IsDirectBinding) {
					return UWX.DL (base.Handle, selIsRegisting);
				}
				return UWX.LL (base.SuperHandle, selIsRegisting);
			}
		}

		/// <summary>
		/// Takes no argument, so there is no null check and only the selector is passed along the
		/// chosen path.
		/// </summary>
		[Export ("jumpCBS")]
		public virtual void JumpCBS ()
		{
			if (IsDirectBinding) {
				UWX.bm (base.Handle, selJumpCBS);
			} else {
				UWX.bo (base.SuperHandle, selJumpCBS);
			}
		}

		/// <summary>
		/// Read-only, unlike FirstWindow. launchWndCache therefore changes only on reads or in
		/// Dispose.
		/// </summary>
		public virtual MonoMac.AppKit.NSWindow LaunchWnd {
			[Export ("launchWnd")]
			get {
				MonoMac.AppKit.NSWindow result;
				if (IsDirectBinding) {
					result = MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSWindow> (UWX.I (base.Handle, selLaunchWnd));
				} else {
					result = MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSWindow> (UWX.Z (base.SuperHandle, selLaunchWnd));
				}
				launchWndCache = result;
				return result;
			}
		}

		/// <summary>
		/// The five OpenCustomNURL actions share one shape and differ only in selector field. A
		/// null sender throws in each of them.
		/// </summary>
		[Export ("openCustom1URL:")]
		public virtual void OpenCustom1URL (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selOpenCustom1URL_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selOpenCustom1URL_, sender.Handle);
			}
		}

		[Export ("openCustom2URL:")]
		public virtual void OpenCustom2URL (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selOpenCustom2URL_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selOpenCustom2URL_, sender.Handle);
			}
		}

		[Export ("openCustom3URL:")]
		public virtual void OpenCustom3URL (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selOpenCustom3URL_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selOpenCustom3URL_, sender.Handle);
			}
		}

		[Export ("openCustom4URL:")]
		public virtual void OpenCustom4URL (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selOpenCustom4URL_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selOpenCustom4URL_, sender.Handle);
			}
		}

		[Export ("openCustom5URL:")]
		public virtual void OpenCustom5URL (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selOpenCustom5URL_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selOpenCustom5URL_, sender.Handle);
			}
		}

		/// <summary>
		/// Like LaunchWnd, this is read-only, and regWndCache is refreshed on every read.
		/// </summary>
		public virtual MonoMac.AppKit.NSWindow RegWnd {
			[Export ("regWnd")]
			get {
				MonoMac.AppKit.NSWindow result;
				if (IsDirectBinding) {
					result = MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSWindow> (UWX.I (base.Handle, selRegWnd));
				} else {
					result = MonoMac.ObjCRuntime.Runtime.GetNSObject<MonoMac.AppKit.NSWindow> (UWX.Z (base.SuperHandle, selRegWnd));
				}
				regWndCache = result;
				return result;
			}
		}

		/// <summary>
		/// Takes no sender, so it can be called without an object to pass, unlike the show and
		/// click actions.
		/// </summary>
		[Export ("runModalWindow")]
		public virtual void RunModalWindow ()
		{
			if (IsDirectBinding) {
				UWX.bm (base.Handle, selRunModalWindow);
			} else {
				UWX.bo (base.SuperHandle, selRunModalWindow);
			}
		}

		[Export ("showAbout:")]
		public virtual void ShowAbout (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selShowAbout_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selShowAbout_, sender.Handle);
			}
		}
		/// <summary>
		/// ShowRegister and ShowRegisterSheet send different selectors but apply the same rule: the
		/// sender must be non-null.
		/// </summary>
		[Export ("showRegister:")]
		public virtual void ShowRegister (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selShowRegister_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selShowRegister_, sender.Handle);
			}
		}

		[Export ("showRegisterSheet:")]
		public virtual void ShowRegisterSheet (MonoMac.Foundation.NSObject sender)
		{
			if (sender == null) {
				throw new ArgumentNullException (QQX.I (77));
			}
			if (IsDirectBinding) {
				UWX.bp (base.Handle, selShowRegisterSheet_, sender.Handle);
			} else {
				UWX.bq (base.SuperHandle, selShowRegisterSheet_, sender.Handle);
			}
		}

		/// <summary>
		/// Built the same way as HelpOnlineURL: a fresh string on each read and no cache.
		/// </summary>
		public virtual string SupportURL {
			[Export ("supportURL")]
			get {
				if (IsDirectBinding) {
					return MonoMac.Foundation.NSString.FromHandle (UWX.I (base.Handle, selSupportURL));
				}
				return MonoMac.Foundation.NSString.FromHandle (UWX.Z (base.SuperHandle, selSupportURL));
			}
		}

		/// <summary>
		/// No argument and no return value; the native side decides what updating involves.
		/// </summary>
		[Export ("updateState")]
		public virtual void UpdateState ()
		{
			if (IsDirectBinding) {
				UWX.bm (base.Handle, selUpdateState);
			} else {
				UWX.bo (base.SuperHandle, selUpdateState);
			}
		}

		/// <summary>
		/// Runs base.Dispose first and then, depending on the handle test, overwrites all four
		/// cache fields with PQX.I, replacing the references they held.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);
			// The test reads Handle after base.Dispose has run, so it sees the handle state that
			// disposal left behind.
			if (OQX.I (base.Handle, IntPtr.Zero)) {
				delegateCache = PQX.I;
				firstWindowCache = PQX.I;
				launchWndCache = PQX.I;
				regWndCache = PQX.I;
			}
		}
	}
}
