/*
 * Declares a device collection whose ENP entries are found by id or key and removed by item or
 * index, and which can run a GNP command with a completion callback and state.
 */
using System.Collections;

namespace A
{
	/// <summary>
	/// 设备集合
	/// </summary>
	public interface IDeviceCollection:ICollection,DRN,IEnumerable, CIN, HIN, FIN
	{

	XJN Execute(GNP command, ZALRELIN.Device.SyncCompletedHandler callback, object state);

	ENP FindById(string id);
	/// <summary>
	/// Contains takes a KDN, while Remove and the indexer use ENP.
	/// </summary>
	bool Contains(KDN item);
    ENP FindByKey(string key);
	new void Clear();

	bool Remove(ENP item);
	new void RemoveAt(int index);
	[System.Runtime.CompilerServices.IndexerName("Item")]
	ENP this[int index]	{	get;	}
}
};
