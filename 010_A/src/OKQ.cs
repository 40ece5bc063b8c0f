/*
 * Extension methods that read one DataRow column as a typed value. A DBNull column yields a fixed
 * fallback; a value that fails conversion is passed, with its column and text formatted into a
 * message from UKQ's table, to JKN.I together with the exception, and then yields the same
 * fallback.
 */
using System;
using System.Data;
using System.Data.SQLite;
using ZALRELIN;


namespace A
{
    public static class OKQ
    {
        /// <summary>
        /// Returns null for DBNull or for any value that is not already a byte array; nothing is
        /// converted.
        /// </summary>
        public static byte[] GetBytes(this DataRow s, string column)
        {
            byte[] value = null;
            object o = s[column];
            if (o is byte[])
                value = (byte[])o;
            return value;
        }

        /// <summary>
        /// DBNull and failed conversions both give int.MinValue, so a stored int.MinValue cannot be
        /// told apart from them. Example: "12" gives 12, "abc" gives int.MinValue.
        /// </summary>
        public static int GetInt(this DataRow s, string column)
        {
            int value = 0;
            object o = s[column];
            if (o != System.DBNull.Value)
            {
                try
                {
                    value = System.Convert.ToInt32(o);
                }
                catch (System.Exception e)
                {
                    JKN.I(string.Format(UKQ.I(1), column, o.ToString()), e);
                    value = int.MinValue;
                }

            }
            else
            {
                value = int.MinValue;
            }
            return value;
        }

        /// <summary>
        /// Same rules as GetInt, with long.MinValue as the fallback.
        /// </summary>
        public static long GetInt64(this DataRow s, string column)
        {
            long value = 0;
            object o = s[column];
            if (o != System.DBNull.Value)
            {
                try
                {
                    value = System.Convert.ToInt64(o);
                }
                catch (System.Exception e)
                {
                    JKN.I(string.Format(UKQ.I(76), column, o.ToString()), e);
                    value = long.MinValue;
                }

            }
            else
            {
                value = long.MinValue;
            }
            return value;
        }

        /// <summary>
        /// DBNull and a failed conversion both give false, the same result as a stored false.
        /// </summary>
        public static bool GetBoolean(this DataRow s, string column)
        {
            bool value = false;
            object o = s[column];
            if (o != System.DBNull.Value)
            {
                try
                {
                    value = System.Convert.ToBoolean(o);
                }
                catch (System.Exception e)
                {
                    JKN.I(string.Format(UKQ.I(153), column, o.ToString()), e);
                    value = false;
                }
            }
            return value;
        }

        /// <summary>
        /// Returns defaultValue for DBNull or a failed conversion.
        /// </summary>
        public static string GetString(this DataRow s, string column, string defaultValue)
        {
            string value = defaultValue;
            object o = s[column];
            if (o != System.DBNull.Value)
            {
                try
                {
                    value = System.Convert.ToString(o);
                }
                catch (System.Exception e)
                {
                    JKN.I(string.Format(UKQ.I(0xEC), column, o.ToString()), e);
                    value = defaultValue;
                }
            }
            return value;
        }

        public static string GetString(this DataRow s, string column)
        {
            return s.GetString(column, string.Empty);
        }
    }



    /// <summary>
    /// Attribute whose constructor discards its argument, so applying it records nothing beyond its
    /// presence.
    /// </summary>
    internal class AssemblyInfoAttribute : Attribute
    {
        public AssemblyInfoAttribute(string str)
        {
        }
    }
}
