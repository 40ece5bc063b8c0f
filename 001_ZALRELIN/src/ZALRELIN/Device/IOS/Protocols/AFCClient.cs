/*
 * Runs a framed request-and-reply file protocol over an AppleSocket: each public operation takes
 * objWinLock, sends a request and reads one reply. A request is a 40-byte little-endian header
 * with an operation payload, built by MakePacket and sent through SendOperation, or sent by
 * SendHeader followed by a fixed struct written directly. Replies go through ReceiveHeader, which
 * checks the echoed op_id against data_id, and then through a Receive overload that reads the
 * payload and turns a STATUS reply's first 8 bytes into the returned code. Because data_id
 * advances per request and is compared on reply, requests and replies must strictly alternate on
 * one socket.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

using ZALRELIN.Serialization;
using ZALRELIN.Common;

namespace ZALRELIN.Device.IOS.Protocols
{
	public class AFCClient
	{
		/// <summary>
		/// Socket given by the caller; every send and receive goes through it, and Connected
		/// reports on it.
		/// </summary>
		private AppleSocket afcSocket;
		/// <summary>
		/// Request counter, incremented as each request header is built and compared with the op_id
		/// of the next reply header, so a reply is accepted only for the most recent request.
		/// </summary>
		private volatile UInt32 data_id = 0;
		/// <summary>
		/// Held by every public file operation for its whole send-and-receive exchange, so two
		/// threads cannot interleave requests and replies or advance data_id between a request and
		/// its reply; Receive and ReceiveHeader take no lock themselves.
		/// </summary>
		private Object objWinLock = new Object();
		/// <summary>
		/// Managed form of the wire header, sent and received whole through the socket's struct
		/// overloads, so the field order and types fix the wire layout.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		class AFCMessageHeader
		{
			public const UInt64 HEADER_MAGIC = 0x4141504C36414643UL;
			public UInt64 magic = HEADER_MAGIC;
			/// <summary>
			/// Total message length: this header, the operation payload and any bulk data that
			/// follows.
			/// </summary>
			public Int64 entireLen;
			/// <summary>
			/// Length of the header plus the operation payload only; entireLen minus thisLen is the
			/// bulk data sent after it.
			/// </summary>
			public Int64 thisLen;
			public Int64 op_id;
			public AFCOperation operation;

			/// <summary>
			/// Used as a receive buffer: the lengths start at zero and are filled from the wire.
			/// </summary>
			public AFCMessageHeader(AFCOperation firstOperation)
			{
				this.magic = AFCMessageHeader.HEADER_MAGIC;
				this.operation = firstOperation;
				this.entireLen = 0;
				this.thisLen = 0;
				this.op_id = 0;
			}

			public AFCMessageHeader(AFCOperation operation, UInt32 op_id, int eLen, int thisLen)
			{
				this.magic = AFCMessageHeader.HEADER_MAGIC;
				this.entireLen = eLen;
				this.thisLen = thisLen;
				this.op_id = op_id;
				this.operation = operation;
			}

			/// <summary>
			/// Writes the same five fields into a byte array at offset, each as 8 little-endian
			/// bytes, so the caller must leave 40 bytes from offset; the int lengths are widened to
			/// long before the cast so their value is kept.
			/// </summary>
			public static void FillHaeader(AFCOperation operation, UInt32 op_id, int eLen, int thisLen, byte[] data, int offset)
			{
				LEBitConverter.GetBytes(AFCMessageHeader.HEADER_MAGIC, data, offset, 8);
				offset += 8;
				long tmp_elen = (long)eLen;
				LEBitConverter.GetBytes((ulong)tmp_elen, data, offset, 8);
				offset += 8;
				long tmp_thislen = (long)thisLen;
				LEBitConverter.GetBytes((ulong)tmp_thislen, data, offset, 8);
				offset += 8;
				LEBitConverter.GetBytes((ulong)op_id, data, offset, 8);
				offset += 8;
				LEBitConverter.GetBytes((ulong)operation, data, offset, 8);
			}

			/// <summary>
			/// Converts every field in place just before the struct is sent; LEToHostx is its
			/// counterpart after a receive.
			/// </summary>
			public void HostToLEx()
			{
				this.magic = (ulong)BitUtils.HostToLE((Int64)this.magic);
				this.entireLen = BitUtils.HostToLE(this.entireLen);
				this.thisLen = BitUtils.HostToLE(this.thisLen);
				this.op_id = BitUtils.HostToLE(this.op_id);
				this.operation = (AFCOperation)BitUtils.HostToLE((Int64)this.operation);
			}

			public void LEToHostx()
			{
				this.magic = (ulong)BitUtils.LEToHost((Int64)this.magic);
				this.entireLen = BitUtils.LEToHost(this.entireLen);
				this.thisLen = BitUtils.LEToHost(this.thisLen);
				this.op_id = BitUtils.LEToHost(this.op_id);
				this.operation = (AFCOperation)BitUtils.LEToHost((Int64)this.operation);
			}
		};

		/// <summary>
		/// Two 8-byte fields sent after a header; FileLock fills them with the file handle and the
		/// lock operation.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct AFCCreateLinkPacket
		{
			public Int64 mode;
			public Int64 op;
		};

		/// <summary>
		/// Field order is the wire order: handle, seek type, then position.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct AFCSeekFilePacket
		{
			public Int64 fileHandle;
			public Int64 seekType;
			public Int64 seekPosition;
		};

		/// <summary>
		/// Read request holding the handle and the number of bytes asked for; the reply payload
		/// carries the file data.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct AFCReadFilePacket
		{
			public Int64 fileHandle;
			public Int64 toBeRead;
		};

		/// <summary>
		/// Handle and new length for FILE_SET_SIZE.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		private struct AFCTruncatePacket
		{
			public Int64 filehandle;
			public Int64 size;
		};

		public AFCClient(AppleSocket socket)
		{
			this.afcSocket = socket;
		}

		/// <summary>
		/// Sends only the header for a request whose payload the caller writes next; eLen is that
		/// payload's size and thisLen the bulk data after it, so entireLen is header size + eLen +
		/// thisLen and the header's thisLen is header size + eLen. Example: FileRead passes 16 and
		/// 0, so both lengths become header size plus 16.
		/// </summary>
		private AFCErrorCode SendHeader(AFCOperation operation, int eLen, int thisLen)
		{
			AFCErrorCode afcError = AFCErrorCode.Unknown;
			int sizeOfType = Marshal.SizeOf(typeof(AFCMessageHeader));
			// Pre-increment means the first request carries op_id 1, and ReceiveHeader expects the
			// reply to echo this value.
			AFCMessageHeader header = new AFCMessageHeader(operation, ++data_id, sizeOfType + eLen + thisLen, sizeOfType + eLen);
			header.HostToLEx();
			// A short count is reported as WriteError; the header is not resent.
			int bytes = afcSocket.FixSizeSend(header);
			afcSocket.Flush();
			if (bytes == sizeOfType)
				afcError = AFCErrorCode.Success;
			else
				afcError = AFCErrorCode.WriteError;
			return afcError;
		}

		/// <summary>
		/// Sends a byte range and flushes it, so each part is out before the next part or the wait
		/// for a reply; anything short of length is WriteError.
		/// </summary>
		private AFCErrorCode SendData(byte[] data, int offset, int length)
		{
			AFCErrorCode afcError = AFCErrorCode.Unknown;
			int bytes = afcSocket.FixSizeSend(data, offset, length);
			afcSocket.Flush();
			if (bytes == length)
				afcError = AFCErrorCode.Success;
			else
				afcError = AFCErrorCode.WriteError;
			return afcError;
		}

		/// <summary>
		/// Overload for requests with no bulk data after the payload.
		/// </summary>
		private AFCErrorCode SendOperation(AFCOperation operation, byte[] header_payload, int header_payload_size, int bytes_to_send)
		{
			return SendOperation(operation, header_payload, header_payload_size, bytes_to_send, null, 0, 0);
		}

		/// <summary>
		/// Builds one buffer of the 40-byte header followed by send_length payload bytes copied
		/// from header_data starting at index header_length; data_length is counted only in
		/// entireLen because bulk data goes out separately. Example: RemovePath on a 5-byte path
		/// passes send_length 6, giving a 46-byte buffer with entireLen and thisLen both 46.
		/// </summary>
		private byte[] MakePacket(AFCOperation operation, byte[] header_data, int header_length, int send_length, int data_length)
		{
			int AFCMsgHdrSize = 40;
			byte[] afcMsg = new byte[AFCMsgHdrSize + send_length];
			// Shares data_id with SendHeader, so both request paths advance the same counter.
			AFCMessageHeader.FillHaeader(operation, ++data_id, AFCMsgHdrSize + send_length + data_length, AFCMsgHdrSize + send_length, afcMsg, 0);
			if (send_length > 0)
				Array.Copy(header_data, header_length, afcMsg, AFCMsgHdrSize, Math.Min(header_data.Length, send_length));
			return afcMsg;
		}

		/// <summary>
		/// Sends the header-and-payload buffer, then the bulk data only if the first send fully
		/// succeeded and there is data to send; the bulk bytes are never copied into the packet.
		/// </summary>
		private AFCErrorCode SendOperation(AFCOperation operation, byte[] header_payload, int header_payload_size, int bytes_to_send, byte[] data, int offset, int count)
		{
			AFCErrorCode afcError = AFCErrorCode.Unknown;
			byte[] afcMsg = MakePacket(operation, header_payload, header_payload_size, bytes_to_send, count);
			afcError = SendData(afcMsg, 0, afcMsg.Length);// send afc_message
			if ((afcError == AFCErrorCode.Success) && (data != null && count > 0))
			{
				afcError = SendData(data, offset, count);
			}
			return afcError;
		}

		/// <summary>
		/// Reads one header, validates it and returns the lengths with the header size taken off,
		/// so entireLen is the whole reply payload and thisLen the part counted in the header
		/// portion. Example: with a 40-byte header, entireLen 48 and thisLen 48 yield 8 and 8.
		/// </summary>
		public AFCErrorCode ReceiveHeader(out AFCOperation operation, out int entireLen, out int thisLen)
		{
			entireLen = 0;
			thisLen = 0;
			operation = AFCOperation.INVALID;
			AFCErrorCode afcError = AFCErrorCode.ReadError;
			int sizeOfType = Marshal.SizeOf(typeof(AFCMessageHeader));
			AFCMessageHeader header = new AFCMessageHeader(AFCOperation.INVALID);
			// A short read leaves the result as ReadError with zero lengths and INVALID operation.
			int bytes = afcSocket.FixSizeReceive(header, 0);
			if (bytes == sizeOfType)
			{
				operation = header.operation;
				afcError = AFCErrorCode.Success;
				header.LEToHostx();
				if (header.magic != AFCMessageHeader.HEADER_MAGIC)
					afcError = AFCErrorCode.MUX_ERROR;
				// The first failing check wins: op_id must match the latest request, thisLen must
				// cover the header, and entireLen must be at least thisLen and fit an int. A
				// header-only reply is accepted only as DATA; any other header-only operation
				// gives IO_ERROR.
				if (header.op_id != this.data_id)
					afcError = AFCErrorCode.BadHeader;
				else if (header.thisLen < sizeOfType)
					afcError = AFCErrorCode.BadHeader;
				else if (header.entireLen < header.thisLen || header.entireLen > Int32.MaxValue)
					afcError = AFCErrorCode.BadHeader;
				else if (header.thisLen == sizeOfType)
				{
					if (header.operation == AFCOperation.DATA)
						afcError = AFCErrorCode.Success;
					else
						afcError = AFCErrorCode.IO_ERROR;
				}
				// Lengths are set even when a check failed, so callers must test the returned code
				// before using them.
				entireLen = (int)header.entireLen - sizeOfType;
				thisLen = (int)header.thisLen - sizeOfType;
			}
			return afcError;
		}

		/// <summary>
		/// Reads a reply payload straight into the caller's buffer, so FileRead's data lands in
		/// place with no extra allocation. If count is smaller than the payload, fewer bytes than
		/// packetLen are read and NOT_ENOUGH_DATA is returned.
		/// </summary>
		public AFCErrorCode Receive(byte[] buffer, int offset, int count, out int bytes_recv)
		{
			bytes_recv = 0;
			int packetLen;
			int thisLen;
			AFCOperation operation;
			AFCErrorCode afcError = ReceiveHeader(out operation, out packetLen, out thisLen);
			if (afcError == AFCErrorCode.Success && packetLen > 0)
			{
				if (packetLen > 0)
				{
					int bytes = afcSocket.FixSizeReceive(buffer, offset, Math.Min(count, packetLen));
					if (bytes != packetLen)
					{
						afcError = AFCErrorCode.NOT_ENOUGH_DATA;
						return afcError;
					}
					bytes_recv += bytes;
					byte[] buf = new byte[4096];
					while (bytes_recv < packetLen && (bytes = this.afcSocket.FixSizeReceive(buf, 0, Math.Min(bytes, buf.Length))) > 0)
					{
						bytes_recv += bytes;
					}
				}
				// The payload has already been copied into buffer, so a STATUS code is read from
				// buffer at offset and replaces the result.
				if (operation == AFCOperation.STATUS)
				{
					if (bytes_recv >= Marshal.SizeOf(typeof(Int64)))
					{
						Int64 errorCode = LEBitConverter.ToInt64(buffer, offset);
						afcError = (AFCErrorCode)errorCode;
					}
				}
			}
			return afcError;
		}

		/// <summary>
		/// Allocates a buffer of the full payload size, reads the header-counted part and then the
		/// rest, and returns it with the reply's operation. For a STATUS reply of at least 8 bytes,
		/// the little-endian code replaces Success, so an error from the device becomes the return
		/// value; a reply with no payload leaves buffer null.
		/// </summary>
		public AFCErrorCode Receive(out AFCOperation resultOp, out byte[] buffer, out int bytes_recv)
		{
			buffer = null;
			bytes_recv = 0;
			int packetLen = 0;
			int thisLen = 0;
			AFCErrorCode afcError = ReceiveHeader(out resultOp, out packetLen, out thisLen);
			if (AFCErrorCode.Success == afcError)
			{
				if (packetLen > 0)
				{
					buffer = new Byte[packetLen];
					int bytes;
					if (thisLen > 0)
					{
						// The header-counted part goes first and the rest at index thisLen, so
						// both land side by side. Example: payload lengths 20 and 8 read 8 bytes
						// and then 12.
						bytes = afcSocket.FixSizeReceive(buffer, 0, thisLen);
						if (bytes != thisLen)
						{
							return AFCErrorCode.NOT_ENOUGH_DATA;
						}
						bytes_recv += bytes;
					}
					int restLen = packetLen - thisLen;
					if (restLen > 0)
					{
						bytes = afcSocket.FixSizeReceive(buffer, thisLen, restLen);
						if (bytes != restLen)
						{
							return AFCErrorCode.NOT_ENOUGH_DATA;
						}
						bytes_recv += bytes;
					}
					if (resultOp == AFCOperation.STATUS)
					{
						if (bytes_recv >= Marshal.SizeOf(typeof(Int64)))
						{
							Int64 errorCode = LEBitConverter.ToInt64(buffer, 0);
							afcError = (AFCErrorCode)errorCode;
						}
					}
				}
			}
			return afcError;
		}
		/// <summary>
		/// Waits for a reply and discards its payload, keeping only the code; used after requests
		/// whose answer is a bare status.
		/// </summary>
		public AFCErrorCode Receive()
		{
			AFCOperation operation;
			byte[] buffer;
			int bytes_recv;
			return Receive(out operation, out buffer, out bytes_recv);
		}

		/// <summary>
		/// Same as the parameterless form, but also reports the reply's operation.
		/// </summary>
		public AFCErrorCode Receive(out AFCOperation resultOp)
		{
			byte[] buffer;
			int bytes_recv;
			return Receive(out resultOp, out buffer, out bytes_recv);

		}

		/// <summary>
		/// Payload is the UTF-8 path plus one zero byte; the result is the status from the reply.
		/// </summary>
		public AFCErrorCode RemovePath(string path)
		{
			lock (objWinLock)
			{
				byte[] data = Encoding.UTF8.GetBytes(path);
				AFCErrorCode afcError = SendOperation(AFCOperation.REMOVE_PATH, data, 0, data.Length + 1);

				if (AFCErrorCode.Success == afcError)
				{
					afcError = Receive();//receive status
				}
				return afcError;
			}
		}

		public AFCErrorCode RenamePath(String pathfrom, String pathto)
		{
			lock (objWinLock)
			{
				// Both counts include a terminator, and the array starts zeroed, so writing each
				// path at its offset leaves a zero byte after each. Example: "a" and "bc" give
				// counts 2 and 3 and payload a\0bc\0.
				int bytes_0 = Encoding.UTF8.GetByteCount(pathfrom) + 1;
				int bytes_1 = Encoding.UTF8.GetByteCount(pathto) + 1;
				byte[] data = new byte[bytes_0 + bytes_1];
				Encoding.UTF8.GetBytes(pathfrom, 0, pathfrom.Length, data, 0);
				Encoding.UTF8.GetBytes(pathto, 0, pathto.Length, data, bytes_0);
				AFCErrorCode afcError = SendOperation(AFCOperation.RENAME_PATH, data, 0, bytes_0 + bytes_1, null, 0, 0);
				if (AFCErrorCode.Success == afcError)
				{
					afcError = Receive();
				}
				return afcError;
			}
		}

		public AFCErrorCode MakeDirectory(String path)
		{
			lock (objWinLock)
			{
				byte[] data = Encoding.UTF8.GetBytes(path);
				AFCErrorCode afcError = SendOperation(AFCOperation.MAKE_DIR, data, 0, data.Length + 1);
				if (AFCErrorCode.Success == afcError)
				{
					afcError = Receive();
				}
				return afcError;
			}
		}

		/// <summary>
		/// Parses the reply as alternating NUL-separated key and value strings into infoDict; pairs
		/// with an empty key are dropped.
		/// </summary>
		public AFCErrorCode GetFileInfo(String path, out NSDictionary infoDict)
		{
			lock (objWinLock)
			{
				infoDict = null;
				byte[] data = Encoding.UTF8.GetBytes(path);
				AFCErrorCode afcError = SendOperation(AFCOperation.GET_FILE_INFO, data, 0, data.Length + 1);
				if (AFCErrorCode.Success == afcError)
				{
					AFCOperation resultOp;
					byte[] buffer;
					int bytes_recv;
					afcError = Receive(out resultOp, out buffer, out bytes_recv);
					if (AFCErrorCode.Success == afcError)
					{
						// buffer is null when the reply has no payload. GetString is then
						// skipped and NOT_ENOUGH_DATA returned.
						String result = buffer == null ? null : Encoding.UTF8.GetString(buffer);
						if (!String.IsNullOrEmpty(result))
						{
							infoDict = new NSDictionary();
							// Example: k1\0v1\0k2\0v2\0 splits into five parts; the trailing empty
							// part is read as a key with no value and is never added.
							String[] fileInfo = result.Split('\0');
							int i = 0;
							String info_key = null;
							String info_value = null;
							foreach (String fi in fileInfo)
							{
								// Even positions are keys and odd positions values; the key is
								// cleared after each pair so it never carries into the next one.
								if ((i & 1) == 0)
								{
									info_key = fi;
								}
								else
								{
									info_value = fi;
									if (!String.IsNullOrEmpty(info_key))
									{
										infoDict.Add(info_key, info_value);
									}
									info_key = null;
								}
								i++;
							}
						}
						else
						{
							afcError = AFCErrorCode.NOT_ENOUGH_DATA;
						}
					}
				}
				return afcError;
			}
		}

		/// <summary>
		/// Payload is the mode as 8 little-endian bytes followed by the NUL-terminated path; the
		/// reply's first 8 bytes are the handle used by the later handle-based calls.
		/// </summary>
		public AFCErrorCode FileOpen(String path, AFCFileMode fileMode, out Int64 fileHandle)
		{
			lock (objWinLock)
			{
				fileHandle = 0;
				int pathByteCount = Encoding.UTF8.GetByteCount(path) + 1;
				int type_bytes = Marshal.SizeOf(typeof(UInt64));
				byte[] data = new byte[type_bytes + pathByteCount];
				LEBitConverter.GetBytes((UInt64)fileMode, data, 0, type_bytes);
				// The array is already zero, so the byte after the path serves as its terminator.
				Encoding.UTF8.GetBytes(path, 0, path.Length, data, type_bytes);
				AFCErrorCode afcError = SendOperation(AFCOperation.FILE_OPEN, data, 0, type_bytes + pathByteCount, null, 0, 0);
				if (AFCErrorCode.Success == afcError)
				{
					AFCOperation resultOp;
					byte[] buffer;
					int dataRecv;
					afcError = Receive(out resultOp, out buffer, out dataRecv);
					if (AFCErrorCode.Success == afcError)
					{
						// A reply shorter than 8 bytes leaves fileHandle 0 and returns
						// NOT_ENOUGH_DATA.
						if (dataRecv >= Marshal.SizeOf(typeof(Int64)))
						{
							fileHandle = LEBitConverter.ToInt64(buffer, 0);
						}
						else
						{
							afcError = AFCErrorCode.NOT_ENOUGH_DATA;
						}
					}
				}
				return afcError;
			}
		}

		/// <summary>
		/// Uses the header-then-struct path: a header for the 16-byte read packet, the packet
		/// itself, then the file bytes read into buffer at offset. bytes_read is what the reply
		/// delivered.
		/// </summary>
		public AFCErrorCode FileRead(Int64 fileHandle, byte[] buffer, int offset, int count, out int bytes_read)
		{
			lock (objWinLock)
			{
				bytes_read = 0;
				AFCReadFilePacket readPacket;
				// Fields are converted here because the struct is written to the socket as it is.
				readPacket.fileHandle = BitUtils.HostToLE(fileHandle);
				readPacket.toBeRead = BitUtils.HostToLE((Int64)count);

				int readPacketSize = Marshal.SizeOf(readPacket);
				AFCErrorCode afcError = SendHeader(AFCOperation.FILE_READ, readPacketSize, 0);
				if (AFCErrorCode.Success == afcError)
				{
					afcError = AFCErrorCode.WriteError;
					int bytes = this.afcSocket.FixSizeSend(readPacket);
					if (bytes == readPacketSize)
					{
						afcError = Receive(buffer, offset, count, out bytes_read);
					}
				}
				return afcError;
			}
		}

		/// <summary>
		/// Payload is the 8-byte handle, and the file bytes follow as bulk data counted in
		/// entireLen. bytes_written becomes count only when the status reply is Success, otherwise
		/// it stays 0.
		/// </summary>
		public AFCErrorCode FileWrite(Int64 fileHandle, byte[] buffer, int offset, int count, out int bytes_written)
		{
			lock (objWinLock)
			{
				bytes_written = 0;
				var handle = LEBitConverter.GetBytes(fileHandle);
				AFCErrorCode afcError = SendOperation(AFCOperation.FILE_WRITE, handle, 0, handle.Length, buffer, offset, count);
				if (AFCErrorCode.Success == afcError)
				{
					afcError = Receive();
					if (AFCErrorCode.Success == afcError)
						bytes_written = count;
				}
				return afcError;
			}
		}

		/// <summary>
		/// Payload is the 8-byte handle; only a status reply is expected.
		/// </summary>
		public AFCErrorCode FileClose(Int64 fileHandle)
		{
			lock (objWinLock)
			{
				var handle = LEBitConverter.GetBytes(fileHandle);
				AFCErrorCode afcError = SendOperation(AFCOperation.FILE_CLOSE, handle, 0, handle.Length, null, 0, 0);
				if (AFCErrorCode.Success == afcError)
				{
					afcError = Receive();
				}
				return afcError;
			}
		}

		/// <summary>
		/// Sends the handle and lock operation as two 8-byte fields after a header, then waits for
		/// a status reply.
		/// </summary>
		public AFCErrorCode FileLock(Int64 fileHandle, AFCLockOperation operation)
		{
			lock (objWinLock)
			{
				AFCCreateLinkPacket createLinkPacket;
				createLinkPacket.mode = BitUtils.HostToLE(fileHandle);
				createLinkPacket.op = BitUtils.HostToLE((Int64)operation);

				int createLinkPacketSize = Marshal.SizeOf(createLinkPacket);
				AFCErrorCode afcError = SendHeader(AFCOperation.FILE_LOCK, createLinkPacketSize, 0);
				if (AFCErrorCode.Success == afcError)
				{
					afcError = AFCErrorCode.WriteError;
					int bytes = this.afcSocket.FixSizeSend(createLinkPacket);
					if (bytes == createLinkPacketSize)
					{
						afcError = Receive();
					}
				}
				return afcError;
			}
		}

		/// <summary>
		/// The SeekOrigin value goes out as the seek type number, so Begin, Current and End are
		/// sent as 0, 1 and 2.
		/// </summary>
		public AFCErrorCode FileSeek(Int64 fileHandle, SeekOrigin origin, Int64 offset)
		{
			lock (objWinLock)
			{
				AFCSeekFilePacket seekPacket;
				seekPacket.fileHandle = BitUtils.HostToLE(fileHandle);
				seekPacket.seekPosition = BitUtils.HostToLE(offset);
				seekPacket.seekType = BitUtils.HostToLE((Int64)origin);
				int seekPacketSize = Marshal.SizeOf(seekPacket);
				AFCErrorCode afcError = SendHeader(AFCOperation.FILE_SEEK, seekPacketSize, 0);
				if (AFCErrorCode.Success == afcError)
				{
					afcError = AFCErrorCode.WriteError;
					int bytes = this.afcSocket.FixSizeSend(seekPacket);
					if (bytes == seekPacketSize)
					{
						afcError = Receive();
					}
				}
				return afcError;
			}
		}

		/// <summary>
		/// The reply's first 8 bytes are the position; a shorter reply leaves position 0 and
		/// returns NOT_ENOUGH_DATA.
		/// </summary>
		public AFCErrorCode FileTell(Int64 fileHandle, out Int64 position)
		{
			lock (objWinLock)
			{
				position = 0;
				byte[] handle = LEBitConverter.GetBytes(fileHandle);//buildup fileHandle buffer
				AFCErrorCode afcError = SendOperation(AFCOperation.FILE_TELL, handle, 0, handle.Length);
				if (AFCErrorCode.Success == afcError)
				{
					AFCOperation resultOp;
					byte[] buffer;
					int bytes_recv;
					afcError = Receive(out resultOp, out buffer, out bytes_recv);
					if (AFCErrorCode.Success == afcError)
					{
						if (bytes_recv >= Marshal.SizeOf(typeof(Int64)))
						{
							position = LEBitConverter.ToInt64(buffer, 0);
						}
						else
						{
							afcError = AFCErrorCode.NOT_ENOUGH_DATA;
						}
					}
				}
				return afcError;
			}
		}

		/// <summary>
		/// Resizes a file by open handle; the overload below does it by path with a different
		/// operation.
		/// </summary>
		public AFCErrorCode SetFileSize(Int64 fileHandle, Int64 newSize)
		{
			lock (objWinLock)
			{
				AFCTruncatePacket truncatePacket;
				truncatePacket.filehandle = BitUtils.HostToLE(fileHandle);
				truncatePacket.size = BitUtils.HostToLE(newSize);
				int truncatePacketSize = Marshal.SizeOf(truncatePacket);

				AFCErrorCode afcError = SendHeader(AFCOperation.FILE_SET_SIZE, truncatePacketSize, 0);
				if (AFCErrorCode.Success == afcError)
				{
					afcError = AFCErrorCode.WriteError;
					int bytes = this.afcSocket.FixSizeSend(truncatePacket);
					if (bytes == truncatePacketSize)
					{
						afcError = Receive();
					}
				}
				return afcError;
			}
		}

		/// <summary>
		/// Sends the header, then the 8-byte size, then the NUL-terminated path as two separate
		/// writes; each must go out in full, otherwise WriteError is returned and no reply is
		/// awaited.
		/// </summary>
		public AFCErrorCode SetFileSize(String path, Int64 newSize)
		{
			lock (objWinLock)
			{
				byte[] h = LEBitConverter.GetBytes(newSize);
				byte[] data = new byte[Encoding.UTF8.GetByteCount(path) + 1];
				Encoding.UTF8.GetBytes(path, 0, path.Length, data, 0);

				AFCErrorCode afcError = SendHeader(AFCOperation.TRUNCATE, h.Length + data.Length, 0);
				if (AFCErrorCode.Success == afcError)
				{
					afcError = AFCErrorCode.WriteError;
					int bytes = this.afcSocket.FixSizeSend(h, 0, h.Length);
					if (bytes == h.Length)
					{
						bytes = this.afcSocket.FixSizeSend(data, 0, data.Length);
						if (bytes == data.Length)
						{
							afcError = Receive();
						}
					}
				}
				return afcError;
			}
		}

		/// <summary>
		/// Payload layout is the 8-byte link type, the target, a zero byte, the link name and a
		/// zero byte; the two extra bytes in the array length are those terminators, left zero by
		/// allocation.
		/// </summary>
		public AFCErrorCode MakeLink(AFCLinkType linktype, String target, String linkName)
		{
			//format:linkType targetFile\0linkFile\0
			lock (objWinLock)
			{
				byte[] h = LEBitConverter.GetBytes((Int64)linktype);
				byte[] targetData = Encoding.UTF8.GetBytes(target);
				byte[] linkFileData = Encoding.UTF8.GetBytes(linkName);
				byte[] data = new byte[h.Length + targetData.Length + linkFileData.Length + 2];
				int offset = 0;
				Buffer.BlockCopy(h, 0, data, offset, h.Length);
				offset += h.Length;
				Buffer.BlockCopy(targetData, 0, data, offset, targetData.Length);
				// Skipping one byte leaves the target's terminator in place.
				offset += (targetData.Length + 1);
				Buffer.BlockCopy(linkFileData, 0, data, offset, linkFileData.Length);
				AFCErrorCode afcError = SendOperation(AFCOperation.MAKE_LINK, data, 0, data.Length);
				if (AFCErrorCode.Success == afcError)
				{
					afcError = Receive();
				}
				return afcError;
			}
		}

		/// <summary>
		/// Payload is the 8-byte little-endian time followed by the NUL-terminated path; mtime is
		/// sent unchanged.
		/// </summary>
		public AFCErrorCode SetFileModTime(String path, Int64 mtime)
		{
			//format:time stamp fileName\0
			lock (objWinLock)
			{
				byte[] h = LEBitConverter.GetBytes(mtime);
				byte[] data = Encoding.UTF8.GetBytes(path);
				byte[] set_time_packet = new byte[h.Length + data.Length + 1];
				int offset = 0;
				Buffer.BlockCopy(h, 0, set_time_packet, offset, h.Length);
				offset += h.Length;
				Buffer.BlockCopy(data, 0, set_time_packet, offset, data.Length);
				AFCErrorCode afcError = SendOperation(AFCOperation.SET_FILE_MOD_TIME, set_time_packet, 0, set_time_packet.Length);
				if (AFCErrorCode.Success == afcError)
				{
					afcError = Receive();
				}
				return afcError;
			}
		}

		/// <summary>
		/// The reply is NUL-separated names. Empty strings from the trailing NUL are kept in files.
		/// files stays null and NOT_ENOUGH_DATA is returned when the reply is empty.
		/// </summary>
		public AFCErrorCode ReadDirectory(String path, out String[] files)
		{
			lock (objWinLock)
			{
				files = null;
				byte[] data = Encoding.UTF8.GetBytes(path);
				AFCErrorCode afcError = SendOperation(AFCOperation.READ_DIR, data, 0, data.Length + 1);
				if (AFCErrorCode.Success == afcError)
				{
					AFCOperation resultOp;
					byte[] buffer;
					int bytes_recv;
					afcError = Receive(out resultOp, out buffer, out bytes_recv);
					if (AFCErrorCode.Success == afcError)
					{
						String result = buffer == null ? null : Encoding.UTF8.GetString(buffer);
						if (!String.IsNullOrEmpty(result))
						{
							List<String> file_list = new List<String>();
							// Example: a\0b\0 yields "a", "b" and "".
							String[] fileNames = result.Split('\0');
							foreach (String f in fileNames)
							{
								file_list.Add(f);
							}
							files = file_list.ToArray();
						}
						else
						{
							afcError = AFCErrorCode.NOT_ENOUGH_DATA;
						}
					}
				}
				return afcError;
			}
		}

		public AFCErrorCode GetFileHash(String path, out byte[] fileHash)
		{
			lock (objWinLock)
			{
				fileHash = null;
				byte[] data = Encoding.UTF8.GetBytes(path);
				AFCErrorCode afcError = SendOperation(AFCOperation.GET_FILE_HASH, data, 0, data.Length + 1);
				if (AFCErrorCode.Success == afcError)
				{
					AFCOperation resultOp;
					byte[] buffer;
					int bytes_recv;
					afcError = Receive(out resultOp, out buffer, out bytes_recv);
					if (AFCErrorCode.Success == afcError)
					{
						// Any reply other than DATA, including a bare status that decoded to
						// Success, is turned into Unknown, so fileHash is set only from a data
						// payload.
						if (resultOp == AFCOperation.DATA)
						{
							fileHash = buffer;
						}
						else
						{
							afcError = AFCErrorCode.Unknown;
						}
					}
				}
				return afcError;
			}
		}

		public AFCErrorCode GetFileHashRange(String path, Int64 start, Int64 length, out byte[] fileHash)
		{
			lock (objWinLock)
			{
				fileHash = null;
				byte[] start_offset = LEBitConverter.GetBytes(start);
				byte[] len = LEBitConverter.GetBytes(length);
				byte[] data = Encoding.UTF8.GetBytes(path);
				// Payload is the 8-byte start and the 8-byte length followed by the path; the
				// array has two more bytes than these need, so the path is followed by two zero
				// bytes.
				int bytes = start_offset.Length + len.Length + 1 + data.Length + 1;
				byte[] fileHashRange = new byte[bytes];
				int offset = 0;
				Buffer.BlockCopy(start_offset, 0, fileHashRange, offset, start_offset.Length);
				offset += start_offset.Length;
				Buffer.BlockCopy(len, 0, fileHashRange, offset, len.Length);
				offset += len.Length;
				Buffer.BlockCopy(data, 0, fileHashRange, offset, data.Length);
				AFCErrorCode afcError = SendOperation(AFCOperation.GET_FILE_HASH_RANGE, fileHashRange, 0, fileHashRange.Length);
				if (AFCErrorCode.Success == afcError)
				{
					AFCOperation resultOp;
					byte[] buffer;
					int bytes_recv;
					afcError = Receive(out resultOp, out buffer, out bytes_recv);
					if (AFCErrorCode.Success == afcError)
					{
						if (resultOp == AFCOperation.DATA)
						{
							fileHash = buffer;
						}
						else
						{
							afcError = AFCErrorCode.Unknown;
						}
					}
				}
				return afcError;
			}
		}

		/// <summary>
		/// GetFileHash takes the lock itself; its bytes are turned into a string only on Success.
		/// </summary>
		public AFCErrorCode GetFileHashString(String path, out String fileHash)
		{
			fileHash = null;
			byte[] fileHashData;
			AFCErrorCode afcError = GetFileHash(path, out fileHashData);
			if (AFCErrorCode.Success == afcError)
			{
				fileHash = A.SEN.I(fileHashData, true);
			}
			return afcError;
		}

		/// <summary>
		/// Same pattern over the ranged hash: fileHash stays null unless GetFileHashRange succeeds.
		/// </summary>
		public AFCErrorCode GetFileHashRangeString(String path, Int64 start, Int64 length, out String fileHash)
		{
			fileHash = null;
			byte[] fileHashData;
			AFCErrorCode afcError = GetFileHashRange(path, start, length, out fileHashData);
			if (AFCErrorCode.Success == afcError)
			{
				fileHash = A.SEN.I(fileHashData, true);
			}
			return afcError;
		}

		/// <summary>
		/// False when no socket was given; otherwise reports the socket's own state.
		/// </summary>
		public bool Connected {
			get {
				return this.afcSocket != null && this.afcSocket.Connected;
			}
		}
	}
}
