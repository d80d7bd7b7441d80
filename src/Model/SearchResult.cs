/*
 * Single search hit whose Type label, in Portuguese, decides which of IsEvent, IsScheduleItem or
 * IsSpeaker is true.
 */
using System;

namespace Norvezo.Model
{
    public class SearchResult
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string ImageURL { get; set; }

        public string Type { get; set; }

        public bool IsEvent
        {
            get
            {
                return Type == "Eventos";
            }
        }

        public bool IsScheduleItem
        {
            get { return Type == "Palestras"; }
        }

        public bool IsSpeaker
        {
            // Any Type other than the event and talk labels, null included, counts as a speaker,
            // so exactly one of the three flags is true.
            get { return Type == "Palestrantes" || (!IsEvent && !IsScheduleItem); }
        }
    }
}
