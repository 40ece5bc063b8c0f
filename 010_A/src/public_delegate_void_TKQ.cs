/*
 * Handler signature for events that pass a sender and an HKQ argument.
 */
#pragma warning disable 1591

namespace A
{
	using System.Xml.Serialization;
	using System.Runtime.CompilerServices;

	public delegate void TKQ(object sender, HKQ e);
}

#pragma warning restore 1591
