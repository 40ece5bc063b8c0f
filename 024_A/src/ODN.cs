/*
 * Presents a KDN content object through the PDN properties. Size and OL come from the content,
 * names fall back to IDN.db(content) when the base item has none, and PL is always true. The first
 * constructor uses PLN.I(content) as the base item when LWN.I(content) is non-null. Disposal
 * passes the content to XJW.I and replaces it with DWN.I, and LL wraps content.HL in an STW
 * exposed as a COM IStream.
 */
using System.IO;
using System.Runtime.InteropServices.ComTypes;

namespace A
{
	public class ODN : PDN, EAW
	{
		private KDN content;

		public override bool OL => content.SL;

		public override string AL
		{
			get {
				string name = base.AL;
				if (string.IsNullOrEmpty(name))
				{
					name = IDN.db(content);
				}
				return name;
			}
		}

		public override string TL
		{
			get {
				string name = base.TL;
				if (string.IsNullOrEmpty(name))
				{
					name = IDN.db(content);
				}
				return name;
			}
		}

		public override long VL => content.JL;

		public override bool PL => true;

		public ODN(TUX file, KDN content)
			: base(LWN.I(content) == null ? file : PLN.I(content))
		{
			this.content = content;
		}

		public ODN(string path, KDN content)
			: base(new XDN(path))
		{
			this.content = content;
		}

		protected override void I(bool disposing)
		{
			base.I(disposing);
			KDN current = content;
			if (current != null)
			{
				XJW.I(current);
				content = DWN.I;
			}
		}

		public IStream LL(int options)
		{
			return new STW(content.HL((FileOptions)options), true);
		}
	}
}
