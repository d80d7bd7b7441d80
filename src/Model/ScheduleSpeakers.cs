/*
 * Link row that joins one schedule item to one speaker, with a nullable Id that the store
 * auto-increments.
 */
using Iridium.DB.Column;

namespace Norvezo.Model
{
    public class ScheduleSpeakers
    {
        [PrimaryKey(AutoIncrement = true)]
        public int? Id { get; set; }
        public int ScheduleItemId { get; set; }
        public int SpeakerId { get; set; }
    }
}
