/*
 * A single static string slot that any code in the assembly can reach.
 */
namespace ZALRELIN.Configuration.Internal
{
	internal sealed class TextHolder
	{
		internal static string Value;
	}
}
