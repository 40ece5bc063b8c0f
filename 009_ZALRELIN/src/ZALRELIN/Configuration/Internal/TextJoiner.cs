/*
 * Joins the string forms of two objects, and a null argument adds nothing.
 */
namespace ZALRELIN.Configuration.Internal
{
	internal sealed class TextJoiner
	{
		internal static string Concat(object first, object second)
		{
			return string.Concat(first, second);
		}
	}
}
