/*
 * Handler signature for events carrying an AKQ argument, such as SKQ's TG.
 */
#pragma warning disable 1591

namespace A
{
	using System.Xml.Serialization;
	using System.Runtime.CompilerServices;

	public delegate void JKQ(object sender, AKQ e);
}

#pragma warning restore 1591
