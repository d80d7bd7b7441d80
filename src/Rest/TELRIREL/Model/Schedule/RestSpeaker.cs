/*
 * Holds a panelist's profile fields and the activities they take part in.
 */
namespace Norvezo.Rest.TELRIREL.Model.Schedule
{
    using System.Collections.Generic;

    public class RestSpeaker
    {
        public int PanelistId { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Resume { get; set; }
        public string ImageURL { get; set; }
        public string Occupation { get; set; }
        public bool Active { get; set; }

        /// <summary>
        /// Points back to RestActivity, whose Panelists list holds RestSpeaker, so data can nest in
        /// both directions.
        /// </summary>
        public IList<RestActivity> Activities { get; set; }
    }
}
