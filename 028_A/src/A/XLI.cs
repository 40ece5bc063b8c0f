using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// The contact property labels of the phone (XDI.UT): a fixed set, the same table the other
	/// version's label group holds (id, key, shown name, the kind of property it labels). A label is
	/// known by its id together with its kind, so ids repeat across kinds.
	/// </summary>
	internal class XLI : KUN<VRP>, BRP
	{
		private XDI owner;

		public XLI (XDI owner)
		{
			this.owner = owner;
			this.AddPresets ();
		}

		protected override bool SA (YMN request, object state)
		{
			this.Clear ();
			this.AddPresets ();
			return true;
		}

		protected override bool PA (YMN request, object state)
		{
			return true;
		}

		public VRP Z (int id, string key, string name, PRP kind, ORP source)
		{
			Label label = new Label (id, key, name, kind, source);
			this.Add (label);
			return label;
		}

		VRP BRP.this[int index] {
			get { return this[index]; }
		}

		private void AddPresets ()
		{
			this.Add (new Label (1, "Home", "Home", PRP.Number, ORP.Preset));
			this.Add (new Label (2, "Mobile", "Mobile", PRP.Number, ORP.Preset));
			this.Add (new Label (2, "Fax to Other", "Fax to Other", PRP.Number, ORP.Preset));
			this.Add (new Label (3, "Work", "Work", PRP.Number, ORP.Preset));
			this.Add (new Label (4, "Home 2", "Home 2", PRP.Number, ORP.Preset));
			this.Add (new Label (5, "Home Fax", "Home Fax", PRP.Number, ORP.Preset));
			this.Add (new Label (6, "Pager", "Pager", PRP.Number, ORP.Preset));
			this.Add (new Label (7, "Other", "Other", PRP.Number, ORP.Preset));
			this.Add (new Label (8, "Callback", "Callback", PRP.Number, ORP.Preset));
			this.Add (new Label (9, "Car", "Car", PRP.Number, ORP.Preset));
			this.Add (new Label (10, "Organization", "Organization", PRP.Number, ORP.Preset));
			this.Add (new Label (11, "ISDN", "ISDN", PRP.Number, ORP.Preset));
			this.Add (new Label (12, "Radio", "Radio", PRP.Number, ORP.Preset));
			this.Add (new Label (13, "Work Fax", "Work Fax", PRP.Number, ORP.Preset));
			this.Add (new Label (14, "Other Fax", "Other Fax", PRP.Number, ORP.Preset));
			this.Add (new Label (15, "Company Main", "Company Main", PRP.Number, ORP.Preset));
			this.Add (new Label (16, "Primary", "Primary", PRP.Number, ORP.Preset));
			this.Add (new Label (17, "Assistant", "Assistant", PRP.Number, ORP.Preset));
			this.Add (new Label (18, "Telex", "Telex", PRP.Number, ORP.Preset));
			this.Add (new Label (19, "TTY/TDD", "TTY/TDD", PRP.Number, ORP.Preset));
			this.Add (new Label (20, "Work Mobile", "Work Mobile", PRP.Number, ORP.Preset));
			this.Add (new Label (21, "Work 2", "Work", PRP.Number, ORP.Preset));
			this.Add (new Label (22, "Mobile 2", "Mobile", PRP.Number, ORP.Preset));
			this.Add (new Label (1, "Home", "Home", PRP.Email, ORP.Preset));
			this.Add (new Label (2, "Work", "Work", PRP.Email, ORP.Preset));
			this.Add (new Label (3, "Other", "Other", PRP.Email, ORP.Preset));
			this.Add (new Label (4, "Mobile", "Mobile", PRP.Email, ORP.Preset));
			this.Add (new Label (5, "Other 2", "Other", PRP.Email, ORP.Preset));
			this.Add (new Label (6, "Other 3", "Other", PRP.Email, ORP.Preset));
			this.Add (new Label (7, "Work 2", "Work", PRP.Email, ORP.Preset));
			this.Add (new Label (0, "Custom", "Custom", PRP.Address, ORP.Preset));
			this.Add (new Label (1, "Home", "Home", PRP.Address, ORP.Preset));
			this.Add (new Label (2, "Work", "Work", PRP.Address, ORP.Preset));
			this.Add (new Label (3, "Other", "Other", PRP.Address, ORP.Preset));
			this.Add (new Label (4, "School", "School", PRP.Address, ORP.Preset));
			this.Add (new Label (5, "Neighbour", "Neighbour", PRP.Address, ORP.Preset));
			this.Add (new Label (6, "Station", "Station", PRP.Address, ORP.Preset));
			this.Add (new Label (7, "Resort", "Resort", PRP.Address, ORP.Preset));
			this.Add (new Label (8, "Relatives", "Relatives", PRP.Address, ORP.Preset));
			this.Add (new Label (1, "Birthday", "Birthday", PRP.Dates, ORP.Preset));
			this.Add (new Label (3, "Anniversary", "Anniversary", PRP.Dates, ORP.Preset));
			this.Add (new Label (2, "Other", "Other", PRP.Dates, ORP.Preset));
			this.Add (new Label (1, "Home", "Home", PRP.Custom, ORP.Preset));
			this.Add (new Label (2, "Work", "Work", PRP.Custom, ORP.Preset));
			this.Add (new Label (3, "Other", "Other", PRP.Custom, ORP.Preset));
			this.Add (new Label (1, "Work", "Work", PRP.WebSites, ORP.Preset));
			this.Add (new Label (2, "Other", "Other", PRP.WebSites, ORP.Preset));
			this.Add (new Label (1, "Home", "Home", PRP.Im, ORP.Preset));
			this.Add (new Label (2, "Work", "Work", PRP.Im, ORP.Preset));
			this.Add (new Label (3, "Other", "Other", PRP.Im, ORP.Preset));
		}

		/// <summary>
		/// One label; every value is set once.
		/// </summary>
		private class Label : VRP
		{
			public Label (int id, string key, string name, PRP kind, ORP source)
			{
				this.NL = id;
				this.DS = key;
				this.IB = name;
				this.LS = kind;
				this.YP = source;
			}

			public int NL { get; private set; }

			public string IB { get; private set; }

			public string DS { get; private set; }

			public PRP LS { get; private set; }

			public ORP YP { get; private set; }

			public override string ToString ()
			{
				return this.IB;
			}
		}
	}
}
