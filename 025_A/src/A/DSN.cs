/*
 * Describes one storage area. The kind and key are fixed when it is built, the three long counts
 * and the source are replaced together by SetCounts, and the location is set on its own. UPN
 * creates the instances and fills them after each run, and callers read the counts back through I,
 * Z and DL.
 */
using System;
using ZALRELIN.Device;

using ZALRELIN_Device;
using DevicesUtilities;

namespace A
{
	class DSN : JTP
	{
		#region Private Fields
		private long first;
		private long second;
		private long third;
		private string key;
		private string location;
		private QNP kind;
		private ATP source;
		#endregion

		#region Constructors
		public DSN()
		{
		}

		internal DSN(QNP kind, string key, ATP source)
		{
			this.kind = kind;
			this.key = key;
			this.source = source;
		}
		#endregion

		#region Internal Methods
		internal void SetCounts(long first, long second, long third, ATP source)
		{
			this.first = Math.Max(0L, first);
			this.second = Math.Max(0L, second);
			this.third = third;
			this.source = source;
		}

		internal void SetLocation(string location)
		{
			this.location = location;
		}
		#endregion


		#region Public Properties

		public long I
		{
			get
			{
				return this.first;
			}
		}

		public long Z
		{
			get
			{
				return this.second;
			}
		}

		public long DL
		{
			get
			{
				return this.third;
			}
		}

		public QNP LL
		{
			get
			{
				return this.kind;
			}
		}

		public string VL
		{
			get
			{
				return this.key;
			}
		}

		/// <summary>
		/// The internal setter and SetLocation write the same field, so whichever runs last wins.
		/// </summary>
		public string WL
		{
			get
			{
				return this.location;
			}
			internal set
			{
				this.location = value;
			}
		}

		public ATP QL
		{
			get  { return this.source; }
		}

		// Whether the store can be written: no file tells it for a phone store.
		bool JTP.BL
		{
			get { throw new NotSupportedException(); }
		}

		#endregion
	}
}
