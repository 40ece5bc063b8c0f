/*
 * A static string-to-string dictionary that any code in the assembly can reach.
 */
using System.Collections.Generic;

namespace ZALRELIN.Configuration.Internal
{
	internal sealed class LookupHolder
	{
		internal static Dictionary<string, string> Value;
	}
}
