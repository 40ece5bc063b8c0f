/*
 * Status of a calendar event: tentative, confirmed or cancelled.
 */
namespace ZALRELIN{
	namespace Device
{
	public enum CalendarEventStatus
	{
		Tentative = 0,
		Confirmed = 1,
		Cancelled = 2
}};
}
