/*
 * A static dictionary of string-keyed dictionaries that any code in the assembly can reach.
 */
using System.Collections.Generic;

namespace ZALRELIN.Configuration.Internal
{
	internal sealed class NestedLookupHolder
	{
		internal static Dictionary<string, Dictionary<string, string>> Value;
	}
}
