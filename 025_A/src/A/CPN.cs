/*
 * Holds one counter pair. The int count is raised by one through QL() or replaced through Z, and
 * the long total only grows through QL(long).
 */
using ZALRELIN.Device;

namespace A
{
	/// <summary>
	/// Segment class encapsulates counter information
	/// </summary>
	internal class CPN : ITP
	{
		#region Private Fields

		private long total;
		private int count;
		private bool isSet;

		#endregion

		#region Constructors
		public CPN()
		{
		}

		public CPN(int count, long total)
		{
			this.count = count;
			this.total = total;
			this.isSet = false;
		}

		#endregion

		#region Public Methods

		public void QL()
		{
			this.count++;
		}

		#endregion

		#region Public Properties

		public int Z
		{
			get
			{
				return this.count;
			}
			set
			{
				this.count = value;
			}
		}

		public long I
		{
			get
			{
				return this.total;
			}
		}

		public bool WL
		{
			get
			{
				return this.isSet;
			}
		}

		#endregion

		#region Internal Methods

		/// <summary>
		/// Adds the amount to the total and leaves the count alone. FPN calls QL() and then
		/// QL(size) for each matched item, so an item of 300 moves the count by 1 and the total by
		/// 300.
		/// </summary>
		public void QL(long amount)
		{
			this.total += amount;
		}

		#endregion
	}
}
