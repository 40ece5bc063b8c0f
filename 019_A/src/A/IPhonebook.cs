/*
 * Lists NMP phonebook entries; Create builds one from a name and number, addressed by key or
 * index.
 */
using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// 电话本管理接口
	/// </summary>
	public interface IPhonebook:ARP<NMP>,MRP<NMP>,IList<NMP>,ICollection<NMP>,IEnumerable<NMP>,System.Collections.IEnumerable
	{
		NMP Create(string key, string name, string number);
		NMP Create(int index, string name, string number);

	}
};
