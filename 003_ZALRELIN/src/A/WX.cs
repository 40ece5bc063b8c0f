/*
 * Keeps the contact label table as a list of QX entries. The constructor loads presets for each
 * category, and lookups find a label by id with an exact category or by name with category and
 * kind bit masks. The JU methods resolve free-text names, either rewriting items to preset ids or
 * appending User labels with id 0. Ids repeat across categories, and every lookup returns the
 * first match in insertion order.
 */
using System.Collections.Generic;

namespace A
{
	public class WX : List<VRP>, BRP
	{
		public WX()
		{
			// Each row gives an id, a name and display text, the text being whatever RCR.I returns
			// for a second key and that name; the four-argument Z marks every row Preset.
			Z(1, IJ.I(2310), RCR.I(IJ.I(2319), IJ.I(2310)), PRP.Number);
			Z(2, IJ.I(2336), RCR.I(IJ.I(2349), IJ.I(2336)), PRP.Number);
			// An id lookup for 2 in Number returns the row above first, so this row is reached by
			// its name.
			Z(2, IJ.I(2370), RCR.I(IJ.I(2349), IJ.I(2370)), PRP.Number);
			Z(3, IJ.I(2379), RCR.I(IJ.I(2388), IJ.I(2379)), PRP.Number);
			Z(4, IJ.I(2405), RCR.I(IJ.I(2422), IJ.I(2405)), PRP.Number);
			Z(5, IJ.I(2445), RCR.I(IJ.I(2462), IJ.I(2445)), PRP.Number);
			Z(6, IJ.I(2485), RCR.I(IJ.I(2496), IJ.I(2485)), PRP.Number);
			Z(7, IJ.I(2515), RCR.I(IJ.I(2526), IJ.I(2515)), PRP.Number);
			Z(8, IJ.I(2545), RCR.I(IJ.I(2562), IJ.I(2545)), PRP.Number);
			Z(9, IJ.I(2587), RCR.I(IJ.I(2594), IJ.I(2587)), PRP.Number);
			Z(10, IJ.I(2609), RCR.I(IJ.I(2634), IJ.I(2609)), PRP.Number);
			Z(11, IJ.I(2665), RCR.I(IJ.I(2674), IJ.I(2665)), PRP.Number);
			Z(12, IJ.I(2691), RCR.I(IJ.I(2700), IJ.I(2691)), PRP.Number);
			Z(13, IJ.I(2717), RCR.I(IJ.I(2736), IJ.I(2717)), PRP.Number);
			Z(14, IJ.I(2761), RCR.I(IJ.I(2772), IJ.I(2761)), PRP.Number);
			Z(15, IJ.I(2791), RCR.I(IJ.I(2802), IJ.I(2791)), PRP.Number);
			Z(16, IJ.I(2821), RCR.I(IJ.I(2836), IJ.I(2821)), PRP.Number);
			Z(17, IJ.I(2857), RCR.I(IJ.I(2880), IJ.I(2857)), PRP.Number);
			Z(18, IJ.I(2909), RCR.I(IJ.I(2930), IJ.I(2909)), PRP.Number);
			Z(19, IJ.I(2957), RCR.I(IJ.I(2976), IJ.I(2957)), PRP.Number);
			Z(20, IJ.I(3003), RCR.I(IJ.I(3010), IJ.I(3003)), PRP.Number);
			Z(1, IJ.I(2310), RCR.I(IJ.I(2319), IJ.I(2310)), PRP.Email);
			Z(2, IJ.I(2379), RCR.I(IJ.I(2388), IJ.I(2379)), PRP.Email);
			Z(3, IJ.I(2515), RCR.I(IJ.I(2526), IJ.I(2515)), PRP.Email);
			Z(4, IJ.I(2336), RCR.I(IJ.I(2349), IJ.I(2336)), PRP.Email);
			Z(0, IJ.I(3025), RCR.I(IJ.I(3032), IJ.I(3025)), PRP.Im);
			Z(1, IJ.I(3047), RCR.I(IJ.I(3054), IJ.I(3047)), PRP.Im);
			Z(2, IJ.I(3069), RCR.I(IJ.I(3080), IJ.I(3069)), PRP.Im);
			Z(3, IJ.I(3099), RCR.I(IJ.I(3110), IJ.I(3099)), PRP.Im);
			Z(4, IJ.I(3129), RCR.I(IJ.I(3134), IJ.I(3129)), PRP.Im);
			Z(5, IJ.I(3147), RCR.I(IJ.I(3170), IJ.I(3147)), PRP.Im);
			Z(6, IJ.I(3199), RCR.I(IJ.I(3206), IJ.I(3199)), PRP.Im);
			Z(7, IJ.I(3221), RCR.I(IJ.I(3234), IJ.I(3221)), PRP.Im);
			Z(8, IJ.I(3255), RCR.I(IJ.I(3276), IJ.I(3255)), PRP.Im);
			Z(1, IJ.I(3305), RCR.I(IJ.I(3328), IJ.I(3305)), PRP.Dates);
			Z(3, IJ.I(3359), RCR.I(IJ.I(3376), IJ.I(3359)), PRP.Dates);
			Z(2, IJ.I(2515), RCR.I(IJ.I(2526), IJ.I(2515)), PRP.Dates);
			Z(1, IJ.I(2310), RCR.I(IJ.I(2319), IJ.I(2310)), PRP.Address);
			Z(2, IJ.I(2379), RCR.I(IJ.I(2388), IJ.I(2379)), PRP.Address);
			Z(3, IJ.I(2515), RCR.I(IJ.I(2526), IJ.I(2515)), PRP.Address);
			Z(1, IJ.I(2379), RCR.I(IJ.I(2388), IJ.I(2379)), PRP.Organization);
			Z(2, IJ.I(2515), RCR.I(IJ.I(2526), IJ.I(2515)), PRP.Organization);
			Z(1, IJ.I(2310), RCR.I(IJ.I(2319), IJ.I(2310)), PRP.SipAddress);
			Z(2, IJ.I(2379), RCR.I(IJ.I(2388), IJ.I(2379)), PRP.SipAddress);
			Z(3, IJ.I(2515), RCR.I(IJ.I(2526), IJ.I(2515)), PRP.SipAddress);
		}

		internal QX Z(int id, string name, string text, PRP category, ORP kind)
		{
			QX label = new QX(id, name, text, category, kind);

			// There is no duplicate check, so every call appends, even for a name already present.
			base.Add(label);

			return label;
		}

		VRP BRP.Z(int id, string name, string text, PRP category, ORP kind)
		{
			return this.Z(id, name, text, category, kind);
		}

		internal QX Z(int id, string name, string text, PRP category)
		{
			return Z(id, name, text, category, ORP.Preset);
		}

		public VRP UQ(int id, PRP category)
		{
			foreach (VRP label in this)
			{
				// Here the category must match exactly, while the name search needs only
				// overlapping bits, so a combined mask finds nothing by id unless a label was
				// stored with that mask.
				if (label.NL == id)
				{
					if (label.LS == category)
					{
						return label;
					}
				}
			}

			return null;
		}

		public VRP UQ(string name, PRP category)
		{
			int id = 0;

			// Numeric text goes to the id lookup; for example, "3" with PRP.Email returns the
			// Email label with id 3.
			if (int.TryParse(name, out id))
			{
				return UQ(id, category);
			}

			return UQ(name, category, ORP.ALL);
		}

		public VRP UQ(string name, PRP category, ORP kind)
		{
			foreach (VRP label in this)
			{
				if ((label.LS & category) != 0)
				{
					if ((label.YP & kind) != 0)
					{
						// Matches the name, not the display text, ignoring case.
						if (string.Compare(name, label.DS, true) == 0)
						{
							return label;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Resolves a free-text label name on an item. A known preset name rewrites the item to the
		/// numeric id; a custom one keeps its text. An unknown one is added as a Custom label with
		/// id 0. Numeric or empty names return null and leave the item as it is.
		/// </summary>
		public VRP JU(LMP item, PRP category)
		{
			int id = 0;

			string name = item.IB;

			if (!string.IsNullOrEmpty(name))
			{
				if (!int.TryParse(name, out id))
				{
					VRP label = UQ(name, category, ORP.ALL);

					if (label != null)
					{
						// A preset label rewrites the item to its id text, so a match with id 4
						// sets IB to "4"; a User label leaves the item's text alone.
						if ((label.YP & ORP.User) == 0)
						{
							item.IB = label.NL.ToString();
						}
					}
					else
					{
						// A failed TryParse sets id to 0, so the new User label gets id 0 and uses
						// its name as both name and text.
						label = Z(id, name, name, category, ORP.User);
					}

					return label;
				}
			}

			return null;
		}

		public VRP JU(string name, PRP category)
		{
			int id = 0;

			if (!string.IsNullOrEmpty(name))
			{
				if (!int.TryParse(name, out id))
				{
					// Looks only among User labels over PRP.All; a miss appends one with id 0,
					// stored under PRP.All.
					VRP label = UQ(name, PRP.All, ORP.User);

					if (label == null)
					{
						label = Z(id, name, name, PRP.All, ORP.User);
					}

					return label;
				}
			}

			return null;
		}

		public string JU(int id, PRP category)
		{
			foreach (VRP label in this)
			{
				// Uses an exact category match as UQ(int, PRP) does; no match yields an empty
				// string rather than null.
				if (label.NL == id)
				{
					if (label.LS == category)
					{
						return label.IB;
					}
				}
			}

			return string.Empty;
		}

		public string uj(string value, PRP category)
		{
			int id = 0;

			// Non-numeric text skips the search and returns an empty string.
			if (int.TryParse(value, out id))
			{
				foreach (VRP label in this)
				{
					if (label.NL == id)
					{
						if (label.LS == category)
						{
							return label.IB;
						}
					}
				}
			}

			return string.Empty;
		}

		/// <summary>
		/// A label is kept only when it holds every bit of the category, and only when its text differs
		/// from the text last kept. Order follows the table, so reordering the
		/// constructor changes which duplicates remain.
		/// </summary>
		public VRP[] CP(PRP category)
		{
			List<VRP> labels = new List<VRP>();

			string lastText = string.Empty;

			foreach (VRP label in this)
			{
				if ((label.LS & category) == category)
				{
					if (label.IB != lastText)
					{
						lastText = label.IB;

						labels.Add(label);
					}
				}
			}

			return labels.ToArray();
		}

		VRP BRP.this[int index]
		{
			get
			{
				// An index out of range throws ArgumentOutOfRangeException from List.
				return base[index];
			}
		}
	}
}
