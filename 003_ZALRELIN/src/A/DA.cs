using System;

namespace A
{
	/// <summary>The length of an array (the hub's file copy reads its buffer's length through DA.I).</summary>
	internal static class DA
	{
		internal static long I(Array array)
		{
			return array.LongLength;
		}
	}
}
