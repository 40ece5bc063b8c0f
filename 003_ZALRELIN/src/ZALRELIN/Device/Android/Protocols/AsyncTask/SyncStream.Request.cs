using A;
using System;
using System.IO;

namespace ZALRELIN.Device.Android.Protocols.AsyncTask
{
    /// <summary>
    /// The half of SyncStream that no file holds (the class is partial; its reads, writes and
    /// Dispose call these): the requests on the data channel, written from those calls and from
    /// the types the stream declares for them. Each request is one CommandHeader (the next
    /// sequence number, the command, the stream's position as offset, the byte count) and the phone
    /// answers with one header of the same sequence: Ack with the count it grants, or Error with
    /// its StreamError as status. Streams the phone pushes unasked (the file queries' legacy
    /// transfer, message parts on the command channel) make no request, and so have no transfer
    /// to close on their channel.
    /// </summary>
    internal partial class SyncStream
    {
        /// <summary>True once a request header went over the channel.</summary>
        private bool requested;

        /// <summary>
        /// Asks for count bytes from the position: the count the phone grants, or -1 when the
        /// channel gives no answer.
        /// </summary>
        private long RequestRead(long count)
        {
            CommandHeader reply;
            if (!Request(CommandType.Read, count, out reply))
            {
                return -1L;
            }
            return reply.Count;
        }

        /// <summary>Announces count bytes to be written at the position: true once the phone accepts.</summary>
        private bool RequestWrite(long count)
        {
            CommandHeader reply;
            return Request(CommandType.Write, count, out reply);
        }

        /// <summary>Tells the phone that a requested transfer is over (Dispose calls it before the channel is shut).</summary>
        private void SendClose()
        {
            if (requested && !sharedChannel && channel.IsOpen)
            {
                Stream data = channel.Stream;
                if (data != null)
                {
                    try
                    {
                        WriteHeader(data, new CommandHeader(++sequence, CommandType.Close, 0L, position));
                    }
                    catch (IOException)
                    {
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
            }
        }

        private bool Request(CommandType command, long count, out CommandHeader reply)
        {
            reply = default(CommandHeader);
            Stream data = channel.Stream;
            if (data == null)
            {
                return false;
            }
            requested = true;
            int request = ++sequence;
            WriteHeader(data, new CommandHeader(request, command, count, position));
            if (!ReadHeader(data, out reply) || reply.Sequence != request)
            {
                return false;
            }
            if (reply.Command == CommandType.Error)
            {
                throw new TransferFailedException(string.Format("The device refused to {0} {1} bytes of {2} at {3} (error {4}).", command, count, path, position, reply.Status), (StreamError)reply.Status);
            }
            return reply.Command == CommandType.Ack;
        }

        private static unsafe void WriteHeader(Stream data, CommandHeader header)
        {
            byte[] bytes = new byte[CommandHeader.HeaderSize];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = header.Data[i];
            }
            data.Write(bytes, 0, bytes.Length);
            data.Flush();
        }

        private static unsafe bool ReadHeader(Stream data, out CommandHeader header)
        {
            byte[] bytes = new byte[CommandHeader.HeaderSize];
            int total = 0;
            while (total < bytes.Length)
            {
                int read = data.Read(bytes, total, bytes.Length - total);
                if (read <= 0)
                {
                    header = default(CommandHeader);
                    return false;
                }
                total += read;
            }
            CommandHeader received = default(CommandHeader);
            for (int i = 0; i < bytes.Length; i++)
            {
                received.Data[i] = bytes[i];
            }
            header = received;
            return true;
        }
    }
}
