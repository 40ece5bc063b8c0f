/*
 * Converts loosely typed values into enum members and reads display text from enum fields. Strings
 * parse by name ignoring case, ints convert by number, and null or any other input type gives back
 * the caller's default.
 */
using System;
using System.ComponentModel;

namespace A
{
	[YYN]
	public static class EnumUtility
	{
		/// <summary>
		/// A string that names no member makes Enum.Parse throw rather than return the default. An
		/// int is converted even when no member has that value.
		/// </summary>
		public static object Parse(Type enumType, object value, object defaultValue)
		{
			if ( value == null )
				return defaultValue;
			if ( value is string )
				return Enum.Parse(enumType, (string)value, true);
			if ( value is int )
				return Enum.ToObject(enumType, Convert.ToInt32(value));

			return defaultValue;
		}
		public static T Parse<T>(object value, T defaultValue) where T : struct
		{
			if ( value == null )
				return defaultValue;
			if ( value is string )
				return (T)Enum.Parse(typeof(T), (string)value, true);
			if ( value is int )
				return (T)Enum.ToObject(typeof(T), (int)value);

			return defaultValue;
		}

		[YYN]
		public static string GetDescription(Enum value)
		{
			var field = value.GetType().GetField(value.ToString());
			var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
			return attribute != null ? attribute.Description : value.ToString();
		}

		[YYN]
		public static string GetName(Enum value)
		{
			return Enum.GetName(value.GetType(), value);
		}
	}
}
