/*
 * Whether a calendar event's time shows as busy or free.
 */
namespace ZALRELIN
{
	namespace Device{
	public enum CalendarEventTransparency
	{
		Busy = 0,
		Free =1
	}
}}
