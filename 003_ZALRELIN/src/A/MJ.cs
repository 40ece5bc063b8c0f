namespace A
{
	/// <summary>The cast of a connection's device node to the node type DPB (the hub's MTP check, MJ.I(connection.DB)).</summary>
	internal static class MJ
	{
		internal static DPB I(object node)
		{
			return (DPB)node;
		}
	}
}
