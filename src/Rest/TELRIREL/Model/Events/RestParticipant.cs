/*
 * Holds a participant's contact and profile fields, including two separate image fields, ImageURL
 * and Image.
 */
namespace Norvezo.Rest.TELRIREL.Model.Events
{
    public class RestParticipant
    {
        /// <summary>
        /// Both ids are non-nullable ints, so an id that is never set reads as 0.
        /// </summary>
        public int participantId { get; set; }
        public int customerId { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Position { get; set; }
        public string Company { get; set; }
        public string Email { get; set; }
        public string ImageURL { get; set; }
        public string Image { get; set; }
        public bool Active { get; set; }
    }
}
