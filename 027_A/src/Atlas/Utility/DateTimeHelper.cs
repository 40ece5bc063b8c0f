/*
 * Converts between DateTime and W3C/ISO 8601 strings, whole Unix seconds, and double second or
 * millisecond counts from three UTC epochs built in the static constructor. Conversions to
 * DateTime end in ToLocalTime, and conversions back start with ToUniversalTime. The double
 * converters read 0 and (double)Int64.MinValue as no date, giving DateTime.MinValue, and write
 * DateTime.MinValue back as 0. On an exception they log a warning through VariantHelper.Trace and
 * return a fallback value.
 */
using System;
using System.Globalization;

namespace Atlas.Utility {
[HideFromCallStack]
public static class DateTimeHelper {
	private static readonly DateTime NSEPOCH;
	private static readonly DateTime UNIXEPOCH;
	private static readonly DateTime CF10EPOCH;

	/// <summary>
	/// 'T' and 'Z' are not format specifiers, so they are written and matched literally; the output
	/// is UTC without fractional seconds.
	/// </summary>
	private const string W3CDATEFORMAT = @"yyyy-MM-ddTHH:mm:ssZ";

	/// <summary>
	/// TryParseExact tries these in order; the sortable "s" pattern has no zone marker, so the
	/// styles passed in decide how it is read.
	/// </summary>
	private static readonly string[] W3CDATEFORMATS;

	public const long SecondsPerMinute = 60;
	public const long SecondsPerHour   = 3600;
	public const long SecondsPerDay    = 86400;

	static DateTimeHelper() {
		W3CDATEFORMATS = new String[] { W3CDATEFORMAT, "s" };
		NSEPOCH   = new DateTime( 1904, 1, 1, 0, 0, 0, 0, CultureInfo.InvariantCulture.Calendar, DateTimeKind.Utc );
		UNIXEPOCH = new DateTime( 1970, 1, 1, 0, 0, 0, 0, CultureInfo.InvariantCulture.Calendar, DateTimeKind.Utc );
		CF10EPOCH = new DateTime( 2001, 1, 1, 0, 0, 0, 0, CultureInfo.InvariantCulture.Calendar, DateTimeKind.Utc );
	}

	#region W3C / ISO8601 DateTime functions
	/// <summary>
	/// Tries three readings in order: an integer string as whole seconds since UNIXEPOCH, then the
	/// exact formats, then a general invariant parse, reading text without a zone as UTC. Each
	/// success comes back as local time, and null, empty or unparseable input gives DefaultValue;
	/// "60" gives one minute past UNIXEPOCH.
	/// </summary>
	public static DateTime W3CStringToDateTime( string W3CDate, DateTime DefaultValue ) {
		if ( !String.IsNullOrEmpty( W3CDate ) ) {
			if ( Int64.TryParse( W3CDate, NumberStyles.Integer, CultureInfo.InvariantCulture, out long unix ) ) {
				DateTime ret = W3CLongToDateTime( unix );
				return ret.ToLocalTime();
			} else {
				if ( DateTime.TryParseExact( W3CDate, W3CDATEFORMATS, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out DateTime ret ) ) {
					return ret.ToLocalTime();
				} else {
					if ( DateTime.TryParse( W3CDate, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out ret ) ) {
						return ret.ToLocalTime();
					}
				}
			}
		}
		return DefaultValue;
	}

	/// <summary>
	/// Runs the same three steps with caller-supplied styles; each failed TryParse leaves Time at
	/// DateTime.MinValue.
	/// </summary>
	public static bool W3CStringToDateTime( string W3CDate, DateTimeStyles styles, out DateTime Time ) {
		bool ret = false;
		Time     = DateTime.MinValue;
		if ( !String.IsNullOrEmpty( W3CDate ) ) {
			if ( Int64.TryParse( W3CDate, NumberStyles.Integer, CultureInfo.InvariantCulture, out Int64 unix ) ) {
				Time = DateTimeHelper.W3CLongToDateTime( unix );
				ret  = true;
			} else {
				if ( DateTime.TryParseExact( W3CDate, W3CDATEFORMATS, CultureInfo.InvariantCulture, styles, out Time ) ) {
					ret = true;
				} else {
					if ( DateTime.TryParse( W3CDate, CultureInfo.InvariantCulture, styles, out Time ) ) {
						ret = true;
					}
				}
			}
			// This runs even after a failed parse, so callers must test the returned flag rather
			// than Time.
			Time = Time.ToLocalTime();
		}
		return ret;
	}

	[HideFromCallStack]
	public static string DateTimeToW3CString( DateTime Date ) {
		// ToUniversalTime treats an Unspecified Kind as local; converting first makes the literal
		// Z match the value.
		DateTime UTCtime = Date.ToUniversalTime();
		return ( UTCtime.ToString( W3CDATEFORMAT, CultureInfo.InvariantCulture ) );
	}

	public static DateTime W3CLongToDateTime( Int64 l ) {
		// 621355968000000000 is UNIXEPOCH.Ticks and 10000000 ticks make one second, so l = 60
		// gives 621355968600000000 ticks, one minute past UNIXEPOCH.
		return new DateTime( l * 10000000 + 621355968000000000, DateTimeKind.Utc );
	}

	[HideFromCallStack]
	public static Int64 DateTimeToW3CLong( DateTime dt ) {
		// Integer division truncates toward zero: 90.7 s past UNIXEPOCH gives 90, and 0.5 s before
		// it gives 0.
		return ( ( dt.ToUniversalTime().Ticks - 621355968000000000 ) / 10000000 );
	}
	#endregion
	#region POSIX DateTime functions

	#region DOUBLE conversion routines
	/// <summary>
	/// Chooses by magnitude only: 1500000000 is read as Unix seconds, while 700000000, exactly
	/// 1000000000 or any negative value is read as a CF timestamp.
	/// </summary>
	public static DateTime DoubleToDateTime( double val ) {
		if ( val > 1000000000 )
			// treat dates in which seconds > 1bILLION as unixdate
			return UnixDoubleToDateTime( val ); 
		else
			// treat other dates as CF timestamps
			return CFTimeStampToDateTime( val );       
	}

	/// <summary>  
	/// Converts POSIX double to .NET DateTime  
	/// </summary>  
	public static DateTime POSIXDoubleToDateTime( double PosixDate ) {
		// Counts seconds from NSEPOCH. A sum outside the DateTime range makes AddSeconds throw,
		// and the catch logs it and returns MinValue.
		if ( PosixDate == 0 || PosixDate == ( double )Int64.MinValue ) {
			return DateTime.MinValue;
		} else {
			try {
				// add posix date to posix epoch  
				DateTime NETDate = NSEPOCH.AddSeconds( PosixDate );
				return NETDate.ToLocalTime();
			} catch ( Exception ex ) {
				VariantHelper.Trace( String.Format( "Variant: Exception converting value {0} to double: {1}", ex.ToString(), PosixDate ), Logger.Level.Warn );
				return DateTime.MinValue;
			}
		}
	}

	/// <summary>  
	/// Converts UNIX double to .NET DateTime  
	/// </summary>  
	public static DateTime UnixDoubleToDateTime( double UnixDate ) {
		// Works like POSIXDoubleToDateTime but counts from UNIXEPOCH, so 86400 gives one day after
		// it.
		if ( UnixDate == 0 || UnixDate == ( double )Int64.MinValue ) {
			return DateTime.MinValue;
		} else {
			try {
				// add posix date to posix epoch  
				DateTime NETDate = UNIXEPOCH.AddSeconds( UnixDate );
				return NETDate.ToLocalTime();
			} catch ( Exception ex ) {
				VariantHelper.Trace( String.Format( "Variant: Exception converting value {0} to double: {1}", ex.ToString(), UnixDate ), Logger.Level.Warn );
				return DateTime.MinValue;
			}
		}
	}

	/// <summary>  
	/// Converts UNIX ms double to .NET DateTime  
	/// </summary>  
	public static DateTime UnixMillisecond2DateTime( double UnixDate ) {
		// Counts milliseconds from UNIXEPOCH: 86400000 gives the same instant as
		// UnixDoubleToDateTime(86400).
		if ( UnixDate == 0 || UnixDate == ( double )Int64.MinValue ) {
			return DateTime.MinValue;
		} else {
			try {
				// add posix date to posix epoch  
				DateTime NETDate = UNIXEPOCH.AddMilliseconds( UnixDate );
				return NETDate.ToLocalTime();
			} catch ( Exception ex ) {
				VariantHelper.Trace( String.Format( "Variant: Exception converting value {0} to double: {1}", ex.ToString(), UnixDate ), Logger.Level.Warn );
				return DateTime.MinValue;
			}
		}
	}

	/// <summary>  
	/// Converts Cocoa CFTimeStamp double to .NET DateTime  
	/// </summary>  
	public static DateTime CFTimeStampToDateTime( double CFTimeStampDate ) {
		if ( CFTimeStampDate == 0 || CFTimeStampDate == ( double )Int64.MinValue ) {
			return DateTime.MinValue;
		}
		try {
			// Subtracts 1000000000 from larger values, so 1000000060 means 60 s past CF10EPOCH;
			// only direct callers reach this step, because DoubleToDateTime sends such values to
			// the Unix path.
			if ( CFTimeStampDate > 1000000000 ) {
				CFTimeStampDate -= 1000000000;
			}
			// The number of seconds from DateTime.MinValue to CF10EPOCH, which is the furthest
			// AddSeconds can go back from this epoch.
			double r = new TimeSpan( CF10EPOCH.Ticks ).TotalSeconds;
			// Negative values reaching to or past that limit are read as milliseconds; all others,
			// including every non-negative value, are read as seconds.
			if ( r > Math.Abs( CFTimeStampDate ) || CFTimeStampDate >= 0 ) {
				return CF10EPOCH.AddSeconds( CFTimeStampDate ).ToLocalTime();
			}
			return CF10EPOCH.AddMilliseconds( CFTimeStampDate ).ToLocalTime();
		} catch ( Exception ex ) {
			VariantHelper.Trace( String.Format( "Variant: Exception converting value {0} to double: {1}", ex.Message, CFTimeStampDate ), Logger.Level.Warn );
			return CF10EPOCH.AddMilliseconds( CFTimeStampDate ).ToLocalTime();
		}
	}
	/// <summary>  
	/// Converts NSTimeInterval double to .NET DateTime  
	/// </summary>  
	public static DateTime NSTimeIntervalToDateTime( double NSTimeInterval ) {
		// Counts seconds from CF10EPOCH with no magnitude rules, and falls back to milliseconds
		// after logging an exception.
		if ( NSTimeInterval == 0 || NSTimeInterval == ( double )Int64.MinValue ) {
			return DateTime.MinValue;
		} else {
			try {
				DateTime NETDate = CF10EPOCH.AddSeconds( NSTimeInterval );
				return NETDate.ToLocalTime();
			} catch ( Exception ex ) {
				VariantHelper.Trace( String.Format( "Variant: Exception converting value {0} to double: {1}", ex.Message, NSTimeInterval ), Logger.Level.Warn );
				return CF10EPOCH.AddMilliseconds( NSTimeInterval ).ToLocalTime();
			}
		}
	}
	#endregion

	#region DateTime to DOUBLE
	/// <summary>  
	/// Converts .NET DateTime to POSIX double  
	/// </summary>  
	[HideFromCallStack]
	public static double DateTimeToPOSIXDouble( DateTime NETDate ) {
		// Both operands are UTC before Subtract, which compares ticks only and ignores Kind; the
		// result inverts POSIXDoubleToDateTime.
		if ( NETDate == DateTime.MinValue ) return 0;
		try {
			NETDate = NETDate.ToUniversalTime();
			TimeSpan ts = NETDate.Subtract( NSEPOCH );
			return ts.TotalSeconds;
		} catch ( Exception ex ) {
			VariantHelper.Trace( String.Format( "Variant: Exception converting value {0} to double: {1}", ex.ToString(), NETDate ), Logger.Level.Warn );
			return 0;
		}
	}

	/// <summary>  
	/// Converts .NET DateTime to UNIX double  
	/// </summary>  
	[HideFromCallStack]
	public static double DateTimeToUnixDouble( DateTime NETDate ) {
		if ( NETDate == DateTime.MinValue ) return 0;
		try {
			NETDate = NETDate.ToUniversalTime();
			TimeSpan ts = NETDate.Subtract( UNIXEPOCH );
			return ts.TotalSeconds;
		} catch ( Exception ex ) {
			VariantHelper.Trace( String.Format( "Variant: Exception converting value {0} to double: {1}", ex.ToString(), NETDate ), Logger.Level.Warn );
			return 0;
		}
	}

	/// <summary>  
	/// Converts .NET DateTime to ms UNIX double  
	/// </summary>  
	[HideFromCallStack]
	public static double DateTimeToUnixMs( DateTime NETDate ) {
		// Works like DateTimeToUnixDouble scaled by 1000: one hour past UNIXEPOCH gives 3600000.
		if ( NETDate == DateTime.MinValue ) return 0;
		try {
			NETDate = NETDate.ToUniversalTime();
			TimeSpan ts = NETDate.Subtract( UNIXEPOCH );
			return ts.TotalMilliseconds;
		} catch ( Exception ex ) {
			VariantHelper.Trace( String.Format( "Variant: Exception converting value {0} to double: {1}", ex.ToString(), NETDate ), Logger.Level.Warn );
			return 0;
		}
	}

	/// <summary>  
	/// Converts .NET DateTime to Cocoa CFTimeStamp double  
	/// </summary>  
	[HideFromCallStack]
	public static double DateTimeToCFTimeStamp( DateTime NETDate ) {
		try {
			if ( NETDate == DateTime.MinValue ) return 0;
			NETDate = NETDate.ToUniversalTime();
			// Times before CF10EPOCH give negative values.
			return NETDate.Subtract( CF10EPOCH ).TotalSeconds;
		} catch ( Exception ex ) {
			VariantHelper.Trace( String.Format( "Variant: Exception converting value {0} to double: {1}", ex.Message, NETDate ), Logger.Level.Warn );
			return 0;
		}
	}

	#endregion

	#endregion
}
}
