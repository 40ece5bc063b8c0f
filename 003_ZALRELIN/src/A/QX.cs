/*
 * Holds one immutable label made of a numeric id, a lookup name, display text, a category and a
 * kind. ToString and IB both give the text, while WX's name search matches DS.
 */
namespace A
{
	class QX : VRP
	{
		private int id;
		private string name;
		private string text;

		private PRP category;
		private ORP kind;

		public QX(int id, string name, string text, PRP category, ORP kind)
		{
			this.id = id;
			this.name = name;
			this.text = text;

			this.category = category;
			this.kind = kind;
		}

		public override string ToString()
		{
			return this.text;
		}

		public int NL
		{
			get
			{
				return this.id;
			}
		}

		public string IB
		{
			get
			{
				return this.text;
			}
		}

		public string DS
		{
			get
			{
				return this.name;
			}
		}

		public PRP LS
		{
			get
			{
				return this.category;
			}
		}

		public ORP YP
		{
			get
			{
				return this.kind;
			}
		}
	}
}
