/*
 * Static helpers over SQLiteHelper that run a statement, read one scalar as int or long, read one
 * column of every row, or read chosen columns of every row into dictionaries. Each overload
 * without parameters passes null to its parameterized twin, which then picks the parameterless
 * SQLiteHelper call. Unexpected results raise ArgumentException with a message built from the SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
namespace A
{
	internal class QueryHelper
	{
		public static void Execute(SQLiteHelper database, string sql, bool allowNoChange)
		{
			QueryHelper.Execute(database, sql, (SQLiteParameter[])null, allowNoChange);
		}

		public static void Execute(SQLiteHelper database, string sql, SQLiteParameter[] parameters, bool allowNoChange)
		{
			int affected = 0;
			if (parameters != null)
			{
				affected = database.ExecuteNonQuery(sql, parameters);
			}
			else
			{
				affected = database.ExecuteNonQuery(sql);
			}
			// Zero affected rows throws unless allowed; e.g. an UPDATE matching no row with
			// allowNoChange false raises ArgumentException.
			if (affected == 0 && !allowNoChange)
			{
				throw new ArgumentException(LVO.I(UBO.I(68676), sql));
			}
		}

		public static int ExecuteInt32(SQLiteHelper database, string sql, string column, bool allowEmpty)
		{
			return QueryHelper.ExecuteInt32(database, sql, (SQLiteParameter[])null, column, allowEmpty);
		}

		public static int ExecuteInt32(SQLiteHelper database, string sql, SQLiteParameter[] parameters, string column, bool allowEmpty)
		{
			object value = QueryHelper.ExecuteScalar(database, sql, parameters, column, allowEmpty);
			// ExecuteScalar returns null only when allowEmpty is true, and that becomes 0, so an
			// empty result and a stored 0 look the same here.
			if (value != null)
			{
				// On the parameterless path the value is text, so Convert parses it; non-numeric
				// text throws FormatException.
				return Convert.ToInt32(value);
			}
			return 0;
		}

		public static long ExecuteInt64(SQLiteHelper database, string sql, string column, bool allowEmpty)
		{
			return QueryHelper.ExecuteInt64(database, sql, (SQLiteParameter[])null, column, allowEmpty);
		}

		public static long ExecuteInt64(SQLiteHelper database, string sql, SQLiteParameter[] parameters, string column, bool allowEmpty)
		{
			object value = QueryHelper.ExecuteScalar(database, sql, parameters, column, allowEmpty);
			if (value != null)
			{
				return Convert.ToInt64(value);
			}
			return 0L;
		}

		public static List<object> SelectColumn(SQLiteHelper database, string sql, string column)
		{
			return QueryHelper.SelectColumn(database, sql, (SQLiteParameter[])null, column);
		}

		public static List<object> SelectColumn(SQLiteHelper database, string sql, SQLiteParameter[] parameters, string column)
		{
			List<object> values = new List<object>();
			DataTable table;
			if (parameters != null)
			{
				table = database.ExecuteDataTable(sql, parameters);
			}
			else
			{
				table = database.ExecuteDataTable(sql);
			}
			// A null table throws below, while a table with no rows yields an empty list.
			if (table != null)
			{
				if (table.Rows != null)
				{
					if (table.Rows.Count > 0)
					{
						foreach (DataRow dataRow in table.Rows)
						{
							// The DataRow indexer throws if column is not in the result, and a SQL
							// NULL arrives as DBNull.Value rather than null.
							values.Add(dataRow[column]);
						}
					}
				}
				return values;
			}
			throw new ArgumentException(LVO.I(UBO.I(68695), sql));
		}

		public static List<Dictionary<string, object>> SelectRows(SQLiteHelper database, string sql, params string[] columns)
		{
			return QueryHelper.SelectRows(database, sql, (SQLiteParameter[])null, columns);
		}

		public static List<Dictionary<string, object>> SelectRows(SQLiteHelper database, string sql, SQLiteParameter[] parameters, params string[] columns)
		{
			DataTable dataTable;
			if (parameters != null)
			{
				dataTable = database.ExecuteDataTable(sql, parameters);
			}
			else
			{
				dataTable = database.ExecuteDataTable(sql);
			}
			if (dataTable != null)
			{
				List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
				if (dataTable.Rows != null)
				{
					if (dataTable.Rows.Count > 0)
					{
						foreach (DataRow dataRow in dataTable.Rows)
						{
							Dictionary<string, object> dictionary = new Dictionary<string, object>();
							// Keys are the requested column names, so a name listed twice just
							// overwrites one entry.
							foreach (string text in columns)
							{
								dictionary[text] = dataRow[text];
							}
							list.Add(dictionary);
						}
					}
				}
				return list;
			}
			throw new ArgumentException(LVO.I(UBO.I(68714), sql));
		}

		/// <summary>
		/// With parameters, reads column from a data table: more than one row throws, no rows falls
		/// through. Without parameters, uses SQLiteHelper.ExecuteScalar, ignores column and returns
		/// non-empty text. Anything not returned ends in null when allowEmpty, else
		/// ArgumentException.
		/// </summary>
		private static object ExecuteScalar(SQLiteHelper database, string sql, SQLiteParameter[] parameters, string column, bool allowEmpty)
		{
			if (parameters != null)
			{
				DataTable dataTable = database.ExecuteDataTable(sql, parameters);
				if (dataTable != null)
				{
					if (dataTable.Rows.Count > 0)
					{
						if (dataTable.Rows.Count != 1)
						{
							throw new ArgumentException(LVO.I(UBO.I(68765), sql));
						}
						if (JPO.I(dataTable.Rows[0][column]) == null)
						{
							return dataTable.Rows[0][column];
						}
					}
				}
			}
			else
			{
				// Convert.ToString maps null and DBNull to an empty string, so both fall through
				// to the allowEmpty check.
				string text = Convert.ToString(database.ExecuteScalar(sql));
				if (!string.IsNullOrEmpty(text))
				{
					return text;
				}
			}
			if (allowEmpty)
			{
				return null;
			}
			throw new ArgumentException(NPO.I(UBO.I(68784), column, UBO.I(8828), sql));
		}
	}
}
