/*
 * Holds a push message received for an event: its title, body, push service id, creation time and
 * a nullable Viewed flag. Here [Ignore] is the SQLite attribute, not the Iridium one used by the
 * other models.
 */
using System;

using SQLite;

namespace Norvezo.Model
{
    public class Message
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string PushServiceMessageId { get; set; }
        public DateTime CreatedDate { get; set; }
        public int EventId { get; internal set; }
        public bool? Viewed { get; set; }

        public override string ToString()
        {
            // Renders as the title and body joined by a dash.
            return string.Format("{0} - {1}", Title, Body);
        }

        [Ignore]
        public string CreatedDateString
        {
            get
            {
                // Uses App.FORMAT_DATETIME_STRING and is not stored.
                return CreatedDate.ToString(App.FORMAT_DATETIME_STRING);
            }
        }
    }
}
