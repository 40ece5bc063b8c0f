/*
 * Public entry point that creates a new device connection and returns it as YMP.
 */
namespace A
{
	public static class WDI
	{
		public static YMP I ()
		{
			WmRapiConnection device = new WmRapiConnection ();
			return device;
		}
	}
}
