/*
 * Contract for an item that reports an RKQ state through WY and exposes two object values and a
 * flag. HG takes a PKQ, and eight operations take no arguments.
 */
#pragma warning disable 1591

namespace A
{
	using System.Xml.Serialization;
	using System.Runtime.CompilerServices;

	public interface IKQ
	{
		void HG(PKQ pkq);

		void ZG();

		void GG();

		void YG();

		void EG();

		void DH();

		void KG();

		void FG();

		void CG();

		RKQ WY { get; }

		object QY { get; }

		object QT { get; }

		bool UG { get; }
	}
}

#pragma warning restore 1591
