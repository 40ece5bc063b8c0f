/*
 * Declares inside WWO a table of static strings plus the private record and operation classes that
 * carry rows and work items. Each string in ZLO is fetched through UBO.I by numeric key, and many
 * are derived by passing an earlier base string and a second fetched piece to LVO.I, so families
 * such as Sql50 to Sql56 share one base and differ only by suffix. The five UDO-derived records
 * are mutable property bags with id, name, sort and order slots. Operation carries an HFV state,
 * and its subclasses add either a track with details and a Bitmap or a list of tracks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
namespace A
{
	internal partial class WWO : PDO, ZUV, IDisposable
	{
		private partial class ZLO
		{
			/// <summary>
			/// Static field initializers run in textual order, so each derived field below must
			/// come after the field it builds on; moving Sql2 above Sql1 would hand LVO.I a null
			/// base.
			/// </summary>
			public static string Sql1 = UBO.I(25298);

			public static string Sql2 = LVO.I(ZLO.Sql1, UBO.I(25377));

			public static string Sql3 = LVO.I(ZLO.Sql1, UBO.I(25422));

			/// <summary>
			/// Sql4 starts a second base: Sql5 and Sql6 pair it with the same two suffix keys that
			/// Sql2 and Sql3 pair with Sql1, and Sql16 and Sql17 do the same for Sql9.
			/// </summary>
			public static string Sql4 = UBO.I(25507);

			public static string Sql5 = LVO.I(ZLO.Sql4, UBO.I(25377));

			public static string Sql6 = LVO.I(ZLO.Sql4, UBO.I(25422));

			public static string Sql7 = UBO.I(25576);

			/// <summary>
			/// Sql8 is the only field built on Sql7, with a suffix key used nowhere else in the
			/// table.
			/// </summary>
			public static string Sql8 = LVO.I(ZLO.Sql7, UBO.I(25675));

			public static string Sql9 = UBO.I(25716);

			public static string Sql10 = UBO.I(27924);

			public static string Sql11 = UBO.I(28033);

			public static string Sql12 = UBO.I(28130);

			public static string Sql13 = UBO.I(28540);

			public static string Sql14 = UBO.I(28674);

			public static string Sql15 = UBO.I(28759);

			public static string Sql16 = LVO.I(ZLO.Sql9, UBO.I(25377));

			public static string Sql17 = LVO.I(ZLO.Sql9, UBO.I(25422));

			/// <summary>
			/// Sql18 gives Sql9 a third suffix key that no other base uses.
			/// </summary>
			public static string Sql18 = LVO.I(ZLO.Sql9, UBO.I(28850));

			public static string Sql19 = UBO.I(28881);

			public static string Sql20 = UBO.I(29325);

			public static string Sql21 = UBO.I(29424);

			public static string Sql22 = UBO.I(29836);

			/// <summary>
			/// Sql22 takes four suffixes; key 20979 also serves as a suffix for Sql34, Sql49,
			/// Sql70, Sql80 and Sql119, in Sql179 to Sql181, Sql196 and Sql206.
			/// </summary>
			public static string Sql23 = LVO.I(ZLO.Sql22, UBO.I(20979));

			public static string Sql24 = LVO.I(ZLO.Sql22, UBO.I(30568));

			public static string Sql25 = LVO.I(ZLO.Sql22, UBO.I(30627));

			public static string Sql26 = LVO.I(ZLO.Sql22, UBO.I(30690));

			public static string Sql27 = UBO.I(30858);

			public static string Sql28 = UBO.I(31004);

			public static string Sql29 = UBO.I(31047);

			public static string Sql30 = UBO.I(31130);

			public static string Sql31 = UBO.I(31233);

			public static string Sql32 = UBO.I(31354);

			public static string Sql33 = UBO.I(31429);

			public static string Sql34 = UBO.I(31504);

			/// <summary>
			/// Suffix key 31692 is shared by Sql35, Sql51, Sql72, Sql82, Sql121 and Sql124, on
			/// bases Sql34, Sql49, Sql70, Sql80, Sql119 and Sql123; key 31753 is shared only by
			/// Sql36 and Sql120.
			/// </summary>
			public static string Sql35 = LVO.I(ZLO.Sql34, UBO.I(31692));

			public static string Sql36 = LVO.I(ZLO.Sql34, UBO.I(31753));

			public static string Sql37 = UBO.I(31792);

			public static string Sql38 = UBO.I(31889);

			public static string Sql39 = UBO.I(32087);

			public static string Sql40 = UBO.I(32297);

			public static string Sql41 = UBO.I(32567);

			public static string Sql42 = UBO.I(32791);

			public static string Sql43 = UBO.I(32967);

			public static string Sql44 = UBO.I(33133);

			public static string Sql45 = UBO.I(33198);

			public static string Sql46 = UBO.I(33277);

			public static string Sql47 = UBO.I(33386);

			public static string Sql48 = UBO.I(33922);

			/// <summary>
			/// Fields are public and not readonly; assigning a new value to a base such as Sql49 at
			/// run time leaves Sql50 to Sql56 holding what was built at type initialization.
			/// </summary>
			public static string Sql49 = UBO.I(34144);

			/// <summary>
			/// Sql50 to Sql56 combine Sql49 with seven suffix keys, and Sql71 to Sql77 combine
			/// Sql70 with the same seven in the same order; editing a key here changes only this
			/// family.
			/// </summary>
			public static string Sql50 = LVO.I(ZLO.Sql49, UBO.I(34742));

			public static string Sql51 = LVO.I(ZLO.Sql49, UBO.I(31692));

			public static string Sql52 = LVO.I(ZLO.Sql49, UBO.I(34783));

			public static string Sql53 = LVO.I(ZLO.Sql49, UBO.I(34949));

			public static string Sql54 = LVO.I(ZLO.Sql49, UBO.I(35117));

			public static string Sql55 = LVO.I(ZLO.Sql49, UBO.I(35232));

			public static string Sql56 = LVO.I(ZLO.Sql49, UBO.I(35347));

			public static string Sql57 = UBO.I(35394);

			public static string Sql58 = UBO.I(35489);

			public static string Sql59 = UBO.I(35562);

			public static string Sql60 = UBO.I(35635);

			public static string Sql61 = UBO.I(35835);

			public static string Sql62 = UBO.I(35954);

			public static string Sql63 = UBO.I(36029);

			public static string Sql64 = UBO.I(37119);

			public static string Sql65 = UBO.I(37275);

			public static string Sql66 = UBO.I(37543);

			public static string Sql67 = UBO.I(37689);

			public static string Sql68 = UBO.I(37895);

			public static string Sql69 = UBO.I(38095);

			public static string Sql70 = UBO.I(38237);

			public static string Sql71 = LVO.I(ZLO.Sql70, UBO.I(34742));

			public static string Sql72 = LVO.I(ZLO.Sql70, UBO.I(31692));

			public static string Sql73 = LVO.I(ZLO.Sql70, UBO.I(34783));

			public static string Sql74 = LVO.I(ZLO.Sql70, UBO.I(34949));

			public static string Sql75 = LVO.I(ZLO.Sql70, UBO.I(35117));

			public static string Sql76 = LVO.I(ZLO.Sql70, UBO.I(35232));

			public static string Sql77 = LVO.I(ZLO.Sql70, UBO.I(35347));

			public static string Sql78 = UBO.I(38761);

			public static string Sql79 = UBO.I(39751);

			public static string Sql80 = UBO.I(39947);

			/// <summary>
			/// Sql80 is extended in three places: Sql81 to Sql84 here, Sql91 below, and Sql196 and
			/// Sql197 near the end.
			/// </summary>
			public static string Sql81 = LVO.I(ZLO.Sql80, UBO.I(40271));

			public static string Sql82 = LVO.I(ZLO.Sql80, UBO.I(31692));

			public static string Sql83 = LVO.I(ZLO.Sql80, UBO.I(40328));

			public static string Sql84 = LVO.I(ZLO.Sql80, UBO.I(40421));

			public static string Sql85 = UBO.I(40472);

			public static string Sql86 = UBO.I(40640);

			public static string Sql87 = UBO.I(40749);

			public static string Sql88 = UBO.I(40848);

			public static string Sql89 = UBO.I(41058);

			public static string Sql90 = UBO.I(41147);

			/// <summary>
			/// Sql91 and Sql92 apply the same suffix key to two different bases, Sql80 and Sql90.
			/// </summary>
			public static string Sql91 = LVO.I(ZLO.Sql80, UBO.I(41196));

			public static string Sql92 = LVO.I(ZLO.Sql90, UBO.I(41196));

			public static string Sql93 = UBO.I(41229);

			public static string Sql94 = UBO.I(41775);

			public static string Sql95 = UBO.I(41969);

			public static string Sql96 = UBO.I(42167);

			public static string Sql97 = UBO.I(42407);

			public static string Sql98 = UBO.I(42577);

			public static string Sql99 = UBO.I(42819);

			public static string Sql100 = UBO.I(42991);

			/// <summary>
			/// Sql100 gets three suffixes here and a fourth much further down, in Sql207.
			/// </summary>
			public static string Sql101 = LVO.I(ZLO.Sql100, UBO.I(43261));

			public static string Sql102 = LVO.I(ZLO.Sql100, UBO.I(43304));

			public static string Sql103 = LVO.I(ZLO.Sql100, UBO.I(43365));

			public static string Sql104 = UBO.I(43406);

			public static string Sql105 = UBO.I(43598);

			public static string Sql106 = UBO.I(43752);

			public static string Sql107 = UBO.I(43904);

			public static string Sql108 = UBO.I(44072);

			public static string Sql109 = LVO.I(ZLO.Sql108, UBO.I(44117));

			public static string Sql110 = UBO.I(44180);

			public static string Sql111 = UBO.I(44598);

			public static string Sql112 = UBO.I(44962);

			public static string Sql113 = UBO.I(45114);

			public static string Sql114 = UBO.I(45260);

			public static string Sql115 = UBO.I(45428);

			public static string Sql116 = UBO.I(45531);

			public static string Sql117 = UBO.I(45719);

			/// <summary>
			/// Sql118 is declared after Sql116 and Sql117 but builds on Sql115, which is still
			/// initialized first, so the order rule holds.
			/// </summary>
			public static string Sql118 = LVO.I(ZLO.Sql115, UBO.I(45905));

			/// <summary>
			/// Sql119 and Sql123 are interleaved: Sql120, Sql121 and Sql126 extend Sql119, Sql124
			/// and Sql125 extend Sql123, and key 46315 is shared by Sql125 and Sql126.
			/// </summary>
			public static string Sql119 = UBO.I(45958);

			public static string Sql120 = LVO.I(ZLO.Sql119, UBO.I(31753));

			public static string Sql121 = LVO.I(ZLO.Sql119, UBO.I(31692));

			public static string Sql122 = UBO.I(46112);

			public static string Sql123 = UBO.I(46272);

			public static string Sql124 = LVO.I(ZLO.Sql123, UBO.I(31692));

			public static string Sql125 = LVO.I(ZLO.Sql123, UBO.I(46315));

			public static string Sql126 = LVO.I(ZLO.Sql119, UBO.I(46315));

			public static string Sql127 = UBO.I(46350);

			public static string Sql128 = UBO.I(46620);

			public static string Sql129 = UBO.I(46844);

			public static string Sql130 = UBO.I(47068);

			public static string Sql131 = UBO.I(47171);

			/// <summary>
			/// Sql132 to Sql134 and Sql171 to Sql173 pair bases Sql131 and Sql170 with the same
			/// three suffix keys in the same order.
			/// </summary>
			public static string Sql132 = LVO.I(ZLO.Sql131, UBO.I(47262));

			public static string Sql133 = LVO.I(ZLO.Sql131, UBO.I(47341));

			public static string Sql134 = LVO.I(ZLO.Sql131, UBO.I(47386));

			public static string Sql135 = UBO.I(47431);

			public static string Sql136 = UBO.I(47857);

			public static string Sql137 = UBO.I(48023);

			public static string Sql138 = UBO.I(48267);

			public static string Sql139 = LVO.I(ZLO.Sql138, UBO.I(48346));

			public static string Sql140 = UBO.I(48383);

			public static string Sql141 = UBO.I(48478);

			public static string Sql142 = UBO.I(48616);

			public static string Sql143 = UBO.I(48703);

			public static string Sql144 = UBO.I(48808);

			public static string Sql145 = UBO.I(48925);

			public static string Sql146 = UBO.I(49297);

			public static string Sql147 = UBO.I(51491);

			public static string Sql148 = UBO.I(52135);

			public static string Sql149 = UBO.I(52323);

			public static string Sql150 = UBO.I(53125);

			public static string Sql151 = UBO.I(53259);

			public static string Sql152 = UBO.I(53427);

			public static string Sql153 = UBO.I(53581);

			public static string Sql154 = UBO.I(53781);

			public static string Sql155 = UBO.I(53939);

			public static string Sql156 = UBO.I(54225);

			public static string Sql157 = UBO.I(54433);

			public static string Sql158 = UBO.I(54593);

			public static string Sql159 = UBO.I(54773);

			public static string Sql160 = UBO.I(54919);

			public static string Sql161 = UBO.I(55059);

			public static string Sql162 = UBO.I(55126);

			public static string Sql163 = UBO.I(55215);

			public static string Sql164 = UBO.I(55328);

			public static string Sql165 = UBO.I(55421);

			public static string Sql166 = UBO.I(55524);

			public static string Sql167 = UBO.I(55613);

			public static string Sql168 = UBO.I(55708);

			public static string Sql169 = UBO.I(55793);

			public static string Sql170 = UBO.I(55882);

			public static string Sql171 = LVO.I(ZLO.Sql170, UBO.I(47262));

			public static string Sql172 = LVO.I(ZLO.Sql170, UBO.I(47341));

			public static string Sql173 = LVO.I(ZLO.Sql170, UBO.I(47386));

			public static string Sql174 = UBO.I(55971);

			public static string Sql175 = UBO.I(56042);

			public static string Sql176 = UBO.I(56204);

			public static string Sql177 = UBO.I(56384);

			public static string Sql178 = UBO.I(56616);

			/// <summary>
			/// Sql179 to Sql181 return to bases Sql34, Sql49 and Sql70, relying on those being
			/// initialized higher up in this class.
			/// </summary>
			public static string Sql179 = LVO.I(ZLO.Sql34, UBO.I(20979));

			public static string Sql180 = LVO.I(ZLO.Sql49, UBO.I(20979));

			public static string Sql181 = LVO.I(ZLO.Sql70, UBO.I(20979));

			public static string Sql182 = UBO.I(56776);

			public static string Sql183 = UBO.I(57430);

			public static string Sql184 = UBO.I(58534);

			public static string Sql185 = UBO.I(58603);

			public static string Sql186 = UBO.I(58751);

			public static string Sql187 = UBO.I(58826);

			public static string Sql188 = UBO.I(58893);

			public static string Sql189 = UBO.I(58966);

			/// <summary>
			/// Sql190 fetches the same key as Sql79, so both fields start out equal, yet each can
			/// be reassigned on its own.
			/// </summary>
			public static string Sql190 = UBO.I(39751);

			public static string Sql191 = UBO.I(59234);

			public static string Sql192 = UBO.I(59374);

			public static string Sql193 = UBO.I(59485);

			public static string Sql194 = UBO.I(59633);

			public static string Sql195 = UBO.I(59750);

			public static string Sql196 = LVO.I(ZLO.Sql80, UBO.I(20979));

			public static string Sql197 = LVO.I(ZLO.Sql80, UBO.I(59882));

			public static string Sql198 = UBO.I(59929);

			public static string Sql199 = UBO.I(60859);

			public static string Sql200 = UBO.I(60989);

			public static string Sql201 = UBO.I(61187);

			public static string Sql202 = UBO.I(61268);

			public static string Sql203 = UBO.I(61355);

			/// <summary>
			/// Sql204 fetches the same key as Sql130, and Sql226 below repeats Sql174's key the
			/// same way.
			/// </summary>
			public static string Sql204 = UBO.I(47068);

			public static string Sql205 = UBO.I(61795);

			public static string Sql206 = LVO.I(ZLO.Sql119, UBO.I(20979));

			/// <summary>
			/// Sql207 extends Sql100 with a suffix key used nowhere else.
			/// </summary>
			public static string Sql207 = LVO.I(ZLO.Sql100, UBO.I(61868));

			public static string Sql208 = UBO.I(61899);

			public static string Sql209 = UBO.I(62781);

			public static string Sql210 = UBO.I(63903);

			public static string Sql211 = UBO.I(64105);

			public static string Sql212 = UBO.I(64178);

			public static string Sql213 = UBO.I(64277);

			public static string Sql214 = UBO.I(64388);

			public static string Sql215 = UBO.I(64568);

			public static string Sql216 = UBO.I(64712);

			public static string Sql217 = UBO.I(64831);

			public static string Sql218 = UBO.I(65039);

			public static string Sql219 = UBO.I(65307);

			public static string Sql220 = UBO.I(65529);

			public static string Sql221 = UBO.I(65646);

			public static string Sql222 = UBO.I(65850);

			public static string Sql223 = UBO.I(66048);

			public static string Sql224 = UBO.I(66188);

			public static string Sql225 = UBO.I(66332);

			public static string Sql226 = UBO.I(55971);

			public static string Sql227 = UBO.I(66451);

			public static string Sql228 = UBO.I(66572);

			public static string Sql229 = UBO.I(66681);

			public static string Sql230 = UBO.I(66863);

			public static string Sql231 = UBO.I(67053);

			public static string Sql232 = UBO.I(67243);

			public static string Sql233 = UBO.I(67767);

			public static string Sql234 = UBO.I(68089);

			public static string Sql235 = UBO.I(68140);

			public static string Sql236 = UBO.I(68251);

			public static string Sql237 = UBO.I(68326);

			public static string Sql238 = UBO.I(68427);

			public static string Sql239 = UBO.I(68577);
		}

		// WWO's callers name the records below GLO (AlbumRecord), YLO (LongIdRecord), KLO
		// (GenreRecord), ELO (RenumberedRecord) and FLO (IntIdRecord): NL is Id and IB Name, and
		// each other obfuscated name stands for the slot of the type it is used with, given in
		// declaration order per type: JU, AU, TU, HU, ZU, GU (a reading of the obfuscator's order that
		// fits every use; where a use does not force a type, the slot is taken from the key it is
		// stored or read under).
		/// <summary>
		/// An in-memory row for an album entry. SortName and NewNameOrder are plain
		/// auto-properties, so they carry no side effects when set.
		/// </summary>
		private class AlbumRecord : UDO
		{
			/// <summary>
			/// Every property of this record reads and writes its own field with no checks, so
			/// nulls, negatives and repeated values pass straight through; the record has sixteen
			/// such fields and three auto-properties.
			/// </summary>
			private long id;

			private int intValue1;

			private long longValue1;

			private long longValue2;

			private string name;

			private long longValue3;

			private string text;

			private int intValue2;

			private bool flag1;

			private bool flag2;

			private bool flag3;

			private int intValue3;

			private int intValue4;

			private int intValue5;

			private bool flag4;

			private int intValue6;

			/// <summary>
			/// Id is long here and in LongIdRecord, but int in RenumberedRecord, GenreRecord and
			/// IntIdRecord, so copying it into one of those needs a narrowing conversion.
			/// </summary>
			public long Id
			{
				get
				{
					return id;
				}
				set
				{
					id = value;
				}
			}

			public int IntValue1
			{
				get
				{
					return intValue1;
				}
				set
				{
					intValue1 = value;
				}
			}

			public long LongValue1
			{
				get
				{
					return longValue1;
				}
				set
				{
					longValue1 = value;
				}
			}

			public long LongValue2
			{
				get
				{
					return longValue2;
				}
				set
				{
					longValue2 = value;
				}
			}

			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					name = value;
				}
			}

			public string SortName { get; set; }

			public long LongValue3
			{
				get
				{
					return longValue3;
				}
				set
				{
					longValue3 = value;
				}
			}

			public long NewNameOrder { get; set; }

			public string Text
			{
				get
				{
					return text;
				}
				set
				{
					text = value;
				}
			}

			public int IntValue2
			{
				get
				{
					return intValue2;
				}
				set
				{
					intValue2 = value;
				}
			}

			public bool Flag1
			{
				get
				{
					return flag1;
				}
				set
				{
					flag1 = value;
				}
			}

			public bool Flag2
			{
				get
				{
					return flag2;
				}
				set
				{
					flag2 = value;
				}
			}

			public bool Flag3
			{
				get
				{
					return flag3;
				}
				set
				{
					flag3 = value;
				}
			}

			public int IntValue3
			{
				get
				{
					return intValue3;
				}
				set
				{
					intValue3 = value;
				}
			}

			/// <summary>
			/// ArtistOrder is a third auto-property with no backing field among those declared
			/// above.
			/// </summary>
			public long ArtistOrder { get; set; }

			public int IntValue4
			{
				get
				{
					return intValue4;
				}
				set
				{
					intValue4 = value;
				}
			}

			public int IntValue5
			{
				get
				{
					return intValue5;
				}
				set
				{
					intValue5 = value;
				}
			}

			public bool Flag4
			{
				get
				{
					return flag4;
				}
				set
				{
					flag4 = value;
				}
			}

			public int IntValue6
			{
				get
				{
					return intValue6;
				}
				set
				{
					intValue6 = value;
				}
			}
		}

		/// <summary>
		/// Long-id record with a name, a sort name, a long value, three flags and NewNameOrder;
		/// like every record here it derives from UDO and adds nothing beyond its properties.
		/// </summary>
		private class LongIdRecord : UDO
		{
			private long id;

			private string name;

			private long longValue;

			private bool flag1;

			private bool flag2;

			private bool flag3;

			public long Id
			{
				get
				{
					return id;
				}
				set
				{
					id = value;
				}
			}

			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					name = value;
				}
			}

			public string SortName { get; set; }

			public long LongValue
			{
				get
				{
					return longValue;
				}
				set
				{
					longValue = value;
				}
			}

			public bool Flag1
			{
				get
				{
					return flag1;
				}
				set
				{
					flag1 = value;
				}
			}

			public bool Flag2
			{
				get
				{
					return flag2;
				}
				set
				{
					flag2 = value;
				}
			}

			public bool Flag3
			{
				get
				{
					return flag3;
				}
				set
				{
					flag3 = value;
				}
			}

			public long NewNameOrder { get; set; }
		}

		/// <summary>
		/// Keeps Id beside NewId and NameOrder beside NewNameOrder, so one instance can hold an old
		/// and a new value of each pair at once; nothing here ties the pairs together or checks
		/// them.
		/// </summary>
		private class RenumberedRecord : UDO
		{
			private int id;

			private string name;

			private bool flag1;

			private bool flag2;

			public int Id
			{
				get
				{
					return id;
				}
				set
				{
					id = value;
				}
			}

			public int NewId { get; set; }

			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					name = value;
				}
			}

			public string SortName { get; set; }

			public long NameOrder { get; set; }

			public bool Flag1
			{
				get
				{
					return flag1;
				}
				set
				{
					flag1 = value;
				}
			}

			public bool Flag2
			{
				get
				{
					return flag2;
				}
				set
				{
					flag2 = value;
				}
			}

			public long NewNameOrder { get; set; }
		}

		/// <summary>
		/// Int-id record whose order slot is NewGenreOrder rather than NewNameOrder, along with a
		/// long value, two flags and two int values.
		/// </summary>
		private class GenreRecord : UDO
		{
			private int id;

			private string name;

			private long longValue;

			private bool flag1;

			private bool flag2;

			private int intValue1;

			private int intValue2;

			public int Id
			{
				get
				{
					return id;
				}
				set
				{
					id = value;
				}
			}

			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					name = value;
				}
			}

			public string SortName { get; set; }

			public long LongValue
			{
				get
				{
					return longValue;
				}
				set
				{
					longValue = value;
				}
			}

			public long NewGenreOrder { get; set; }

			public bool Flag1
			{
				get
				{
					return flag1;
				}
				set
				{
					flag1 = value;
				}
			}

			public bool Flag2
			{
				get
				{
					return flag2;
				}
				set
				{
					flag2 = value;
				}
			}

			public int IntValue1
			{
				get
				{
					return intValue1;
				}
				set
				{
					intValue1 = value;
				}
			}

			public int IntValue2
			{
				get
				{
					return intValue2;
				}
				set
				{
					intValue2 = value;
				}
			}
		}

		/// <summary>
		/// Int-id record with the widest set of slots among the int-id records: four flags, three
		/// ints, a long, a name, a sort name and NewNameOrder.
		/// </summary>
		private class IntIdRecord : UDO
		{
			private int id;

			private int intValue1;

			private string name;

			private long longValue;

			private bool flag1;

			private bool flag2;

			private bool flag3;

			private int intValue2;

			private int intValue3;

			private bool flag4;

			public int Id
			{
				get
				{
					return id;
				}
				set
				{
					id = value;
				}
			}

			public int IntValue1
			{
				get
				{
					return intValue1;
				}
				set
				{
					intValue1 = value;
				}
			}

			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					name = value;
				}
			}

			public string SortName { get; set; }

			public long LongValue
			{
				get
				{
					return longValue;
				}
				set
				{
					longValue = value;
				}
			}

			public long NewNameOrder { get; set; }

			public bool Flag1
			{
				get
				{
					return flag1;
				}
				set
				{
					flag1 = value;
				}
			}

			public bool Flag2
			{
				get
				{
					return flag2;
				}
				set
				{
					flag2 = value;
				}
			}

			public bool Flag3
			{
				get
				{
					return flag3;
				}
				set
				{
					flag3 = value;
				}
			}

			public int IntValue2
			{
				get
				{
					return intValue2;
				}
				set
				{
					intValue2 = value;
				}
			}

			public int IntValue3
			{
				get
				{
					return intValue3;
				}
				set
				{
					intValue3 = value;
				}
			}

			public bool Flag4
			{
				get
				{
					return flag4;
				}
				set
				{
					flag4 = value;
				}
			}
		}

		/// <summary>
		/// Pairs an int id with a name; the constructor sets both, the setters allow later change,
		/// and neither value is checked.
		/// </summary>
		private class IdNamePair
		{
			private int id;

			private string name;

			public int Id
			{
				get
				{
					return id;
				}
				set
				{
					id = value;
				}
			}

			public string Name
			{
				get
				{
					return name;
				}
				set
				{
					name = value;
				}
			}

			public IdNamePair(int id, string name)
			{
				this.id = id;
				this.name = name;
			}
		}

		/// <summary>
		/// Base class that carries one HFV state; its setter lets the state be swapped after
		/// construction, while the subclasses expose only getters for their own data.
		/// </summary>
		private class Operation
		{
			private HFV state;

			public HFV State
			{
				get
				{
					return state;
				}
				set
				{
					state = value;
				}
			}

			public Operation(HFV state)
			{
				this.state = state;
			}
		}

		/// <summary>
		/// Bundles a track, its KDN details and a Bitmap with the base state; all three are fixed
		/// at construction and read-only afterward.
		/// </summary>
		private class ItemImageOperation : Operation
		{
			private DeviceTrack item;

			private KDN details;

			private Bitmap image;

			public KDN Details
			{
				get
				{
					return details;
				}
			}

			public DeviceTrack Item
			{
				get
				{
					return item;
				}
			}

			public Bitmap Image
			{
				get
				{
					return image;
				}
			}

			/// <summary>
			/// No argument is checked, so a null track, details or image is stored as given, and
			/// the Bitmap is held by reference, so disposing it elsewhere also affects this
			/// operation.
			/// </summary>
			public ItemImageOperation(DeviceTrack item, KDN details, Bitmap image, HFV state)
				: base(state)
			{
				this.item = item;
				this.details = details;
				this.image = image;
			}
		}

		private class ItemListOperation : Operation
		{
			private List<DeviceTrack> items;

			public List<DeviceTrack> Items
			{
				get
				{
					return items;
				}
			}

			public ItemListOperation(HFV state)
				: base(state)
			{
				// The list starts empty and Items has no setter, so callers fill this one instance
				// instead of replacing it, and Items is never null after construction.
				items = new List<DeviceTrack>();
			}
		}
	}
}
