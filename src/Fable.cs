/*
 * SQLite row for the Fable table, keyed by a string Id, with title, description and image URL.
 */
using Norvezo;
using SQLite;

namespace Norvezo
{
	[Table("Fable")]
	public class Fable
	{
		[PrimaryKey]
		public string Id { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string ImageUrl { get; set; }        
	}
}
