using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZALRELIN.Device.Connection
{
	/// <summary>
	/// Keeps the last value seen for each key of a connection (its state flags, its adb state),
	/// for as long as the connection lives.
	/// </summary>
	public static class ConnectionDataCollector
	{
		private static readonly ConditionalWeakTable<object, Dictionary<ConnectionDataCollectorKeys, string>> data =
			new ConditionalWeakTable<object, Dictionary<ConnectionDataCollectorKeys, string>>();

		public static void Add(object connection, ConnectionDataCollectorKeys key, string value)
		{
			Dictionary<ConnectionDataCollectorKeys, string> values = data.GetOrCreateValue(connection);
			lock (values)
				values[key] = value;
		}

		public static string Get(object connection, ConnectionDataCollectorKeys key)
		{
			Dictionary<ConnectionDataCollectorKeys, string> values;
			string value = null;
			if (data.TryGetValue(connection, out values))
				lock (values)
					values.TryGetValue(key, out value);
			return value;
		}
	}
}
