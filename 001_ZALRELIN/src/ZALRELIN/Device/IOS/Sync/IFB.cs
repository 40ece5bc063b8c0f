/*
 * Drives a device sync service over a UDB connection, on top of the RFB base. Connecting runs
 * StartSession, which reads up to PrefsSize bytes from a device file or falls back to the HFB
 * default header. It then registers four command handlers on the FFB dispatcher, opens the
 * connection and starts the dispatcher's thread-pool loop. That loop reads each incoming message,
 * calls the handler registered for its command, then completes every pending EFB waiting on that
 * command. Send methods write through the connection, while wait methods create EFB waiters with
 * Expect, often grouped into one INK. CB fails all waiters before shutting down the base service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Protocols.ATCCommands;
using ZALRELIN.Device.IOS.Utils;
using ZALRELIN.Device.Utils;
using ZALRELIN.Device.Utils.Devices;
using ZALRELIN.Device.Utils.Extensions;
using ZALRELIN.Device.Utils.Serialization;
using ZALRELIN.Device.Utils.Serialization.PropertyList;
using ZALRELIN.Device.Utils.Utils;
namespace ZALRELIN.Device.IOS.Sync
{
	public partial class IFB: RFB
	{
		/// <summary>
		/// Signature shared by command handlers and MessageReceived subscribers: the command string
		/// taken from the message, plus the message itself.
		/// </summary>
		public delegate void GFB(string command, ILJ msgPList);
		/// <summary>
		/// Routes the messages that the owning IFB reads: it keeps one handler per command and a
		/// list of EFB waiters, using syncRoot for the pending list and for the handler lookup in
		/// Run.
		/// </summary>
		public class FFB
		{
			/// <summary>
			/// A waiter for one command. It adds itself to the owner's pending list in its
			/// constructor and leaves it when completed or disposed. So it must exist before the
			/// request it waits for is sent, or a fast reply can be read and dispatched before it
			/// is registered.
			/// </summary>
			internal class EFB: TLK
			{
				private FFB owner;
				private string command;
				private bool registered;
				private ILJ response;
				public string Command
				{
					get
					{
						return command;
					}
				}
				public ILJ Response
				{
					get
					{
						return response;
					}
				}
				public override object DB
				{
					get
					{
						return response;
					}
				}
				public EFB(FFB owner, string command, bool isSuccess, BKK callback, object state):base(callback,state)
				{
					this.owner = owner;
					this.command = command;
					base.UF = isSuccess;
					Register();
				}
				/// <summary>
				/// Disposing removes the waiter from pending, so the receive loop can no longer
				/// complete it.
				/// </summary>
				protected override void Z(bool disposing)
				{
					if (disposing)
					{
						Unregister();
					}
					this.owner = null;
					base.Z(disposing);
				}
				private void Register()
				{
					this.owner.Track(command, this);
					registered = true;
				}
				/// <summary>
				/// The registered flag makes the second call, from Complete or disposal, do
				/// nothing.
				/// </summary>
				private void Unregister()
				{
					if (registered)
					{
						this.owner.Untrack(this);
						registered = false;
					}
				}
				/// <summary>
				/// Called by the receive loop with the matching message, or by CancelAll with false
				/// and null. It leaves pending first, stores the message, and on success copies the
				/// command and a value read from the message by EB into the base result fields.
				/// </summary>
				internal void Complete(bool succeeded, ILJ message)
				{
					Unregister();
					response = message;
					if (succeeded)
					{
						CB = command;
						if (message != null)
						{
							QC = message.EB (IGB.I(43855), 0);
						}
					}
					// Success needs both isSuccess from creation and succeeded here; a waiter made
					// with isSuccess false that receives its message still ends with UF false.
					base.UF = (base.UF && succeeded);
					base.GC ();
				}
				protected override void LB(CKK callback)
				{
					base.LB(callback);
				}
			}
			private IFB service;
			/// <summary>
			/// Set by Start and cleared when Run exits; Start does not queue a second loop while it
			/// is set.
			/// </summary>
			private bool running;
			/// <summary>
			/// One handler per command string: AddHandler throws on a duplicate key through
			/// Dictionary.Add, while TryAddHandler keeps the existing one.
			/// </summary>
			private Dictionary<string, IFB.GFB> handlers = new Dictionary<string, IFB.GFB>();
			/// <summary>
			/// Several waiters may share a command, and one message completes all of them.
			/// </summary>
			private List<IFB.FFB.EFB> pending = new List<IFB.FFB.EFB>();
			private object syncRoot = new object();
			public FFB(IFB service)
			{
				this.service = service;
			}
			public void Start()
			{
				if (!running)
				{
					running = true;
					System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(Run));
				}
			}
			internal void AddPending(ICollection<IFB.FFB.EFB> messages)
			{
				lock (syncRoot)
				{
					using (IEnumerator<EFB> enumerator = messages.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							EFB current = enumerator.Current;
							pending.Add(current);
						}
					}
				}
			}
			/// <summary>
			/// Removes and returns every waiter for the command. The scan runs from the end so
			/// RemoveAt does not shift entries not yet visited, and the result comes out reversed:
			/// pending [a1, b, a2] for command a returns [a2, a1] and leaves [b].
			/// </summary>
			internal ICollection<IFB.FFB.EFB> TakePending(string command)
			{
				List<IFB.FFB.EFB> list = new List<IFB.FFB.EFB>();
				lock (syncRoot)
				{
					for (int i = pending.Count - 1; i >= 0; i--)
					{
						IFB.FFB.EFB message = pending[i];
						if (string.Equals(message.Command, command))
						{
							list.Add(message);
							pending.RemoveAt(i);
						}
					}
				}
				return list;
			}
			public MMK Expect(string command, bool isSuccess)
			{
				return this.Expect(command, isSuccess, null, null);
			}
			public MMK Expect(string command)
			{
				return this.Expect(command, true);
			}
			/// <summary>
			/// Returns a new waiter already in pending; the caller owns it, and disposing it
			/// withdraws it.
			/// </summary>
			public MMK Expect(string command, bool isSuccess, BKK callback, object state)
			{
				return new IFB.FFB.EFB(this, command, isSuccess, callback, state);
			}
			/// <summary>
			/// Runs on a pool thread while the service's EB is true, skipping null messages and
			/// messages whose command string is null or empty.
			/// </summary>
			private void Run(object state)
			{
				try
				{
					while (((RFB)service).EB)
					{
						ILJ message = service.ReceiveMessage();
						if (message != null)
						{
							string text = message.I (IGB.I(6382));
							if (!string.IsNullOrEmpty(text))
							{
								// The handler is looked up under the lock but invoked outside it,
								// so a slow handler does not block Expect or Untrack on other
								// threads.
								IFB.GFB handler = null;
								lock (syncRoot)
								{
									handlers.TryGetValue(text, out handler);
								}
								if (handler != null)
								{
									handler(text, message);
								}
								lock (syncRoot)
								{
									// Iterates a copy because Complete removes each waiter from
									// pending through Untrack, re-entering the lock on the same
									// thread. Handlers run before waiters, so state such as
									// readyForSync is set before a waiter for the same message
									// completes.
									IFB.FFB.EFB[] array = pending.ToArray();
									for (int j = 0; j < array.Length; j++)
									{
										IFB.FFB.EFB waiting = array[j];
										if (string.Equals(waiting.Command, text))
										{
											waiting.Complete(true, message);
										}
									}
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// An exception is logged only while the service is still up; after shutdown it
					// just ends the loop.
					if (((RFB)service).EB)
					{
						OUK.I(IGB.I(43800) + ex, NUK.Error);
					}
				}
				// However the loop ends, CB shuts the service down and fails every remaining
				// waiter, and running is cleared so Start can queue a new loop.
				service.CB();
				running = false;
			}
			/// <summary>
			/// Completes every pending waiter with failure and no message; each one removes itself
			/// in Complete, so pending ends empty.
			/// </summary>
			public void CancelAll()
			{
				lock (syncRoot)
				{
					IFB.FFB.EFB[] array = pending.ToArray();
					for (int i = 0; i < array.Length; i++)
					{
						IFB.FFB.EFB waiting = array[i];
						waiting.Complete(false, null);
					}
				}
			}
			public bool HasHandler(string command)
			{
				return handlers.ContainsKey(command);
			}
			public void TryAddHandler(string command, IFB.GFB handler)
			{
				if (!handlers.ContainsKey(command))
				{
					handlers.Add(command, handler);
				}
			}
			public void AddHandler(string command, IFB.GFB handler)
			{
				handlers.Add(command, handler);
			}
			public bool RemoveHandler(string command)
			{
				return handlers.Remove(command);
			}
			private void Track(string command, IFB.FFB.EFB message)
			{
				lock (syncRoot)
				{
					pending.Add(message);
				}
			}
			private void Untrack(IFB.FFB.EFB message)
			{
				lock (syncRoot)
				{
					pending.Remove(message);
				}
			}
		}
		/// <summary>
		/// Pack = 1 leaves no padding, so each FieldNN name gives that field's byte offset in hex.
		/// For example, LibraryId sits at 0x0C and Field7C is the last byte, for 125 bytes in
		/// total.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		internal struct HFB
		{
			public uint Signature;
			public uint Version;
			public byte Field08;
			public byte Field09;
			public byte Field0A;
			public byte Field0B;
			public ulong LibraryId;
			public ulong Field14;
			public byte Field1C;
			public byte Field1D;
			public byte Field1E;
			public byte Field1F;
			public ushort Field20;
			public byte Field22;
			public ushort Field23;
			public ulong Field25;
			public uint Field2D;
			public byte Field31;
			public ushort Field32;
			public byte Field34;
			public ushort Field35;
			public byte Field37;
			public ulong Field38;
			public ulong Field40;
			public byte Field48;
			public byte Field49;
			public ulong Field4A;
			public uint Field52;
			public ushort Field56;
			public byte Field58;
			public byte Field59;
			public byte Field5A;
			public uint Field5B;
			public byte Field5F;
			public ulong Field60;
			public ushort Field68;
			public ushort Field6A;
			public ulong Field6C;
			public ulong Field74;
			public byte Field7C;
			/// <summary>
			/// Sets the leading fields to fixed values and zeroes the rest up to Field37. Field38
			/// and Field40 each join two Random.Next(int.MaxValue) results with a shift of 0 and
			/// OR, so each stays below 2^31. Fields after Field40 keep the zeroes from
			/// default(HFB).
			/// </summary>
			public static HFB Default
			{
				get
				{
					HFB result = default(HFB);
					result.Signature = 1953526374u;
					result.Version = 1441793u;
					result.Field08 = 1;
					result.Field09 = 1;
					result.Field0A = 0;
					result.Field0B = 1;
					result.LibraryId = 7922087075060153240uL;
					result.Field14 = 15444088864504619533uL;
					result.Field1C = 0;
					result.Field1D = 0;
					result.Field1E = 0;
					result.Field1F = 0;
					result.Field20 = 0;
					result.Field22 = 0;
					result.Field23 = 0;
					result.Field25 = 0uL;
					result.Field2D = 0u;
					result.Field31 = 0;
					result.Field32 = 0;
					result.Field34 = 0;
					result.Field35 = 0;
					result.Field37 = 0;
					Random random = new Random();
					int value = random.Next (2147483647);
					long num = (long)((ulong)value << 0);
					int value2 = random.Next (2147483647);
					result.Field38 = ((ulong)num | (ulong)value2);
					int value3 = random.Next (2147483647);
					long num2 = (long)((ulong)value3 << 0);
					int value4 = random.Next (2147483647);
					result.Field40 = ((ulong)num2 | (ulong)value4);
					return result;
				}
			}
		}
		/// <summary>
		/// StartSession needs all 104 bytes from the read, while DeviceLibraryId accepts 71 or
		/// more.
		/// </summary>
		private const int PrefsSize = 104;
		private YEB device;
		private UDB connection;
		private string libraryId;
		/// <summary>
		/// Set by HandleReadyForSync; ComputeGrappaResponse returns null until then.
		/// </summary>
		private byte[] grappa;
		private int sessionValue;
		private bool readyForSync;
		private FFB dispatcher;
		/// <summary>
		/// Waiter for the finish command, replaced each time a session starts.
		/// </summary>
		private MMK finishOperation;
		private bool flag;
		/// <summary>
		/// Cleared when a session starts and set again when the finish command's handler runs.
		/// </summary>
		private bool isIdle = true;
		private object syncRoot = new object();
		public event GFB MessageReceived;
		public IFB(YEB device) : base(device, IGB.I(43773))
		{
			this.device = device;
			dispatcher = new FFB(this);
			if (OUK.I(NUK.Verbose))
			{
				FB = true;
			}
		}
		public bool IsReadyForSync
		{
			get
			{
				return readyForSync;
			}
		}
		public bool IsIdle
		{
			get
			{
				return isIdle;
			}
		}
		public bool Flag
		{
			get
			{
				return flag;
			}
			set
			{
				flag = value;
			}
		}
		/// <summary>
		/// Empty when GB reports false or fewer than 71 bytes are read. Otherwise the 16 GUID bytes
		/// are taken in reverse: index i reads buffer[71 - i], so guidBytes[0] is buffer[71] and
		/// guidBytes[15] is buffer[56]. ZSK.I then formats the Guid.
		/// </summary>
		public string DeviceLibraryId
		{
			get
			{
				string result = string.Empty;
				if (device.I.GB(IGB.I(43569)))
				{
					byte[] buffer = new byte[PrefsSize];
					int read = 0;
					using (Stream stream = device.I.DB(IGB.I(43569), PEB.Z))
					{
						read = stream.Read(buffer, 0, buffer.Length);
						if (read >= 71)
						{
							byte[] guidBytes = new byte[16];
							for (int i = 0; i < guidBytes.Length; i++)
							{
								guidBytes[i] = buffer[guidBytes.Length - i + 55];
							}
							result = ZSK.I(new Guid(guidBytes));
						}
					}
				}
				return result;
			}
		}
		public int SessionValue
		{
			get
			{
				return sessionValue;
			}
		}
		public FFB Dispatcher
		{
			get
			{
				return dispatcher;
			}
		}
		protected override void BB(bool disposing)
		{
			if (disposing)
			{
				CB();
			}
			base.BB(disposing);
		}
		/// <summary>
		/// The &amp;&amp; short-circuits, so the session starts only after the base connect
		/// succeeds, and a false from StartSession fails the whole connect.
		/// </summary>
		protected override bool AB(TFB lockdown, bool Z)
		{
			return base.AB(lockdown, Z) && StartSession();
		}
		/// <summary>
		/// A full 104-byte read goes to DB. A missing or shorter file falls back to the default
		/// header, whose LibraryId becomes the session id.
		/// </summary>
		private bool StartSession()
		{
			WEB fileSystem = device.I;
			if (fileSystem.GB(IGB.I(43569)))
			{
				byte[] buffer = new byte[PrefsSize];
				int read = 0;
				using (Stream stream = fileSystem.DB(IGB.I(43569), PEB.Z))
				{
					read = stream.Read(buffer, 0, buffer.Length);
				}
				if (read >= PrefsSize)
				{
					return DB(buffer);
				}
			}
			return StartSession(HFB.Default);
		}
		private bool StartSession(HFB header)
		{
			string id = header.LibraryId.ToString(IGB.I(2229));
			return StartSession(id);
		}
		/// <summary>
		/// Runs under the service lock. TryAddHandler lets a later session on the same dispatcher
		/// keep the first handlers instead of throwing on duplicates.
		/// </summary>
		private bool StartSession(string id)
		{
			bool started = false;
			lock (syncRoot)
			{
				libraryId = id;
				isIdle = false;
				dispatcher.TryAddHandler(IGB.I(43638), new GFB(HandleSyncFinished));
				dispatcher.TryAddHandler(IGB.I(32730), new GFB(ForwardMessage));
				dispatcher.TryAddHandler(IGB.I(43661), new GFB(HandleDisconnectMessage));
				dispatcher.TryAddHandler(IGB.I(43696), new GFB(HandleReadyForSync));
				// The previous finish waiter is disposed first, so it leaves pending and is not
				// completed by the next finish message.
				if (finishOperation != null)
				{
					((IDisposable)finishOperation).Dispose();
					finishOperation = null;
				}
				finishOperation = dispatcher.Expect(IGB.I(43638));
				// A new connection is made for each session from the base's DB. sessionValue and
				// the receive loop are set up only if opening it with the file system and id
				// succeeds.
				connection = new UDB(((RFB)this).DB);
				started = connection.I(device.I, id);
				if (started)
				{
					sessionValue = connection.Z;
					dispatcher.Start();
				}
			}
			return started;
		}
		/// <summary>
		/// Every waiter is completed with failure before the base shutdown runs.
		/// </summary>
		public override void CB()
		{
			lock (syncRoot)
			{
				dispatcher.CancelAll();
			}
			base.CB();
		}
		private void HandleDisconnectMessage(string command, ILJ message)
		{
			CB();
		}
		/// <summary>
		/// Only resets flags; any finishOperation waiter is completed by the loop after this
		/// handler returns.
		/// </summary>
		private void HandleSyncFinished(string command, ILJ message)
		{
			readyForSync = false;
			isIdle = true;
		}
		/// <summary>
		/// Copying the event to a local keeps a subscriber removed on another thread, between the
		/// null check and the call, from causing a NullReferenceException.
		/// </summary>
		private void ForwardMessage(string command, ILJ message)
		{
			GFB handler = MessageReceived;
			if (handler != null)
			{
				handler(command, message);
			}
		}
		/// <summary>
		/// readyForSync is set even when the message does not deserialize to
		/// AirCommand&lt;ReadyForSync&gt;; grappa is replaced only when it does.
		/// </summary>
		private void HandleReadyForSync(string command, ILJ message)
		{
			readyForSync = true;
			NLJ serializer = new NLJ();
			AirCommand<ReadyForSync> readyCommand = serializer.I(message, typeof(AirCommand<ReadyForSync>)) as AirCommand<ReadyForSync>;
			if (readyCommand != null)
			{
				grappa = readyCommand.Params.DeviceInfo.Grappa;
			}
		}
		/// <summary>
		/// Photo maps to VDB.Z; every other category maps to VDB.I.
		/// </summary>
		public VDB GetDataClass(MediaCategoryType category)
		{
			switch (category)
			{
			case MediaCategoryType.Photo:
				return VDB.Z;
			default:
				return VDB.I;
			}
		}
		/// <summary>
		/// When the service is down, it returns a GMK built with false instead of a waiter. The
		/// waiter is created before the request is sent so a quick reply is caught, and AB is
		/// called on it when the send fails.
		/// </summary>
		public MMK RequestSync(BKK callback, object state)
		{
			if (!base.EB)
			{
				return new GMK(false, callback, state);
			}
			MMK operation = dispatcher.Expect(IGB.I(32730), true, callback, state);
			if (!connection.AB())
			{
				operation.AB();
			}
			return operation;
		}
		/// <summary>
		/// Like the other send methods, it returns false without touching the connection while the
		/// service is down; otherwise it returns the connection call's result.
		/// </summary>
		public bool SendAssetInfo(string assetId, MediaCategoryType category, long first, long second)
		{
			if (!base.EB)
			{
				return false;
			}
			return connection.I(GetDataClass(category), assetId, first, second);
		}
		public bool SendAssetInfo(string assetId, MediaCategoryType category, int value)
		{
			if (!base.EB)
			{
				return false;
			}
			return connection.I(GetDataClass(category), assetId, value);
		}
		public bool SendRequest(int value)
		{
			if (!base.EB)
			{
				return false;
			}
			return connection.Z(value);
		}
		public bool SendRequest(string value)
		{
			if (!base.EB)
			{
				return false;
			}
			return connection.Z(value);
		}
		public MMK BeginSync()
		{
			return BeginSync(null, null);
		}
		/// <summary>
		/// Groups three waiters in an INK with HNK.Any and passes primary separately. The failure
		/// and finish waiters are made with isSuccess false, so they end with UF false even when
		/// their message arrives. Nothing is sent here.
		/// </summary>
		public MMK BeginSync(BKK callback, object state)
		{
			MMK primary = dispatcher.Expect(IGB.I(43721), true);
			MMK failure = dispatcher.Expect(IGB.I(33007), false);
			MMK finished = dispatcher.Expect(IGB.I(43638), false);
			MMK[] operations = new MMK[] { primary, failure, finished };
			return new INK(operations, INK.HNK.Any, primary, callback, state);
		}
		public MMK WaitForSyncFinished()
		{
			return dispatcher.Expect(IGB.I(43638), true);
		}
		public bool RequestFinish()
		{
			if (base.EB)
			{
				return connection.Z();
			}
			return false;
		}
		public bool Acknowledge(MediaCategoryType category)
		{
			return connection.I(true);
		}
		public bool SendAssetPath(string assetId, MediaCategoryType category, string path)
		{
			if (!base.EB)
			{
				return false;
			}
			return connection.Z(GetDataClass(category), assetId, path);
		}
		/// <summary>
		/// The waiters exist before the send so its reply cannot be missed. If the send fails, AB
		/// is called on the group, which is still returned.
		/// </summary>
		public MMK SendAssetPath(string assetId, MediaCategoryType category, string path, BKK callback, object state)
		{
			MMK primary = dispatcher.Expect(IGB.I(43721));
			MMK failure = dispatcher.Expect(IGB.I(33007));
			MMK[] operations = new MMK[] { primary, failure };
			INK operation = new INK(operations, INK.HNK.Any, primary, callback, state);
			if (SendAssetPath(assetId, category, path))
			{
				return operation;
			}
			((TLK)operation).AB();
			return operation;
		}
		public bool SendAssetMetadata(string assetId, MediaCategoryType category, string path, ILJ metadata, string extra)
		{
			if (!base.EB)
			{
				return false;
			}
			return connection.I(GetDataClass(category), assetId, path, metadata, extra);
		}
		public MMK SendAssetMetadata(string assetId, MediaCategoryType category, string path, ILJ metadata, string extra, BKK callback, object state)
		{
			MMK primary = dispatcher.Expect(IGB.I(43721));
			MMK failure = dispatcher.Expect(IGB.I(33007));
			MMK[] operations = new MMK[] { primary, failure };
			INK operation = new INK(operations, INK.HNK.Any, primary, callback, state);
			if (SendAssetMetadata(assetId, category, path, metadata, extra))
			{
				return operation;
			}
			((TLK)operation).AB();
			return operation;
		}
		/// <summary>
		/// Scales the percent to a fraction with floating division, so 45 gives 0.45, and overall
		/// is 0.
		/// </summary>
		public bool SendProgress(string assetId, MediaCategoryType category, int percent)
		{
			return SendProgress(assetId, category, percent / 100d, 0d);
		}
		public bool SendProgress(string assetId, MediaCategoryType category, double progress, double overall)
		{
			if (!base.EB)
			{
				return false;
			}
			return connection.Z(GetDataClass(category), assetId, progress, overall);
		}
		private bool RequestDataClass(MediaCategoryType category)
		{
			if (!base.EB)
			{
				return false;
			}
			return connection.I(GetDataClass(category));
		}
		/// <summary>
		/// Waits on the same command that HandleReadyForSync handles, so by the time this waiter
		/// completes, readyForSync and grappa are already updated.
		/// </summary>
		public MMK RequestDataClass(MediaCategoryType category, BKK callback, object state)
		{
			MMK primary = dispatcher.Expect(IGB.I(43696), true);
			MMK failure = dispatcher.Expect(IGB.I(33007), false);
			MMK[] operations = new MMK[] { primary, failure };
			INK operation = new INK(operations, INK.HNK.Any, primary, callback, state);
			if (!RequestDataClass(category))
			{
				((TLK)operation).AB();
			}
			return operation;
		}
		public bool ClearDataClass(MediaCategoryType category)
		{
			if (!base.EB)
			{
				return false;
			}
			return connection.AB(GetDataClass(category));
		}
		/// <summary>
		/// secondary comes before primary in the array, while primary is still passed as the INK's
		/// main operation.
		/// </summary>
		public MMK WaitForSyncStart(BKK callback, object state)
		{
			MMK primary = dispatcher.Expect(IGB.I(43721), true);
			MMK secondary = dispatcher.Expect(IGB.I(43746), true);
			MMK failure = dispatcher.Expect(IGB.I(33007), false);
			MMK[] operations = new MMK[] { secondary, primary, failure };
			return new INK(operations, INK.HNK.Any, primary, callback, state);
		}
		/// <summary>
		/// Returns null while the service is down, before a ready message has supplied grappa, or
		/// when data is null.
		/// </summary>
		public byte[] ComputeGrappaResponse(byte[] data)
		{
			if (!base.EB || grappa == null || data == null)
			{
				return null;
			}
			return connection.I(grappa, grappa.Length, data, data.Length);
		}
		/// <summary>
		/// Returns null when the service is down or the connection read reports failure; Run skips
		/// the null and checks EB again.
		/// </summary>
		private ILJ ReceiveMessage()
		{
			if (base.EB)
			{
				ILJ message;
				if (connection.I(out message))
				{
					return message;
				}
			}
			return null;
		}
	}
}
