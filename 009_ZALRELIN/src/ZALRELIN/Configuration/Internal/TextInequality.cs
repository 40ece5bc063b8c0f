/*
 * Compares two strings by value with the != operator.
 */
namespace ZALRELIN.Configuration.Internal
{
	internal sealed class TextInequality
	{
		internal static bool AreDifferent(string first, string second)
		{
			return first != second;
		}
	}
}
