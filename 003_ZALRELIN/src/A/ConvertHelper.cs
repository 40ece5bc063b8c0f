/*
 * Stateless conversions: Unix time in seconds or milliseconds to and from DateTime, durations as
 * "P<n>S" or "P<n>D" text, and sizes as "width,height". It also fits a rectangle into bounds and
 * maps packet enums to local ones. Zero and DateTime.MinValue stand for no time in both
 * directions. ParseDuration and ParseSize return a default value instead of throwing on bad text.
 */
using System;
using System.Text;
using System.Drawing;
using ZALRELIN.Device.Android.Protocols.Packets;

namespace A
{
	static class ConvertHelper
	{
		/// <summary>
		/// A UTC epoch; inputs are converted to UTC on the way in and results to local time on the
		/// way out.
		/// </summary>
		private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.Globalization.CultureInfo.InvariantCulture.Calendar, DateTimeKind.Utc);

		public static string CapitalizeFirst(string text)
		{
			if (!string.IsNullOrEmpty(text))
			{
				// Only a lowercase first letter is changed; null, empty or already-capital text
				// comes back as is.
				if (char.IsLower(text[0]))
				{
					StringBuilder v = new StringBuilder(text);
					v[0] = char.ToUpper(text[0]);
					return v.ToString();
				}
			}
			return text;
		}

		/// <summary>
		/// Method converting DateTime value to Unix time.
		/// </summary>
		public static long ToUnixMilliseconds(DateTime time)
		{
			// MinValue maps to 0 rather than to a large negative count.
			if (DateTime.MinValue != time)
			{
				time = time.ToUniversalTime();
				DateTime v = UnixEpoch;
				return (long)time.Subtract(v).TotalMilliseconds;
			}
			return 0L;
		}

		/// <summary>
		/// Method converting a time in milliseconds or seconds to DateTime.
		/// </summary>
		public static DateTime FromUnixTime(double time)
		{
			if (time != 0d)
			{
				// Positive values up to 9.999999999e9 are taken as seconds and scaled to ms, e.g.
				// 1700000000 becomes 1700000000000. Larger values are already ms, and negative
				// values are treated as ms.
				if (time <= 9.999999999E+09 && time > 0d)
				{
					time *= 1000d;
				}
				DateTime v = UnixEpoch;
				// Times past 9999-12-31 23:59:59 give MinValue instead of reaching
				// AddMilliseconds.
				if ((new DateTime(9999, 12, 31, 23, 59, 59) - UnixEpoch).TotalMilliseconds >= time)
				{
					return v.AddMilliseconds(time).ToLocalTime();
				}
			}
			return DateTime.MinValue;
		}

		/// <summary>
		/// Method converting a time in seconds to DateTime.
		/// </summary>
		public static DateTime FromUnixSeconds(double seconds)
		{
			if (seconds != 0d)
			{
				DateTime v = UnixEpoch;
				if ((new DateTime(9999, 12, 31, 23, 59, 59) - UnixEpoch).TotalSeconds >= seconds)
				{
					return v.AddSeconds(seconds).ToLocalTime();
				}
			}
			return DateTime.MinValue;
		}

		public static long ToUnixSeconds(DateTime time)
		{
			if (DateTime.MinValue != time)
			{
				time = time.ToUniversalTime();
				DateTime v = UnixEpoch;
				return (long)time.Subtract(v).TotalSeconds;
			}
			return 0L;
		}

		public static DateTime FromUnixTimestamp(long time)
		{
			if (time != 0L)
			{
				try
				{
					// Above 9999999999 the value is taken as ms and cut to whole seconds, e.g.
					// 1700000000123 becomes 1700000000, dropping the 123 ms.
					if (time > 9999999999L)
					{
						time /= 1000L;
					}
					DateTime v = UnixEpoch;
					DateTime x = v.AddSeconds((double)time);
					return x.ToLocalTime();
				}
				catch (ArgumentOutOfRangeException)
				{
					DateTime @as = UnixEpoch;
					return @as.AddMilliseconds((double)time).ToLocalTime();
				}
			}
			return DateTime.MinValue;
		}

		public static TimeSpan ParseDuration(string text)
		{
			try
			{
				if (!string.IsNullOrEmpty(text))
				{
					if (text.Length > 2)
					{
						// Only the forms FormatDuration writes are read, e.g. "P90S" gives 90 s
						// and "P2D" two days. Days must be a whole number, and any other text
						// gives TimeSpan.Zero.
						if (text[0] == 'P')
						{
							char v = text[text.Length - 1];
							if (v == 'S')
							{
								return TimeSpan.FromSeconds(double.Parse(text.Substring(1, text.Length - 2), System.Globalization.NumberFormatInfo.InvariantInfo));
							}
							if (v == 'D')
							{
								return TimeSpan.FromDays((double)int.Parse(text.Substring(1, text.Length - 2)));
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return TimeSpan.Zero;
		}

		public static string FormatDuration(TimeSpan duration)
		{
			// Zero, MinValue and MaxValue mean no duration and give null.
			if (TimeSpan.Zero == duration || TimeSpan.MinValue == duration || TimeSpan.MaxValue == duration)
			{
				return null;
			}
			if (duration.TotalDays >= 1d)
			{
				// Whole days are rounded up, so 1 day 1 hour becomes "P2D"; under a day the
				// seconds keep their fraction, e.g. "P90.5S".
				return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "P{0}D", new object[]
				{
					Math.Ceiling(duration.TotalDays)
				});
			}
			return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "P{0}S", new object[]
			{
				duration.TotalSeconds
			});
		}

		/// <summary>
		/// Reads a size as FormatSize writes it ("width,height"); other text gives an empty size.
		/// </summary>
		public static Size ParseSize(string text)
		{
			if (!string.IsNullOrEmpty(text))
			{
				string[] parts = text.Split(',');
				int width, height;
				if (parts.Length == 2
					&& int.TryParse(parts[0], System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out width)
					&& int.TryParse(parts[1], System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out height))
				{
					return new Size(width, height);
				}
			}
			return Size.Empty;
		}

		public static string FormatSize(Size size)
		{
			return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "{0},{1}", new object[]
			{
				size.Width,
				size.Height
			});
		}

		public static Rectangle FitRectangle(Rectangle bounds, int width, int height, bool stretch, bool keepAspect, bool center)
		{
			int v = width;
			int x = height;
			int y = bounds.Width;
			int @as = bounds.Height;
			// Without stretch the size is only shrunk, and only when keepAspect is set and the
			// size overflows the bounds.
			bool by = keepAspect && (v > y || x > @as);
			if (stretch || by)
			{
				if (keepAspect && v > 0 && x > 0)
				{
					// Worked case, 400x200 into 100x100 with keepAspect: cd = 2, width 100, height
					// 50, and centring places it 25 down from the top.
					double cd = (double)v / (double)x;
					if (v > x)
					{
						v = y;
						x = (int)(y / cd);
						if (x > @as)
						{
							x = @as;
							v = (int)(@as * cd);
						}
					}
					else
					{
						x = @as;
						v = (int)(@as * cd);
						if (v > y)
						{
							v = y;
							x = (int)(y / cd);
						}
					}
				}
				else
				{
					// Stretch without keepAspect, or a zero source side, fills the bounds exactly.
					v = y;
					x = @as;
				}
			}
			// A zero width or height becomes 1, so the result always has some area.
			v = ((v != 0) ? v : 1);
			x = ((x != 0) ? x : 1);
			if (center)
			{
				return new Rectangle(bounds.Left + (y - v) / 2, bounds.Top + (@as - x) / 2, v, x);
			}
			return new Rectangle(bounds.Left, bounds.Top, v, x);
		}

		public static PRN ToResponseState(IQResponseType type)
		{
			// Response types not listed map to Unknown.
			PRN v = PRN.Unknown;
			switch (type)
			{
			case IQResponseType.response:
				v = PRN.Success;
				break;
			case IQResponseType.error:
				v = PRN.Failed;
				break;
			case IQResponseType.timeout:
				v = PRN.Canceled;
				break;
			}
			return v;
		}

		public static MediaAction ToMediaAction(RKQ change)
		{
			switch (change)
			{
			// Only the values 4, 8 and 16 map to actions; any other value gives none.
			case (RKQ)4:
				return MediaAction.add;
			case (RKQ)8:
				return MediaAction.remove;
			case (RKQ)16:
				return MediaAction.update;
			default:
				return MediaAction.none;
			}
		}
	}
}
