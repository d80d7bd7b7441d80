/*
 * A speaker row keyed by Id. EventName, ActivityName and ActivityId carry [Ignore], so they exist
 * only in memory and are never stored. ToString returns an empty string rather than null when Name
 * is unset.
 */
using Iridium.DB;

namespace Norvezo
{
    public class Speaker
    {
        public Speaker()
        {
        }

        [PrimaryKey]
        public int Id { get; set; }

        public string Name { get; set; }
        public string Description { get; set; }
        public string ProfilePhotoString { get; set; }
        public string Title { get; set; }
        public int? EventId { get; set; }
        public string Job { get; set; }

        public override string ToString()
        {
            return Name ?? "";
        }

        [Ignore]
        public string EventName { get; set; }

        [Ignore]
        public string ActivityName { get; set; }

        [Ignore]
        public int ActivityId { get; set; }
    }
}
