/*
 * Gives any implementing type a read-only string name.
 */
namespace A
{
	public interface INamed
	{
		string Name
		{
			get;
		}
	}
};
