/*
 * Stored row for an image banner that belongs to an event through EventId.
 */
using Iridium.DB.Column;

namespace Norvezo.Model
{
    public class Banner
    {
        [PrimaryKey]
        public int Id { get; set; }
        public int EventId { get; set; }
        public string Name { get; set; }
        public string ImageUrl { get; set; }
    }
}
