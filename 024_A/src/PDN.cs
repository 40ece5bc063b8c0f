/*
 * Exposes a UUX item through virtual properties that subclasses such as ODN override. VL returns
 * -1 when WWN.I(item) yields null.
 */
using System;

namespace A
{
	public class PDN : NAW, GAW
	{
		private UUX item;

		public virtual string AL => item.XL;

		public virtual string TL => item.Z;

		public virtual string HL => item.DL;

		public virtual long VL
		{
			get {
				EUX info = WWN.I(item);
				if (info == null)
				{
					return -1L;
				}
				return info.JL;
			}
		}

		public virtual bool OL => item.SL;

		public virtual DateTime ZL => item.LL;

		public virtual DateTime GL => item.WL;

		public virtual bool PL => item.VL;

		public PDN(UUX source)
		{
			item = source;
		}
	}
}
