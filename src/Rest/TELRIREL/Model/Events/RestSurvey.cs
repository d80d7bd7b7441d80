/*
 * Links a survey URL to an event or an activity. Both ids are nullable, and the class appears
 * under RestEvent.Surveys and RestActivity.Surveys.
 */
namespace Norvezo.Rest.TELRIREL.Model.Events
{
    public class RestSurvey
    {
        public int SurveyId { get; set; }
        public int? EventId { get; set; }
        public int? ActivityId { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
    }
}
