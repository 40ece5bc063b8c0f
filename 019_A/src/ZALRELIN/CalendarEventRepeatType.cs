namespace ZALRELIN
{
	namespace Device{

	public enum CalendarEventRepeatType
	{
	None       = 0,
		/// <summary>
		/// None and Never share value zero, so they are equal and both mean no repeat.
		/// </summary>
		Never      = 0,
		EveryDay   = 1,
		EveryWorkingDay  = 2,
		EveryWeek  = 3,
		EveryTwoWeeks = 4,
		EveryMonthWeeks = 5,
		EveryMonth    = 6,
		EveryYear    = 7,
		// The names 015's calendar database code uses (Work_day_Weekly is stored as weekly with
		// interval 2).
		Daily = EveryDay,
		Working_day = EveryWorkingDay,
		Weekly = EveryWeek,
		Work_day_Weekly = EveryTwoWeeks,
		Monthly = EveryMonth,
		Yearly = EveryYear
 }
};


}
