using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace HelperAppStandIn
{
	/// <summary>
	/// Stand-in for the phone's helper app, as the helper-app connection (003's Connection) reaches
	/// it through an adb forward: it listens on loopback, takes the opening line the connection
	/// writes ("iq TYPE WAIT VERSION"), and accepts the synchronous mode by opening its iq stream
	/// element; when the connection ends the mode (its closing iq tag), it closes its element too.
	/// Every packet inside the stream is an iq packet whose element names come from the part's
	/// hidden table, so no packet reaches it here and it answers none. A real helper app behind
	/// `adb forward` takes its place.
	/// </summary>
	public sealed class HelperAppServer : IDisposable
	{
		private readonly TcpListener listener;
		private readonly List<string> openings = new List<string>();
		private readonly ManualResetEvent closed = new ManualResetEvent(false);

		public HelperAppServer(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			new Thread(Accept) { IsBackground = true }.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		/// <summary>The opening lines received, one a connection.</summary>
		public string[] Openings
		{
			get { lock (openings) return openings.ToArray(); }
		}

		/// <summary>Waits until a connection ended the synchronous mode.</summary>
		public bool WaitClosed(int timeout)
		{
			return closed.WaitOne(timeout);
		}

		private void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					new Thread(() => Serve(client)) { IsBackground = true }.Start();
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
			catch (InvalidOperationException)
			{
				// stopped before it accepted
			}
		}

		private void Serve(TcpClient client)
		{
			using (client)
			using (NetworkStream stream = client.GetStream())
			{
				try
				{
					string opening = ReadLine(stream);
					if (opening == null || !opening.StartsWith("iq ", StringComparison.Ordinal))
					{
						return;
					}
					lock (openings)
					{
						openings.Add(opening);
					}
					Write(stream, "<iq>\r\n\r\n");
					StringBuilder text = new StringBuilder();
					byte[] buffer = new byte[4096];
					int count;
					while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
					{
						text.Append(Encoding.UTF8.GetString(buffer, 0, count));
						if (text.ToString().Contains("</iq>"))
						{
							Write(stream, "</iq>");
							closed.Set();
							break;
						}
					}
				}
				catch (IOException)
				{
				}
			}
		}

		private static string ReadLine(NetworkStream stream)
		{
			List<byte> line = new List<byte>();
			int b;
			while ((b = stream.ReadByte()) >= 0 && b != '\n')
			{
				line.Add((byte)b);
			}
			return b < 0 && line.Count == 0 ? null : Encoding.UTF8.GetString(line.ToArray()).TrimStart('\uFEFF').TrimEnd('\r');
		}

		private static void Write(NetworkStream stream, string text)
		{
			byte[] data = Encoding.UTF8.GetBytes(text);
			stream.Write(data, 0, data.Length);
			stream.Flush();
		}

		public void Dispose()
		{
			listener.Stop();
		}
	}
}
