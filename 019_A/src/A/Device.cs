/*
 * Models a connected mobile device and file-like access to items on it. HSP holds plain state
 * fields, and ZSP exposes them as properties over a QT state object. GSP takes its identity from a
 * TOB connection and keeps most properties in a YSP string-keyed bag, under keys read from the KTP
 * string table. KSP and FSP wrap a CXP item as read-only metadata plus stream access. The static
 * classes forward calls to sessions and targets, and KTP decrypts an embedded resource once and
 * then serves length-prefixed UTF-16 strings by byte offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using ZALRELIN.Device;

namespace A;

/// <summary>
/// Plain mutable record. Its fields are the backing storage for ZSP's properties and carry no logic
/// of their own.
/// </summary>
public class HSP : NKQ
{
	public int I;

	public string a;

	public DateTime b;

	public TimeSpan c;

	public CIP d;

	public int Z;

	public string f;

	public bool g;
}

/// <summary>
/// Each property reads or writes one field of the QT state object, so ZSP keeps no data itself.
/// TState must derive from HSP and have a parameterless constructor.
/// </summary>
public abstract class ZSP<TState> : XKQ<TState>, FIP, IKQ, NJP, WRN where TState : HSP, new()
{
	public int NL
	{
		get
		{
			return QT.I;
		}
		set
		{
			QT.I = value;
		}
	}

	public string CM
	{
		get
		{
			return QT.a;
		}
		set
		{
			QT.a = value;
		}
	}

	public DateTime WJ
	{
		get
		{
			return QT.b;
		}
		set
		{
			QT.b = value;
		}
	}

	public TimeSpan FN
	{
		get
		{
			return QT.c;
		}
		set
		{
			QT.c = value;
		}
	}

	public CIP FT
	{
		get
		{
			return QT.d;
		}
		set
		{
			QT.d = value;
		}
	}

	public int BJ
	{
		get
		{
			return QT.Z;
		}
		set
		{
			QT.Z = value;
		}
	}

	/// <summary>
	/// GB and PJ are virtual, so subclasses can intercept them. The others always go straight to
	/// QT.
	/// </summary>
	public virtual string GB
	{
		get
		{
			return QT.f;
		}
		set
		{
			QT.f = value;
		}
	}

	public virtual bool PJ
	{
		get
		{
			return QT.g;
		}
		set
		{
			QT.g = value;
		}
	}

	public abstract XJN LL(SyncItemCompletedHandler handler, object state);
}

public class GSP : OXP, HIN
{
	/// <summary>
	/// Connection this device was built from; it may be null. Several setters mirror their values
	/// into it, so the device and the connection stay in step.
	/// </summary>
	protected TOB h;

	/// <summary>
	/// Captured at construction. NL returns it only when h is null, which happens only when the
	/// constructor got a null connection.
	/// </summary>
	private string deviceId;

	private Version imageVersion = new Version();

	/// <summary>
	/// Property bag behind most public properties. Values are read back through TU, HU and ZU, and
	/// the bag is exposed read-only through BH.
	/// </summary>
	protected YSP p = new YSP();

	/// <summary>
	/// Defaults to 0. The Model setter strips prefixes only when this equals HOB.Phone.
	/// </summary>
	private HOB platform = 0;

	private Size screenSize = default(Size);

	private string storedName;

	private EIN syncState = 0;

	private int syncVersion = 0;

	private string osVersion = string.Empty;

	private string batteryChargingState;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private bool hasRoot = false;

	private SyncCompletedHandler syncCompleted;

	private EventHandler customNameChanged;

	private NXP notified;

	/// <summary>
	/// NS runs before any connection values are copied, so an override sees h set but the bag still
	/// empty. The -= before += keeps the handler from being subscribed twice to the same
	/// connection.
	/// </summary>
	public GSP(TOB connection)
	{
		h = connection;
		NS();
		if (connection != null)
		{
			deviceId = connection.NL;
			connection.XH -= OnConnectionChanged;
			connection.XH += OnConnectionChanged;
			QH(connection);
		}
	}

	/// <summary>
	/// Refreshes Model and the stored name from the connection. NY is filled only when it is still
	/// empty, so an earlier product code wins. Model then loses a leading Brand and then a leading
	/// Manufacturer, compared without case: Model "Acme X1" with Brand "acme" becomes "X1".
	/// </summary>
	private void OnConnectionChanged(object sender, EventArgs e)
	{
		if (!string.IsNullOrEmpty(h.MY))
		{
			Model = h.MY;
		}
		if (!string.IsNullOrEmpty(h.XY))
		{
			storedName = h.XY;
		}
		if (string.IsNullOrEmpty(NY))
		{
			NY = h.NY;
		}
		string text = Model;
		if (!string.IsNullOrEmpty(text))
		{
			string brand = Brand;
			if (!string.IsNullOrEmpty(brand) && text.StartsWith(brand, StringComparison.CurrentCultureIgnoreCase))
			{
				text = text.Substring(brand.Length).Trim();
			}
			string manufacturer = Manufacturer;
			if (!string.IsNullOrEmpty(manufacturer) && text.StartsWith(manufacturer, StringComparison.CurrentCultureIgnoreCase))
			{
				text = text.Substring(manufacturer.Length).Trim();
			}
			Model = text;
		}
	}

	/// <summary>
	/// Empty hook, called from the constructor before the connection is read.
	/// </summary>
	protected virtual void NS()
	{
	}

	/// <summary>
	/// Copies only non-empty connection values. PH is copied only when it is not the default HOB.
	/// NY and SerialNumber are copied only when still empty, so values set by NS or a previous call
	/// are kept.
	/// </summary>
	public virtual void QH(TOB connection)
	{
		if (!string.IsNullOrEmpty(connection.RY))
		{
			Manufacturer = connection.RY;
		}
		if (!string.IsNullOrEmpty(connection.IY))
		{
			Brand = connection.IY;
		}
		if (!string.IsNullOrEmpty(connection.MY))
		{
			Model = connection.MY;
		}
		if (connection.PH != default(HOB))
		{
			PH = connection.PH;
		}
		if (string.IsNullOrEmpty(NY))
		{
			NY = connection.NY;
		}
		if (string.IsNullOrEmpty(SerialNumber))
		{
			if (!string.IsNullOrEmpty(connection.PY))
			{
				SerialNumber = connection.PY;
			}
		}
		if (!string.IsNullOrEmpty(connection.XY))
		{
			storedName = connection.XY;
		}
		// Same case-insensitive prefix stripping as OnConnectionChanged. Assigning Model also
		// writes the result back to the connection's MY.
		string text = Model;
		if (!string.IsNullOrEmpty(text))
		{
			string brand = Brand;
			if (!string.IsNullOrEmpty(brand) && text.StartsWith(brand, StringComparison.CurrentCultureIgnoreCase))
			{
				text = text.Substring(brand.Length).Trim();
			}
			string manufacturer = Manufacturer;
			if (!string.IsNullOrEmpty(manufacturer) && text.StartsWith(manufacturer, StringComparison.CurrentCultureIgnoreCase))
			{
				text = text.Substring(manufacturer.Length).Trim();
			}
			Model = text;
		}
	}

	/// <summary>
	/// Base version starts nothing and returns null; callers must handle a null operation.
	/// </summary>
	public virtual XJN I(SyncCompletedHandler handler, object state)
	{
		return null;
	}

	/// <summary>
	/// Copies the delegate to a local first, so a handler removed on another thread between the
	/// check and the call cannot cause a NullReferenceException. LU and WU use the same pattern.
	/// </summary>
	protected virtual void DU(SyncCompletedEventArgs args)
	{
		SyncCompletedHandler syncCompletedHandler = syncCompleted;
		syncCompletedHandler?.Invoke(this, args);
	}

	protected virtual void LU(EventArgs args)
	{
		EventHandler eventHandler = customNameChanged;
		eventHandler?.Invoke(this, args);
	}

	protected virtual void WU(IXP args)
	{
		NXP handler = notified;
		handler?.Invoke(this, args);
	}

	/// <summary>
	/// Exposes the bag through the XXP interface, which YSP implements with lookups only.
	/// </summary>
	public XXP BH
	{
		get
		{
			return p;
		}
	}

	public virtual string SerialNumber
	{
		get
		{
			// TU casts the stored value, so a non-string stored under this key would throw
			// InvalidCastException.
			return TU(KTP.I(1), string.Empty);
		}
		set
		{
			p[KTP.I(1)] = value;
		}
	}

	public string NL
	{
		get
		{
			if (h != null)
			{
				return h.NL;
			}
			return deviceId;
		}
	}

	/// <summary>
	/// Precedence is CustomName, then the connection's VQ whenever connected, then a name built
	/// from Model, Brand, Manufacturer and NY. Example with no connection: Model "Acme X1", Brand
	/// "Acme", Manufacturer "Acme Corp" gives text3 "X1", then "Acme Corp", the KTP.I(26) separator
	/// and "X1".
	/// </summary>
	public virtual string DisplayName
	{
		get
		{
			string text = CustomName;
			if (!string.IsNullOrEmpty(text))
			{
				return text;
			}
			// Holds the CustomName value, which is empty here. With no Model the result is this
			// empty value, plus the product-code suffix when NY is set.
			string text2 = text;
			if (h != null)
			{
				return h.VQ;
			}
			string text3 = Model;
			string brand = Brand;
			string manufacturer = Manufacturer;
			string productCode = NY;
			if (!string.IsNullOrEmpty(text3))
			{
				// Only one prefix is removed here, and the compare uses the current culture with
				// case.
				if (!string.IsNullOrEmpty(brand) && text3.StartsWith(brand))
				{
					text3 = text3.Substring(brand.Length).Trim();
				}
				else if (!string.IsNullOrEmpty(manufacturer) && text3.StartsWith(manufacturer))
				{
					text3 = text3.Substring(manufacturer.Length).Trim();
				}
			}
			if (!string.IsNullOrEmpty(text3))
			{
				if (!string.IsNullOrEmpty(manufacturer) && !text3.StartsWith(manufacturer, StringComparison.CurrentCultureIgnoreCase))
				{
					text2 = manufacturer + KTP.I(26) + text3;
				}
				else if (!string.IsNullOrEmpty(brand) && !text3.StartsWith(brand, StringComparison.CurrentCultureIgnoreCase))
				{
					text2 = brand + KTP.I(26) + text3;
				}
				else
				{
					text2 = text3;
				}
			}
			// Appends NY between the KTP.I(29) and KTP.I(32) strings, unless the trimmed model
			// already starts with it.
			if (!string.IsNullOrEmpty(productCode) && (text3 == null || !text3.StartsWith(productCode)))
			{
				text2 = text2 + KTP.I(29) + productCode + KTP.I(32);
			}
			return text2;
		}
	}

	/// <summary>
	/// Reads the saved name keyed by IMEI first, then by NL, and falls back to the name reported by
	/// the connection. The setter does nothing when the value equals the current CustomName.
	/// Otherwise it saves under NL, and also under IMEI when that differs, pushes the value to the
	/// connection and raises the name-changed event.
	/// </summary>
	internal string a_
	{
		get
		{
			string text = string.Empty;
			if (!string.IsNullOrEmpty(IMEI))
			{
				text = ConfigurationFile.Default.UnknownDevices.GetDevice(IMEI);
			}
			if (!string.IsNullOrEmpty(NL) && string.IsNullOrEmpty(text))
			{
				text = ConfigurationFile.Default.UnknownDevices.GetDevice(NL);
			}
			if (string.IsNullOrEmpty(text))
			{
				text = storedName;
			}
			return text;
		}
		set
		{
			if (value != CustomName)
			{
				if (!string.IsNullOrEmpty(NL))
				{
					ConfigurationFile.Default.UnknownDevices.SetDevice(NL, value);
				}
				if (NL != IMEI && !string.IsNullOrEmpty(IMEI))
				{
					ConfigurationFile.Default.UnknownDevices.SetDevice(IMEI, value);
				}
				if (h != null)
				{
					h.XY = value;
				}
				LU(EventArgs.Empty);
			}
		}
	}

	/// <summary>
	/// Virtual entry point that simply routes through a_, so overrides can change lookup or
	/// storage.
	/// </summary>
	public virtual string CustomName
	{
		get
		{
			return a_;
		}
		set
		{
			a_ = value;
		}
	}

	/// <summary>
	/// The setter mirrors into the connection's RY. Brand does the same with IY.
	/// </summary>
	public string Manufacturer
	{
		get
		{
			return TU(KTP.I(35), string.Empty);
		}
		set
		{
			p[KTP.I(35)] = value;
			if (h != null)
			{
				h.RY = value;
			}
		}
	}

	public string Brand
	{
		get
		{
			return TU(KTP.I(60), string.Empty);
		}
		set
		{
			p[KTP.I(60)] = value;
			if (h != null)
			{
				h.IY = value;
			}
		}
	}

	/// <summary>
	/// On the Phone platform the setter removes a leading Brand, or else a leading Manufacturer,
	/// with a case-sensitive compare. The value stored is what the connection receives as MY.
	/// </summary>
	public string Model
	{
		get
		{
			return TU(KTP.I(71), string.Empty);
		}
		set
		{
			string text = value;
			if (platform == HOB.Phone)
			{
				string brand = Brand;
				string manufacturer = Manufacturer;
				if (!string.IsNullOrEmpty(text))
				{
					if (text.StartsWith(brand))
					{
						text = text.Substring(brand.Length).Trim();
					}
					else if (text.StartsWith(manufacturer))
					{
						text = text.Substring(manufacturer.Length).Trim();
					}
				}
			}
			p[KTP.I(71)] = text;
			if (h != null)
			{
				h.MY = text;
			}
		}
	}

	public string NY
	{
		get
		{
			return TU(KTP.I(82), string.Empty);
		}
		set
		{
			p[KTP.I(82)] = value;
		}
	}

	public string Carrier
	{
		get
		{
			return TU(KTP.I(93), string.Empty);
		}
		set
		{
			p[KTP.I(93)] = value;
		}
	}

	public string PhoneNumber
	{
		get
		{
			return TU(KTP.I(108), string.Empty);
		}
		set
		{
			p[KTP.I(108)] = value;
		}
	}

	public string IMEI
	{
		get
		{
			return TU(KTP.I(131), string.Empty);
		}
		set
		{
			p[KTP.I(131)] = value;
		}
	}

	public string IMSI
	{
		get
		{
			return TU(KTP.I(140), string.Empty);
		}
		set
		{
			p[KTP.I(140)] = value;
		}
	}

	public string WiFiAddress
	{
		get
		{
			return TU(KTP.I(149), string.Empty);
		}
		set
		{
			p[KTP.I(149)] = value;
		}
	}

	public HOB PH
	{
		get
		{
			return platform;
		}
		set
		{
			platform = value;
		}
	}

	/// <summary>
	/// Kept both in a field and in the bag. The getter reads the field, so bag-only edits are not
	/// seen here.
	/// </summary>
	public string OSVersion
	{
		get
		{
			return osVersion;
		}
		set
		{
			osVersion = value;
			p[KTP.I(172)] = value;
		}
	}

	public Version VH
	{
		get
		{
			return imageVersion;
		}
		protected set
		{
			imageVersion = value;
		}
	}

	public string FirmwareVersion
	{
		get
		{
			return TU(KTP.I(191), string.Empty);
		}
		set
		{
			p[KTP.I(191)] = value;
		}
	}

	/// <summary>
	/// Also stores a text form in the bag, using the KTP.I(243) format with Width then Height and
	/// invariant number formatting, so it does not depend on the user's locale.
	/// </summary>
	public Size ScreenSize
	{
		get
		{
			return screenSize;
		}
		set
		{
			screenSize = value;
			p[KTP.I(222)] = string.Format(NumberFormatInfo.InvariantInfo, KTP.I(243), new object[]
			{
				value.Width,
				value.Height
			});
		}
	}

	public string Bootloader
	{
		get
		{
			return TU(KTP.I(258), string.Empty);
		}
		set
		{
			p[KTP.I(258)] = value;
		}
	}

	public string Baseband
	{
		get
		{
			return TU(KTP.I(279), string.Empty);
		}
		set
		{
			p[KTP.I(279)] = value;
		}
	}

	public string BatteryLevel
	{
		get
		{
			return TU(KTP.I(296), string.Empty);
		}
		set
		{
			p[KTP.I(296)] = value;
		}
	}

	public MXP BatteryStatus
	{
		get
		{
			// Missing key yields 0 cast to MXP.
			return (MXP)ZU(KTP.I(321), 0);
		}
		set
		{
			p[KTP.I(321)] = value;
		}
	}

	/// <summary>
	/// Held only in a field, so unlike the bag-backed properties it is not visible through BH. PH,
	/// HasRoot, SyncState and SyncVersion are stored the same way.
	/// </summary>
	public string AU
	{
		get
		{
			return batteryChargingState;
		}
		set
		{
			batteryChargingState = value;
		}
	}

	public string Language
	{
		get
		{
			return TU(KTP.I(348), string.Empty);
		}
		set
		{
			p[KTP.I(348)] = value;
		}
	}

	public string TimeZone
	{
		get
		{
			return TU(KTP.I(365), string.Empty);
		}
		set
		{
			p[KTP.I(365)] = value;
		}
	}

	public bool HasRoot
	{
		get
		{
			return hasRoot;
		}
		set
		{
			hasRoot = value;
		}
	}

	public string Country
	{
		get
		{
			return TU(KTP.I(382), string.Empty);
		}
		set
		{
			p[KTP.I(382)] = value;
		}
	}

	public bool JU(string key, out object value)
	{
		return p.TryGetValue(key, out value);
	}

	/// <summary>
	/// Returns defaultValue only when the key is absent. A key stored with null returns null, and a
	/// value of another type throws InvalidCastException.
	/// </summary>
	public string TU(string key, string defaultValue)
	{
		if (!p.TryGetValue(key, out var value))
		{
			value = defaultValue;
		}
		return (string)value;
	}

	/// <summary>
	/// Unboxes the stored value to bool. A stored null throws NullReferenceException, and another
	/// type throws InvalidCastException.
	/// </summary>
	public bool HU(string key, bool defaultValue)
	{
		if (!p.TryGetValue(key, out var value))
		{
			value = defaultValue;
		}
		return (bool)value;
	}

	/// <summary>
	/// Unboxes the stored value to int, with the same failure cases as HU.
	/// </summary>
	public int ZU(string key, int defaultValue)
	{
		if (!p.TryGetValue(key, out var value))
		{
			value = defaultValue;
		}
		return (int)value;
	}

	public EIN SyncState
	{
		get
		{
			return syncState;
		}
		set
		{
			syncState = value;
		}
	}

	public int SyncVersion
	{
		get
		{
			return syncVersion;
		}
		set
		{
			syncVersion = value;
		}
	}

	public KIN DL
	{
		get
		{
			return KIN.MobileDevice;
		}
	}

	/// <summary>
	/// Lock-free add and remove: read the current delegate, build the combined one, and swap it in
	/// only if the field is still unchanged, retrying otherwise. XH and NH repeat this pattern.
	/// </summary>
	public event SyncCompletedHandler SH
	{
		add
		{
			SyncCompletedHandler syncCompletedHandler = syncCompleted;
			SyncCompletedHandler syncCompletedHandler2;
			do
			{
				syncCompletedHandler2 = syncCompletedHandler;
				syncCompletedHandler = Interlocked.CompareExchange(ref syncCompleted, (SyncCompletedHandler)Delegate.Combine(syncCompletedHandler2, value), syncCompletedHandler);
			}
			while (syncCompletedHandler != syncCompletedHandler2);
		}
		remove
		{
			SyncCompletedHandler syncCompletedHandler = syncCompleted;
			SyncCompletedHandler syncCompletedHandler2;
			do
			{
				syncCompletedHandler2 = syncCompletedHandler;
				syncCompletedHandler = Interlocked.CompareExchange(ref syncCompleted, (SyncCompletedHandler)Delegate.Remove(syncCompletedHandler2, value), syncCompletedHandler);
			}
			while (syncCompletedHandler != syncCompletedHandler2);
		}
	}

	/// <summary>
	/// Backs customNameChanged, which LU raises from the CustomName setter.
	/// </summary>
	public event EventHandler XH
	{
		add
		{
			EventHandler eventHandler = customNameChanged;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				eventHandler = Interlocked.CompareExchange(ref customNameChanged, (EventHandler)Delegate.Combine(eventHandler2, value), eventHandler);
			}
			while (eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler eventHandler = customNameChanged;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				eventHandler = Interlocked.CompareExchange(ref customNameChanged, (EventHandler)Delegate.Remove(eventHandler2, value), eventHandler);
			}
			while (eventHandler != eventHandler2);
		}
	}

	public event NXP NH
	{
		add
		{
			NXP handler = notified;
			NXP previous;
			do
			{
				previous = handler;
				handler = Interlocked.CompareExchange(ref notified, (NXP)Delegate.Combine(previous, value), handler);
			}
			while (handler != previous);
		}
		remove
		{
			NXP handler = notified;
			NXP previous;
			do
			{
				previous = handler;
				handler = Interlocked.CompareExchange(ref notified, (NXP)Delegate.Remove(previous, value), handler);
			}
			while (handler != previous);
		}
	}
}

/// <summary>
/// Dictionary with default case-sensitive string keys. Its explicit XXP members expose keys,
/// values, contains checks, TryGetValue and a get-only indexer.
/// </summary>
public class YSP : Dictionary<string, object>, XXP, ICollection, IEnumerable
{
	public YSP()
	{
	}

	public YSP(Dictionary<string, object> values) : base(values)
	{
	}

	/// <summary>
	/// Hides the base generic enumerator. The cast works because Dictionary's enumerator implements
	/// IDictionaryEnumerator, at the cost of boxing it.
	/// </summary>
	public IDictionaryEnumerator GetEnumerator()
	{
		return (IDictionaryEnumerator)base.GetEnumerator();
	}

	ICollection XXP.Keys
	{
		get
		{
			return Keys;
		}
	}

	ICollection XXP.Values
	{
		get
		{
			return Values;
		}
	}

	bool XXP.BL(string key)
	{
		return ContainsKey(key);
	}

	bool XXP.VL(object value)
	{
		return ContainsValue(value);
	}

	bool XXP.OL(string key, out object value)
	{
		return TryGetValue(key, out value);
	}

	object XXP.this[string key]
	{
		get
		{
			// Base indexer, so a missing key throws KeyNotFoundException.
			return this[key];
		}
	}
}

/// <summary>
/// Adapters. YMP overloads forward to its VW session. The bool variants pass a null handler and
/// treat a null operation as failure, returning VB() otherwise.
/// </summary>
[YYN]
public static class ESP
{
	[Obsolete]
	[YYN]
	public static bool I(YMP source)
	{
		return ESP.I(source.VW);
	}

	[Obsolete]
	[YYN]
	public static XJN I(YMP source, SyncCompletedHandler handler, object state)
	{
		return ESP.I(source.VW, handler, state);
	}

	[YYN]
	[Obsolete]
	public static void cq(YMP source)
	{
		source.VW.SW();
	}

	[YYN]
	[Obsolete]
	public static bool Z(YMP source)
	{
		return ESP.Z(source.VW);
	}

	[Obsolete]
	[YYN]
	public static bool DL(YMP source)
	{
		return ESP.DL(source.VW);
	}

	[YYN]
	[Obsolete]
	public static bool I(YMP source, UOB option)
	{
		return source.VW.WW(option, null, OHP.I).VB();
	}

	[YYN]
	[Obsolete]
	public static CUQ cr(YMP source)
	{
		return source.VW.LL();
	}

	[Obsolete]
	[YYN]
	public static bool I(RUQ session)
	{
		// Passes IntPtr.Zero and SDB.I through to FL with the FUQ.LL selector.
		XJN result = session.FL(FUQ.LL, IntPtr.Zero, SDB.I, null, OHP.I);
		return result != null && result.VB();
	}

	[YYN]
	public static XJN I(RUQ session, SyncCompletedHandler handler, object state)
	{
		return session.FL(FUQ.LL, IntPtr.Zero, SDB.I, handler, state);
	}

	[YYN]
	[Obsolete]
	public static bool Z(RUQ session)
	{
		XJN result = session.LW(null, OHP.I);
		return result != null && result.VB();
	}

	[Obsolete]
	[YYN]
	public static bool DL(RUQ session)
	{
		XJN result = session.QW(LDB.I, null, OHP.I);
		return result != null && result.VB();
	}
}

/// <summary>
/// Read-only file view of a CXP item. When built with buffered true, the first eligible open is
/// cached as an ADN that later opens read from.
/// </summary>
public class KSP : KDN, IDisposable, YUX, EUX, KUX
{
	private CXP item;

	private bool buffered;

	private ADN cachedStream;

	private readonly object syncRoot = new object();

	public KSP(CXP item, bool buffered = false)
	{
		this.item = item;
		this.buffered = buffered;
	}

	/// <summary>
	/// The finalizer and Dispose both route to EL; SuppressFinalize stops a second run after an
	/// explicit Dispose.
	/// </summary>
	~KSP()
	{
		EL(false);
	}

	public void Dispose()
	{
		EL(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Disposes any cached stream whether or not disposing is true.
	/// </summary>
	protected virtual void EL(bool disposing)
	{
		ADN stream = cachedStream;
		if (stream != null)
		{
			// Puts SHP.I into the field before disposing, so the field no longer refers to the
			// disposed stream.
			cachedStream = SHP.I;
			((WCX)stream).Dispose();
		}
	}

	public string XL
	{
		get
		{
			return this.item.AL;
		}
	}

	public string Z
	{
		get
		{
			return this.item.TL;
		}
	}

	public string DL
	{
		get
		{
			return this.item.HL;
		}
	}

	public long JL
	{
		get
		{
			return ((FXP)this.item).WW;
		}
	}

	public string I
	{
		get
		{
			return this.item.ZL;
		}
	}

	public DateTime LL
	{
		get
		{
			return ((FXP)this.item).QW;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public DateTime WL
	{
		get
		{
			return ((FXP)this.item).BW;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Uses BW unless it is DateTime.MinValue, in which case QW is returned instead. FSP repeats
	/// this.
	/// </summary>
	public DateTime QL
	{
		get
		{
			DateTime time = ((FXP)this.item).BW;
			bool flag = time == DateTime.MinValue;
			if (flag)
			{
				time = ((FXP)this.item).QW;
			}
			return time;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public FileAttributes BL
	{
		get
		{
			return FileAttributes.Normal;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// True only for a non-null item whose WY is PublicVFS or UsersGroup.
	/// </summary>
	public bool SL
	{
		get
		{
			return this.item != null && (((IKQ)this.item).WY == RKQ.PublicVFS || ((IKQ)this.item).WY == RKQ.UsersGroup);
		}
	}

	public bool VL
	{
		get
		{
			return true;
		}
	}

	/// <summary>
	/// Runs under syncRoot, so concurrent first opens create at most one cache. Unbuffered
	/// instances return a fresh raw read stream on each call. Buffered instances skip caching when
	/// options include WriteThrough or SequentialScan. Otherwise the raw stream is wrapped via
	/// LDN.IW in an ADN and kept. Once cached, every later call reads from it whatever its options.
	/// </summary>
	public Stream HL(FileOptions options)
	{
		Stream result;
		lock (syncRoot)
		{
			ADN current = this.cachedStream;
			bool flag2 = current == null;
			if (flag2)
			{
				Stream stream = this.item.YL(AKN.Read, options);
				bool flag3 = !this.buffered;
				if (flag3)
				{
					result = stream;
				}
				else
				{
					bool flag4 = (options & (FileOptions.WriteThrough | FileOptions.SequentialScan)) > FileOptions.None;
					if (flag4)
					{
						result = stream;
					}
					else
					{
						this.cachedStream = (current = new ADN(LDN.IW(stream, options), true));
						result = current.HL(options);
					}
				}
			}
			else
			{
				result = current.HL(options);
			}
		}
		return result;
	}

	public void NL()
	{
	}

	/// <summary>
	/// Calls FG on the item, then starts LL with no handler and discards the returned operation.
	/// FSP.IL does the same.
	/// </summary>
	public void IL()
	{
		((IKQ)this.item).FG();
		XJN result = ((WRN)this.item).LL(null, OHP.I);
	}

	public DDN PL
	{
		get
		{
			return PCX.h;
		}
	}
}

/// <summary>
/// Unbuffered counterpart of KSP. It has the same metadata mapping, but every open goes straight to
/// the item with the requested access.
/// </summary>
public class FSP : GDN, GUX, YUX, KUX, FUX, TUX, UUX, EUX, KDN, HUX, ZUX
{
	private CXP item;

	public FSP(CXP item)
	{
		this.item = item;
	}

	public string XL
	{
		get
		{
			return this.item.AL;
		}
	}

	public string Z
	{
		get
		{
			return this.item.TL;
		}
	}

	public string DL
	{
		get
		{
			return this.item.HL;
		}
	}

	public long JL
	{
		get
		{
			return ((FXP)this.item).WW;
		}
	}

	public string I
	{
		get
		{
			return this.item.ZL;
		}
	}

	public DateTime LL
	{
		get
		{
			return ((FXP)this.item).QW;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public DateTime WL
	{
		get
		{
			return ((FXP)this.item).BW;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public DateTime QL
	{
		get
		{
			DateTime time = ((FXP)this.item).BW;
			bool flag = time == DateTime.MinValue;
			if (flag)
			{
				time = ((FXP)this.item).QW;
			}
			return time;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public FileAttributes BL
	{
		get
		{
			return FileAttributes.Normal;
		}
		set
		{
			throw new NotSupportedException();
		}
	}

	public bool SL
	{
		get
		{
			return this.item != null && (((IKQ)this.item).WY == RKQ.PublicVFS || ((IKQ)this.item).WY == RKQ.UsersGroup);
		}
	}

	public bool VL
	{
		get
		{
			return true;
		}
	}

	public CUX OL
	{
		get
		{
			return CUX.ExistingStream;
		}
	}

	public bool AL
	{
		get
		{
			return false;
		}
	}

	NUX UUX.TL
	{
		get
		{
			return null;
		}
	}

	public AUX TL
	{
		get
		{
			return null;
		}
	}

	public void NL()
	{
	}

	public DDN PL
	{
		get
		{
			return PCX.h;
		}
	}

	public void IL()
	{
		((IKQ)this.item).FG();
		XJN result = ((WRN)this.item).LL(null, OHP.I);
	}

	/// <summary>
	/// Opens with AKN.LL access, while HL opens with AKN.Read.
	/// </summary>
	public Stream ZL(FileOptions options)
	{
		return this.item.YL(AKN.LL, options);
	}

	public Stream HL(FileOptions options)
	{
		return this.item.YL(AKN.Read, options);
	}

	public Stream GL(AKN access, FileOptions options)
	{
		return this.item.YL(access, options);
	}

	/// <summary>
	/// Opens the destination through SDN.DL, then reads this item sequentially into it with QDN.I.
	/// Both streams are disposed by the using blocks, the source first.
	/// </summary>
	public void YL(GUX other, bool overwrite)
	{
		using (Stream stream = SDN.DL((GDN)other))
		{
			using (Stream stream2 = this.HL(FileOptions.SequentialScan))
			{
				QDN.I(stream2, stream);
			}
		}
	}

	public void FL(GUX other)
	{
		throw new NotSupportedException();
	}
}

[YYN]
public static class CSP
{
	/// <summary>
	/// Wraps the caller's stream in YDN before handing it to the target.
	/// </summary>
	[YYN]
	public static XJN I(JNP target, Stream stream, Size size, SyncCompletedHandler handler, object state)
	{
		return target.FL(new YDN(stream), size, handler, state);
	}
}

[YYN]
public static class USP
{
	/// <summary>
	/// Builds a lookup from the filter's JW extensions, each normalized by EKN.Z. Dictionary.Add
	/// throws ArgumentException if two extensions normalize to the same key.
	/// </summary>
	[YYN]
	public static IDictionary<string, bool> I(XNP filter)
	{
		Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
		string[] extensions = filter.JW;
		int i = 0;
		while (i < extensions.Length)
		{
			string key = extensions[i];
			dictionary.Add(EKN.Z(key), true);
			i++;
		}
		return dictionary;
	}

	/// <summary>
	/// Keeps paths whose extension, with leading dots removed and lowered in the current culture,
	/// is a key of the filter lookup. Input order is preserved. Example: "a/Photo.JPG" gives "jpg"
	/// and matches only if EKN.Z produced "jpg".
	/// </summary>
	[YYN]
	public static ICollection<string> I(XNP filter, ICollection<string> paths)
	{
		List<string> list = new List<string>();
		IDictionary<string, bool> dictionary = USP.I(filter);
		foreach (string text in paths)
		{
			string text2 = NKN.QL(text).TrimStart('.').ToLower();
			bool flag = dictionary.ContainsKey(text2);
			if (flag)
			{
				list.Add(text);
			}
		}
		return list;
	}
}

[YYN]
public static class DXP
{
	/// <summary>
	/// Returns the first entry whose Category is Library, or null. Each element is cast to RAP, so
	/// another type throws InvalidCastException.
	/// </summary>
	[YYN]
	public static RAP I(MAP collection)
	{
		foreach (object obj in collection)
		{
			RAP entry = (RAP)obj;
			bool flag = ((JNP)entry).Category == HNP.Library;
			if (flag)
			{
				return entry;
			}
		}
		return null;
	}

	/// <summary>
	/// object.Equals compares NL with id, so null ids match null NL values.
	/// </summary>
	[YYN]
	public static RAP I(MAP collection, object id)
	{
		foreach (object obj in collection)
		{
			RAP entry = (RAP)obj;
			bool flag = object.Equals(((RJP)entry).NL, id);
			if (flag)
			{
				return entry;
			}
		}
		return null;
	}
}

[YYN]
public static class LXP
{
	/// <summary>
	/// Returns whichever of BA, QA and NQ has the largest Z, skipping nulls, and returns null when
	/// all three are null. Ties go to the later one: with BA.Z 5 and QA.Z 5, BA fails the strict
	/// &gt; test and QA is returned.
	/// </summary>
	[YYN]
	public static JTP I(MTP source)
	{
		JTP first = source.BA;
		JTP second = source.QA;
		JTP third = source.NQ;
		bool flag = first != null;
		if (flag)
		{
			bool flag2 = second == null || first.Z > second.Z;
			if (flag2)
			{
				bool flag3 = third == null || first.Z > third.Z;
				if (flag3)
				{
					return first;
				}
			}
		}
		bool flag4 = second != null;
		if (flag4)
		{
			bool flag5 = third == null || second.Z > third.Z;
			if (flag5)
			{
				return second;
			}
		}
		return third;
	}

	/// <summary>
	/// WL of that latest entry, or an empty string when none exists.
	/// </summary>
	[YYN]
	public static string cs(MTP source)
	{
		JTP latest = LXP.I(source);
		bool flag = latest != null;
		string result;
		if (flag)
		{
			result = latest.WL;
		}
		else
		{
			result = string.Empty;
		}
		return result;
	}
}

/// <summary>
/// String table. The static constructor runs once, loading an embedded resource whose name is
/// stored Base64-encoded and decrypting it into z. Every KTP.I call reads from that array.
/// </summary>
internal class KTP
{
	static KTP()
	{
		bool flag = KTP.z == null;
		if (flag)
		{
			string resourceName = "TW9iaWxlRGV2aWNlJA==";
			byte[] bytes = Convert.FromBase64String(resourceName);
			resourceName = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
			Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
			KTP.z = Microsoft.WindowsMobile.PocketOutlook.DeviceManagement.Internal.EncryptDecrypt.DecryptData(97L, manifestResourceStream);
		}
	}

	/// <summary>
	/// Reads a big-endian length prefix at offset. A clear top bit means a one-byte length of 0 to
	/// 127. A top pair of 10 means a 14-bit length in two bytes: 0x81 0x00 gives 256. A top pair of
	/// 11 means a 30-bit length in four bytes. The length counts bytes, decoded as UTF-16LE, so 6
	/// bytes give 3 characters.
	/// </summary>
	internal static string I(int offset)
	{
		int length = 0;
		bool flag = (KTP.z[offset] & 128) == 0;
		if (flag)
		{
			length = (int)KTP.z[offset];
			offset++;
		}
		else
		{
			bool flag2 = (KTP.z[offset] & 64) == 0;
			if (flag2)
			{
				length = (int)((KTP.z[offset] & 127) << 8);
				length |= (int)KTP.z[offset + 1];
				offset += 2;
			}
			else
			{
				length = (int)((KTP.z[offset] & 63) << 24);
				length |= (int)((int)KTP.z[offset + 1] << 16);
				length |= (int)((int)KTP.z[offset + 2] << 8);
				length |= (int)KTP.z[offset + 3];
				offset += 4;
			}
		}
		bool flag3 = length < 1;
		string result;
		if (flag3)
		{
			result = string.Empty;
		}
		else
		{
			string text = Encoding.Unicode.GetString(KTP.z, offset, length);
			// Interning makes repeated lookups of the same entry return one shared instance.
			result = string.Intern(text);
		}
		return result;
	}

	internal static readonly byte[] z;
}

[YYN]
public static class QXP
{
	/// <summary>
	/// Wraps source as an XDN, adds LIP.DL to the options when extraOption is true, gets an ENP
	/// from the target for the path's XL, starts KL on it and returns both the ENP and the
	/// operation.
	/// </summary>
	[YYN]
	public static ENP I(YNP target, string source, string name, DIP mode, bool extraOption, SyncCompletedHandler handler, object state, out XJN operation)
	{
		XDN path = new XDN(source);
		LIP options = LIP.I;
		bool flag = extraOption;
		if (flag)
		{
			options |= LIP.DL;
		}
		ENP result = target.Z(((GCX)path).XL);
		operation = result.KL(path, mode, options, handler, state);
		return result;
	}

	[YYN]
	public static XJN I(ENP target, string source, string name, DIP mode, bool extraOption, SyncCompletedHandler handler, object state)
	{
		LIP options = LIP.I;
		bool flag = extraOption;
		if (flag)
		{
			options |= LIP.DL;
		}
		return target.KL(new XDN(source), mode, options, handler, state);
	}
}

/// <summary>
/// Forwarders to TMP. The string overloads wrap the local path as XDN for target.I or as HDN for
/// target.Z. The stream overloads wrap as ADN for target.I, and as YDN for target.Z or BL.
/// </summary>
[YYN]
public static class BXP
{
	[YYN]
	public static XJN I(TMP target, string remotePath, string localPath, SyncCompletedHandler handler, object state)
	{
		return target.I(remotePath, new XDN(localPath), handler, state);
	}

	[YYN]
	public static XJN Z(TMP target, string remotePath, string localPath, SyncCompletedHandler handler, object state)
	{
		return target.I(remotePath, new XDN(localPath), handler, state);
	}

	[YYN]
	[Obsolete("Use PutFile instead.")]
	public static XJN I(TMP target, string remotePath, Stream stream, SyncCompletedHandler handler, object state)
	{
		return target.I(remotePath, new ADN(stream), handler, state);
	}

	[YYN]
	[Obsolete("Use GetFile instead.")]
	public static XJN Z(TMP target, string remotePath, Stream stream, SyncCompletedHandler handler, object state)
	{
		return target.Z(remotePath, new YDN(stream), handler, state);
	}

	[YYN]
	public static XJN DL(TMP target, string remotePath, string localPath, SyncCompletedHandler handler, object state)
	{
		return target.Z(remotePath, new HDN(localPath), handler, state);
	}

	[YYN]
	public static XJN LL(TMP target, string remotePath, string localPath, SyncCompletedHandler handler, object state)
	{
		return target.Z(remotePath, new HDN(localPath), handler, state);
	}

	[YYN]
	public static XJN I(TMP target, Stream stream, string remotePath, Size size, SyncCompletedHandler handler, object state)
	{
		return target.BL(new YDN(stream), remotePath, size, handler, state);
	}
}
