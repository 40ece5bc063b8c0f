using System;

namespace A
{
	/// <summary>One call log entry: number, time, duration, type, contact id and name, read flag.</summary>
	public interface FIP : IKQ, NJP, WRN
	{
		string CM { get; }
		DateTime WJ { get; }
		TimeSpan FN { get; }
		CIP FT { get; }
		int BJ { get; }
		string GB { get; }
		bool PJ { get; set; }
	}
}
