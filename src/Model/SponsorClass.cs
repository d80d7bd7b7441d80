/*
 * Stored sponsor tier with a nullable Position and a Description.
 */
using Iridium.DB.Column;

namespace Norvezo.Model
{
    public class SponsorClass
    {
        [PrimaryKey]
        public int Id { get; set; }
        public int? Position { get; set; }
        public string Description { get; set; }
    }
}
