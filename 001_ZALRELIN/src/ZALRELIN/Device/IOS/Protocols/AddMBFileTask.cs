using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using A;

using AsyncTask = A.YMN;
using MBFileRecord = A.BQL;
using IStreamStorage = A.GDN;

namespace ZALRELIN.Device.IOS.Protocols {
	/// <summary>
	/// Writes file records into a backup's Manifest.mbdb. No file holds it; written from its caller
	/// (PartialBackupTask hands it the manifest's storage, the records it keeps and false) in the
	/// layout BackupManifest reads: the file's start "mbdb" 5 0, then each record's domain, path,
	/// link target, digest and key as length-prefixed strings (0xFFFF for none), a 40-byte
	/// big-endian header (mode, inode, owner, group, modified, accessed and created times, size,
	/// protection class, property count) and its properties, as the obfuscated camera roll writer
	/// (A/LQL.cs) writes them. With append, the records go after those the file holds.
	/// </summary>
	public class AddMBFileTask : AsyncTask {
		private static readonly byte[] Start = { (byte)'m', (byte)'b', (byte)'d', (byte)'b', 5, 0 };
		private readonly IStreamStorage storage;
		private readonly ICollection<MBFileRecord> records;
		private readonly bool append;

		public AddMBFileTask(IStreamStorage storage, ICollection<MBFileRecord> records, bool append) {
			this.storage = storage;
			this.records = records;
			this.append = append;
		}

		protected override bool I(object workUserState) {
			using (Stream stream = append ? storage.GL(AKN.ReadWrite, FileOptions.SequentialScan) : storage.ZL(FileOptions.SequentialScan)) {
				BinaryWriter writer = new BinaryWriter(stream);
				if (append) {
					stream.Seek(0, SeekOrigin.End);
				}
				if (!append || stream.Length == 0) {
					writer.Write(Start);
				}
				foreach (MBFileRecord record in records) {
					if (ZL) {
						return false;
					}
					WriteRecord(writer, record);
				}
				writer.Flush();
			}
			return true;
		}

		private static void WriteRecord(BinaryWriter writer, MBFileRecord record) {
			WriteData(writer, Text(record.kg));
			WriteData(writer, Text(record.DL));
			WriteData(writer, Text(record.LL));
			WriteData(writer, HexOrText(record.WL));
			WriteData(writer, HexOrText(record.QL));
			writer.Write(RYN.I(record.kh));
			writer.Write(RYN.Z(record.kj));
			writer.Write(RYN.Z(record.kk));
			writer.Write(RYN.Z(record.kl));
			writer.Write(RYN.Z(record.km));
			writer.Write(RYN.Z((uint)GYN.VL(record.kn)));
			writer.Write(RYN.Z((uint)GYN.VL(record.ko)));
			writer.Write(RYN.Z((uint)GYN.VL(record.kp)));
			writer.Write(BigEndianBitConverter.GetBytes(record.kq));
			writer.Write((byte)record.kr);
			MBFileRecord.QQL[] properties = record.kv ?? new MBFileRecord.QQL[0];
			writer.Write((byte)properties.Length);
			foreach (MBFileRecord.QQL property in properties) {
				WriteData(writer, Text(property.I));
				WriteData(writer, property.kw);
			}
		}

		private static byte[] Text(string text) {
			return text == null ? null : Encoding.UTF8.GetBytes(text);
		}

		/// <summary>The digest and key come back from BackupManifest as hex when they are no plain text.</summary>
		private static byte[] HexOrText(string text) {
			if (text != null && text.Length > 0 && text.Length % 2 == 0 && Uri.IsHexDigit(text[0])) {
				bool hex = true;
				foreach (char c in text) {
					hex &= Uri.IsHexDigit(c);
				}
				if (hex) {
					return SEN.Z(text);
				}
			}
			return Text(text);
		}

		private static void WriteData(BinaryWriter writer, byte[] data) {
			if (data == null) {
				writer.Write(RYN.I((ushort)0xFFFF));
				return;
			}
			int length = Math.Min(0xFFFE, data.Length);
			writer.Write(RYN.I((ushort)length));
			writer.Write(data, 0, length);
		}
	}
}
