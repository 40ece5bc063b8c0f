/*
 * Static helpers: a native import that returns a backup path, and typed readers for DataRow
 * columns that turn DBNull and conversion failures into fallback values instead of throwing. The
 * integer readers use MinValue as their marker, while the boolean and string readers fall back to
 * false and an empty string. Conversion errors are written to the log file.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using DORLAVIO.Global;

namespace A
{
    public static class SQHCommon
    {
        /// <summary>
        /// Calls the GetBerryBackupPath export of iMobileDevice.dylib; the path arrives as a BSTR
        /// out string and the int result is passed through unchanged.
        /// </summary>
        [DllImport("iMobileDevice.dylib", EntryPoint = "GetBerryBackupPath", ExactSpelling = true)]
        public static extern int GetBerryBackupPath([MarshalAs(UnmanagedType.BStr)] out string path);

        /// <summary>
        /// Examples: 12 or "12" give 12, DBNull gives int.MinValue, and "abc" logs the exception
        /// and also gives int.MinValue, so callers cannot tell a null column from a bad value. A
        /// missing column throws from the row indexer.
        /// </summary>
        public static int GetInt32(DataRow row, string key)
        {
            var res = 0;

            var obj = row[key];
            if (DBNull.Value != obj)
            {
                try
                {
                    res = Convert.ToInt32(obj);
                }
                catch (Exception e)
                {
                    LogFiles.Log(string.Format("Convert Int32 Exception:{0}", e.Message), LogTypeFlags.LogFile);
                    res = Int32.MinValue;
                }
            }
            else
            {
                res = int.MinValue;
            }

            return res;
        }

        /// <summary>
        /// Same rules as GetInt32 with 64-bit values: DBNull and failed conversions both give
        /// Int64.MinValue.
        /// </summary>
        public static Int64 GetInt64(DataRow row, string key)
        {
            var res = (Int64)0;

            var obj = row[key];
            if (DBNull.Value != obj)
            {
                try
                {
                    res = Convert.ToInt64(obj);
                }
                catch (Exception e)
                {
                    LogFiles.Log(string.Format("Convert Int64 Exception:{0}", e.Message), LogTypeFlags.LogFile);
                    res = Int64.MinValue;
                }

            }
            else
            {
                res = Int64.MinValue;
            }

            return res;
        }

        /// <summary>
        /// DBNull and failed conversions both give false, like a stored false; e.g. the integer 1
        /// gives true while the string "1" fails and gives false.
        /// </summary>
        public static bool GetBoolean(DataRow row, string key)
        {
            var res = false;

            var obj = row[key];
            if (DBNull.Value != obj)
            {
                try
                {
                    res = Convert.ToBoolean(obj);
                }
                catch (Exception e)
                {
                    LogFiles.Log(string.Format("Convert Boolean Exception:{0}", e.Message), LogTypeFlags.LogFile);
                    res = false;
                }
            }

            return res;
        }

        /// <summary>
        /// DBNull gives an empty string, so a null column and an empty one look the same to
        /// callers.
        /// </summary>
        public static string GetString(DataRow row, string key)
        {
            var res = string.Empty;

            var obj = row[key];
            if (DBNull.Value != obj)
            {
                try
                {
                    res = Convert.ToString(obj);
                }
                catch (Exception e)
                {
                    LogFiles.Log(string.Format("Convert Boolean Exception:{0}", e.Message), LogTypeFlags.LogFile);
                    res = string.Empty;
                }
            }

            return res;

        }
    }
}
