/*
 * Backup item bound to one device and one local path. Running it hands a new request from the
 * device's AW member to the parent request, and on success it sets SQ to YUQ.EU. The other
 * overrides return fixed answers.
 */
using System;
namespace A
{
	
	internal class BDI : HDB
	{
		
		private WmRapiConnection device;

		public BDI (WmRapiConnection device, string path) : base (new QDI (path), GUQ.MD)
		{
			this.device = device;
		}

		
		protected override bool JL (GJN parent, FUQ Z, System.IntPtr DL, SDB LL)
		{
			// The parent is cast to YMN, so a parent of any other type throws
			// InvalidCastException.
			bool flag = ((YMN)parent).NB (this.device.AW.JU (null, YQI.I));
			if (flag) {
				base.SQ = YUQ.EU;
			}
			return flag;
		}

		
		public override CUQ LL ()
		{
			return CUQ.vc;
		}

		
		protected override bool QL (GJN parent, KUQ Z, SDB DL)
		{
			return true;
		}

		
		protected override bool BL (GJN parent, object Z)
		{
			return false;
		}
	}
}
