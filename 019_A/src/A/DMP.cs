using System;

namespace A
{
	/// <summary>
	/// Base contract of the contact property records (LMP, PMP, QMP and the lists MRP and ARP hold):
	/// a cloneable data item with an id.
	/// </summary>
	public interface DMP : ICloneable, XJP, IKQ
	{
	}
}
