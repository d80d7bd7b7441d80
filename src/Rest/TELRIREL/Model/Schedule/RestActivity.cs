/*
 * Holds one schedule activity from the REST layer. It nests its panelists as RestSpeaker and its
 * surveys as RestSurvey.
 */
using System;
using System.Collections.Generic;
using Norvezo.Rest.TELRIREL.Model.Events;
namespace Norvezo.Rest.TELRIREL.Model.Schedule
{
    public class RestActivity
    {
        public int ActivityId { get; set; }
        public int EventId { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public DateTime Date { get; set; }
        public string Vestment { get; set; }
        public string Local { get; set; }
        /// <summary>
        /// This is an int here, while FavoriteRequest sends a bool, so any conversion between the
        /// two happens outside these types.
        /// </summary>
        public int Favorited { get; set; }
        public string MapURL { get; set; }
        /// <summary>
        /// Each RestSpeaker can hold its own Activities list, so the two types can reference each
        /// other in both directions.
        /// </summary>
        public IList<RestSpeaker> Panelists { get; set; }
        public IList<RestSurvey> Surveys { get; set; }
        /// <summary>
        /// Three numbered title and message pairs are kept as separate properties, not as a list.
        /// </summary>
        public string Title1 { get; set; }
        public string Title2 { get; set; }
        public string Title3 { get; set; }
        public string Message1 { get; set; }
        public string Message2 { get; set; }
        public string Message3 { get; set; }
        /// <summary>
        /// Nullable, so the value can be true, false or unset.
        /// </summary>
        public bool? DisplayTime { get; set; }
    }
}
