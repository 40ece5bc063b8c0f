/*
 * Empty class with only a parameterless constructor; it holds no state.
 */
namespace A
{
    internal class ULI
    {

        public ULI()
		{
		}
    }
}
