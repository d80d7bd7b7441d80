/*
 * A fixed table of booths. getBooths builds a fresh list of BoothSpec entries, each with an Id, a
 * key, a width and a height kept as strings, and a position. BoothSpec derives a SpriteDimens name
 * from the two sizes, and FontSize and Label are left for callers to set. Nothing here is read
 * from outside the code, so changing a booth means editing its entry below.
 */
using System;
using System.Collections.Generic;

namespace Norvezo.Util
{
	public class BoothSpec
	{
		public int Id { get; set; }
		public string Key { get; set; }
		/// <summary>
		/// Kept as strings rather than numbers, and written with a comma where a fraction is
		/// needed, as in "4,5".
		/// </summary>
		public string Width { get; set; }
		public string Height { get; set; }
		/// <summary>
		/// Replaces '.' with 'p' in each size and joins the two with 'x': "8" and "2" give "8x2",
		/// "4.5" would give "4p5", and "4,5" keeps its comma, so entry 5 gives "4,5x4,5". A null
		/// Width or Height throws here.
		/// </summary>
		public string SpriteDimens { get { return String.Format("{0}x{1}", Width.Replace('.', 'p'), Height.Replace('.', 'p')); } }
		public float PosX { get; set; }
		public float PosY { get; set; }
		/// <summary>
		/// The constructor sets neither FontSize nor Label, so they stay 0 and null until a caller
		/// assigns them.
		/// </summary>
		public int FontSize { get; set; }
		public string Label {get;set;}

		/// <summary>
		/// Argument order is Id, key, Width, Height, PosX, PosY, and every entry in the table below
		/// depends on it.
		/// </summary>
		public BoothSpec(int Id, string key, string Width, string Height, float PosX, float PosY)
		{
			this.Id = Id;
			this.Width = Width;
			this.Height = Height;
			this.PosX = PosX;
			this.PosY = PosY;
			this.Key = key;
		}

	}

	public class BoothLocationHelper
	{
		


		/// <summary>
		/// Builds a new list on each call, so a caller can change or reorder it without affecting
		/// later calls. Ids run from 1 to 135 in list order. Keys are not all distinct (A009 is
		/// both Id 12 and Id 15), so the Id is what tells entries apart.
		/// </summary>
		public static List<BoothSpec> getBooths()
		{
			List<BoothSpec> list = new List<BoothSpec>();
			// Ids 1 to 11 have the smallest PosY values in the table, from 125.76 to 190.8.
			list.Add(new BoothSpec (1, "PC021",  "8", "2", 157.44f, 139.92f));

			list.Add(new BoothSpec (2, "PC031", "6", "3", 214.08f	,134.16f	));
			list.Add(new BoothSpec (3, "PC041", "8", "3", 270.72f	,139.92f	));
			list.Add(new BoothSpec (4, "PC051", "4", "3", 330.24f	,139.92f	));
			list.Add(new BoothSpec (5, "PC055", "4,5", "4,5", 361.44f	,125.76f	));

			list.Add(new BoothSpec (6, "PC061", "12", "4,5", 409.68f	,128.4f	));
			list.Add(new BoothSpec (7, "PC071", "4", "4,5", 477.6f	,128.4f	));
			list.Add(new BoothSpec (8, "PC091", "4,5", "3", 522.96f	,134.16f	));
			list.Add(new BoothSpec (9, "PC093", "5", "3", 548.4f	,134.16f	));
			list.Add(new BoothSpec (10,"PC005", "2", "3", 123.36f	,168.24f	));
			list.Add(new BoothSpec (11,"PC001", "2", "4", 123.36f	,190.8f		));

			// Eleven entries share PosY 258.72: Ids 12, 13, 16 and 19 to 26.
			list.Add(new BoothSpec (12,"A009", "5", "9", 159.84f	,258.72f	));

			// Stacked pairs: the A keys at PosX 205.2 and the B keys at 216.72 step by 17.04, so
			// the B column goes 258.72, 275.76, 292.8.
			list.Add(new BoothSpec (13,"A005", "2", "3", 205.2f	,258.72f	));
			list.Add(new BoothSpec (14,"A007", "2", "3", 205.2f	,275.76f	));
			list.Add(new BoothSpec (15,"A009", "2", "3", 205.2f	,292.642f	));


			list.Add(new BoothSpec (16,"B006", "2", "3", 216.72f	,258.72f	));
			list.Add(new BoothSpec (17,"B008", "2", "3", 216.72f	,275.76f	));
			list.Add(new BoothSpec (18,"B010", "2", "3", 216.72f	,292.8f	));


			list.Add(new BoothSpec (19,"B003", "10", "5", 245.04f	,258.72f	));

			list.Add(new BoothSpec (20,"C003", "6", "5", 318.72f	,258.72f	));

			list.Add(new BoothSpec (21,"D004", "6", "5", 352.8f	,258.72f	));

			list.Add(new BoothSpec (22,"D003", "4", "5", 409.68f	,258.72f	));

			list.Add(new BoothSpec (23,"E004", "4", "5", 432.24f	,258.72f	));

			list.Add(new BoothSpec (24,"E003", "4", "5", 472.08f	,258.72f	));

			list.Add(new BoothSpec (25,"F004", "4", "5", 494.64f	,258.72f	));

			list.Add(new BoothSpec (26,"F003", "8", "4", 534.24f	,258.72f	));
			list.Add(new BoothSpec (27,"F007", "8", "4", 534.24f	,298.32f	));
			list.Add(new BoothSpec (28,"F017", "8", "6", 534.24f	,338.16f	));

			// B017 has the largest Width value in the table, giving SpriteDimens "40x8".
			list.Add(new BoothSpec (29,"B017", "40", "8", 260.88f	,312.48f	));


			// The entries at PosX 116.4 all have keys starting with A: Ids 30, 31, 57 and 80 to
			// 85.
			list.Add(new BoothSpec (30,"A010", "3", "12", 116.4f	,309.397f	));

			list.Add(new BoothSpec (31,"A026", "3", "9", 116.4f	,378f		));

			list.Add(new BoothSpec (32,"A023", "5", "15", 159.84f	,332.4f	));

			list.Add(new BoothSpec (33,"A015", "2", "3", 205.204f	,332.408f	));
			list.Add(new BoothSpec (34,"A017", "2", "3", 205.2f	,349.44f	));

			list.Add(new BoothSpec (35,"B016", "2", "3", 216.72f	,332.249f	));
			list.Add(new BoothSpec (36,"B018", "2", "3", 216.733f	,349.289f	));

			list.Add(new BoothSpec (37,"A021", "2", "3", 205.2f	,383.52f	));
			list.Add(new BoothSpec (38,"A023", "2", "3", 205.2f	,400.56f	));

			list.Add(new BoothSpec (39,"B022", "2", "3", 216.72f	,383.52f	));
			list.Add(new BoothSpec (40,"B024", "2", "3", 216.72f	,400.56f	));

			// B022 is used again here for Id 41 after Id 39; A023 likewise appears for both Id 32
			// and Id 38.
			list.Add(new BoothSpec (41,"B022", "6", "3,5", 245.04f	,377.76f	));
			list.Add(new BoothSpec (42,"B023", "6", "3,5", 245.04f	,397.68f	));

			list.Add(new BoothSpec (43,"C022", "4", "3,5", 278.88f	,377.76f	));
			list.Add(new BoothSpec (44,"C024", "4", "3,5", 278.88f	,397.68f	));
			list.Add(new BoothSpec (45,"C021", "7", "3,5", 318.72f	,377.76f	));
			// Both sizes are "3,5", so SpriteDimens is "3,5x3,5".
			list.Add(new BoothSpec (46,"C023", "3,5", "3,5", 318.72f	,400.643f	));

			// Keys with a letter suffix, such as C023A and later A033A and A039A, are separate
			// entries from their unsuffixed keys.
			list.Add(new BoothSpec (47,"C023A", "4,5", "3,5", 338.4f	,397.68f	));

			list.Add(new BoothSpec (48,"D022", "5", "3,5", 358.32f	,377.76f	));

			list.Add(new BoothSpec (49,"D024", "4", "3,5", 364.08f	,397.68f	));

			list.Add(new BoothSpec (50,"D021", "4", "3,5", 409.68f	,377.843f	));
			list.Add(new BoothSpec (51,"D023", "4", "3,5", 409.68f	,397.68f	));

			list.Add(new BoothSpec (52,"E024", "3,5", "7", 435.12f	,377.76f	));

			list.Add(new BoothSpec (53,"E021", "4", "3,5", 472.08f	,377.76f	));
			list.Add(new BoothSpec (54,"E023", "4", "3,5", 472.08f	,397.68f	));

			list.Add(new BoothSpec( 55,"F022", "4", "3,5", 494.64f	,377.76f	));
			list.Add(new BoothSpec (56,"F024", "4", "3,5", 494.64f	,397.68f	));

			list.Add(new BoothSpec (57,"A034", "3", "4", 116.4f	,457.2f	));

			// Ids 58, 61, 63, 66, 67, 69, 71, 76 and 78 share PosY 440.64; Id 74 is at 440.559.
			list.Add(new BoothSpec (58,"A033", "4", "4", 159.84f	,440.64f	));
			list.Add(new BoothSpec (59,"A035", "4", "4", 159.84f	,463.44f	));
			list.Add(new BoothSpec (60,"A039", "4", "4", 159.84f	,486f	  	));

			list.Add(new BoothSpec (61,"A033A", "4", "4", 182.64f	,440.64f	));
			list.Add(new BoothSpec (62,"A039A", "4", "4", 182.64f	,486f		));

			list.Add(new BoothSpec (63,"B034", "4", "4", 205.2f	,440.64f	));
			list.Add(new BoothSpec (64,"B036", "4", "4", 205.2f	,463.44f	));
			list.Add(new BoothSpec (65,"B040", "4", "4", 205.2f	,486f		));

			list.Add(new BoothSpec (66,"B039", "4", "4", 245.04f	,440.64f	));

			list.Add(new BoothSpec (67,"C033", "6", "6", 318.763f	,440.64f	));
			list.Add(new BoothSpec (68,"C039", "5", "6", 318.763f	,474.779f	));

			list.Add(new BoothSpec (69,"D034", "6", "6", 352.8f	,440.64f	));
			list.Add(new BoothSpec (70,"D040", "7", "6", 347.04f	,474.72f	));

			list.Add(new BoothSpec (71,"D033", "8", "5", 409.68f	,440.64f	));
			list.Add(new BoothSpec (72,"D039", "4", "7", 409.68f	,468.96f	));

			list.Add(new BoothSpec (73,"E040", "4", "7", 432.24f	,468.96f	));

			list.Add(new BoothSpec (74,"E033", "4", "6", 472.08f	,440.559f	));
			list.Add(new BoothSpec (75,"E039", "4", "6", 472.08f	,474.72f	));

			list.Add(new BoothSpec (76,"F049", "4", "6", 494.64f	,440.64f	));
			list.Add(new BoothSpec (77,"F040", "3", "6", 500.4f	,474.72f	));

			list.Add(new BoothSpec (78,"F025", "8", "5", 534.24f	,440.64f	));
			list.Add(new BoothSpec (79,"F039", "8", "6", 534.24f	,474.72f	));

			list.Add(new BoothSpec (80,"A048", "3", "8", 116.4f	,522.48f	));

			list.Add(new BoothSpec ( 81,"A052", "3", "6", 116.4f	,567.84f	));

			list.Add(new BoothSpec ( 82,"A058", "3", "3", 116.4f	,601.92f	));

			// Ids 82 to 84 are stacked like the pairs above, at 601.92, 618.96 and 636, a step of
			// 17.04, each with Height "3".
			list.Add(new BoothSpec (83,"A060", "3", "3", 116.4f	,618.96f	));

			list.Add(new BoothSpec (84,"A064", "3", "3", 116.4f	,636f		));

			list.Add(new BoothSpec ( 85,"A072", "3", "6", 116.4f	,652.8f	));

			// Ids 86, 88, 91, 93, 97, 101, 102 and 106 share PosY 534.24, and Ids 87, 90, 95, 99,
			// 100, 105 and 107 share 613.68.
			list.Add(new BoothSpec ( 86,"A053", "12", "10", 159.84f	,534.24f	));

			list.Add(new BoothSpec (87,"A069", "12", "12", 159.84f	,613.68f	));

			list.Add(new BoothSpec (88,"B051", "5", "5", 245.04f	,534.24f	));

			list.Add(new BoothSpec (89,"B053", "5", "5", 245.04f	,562.56f	));

			list.Add(new BoothSpec (90,"B069", "10", "12", 245.04f	,613.68f	));

			list.Add(new BoothSpec (91,"C052", "5", "5", 273.36f	,534.24f	));

			list.Add(new BoothSpec (92,"C040", "5", "5", 273.36f	,562.56f	));

			list.Add(new BoothSpec (93,"C051", "12", "5", 318.72f	,534.24f	 ));

			list.Add(new BoothSpec (94,"C053", "12", "5", 318.72f	,562.56f	 ));

			list.Add(new BoothSpec (95,"C063", "6", "6", 318.72f	,613.68f	 ));

			list.Add(new BoothSpec (96,"C069", "12", "6", 318.72f	,647.76f	 ));

			list.Add(new BoothSpec (97,"D051", "4", "5", 409.68f	,534.24f	 ));

			list.Add(new BoothSpec (98,"D053", "4", "5", 409.68f	,562.56f	 ));

			list.Add(new BoothSpec (99,"D064", "6", "6", 352.8f	,613.68f	 ));

			list.Add(new BoothSpec (100,"D069", "8", "12", 409.68f	,613.68f	  ));

			list.Add(new BoothSpec (101,"E053", "4", "5", 432.24f	,534.24f	 ));

			list.Add(new BoothSpec (102,"E049", "8", "3,5", 472.08f,534.24f));
		
			// E053 appears again here: Ids 101 and 103 both carry it, with different sizes and
			// positions.
			list.Add(new BoothSpec (103,"E053", "8", "6,5", 472.08f	,554.16f));

	
			list.Add(new BoothSpec (104,"E054", "4", "5", 432.24f	,562.56f	));

			list.Add(new BoothSpec (105,"E069", "8", "12", 472.08f	,613.68f));

			list.Add(new BoothSpec (106,"F053", "8", "10", 534.24f	,534.24f	  ));

			list.Add(new BoothSpec (107,"F061", "8", "4", 534.24f	,613.68f	 ));

			list.Add(new BoothSpec (108,"F069", "8", "8", 534.24f	,636.24f	 ));

			// Ids 109 to 112, 114, 117, 121 and 126 share PosY 704.4.
			list.Add(new BoothSpec (109,"A079", "12", "6", 159.84f	,704.4f	 ));

			list.Add(new BoothSpec (110,"B079", "5", "6", 245.04f	,704.4f	 ));

			list.Add(new BoothSpec (111,"C080", "5", "6",273.36f, 704.4f));

			list.Add(new BoothSpec (112,"C081", "5", "9", 318.72f, 704.4f));

			list.Add(new BoothSpec (113,"C091", "6", "10", 318.72f	,755.28f	));

			list.Add(new BoothSpec (114,"D082", "7", "9", 347.04f	,704.4f	 ));

			list.Add(new BoothSpec (115,"D086", "6", "4", 352.8f	,755.28f	 ));

			list.Add(new BoothSpec (116,"D092", "6", "6", 352.8f	,778.08f	));

			list.Add(new BoothSpec (117,"D081", "8", "5", 409.68f	,704.4f	 ));

			list.Add(new BoothSpec( 118,"D085", "4", "6", 409.68f	,732.72f	));

			list.Add(new BoothSpec (119,"D091", "8", "8", 409.68f	,766.8f	 ));

			list.Add(new BoothSpec (120,"E086", "4", "6", 432.24f	,732.72f	));

			list.Add(new BoothSpec (121,"E079",  "8", "5", 472.08f	,704.4f	 ));

			list.Add(new BoothSpec (122,"E085",  "4", "6", 472.08f	,732.72f	));

			list.Add(new BoothSpec ( 123,"E091",  "4", "8", 472.08f	,766.8f	));

			list.Add(new BoothSpec (124,"F086",  "4", "6", 494.64f	,732.72f));

			list.Add(new BoothSpec (125,"F092",  "4", "8", 494.64f	,766.8f));

			list.Add(new BoothSpec (126,"F081",  "8", "9,5", 534.24f	,704.4f	 ));

			list.Add(new BoothSpec (127,"F091",  "8", "9,5", 534.24f	,758.16f	 ));

			// A105 has the largest Height value in the table, 25, giving "25x25".
			list.Add(new BoothSpec (128,"A105",  "25", "25", 160.08f	,756f	));

			// The last rows: Ids 129, 131, 133 and 134 at PosY 838.08, and Ids 130, 132 and 135 at
			// 883.44, the largest PosY in the table.
			list.Add(new BoothSpec (129,"C105",  "12", "5", 318.72f	,838.08f));

			list.Add(new BoothSpec (130,"C117",  "12", "9", 318.72f	,883.44f));

			list.Add(new BoothSpec (131,"D105",  "8", "5", 409.68f	,838.08f	));

			list.Add(new BoothSpec (132,"D117",  "13", "9", 409.68f	,883.44f	));

			list.Add(new BoothSpec (133,"E105",  "8", "5", 472.08f	,838.08f));

			list.Add(new BoothSpec (134,"F105",  "8", "5", 534.48f	,838.08f	 ));

			list.Add(new BoothSpec (135,"F117",  "12", "9", 511.68f	,883.44f	 ));

			
			// Nothing sorts or checks the 135 entries, so callers see them in the order they were
			// added.
			return list;
		}
	}
}
