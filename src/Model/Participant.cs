/*
 * Stored participant of an event, linked by EventId and optionally to a customer. Two computed
 * helpers derive short forms of Name for display.
 */
using Iridium.DB.Column;
using System;

namespace Norvezo.Model
{
    public class Participant
    {
        [PrimaryKey]
        public int Id { get; set; }
        
        public string  Name { get; set; }
        public string Job { get; set; }
        public string Company { get; set; }
        public string Image { get; set; }
        public string ProfilePictureUrl { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public int EventId { get; set; }
        public int? CustomerId { get; set; }

        [Ignore]
        public string Initial
        {
            get
            {
                // Null or empty Name yields an empty initial. Otherwise the first character is
                // returned, for example "A" for "Ana Maria".
                if (string.IsNullOrEmpty(Name))
                {
                    return "";
                }
                return Name.Substring(0, 1);
            }
        }

        [Ignore]
        public string FirstName
        {
            get
            {
                if (!string.IsNullOrEmpty(Name))
                {
                    // Splits on single spaces and returns the first piece, for example "Ana" for
                    // "Ana Maria". A Name starting with a space gives an empty first piece, so the
                    // result is empty then.
                    string[] nameParts = Name.Split(new char[] { ' ' });
                    if (nameParts == null || nameParts.Length == 0)
                    {
                        return "";
                    }
                    return nameParts[0];
                }
                return "";
            }
        }
    }
}
