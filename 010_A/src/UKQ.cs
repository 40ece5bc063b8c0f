using System;
using System.IO;

namespace A
{
	internal class UKQ
	{
		static UKQ() {
			if ( table == null ) {
				string name = "REJIZWxwZXIk";
				byte[] cb = Convert.FromBase64String( name );
				name = System.Text.Encoding.UTF8.GetString( cb, 0, cb.Length );
				Stream st = System.Reflection.Assembly.GetExecutingAssembly().
					GetManifestResourceStream( name );
				table = CKQ.I( 0x61, st );
			}
		}

		/// <summary>
		/// A byte-length prefix comes first: one byte below 0x80, two bytes with top bits 10 giving
		/// 14 bits, or four bytes with top bits 11 giving 30 bits; UTF-16 text follows. Example:
		/// 0x81 0x04 gives 260 bytes, 130 characters.
		/// </summary>
		internal static string I(int offset) {
			int index = 0;
			if( ( table[ offset ] & 0x80 ) == 0 ) {
				index = table[offset];
				offset++;
			}
			else if( ( table[ offset ] & 0x40 ) == 0 ) {
				index = ( table[ offset ] & 0x7F ) << 8;
				index |= table[offset+1];
				offset += 2; 
			}
			else {
				index = ( table[ offset ] & 0x3F ) << 24;
				index |= table[offset+1] << 16;
				index |= table[offset+2] << 8;
				index |= table[offset+3];
				offset += 4; 
			}
			if( index < 1 ) return "";
			string value = System.Text.Encoding.Unicode.GetString( table, offset, index  ); 
			return string.Intern( value );
		}

		internal static readonly byte[] table;
	}
}
