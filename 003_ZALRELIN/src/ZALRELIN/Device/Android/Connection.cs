/*
 * Keeps a TCP connection to a device that carries an XML stream of iq stanzas, and runs three
 * threads over it: one writes queued packets, one reads and rebuilds stanzas, and one routes what
 * was read. Callers queue SenderPacket objects through Send, Query or Post. Queries and messages
 * register a PerPacketHandler under their id before they are written, so the reply with that id
 * attribute reaches them. The reader treats the first top-level element as the session opening and
 * turns each nested element into an XmlElement on PacketHandlerQueue. The routing thread hands
 * each element to its handler, the collector, the XPath dispatcher and the PacketReceived event.
 * BeginSynchronous, WaitResponse and EndSynchronous bracket a session, while DrainAndClose and
 * several AutoResetEvents coordinate the threads until CloseImpl stops them in order.
 */
namespace ZALRELIN.Device.Android
{
	using A;
	using System;
	using System.Diagnostics;
	using System.Net.Sockets;
	using System.Text;
	using System.Threading;
	using System.Collections;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Xml;
	using System.IO;
    using MT = ZALRELIN.Threading;
    using ZALRELIN.Device.Android.Protocols;
    using ZALRELIN.Device.Android.Protocols.Packets;

    internal class Connection : ConnectionBase, IDisposable
	{
		/// <summary>
		/// Name of the stream's root element: the opening line, the closing tag and the reader's
		/// top-level check all use it.
		/// </summary>
		private const string TagIQ = "iq";

		/// <summary>
		/// Null whenever the connection is down. Active, all three threads and the channels read
		/// it, and CloseImpl clears it before closing the client.
		/// </summary>
		private TcpClient _tcp;
		/// <summary>
		/// Kept here so that every TcpClient created later by StartSynchronous gets it, not only
		/// the current one.
		/// </summary>
		private int _sendTimeout;

		/// <summary>
		/// Reader thread running OndoReceiver. CloseImpl clears it, so the next successful connect
		/// starts a new one.
		/// </summary>
		private Thread _thrRd;
		/// <summary>
		/// Writer thread running OndoSender; a new one is started on every successful connect.
		/// </summary>
		private Thread _thrWr;
		/// <summary>
		/// Routing thread running OndoPerQueueHandler. It survives a close without drain, so
		/// StartSynchronous starts one only when none is recorded.
		/// </summary>
		private Thread _thrPerQ;
		/// <summary>
		/// Wakes the writer when a packet is queued, and at close.
		/// </summary>
		private AutoResetEvent _evWr;
		/// <summary>
		/// Set by the writer after each packet is written, and at close. WaitSynchronous waits on
		/// it to recheck whether its own packet went out.
		/// </summary>
		private AutoResetEvent _evWrStop;
        /// <summary>
        /// Gate that the writer waits on for at most 20 seconds before each packet. The reader, the
        /// routing thread, StartSynchronous and CloseImpl set it.
        /// </summary>
        private AutoResetEvent _evWrFinish;
        /// <summary>
        /// Wakes the routing thread when an element is queued on _lPerQ, and at a draining close.
        /// </summary>
        private AutoResetEvent _evPerQ;
        /// <summary>
        /// Released by TriggerReceived when the peer's opening arrives, by SignalResponse, and by a
        /// draining close. WaitResponse blocks on it.
        /// </summary>
        private AutoResetEvent _evQResponse;
        private SenderQueue _list;
		private PacketHandlerQueue _lPerQ;
		/// <summary>
		/// Pending reply handlers keyed by the id their packet was written with. Every access locks
		/// its SyncRoot.
		/// </summary>
		private PerPacketHandlerCollection _dictHandlers;
		private DataCollector _collector;
		/// <summary>
		/// True after a successful StartSynchronous. It lets CloseImpl run once the socket has
		/// dropped and raise ConnectionClosed only once.
		/// </summary>
		private bool _bActive;
		/// <summary>
		/// Environment.TickCount at the reader's last top-level read; RecentlyActive compares
		/// against it.
		/// </summary>
		private int _uLastActivity;
		internal string _uid;
		/// <summary>
		/// Upper bound, in milliseconds, on how long the writer sleeps between passes when nothing
		/// wakes it.
		/// </summary>
		private int _maxTimeoutIQspecified = 30000;

		private readonly ZALRELIN.Device.Android.Protocols.PacketDispatcher _dispatcher;
		private SocketChannel _channel;
		internal DeviceConnectionManager _manager;

		/// <summary>
		/// All events start unsignalled. StartSynchronous opens the writer gate before any writer
		/// thread runs.
		/// </summary>
		public Connection()
		{
			_dictHandlers = new PerPacketHandlerCollection();
			_collector = new DataCollector();
			_dispatcher = new ZALRELIN.Device.Android.Protocols.PacketDispatcher();
			_list = new SenderQueue();
			_lPerQ = new PacketHandlerQueue();
			_evWr = new AutoResetEvent(false);
            _evWrStop = new AutoResetEvent(false);
            _evQResponse = new AutoResetEvent(false);
            _evWrFinish = new AutoResetEvent(false);
            _evPerQ = new AutoResetEvent(false);
		}

		/// <summary>
		/// Drops every queued packet and element unwritten, sets the events so that any thread
		/// blocked on them wakes, then closes, which joins the threads.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_list.Clear();
				_lPerQ.Clear();
				if (_evWr != null)
				{
					_evWr.Set();
				}
				if (_evWrStop != null)
				{
					_evWrStop.Set();
				}
				if (_evWrFinish != null)
				{
					_evWrFinish.Set();
				}
				if (_evWrStop != null)
				{
					_evWrStop.Set();
				}

				Close();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Writes one line of the form "iq &lt;type&gt; &lt;wait&gt; &lt;OYN.LL&gt;" and waits
		/// until it is on the wire. With wait 5000, the third field is "5000", formatted the same
		/// under any culture. The result is that of SendSynchronous.
		/// </summary>
		public bool BeginSynchronous(GUQ type, int wait)
		{
			string version = OYN.LL;
			string text = string.Format(NumberFormatInfo.InvariantInfo, "{0} {1} {2} {3}", TagIQ, type.ToString(), wait, version);
			return SendSynchronous(text, true);
		}

		/// <summary>
		/// Writes a fixed text line through SendSynchronous. OndoReader calls it right after the
		/// reconnect that a wait attribute asks for.
		/// </summary>
		private bool SendOpening(bool wait)
		{
			return SendSynchronous(string.Format("IQ with name \"{0}\": invalid IQ synchronous packet.", TagIQ), wait);
		}

		/// <summary>
		/// Lets outside code release a WaitResponse that is blocked.
		/// </summary>
		public void SignalResponse()
		{
			if (_evQResponse != null)
			{
				_evQResponse.Set();
			}
		}

		/// <summary>
		/// Connects if needed, writes text and returns DrainAndClose as it stands afterwards. That
		/// value is normally still false, because the reader sets it only when the peer's opening
		/// arrives; WaitResponse is what waits for that.
		/// </summary>
		private bool SendSynchronous(string text, bool wait)
		{
			// With a session already open, nothing is written and success is reported.
			if (Active)
			{
				if (DrainAndClose)
				{
					return true; 
				}
			}
			try
			{
				// Pending handlers are dropped without being called, so replies from an earlier
				// session find no handler.
				DrainAndClose = false;
				_dictHandlers.Clear();

				if (StartSynchronous())
				{
					// Reset before writing, so only a response that comes after this text releases
					// WaitResponse.
					_evQResponse.Reset();
					// With wait set, this blocks until the writer thread has written the text or
					// the connection drops.
					if (!Send(text, wait))
					{
						return false;
					}
					// SequenceNumber restarts once the opening has gone out.
					SequenceNumber = 0;
				}
			}
			catch
			{
				return DrainAndClose;
			}
			return DrainAndClose;
		}

		public void EndSynchronous()
		{
			EndSynchronous(false);
		}

		/// <summary>
		/// Writes the closing root tag when a session is open, or when forced, after dropping every
		/// packet still queued.
		/// </summary>
		private void EndSynchronous(bool force)
		{
			if (Active)
			{
				bool wasSynchronous = DrainAndClose;
				if (wasSynchronous || force)
				{
					DrainAndClose = false;
					_list.Clear();
					// Waits until the tag is written; from OndoReader this blocks the reader until
					// the writer has flushed it.
					Send(string.Format("</{0}>", TagIQ), true);
					if (wasSynchronous && !force)
					{
						// A normal end pauses 100 ms. The forced end from OndoReader skips the
						// pause because it reconnects at once.
						Thread.Sleep(100);
					}
				}
			}
		}

		/// <summary>
		/// Blocks up to timeout milliseconds for the peer's opening unless a session is already
		/// open. The result is whether the session is open now.
		/// </summary>
		public bool WaitResponse(int timeout)
		{
			if (Active)
			{
				if (!DrainAndClose && _evQResponse != null)
				{
					_evQResponse.WaitOne(timeout, false);
				}
			}
			return DrainAndClose;
		}

		/// <summary>
		/// Releases WaitResponse before the base raises its event, so a waiting caller and the
		/// event handlers both see the session as open.
		/// </summary>
		protected override void TriggerReceived(EventArgs e)
		{
			_evQResponse.Set();
			base.TriggerReceived(e);
		}

		/// <summary>
		/// Stops the connection. drain is true for every caller except OndoReader's reconnect.
		/// Without drain, the reader is not joined, the routing thread and its queue survive, and
		/// ConnectionClosed is not raised.
		/// </summary>
		private void CloseImpl(bool drain, EventArgs e)
		{
            // After the first call has cleared _tcp and _bActive, later calls do nothing.
            if (Active || _bActive)
            {
                DrainAndClose = false;
                _list.Clear();
                if (drain && _evQResponse != null)
                {
                    _evQResponse.Set();
                }
                // Opens the gate so that a writer waiting on it proceeds and sees the socket
                // closed.
                _evWrFinish.Set();
                TcpClient tcp = _tcp;
                if (tcp != null)
                {
                    try
                    {
                        if (tcp.Connected)
                        {
                            // Closing the Socket first makes a reader blocked on the stream fail
                            // and end. The timeout lets data already queued on the socket still be
                            // sent.
                            tcp.Client.Close(1000);
                        }
                    }
                    catch (Exception x)
                    {
                        Trace.WriteLine(x.Message);
                    }
                }
                // Releases any WaitSynchronous caller, which then sees Active false.
                _evWrStop.Set();
                Thread t = _thrWr;
                if (t != null)
                {
                    // Cleared before the wake, so a later StartSynchronous records a new writer.
                    _thrWr = null;
                    _evWr.Set();
                    if (t.IsAlive)
                    {
                        // Not joined when the caller is this same thread, because a thread joining
                        // itself would only sit out the 200-second timeout.
                        if (Thread.CurrentThread.ManagedThreadId != t.ManagedThreadId)
                        {
                            t.Join(200000);
                        }
                    }
                }
                t = _thrRd;
                if (t != null)
                {
                    _thrRd = null;
                    // The reader calls CloseImpl itself in both its paths, so the thread-id check
                    // skips joining it from there.
                    if (drain && t.IsAlive)
                    {
                        if (Thread.CurrentThread.ManagedThreadId != t.ManagedThreadId)
                        {
                            t.Join(200000);
                        }
                    }
                }
                t = _thrPerQ;
                if (t != null)
                {
                    // The routing queue is cleared before the wake, so the thread stops instead of
                    // routing elements left over from the old connection.
                    if (drain)
                    {
                        _thrPerQ = null;
                        _lPerQ.Clear();
                        _evPerQ.Set();
                        if (t.IsAlive)
                        {
                            if (Thread.CurrentThread.ManagedThreadId != t.ManagedThreadId)
                            {
                                t.Join(200000);
                            }
                        }
                    }
                }
                // The TcpClient itself is closed only after the threads have stopped or timed out.
                if (tcp != null)
                {
                    _tcp = null;
                    tcp.Close();
                    tcp = null;
                }
                // ConnectionClosed is raised only on a draining close, and only for a connection
                // that StartSynchronous had reported active.
                if (_bActive)
                {
                    _bActive = false;
                    if (drain)
                    {
                        ConnectionClosed(e);
                    }
                }
            }
		}

		/// <summary>
		/// Draining close with empty event args.
		/// </summary>
		public void Close()
		{
			CloseImpl(true, EventArgs.Empty);
		}

		/// <summary>
		/// Connects when there is no live client and starts whatever threads are missing. The
		/// result is Active, also stored in _bActive for CloseImpl.
		/// </summary>
		public override bool StartSynchronous()
		{
			// A live connection is reused as it is; only _bActive is refreshed.
			if (_tcp == null || !_tcp.Connected)
			{
				TcpClient tcp = new TcpClient();
	            tcp.SendTimeout = _sendTimeout;

	            try
	            {
	                // RemoteEndPoint takes precedence. With neither it nor a hostname and a
	                // nonzero port, no connect is tried and the client is closed below.
	                if (RemoteEndPoint != null)
	                {
	                    tcp.Connect(RemoteEndPoint);
	                }
	                else if (!string.IsNullOrEmpty(Hostname) && PortNumber != 0)
	                {
	                    tcp.Connect(Hostname, PortNumber);
	                }
	            }
	            catch (Exception x)
	            {
	                // Raises Error, then Close tears down whatever an earlier connection left
	                // recorded.
	                TriggerError(new ErrorEventArgs(x));
	                Close();
	            }

	            if (tcp.Connected)
				{
					// Stored before the threads start, since each of them reads _tcp and Active.
					_tcp = tcp;
					// Reuses a routing thread that survived a close without drain.
					if (_thrPerQ == null)
					{
						_thrPerQ = new Thread(OndoPerQueueHandler);
						_thrPerQ.IsBackground = true;
						_thrPerQ.Start();
						_evPerQ.Reset();
					}

					if (_thrRd == null)
					{
						_thrRd = new Thread(OndoReceiver);
						_thrRd.IsBackground = true;
						_thrRd.Start();
					}

					// The gate is opened, and the wake and written events are cleared, before the
					// new writer starts.
					_evWrFinish.Set();
					_evWr.Reset();
					_evWrStop.Reset();

					_thrWr = new Thread(OndoSender);
					_thrWr.IsBackground = true;
					_thrWr.Start();
				}
				else
				{
					tcp.Close();
				}
			}
			// Records the outcome so a later CloseImpl runs and raises ConnectionClosed.
			_bActive = Active;
			return _bActive;
		}

		/// <summary>
		/// Fails every pending handler before the base raises the event.
		/// </summary>
		protected override void ConnectionClosed(EventArgs e)
		{
			ClearHandlers();
			base.ConnectionClosed(e);
		}


		/// <summary>
		/// Calls each pending handler with a null element; SendQuery and SendMessage turn that into
		/// an error result. The handlers run with the dictionary lock held.
		/// </summary>
		private void ClearHandlers()
		{
			lock (_dictHandlers.SyncRoot)
			{
				foreach (KeyValuePair<string, PerPacketHandler> kvp in _dictHandlers)
				{
					kvp.Value.TriggerSync(this, null);
				}
				_dictHandlers.Clear();
			}
		}

		/// <summary>
		/// Dictionary.Add throws on an id that is already pending. SendQuery and SendMessage call
		/// this on the writer thread, where the exception raises Error and closes the connection.
		/// </summary>
		internal void AddPacketHandler(string id, PerPacketHandlerFacility syncHandler)
		{
			lock (_dictHandlers.SyncRoot)
			{
				_dictHandlers.Add(id, new PerPacketHandler(this, id, syncHandler));
			}
		}

		/// <summary>
		/// Unregisters and disposes the handler; an unknown id is ignored.
		/// </summary>
		internal void RemovePacketHandler(string id)
		{
			lock (_dictHandlers.SyncRoot)
			{
				if (_dictHandlers.ContainsKey(id))
				{
                    PerPacketHandler h = _dictHandlers[id];
					_dictHandlers.Remove(id);
                    h.Dispose();
				}
			}
		}

        /// <summary>
        /// Same without blocking: returns false when another thread holds the lock or the id is not
        /// pending. The DL cancel paths use it.
        /// </summary>
        internal bool TryRemovePacketHandler(string id)
        {
            bool r = false;
            if (Monitor.TryEnter(_dictHandlers.SyncRoot))
            {
                try
                {
                    if (_dictHandlers.ContainsKey(id))
                    {
                        PerPacketHandler h = _dictHandlers[id];
                        _dictHandlers.Remove(id);
                        h.Dispose();
                        r = true;
                    }
                }
                finally
                {
                    Monitor.Exit(_dictHandlers.SyncRoot);
                }
            }
            return r;
        }

		/// <summary>
		/// Looks up the handler for id and removes every cancelled handler in the same pass. Values
		/// is copied to an array first because removing entries while enumerating it would throw.
		/// The found handler is triggered after the lock is released.
		/// </summary>
		private void ProcessHandlers(string id, XmlElement handler)
		{
			PerPacketHandler syncHandler = null;
			lock (_dictHandlers.SyncRoot)
			{
				_dictHandlers.TryGetValue(id, out syncHandler);
				PerPacketHandler[] arr = new PerPacketHandler[_dictHandlers.Count];
				_dictHandlers.Values.CopyTo(arr, 0);
				for (int i = 0; i < arr.Length; i++)
				{
					PerPacketHandler h = arr[i];
					if (h.IsCancelled)
					{
						_dictHandlers.Remove(h.Id);
					}
				}
			}
			if (syncHandler != null)
			{
				syncHandler.Trigger(handler);
			}
		}

		/// <summary>
		/// Copies every attribute of the reader's current element onto parent, leaving the reader
		/// on the last attribute; the next Read moves past the element.
		/// </summary>
		private void AddChildNodes(XmlNode parent, XmlTextReader textReader)
		{
			while (textReader.MoveToNextAttribute())
			{
				XmlAttribute att = parent.OwnerDocument.CreateAttribute(textReader.Name);
				att.Value = textReader.Value;
				parent.Attributes.Append(att);
			}
		}

		/// <summary>
		/// Rebuilds one stanza from the reader's current element through its matching end tag. For
		/// &lt;iq id="3"&gt;&lt;a/&gt;&lt;/iq&gt;: iq is not empty, so it becomes the parent at
		/// depth 1; a is appended; iq's end tag brings depth to 0, and that element is handed on.
		/// </summary>
		private void ReadFromIQ(XmlTextReader textReader)
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null; // Suppress external reference resolving
			XmlNode parentNode = doc;
			try
			{
				int depth = 0;
				while (Active)
				{
					XmlNodeType nodeType = textReader.NodeType;
					switch (nodeType)
					{
						case XmlNodeType.Element:
							// Read before the attributes, because once the reader sits on an
							// attribute it no longer reports whether the element is empty.
							bool bEmpty = textReader.IsEmptyElement;
							XmlElement childElement = doc.CreateElement(textReader.Prefix, textReader.LocalName, textReader.NamespaceURI);
							parentNode.AppendChild(childElement);
							// loop through the attributes
							if (textReader.AttributeCount > 0)
							{
                                AddChildNodes(childElement, textReader);
							}
							if (bEmpty)
							{
								// An empty element at the top is a whole stanza by itself.
								if (depth == 0)
								{
									ProcessHandlers(childElement);
									return;
								}
							}
							else
							{
								parentNode = childElement;
								depth++;
							}
							break;
						case XmlNodeType.EndElement:
							depth--;
							if (depth == 0)
							{
								ProcessHandlers((XmlElement)parentNode);
								return;
							}
							parentNode = parentNode.ParentNode;
							break;
						case XmlNodeType.Text:
							string text = textReader.Value.Replace('\x0', ' '); // remove null chars
							XmlText textNode = doc.CreateTextNode(text);
							parentNode.AppendChild(textNode);
							break;
						case XmlNodeType.CDATA:
							XmlCDataSection dataNode = doc.CreateCDataSection(textReader.Value);
							parentNode.AppendChild(dataNode);
							break;
						case XmlNodeType.Comment:
							XmlComment commentNode = doc.CreateComment(textReader.Value);
							parentNode.AppendChild(commentNode);
							break;
						case XmlNodeType.Whitespace:
							XmlWhitespace whiteSpace = doc.CreateWhitespace(textReader.Value);
							parentNode.AppendChild(whiteSpace);
							break;
						case XmlNodeType.SignificantWhitespace:
							XmlSignificantWhitespace whiteSpaceSignificant = doc.CreateSignificantWhitespace(textReader.Value);
							parentNode.AppendChild(whiteSpaceSignificant);
							break;
					}
					// Ends when the connection drops or the stream runs out mid-stanza, without
					// handing on the partial tree.
					if (!Active || !textReader.Read())
					{
						break;
					}
				}
			}
			catch (Exception)
			{
				// The partial tree is traced and the exception rethrown to OndoReader, which
				// raises Error and closes.
				Trace.Write(doc.OuterXml);
				throw;
			}
		}

		/// <summary>
		/// Reads the stream at its outer level. depth is 0 before the root element and 1 inside it;
		/// each nested element goes to ReadFromIQ, which consumes it through its end tag.
		/// </summary>
		private void OndoReader(XmlTextReader textReader)
		{
			int depth = 0;
			int msec = 0;
			try
			{
				while (Active && textReader.Read())
				{
                    // Updated once per outer read, so a long stanza counts as a single read.
                    _uLastActivity = Environment.TickCount;
					XmlNodeType nodeType = textReader.NodeType;
					switch (nodeType)
					{
						case XmlNodeType.Element:
							if (depth > 0)
							{
								ReadFromIQ(textReader);
							}
							else
							{
								if (_evWrFinish != null)
								{
									_evWrFinish.Set();
								}
								depth++;
								// Case-sensitive comparison: only a root named exactly iq opens a
								// session.
								if (string.Compare(textReader.Name, TagIQ) == 0)
								{
									if (textReader.AttributeCount > 0)
									{
										while (textReader.MoveToNextAttribute())
										{
											// A wait attribute that parses as an integer asks for
											// a reconnect: the session is ended with force and the
											// socket dropped without drain. base.StartSynchronous
											// then gets the value (wait="5000" gives 5000), and
											// this reader thread ends.
											if (string.Compare(textReader.Name, "wait") == 0)
											{
												if (Int32.TryParse(textReader.Value, out msec))
												{
													AddText(string.Format(CultureInfo.InvariantCulture, "{0} : SendTimeout is set from wait={1}", TagIQ, msec), ETEchoKind.EchoReason);
													EndSynchronous(true);
													CloseImpl(false, EventArgs.Empty);
													_evQResponse.Reset();
													bool bRet = base.StartSynchronous(msec);
													if (bRet)
													{
														SendOpening(true);
													}
													return;
												}
											}
										}
										if (msec != 0)
										{
											continue;
										}
									}
									// Any other iq root opens the session: a note is logged,
									// DrainAndClose is set, and TriggerReceived releases
									// WaitResponse.
									AddText(string.Format("IQ with name \"{0}\": invalid IQ synchronous packet.", textReader.Name), ETEchoKind.EchoReason);
									DrainAndClose = true;
									TriggerReceived(EventArgs.Empty);
								}
								else
								{
									// A root with any other name closes the connection.
									Close();
									return;
								}
							}
							break;
						// At depth 1 this can only be the root's end tag, since ReadFromIQ
						// consumes the nested ones. It ends the session and closes with drain
						// before Closed is raised.
						case XmlNodeType.EndElement:
							if (_evWrFinish != null)
							{
								_evWrFinish.Set();
							}
							depth--;
							AddText(string.Format("IQ synchronous : \"{0}\" tag closed. Onward as an ordinary stream.", textReader.Name), ETEchoKind.EchoReason);
							DrainAndClose = false;
							Close();
							TriggerClosed(EventArgs.Empty);
							return;
					}
				}
			}
			catch (Exception x)
			{
				// Any parse or socket error raises Error, then a draining close that carries the
				// same args.
				ErrorEventArgs e = new ErrorEventArgs(x);
				TriggerError(e);
				CloseImpl(true, e);
			}

		}

		private void OndoReceiver()
		{
			try
			{
				// Runs on its own thread; the XmlTextReader reads the socket stream directly until
				// OndoReader returns.
				NetworkStream stream = _tcp.GetStream();
				XmlTextReader xstream = new XmlTextReader(stream);
				xstream.XmlResolver = null; // Suppress external reference resolving
				OndoReader(xstream);
				xstream.Close();
			}
			catch (Exception e)
			{
				ErrorEventArgs x = new ErrorEventArgs(e);
				TriggerError(x);
				CloseImpl(true, x);
			}
		}

		/// <summary>
		/// Writer loop. It sleeps until woken or until the remaining part of _maxTimeoutIQspecified
		/// has passed, writes everything queued, and in a session with nothing queued writes the
		/// closing packet.
		/// </summary>
		private void OndoSender()
		{
			if (_tcp != null)
			{
				try
				{
					NetworkStream stream = _tcp.GetStream();
					StreamWriter writer = new StreamWriter(stream, Encoding.UTF8);
                    Stopwatch pulse = Stopwatch.StartNew();
                    TimeSpan tsPrev = pulse.Elapsed;
					while (Active)
					{
                        TimeSpan tsNow = pulse.Elapsed;
                        // Time since the previous pass, so the sleeps add up to the cap. If the
                        // last pass took 12000 ms, the next sleep is at most 30000 - 12000 = 18000
                        // ms; after a full 30000 ms sleep, the next pass does not sleep at all.
                        int iDelta = (int)(tsNow - tsPrev).TotalMilliseconds;
                        tsPrev = tsNow;
						_evWr.WaitOne(Math.Max(0,_maxTimeoutIQspecified - iDelta), false);
						if (!Active)
						{
							break;
						}
						// Drained completely before sleeping again. Only this thread dequeues, so
						// checking Count before dequeuing is enough.
						if (_list.Count > 0)
						{
							while (_list.Count > 0)
							{
								SenderPacket p = _list.OndoDequeue();
								try
								{
									// Waiting and then setting the gate again leaves it open for
									// the next packet. It only blocks, for at most 20 seconds,
									// while something has left it unsignalled.
									bool ret = _evWrFinish.WaitOne(20000, false);
									_evWrFinish.Set();
									p.OndoSend(this, writer);
									writer.Flush();
                                    // Wakes WaitSynchronous callers so they can check whether
                                    // their packet is the one written.
                                    _evWrStop.Set();
                                    if (!Active)
									{
										break;
									}
								}
								catch (Exception x)
								{
									// A failure writing one packet closes the connection and ends
									// this thread; packets still queued are not written.
									TriggerError(new ErrorEventArgs(x));
									Close();
									writer.Close();
									return;
								}
							}
						}
                        else if (DrainAndClose)
                        {
                            if (!SendClosingPacket(writer))
                            {
                                break;
                            }
                        }
					}
                    writer.Close();
                }
                catch (Exception x)
                {
                    ErrorEventArgs e = new ErrorEventArgs(x);
                    TriggerError(e);
                    CloseImpl(true, e);
                }
            }
		}

		/// <summary>
		/// Writes a fixed iq element and raises PacketSending. It returns false after an error,
		/// which has already closed the connection.
		/// </summary>
		private bool SendClosingPacket(StreamWriter writer)
		{
			bool bRet = false;
			try
			{
				string s = @"<iq type=""lsyncr"" status=""onward"" />";
				writer.Write(s);
				writer.Flush();
				TriggerPacketSending(EventArgs.Empty);
				bRet = true;
			}
			catch (Exception x)
			{
				ErrorEventArgs e = new ErrorEventArgs(x);
				TriggerError(e);
				CloseImpl(true, e);
			}
			return bRet;
		}

		protected void TriggerPacketSending(EventArgs e)
		{
			EventHandler handler = PacketSending;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// Returns once p is marked written, rechecking each time any packet is written or the
		/// connection closes. Returns false if the connection drops first.
		/// </summary>
		public bool WaitSynchronous(SenderPacket p)
		{
			if (Active)
			{
				while (Active)
				{
					if (p.PacketSent)
					{
						return true;
					}
					// WaitOne without a timeout only returns true, so the loop ends only when the
					// packet is sent or the connection is down.
					if (!_evWrStop.WaitOne())
					{
						break;
					}
				}
			}
			return p.PacketSent;
		}

		/// <summary>
		/// Enqueue specified text.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="shadow"></param>
		/// <returns></returns>
		protected bool Send(string text, bool shadow)
		{
			if (Active)
			{
				StringPacket p = new StringPacket(text);
				bool ret = Send(p);
				if (shadow)
				{
					if (ret)
					{
						ret = WaitSynchronous(p);
                    }
				}
				return ret;
			}
			return false;
		}

		/// <summary>
		/// Enqueue the packet to make it be sent.
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		public bool Send(SenderPacket p)
		{
			if (Active)
			{
				_list.OndoEnqueue(p);
				_evWr.Set();
				return true;
			}
			return false;
		}

        /// <summary>
        /// False once the writer has already dequeued the packet.
        /// </summary>
        public bool Cancel(SenderPacket p)
        {
            return _list.Remove(p);
        }

        public bool Send(Packet p)
		{
			if (Active)
			{
				PacketPacket pktPacket = new PacketPacket(p);
				return Send(pktPacket);
			}
			return false;
		}

        /// <summary>
        /// Wraps a query string in an IQQuery.
        /// </summary>
        public IQuerySyncResult Query(IQPacketType type, string query, IQResponseEventHandler response, object tag)
        {
            return Query(type, new IQQuery(query), response, tag);
        }

        public IQuerySyncResult Query(IQPacketType type, IQQuery query, IQResponseEventHandler response, object tag)
        {
            IQPacket packet = new IQPacket(type, query);
            return Query(packet, response, tag);
        }

        /// <summary>
        /// Without a response handler, only the completion callback reports the result.
        /// </summary>
        public IQuerySyncResult Query(IQPacketType type, IQQuery query, SyncCompletedHandler syncCompleted, object tag)
        {
            IQPacket packet = new IQPacket(type, query);
            return Query(packet, syncCompleted, tag);
        }

        /// <summary>
        /// When the connection is down, nothing is queued and the query is completed at once as an
        /// error, so the callbacks still run.
        /// </summary>
        public IQuerySyncResult Query(IQPacket packet, IQResponseEventHandler response, object tag)
        {
            SendQuery p = new SendQuery(packet, response, tag);
            bool bSend = Send(p);
            if (!bSend)
            {
                p.TriggerSync(this, null);
            }
            return p;
        }

        public IQuerySyncResult Query(IQPacketType type, IQQuery query, IQResponseEventHandler response, SyncCompletedHandler syncCompleted, object syncTag)
        {
            return Query(new IQPacket(type, query), response, syncCompleted, syncTag);
        }

        /// <summary>
        /// Same as the overload above, with both a response handler and a completion callback.
        /// </summary>
        public IQuerySyncResult Query(IQPacket packet, IQResponseEventHandler response, SyncCompletedHandler syncCompleted, object tag)
        {
            SendQuery p = new SendQuery(packet, response, syncCompleted, tag);
            bool bSend = Send(p);
            if (!bSend)
            {
                p.TriggerSync(this, null);
            }
            return p;
        }

        /// <summary>
        /// The progress callback is invoked once per page of a paged response.
        /// </summary>
        public IQuerySyncResult Query(IQPacket packet, IQResponseEventHandler response, VJP progress, SyncCompletedHandler syncCompleted, object tag)
        {
            SendQuery p = new SendQuery(packet, response, progress, syncCompleted, tag);
            bool bSend = Send(p);
            if (!bSend)
            {
                p.TriggerSync(this, null);
            }
            return p;
        }

        public IQuerySyncResult Query(IQPacket packet, SyncCompletedHandler syncCompleted, object tag)
        {
            SendQuery p = new SendQuery(packet, syncCompleted, tag);
            bool bSend = Send(p);
            if (!bSend)
            {
                p.TriggerSync(this, null);
            }
            return p;
        }

        /// <summary>
        /// Messages follow the same path: a message that cannot be queued is completed at once as
        /// an error.
        /// </summary>
        public IMessageSyncResult Post(MsgPacket packet, MsgResponseEventHandler response, object tag)
        {
            SendMessage p = new SendMessage(packet, response, tag);
            bool bSend = Send(p);
            if (!bSend)
            {
                p.TriggerSync(this, null);
            }
            return p;
        }

        public IMessageSyncResult Post(MsgPacket packet, SyncCompletedHandler syncCompleted, object tag)
        {
            SendMessage p = new SendMessage(packet, syncCompleted, tag);
            bool bSend = Send(p);
            if (!bSend)
            {
                p.TriggerSync(this, null);
            }
            return p;
        }

        /// <summary>
        /// Logs a received stanza, then queues it for the routing thread. The full XML is logged
        /// when the collector is enabled or the type is error; otherwise a summary is logged. For
        /// &lt;iq type="result" id="7"&gt;&lt;q rcpt="r"/&gt;&lt;/iq&gt;, the summary is &lt;iq
        /// type="result" id="7" .../&gt;&lt;q ...&gt;r&lt;/q&gt;&lt;/iq&gt;.
        /// </summary>
        protected virtual void ProcessHandlers(XmlElement ele)
        {
            if (DataCollector.Enabled)
            {
                AddText(ele.OuterXml, ETEchoKind.EchoReason);
            }
            else if (ele.GetAttribute("type") == "error")
            {
                AddText(ele.OuterXml, ETEchoKind.EchoReason);
            }
            else
            {
                StringBuilder s = new StringBuilder();
                string name = ele.Name;
                s.AppendFormat("<{0} type=\"{1}\" id=\"{2}\" .../>", name, ele.GetAttribute("type"), ele.GetAttribute("id"));
                XmlElement child = ele.FirstChild as XmlElement;
                if (child != null)
                {
                    s.AppendFormat("<{0} ...>{1}</{0}>", child.Name, child.GetAttribute("rcpt"));
                }
                s.AppendFormat("</{0}>", name);
                AddText(s.ToString(), ETEchoKind.EchoReason);
            }
            _lPerQ.OndoEnqueue(ele);
            _evPerQ.Set();
		}

		/// <summary>
		/// Routing loop. It sleeps until woken and then drains the queue. The loop ends only after
		/// a wake finds the connection down, which a draining close provides.
		/// </summary>
		private void OndoPerQueueHandler()
		{
			while (Active && _evPerQ.WaitOne())
			{
				while (Active && _lPerQ.Count > 0)
				{
					try
					{
						XmlElement e = _lPerQ.OndoDequeue();
                        string id = e.GetAttribute("id");
                        // GetAttribute returns an empty string when there is no id, so such
                        // elements skip handler lookup but still reach the collector, the
                        // dispatcher and the event.
                        if (!string.IsNullOrEmpty(id))
                        {
                            ProcessHandlers(id, e);
                            if (_evWrFinish != null)
                            {
                                // Opens the writer gate once a reply has been handed to its
                                // handler.
                                _evWrFinish.Set();
                            }
                        }
                        _collector.TryAdd(e);
                        // The helper app's notices reach the handlers that the services register
                        // by XPath on the dispatcher.
                        _dispatcher.Dispatch(e);

                        NR h = PacketReceived;
                        if (h != null)
                        {
                            // With a SynchronizingObject, the event is marshalled without waiting;
                            // otherwise it runs on this thread, ahead of the next element.
                            if (SynchronizingObject != null)
                            {
                                SynchronizingObject.BeginInvoke(h, new object[] { this, e });
                            }
                            else
                            {
                                h(this, e);
                            }
                        }
					}
					catch (Exception ex)
					{
						// A failure on one element is traced, and the loop goes on with the next.
						Trace.WriteLine(string.Concat("OndoPerQueueHandler - Failed 'Dequeue'", ex.Message));
					}
				}
			}
		}

		/// <summary>
		/// True when the reader read within the last 5000 ms. int subtraction wraps, so the result
		/// holds across a TickCount wrap: last = int.MaxValue - 999 and now = int.MinValue + 1000
		/// give 2000.
		/// </summary>
		public bool RecentlyActive
		{
			get
			{
				int uTo = Environment.TickCount;
				return ((uTo - _uLastActivity) < 5000);
			}
		}
		/// <summary>
		/// Gets a value indicating whether the connection is established.
		/// </summary>
		/// <value><c>true</c> if connected; otherwise, <c>false</c>.</value>
		public bool Active
		{
			// TcpClient.Connected reports the state as of the last socket operation, so this can
			// stay true for a while after the peer has gone.
			get
			{
				return (_tcp != null) && _tcp.Connected;
			}
		}

		/// <summary>
		/// Applies to the current client and to every client that StartSynchronous creates later.
		/// </summary>
		public override int SendTimeout
		{
			get
			{
				return _sendTimeout;
			}
			set
			{
				_sendTimeout = value;
				TcpClient tcp = _tcp;
				if (tcp != null)
				{
					tcp.SendTimeout = value;
				}
			}
		}

		/// <summary>
		/// With 0 or less, the writer never sleeps between passes.
		/// </summary>
		public int MaxTimeoutIQSpecified
		{
			get
			{
				return _maxTimeoutIQspecified;
			}
			set
			{
				_maxTimeoutIQspecified = value;
			}
		}

        /// <summary>
        /// The packets' dispatcher by XPath, where the hub's services register their notice handlers.
        /// </summary>
        public ZALRELIN.Device.Android.Protocols.PacketDispatcher Dispatcher
        {
            get
            {
                return _dispatcher;
            }
        }

        public DataCollector Collector
        {
            get
            {
                return _collector;
            }
        }

		// The transfer channels the device file stream SyncStream (Protocols/AsyncTask) takes from
		// the connection, written from its calls (see SocketChannel).

		/// <summary>The connection's socket, which the command channel carries data over.</summary>
		internal TcpClient Socket
		{
			// Null while the connection is down.
			get { return _tcp; }
		}

		/// <summary>The command channel: this connection's own socket.</summary>
		public SocketChannel Channel
		{
			// Created on first use and then reused across reconnects, since it is built from this
			// connection rather than from a particular socket.
			get
			{
				if (_channel == null)
				{
					_channel = new SocketChannel(this);
				}
				return _channel;
			}
		}

		/// <summary>
		/// A new data channel for one file: over adb, a client on the port forwarded to the phone's
		/// bound data port (its manager's route); else a port on the address this connection's socket
		/// uses on this side (the loopback address while the connection is down), which the phone
		/// connects to.
		/// </summary>
		public SocketChannel DataChannel
		{
			get
			{
				// The manager's route is tried first; with no manager or no route, a channel on a
				// local address is built instead.
				SocketChannel forwarded = _manager != null ? _manager.ForwardedDataChannel() : null;
				if (forwarded != null)
				{
					return forwarded;
				}
				TcpClient tcp = _tcp;
				System.Net.IPAddress address = System.Net.IPAddress.Loopback;
				if (tcp != null && tcp.Connected)
				{
					// The local side of the socket gives the address that the phone is to connect
					// back to.
					address = ((System.Net.IPEndPoint)tcp.Client.LocalEndPoint).Address;
				}
				return new SocketChannel(this, address);
			}
		}

		/// <summary>
		/// A channel handed back by its stream, which shuts it itself: the manager forgets an adb data
		/// channel's client; the connection keeps no other data channel and keeps its command channel.
		/// </summary>
		public void ReleaseChannel(SocketChannel channel)
		{
			// Only forwarded channels need bookkeeping; any other channel needs nothing here.
			if (_manager != null && channel.Forwarded != null)
			{
				_manager.RemoveClient(channel.Forwarded);
			}
		}

		/// <summary>
		/// Whether a file stream is opened with the one stream query (FileStreamQuery) rather than the
		/// file queries ReceiveFileQuery or CreateFileQuery then SendFileQuery. No file sets it: it
		/// stays off, as the hub's same switch for its port binds does (DeviceConnectionManager's
		/// BindOption, the bind queries' newStreamMode, which nothing sets), and the file queries are
		/// those the hub's own requests send (FileRequests.ReceiveFile/CreateFile/SendFile).
		/// </summary>
		public bool SupportsStreamQuery { get; set; }

		/// <summary>
		/// Whether the helper app reaches the phone's files itself, so that a transfer needs no root
		/// session. No file says when it does not: the hub's own file copy (XO) always writes
		/// through the helper app's stream, so it does.
		/// </summary>
		public bool HasDirectAccess
		{
			get { return true; }
		}

		public event NR PacketReceived;

		public event EventHandler PacketSending;

		/// <summary>
		/// Feeds the replies for one id to its facility, in arrival order, on a thread-pool worker.
		/// The facility's result decides when it is done.
		/// </summary>
		private class PerPacketHandler
		{
			private Connection _connection;
			private string _id;
			private PerPacketHandlerFacility _syncHandler;

            /// <summary>
            /// Synchronized because the routing thread enqueues while the worker dequeues.
            /// </summary>
            private Queue _responses;
            /// <summary>
            /// Non-null while a worker is running, and used to wake it; Close resets it to null.
            /// </summary>
            private AutoResetEvent _evWait;

            public PerPacketHandler(Connection con, string id, PerPacketHandlerFacility sync)
			{
				_connection = con;
				_id = id;
				_syncHandler = sync;
                _responses = Queue.Synchronized(new Queue());
			}

            /// <summary>
            /// Stops the worker, then disposes the facility.
            /// </summary>
            public void Dispose()
            {
                Close();
                _syncHandler.Dispose();
            }

            /// <summary>
            /// Sets the event before closing it so that a waiting worker wakes. Clearing the field
            /// makes the next Trigger start a new worker.
            /// </summary>
            private void Close()
            {
                lock (this)
                {
                    EventWaitHandle ev = _evWait;
                    if (ev != null)
                    {
                        ev.Set();
                        ev.Close();
                        _evWait = null;
                    }
                }
            }

            public void Trigger(XmlElement e)
            {
                // Queued before the lock, so the worker finds the element once it is woken.
                _responses.Enqueue(e);
                lock (this)
                {
                    AutoResetEvent ev = _evWait;
                    if (ev != null)
                    {
                        ev.Set();
                    }
                    else
                    {
                        _evWait = new AutoResetEvent(false);
                        ThreadPool.QueueUserWorkItem(new WaitCallback(DoTrigger), null);
                    }
                }
            }

            /// <summary>
            /// Hands each queued reply to the facility. For a query answered in three pages, the
            /// first two return false and the worker waits; the third returns true, so the handler
            /// is unregistered and disposed.
            /// </summary>
            private void DoTrigger(object o)
            {
                EventWaitHandle ev = _evWait;
                try
                {
                    while (_responses.Count > 0)
                    {
                        XmlElement e = (XmlElement)_responses.Dequeue();
                        if (_syncHandler.TriggerSync(this, e))
                        {
                            lock (_connection._dictHandlers.SyncRoot)
                            {
                                _connection._dictHandlers.Remove(_id);
                            }
                            Dispose();
                            break;
                        }
                        else if (_responses.Count == 0)
                        {
                            // After a timeout, the queue is empty, so the loop ends and the worker
                            // finishes. The handler stays registered, and a later reply starts a
                            // new worker.
                            ev.WaitOne(180000); // A packet that has not been completed in 3 minutes is dropped
                            continue;
                        }
                    }
                }
                catch (Exception x)
                {
                    Trace.WriteLine(x.Message);
                }
                finally
                {
                    // Runs on every exit, so _evWait is null again for the next Trigger.
                    Close();
                }
            }

            /// <summary>
            /// Calls the facility directly on the caller's thread; ClearHandlers uses it with a
            /// null element.
            /// </summary>
            public bool TriggerSync(object sender, XmlElement e)
			{
				return _syncHandler.TriggerSync(this, e);
			}

			public bool IsCancelled
			{
				get
				{
					return _syncHandler.IsCancelled;
				}
			}

			public string Id
			{
				get
				{
					return _id;
				}
			}
		}

		/// <summary>
		/// Dictionary keyed by packet id. SyncRoot comes from the ICollection implementation, and
		/// all of this file's accesses lock it.
		/// </summary>
		private class PerPacketHandlerCollection : Dictionary<string, PerPacketHandler>
		{
			public PerPacketHandlerCollection()
			{
			}

			public object SyncRoot
			{
				get
				{
					return ((ICollection)this).SyncRoot;
				}
			}
		}

		/// <summary>
		/// Queue of received elements, with every operation locked.
		/// </summary>
		public class PacketHandlerQueue : ICollection
		{
			private Queue _list;
			private object _objSync;

			public PacketHandlerQueue()
			{
				_list = new Queue();
				// Captured once, so locks stay on the same object after Remove has replaced _list.
				_objSync = _list.SyncRoot;
			}

			/// <summary>
			/// Clears all enqueued packets.
			/// </summary>
			public void Clear()
			{
				lock (_objSync)
				{
					_list.Clear();
				}
			}

			/// <summary>
			/// Clones the queue.
			/// </summary>
			/// <returns></returns>
			public object Clone()
			{
				lock (_objSync)
				{
					return _list.Clone();
				}
			}

			/// <summary>
			/// Removes the packet from the queue.
			/// </summary>
			/// <param name="p"></param>
			/// <returns></returns>
			public bool Remove(XmlElement p)
			{
				bool bRet = false;
				lock (SyncRoot)
				{
					Queue q = new Queue();
					while (_list.Count > 0)
					{
						object o = _list.Dequeue();
						if (o != (object)p)
						{
							q.Enqueue(o);
						}
						else
						{
							bRet = true;
						}
					}
					_list = q;
				}
				return bRet;
			}

			/// <summary>
			/// Checks whether the packet is in the queue.
			/// </summary>
			/// <param name="p"></param>
			/// <returns></returns>
			public bool Contains(XmlElement p)
			{
				lock (_objSync)
				{
					return _list.Contains(p);
				}
			}

			/// <summary>
			/// Gets the first packet of the queue.
			/// </summary>
			/// <returns></returns>
			public XmlElement OndoDequeue()
			{
				lock (_objSync)
				{
					return (XmlElement)_list.Dequeue();
				}
			}

			/// <summary>
			/// Posts new packet into queue.
			/// </summary>
			/// <param name="p"></param>
			public void OndoEnqueue(XmlElement p)
			{
				lock (_objSync)
				{
					_list.Enqueue(p);
				}
			}

			/// <summary>
			/// Peeps the first packet in the queue.
			/// </summary>
			/// <returns></returns>
			public XmlElement Peek()
			{
				lock (_objSync)
				{
					return (XmlElement)_list.Peek();
				}
			}

			public void CopyTo(Array array, int index)
			{
				lock (_objSync)
				{
					_list.CopyTo(array, index);
				}
			}

			/// <summary>
			/// The lock covers only creating the enumerator.
			/// </summary>
			public IEnumerator GetEnumerator()
			{
				lock (_objSync)
				{
					return _list.GetEnumerator();
				}
			}
			
			public int Count
			{
				get
				{
					lock (_objSync)
					{
						return _list.Count;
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
					return _objSync;
				}
			}
		}

		/// <summary>
		/// Queue of outgoing packets, with the same locking as PacketHandlerQueue; only the writer
		/// thread dequeues.
		/// </summary>
		public class SenderQueue : ICollection
		{
			private Queue _list;
			private object _objSync;

			public SenderQueue()
			{
				_list = new Queue();
				_objSync = _list.SyncRoot;
			}

			/// <summary>
			/// Clears all enqueued packets.
			/// </summary>
			public void Clear()
			{
				lock (_objSync)
				{
					_list.Clear();
				}
			}

			/// <summary>
			/// Clones the queue.
			/// </summary>
			/// <returns></returns>
			public object Clone()
			{
				lock (_objSync)
				{
					return _list.Clone();
				}
			}

			/// <summary>
			/// Removes the packet from the queue.
			/// </summary>
			/// <param name="p"></param>
			/// <returns></returns>
			public bool Remove(SenderPacket p)
			{
				bool bRet = false;
				lock (SyncRoot)
				{
					Queue q = new Queue();
					while (_list.Count > 0)
					{
						object o = _list.Dequeue();
						if (o != (object)p)
						{
                            q.Enqueue(o);
						}
						else
						{
							bRet = true;
						}
					}
					_list = q;
				}
				return bRet;
			}

			/// <summary>
			/// Checks whether the packet is in the queue.
			/// </summary>
			/// <param name="p"></param>
			/// <returns></returns>
			public bool Contains(SenderPacket p)
			{
				lock (_objSync)
				{
					return _list.Contains(p);
				}
			}

			/// <summary>
			/// Gets the first packet of the queue.
			/// </summary>
			/// <returns></returns>
			public SenderPacket OndoDequeue()
			{
				lock (_objSync)
				{
					return (SenderPacket)_list.Dequeue();
				}
			}

			/// <summary>
			/// Posts new packet into queue.
			/// </summary>
			/// <param name="p"></param>
			public void OndoEnqueue(SenderPacket p)
			{
				lock (_objSync)
				{
					_list.Enqueue(p);
				}
			}

			/// <summary>
			/// Peeps the first packet in the queue.
			/// </summary>
			/// <returns></returns>
			public SenderPacket Peek()
			{
				lock (_objSync)
				{
					return (SenderPacket)_list.Peek();
				}
			}

			public void CopyTo(Array array, int index)
			{
				lock (_objSync)
				{
					_list.CopyTo(array, index);
				}
			}

			public IEnumerator GetEnumerator()
			{
				lock (_objSync)
				{
					return _list.GetEnumerator();
				}
			}
			
			public int Count
			{
				get
				{
					lock (_objSync)
					{
						return _list.Count;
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
					return _objSync;
				}
			}
		}

        /// <summary>
        /// Base of everything the writer can send. Only the writer thread calls OndoSend, with the
        /// shared writer; PacketSent goes from false to true once and is never cleared.
        /// </summary>
        public abstract class SenderPacket : KMN
        {
            private bool _PacketSent;

            protected internal abstract void OndoSend(Connection con, StreamWriter writer);

            protected SenderPacket() { }

            protected void SetSent()
            {
                _PacketSent = true;
            }

            public bool PacketSent
            {
                get
                {
                    return _PacketSent;
                }
            }
        }

		/// <summary>
		/// Writes raw text followed by a line end, and echoes it as written.
		/// </summary>
		public class StringPacket : SenderPacket
		{
			private string _text;

			public StringPacket(string text)
			{
				_text = text;
			}

			protected internal override void OndoSend(Connection con, StreamWriter writer)
			{
				writer.WriteLine(_text);
				writer.Flush();
				SetSent();
                con.AddText(_text, ETEchoKind.EchoPlain);
			}
		}

        public class PacketPacket : SenderPacket
        {
            protected Packet _packet;

            public PacketPacket(Packet  p)
            {
                _packet = p;
            }

            protected internal override void OndoSend(Connection con, StreamWriter writer)
            {
                // An id missing at write time is taken then, not when the packet is queued.
                if (string.IsNullOrEmpty( _packet.Id))
                {
                    _packet.Id = con.GetSequenceNumber();
                }
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null; // Suppress external reference resolving
                // The packet writes itself into a fresh root named by NodeName; the XML is written
                // with no line end.
                XmlNode root = doc.AppendChild(doc.CreateElement(_packet.NodeName));
                _packet.Save(doc.DocumentElement);
                string str = doc.OuterXml;
                writer.Write(str);
                writer.Flush();

                // Echo with simple formatting
                if (DataCollector.Enabled)
                {
                    con.AddText(str, ETEchoKind.EchoPlain);
                }
                else
                {
                    // Same summary as the received-stanza log: root name, type and id, then the
                    // first child element's name and rcpt attribute.
                    XmlElement ele = doc.DocumentElement;
                    StringBuilder s = new StringBuilder();
                    string name = ele.Name;
                    s.AppendFormat("<{0} type=\"{1}\" id=\"{2}\" .../>", name, ele.GetAttribute("type"), ele.GetAttribute("id"));
                    XmlElement child = ele.FirstChild as XmlElement;
                    if (child != null)
                    {
                        s.AppendFormat("<{0} ...>{1}</{0}>", child.Name, child.GetAttribute("rcpt"));
                    }
                    s.AppendFormat("</{0}>", name);
                    con.AddText(s.ToString(), ETEchoKind.EchoPlain);
                }

                SetSent();
            }
        }

        /// <summary>
        /// Query packet that waits for its reply by id and completes, page by page when the reply
        /// is paged, through TriggerSync.
        /// </summary>
        public class SendQuery : PacketPacket, IDisposable, PerPacketHandlerFacility, IQuerySyncResult, XJN, System.IAsyncResult, IAsyncTaskEvents, MT.IWaitable
        {
            internal Connection _connection;
            private string _id;
            private IQResponseEventHandler _eventResponse;
            private VJP _progress;
            private IQResponseEventArgs _querySyncArgs;

            public SendQuery(IQPacket packet, IQResponseEventHandler response, VJP progress, SyncCompletedHandler syncCompleted, object sync)
                : base(packet)
            {
                this._eventResponse = response;
                this._progress = progress;
                DV += syncCompleted;
                y = sync;
            }

            public SendQuery(IQPacket packet, IQResponseEventHandler response, SyncCompletedHandler syncCompleted, object sync)
                : this(packet, response, null, syncCompleted, sync)
            {
            }
            
            public SendQuery(IQPacket packet, SyncCompletedHandler syncCompleted, object sync)
                : base(packet)
            {
                this.DV += syncCompleted;
                y = sync;
            }
 
            public SendQuery(Packet packet, IQResponseEventHandler response, object sync)
                : base(packet)
            {
                _eventResponse = response;
                y = sync;
            }
 
            /// <summary>
            /// Registers the reply handler before the packet is written, so a reply read back at
            /// once still finds it.
            /// </summary>
            protected internal override void OndoSend(Connection con, StreamWriter writer)
            {
                this._connection = con;
                IW(5);
                // The id is taken once; a second send keeps it.
                if (string.IsNullOrEmpty(_id))
                {
                    _id = con.GetSequenceNumber();
                    _packet.Id = _id;
                }
                con.AddPacketHandler(_id, this);
                base.OndoSend(con, writer);
                IW(10);
            }

            /// <summary>
            /// Cancelling a query that is not complete, unless ZL is set, removes it from the
            /// sender queue if it is still there and unregisters its handler without blocking. It
            /// then reports a cancelled response.
            /// </summary>
            public override void DL()
            {
                if (!ZL)
                {
                    if (!IsCompleted)
                    {
                        base.DL();
                        Connection c = _connection;
                        if (c != null && _id != null)
                        {
                            bool b = _connection.Cancel(this);
                            c.TryRemovePacketHandler(_id);
                        }
                        TriggerSync(new IQResponseEventArgs(IQResponseType.cancelled, y));
                        PW();
                        _connection = null;
                    }
                }
            }

            /// <summary>
            /// Runs the response handler, then completes through the base.
            /// </summary>
            private void TriggerSync(IQResponseEventArgs e)
            {
                if (Progress < 100)
                {
                    if (e.State == IQResponseType.response)
                    {
                        IW(100);
                    }
                }
 
                IQResponseEventHandler handler = _eventResponse;
                if (handler != null)
                {
                    handler(this, e);
                }
                TriggerSync(e.ToSyncCompletedEventArgs(Progress));
            }

            /// <summary>
            /// Left empty, so calls to IL that dispatch to this class do nothing; completion
            /// reaches the base only through TriggerSync(SyncCompletedEventArgs).
            /// </summary>
            protected override void IL(SyncCompletedEventArgs args)
            {
            }

            protected void TriggerSync(SyncCompletedEventArgs args)
            {
                base.IL(args);
            }

            /// <summary>
            /// Reports one page. The value passed to IW maps the page's 0–100 percentage onto
            /// 10–100: 50 gives 10 + 50 * 90 / 100 = 55. Completion comes only with the last page.
            /// </summary>
            private void TriggerSync(IQResponseEventArgs e, IQResponse r)
            {
                IW(10 + r.ProgressPercentage * 90 / 100);
 
                IQResponseEventHandler handler = _eventResponse;
                if (_eventResponse != null)
                {
                    handler(this, e);
                }
                VJP progress = _progress;
                if ((object)progress != null)
                {
                    progress(this, new OJP(r.PageIndex, r.PageCount, r.PageSize, r.Total, _querySyncArgs.PageItems));
                }
                if (r.IsLastPage)
                {
                    TriggerSync(e.ToSyncCompletedEventArgs(Progress));
                }
            }
 
            /// <summary>
            /// Facility callback. Returns false to keep the handler registered for a further page,
            /// true otherwise. A null result, from ClearHandlers or a failed send, becomes an error
            /// response.
            /// </summary>
            public bool TriggerSync(object sender, XmlElement result)
            {
                try
                {
                    if (result != null)
                    {
                        _querySyncArgs = new IQResponseEventArgs(result, y);
                        Succeeded = _querySyncArgs.State == IQResponseType.response;
                        if (!Succeeded)
                        {
                            // On failure, the error code and text of the response are kept.
                            TW = _querySyncArgs.ErrorCode;
                            WL = _querySyncArgs.ErrorText;
                        }
                        IQResponse response = _querySyncArgs.ResponsePacket.Response;
                        if (response != null)
                        {
                            if (response.IsPaging)
                            {
                                TriggerSync(_querySyncArgs, response);
                                if (!response.IsLastPage)
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                TriggerSync(_querySyncArgs);
                            }
                        }
                        else
                        {
                            TriggerSync(_querySyncArgs);
                        }
                    }
                    else
                    {
                        _querySyncArgs = new IQResponseEventArgs(IQResponseType.error, y);
                        Succeeded = _querySyncArgs.State == IQResponseType.response;
                        TriggerSync(_querySyncArgs);
                    }
                }
                catch (Exception x)
                {
                    Trace.WriteLine(x.Message);
                }
                PW();
                return true;
            }

            public string ApplicationId
            {
                get
                {
                    return _id;
                }
            }

            /// <summary>
            /// Before any reply has arrived, this returns an error response and keeps it.
            /// </summary>
            public IQResponseEventArgs ResponseSyncArgs
            {
                get
                {
                    if (_querySyncArgs == null)
                    {
                        _querySyncArgs = new IQResponseEventArgs(IQResponseType.error, y);
                    }
                    return _querySyncArgs;
                }
            }

            /// <summary>
            /// error until a reply has been received.
            /// </summary>
            public IQResponseType ResponseType
            {
                get
                {
                    return (_querySyncArgs) != null ? _querySyncArgs.State : IQResponseType.error;
                }
            }

            public int ProgressPercentage
            {
                get
                {
                    return Progress;
                }
            }

            public new IQPacket Packet
            {
                get
                {
                    return (IQPacket)_packet;
                }
            }

            bool PerPacketHandlerFacility.IsCancelled
            {
                get
                {
                    return ZL;
                }
            }
        }

        /// <summary>
        /// Message packet, with a single reply and no paging.
        /// </summary>
        public class SendMessage : PacketPacket, IDisposable, PerPacketHandlerFacility, IMessageSyncResult, XJN, System.IAsyncResult, IAsyncTaskEvents, MT.IWaitable
        {
            internal Connection _connection;
            private string _id;
            private MsgResponseEventHandler _eventResponse;
            private MsgResponseEventArgs _syncArgs;
            
            public SendMessage(MsgPacket packet, SyncCompletedHandler syncCompleted, object sync)
                : base(packet)
            {
                DV += syncCompleted;
                y = sync;
            }

            public SendMessage(MsgPacket packet, MsgResponseEventHandler response, object sync)
                : base(packet)
            {
                _eventResponse = response;
                y = sync;
            }

            protected internal override void OndoSend(Connection con, StreamWriter writer)
            {
                _connection = con;
                IW(25);
                if (string.IsNullOrEmpty(_id))
                {
                    _id = con.GetSequenceNumber();
                    _packet.Id = _id;
                }
                con.AddPacketHandler(_id, this);
                base.OndoSend(con, writer);
                IW(50);
            }
 
            /// <summary>
            /// Same cancel path as SendQuery's, without the ZL check.
            /// </summary>
            public override void DL()
            {
                if (!IsCompleted)
                {
                    base.DL();
                    Connection c = _connection;
                    if (c != null && _id != null)
                    {
                        _connection.Cancel(this);
                        bool b = c.TryRemovePacketHandler(_id);
                    }
                    TriggerSync(new MsgResponseEventArgs(MsgResponseType.cancelled, y));
                    PW();
                    _connection = null;
                }
            }
 
            /// <summary>
            /// The response handler receives the connection, not the message, as its sender.
            /// </summary>
            private void TriggerSync(MsgResponseEventArgs e)
            {
                MsgResponseEventHandler handler = _eventResponse;
                if (handler != null)
                {
                    handler(_connection, e);
                }
            }

            /// <summary>
            /// Always returns true, so the first reply completes the message. Success means the
            /// reply's state is notify; a null result is an error.
            /// </summary>
            public bool TriggerSync(object sender, XmlElement result)
            {
                try
                {
                    IW(75);
                    if (result != null)
                    {
                        _syncArgs = new MsgResponseEventArgs(result, y);
                    }
                    else
                    {
                        _syncArgs = new MsgResponseEventArgs(MsgResponseType.error, y);
                    }
                    Succeeded = _syncArgs.State == MsgResponseType.notify;
                    IW(100);
                    TriggerSync(_syncArgs);
                }
                catch (Exception x)
                {
                    Trace.WriteLine(x.Message);
                }
                PW();
                return true;
            }

            public string ApplicationId
            {
                get
                {
                    return _id;
                }
            }

            public MsgResponseEventArgs ResponseSyncArgs
            {
                get
                {
                    if (_syncArgs == null)
                    {
                        _syncArgs = new MsgResponseEventArgs(MsgResponseType.error, y);
                    }
                    return _syncArgs;
                }
            }

            public MsgResponseType ResponseType
            {
                get
                {
                    return (_syncArgs) != null ? _syncArgs.State : MsgResponseType.error;
                }
            }

            public new MsgPacket Packet
            {
                get
                {
                    return (MsgPacket)_packet;
                }
            }

            bool PerPacketHandlerFacility.IsCancelled
            {
                get
                {
                    return ZL;
                }
            }
        }
    }
}
