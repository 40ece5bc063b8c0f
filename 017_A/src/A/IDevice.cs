/*
 * IXO groups an id, a name and an array of RXO entries, each entry an id with a size; IXO reports
 * how many entries it holds and their total size.
 */
namespace A
{
	public class IXO
	{
		long id;
		string name="";
		RXO[] entries = new RXO[0];
		public IXO(long id, string name, RXO[] entries)
		{
			this.id = id;
			this.name = name;
			this.entries = entries;
		}
		public long Id { get { return id; } }
		public string Name { get { return name; } }
		public int Count { get { return entries.Length; } }
		/// <summary>
		/// Summed again on each read and never cached, so two entries of sizes 3 and 5 give 8, and
		/// an empty array gives 0.
		/// </summary>
		public long TotalSize
		{
			get
			{
				long result=0;
				foreach (RXO o in entries)
				{
					result += o.Size;
				}
				return result;
			}
		}
		public RXO[] Items { get { return entries; } }
	}

	public class RXO
	{
		int id;
		long size;
		public RXO(int id, long size)
		{
			this.id = id;
			this.size = size;
		}
		public int Id { get { return id; } }
		public long Size { get { return size; } }
	}
}
