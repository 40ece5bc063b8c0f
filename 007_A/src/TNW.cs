/*
 * Declares an empty internal class TNW with no members or behavior.
 */
namespace A
{
	internal class TNW
	{
	}
}
