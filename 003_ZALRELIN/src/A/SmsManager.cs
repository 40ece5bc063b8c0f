using UR = ZALRELIN.Device.Android.Connection;
using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections.Generic;

using ZALRELIN.Device;
using ZALRELIN.Device.Android.Protocols;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	/// <summary>
	/// Manages SMS on the device and the computer SMS database.
	/// </summary>
	internal class SmsManager : ZAP, HM, XNP, LRN, PJP
	{
		private static readonly string[] _smsApplications = new string[] { "com.android.mms", "com.android.contacts", "com.ume.android.lite" };

		private FV _androidDevice;

		private const CAP _maxFilterableRecordCount = (CAP)50;

		/// <summary>
		///  Gets the object to interact with the computer SMS database.
		/// </summary>
		private NM _account;

		/// <summary>
		/// XPath expression for finding SMS information received from the device.
		/// </summary>
		private const string _expression = "/msg/body[@ns='sms']";

		// Cached SMS threads
		private TM _computerSmsThreads;

		/// <summary>
		/// The name of the SMS application that was the default one on the device.
		/// </summary>
		internal string DefaultSmsApplication;

		// Queue of the outgoing messages
		private JAN _sendQueue;

		internal int PendingCount;

		/// <summary>
		/// The next id a message made here is given; each message read from the phone moves it
		/// beyond its own id.
		/// </summary>
		internal int NextId;

		private GAP _messageChanged;

		/// <summary>
		/// The message service of the hub: the phone's threads (the account), the computer's
		/// thread of messages received and sent here, the send queue (off: each message is sent at
		/// once) and the handler of the messages the phone pushes.
		/// </summary>
		internal SmsManager(FV device)
		{
			_androidDevice = device;
			_account = new NM(this);
			_computerSmsThreads = new TM(this, 0, new string[0], DateTime.Now);
			_sendQueue = new JAN(new OMN(this.SendQueuedIfAny), false);
			device.Client.Dispatcher.Register(_expression, new PacketReceivedHandler(this.OnBulkSmsReceivedEventHandler));
		}


		#region Public methods

		/// <summary>
		/// Clears the cached SMS threads and messages.
		/// </summary>
		internal void Reset()
		{
			_account.JU();
			_computerSmsThreads.IG.ListClear();
		}

		/// <summary>
		/// Creates a SMS and sends it.
		/// </summary>
		/// <param name="number">The recipient number.</param>
		/// <param name="content">The message content.</param>
		/// <param name="type">The message type.</param>
		/// <param name="completedHandler">The callback to notify once the operation has completed.</param>
		/// <param name="task">The send operation.</param>
		/// <returns>The created message, or null if the number or the content is empty.</returns>
		public DTP SendSms(string number, string content, LTP type, SyncCompletedHandler completedHandler, out XJN task)
		{
			if (!string.IsNullOrEmpty(number) && !string.IsNullOrEmpty(content))
			{
				// The message is added to the cached thread before sending, so it shows up even if
				// sending fails.
				JM message = _computerSmsThreads.IG.Z(type, number, content);
				task = message.BeginSend(_androidDevice.Client, completedHandler);
				return message;
			}

			task = null;
			return null;
		}

		/// <summary>
		/// Removes all SMS messages from the device.
		/// </summary>
		/// <param name="completedHandler">The callback to notify once the operation has completed.</param>
		/// <param name="stateInfo">The state object of the request.</param>
		public XJN RemoveAll(SyncCompletedHandler completedHandler, object stateInfo)
		{
			return this.Connection.Query(new IQPacket(IQPacketType.set, new MediaIQQuery("sms", MediaAction.remove)), new IQResponseEventHandler(this.OnRemoveAllResponse), completedHandler, stateInfo);
		}

		/// <summary>
		/// Transfers SMS between the device and the computer.
		/// </summary>
		/// <param name="mode">The transfer mode.</param>
		/// <param name="completedHandler">The callback to notify once the operation has completed.</param>
		/// <param name="stateInfo">The state object of the request.</param>
		public XJN Transfer(SJP mode, SyncCompletedHandler completedHandler, object stateInfo)
		{
			switch (mode)
			{
				case SJP.I: // keep what is loaded
					return new VJN(true, completedHandler, stateInfo);
				case SJP.Z: // load when not loaded yet
					// A backup already completed returns a finished task instead of syncing again.
					if (_account.SyncState == EIN.Completed)
					{
						return new VJN(true, completedHandler, stateInfo);
					}
					return _account.I(completedHandler, stateInfo);
				case SJP.DL: // clear
					return this.RemoveAll(completedHandler, stateInfo);
				default:
					throw new ArgumentOutOfRangeException("mode");
			}
		}

		/// <summary>
		/// Sets this application or the previous one as the default SMS application.
		/// </summary>
		/// <param name="mode">The transfer mode.</param>
		/// <param name="completedHandler">The callback to notify once the operation has completed.</param>
		/// <param name="stateInfo">The state object of the request.</param>
		public XJN ChangeDefaultApplication(SJP mode, SyncCompletedHandler completedHandler, object stateInfo)
		{
			YMN task = null;
			if (mode == SJP.Restore)
			{
				// Restore switches back to the app recorded as default earlier; other modes make
				// this tool the default.
				task = new ZP(this, this.DefaultSmsApplication, null, null);
			}
			else
			{
				task = new ZP(this, _androidDevice.LW.BQ, null, null);
			}
			if (task != null)
			{
				task.PL();
			}
			return task;
		}

		/// <summary>
		/// Processes the queued messages.
		/// </summary>
		public bool FlushPending()
		{
			_sendQueue.I();
			return true;
		}

		/// <summary>
		/// Processes the queued messages.
		/// </summary>
		public void SendPending()
		{
			_sendQueue.I();
		}

		/// <summary>
		/// Processes the queued messages.
		/// </summary>
		/// <param name="completedHandler">The callback to notify once the operation has completed.</param>
		/// <param name="stateInfo">The state object of the request.</param>
		public XJN SendPending(SyncCompletedHandler completedHandler, object stateInfo)
		{
			return _sendQueue.I(completedHandler, stateInfo);
		}

		/// <summary>
		/// Sends the specified message, or queues it when queuing is enabled.
		/// </summary>
		/// <param name="message">The message to send.</param>
		internal void Send(JN message)
		{
			if (_sendQueue.Enabled)
			{
				_sendQueue.Z(message);
			}
			else
			{
				XJN task = message.PL(_androidDevice.Client);
			}
		}

		#endregion


		#region Private methods

		private bool SendQueuedIfAny(YMN task, object stateInfo)
		{
			// An empty queue counts as success without creating a task. The given stateInfo is not
			// passed on.
			return _sendQueue.DL <= 0 || this.SendQueued(task, null);
		}

		private bool SendQueued(YMN task, object stateInfo)
		{
			bool result = true;
			JN[] messages = _sendQueue.I<JN>();
			if (messages.Length > 0)
			{
				result = task.NB(new BN(this, messages, null, null));
				// Sending queued messages also calls AU on the account.
				_account.AU();
			}
			return result;
		}

		#endregion


		#region Properties

		/// <summary>
		///  Gets a value indicating whether the device supports reading and setting the default SMS application.
		/// </summary>
		public bool CanSetDefaultApplication
		{
			// Version 9 or higher of this value is needed for the device to answer the default-app
			// queries.
			get { return (int)_androidDevice.AW.IS >= 9; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the current SMS application is the default one.
		/// </summary>
		public bool DefaultApplicationIsCurrent
		{
			get { return string.Equals(this.DefaultApplication, _androidDevice.LW.BQ, StringComparison.InvariantCultureIgnoreCase); }
			set
			{
				string application;
				if (value)
				{
					application = _androidDevice.LW.BQ;
				}
				else
				{
					application = this.DefaultSmsApplication;
				}
				this.DefaultApplication = application;
			}
		}

		/// <summary>
		/// Gets or sets the name of the default application to send and receive SMS.
		/// </summary>
		public string DefaultApplication
		{
			get
			{
				string defaultApplication = this.DefaultSmsApplication;

				// Set default application name
				if (string.IsNullOrEmpty(defaultApplication))
				{
					defaultApplication = _androidDevice.LW.BQ;
				}

				// Get default application from the device
				if (this.CanSetDefaultApplication)
				{
					IQResponseEventHandler responseEventHandler = (object sender, IQResponseEventArgs e) =>
					{
						if (e.State == IQResponseType.response)
						{
							var response = e.GetResponse<InstallAppResponse>();
							// The lambda runs while VB waits, so the captured local is updated
							// before it is returned.
							this.DefaultSmsApplication = defaultApplication = response.item.packagename;
						}
					};
					// Send packet
					XJN handler = this.Connection.Query(new IQPacket(IQPacketType.get, new MediaIQQuery(Const.ID_ANDROID_SMS, MediaAction.smsapp)), responseEventHandler, this);
					if (handler != null)
					{
						// Wait for execution (no exception handling needed)
						if (!handler.VB(20000))
						{
							handler.DL();
						}
					}
				}

				return defaultApplication;
			}
			set
			{
				// Set default application
				if (this.CanSetDefaultApplication)
				{
					// Send packet
					XJN handler = this.Connection.Query(new IQPacket(IQPacketType.set, new AppInfoQuery(MediaAction.smsapp, value)), (IQResponseEventHandler)null, null);
				}
			}
		}

		/// <summary>
		/// Gets the SMS count on the device.
		/// </summary>
		public int SmsCount
		{
			get
			{
				// Counts come from the most complete source: the synced cache, then the account
				// total, then a sum over threads.
				if (_computerSmsThreads.IG.SyncState == EIN.Completed)
				{
					return _computerSmsThreads.IG.Count;
				}
				if (_account.JU == EIN.Completed)
				{
					return _account.RM.Z;
				}

				int threadCount = 0;
				foreach (FAP item in (IEnumerable<FAP>)_account)
				{
					TM devicePhoneThread = (TM)item;
					threadCount += devicePhoneThread.IG.Count;
				}
				return threadCount;
			}
		}

		/// <summary>
		/// Gets the device connection.
		/// </summary>
		public UR Connection
		{
			get { return _androidDevice.Client; }
		}

		/// <summary>
		/// Gets the device.
		/// </summary>
		public FV Device
		{
			get { return _androidDevice; }
		}

		/// <summary>
		/// Gets the object to interact with the computer SMS database.
		/// </summary>
		KAP ZAP.OG
		{
			get { return _account; }
		}

		/// <summary>
		/// Gets the object to interact with the computer SMS database.
		/// </summary>
		public NM Account
		{
			get { return _account; }
		}

		/// <summary>
		/// Gets the SMS messages.
		/// </summary>
		EAP ZAP.SG
		{
			get { return _computerSmsThreads.IG; }
		}

		/// <summary>
		/// Gets the SMS messages.
		/// </summary>
		public RM Messages
		{
			get { return _computerSmsThreads.IG; }
		}

		/// <summary>
		/// Gets the number of items that can be filtered.
		/// </summary>
		public CAP MaxFilterableRecordCount
		{
			get { return _maxFilterableRecordCount; }
		}

		/// <summary>
		/// Gets the names of the known SMS applications.
		/// </summary>
		public string[] SmsApplications
		{
			get { return _smsApplications; }
		}

		/// <summary>
		/// Gets the media format of the SMS data.
		/// </summary>
		public JXP MediaFormat
		{
			get { return MNS.DL(_androidDevice.AW.ScreenSize, (MediaType)2, HOB.iOS); }
		}

		NNP XNP.TW
		{
			get { return (NNP)46; }
		}

		/// <summary>
		/// Gets a value indicating whether outgoing messages are queued.
		/// </summary>
		public bool IsQueueEnabled
		{
			get { return _sendQueue.Enabled; }
		}

		/// <summary>
		/// Gets the interval used when sending messages.
		/// </summary>
		public int SendInterval
		{
			get { return 10; }
		}

		/// <summary>
		/// Raised when a SMS is received.
		/// </summary>
		public event SmsReceivedEventHandler SmsReceived;

		#endregion


		#region Events handlers

		/// <summary>
		/// Handles bulk SMS.
		/// </summary>
		/// <param name="sender">The message router.</param>
		/// <param name="e">The XML element that contains the message.</param>
		private void OnBulkSmsReceivedEventHandler(object sender, System.Xml.XmlElement e)
		{
			if (e == null)
			{
				return;
			}

			// Get the message
			MsgResponsePacket msgResponsePacket = new MsgResponsePacket(e, typeof(ReceiveSmsMsgBody));
			ReceiveSmsMsgBody msgBody = msgResponsePacket.Body as ReceiveSmsMsgBody;
			if (msgBody != null)
			{
				if (msgBody.sms != null)
				{
					// Messages whose id starts with the device prefix are ignored.
					if (!msgResponsePacket.Id.StartsWith(Const.ID_DEVICE_ANDROID))
					{
						// flags stays 0 here, so every received message increases the unread
						// count.
						StateFlags flags = 0;
						// Create corresponding device objects.
						JM deviceDatabaseSms = null;
						int deviceThreadId = msgBody.sms.threadid;
						int deviceContactId = msgBody.sms.contactid;
						string deviceContactName = msgBody.sms.name;
						// Get the device SMS thread.
						TM deviceSmsThread = _account.UQ(deviceThreadId);
						// A thread that is not known yet is created from this first message.
						if (deviceSmsThread == null)
						{
							deviceSmsThread = _account.Z(deviceThreadId, msgBody.sms.number, deviceContactId, deviceContactName, msgBody.sms.content, ConvertHelper.FromUnixTime(msgBody.sms.time));
						}
						// Update SMS database.
						if (deviceSmsThread != null)
						{
							deviceDatabaseSms = new JM(deviceSmsThread, msgBody.sms);
							deviceSmsThread.IG.Add(deviceDatabaseSms);
							deviceSmsThread.XJ = deviceSmsThread.IG.Count;
							deviceSmsThread.IJ = deviceDatabaseSms.DJ;
							deviceSmsThread.WJ = deviceDatabaseSms.WJ;
							if (flags == 0)
							{
								deviceSmsThread.NJ++;
								deviceSmsThread.RJ = false;
							}
							deviceDatabaseSms.DH();
							deviceSmsThread.DH();
						}

						// Get contact name
						if (String.IsNullOrEmpty(deviceContactName))
						{
							// deviceSmsThread is null here only if creation failed.
							deviceContactName = deviceSmsThread.VQ;
						}

						// Update computer SMS database.
						var computerDatabaseSms = new JM(_computerSmsThreads, msgBody.sms);
						_computerSmsThreads.IG.Add(computerDatabaseSms);
						_computerSmsThreads.XJ = _computerSmsThreads.IG.Count;
						_computerSmsThreads.IJ = computerDatabaseSms.DJ;
						_computerSmsThreads.WJ = computerDatabaseSms.WJ;
						if (flags == 0)
						{
							_computerSmsThreads.NJ++;
							_computerSmsThreads.RJ = false;
						}
						computerDatabaseSms.DH();
						_computerSmsThreads.DH();


						// Raise the event
						this.RaiseSmsReceived(new SmsReceivedEventArgs(deviceSmsThread, deviceDatabaseSms, msgBody.sms.number, deviceContactName, msgBody.sms.content, flags));
					}
				}
			}
		}

		/// <summary>
		/// Handles the response to the request that removes all SMS.
		/// </summary>
		/// <param name="sender">The message router.</param>
		/// <param name="e">A <see cref="IQResponseEventArgs"/> object that contains the response.</param>
		private void OnRemoveAllResponse(object sender, IQResponseEventArgs e)
		{
			if (e.State == IQResponseType.response)
			{
				// After the device confirms, the local list is emptied and the sync is marked
				// completed so a backup is not repeated.
				_account.ListClear();
				_account.AU();
				_account.SyncState = EIN.Completed;
			}
			else
			{
				_account.SyncState = EIN.Failed;
			}
		}

		#endregion


		/// <summary>
		/// Raises the <see cref="SmsReceived"/> event.
		/// </summary>
		/// <summary>
		/// Raises ZAP's message notice (a message sent or received on one of the threads).
		/// </summary>
		internal void RaiseMessageChanged(YAP e)
		{
			GAP handler = _messageChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		event GAP ZAP.QM
		{
			add { _messageChanged += value; }
			remove { _messageChanged -= value; }
		}

		DTP ZAP.YR(string number, string content, LTP type, SyncCompletedHandler completedHandler, out XJN task)
		{
			return this.SendSms(number, content, type, completedHandler, out task);
		}

		CAP ZAP.TW
		{
			get { return this.MaxFilterableRecordCount; }
		}

		int ZAP.UR
		{
			get { return this.SmsCount; }
		}

		string[] XNP.JW
		{
			get { return this.SmsApplications; }
		}

		JXP XNP.AW
		{
			get { return this.MediaFormat; }
		}

		XJN PJP.SW(SyncCompletedHandler completedHandler, object stateInfo)
		{
			return this.RemoveAll(completedHandler, stateInfo);
		}

		XJN PJP.XW(SJP mode, SyncCompletedHandler completedHandler, object stateInfo)
		{
			return this.Transfer(mode, completedHandler, stateInfo);
		}

		XJN PJP.NW(SJP mode, SyncCompletedHandler completedHandler, object stateInfo)
		{
			return this.ChangeDefaultApplication(mode, completedHandler, stateInfo);
		}

		internal void RaiseSmsReceived(SmsReceivedEventArgs e)
		{
			// AU runs before handlers are called, and it runs even when nobody is subscribed.
			_account.AU();
			// The delegate is copied first so that a handler unsubscribing between the null check
			// and the call cannot cause a null reference.
			SmsReceivedEventHandler smsReceivedEventHandler = this.SmsReceived;
			if (smsReceivedEventHandler != null)
			{
				smsReceivedEventHandler(this, e);
			}
		}
	}
}
