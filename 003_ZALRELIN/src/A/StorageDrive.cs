/*
 * A record of one storage area: kind, sizes, path, mount state and whether it can be written. VL
 * sets every field at once. The copy constructor takes sizes, path and writable flag from another
 * drive but leaves state at its default.
 */
using System;
using ZALRELIN.Device.Connection;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	/// <summary>
	/// Represents a logical drive.
	/// </summary>
	public class StorageDrive : JTP
	{
		private long totalSize;
		private long availableSize;
		private long usedSize;
		private string path;
		private QNP kind;
		private ATP state;
		private bool canWrite;
		#region 构造函数
		public StorageDrive()
		{
		}

		public StorageDrive(QNP kind, StorageDrive source)
		{
			this.kind = kind;
			totalSize = source.totalSize;
			availableSize = source.availableSize;
			usedSize = source.usedSize;
			path = source.path;
			canWrite = source.canWrite;
		}
		#endregion
		#region 公共方法
		public void VL(QNP kind, long total, long available, string path, ATP state, bool canWrite)
		{
			this.kind = kind;
			// Negative sizes are clamped to 0 and the used size is derived, e.g. total 32000 with
			// 12000 available gives 20000. Available above total gives a negative used size.
			totalSize = Math.Max(0L, total);
			availableSize = Math.Max(0L, available);
			usedSize = totalSize - availableSize;
			this.path = path;
			this.state = state;
			this.canWrite = canWrite;
		}
		#endregion

		#region 公共属性

		public long I
		{
			get
			{
				return totalSize;
			}
		}

		public long Z
		{
			get
			{
				return availableSize;
			}
		}

		public long DL
		{
			get
			{
				return usedSize;
			}
		}
		

		public QNP LL
		{
			get
			{
				return kind;
			}
		}

		/// <summary>
		/// Path, state and writable flag have setters so that FileManager can change them after VL
		/// or the copy constructor.
		/// </summary>
		public string WL
		{
			get 
			{
				return path;
			}
			set
			{
				path = value;
			}
		}

		public ATP QL
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
			}
		}

		public bool BL
		{
			get
			{
				return canWrite;
			}
			set
			{
				canWrite = value;
			}
		}
		#endregion
	}
}
