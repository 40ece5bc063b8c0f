/*
 * Finds a switch among command-line arguments together with its value. The shorter overloads
 * default to '-' and '/' prefixes and case-insensitive matching, and they scan the process's own
 * arguments from index 1, which skips the executable path.
 */
using System;
using System.Collections.Generic;

namespace Braromex.Control.Utility {
public static class CommandLine {
	#region HasSwitch

	public static bool HasSwitch( string Switch ) {
		string SwitchArg;
		return HasSwitch( Switch, out SwitchArg );
	}

	public static bool HasSwitch( string Switch, out string SwitchArg ) {
		return HasSwitch( Switch, new char[] { '-', '/' }, true, out SwitchArg );
	}

	#endregion
	#region HasSwitch List

	public static bool HasSwitch( string[] Arguments, int StartIndex, string Switch, out string SwitchArg ) {
		return HasSwitch( Arguments, StartIndex, Switch, new char[] { '-', '/' }, true, out SwitchArg );
	}

	public static bool HasSwitch( string Switch, char[] SwitchList, bool IgnoreCase, out string SwitchArg ) {
		return HasSwitch( System.Environment.GetCommandLineArgs(), 1, Switch, SwitchList, IgnoreCase, out SwitchArg );
	}

	/// <summary>
	/// After the prefix char is removed and the rest trimmed, the name is matched as a prefix, so
	/// "/output" also matches "out", with value "put". An attached value is returned at once
	/// ("/out:x" gives ":x"). Otherwise the next later argument without a prefix char becomes the
	/// value ("/out file.txt" gives "file.txt"). A switch found with no value returns true and an
	/// empty SwitchArg.
	/// </summary>
	public static bool HasSwitch( string[] Arguments, int StartIndex, string Switch, char[] SwitchList, bool IgnoreCase, out string SwitchArg ) {
		bool HasSwitch = false;

		SwitchArg = String.Empty;

		int i;
		List< char > ls = new List< char >( SwitchList );

		StringComparison sc = StringComparison.CurrentCulture;
		if ( IgnoreCase ) {
			sc = StringComparison.CurrentCultureIgnoreCase;
		}

		for ( i = StartIndex; i < Arguments.Length; i++ ) {
			string s = Arguments[i];
			if ( String.IsNullOrEmpty( s ) ) {
				continue;
			}
			if ( ls.IndexOf( s[0] ) >= 0 ) {
				string SwitchPart = s.Substring( 1 ).Trim();
				if ( SwitchPart.StartsWith( Switch, sc ) ) {
					if ( SwitchPart.Length >= Switch.Length ) {
						HasSwitch = true;
						SwitchArg = SwitchPart.Substring( Switch.Length );
						if ( !String.IsNullOrEmpty( SwitchArg ) ) {
							return true;
						}
					}
				}
			} else if ( HasSwitch ) {
				SwitchArg = s;
				break;
			}
		}

		return HasSwitch;
	}

	#endregion
}
}
