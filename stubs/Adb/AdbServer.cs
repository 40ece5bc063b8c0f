// Stand-in for the adb server (Android Debug Bridge) that these machines lack: it listens on the
// loopback port that the code names, answers the host protocol's transport request for the
// devices given at its start, and serves each device's screen (framebuffer service) from the
// pixels given for it. Only what 003's ScreenCaptureHelper sends is answered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AdbStandIn
{
	/// <summary>
	/// A device screen: width, height and 32-bit pixels in red, green, blue, alpha byte order.
	/// </summary>
	public sealed class Framebuffer
	{
		public Framebuffer(int width, int height, byte[] rgba)
		{
			Width = width;
			Height = height;
			Rgba = rgba;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
		public byte[] Rgba { get; private set; }
	}

	public sealed class AdbServer : IDisposable
	{
		private readonly TcpListener listener;
		private readonly IDictionary<string, Framebuffer> devices;
		private readonly Thread thread;

		public AdbServer(int port, IDictionary<string, Framebuffer> devices)
		{
			this.devices = devices;
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true };
			thread.Start();
		}

		public void Dispose()
		{
			listener.Stop();
			thread.Join(2000);
		}

		private void Serve()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (SocketException)
				{
					return;
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				catch (InvalidOperationException)
				{
					// Mono's listener says "Not listening" once it is stopped.
					return;
				}
				using (client)
				{
					try
					{
						Answer(client.GetStream());
					}
					catch (IOException)
					{
					}
				}
			}
		}

		// A request is a 4-digit hex length and the text; the reply OKAY, or FAIL with a message.
		private void Answer(Stream stream)
		{
			Framebuffer screen = null;
			string request = ReadRequest(stream);
			const string transport = "host:transport:";
			if (request == null || !request.StartsWith(transport) || !devices.TryGetValue(request.Substring(transport.Length), out screen))
			{
				Fail(stream, "device not found");
				return;
			}
			Write(stream, Encoding.ASCII.GetBytes("OKAY"));
			if (ReadRequest(stream) != "framebuffer:")
			{
				Fail(stream, "unknown service");
				return;
			}
			Write(stream, Encoding.ASCII.GetBytes("OKAY"));
			// Header version 1: bpp, size, width, height, then offset and length of red, blue,
			// green and alpha, little-endian 32-bit words.
			int[] header = { 1, 32, screen.Rgba.Length, screen.Width, screen.Height, 0, 8, 16, 8, 8, 8, 24, 8 };
			MemoryStream words = new MemoryStream();
			foreach (int word in header)
				words.Write(BitConverter.GetBytes(word), 0, 4);
			Write(stream, words.ToArray());
			// The client asks for the pixels with one byte.
			if (stream.ReadByte() < 0)
				return;
			Write(stream, screen.Rgba);
		}

		private static string ReadRequest(Stream stream)
		{
			byte[] length = ReadExactly(stream, 4);
			if (length == null)
				return null;
			byte[] text = ReadExactly(stream, Convert.ToInt32(Encoding.ASCII.GetString(length), 16));
			return text == null ? null : Encoding.UTF8.GetString(text);
		}

		private static byte[] ReadExactly(Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			int read = 0;
			while (read < count)
			{
				int n = stream.Read(buffer, read, count - read);
				if (n <= 0)
					return null;
				read += n;
			}
			return buffer;
		}

		private static void Fail(Stream stream, string message)
		{
			Write(stream, Encoding.ASCII.GetBytes("FAIL" + message.Length.ToString("X4") + message));
		}

		private static void Write(Stream stream, byte[] data)
		{
			stream.Write(data, 0, data.Length);
			stream.Flush();
		}
	}
}
