/*
 * Static helpers for media files: a numeric id built from a file extension's character codes, a
 * random id, a randomized check on a target object, opening tag metadata over a stream, and
 * display strings for video extensions. The two extension tables are static and filled on the
 * first call of their own method, then reused. An extension missing from a table throws
 * ArgumentException. OpenMetaFile gives its stream to StreamFileAbstraction, which returns that
 * same stream for both reading and writing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Syromex.Multimedia.MetaTags;
namespace A
{
	internal class MediaFileHelper
	{
		private static Dictionary<string, int> descriptionMap;
		private static Dictionary<string, int> formatMap;
		public MediaFileHelper()
		{
		}
		/// <summary>
		/// A null path makes Path.GetExtension return null, so ToUpper throws
		/// NullReferenceException, which the catch block throws again.
		/// </summary>
		public static long GetFileTypeId(string path)
		{
			try
			{
				string text = Path.GetExtension(path).ToUpper().Trim();
				if (text.StartsWith(UBO.I(844)))
				{
					text = text.Substring(1);
				}
				text = LVO.I(text, UBO.I(847));
				string text2 = string.Empty;
				string text3 = text;
				for (int i = 0; i < text3.Length; i++)
				{
					char c = text3[i];
					// Each character's code is appended as hex without padding, so the digit
					// string can grow past 16 digits. Only the first 16 digits are converted
					// for long extensions.
					text2 = LVO.I(text2, Convert.ToString((int)c, 16));
				}
				if (text2.Length > 16)
				{
					text2 = text2.Substring(0, 16);
				}
				// The string is read as base 16. For example, the characters M, P, 3 become "4d",
				// "50" and "33", so "4d5033" converts to 0x4D5033, which is 5066803.
				long num = Convert.ToInt64(text2, 16);
				return num;
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
		public static bool CheckRandomly(HFV target, int min, int max)
		{
			// A null target, or a range with max below min, counts as passing without any further
			// check.
			if (target == null || max < min)
			{
				return true;
			}
			// Seeding from a new Guid's hash gives each call its own seed instead of the default
			// one.
			Random random = new Random(Guid.NewGuid().GetHashCode());
			// Next excludes max, so num falls in [min, max). When min equals max, num is min.
			int num = random.Next(min, max);
			if (!GFV.I(target, num))
			{
				return true;
			}
			// When EVO.I returns an object for the target, YV is called on it. Only otherwise is
			// MW called on the target itself. Either way the method reports false.
			if (EVO.I(target) != null)
			{
				EVO.I(target).YV();
			}
			else
			{
				target.MW();
			}
			return false;
		}
		public static long NewRandomId()
		{
			// BitConverter reads the eight random bytes in the machine's byte order, so the id may
			// be any long, including negative values.
			byte[] array = QVO.I(8);
			Guid guid = Guid.NewGuid();
			new Random(guid.GetHashCode()).NextBytes(array);
			long num = BitConverter.ToInt64(array, 0);
			if (num + 10000L > 9223372036854775807L)
			{
				return num - 1000000L;
			}
			if (num - 10000L < -9223372036854775808L)
			{
				return num + 1000000L;
			}
			return num;
		}
		public static AbstractMetaFile OpenMetaFile(string name, Stream stream)
		{
			StreamFileAbstraction fileAbstraction = new StreamFileAbstraction(name, stream);
			AbstractMetaFile result;
			try
			{
				// Any exception from Create is logged with its message and replaced by YVO.I, so
				// callers get that fallback value instead of an exception.
				result = AbstractMetaFile.Create(fileAbstraction);
			}
			catch (Exception ex)
			{
				JKN.I(LVO.I(UBO.I(850), ex.Message), MKN.Z);
				result = YVO.I;
			}
			return result;
		}
		/// <summary>
		/// Nine extension keys map to seven kinds, and two pairs of keys share kind 0 and kind 2.
		/// The key is lowercased before lookup, and the default comparer is case-sensitive, so
		/// table keys match only in lowercase. A null extension throws NullReferenceException at
		/// ToLower.
		/// </summary>
		public static string GetVideoKindName(string extension, bool detailed)
		{
			string text = extension.ToLower();
			if (text != null)
			{
				Dictionary<string, int> map = MediaFileHelper.descriptionMap;
				if (map == null)
				{
					map = new Dictionary<string, int>(9);
					map.Add(UBO.I(889), 0);
					map.Add(UBO.I(898), 0);
					map.Add(UBO.I(907), 1);
					map.Add(UBO.I(916), 2);
					map.Add(UBO.I(925), 2);
					map.Add(UBO.I(934), 3);
					map.Add(UBO.I(943), 4);
					map.Add(UBO.I(952), 5);
					map.Add(UBO.I(961), 6);
					MediaFileHelper.descriptionMap = map;
				}
				int kind;
				if (map.TryGetValue(text, out kind))
				{
					switch (kind)
					{
					// For kinds 0, 1, 2, 3 and 6, detailed chooses between two strings. Kinds 4
					// and 5 return the same string either way.
					case 0:
						if (detailed)
						{
							return UBO.I(970);
						}
						return UBO.I(1005);
					case 1:
						if (detailed)
						{
							return UBO.I(1028);
						}
						return UBO.I(1059);
					case 2:
						if (detailed)
						{
							return UBO.I(1078);
						}
						return UBO.I(1107);
					case 3:
						if (detailed)
						{
							return UBO.I(1124);
						}
						return UBO.I(1153);
					case 4:
						return UBO.I(1170);
					case 5:
						return UBO.I(1187);
					case 6:
						if (detailed)
						{
							return UBO.I(1198);
						}
						return UBO.I(1229);
					}
				}
			}
			throw new ArgumentException(LVO.I(UBO.I(1248), extension));
		}
		/// <summary>
		/// Uses the same nine keys as GetVideoKindName but keeps its own table. Kinds 4 and 5
		/// return the same strings GetVideoKindName gives for them.
		/// </summary>
		public static string GetVideoFormat(string extension)
		{
			string text = extension.ToLower();
			if (text != null)
			{
				Dictionary<string, int> map = MediaFileHelper.formatMap;
				if (map == null)
				{
					map = new Dictionary<string, int>(9);
					map.Add(UBO.I(889), 0);
					map.Add(UBO.I(898), 0);
					map.Add(UBO.I(907), 1);
					map.Add(UBO.I(916), 2);
					map.Add(UBO.I(925), 2);
					map.Add(UBO.I(934), 3);
					map.Add(UBO.I(943), 4);
					map.Add(UBO.I(952), 5);
					map.Add(UBO.I(961), 6);
					MediaFileHelper.formatMap = map;
				}
				int kind;
				if (map.TryGetValue(text, out kind))
				{
					switch (kind)
					{
					case 0:
						return UBO.I(1315);
					case 1:
						return UBO.I(1328);
					case 2:
						return UBO.I(1337);
					case 3:
						return UBO.I(1344);
					case 4:
						return UBO.I(1170);
					case 5:
						return UBO.I(1187);
					case 6:
						return UBO.I(1351);
					}
				}
			}
			throw new ArgumentException(LVO.I(UBO.I(1248), extension));
		}
		public static void TraceElapsed(Stopwatch stopwatch)
		{
		}
		public static void TraceElapsed(Stopwatch stopwatch, string message)
		{
		}
	}
}
