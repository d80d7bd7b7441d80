/*
 * A survey row keyed by Id, with an EventId and an ActivityId that may each be null.
 */
using Iridium.DB;

namespace Norvezo
{
    public class Survey
    {
        public Survey()
        {
        }

        [PrimaryKey]
        public int Id { get; set; }

        public int? EventId { get; set; }
        public int? ActivityId { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
    }
}
