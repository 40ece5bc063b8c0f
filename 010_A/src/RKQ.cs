#pragma warning disable 1591

namespace A
{
	using System;
	using System.Xml.Serialization;
	using System.Runtime.CompilerServices;

	/// <summary>
	/// Flags values; FKQ switch handles only single values, combined bits fall through to default.
	/// </summary>
	[Flags]
	public enum RKQ
	{
		I = 0,
		Z = 1,
		DL = 2,
		LL = 4,
		WL = 8,
		QL = 16,
		// DataRowState's names, which the items' callers use: an item in a list, unchanged,
		// added, deleted or modified.
		Unchanged = DL,
		Added = LL,
		Deleted = WL,
		Modified = QL,
		// The names 019's file wrappers use for the two states of an item that is on the device:
		// unchanged and modified (KSP/FSP.SL, exists).
		PublicVFS = DL,
		UsersGroup = QL,
		// The names 005's backup items, 006 and 007 test: an item saved and unchanged, one that
		// still has to be transferred (added) and one whose thumbnail has to be made (modified).
		Completed = DL,
		CI = DL,
		SaveChanged = DL,
		cr_trans_done = DL,
		cr_need_tr = LL,
		PL = LL,
		cr_need_generate = QL,
		BL = QL,
		// The names 017's list base reports an item's change by: added, modified, deleted.
		D = LL,
		H = QL,
		L = WL,
		// The names 003's contact model gives them (Contact.cs, ContactApi.cs: its DataItemState):
		// a contact or detail added, removed, updated.
		Add = LL,
		Remove = WL,
		Update = QL,
		// 003's message state (new value): a message merged into its thread, deleted on the phone
		// only when the thread says so.
		Integrated = 32,
	}
}

#pragma warning restore 1591
