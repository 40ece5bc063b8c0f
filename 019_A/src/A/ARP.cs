using System;
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// A list of named contact properties: Z(name) adds an entry with that name, Z(index) adds one
	/// named after the index.
	/// </summary>
	public interface ARP<I> : MRP<I>, IList<I> where I : LMP
	{
		I Z(string p0);
		I Z(int p0);
	}
}
