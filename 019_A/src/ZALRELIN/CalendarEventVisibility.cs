/*
 * Visibility of a calendar event, from default through public.
 */
namespace ZALRELIN
{
	namespace Device{
	public enum CalendarEventVisibility
	{
		Default =0,
		Confidential =1,
		Private    =2,
		Public =3
	}
}}
