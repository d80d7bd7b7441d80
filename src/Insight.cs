/*
 * SQLite row for the Insight table, keyed by a string Id, pairing a title with a URL.
 */
using SQLite;

namespace Norvezo
{
	[Table("Insight")]
	public class Insight
	{
		[PrimaryKey]
		public string Id { get; set; }
		public string Title { get; set; }
        public string Url { get; set; }
    }
}
