/*
 * Maps stored device records into in-memory collections and writes them back. The label, account
 * and favorite folder lists each fill themselves in SA from a store reached through the device's
 * JU.JW, and PA converts their items back into record arrays for the same store. DeviceInfo parses
 * a property-list stream from the connection into its own properties, raises SyncCompleted, and
 * can write itself back. AsyncLoop runs queued YMN operations one at a time on a single background
 * thread that an AutoResetEvent wakes: Add enqueues work and starts or wakes the thread, Clear
 * drops pending work and stops the current operation, and Dispose ends the thread. New favorite
 * folders and items get ids from a per-list counter that is first raised to the highest id already
 * held.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ZALRELIN;
using FRX = ZALRELIN.Serialization.NSDictionary;
using A;

namespace BackupDevice
{
	/// <summary>
	/// Holds AppleLabel items. SA and PA both pass UZL.I(838) to FL, so a save followed by a load
	/// reads back the same record set.
	/// </summary>
	class AppleLabelList : MAL<VRP>, BRP, HIN, CIN, System.Collections.ICollection, System.Collections.IEnumerable, FIN
	{
		private const string file = @"Labels.list";

		private AML _Device;

		public AppleLabelList(AML parent)
		{
			_Device = parent;
		}

		/// <summary>
		/// Items are appended with base.Add and nothing is cleared first. Returns true whether or
		/// not stored data was found, so a missing record set loads as an empty list.
		/// </summary>
		protected override bool SA(YMN wu, object x)
		{
			// The result is cast with as ZTL, so a result of any other type becomes null and is
			// handled like no stored data.
			ZTL dataSource = _Device.JU.JW.FL(UZL.I(838), System.Type.GetTypeFromHandle(UYL.I())) as ZTL;
			if (dataSource != null)
			{
				XHL[] labels = dataSource.Labels;
				foreach(XHL label in labels)
				{
					AppleLabel utils = new AppleLabel(label.Id, label.LabelName, label.Name, label.LabelType, label.Kind);
					base.Add(utils);
				}
				return true;
			}
			return true;
		}

		/// <summary>
		/// Copies NL, IB, DS, LS and YP into Id, Name, LabelName, LabelType and Kind. SA passes
		/// LabelName and Name to the constructor in the matching slots, so every field survives a
		/// save and reload.
		/// </summary>
		protected override bool PA(YMN wu, object x)
		{
			ZTL dataSource = new ZTL();
			System.Collections.Generic.List<XHL> list = new System.Collections.Generic.List<XHL>();
			foreach(VRP one in this)
			{
				XHL label = new XHL();
				label.Id = one.NL;
				label.Name = one.IB;
				label.LabelName = one.DS;
				label.LabelType = one.LS;
				label.Kind = one.YP;
				list.Add(label);
			}
			dataSource.Labels = list.ToArray();
			// Returns the store's own result, so a failed write reaches the caller as false.
			return _Device.JU.JW.FL(UZL.I(838), (object)dataSource);
		}

		/// <summary>
		/// No check is made for an existing item with the same id or name.
		/// </summary>
		public VRP Add(int id, string labelName, string name, PRP labelType, ORP kind)
		{
			AppleLabel label = new AppleLabel(id, labelName, name, labelType, kind);
			base.Add(label);
			return label;
		}

		/// <summary>
		/// LS must equal label exactly. If an item's LS holds two flags and label names only one of
		/// them, this overload misses the item, while the name overload, which tests for any shared
		/// bit, would still match it.
		/// </summary>
		public VRP Find(int id, PRP label)
		{
			foreach (VRP one in this)
			{
				if (one.NL == id)
				{
					if (one.LS == label)
						return one;
				}
			}
			return null;
		}

		/// <summary>
		/// A name that parses as an integer, such as "42", is looked up by id 42 with an exact LS
		/// match. A label whose DS is "42" is therefore never found by name here. Any other name is
		/// searched across all kinds.
		/// </summary>
		public VRP Find(string name, PRP label)
		{
			int id ;
			if (int.TryParse(name, out id))
			{
				return Find(id, label);
			}
			return Find(name, label, ORP.ALL);
		}

		/// <summary>
		/// Returns the first item that shares at least one flag with label and one with kind, and
		/// whose DS equals name ignoring case. A zero label or kind never matches, because the AND
		/// is then zero.
		/// </summary>
		public VRP Find(string name, PRP label, ORP kind)
		{
			foreach (VRP one in this)
			{
				if ((one.LS & label) != 0)
				{
					if ((one.YP & kind) != 0)
					{
						if (string.Compare(name, one.DS, true) == 0)
							return one;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Keeps items whose LS contains every flag in label. An item is skipped when its IB equals
		/// the IB of the last item kept, so only adjacent repeats are dropped: names A, A, B, A
		/// give A, B, A. Because before starts as an empty string, a leading item with an empty IB
		/// is also skipped.
		/// </summary>
		public VRP[] GetLabels(PRP label)
		{
			System.Collections.Generic.List<VRP> list = new System.Collections.Generic.List<VRP>();
			string before = string.Empty;
			foreach (VRP one in this)
			{
				if ((one.LS & label) == label)
				{
					if (one.IB != before)
					{
						before = one.IB;
						list.Add(one);
					}
				}
			}
			return list.ToArray();
		}

		VRP BRP.this[int index]
		{
			get
			{
				return base[index];
			}
		}

		VRP BRP.Z(int id, string labelName, string name, PRP labelType, ORP kind)
		{
			return this.Add(id, labelName, name, labelType, kind);
		}
	}

	/// <summary>
	/// Read-only label. Every field is set once in the constructor, and labelName and name land in
	/// DS and IB respectively.
	/// </summary>
	class AppleLabel : VRP
	{
		private int _id;
		private string _labelName;
		private string _name;
		private PRP _labelType;
		private ORP _kind;
		public AppleLabel(int id, string labelName, string name, PRP labelType, ORP kind)
		{
			_id = id;
			_labelName = labelName;
			_name = name;
			_labelType = labelType;
			_kind = kind;
		}
		
		/// <summary>
		/// Displays IB (the name), not DS (the label name).
		/// </summary>
		public override string ToString()
		{
			return _name;
		}

		public int NL { get { return _id; } }
		public string IB { get { return _name; } }
		public string DS { get { return _labelName; } }
		public PRP LS { get{ return _labelType;} }
		public ORP YP { get { return _kind; } }
	}

	/// <summary>
	/// Holds Account items. SA and PA both use UZL.I(861) to load and save the same record set.
	/// </summary>
	class AccountList : MAL<CRP>, NRP, CIN, System.Collections.Generic.ICollection<CRP>, System.Collections.Generic.IEnumerable<CRP>, System.Collections.IEnumerable, HIN, FIN
	{
		private const string file = @"Accounts.list";

		private AML _Device;
		internal AccountList(AML parent)
		{
			_Device = parent;
		}

		/// <summary>
		/// Appends items to whatever the list already holds, and returns true even when no stored
		/// data exists.
		/// </summary>
		protected override bool SA(YMN wu, object x)
		{
			YTL dataSource = _Device.JU.JW.FL<YTL>(UZL.I(861));
			if (dataSource != null)
			{
				PHL[] accounts = dataSource.Accounts;
				foreach (PHL account in accounts)
				{
					// The record's Kind becomes the account's YP. Count is not part of the record,
					// so it is zero after a load.
					Account item = new Account(account.Name, account.Type, account.Kind, account.CanAdd);
					base.Add(item);
				}
				return true;
			}
			return true;
		}

		protected override bool PA(YMN wu, object x)
		{
			YTL datasource = new YTL();
			System.Collections.Generic.List<PHL> list = new System.Collections.Generic.List<PHL>();
			foreach (CRP one in this )
			{
				PHL account = new PHL();
				account.Name = one.IB;
				account.Type = one.GP;
				account.Kind = one.YP;
				account.CanAdd = one.EP;
				list.Add(account);
			}
			datasource.Accounts = list.ToArray();
			return _Device.JU.JW.FL(UZL.I(861), (object)datasource);
		}

		/// <summary>
		/// The new account has every field at its default, including a null name, until a caller
		/// sets them.
		/// </summary>
		public Account AddAccount()
		{
			Account account = new Account();
			base.Add(account);
			return account;
		}

		CRP NRP.Z()
		{
			return this.AddAccount();
		}

		CRP NRP.Z(string name)
		{
			return this.AddAccount(name);
		}

		CRP NRP.UQ(string name)
		{
			return this.GetAccount(name);
		}

		/// <summary>
		/// Does not check for an existing account with the same name, so GetAccount later returns
		/// whichever of the duplicates comes first.
		/// </summary>
		public CRP AddAccount(string name)
		{
			Account account = this.AddAccount();
			account.IB = name;
			return account;
		}

		/// <summary>
		/// Compares ignoring case. string.Compare treats two nulls as equal, so a null name finds
		/// the first account whose IB is null.
		/// </summary>
		public CRP GetAccount(string name)
		{
			foreach (CRP one in this)
			{
				if (string.Compare(one.IB, name, true) == 0)
					return one;
			}
			return null;
		}

		/// <summary>
		/// this.RemoveAt binds to the inherited public method, because explicit interface members
		/// are reachable only through the interface.
		/// </summary>
		void NRP.RemoveAt(int index)
		{
			this.RemoveAt(index);
		}

		CRP NRP.this[int index]
		{
			get
			{
				return base[index];
			}
		}
	}

	class Account : CRP, QRN
	{
		protected string _name;
		protected string _type;
		protected int _playlistCount;
		protected URP _dataType;
		protected bool _canAdd;


		public Account()
		{

		}

		public Account(string name, string type, URP dataType, bool canAdd)
		{
			_name = name;
			_type = type;
			_dataType = dataType;
			_canAdd = canAdd;
		}

		/// <summary>
		/// Copies name, type, data type and the add flag from any CRP. The playlist count is left
		/// unchanged, and a source that is not a CRP changes nothing.
		/// </summary>
		public void CQ(object source)
		{
			CRP other = source as CRP;
			if (other != null)
			{
				_name = other.IB;
				_type = other.GP;
				_dataType = other.YP;
				_canAdd = other.EP;
			}
		}

		/// <summary>
		/// MemberwiseClone makes a shallow copy that includes _playlistCount, which CQ does not
		/// copy.
		/// </summary>
		public virtual object Clone()
		{
			Account pl = MemberwiseClone() as Account;
			return pl;
		}

		public string IB { get { return _name; } set { _name = value; } }

		public string GP { get { return _type; } set { _type = value; } }

		public URP YP { get { return _dataType; } set { _dataType = value; } }

		public int Count { get { return _playlistCount; } set { _playlistCount = value; } }

		public bool EP { get { return _canAdd; } set { _canAdd = value; } }
	}

	public class AsyncLoop:System.IDisposable
	{
		private string _threadName;
		private OperationQueue _ops;
		/// <summary>
		/// Created lazily in Start. Execute sets it back to null when its loop ends.
		/// </summary>
		private System.Threading.Thread _thread;
		/// <summary>
		/// Created lazily in Start and closed in Dispose. Start sets it to wake the worker, and
		/// Dispose sets it so a worker blocked in WaitOne can see disposed and leave.
		/// </summary>
		private System.Threading.AutoResetEvent _waitHandle;
		/// <summary>
		/// Non-null only while Execute is running an operation. Stop and IsRKOp read it.
		/// </summary>
		private XJN _currentOp;
		private bool disposed;

		public AsyncLoop()
			: this(string.Empty)
		{
		}

		public AsyncLoop(string threadName)
		{
			_threadName = threadName;
			_ops = new OperationQueue();
		}

		public void Dispose()
		{
			Dispose(true);
		}

		/// <summary>
		/// The event is set before Join so that a worker blocked in WaitOne wakes, sees disposed
		/// and returns; without this, Join would wait forever. The handle is closed only after the
		/// worker has ended. disposed is set only when a thread exists.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			_ops.Clear();
			System.Threading.EventWaitHandle waitHandle = _waitHandle;
			if (_thread != null)
			{
				System.Threading.Thread t = _thread;
				_thread = null;
				disposed = true;
				if (t.IsAlive)
				{
					waitHandle.Set();
					t.Join();
					bool ret = waitHandle.Reset();
				}
			}
			waitHandle = _waitHandle;
			if (waitHandle != null)
			{
				_waitHandle = null;
				waitHandle.Close();
			}
		}

		/// <summary>
		/// Pending operations are removed under the queue's lock and each is passed to KMN.DL. The
		/// event is then set so that an idle worker wakes, finds the queue empty and waits again.
		/// Stop then handles the operation that is already running.
		/// </summary>
		public void Clear()
		{
			lock (_ops.SyncRoot)
			{
				while (_ops.Count > 0)
				{
					// Dequeue takes the same SyncRoot lock again, which is allowed because Monitor
					// locks are reentrant for the owning thread.
					YMN op = _ops.Dequeue();
					((KMN)op).DL();
				}
			}
			System.Threading.EventWaitHandle waitHandle = _waitHandle;
			if (waitHandle != null)
			{
				var ret = waitHandle.Set();
			}
			Stop();
		}

		/// <summary>
		/// The operation is enqueued before Start signals, so the woken worker finds it.
		/// </summary>
		public void Add(YMN op)
		{
			_ops.Enqueue(op);
			Start();
		}


		/// <summary>
		/// A new thread is started when none exists or the previous one has ended. Reset followed
		/// by Set leaves the event signaled once. If the worker is busy, it picks up the signal
		/// after draining the queue and checks again.
		/// </summary>
		private void Start()
		{
			if (_waitHandle == null)
			{
				_waitHandle = new System.Threading.AutoResetEvent(false);
			}
			if (_thread == null || _thread.IsAlive == false)
			{
				_thread = new System.Threading.Thread(Execute);
				_thread.Name = _threadName;
				_thread.IsBackground = true;
				// The boolean result of TrySetApartmentState is not acted on. The thread starts
				// either way.
				bool ret = _thread.TrySetApartmentState(System.Threading.ApartmentState.MTA);
				_thread.Start();
			}
			_waitHandle.Reset();
			_waitHandle.Set();
		}

		/// <summary>
		/// Each wake drains the whole queue. An exception from a single operation is traced and the
		/// loop continues. An exception outside an operation, such as from WaitOne, ends the loop,
		/// and _thread is then cleared so the next Start creates a fresh thread.
		/// </summary>
		private void Execute()
		{
			try
			{
				while (!disposed && _waitHandle.WaitOne())
				{
					while (!disposed && _ops.Count > 0)
					{
						YMN op = _ops.Dequeue();
						_currentOp = op;
						try
						{
							bool ret = op.PL(true);
						}
						catch (Exception errors)
						{
							System.Diagnostics.Trace.WriteLine(string.Format("Garledex process list failed, ({0})", errors.Message));
						}
						finally
						{
							_currentOp = null;
						}
	
					}
				}
			}
			catch (Exception errors)
			{
				System.Diagnostics.Trace.WriteLine(string.Format("Garledex process list failed, ({0})", errors.Message));
			}
			_thread = null;
		}

		/// <summary>
		/// Reference comparison with the operation that is running at this moment.
		/// </summary>
		public bool IsRKOp(YMN op)
		{
			return (object)op == (object)_currentOp;
		}
		/// <summary>
		/// _currentOp is read once into a local, so a concurrent finally block that clears it
		/// cannot null it between the check and the call. The queue is not touched. Returns true
		/// only if an operation was running.
		/// </summary>
		public bool Stop()
		{
			XJN op = _currentOp;
			if (op != null)
			{
				op.DL();
				return true;
			}
			return false;
		}

		public OperationQueue Queue { get { return _ops; } }

		/// <summary>
		/// Wraps a non-generic Queue, and every member locks _syncRoot.
		/// </summary>
		public class OperationQueue : ICollection
		{
			private System.Collections.Queue _ops;
			private object _syncRoot;

			public OperationQueue()
			{
				_ops = new System.Collections.Queue();
				// The lock object is captured once. Remove replaces _ops with a new Queue, and
				// reading _ops.SyncRoot after that would return a different lock.
				_syncRoot = _ops.SyncRoot;
			}

			public void Clear()
			{
				lock (_syncRoot)
				{
					System.Array ary = _ops.ToArray();
					_ops.Clear();
				}
			}

			public object Clone()
			{
				lock (_syncRoot)
				{
					return _ops.Clone();
				}
			}

			/// <summary>
			/// Rebuilds the queue without op and keeps the order of the rest. Every occurrence of
			/// that reference is removed: [a, b, a] with a removed becomes [b] and returns true.
			/// </summary>
			public bool Remove(YMN op)
			{
				var removed = false;
				lock (_syncRoot)
				{
					System.Collections.Queue newQueue = new System.Collections.Queue();
					while (_ops.Count > 0)
					{
						var one = _ops.Dequeue();
						if (one != (object)op)
						{
							newQueue.Enqueue(one);
						}
						else
						{
							removed = true;
						}
					}
					_ops = newQueue;
				}
				return removed;
			}

			public bool Contains(YMN op)
			{
				lock (_syncRoot)
				{
					return _ops.Contains(op);
				}
			}

			public YMN Dequeue()
			{
				lock (_syncRoot)
				{
					return _ops.Dequeue() as YMN;
				}
			}

			public void Enqueue(YMN op)
			{
				lock (_syncRoot)
				{
					_ops.Enqueue(op);
				}
			}

			public YMN Peek()
			{
				lock (_syncRoot)
				{
					return _ops.Peek() as YMN;
				}
			}

			public void CopyTo(System.Array array, int index)
			{
				lock (_syncRoot)
				{
					_ops.CopyTo(array, index);
				}
			}

			/// <summary>
			/// The lock covers only the creation of the enumerator, not the iteration. A Queue
			/// enumerator throws InvalidOperationException if the queue changes while it is in use.
			/// </summary>
			public System.Collections.IEnumerator GetEnumerator()
			{
				lock (_syncRoot)
				{
					return _ops.GetEnumerator();
				}
			}

			public int Count
			{
				get
				{
					lock (_syncRoot)
					{
						return _ops.Count;
					}
				}
			}

			public bool IsSynchronized
			{
				get
				{
					return true;
				}
			}

			public object SyncRoot
			{
				get
				{
					return _syncRoot;
				}
			}
		}
	}

	/// <summary>
	/// Device properties. LoadInfo fills them from a property-list stream on the connection, and
	/// SaveInfo writes the object back through _conn.JW.ht using the same UZL.I(959) and IEL.I()
	/// type.
	/// </summary>
	class DeviceInfo : THL, OXP, QRN, FIN, PXP, SXP, HIN
	{
		private const string file = @"DeviceInfo.list";
		private CRL _conn;
		private FRL _Properties;
		/// <summary>
		/// LoadInfo replaces this with a dictionary of every parsed key. CQ clears it and refills
		/// it instead.
		/// </summary>
		protected YSP _ExtraInfo = new YSP();

		private MXP _batteryStatus;
		private EIN _SS;
		private int _version = 0;

		/// <summary>
		/// Model and Manufacturer start as empty strings rather than null.
		/// </summary>
		public DeviceInfo(CRL conn, FRL setting)
		{
			_conn = conn;
			_Properties = setting;
			Model = string.Empty;
			Manufacturer = string.Empty;
		}
		
		public void Assign(TOB item)
		{
			//do nothing
		}

		/// <summary>
		/// Copies every listed property from another OXP. OSPlatform takes other.PH. VH is assigned
		/// after OSVersion, so OSVersionCode is rewritten from the source's version. The extra-info
		/// dictionary is then cleared and refilled key by key.
		/// </summary>
		public virtual void CQ(object from)
		{
			OXP other = from as OXP;
			if ( other != null )
			{
				DisplayName						=	other.DisplayName;
				CustomName						=	other.CustomName;
				Manufacturer					=	other.Manufacturer;
				Brand							=	other.Brand;
				Model							=	other.Model;
				Carrier							=	other.Carrier;
				PhoneNumber						=	other.PhoneNumber;
				SerialNumber					=	other.SerialNumber;
				WiFiAddress						=	other.WiFiAddress;
				IMEI							=	other.IMEI;
				IMSI							=	other.IMSI;
				OSPlatform						=	other.PH;
				OSVersion						=	other.OSVersion;
				// The VH setter keeps two components: version 4.2.1 is stored as "4.2". The getter
				// parses OSVersionCode again, so a null or unparsable code makes it throw.
				VH								=	other.VH;
				FirmwareVersion					=	other.FirmwareVersion;
				ScreenSize						=	other.ScreenSize;
				Language						=	other.Language;
				Country							=	other.Country;
				Baseband						=	other.Baseband;
				Bootloader						=	other.Bootloader;
				BatteryLevel					=	other.BatteryLevel;
				HasRoot							=	other.HasRoot;
				TimeZone						=	other.TimeZone;
	
				((System.Collections.Generic.Dictionary<string, object>)_ExtraInfo).Clear();

				foreach (System.Collections.Generic.KeyValuePair<string, object> one in other.BH)
				{
					((System.Collections.Generic.Dictionary<string, object>)_ExtraInfo)[one.Key] = one.Value;
				}
			}
		}

		public XXP BH
		{
			get
			{
				return _ExtraInfo;
			}
		}

		public MXP BatteryStatus { get { return _batteryStatus; } private set { _batteryStatus = value; } }

		public System.Version VH
		{
			get
			{
				return new System.Version(this.OSVersionCode);
			}
			set
			{
				this.OSVersionCode = value.ToString(2);
			}
		}

		/// <summary>
		/// Builds the load operation, calls PL on it, and returns it to the caller.
		/// </summary>
		public XJN BeginSync(ZALRELIN.Device.SyncCompletedHandler asyncOp, object tag)
		{
			YMN op = CreateSyncOperation(asyncOp, tag);
			op.PL ();
			return op;
		}

		/// <summary>
		/// Returns the operation without running it, so a caller can run it later, for example
		/// through AsyncLoop.Add.
		/// </summary>
		public YMN CreateSyncOperation(ZALRELIN.Device.SyncCompletedHandler asyncOp, object tag)
		{
			YMN op = new YMN(new OMN(LoadInfo), null, asyncOp, tag);
			return op;
		}

		private bool LoadInfo(YMN wu, object x)
		{
			HRL stream = _conn.a_.hf(UZL.I(959));
			if (stream.I)
			{
				using (System.IO.Stream body = stream.QL())
				{
					FRX source = FRX.FromStream(body);
					_ExtraInfo = new YSP((System.Collections.Generic.Dictionary<string, object>)source);
					WMX mapper = new WMX();
					mapper.I(source, this, System.Type.GetTypeFromHandle(IEL.I()));
				}
				this.SyncState = EIN.IVL;
			}
			else
			{
				this.SyncState = EIN.QVL;
			}
			bool done = this.SyncState == EIN.IVL;
			this.OnSyncCompleted(((KMN)wu).YV(done));
			return done;
		}

		/// <summary>
		/// The delegate is copied to a local first, so an unsubscribe between the null check and
		/// the call cannot null it.
		/// </summary>
		private void OnSyncCompleted(ZALRELIN.Device.SyncCompletedEventArgs args)
		{
			ZALRELIN.Device.SyncCompletedHandler e = this.SyncCompleted;
			if (e != null)
			{
				e(this, args);
			}
		}

		private void OnGetFailed(System.EventArgs args)
		{
			System.EventHandler e = GetFailed;
			if (e != null)
			{
				e(this, args);
			}
		}

		/// <summary>
		/// Runs SaveInfo through PL and returns the operation. PL's result is not used here.
		/// </summary>
		public XJN BeginBackup(ZALRELIN.Device.SyncCompletedHandler asyncOp, object tag)
		{
			YMN op = new YMN(new OMN(SaveInfo), null, asyncOp, tag);
			var result = op.PL();
			return op;
		}

		/// <summary>
		/// Exceptions are traced and reported as false. Unlike LoadInfo, this does not raise
		/// SyncCompleted.
		/// </summary>
		private bool SaveInfo(YMN wu, object x)
		{
			try
			{
				var result = _conn.JW.ht(UZL.I(959), System.Type.GetTypeFromHandle(IEL.I()), this);
				return result;
			}
			catch (System.Exception errors)
			{
				System.Diagnostics.Trace.WriteLine(HGL.I("Garledex.RockyDevice.DeviceInfo.BackupDenied, ", errors.Message));
			}
			return false;
		}

		public EIN SyncState { get { return _SS; } private set { _SS = value; } }

		public int SyncVersion { get { return _version; } private set { _version = value; } }

		/// <summary>
		/// Maps to OSPlatform, which is a separate value from PH.
		/// </summary>
		public HOB OSType { get { return this.OSPlatform; } set { this.OSPlatform = value; } }

		/// <summary>
		/// Always reports Android, and the setter discards the value.
		/// </summary>
		public HOB PH
		{
			get
			{
				return HOB.Android;
			}
			set
			{
			}
		}

		public KIN DeviceType
		{
			get
			{
				return KIN.MobileDevice;
			}
		}

		public event ZALRELIN.Device.SyncCompletedHandler SyncCompleted;

		public event System.EventHandler GetFailed;

		/// <summary>
		/// The accessors store nothing, so handlers added here are never called.
		/// </summary>
		public event NXP SyncProgressChanged { add { } remove {} }
		
		public string BackupFilename
		{
			get
			{
				return _Properties.TL;
			}
			set
			{
				_Properties.TL = value;
			}
		}
		public DateTime BackupTime { get { return _Properties.QW; } }
		public DateTime ModifiedTime { get { return _Properties.BW; } }

		/// <summary>
		/// The explicit interface members below forward to the public members: HIN.I starts a load
		/// and FIN.LL starts a backup.
		/// </summary>
		void OXP.QH(TOB item) { this.Assign(item); }
		event ZALRELIN.Device.SyncCompletedHandler OXP.SH { add { this.SyncCompleted += value; } remove { this.SyncCompleted -= value; } }
		event System.EventHandler OXP.XH { add { this.GetFailed += value; } remove { this.GetFailed -= value; } }
		event NXP OXP.NH { add { this.SyncProgressChanged += value; } remove { this.SyncProgressChanged -= value; } }
		XJN HIN.I(ZALRELIN.Device.SyncCompletedHandler asyncOp, object tag) { return this.BeginSync(asyncOp, tag); }
		KIN HIN.DL { get { return this.DeviceType; } }
		XJN FIN.LL(ZALRELIN.Device.SyncCompletedHandler asyncOp, object tag) { return this.BeginBackup(asyncOp, tag); }
		string PXP.TL { get { return this.BackupFilename; } set { this.BackupFilename = value; } }
		DateTime PXP.QW { get { return this.BackupTime; } }
		DateTime PXP.BW { get { return this.ModifiedTime; } }
		HOB SXP.OH { get { return this.OSType; } }
	}

	/// <summary>
	/// Wraps a UHL record in QT, and holds the folder's FavoriteItem children in Items.
	/// </summary>
	class FavoriteFolder : SAL<UHL>, AJP, JNP, JJP, RJP, IKQ, WRN
	{
		private EAL _Device;
		private FavoriteItemList _items;

		public FavoriteFolder(EAL device) 
		{
			_Device = device;
			_items = new FavoriteItemList(this);
		}

		/// <summary>
		/// A zero SubClass is replaced with TJP.DC on the caller's record before it becomes QT.
		/// </summary>
		public FavoriteFolder(EAL device, UHL source) : this(device)
		{
			if (source.SubClass == 0)
			{
				source.SubClass = TJP.DC;
			}
			QT = source;
		}

		/// <summary>
		/// A null value is ignored. Any other value must be a boxed long, because unboxing a boxed
		/// int throws InvalidCastException.
		/// </summary>
		public object DefaultFolderId
		{
			get
			{
				return QT.DefaultFolderId;
			}
			set
			{
				if (value != null)
					QT.DefaultFolderId = (long)value;
			}
		}

		public TJP SubClass
		{
			get
			{
				return QT.SubClass;
			}
			set
			{
				QT.SubClass = value;
			}
		}

		/// <summary>
		/// There is no null check here: unboxing null to long throws NullReferenceException.
		/// </summary>
		public object CoverMediaId
		{
			get
			{
				return QT.CoverMediaId;
			}
			set
			{
				QT.CoverMediaId = (long)value;
			}
		}

		public FavoriteItemList Items { get { return _items; } }

		ZJP AJP.IG { get { return _items; } }

		/// <summary>
		/// Returns a VJN built with false and the caller's handler and tag. param and size are not
		/// read.
		/// </summary>
		public XJN LoadCover(GDN param, System.Drawing.Size size, ZALRELIN.Device.SyncCompletedHandler asyncOp, object tag)
		{
			return new VJN(false, asyncOp, tag);
		}

		protected override bool AH(YMN wu, object x)
		{
			return true;
		}

		protected override WAL EQ { get { return _Device.JU.JW; } }

		/// <summary>
		/// Commits the folder first and then its items, so both are accepted together.
		/// </summary>
		public override void DH()
		{
			base.DH();
			_items.AcceptChanges();
		}

		public object NL
		{
			get
			{
				return QT.Id;
			}
			set
			{
				QT.Id = (long)value;
			}
		}
		string JNP.Title { get { return DW; } set { DW = value; } }
		HNP JNP.Category { get { return DI; } }
		BNP JNP.GL { get { return GL; } }
		object AJP.IH { get { return this.CoverMediaId; } }
		XJN JNP.FL(GDN param, System.Drawing.Size size, ZALRELIN.Device.SyncCompletedHandler asyncOp, object tag) { return this.LoadCover(param, size, asyncOp, tag); }

		/// <summary>
		/// The unqualified LL call binds to the inherited LL, not back to this explicit member.
		/// </summary>
		XJN WRN.LL(ZALRELIN.Device.SyncItemCompletedHandler asyncOp, object tag)
		{
			return LL(asyncOp, tag);
		}

	}

	class FavoriteFolderList : AAL<FavoriteFolder, AJP>, HJP, System.Collections.ICollection, 
		System.Collections.IEnumerable, DRN, CIN, HIN, FIN
	{
		private const string file = @"Favorites.list";

		private EAL _Device;
		/// <summary>
		/// Never lowered. Add raises it to the highest existing id before incrementing it, so ids
		/// of removed folders are not reused.
		/// </summary>
		private long playlistFolderId;

		public FavoriteFolderList(EAL device) 
		{
			_Device = device;
		}

		public AJP Add(object id, string name)
		{
			return Add(id, TJP.DC, name);
		}

		/// <summary>
		/// Ids come from a counter that starts at zero for each list, so the first folder added
		/// gets 1 and the next 2; it is first raised to the highest id already in the list.
		/// </summary>
		public AJP Add(object id, TJP type, string name)
		{
			// For example, with folders holding ids 3 and 7, the counter becomes 7 and the new
			// folder gets 8. Convert.ToInt64 turns a null id into 0.
			foreach (AJP one in (IEnumerable<AJP>)this)
			{
				long used = Convert.ToInt64(((RJP)one).NL);
				if (used > playlistFolderId)
					playlistFolderId = used;
			}
			FavoriteFolder playlist = new FavoriteFolder(_Device);
			playlist.DefaultFolderId = id;
			playlist.DW = name;
			playlist.SubClass = type;
			playlist.NL = ++playlistFolderId;
			this.Add(playlist);
			return playlist;
		}

		/// <summary>
		/// Equals on boxed values is type-sensitive. If the stored ids are longs, Find(8L) matches
		/// a folder with id 8 but Find(8) passed as an int does not.
		/// </summary>
		public AJP Find(object id)
		{
			foreach (AJP one in (IEnumerable<AJP>)this)
			{
				if (((RJP)one).NL.Equals(id))
				{
					return one;
				}
			}
			return null;
		}

		/// <summary>
		/// Each folder record becomes a FavoriteFolder, is added with ListAdd and gets DH. Its item
		/// records are then wrapped, added and given DH in the same way. Returns true even when no
		/// stored data exists.
		/// </summary>
		protected override bool SA(YMN wu, object x)
		{
			CHL dataSource = _Device.JU.JW.FL<CHL>(UZL.I(1037));
			if (dataSource != null)
			{
				UHL[] folders = dataSource.Folders;
				foreach (UHL folder in folders)
				{
					FavoriteFolder playlist = new FavoriteFolder(_Device, folder);
					base.ListAdd(playlist);
					playlist.DH();
					DZL[] items = folder.Items;
					foreach (DZL item in items)
					{
						FavoriteItem rItem = new FavoriteItem(playlist, item);
						playlist.Items.ListAdd(rItem);
						rItem.DH();
					}
				}
			}
			return true;
		}

		protected override bool PA(YMN wu, object x)
		{
			CHL dataSource = new CHL();
			// Folder records are gathered first, and each folder's QT then has its Items set from
			// that folder's item records. Every entry must be a FavoriteFolder, or the as cast
			// yields null.
			dataSource.Folders = base.GetRecords<UHL>();
			FavoriteFolder playlist ;
			using (IEnumerator<AJP> e = ((IEnumerable<AJP>)this).GetEnumerator())
			{
				while (e.MoveNext())
				{
					playlist = e.Current as FavoriteFolder;
					UHL folder = playlist.QT;
					folder.Items = playlist.Items.GetRecords<DZL>();
				}
			}
			bool done = _Device.JU.JW.FL(UZL.I(1037), (object)dataSource);
			// Changes are accepted only after a successful write, so a failed save keeps them
			// pending.
			if (done)
			{
				base.AcceptChanges();
			}
			return done;
		}

		/// <summary>
		/// These explicit HJP members forward to the base collection or to the public Add and Find.
		/// </summary>
		bool HJP.CI(AJP playlist)
		{
			return base.Contains(playlist);
		}

		void HJP.Clear()
		{
			base.Clear();
		}

		bool HJP.UI(AJP item)
		{
			return base.Remove(item);
		}
		void HJP.RemoveAt(int index)
		{
			base.RemoveAt(index);
		}

		AJP HJP.this[int index]
		{
			get
			{
				return base[index];
			}
		}

		AJP HJP.Z(object id, string name) { return this.Add(id, name); }
		AJP HJP.Z(object id, TJP type, string name) { return this.Add(id, type, name); }
		AJP HJP.UQ(object id) { return this.Find(id); }
	}

	/// <summary>
	/// Items of a single folder. Add takes the folder id from its argument, not from _playlist.
	/// </summary>
	class FavoriteItemList : ZALRELIN.Device.DataItemList<FavoriteItem, GJP>, ZJP, System.Collections.ICollection, System.Collections.IEnumerable
	{
		private FavoriteFolder _playlist;
		private long playlistItemId;

		public FavoriteItemList(FavoriteFolder playlist) 
		{
			_playlist = playlist;
		}

		/// <summary>
		/// Item ids start at 1 for each folder and continue past the highest id already held.
		/// </summary>
		public GJP Add(object playlist, object media)
		{
			// For example, with item ids 2 and 5, the new item gets 6. Ids of removed items are
			// not reused.
			foreach (GJP one in (IEnumerable<GJP>)this)
			{
				long used = Convert.ToInt64(((RJP)one).NL);
				if (used > playlistItemId)
					playlistItemId = used;
			}
			FavoriteItem item = new FavoriteItem(_playlist);
			item.NL = ++playlistItemId;
			item.FolderId = playlist;
			item.MediaId = media;
			this.Add(item);
			return item;
		}

		public GJP Find(object id)
		{
			foreach (GJP one in (IEnumerable<GJP>)this)
			{
				if (((RJP)one).NL.Equals(id))
				{
					return one;
				}
			}
			return null;
		}

		/// <summary>
		/// Scans from the end and removes only the last item whose id matches. With ids [1, 2, 2],
		/// removing 2 removes the item at index 2 and returns true.
		/// </summary>
		public bool RemoveById(object id)
		{
			for (int i = Count - 1; i >= 0; i--)
			{
				GJP one = base[i];
				if (((RJP)one).NL.Equals(id))
				{
					base.RemoveAt(i);
					return true;
				}
			}
			return false;
		}

		bool ZJP.CI(GJP item)
		{
			return base.Contains(item);
		}

		void ZJP.Clear()
		{
			base.Clear();
		}

		bool ZJP.UI(GJP item)
		{
			return base.Remove(item);
		}
	
		void ZJP.RemoveAt(int index)
		{
			base.RemoveAt(index);
		}

		GJP ZJP.this[int index]
		{
			get
			{
				return base[index];
			}
		}

		GJP ZJP.Z(object playlist, object media) { return this.Add(playlist, media); }
		GJP ZJP.DN(object id) { return this.Find(id); }
		bool ZJP.LN(object id) { return this.RemoveById(id); }
	}

	/// <summary>
	/// Wraps a DZL record in QT. Order, Media and Folder are plain properties that are not part of
	/// the record, so PA does not save them.
	/// </summary>
	class FavoriteItem : QAL<DZL>, GJP, RJP, IKQ, WRN
	{
		private FavoriteFolder _playlist;
		public FavoriteItem(FavoriteFolder playlist)
		{
			_playlist = playlist;
		}

		public FavoriteItem(FavoriteFolder playlist, DZL ele) : this(playlist)
		{
			QT = ele;
		}

		/// <summary>
		/// The getter returns the record's Id. The setter needs a boxed long and throws on other
		/// types or on null.
		/// </summary>
		public object NL
		{
			get
			{
				return QT.Id;
			}
			set
			{
				QT.Id = (long)value;
			}
		}
		public object FolderId
		{
			get
			{
				return QT.FolderId;
			}
			set
			{
				QT.FolderId = (long)value;
			}
		}
		public object MediaId
		{
			get
			{
				return QT.MediaId;
			}
			set
			{
				QT.MediaId = (long)value;
			}
		}
		public int Order { get; set; }
		public UXP Media { get; set; }
		public ANP Folder { get; set; }
		object GJP.BZ { get { return this.FolderId; } }
		object GJP.EX { get { return this.MediaId; } }

		/// <summary>
		/// The unqualified LL call binds to the inherited LL, not back to this explicit member.
		/// </summary>
		XJN WRN.LL(ZALRELIN.Device.SyncItemCompletedHandler asyncOp, object tag)
		{
			return LL(asyncOp, tag);
		}
	}

}
