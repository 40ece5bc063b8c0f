/*
 * Prepends directories to the PATH of the current process only. Paths are joined with the platform
 * path separator, and a separator is added before the existing value, so {"a","b"} before "c"
 * gives "a;b;c" on Windows. An empty array changes nothing.
 */
using System;
using System.Text;

namespace Braromex.Control.Utility {
public static class Environment {
	public static void PathPrepend( params string[] Paths ) {
		if ( Paths.Length > 0 ) {
			string pathext;
			if ( Platform.on_windows ) {
				pathext = "PATH";
			} else {
				pathext = "PATH";
			}
			string path = String.Join( System.IO.Path.PathSeparator.ToString(), Paths );
			StringBuilder sb = new StringBuilder( System.Environment.GetEnvironmentVariable( pathext,
			                                                                                         EnvironmentVariableTarget.Process ) );
			if ( sb.Length > 0 ) {
				if ( sb[ 0 ] != System.IO.Path.PathSeparator ) {
					sb.Insert( 0, System.IO.Path.PathSeparator );
				}
			}
			sb.Insert( 0, path );
			System.Environment.SetEnvironmentVariable( pathext, sb.ToString(), EnvironmentVariableTarget.Process );
		}
	}
}
}
