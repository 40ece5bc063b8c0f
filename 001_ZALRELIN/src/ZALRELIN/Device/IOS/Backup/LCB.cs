using System;
using System.Collections.Generic;
using System.IO;
using ZALRELIN.Device.IOS.Protocols;
using ZALRELIN.Device.IOS.Utility;
using ZALRELIN.Device.IOS;
using ZALRELIN.Device.IOS.Data;
using ZALRELIN.Device.IOS.Crypto;
using ZALRELIN.Device.IOS.Backup;

namespace ZALRELIN.Device.IOS.Backup
{
	internal partial class LCB : RLK
	{
		public LCB(YEB dev, WXJ root)
		{
			this.device = dev;
			this.target = root;
		}

		/// <summary>
		/// A target whose JB equals IGB.I(14631), ignoring case, gets an ACB; any other target gets
		/// an LCB.
		/// </summary>
		public static RLK Create(YEB dev, WXJ root)
		{
			if (string.Equals(root.JB, IGB.I(14631), StringComparison.OrdinalIgnoreCase))
			{
				return new ACB(dev, root);
			}
			return new LCB(dev, root);
		}
		/// <summary>
		/// Returns true once UF completes. On an exception it logs the error, calls LB on the
		/// target and rethrows, so false is never returned.
		/// </summary>
		protected override bool I(object state)
		{
			bool success = false;
			OUK.I(IGB.I(23416), (NUK)1);
			try
			{
				using (Stream stream = this.target.QB(FileOptions.SequentialScan))
				{
					// The writer field must be set before UF runs, because every Write helper uses
					// it.
					this.writer = new BinaryWriter(stream);
					this.UF();
				}
				OUK.I(IGB.I(23449), (NUK)1);
				success = true;
			}
			catch (Exception ex)
			{
				OUK.I(IGB.I(23490), ex);
				((AYJ)this.target).LB();
				throw;
			}
			return success;
		}
		/// <summary>
		/// Records are written in a fixed order: a root entry with an empty path, two folder
		/// entries, contact files, one single file, media directories and then each photo asset.
		/// When base.QB is set it returns at once, leaving the records written so far.
		/// </summary>
		private void WriteEntries()
		{
			this.WriteEntry(IGB.I(16624), string.Empty, (PCB)0, 16841);

			this.WriteEntry(IGB.I(16624), IGB.I(23527), (PCB)0, 16872);
			this.WriteEntry(IGB.I(16624), IGB.I(23538), (PCB)0, 16872);
			if (base.QB)
			{
				return;
			}

			IList<WEB.VEB> fileInfos = this.GetContactFiles();
			foreach (WEB.VEB current in fileInfos)
			{
				if (base.QB)
				{
					return;
				}
				if (!string.IsNullOrEmpty(current.qv))
				{
					this.WriteEntry(IGB.I(16624), IGB.I(23527), current, 0);
				}
			}
			if (base.QB)
			{
				return;
			}
			WEB.VEB fileInfo = this.device.I.afn(IGB.I(8294));
			if (fileInfo != null)
			{
				string path = YTK.AB(IGB.I(23527), fileInfo.qv);
				this.WriteEntry(IGB.I(16624), path, fileInfo.qy, fileInfo.qx, fileInfo.qw, (ulong)fileInfo.qu, 33188, (PCB)3, 0);
			}
			if (base.QB)
			{
				return;
			}

			IList<string> directories = this.GetMediaDirectories();
			foreach (string current2 in directories)
			{
				if (base.QB)
				{
					return;
				}
				this.WriteEntry(IGB.I(16624), YTK.AB(IGB.I(23527), current2), (PCB)0, 16877);
			}
			try
			{
				string text = string.Empty;
				IList<RBB.OBB> assets = RJB.I;
				// Device file times are used only on version 8.3 or later; on 8.2 the comparison
				// is negative, so the assets' own times are kept.
				bool useDeviceTimes = this.device.I.I.CompareTo(new Version(8, 3)) >= 0;
				lock (this.device.I(ZALRELIN.Device.IOS.Protocols.AMDeviceResKey.Photo))
				{
					lock (this.device.I(ZALRELIN.Device.IOS.Protocols.AMDeviceResKey.Photo))
					{
						SBB sBB = new SBB(this.device, true, null, AIB.I);
						if (base.KE(sBB))
						{
							using (RBB photoDatabase = sBB.UF)
							{
								if (photoDatabase.I)
								{
									text = photoDatabase.I();
									assets = photoDatabase.adv();
								}
							}
						}
					}
				}
				if (assets != null)
				{
					foreach (RBB.OBB current3 in assets)
					{
						if (base.QB)
						{
							return;
						}
						this.WriteAsset(IGB.I(16624), IGB.I(23527), current3, text, useDeviceTimes);
					}
				}
			}
			catch (Exception value)
			{
				OUK.Z(IGB.I(23559), value);
			}
			if (base.QB)
			{
				return;
			}
		}
		/// <summary>
		/// The property count written with the entry must match the WriteProperty calls that
		/// follow, because a reader takes exactly that many name/value pairs.
		/// </summary>
		private void WriteAsset(string domain, string folder, RBB.OBB asset, string text, bool useDeviceTimes)
		{
			string path = YTK.AB(asset.directory, asset.filename);

			System.DateTime accessTime = default(System.DateTime);

			System.DateTime writeTime = asset.Z;
			System.DateTime creationTime = asset.I;
			if (useDeviceTimes)
			{
				WEB.VEB fileInfo;
				// When the device has a file at the asset path, its three times replace the
				// asset's. Otherwise the access time stays default and WriteEntry substitutes the
				// write time.
				if ((fileInfo = this.device.I.afn(path)) != null)
				{
					accessTime = fileInfo.qy;
					writeTime = fileInfo.qx;
					creationTime = fileInfo.qw;
				}
			}
			// Seven properties are always written; a trashed asset that has location data gets 7 +
			// 1 + 1 = 9.
			int propertyCount = 7;
			if (asset.trashed > 0)
			{
				propertyCount++;
			}
			if (asset.locationdata != null)
			{
				propertyCount++;
			}
			this.WriteEntry(domain, YTK.AB(folder, path), accessTime, writeTime, creationTime, (ulong)asset.filesize, 33188, (PCB)3, propertyCount);
			this.WriteProperty(IGB.I(25788), (object)(ushort)asset.assetype);
			this.WriteProperty(IGB.I(25843), (object)(ushort)0);
			this.WriteProperty(IGB.I(25908), ZSK.Z(RBB.I(asset.uid)));
			this.WriteProperty(IGB.I(25953), (object)text);
			this.WriteProperty(IGB.I(26016), (object)asset.originfilename);
			this.WriteProperty(IGB.I(26085), NEB.Z(new JLJ(asset.AB)));
			this.WriteProperty(IGB.I(26140), NEB.Z(new JLJ(asset.I)));
			if (asset.trashed > 0)
			{
				this.WriteProperty(IGB.I(26213), (object)(ushort)asset.trashed);
			}
			if (asset.locationdata != null)
			{
				this.WriteProperty(IGB.I(26264), asset.locationdata);
			}
		}
		private void AddNames(IList<string> names, WEB.VEB[] fileInfos)
		{
			WEB.VEB[] array = fileInfos;
			for (int i = 0; i < array.Length; i++)
			{
				WEB.VEB vEB = array[i];
				names.Add(vEB.qv);
			}
		}
		private IList<string> GetMediaDirectories()
		{
			List<string> list = new List<string>();
			WEB.VEB[] array = this.device.I.DB(this, IGB.I(23624), XEB.AB, false);
			this.AddNames(list, array);
			return list;
		}
		/// <summary>
		/// Interleaves two afn lookups with four DB listings, returning the entries gathered so far
		/// as soon as base.QB is set.
		/// </summary>
		private IList<WEB.VEB> GetContactFiles()
		{
			List<WEB.VEB> list = new List<WEB.VEB>();
			WEB.VEB fileInfo = this.device.I.afn(IGB.I(23633));
			if (fileInfo != null)
			{
				list.Add(fileInfo);
			}
			if (base.QB)
			{
				return list;
			}
			WEB.VEB[] array = this.device.I.DB(this, IGB.I(23633), XEB.Z | XEB.AB, IGB.I(23652), true);
			list.AddRange(array);
			if (base.QB)
			{
				return list;
			}
			fileInfo = this.device.I.afn(IGB.I(23661));
			if (fileInfo != null)
			{
				list.Add(fileInfo);
			}
			if (base.QB)
			{
				return list;
			}
			array = this.device.I.DB(this, IGB.I(23661), XEB.Z | XEB.AB, true);
			list.AddRange(array);
			if (base.QB)
			{
				return list;
			}
			array = this.device.I.DB(this, IGB.I(23694), XEB.Z | XEB.AB, true);
			list.AddRange(array);
			if (base.QB)
			{
				return list;
			}
			array = this.device.I.DB(this, IGB.I(23715), XEB.Z | XEB.AB, true);
			list.AddRange(array);
			return list;
		}
		/// <summary>
		/// All three times are the current local time, the size is 0 and there are no properties.
		/// </summary>
		private void WriteEntry(string domain, string path, PCB fileType, int mode)
		{
			DateTime now = System.DateTime.Now;
			this.WriteEntry(domain, path, now, now, now, 0UL, mode, fileType, 0);
		}
		/// <summary>
		/// Kind XEB.AB becomes a folder record (mode 16877, type 0), and XEB.Z becomes a file
		/// record with the entry's times and size (mode 33188, type 4). Any other kind writes
		/// nothing.
		/// </summary>
		private void WriteEntry(string domain, string folder, WEB.VEB fileInfo, int mode)
		{
			string path = YTK.AB(folder, fileInfo.qv);
			if (fileInfo.I == XEB.AB)
			{
				this.WriteEntry(domain, path, (PCB)0, 16877);
				return;
			}
			if (fileInfo.I == XEB.Z)
			{
				this.WriteEntry(domain, path, fileInfo.qy, fileInfo.qx, fileInfo.qw, (ulong)fileInfo.qu, 33188, (PCB)4, 0);
			}
		}
		private void WriteEntry(string domain, string path, DateTime accessTime, DateTime writeTime, DateTime creationTime, ulong size, int mode, PCB fileType, int propertyCount)
		{
			this.WriteString(domain);
			this.WriteString(path);
			this.WriteString(NJB.I);
			this.WriteData(QGB.I);
			// Pre-increment, so the first record gets inode 1.
			uint inode = ++lastInode;
			this.WriteString(NJB.I);
			this.WriteRaw(QSK.I((ushort)mode));
			this.WriteRaw(QSK.Z(0u));
			this.WriteRaw(QSK.Z(inode));
			this.WriteRaw(QSK.Z(501u));
			this.WriteRaw(QSK.Z(501u));
			// A default access time is replaced with the write time.
			if (accessTime == default(System.DateTime))
			{
				accessTime = writeTime;
			}
			this.WriteRaw(QSK.Z((uint)USK.FB(writeTime)));
			this.WriteRaw(QSK.Z((uint)USK.FB(accessTime)));
			this.WriteRaw(QSK.Z((uint)USK.FB(creationTime)));
			this.WriteRaw(QSK.Z(size));
			this.WriteByte((byte)fileType);
			this.WriteByte((byte)propertyCount);
		}
		private void WriteProperties(OCB.NCB[] properties)
		{
			if (properties != null)
			{
				OCB.NCB[] array = properties;
				for (int i = 0; i < array.Length; i++)
				{
					OCB.NCB nCB = array[i];
					if (base.QB)
					{
						return;
					}
					this.WriteProperty(nCB.I, nCB.lb);
				}
			}
		}
		/// <summary>
		/// Picks an encoding from the value's runtime type; null and any type not listed fall back
		/// to QGB.I.
		/// </summary>
		private void WriteProperty(string name, object value)
		{
			byte[] array;
			if (value is byte)
			{
				byte[] array2 = new byte[1];
				array2[0] = (byte)value;
				array = array2;
			}
			else if (value is short)
			{
				array = EUK.I((short)value);
			}
			else if (value is int)
			{
				array = EUK.I((int)value);
			}
			else if (value is System.UInt16)
			{
				array = EUK.I((ushort)value);
			}
			else if (value is System.UInt32)
			{
				array = EUK.Z((uint)value);
			}
			else if (value is string)
			{
				array = System.Text.Encoding.UTF8.GetBytes((string)value);
			}
			else if (value is System.Guid)
			{
				array = ZSK.Z((System.Guid)value);
			}
			else
			{
				array = QGB.I;
			}
			this.WriteProperty(name, array);
		}
		/// <summary>
		/// A null name writes neither the name nor the value.
		/// </summary>
		private void WriteProperty(string name, byte[] value)
		{
			if (name != null)
			{
				this.WriteString(name);
				this.WriteData(value);
			}
		}
		private void WriteRaw(byte[] data)
		{
			this.writer.Write(data);
		}
		private void WriteByte(byte value)
		{
			this.writer.Write(value);
		}
		/// <summary>
		/// A two-byte count followed by at most 65534 bytes, so a 70000-byte array is cut to its
		/// first 65534. Null is written as count 65535 with no bytes, which MCB.ReadData turns back
		/// into null.
		/// </summary>
		private void WriteData(byte[] data)
		{
			if (data != null)
			{
				int num = System.Math.Min(65534, data.Length);
				this.writer.Write(QSK.I((ushort)num));
				this.writer.Write(data, 0, num);
			}
			else
			{
				this.writer.Write(QSK.I((ushort)65535));
			}
		}
		/// <summary>
		/// Uses the same layout as WriteData for the UTF-8 bytes; null becomes the 65535 marker
		/// that MCB.ReadString returns as null.
		/// </summary>
		private void WriteString(string value)
		{
			if (value != null)
			{
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(value);
				int num = System.Math.Min(65534, bytes.Length);
				this.writer.Write(QSK.I((ushort)num));
				this.writer.Write(bytes, 0, num);
				return;
			}
			this.writer.Write(QSK.I((ushort)65535));
		}
		private YEB device;
		private WXJ target;
		private BinaryWriter writer;
		private uint lastInode;
		private const string CameraRollDomain = "CameraRollDomain";
	}
}
