/*
 * Declares a collection of EJP modules found by string id or object key and removed by item or
 * index.
 */
using System.Collections;

namespace A
{
	public interface IModuleCollection:ICollection,DRN,IEnumerable, CIN, HIN, FIN
	{
	EJP FindById(string moduleId);
	EJP FindByKey(object moduleId);
	bool Contains(EJP module);
	new void Clear();

	bool Remove(EJP module);
	new void RemoveAt(int index);
	[System.Runtime.CompilerServices.IndexerName("Item")]
	EJP this[int index]	{	get;	}
	}
};
