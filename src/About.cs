/*
 * SQLite row for the About table, keyed by a string Id.
 */
using SQLite;

namespace Norvezo
{
	[Table("About")]
	public class About
	{
		[PrimaryKey]
		public string Id { get; set; }
		public string Title { get; set; }
		public string Image { get; set; }
		public string Content { get; set; }
	}
}
