/*
 * Non-generic collection that raises TG with an AKQ argument and exposes a Modified flag and
 * RejectChanges.
 */
#pragma warning disable 1591

namespace A
{
	using System.Collections;
	using System.Xml.Serialization;
	using System.Collections.Generic;
	using System.Runtime.CompilerServices;

	public interface SKQ : ICollection, IEnumerable
	{
		event JKQ TG;

		bool Modified { get; }

		void RejectChanges();
	}
}

#pragma warning restore 1591
