/*
 * Holds an event as received from the REST layer. It nests its activities, banners, menu items and
 * surveys as lists of the other Rest model types.
 */
namespace Norvezo.Rest.TELRIREL.Model.Events
{
    using System;
    using System.Collections.Generic;
    using Norvezo.Rest.TELRIREL.Model.Schedule;

    public class RestEvent
    {
        public int EventId { get; set; }
        /// <summary>
        /// Nullable, so an event can exist without any parent id.
        /// </summary>
        public int? EventParentId { get; set; }
        public DateTime BeginDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Title { get; set; }
        public int Order { get; set; }
        public string Local { get; set; }
        public string Desc { get; set; }
        public string SignupURL { get; set; }
        public string HowGet { get; set; }
        public bool IsSigned { get; set; }
        public string ImageURL { get; set; }
        public string FacebookEventId { get; set; }
        public bool Active { get; set; }
        public string MapURL { get; set; }
        /// <summary>
        /// None of the lists are initialised in this class, so each one stays null unless the
        /// deserializer or a caller sets it.
        /// </summary>
        public IList<RestActivity> Activities { get; set; }
        public IList<RestBanner> Banners { get; set; }
        public string Photo2URL { get; set; }
        public string Splash2URL { get; set; }
        public bool ViewParticipants { get; set; }
        public bool ViewMaterials { get; set; }

        public IList<RestMenuItem> MenuItems { get; set; }
        public IList<RestSurvey> Surveys { get; set; }
    }
}
