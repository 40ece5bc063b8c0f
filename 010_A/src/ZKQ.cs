/*
 * Registers a type as an SQLite user-defined function and ignores any exception the registration
 * throws.
 */
using System;
using System.Data.SQLite;

namespace A
{
	public static class ZKQ
	{

		public static void I(Type type) {
            try
            {
                SQLiteFunction.RegisterFunction(type);
            }
            catch (Exception) { }
		}


	}
}
