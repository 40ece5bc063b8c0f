using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Drawing;
using System.Text;
using System.Drawing.Imaging;

using DORLAVIO.Localization;

namespace A
{
	/// <summary>
	/// Provides high-level methods for capturing the device screen.
	/// </summary>
	internal class ScreenCaptureHelper
	{
		/// <summary>
		/// 5037 is the standard port the adb server listens on at the loopback address.
		/// </summary>
		private const int _adbPort = 5037;

		private int _timeout;


		#region .ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="ScreenCaptureHelper"/> class.
		/// </summary>
		/// <param name="deviceSerialNumber">The serial number of the device to capture.</param>
		internal ScreenCaptureHelper(string deviceSerialNumber)
		{
			this.SerialNumber = deviceSerialNumber;

			// Five seconds, applied to both send and receive on each capture socket.
			_timeout = 5000;
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets the serial number of the device to capture.
		/// </summary>
		public string SerialNumber
		{
			get;
			private set;
		}

		#endregion


		#region Public methods

		/// <summary>
		/// Captures the current device screen.
		/// </summary>
		/// <returns>The device screenshot, or null in case of error.</returns>
		public Bitmap Capture()
		{
			Bitmap bitmap = this.Capture(this.SerialNumber);
			return bitmap;
		}

		#endregion


		#region Private methods

		/// <summary>
		/// Captures the screen of the device with the specified serial number.
		/// </summary>
		/// <param name="deviceId">The serial number of the device to capture.</param>
		/// <returns>The device screenshot, or null in case of error.</returns>
		private unsafe Bitmap Capture(string deviceId)
		{
			Bitmap bitmap = null;

			// The loop runs at most once; each break jumps to the socket cleanup with whatever
			// bitmap exists so far.
			Socket socket = this.GetSocket(deviceId);
			while (socket != null)
			{
				// Initiate the screenshot capture mode
				byte[] requestMessage = this.CreateMessage("framebuffer:");
				bool sendSucceeded = this.Send(socket, requestMessage);
				if (!sendSucceeded)
				{
					break;
				}

				// Check screenshot capture mode version response
				bool checkResponse = this.CheckResponse(socket);
				if (!checkResponse)
				{
					break;
				}

				// Get the frame buffer version
				byte[] headerBytes = new byte[4];
				sendSucceeded = this.Receive(socket, headerBytes);
				if (!sendSucceeded)
				{
					break;
				}

				FrameBufferInfo info = new FrameBufferInfo();
				// The first word is the header version, which decides how many more 4-byte words
				// follow: 3 for version 16, 12 for version 1, none otherwise.
				int bpp = BitConverter.ToInt32(headerBytes, 0);
				int headerSize = info.Initialize(bpp);
				byte[] headerSupplBytes = new byte[headerSize * 4];
				sendSucceeded = this.Receive(socket, headerSupplBytes);
				if (!sendSucceeded)
				{
					break;
				}

				sendSucceeded = info.Read(bpp, headerSupplBytes);
				// An unknown version fails in Read and ends the capture with a null bitmap.
				if (!sendSucceeded || info.width <= 0 || info.height <= 0 || info.size < 0)
				{
					break;
				}

				// Request the pixel data
				byte[] status = new byte[1];
				sendSucceeded = this.Send(socket, status);
				if (!sendSucceeded)
				{
					break;
				}

				// Create bitmap to receive screen capture pixel data
				PixelFormat screenFormat = PixelFormat.Format32bppArgb;
				// Both the fixed 16-bit layout and version 1 at 16 bpp map directly onto RGB565,
				// so those bytes are copied without conversion.
				if (info.version == 16 || (info.version == 1 && info.bpp == 16))
				{
					screenFormat = PixelFormat.Format16bppRgb565;
				}

				if (screenFormat == PixelFormat.Format32bppArgb)
				{
					// Every component offset must fall inside a 32-bit pixel, or the byte indexing
					// below would reach past the pixel.
					if (info.bpp != 32
						|| !IsPixelBitOffset(info.red_offset)
						|| !IsPixelBitOffset(info.green_offset)
						|| !IsPixelBitOffset(info.blue_offset)
						|| (info.alpha_length != 0 && !IsPixelBitOffset(info.alpha_offset)))
					{
						break;
					}
				}

				bitmap = new Bitmap(info.width, info.height, screenFormat);
				BitmapData targetData = bitmap.LockBits(new Rectangle(0, 0, info.width, info.height), ImageLockMode.WriteOnly, bitmap.PixelFormat);

				// Receive screen capture pixel data
				byte[] screenData = new byte[8192];
				// The copy is capped at the locked bitmap size, so a header that claims more data
				// than width × height × stride cannot overrun it. For example, a 1080 × 1920
				// 32-bit frame has a stride of 4320 and a limit of 8,294,400 bytes.
				long bufferLength = (long)Math.Abs(targetData.Stride) * info.height;
				int screenDataLength = (int)Math.Min((long)info.size, bufferLength);
				int totalScreenDataLength = 0;
				int pendingLength = 0;

				UnmanagedMemoryStream targetStream = new UnmanagedMemoryStream(
					(byte*)targetData.Scan0.ToPointer(), screenDataLength, screenDataLength, FileAccess.ReadWrite);


				// Offsets are given in bits and are turned into byte positions within one pixel,
				// for example a red offset of 16 becomes byte 2.
				int byteSize = info.bpp >> 3;
				int redOffset = info.red_offset / 8;
				int greenOffset = info.green_offset / 8;
				int blueOffset = info.blue_offset / 8;
				int alphaOffset = info.alpha_offset / 8;

				while (totalScreenDataLength < screenDataLength)
				{
					// Reads stop at the capped length, so any pixel data beyond it stays unread on
					// the socket.
					int receiveLength = socket.Receive(screenData, pendingLength, Math.Min(screenData.Length - pendingLength, screenDataLength - totalScreenDataLength), SocketFlags.None);
					totalScreenDataLength += receiveLength;
					if (receiveLength > 0)
					{
						int availableLength = pendingLength + receiveLength;
						int writeLength = availableLength;
						if (screenFormat == PixelFormat.Format32bppArgb)
						{
							writeLength = availableLength - (availableLength % byteSize);
							byte red, green, blue, alpha;
							int i = 0;
							while (i < writeLength)
							{
								red = screenData[i + redOffset];
								green = screenData[i + greenOffset];
								blue = screenData[i + blueOffset];
								// When alpha shares a byte with a color, it has no separate
								// channel and is treated as fully opaque.
								if (alphaOffset == redOffset || alphaOffset == greenOffset || alphaOffset == blueOffset)
								{
									alpha = 0xFF;
								}
								else
								{
									alpha = (info.alpha_length != 0) ? screenData[i + alphaOffset] : (byte)0xFF;
									// A zero alpha is forced to opaque so the screenshot does not
									// come out transparent.
									if (alpha == 0)
									{
										alpha = 0xFF;
									}
								}

								// The bytes are rewritten in place as BGRA, the byte order GDI+
								// uses for Format32bppArgb.
								screenData[i] = blue;
								screenData[i + 1] = green;
								screenData[i + 2] = red;
								screenData[i + 3] = alpha;

								// Only whole pixels are converted; a trailing partial pixel is kept
								// at the start of the buffer and completed by the next read.
								i += byteSize;
							}
						}

						targetStream.Write(screenData, 0, writeLength);
						pendingLength = availableLength - writeLength;
						Buffer.BlockCopy(screenData, writeLength, screenData, 0, pendingLength);
					}
					else
					{
						break; // Found end of stream
					}
				}

				bitmap.UnlockBits(targetData);
				break;
			}

			// Close the socket and return the image
			if (socket != null)
			{
				socket.Shutdown(SocketShutdown.Both);
				socket.Close();
			}
			return bitmap;
		}

		/// <summary>
		/// Gets a value indicating whether the specified bit offset lies within a 32-bit pixel.
		/// </summary>
		/// <param name="bitOffset">The bit offset of a color component.</param>
		/// <returns>A value indicating whether the offset is within the pixel.</returns>
		private static bool IsPixelBitOffset(int bitOffset)
		{
			return bitOffset >= 0 && bitOffset < 32;
		}

		/// <summary>
		/// Sends a request to the specified device, and checks its status response.
		/// </summary>
		/// <param name="socket">The socket used to communicate with the device.</param>
		/// <param name="messageToSend">The message to send.</param>
		/// <returns>A value indicating whether the request has been correctly sent and acknowledged.</returns>
		private bool Send(Socket socket, string messageToSend)
		{
			if (!string.IsNullOrEmpty(messageToSend))
			{
				// "host:transport:<serial>" tells the adb server to route the rest of this socket
				// to that device.
				string message = new StringBuilder().Append("host:transport:").Append(messageToSend).ToString();
				byte[] messageBytes = this.CreateMessage(message);
				bool sendSucceeded = this.Send(socket, messageBytes);
				if (sendSucceeded)
				{
					return this.CheckResponse(socket);
				}
			}

			return false;
		}

		/// <summary>
		/// Gets the <see cref="Socket"/> used to communicate with the device with the specified serial number.
		/// </summary>
		/// <param name="deviceId">The serial number of the device.</param>
		private Socket GetSocket(string deviceId)
		{
			// Create a new TCP socket
			Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			// A 512 KB receive buffer suits the large framebuffer transfer.
			socket.ReceiveBufferSize = 64 * 1024 * 8;
			socket.NoDelay = true;
			socket.SendTimeout = _timeout;
			socket.ReceiveTimeout = _timeout;
			try
			{
				socket.Connect(IPAddress.Loopback, _adbPort);
				// The result is ignored; a refused transport surfaces later when the framebuffer
				// request gets no OKAY.
				bool deviceIsConnected = this.Send(socket, deviceId); // adb server
			}
			catch
			{
				throw;
			}

			return socket;
		}

		/// <summary>
		/// Creates a message from the specified string, then returns its bytes representation.
		/// </summary>
		/// <param name="message">The string message.</param>
		/// <returns>The bytes that represent the message.</returns>
		private byte[] CreateMessage(string message)
		{
			int messageLength = Encoding.UTF8.GetBytes(message).Length;
			// adb requests carry a 4-digit uppercase hex length prefix, for example
			// "host:transport:abc" (18 bytes) becomes "0012host:transport:abc".
			string fullMessage = string.Format("{0}{1}", messageLength.ToString("X4"), message);
			return Encoding.UTF8.GetBytes(fullMessage);
		}

		/// <summary>
		/// Gets the device connection status.
		/// </summary>
		/// <param name="socket">The socket used to communicate with the device.</param>
		/// <returns>A value indicating whether the adb response was correctly received and interpreted.</returns>
		private bool CheckResponse(Socket socket)
		{
			byte[] response = new byte[4];
			bool receiveSucceeded = this.Receive(socket, response);
			if (receiveSucceeded)
			{
				string messageReceived = Encoding.ASCII.GetString(response);
				// Any reply other than the 4-byte OKAY, including FAIL, counts as failure.
				receiveSucceeded = messageReceived == "OKAY";
			}
			return receiveSucceeded;
		}

		/// <summary>
		/// Receives data from the specified device.
		/// </summary>
		/// <param name="socket">The socket used to communicate with the device.</param>
		/// <param name="buffer">The buffer to write the received data into.</param>
		/// <returns>A value indicating whether the data has been received.</returns>
		private bool Receive(Socket socket, byte[] buffer)
		{
			return this.Receive(socket, buffer, -1);
		}

		/// <summary>
		/// Receives the specified length of data from the specified device.
		/// </summary>
		/// <param name="socket">The socket used to communicate with the device.</param>
		/// <param name="buffer">The buffer to write the received data into.</param>
		/// <param name="length">The length of data to receive.</param>
		/// <returns>A value indicating whether the data has been received.</returns>
		private bool Receive(Socket socket, byte[] buffer, int length)
		{
			int totalReceivedLength = 0;
			int bytesLength = length != -1 ? length : buffer.Length;

			try
			{
				while (totalReceivedLength < bytesLength)
				{
					int receivedLength = socket.Receive(buffer, totalReceivedLength, bytesLength - totalReceivedLength, SocketFlags.None);
					// On end of stream the loop stops early yet still returns true, so the buffer
					// may be only partly filled.
					if (receivedLength <= 0)
					{
						break;
					}
					totalReceivedLength += receivedLength;
				}

				// Only an exception yields false.
				return true;
			}
			catch
			{
			}

			return false;
		}

		/// <summary>
		/// Sends request to the specified device.
		/// </summary>
		/// <param name="socket">The socket used to communicate with the device.</param>
		/// <param name="buffer">The buffer to send to the device.</param>
		/// <returns>A value indicating whether the data has been sent.</returns>
		private bool Send(Socket socket, byte[] buffer)
		{
			return this.Send(socket, buffer, -1);
		}

		/// <summary>
		/// Sends the specified request to the specified device.
		/// </summary>
		/// <param name="socket">The socket used to communicate with the device.</param>
		/// <param name="buffer">The buffer to send to the device.</param>
		/// <param name="length">The length of the buffer to send to the device.</param>
		/// <returns>A value indicating whether the data has been sent.</returns>

		private bool Send(Socket socket, byte[] buffer, int length)
		{
			int totalSentLength = 0;
			int bytesLength = length != -1 ? length : buffer.Length;

			try
			{
				while (totalSentLength < bytesLength)
				{
					int sentLength = socket.Send(buffer, totalSentLength, bytesLength - totalSentLength, SocketFlags.None);
					if (sentLength <= 0)
					{
						break;
					}
					totalSentLength += sentLength;
				}

				return true;
			}
			catch
			{
			}

			return false;
		}

		#endregion
		private class FrameBufferInfo
		{
			internal int version;
			internal int bpp;
			internal int size;
			internal int width;
			internal int height;
			internal int red_offset;
			internal int red_length;
			internal int blue_offset;
			private int blue_length;
			internal int green_offset;
			private int green_length;
			internal int alpha_offset;
			internal int alpha_length;

			public FrameBufferInfo()
			{
			}

			internal int Initialize(int bpp)
			{
				// The returned count is in 4-byte words following the version word.
				if (bpp == 16)
				{
					return 3;
				}

				if (bpp == 1)
				{
					return 12;
				}

				return 0;
			}

			internal bool Read(int bpp, byte[] headerBytes)
			{
				this.version = bpp;

				int index = 0;
				if (this.version == 16)
				{
					this.bpp = 16;
					// The 16 version carries only size, width and height; the layout is fixed as
					// RGB565.
					this.size = BitConverter.ToInt32(headerBytes, index);
					this.width = BitConverter.ToInt32(headerBytes, index += 4);
					this.height = BitConverter.ToInt32(headerBytes, index += 4);
					this.red_offset = 11;
					this.red_length = 5;
					this.blue_offset = 0;
					this.blue_length = 5;
					this.green_offset = 5;
					this.green_length = 6;
					this.alpha_offset = 0;
					this.alpha_length = 0;
				}
				else if (this.version == 1)
				{
					this.bpp = BitConverter.ToInt32(headerBytes, index);
					this.size = BitConverter.ToInt32(headerBytes, index += 4);
					this.width = BitConverter.ToInt32(headerBytes, index += 4);
					this.height = BitConverter.ToInt32(headerBytes, index += 4);
					this.red_offset = BitConverter.ToInt32(headerBytes, index += 4);
					this.red_length = BitConverter.ToInt32(headerBytes, index += 4);
					this.blue_offset = BitConverter.ToInt32(headerBytes, index += 4);
					this.blue_length = BitConverter.ToInt32(headerBytes, index += 4);
					this.green_offset = BitConverter.ToInt32(headerBytes, index += 4);
					this.green_length = BitConverter.ToInt32(headerBytes, index += 4);
					this.alpha_offset = BitConverter.ToInt32(headerBytes, index += 4);
					this.alpha_length = BitConverter.ToInt32(headerBytes, index += 4);
				}
				else
				{
					return false; // Bad version
				}

				return true;
			}
		}
	}
}
