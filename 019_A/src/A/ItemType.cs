/*
 * Item kinds numbered one to five, with zero meaning unknown.
 */
namespace A
{
	public enum ItemType
    {
		Unknown= 0
		,First= 1
		,Second= 2
        ,Third= 3
		,Fourth= 4
		,Fifth= 5
	}
}
