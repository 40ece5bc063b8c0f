/*
 * Backup file item for a local path. The path goes to the base WOB as its first argument, with the
 * other string fields empty and kind HOB.Backup. Creation and last-write times are read from the
 * file system on each access, never cached.
 */
using System;
using System.IO;
namespace A
{
	
	internal class QDI : WOB, PXP, System.IDisposable
	{
		
		protected override void WT (bool disposing)
		{
			base.WT (disposing);
		}

		
		public string TL {
			get {
				return base.NL;
			}
			set {
				// The path is fixed at construction; assigning TL always throws.
				throw new System.NotSupportedException ();
			}
		}

		
		public System.DateTime QW {
			get {
				return System.IO.File.GetCreationTime (this.TL);
			}
		}

		
		public System.DateTime BW {
			get {
				return System.IO.File.GetLastWriteTime (this.TL);
			}
		}

		
		public QDI (string path) : base (path, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, HOB.Backup, string.Empty, string.Empty, false)
		{
		}
	}
}
