/*
 * Declares the REST endpoints that Refit turns into an HTTP client, grouped into events, schedule
 * activities and panelists, partners, participants, downloads, messages, device registration,
 * questions, search and favorites. Every method takes the caller's token and sends it as the
 * x-access-token header. Refit fills each {name} placeholder in a route from the parameter with
 * the same name, and deserializes results into the Rest models or RootResponse wrappers. Methods
 * whose result is declared as object return the response body without a typed model.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Norvezo.Rest.TELRIREL.Model.Downloads;
using Norvezo.Rest.TELRIREL.Model.Events;
using Norvezo.Rest.TELRIREL.Model.Partners;
using Norvezo.Rest.TELRIREL.Model.Schedule;
using Norvezo.Rest.TELRIREL.Model.Search;
using Norvezo.Rest.TELRIREL.Response;
using Newtonsoft.Json.Linq;

namespace Norvezo.Rest.TELRIREL
{
    using Refit;

    /// <summary>
    /// This header applies to every request, and SendQuestion overrides it with a charset-qualified
    /// value.
    /// </summary>
    [Headers("Content-Type: application/json")]
    public interface IRestApiClient
    {

        #region Events
        [Get("/event")]
        Task<IEnumerable<RestEvent>> FetchAllEventsAsync([Header("x-access-token")] string authorization);
        [Get("/event/{id}")]
        Task<RestEvent> FetchEventAsync([Header("x-access-token")] string authorization, int id);
        /// <summary>
        /// Check-in is a GET with no body, and its response is returned untyped.
        /// </summary>
        [Get("/event/{id}/checkin")]
        Task<object> CheckinEventAsync([Header("x-access-token")] string authorization, int id);



        #endregion

        #region Schedule

        #region Activities
        [Get("/activity/{id}")]
        Task<RestActivity> FetchActivityAsync([Header("x-access-token")] string authorization, int id);
        [Get("/event/{eventId}/activities")]
        Task<IEnumerable<RestActivity>> FetchAllActivitiesAsync([Header("x-access-token")] string authorization, int eventId);
        /// <summary>
        /// Refit fills {title} from the title parameter and URL-encodes it, so a title such as
        /// "keynote talk" is sent in escaped form.
        /// </summary>
        [Get("/event/{eventId}/activities?q={title}")]
        Task<IEnumerable<RestActivity>> FetchActivitiesByTitleAsync([Header("x-access-token")] string authorization, int eventId, string title);
        [Get("/panelist/{speakerId}/activities")]
        Task<IEnumerable<RestActivity>> FetchActivitiesBySpeakerAsync([Header("x-access-token")] string authorization, int speakerId);
        [Get("/event/{eventId}/activities/today")]
        Task<IEnumerable<RestActivity>> FetchActivitiesForTodayAsync([Header("x-access-token")] string authorization, int eventId);
        /// <summary>
        /// The FavoriteRequest is serialized as the request body; activityId only fills the route.
        /// </summary>
        [Post("/activity/{activityId}/favorite")]
        Task<object> SetActivityFavorite([Header("x-access-token")] string authorization, int activityId, [Body] FavoriteRequest favorite);
        #endregion
        #region Panelists
        [Get("/panelist/{id}")]
        Task<RestSpeaker> FetchSpeakerAsync([Header("x-access-token")] string authorization, int id);
        /// <summary>
        /// The route placeholder name must match the parameter name "eventId" exactly or Refit
        /// fails to build the route.
        /// </summary>
        [Get("/event/{eventId}/panelists")]
        Task<IEnumerable<RestSpeaker>> FetchAllSpeakersAsync([Header("x-access-token")] string authorization, int eventId);
        [Get("/event/{eventId}/panelists?q={name}")]
        Task<IEnumerable<RestSpeaker>> FetchSpeakersByNameAsync([Header("x-access-token")] string authorization, int eventId, string name);
        [Get("/activity/{activityId}/panelists")]
        Task<IEnumerable<RestSpeaker>> FetchSpeakersByActivity([Header("x-access-token")] string authorization, int activityId);
        #endregion

        #endregion
        #region Partners
        [Get("/partner/{id}")]
        Task<RestPartner> FetchPartnerAsync([Header("x-access-token")] string authorization, int id);
        /// <summary>
        /// Both partner lists come wrapped in RootResponse instead of the bare lists that the other
        /// collections return.
        /// </summary>
        [Get("/event/{eventId}/partners")]
        Task<RootResponse<RestPartner>> FetchAllPartnersAsync([Header("x-access-token")] string authorization, int eventId);
        [Get("/event/{eventId}/partners?q={name}")]
        Task<RootResponse<RestPartner>> FetchPartnersByNameAsync([Header("x-access-token")] string authorization, int eventId, string name);
        /// <summary>
        /// Both ids are placed into the path by name, so the partner id comes before the event id
        /// in the URL.
        /// </summary>
        [Get("/partner/{partnerId}/checkin/{eventId}")]
        Task<RestPartner> CheckinPartnerAsync([Header("x-access-token")] string authorization, int partnerId, int eventId);
        #endregion
        #region Participants

        [Get("/participant/{id}")]
        Task<RestParticipant> FetchParticipantAsync([Header("x-access-token")] string authorization, int id);

        [Get("/event/{eventId}/participants?q={name}")]
        Task<IEnumerable<RestParticipant>> FetchParticipantsByNameAsync([Header("x-access-token")] string authorization, int eventId, string name);
        [Get("/event/{eventId}/participants")]
        Task<IEnumerable<RestParticipant>> FetchAllParticipantsAsync([Header("x-access-token")] string authorization, int eventId);

        /// <summary>
        /// Sends a POST with no body; the participant is identified only by the session token in
        /// the header.
        /// </summary>
        [Post("/participant")]
        Task<RestParticipant> FetchParticipantInformationBySessionTokenRemoteAsync([Header("x-access-token")] string sessionToken);

        /// <summary>
        /// The photo is posted as a raw JSON object, and the caller decides its shape.
        /// </summary>
        [Post("/uploadimage")]
        Task<RestParticipant> SaveParticipant([Header("x-access-token")] string authorization, [Body] JObject photo);
        #endregion
        #region Downloads
        [Get("/material/{eventId}")]
        Task<IEnumerable<RestDownload>> FetchAllDownloadsAsync([Header("x-access-token")] string authorization, int eventId);
        #endregion
        #region Message
        [Get("/event/{eventId}/message")]
        Task<RestMessage> FetchLastMessageAsync([Header("x-access-token")] string token, int eventId);

        /// <summary>
        /// participantId fills the path, while messageId goes into the query string.
        /// </summary>
        [Get("/participant/{participantId}/message-view?messageId={messageId}")]
        Task<RestMessage> ReadMessageAsync([Header("x-access-token")] string token, int participantId, int messageId);

        [Get("/participant/{participantId}/messages/{eventId}")]
        Task<IEnumerable<RestMessage>> FetchUserMessagesAsync([Header("x-access-token")] string token, int participantId, int eventId);
        #endregion

        #region Device Registration
        /// <summary>
        /// Device data is posted as a free-form JSON object built by the caller, and the response
        /// is untyped.
        /// </summary>
        [Post("/registermobile")]
        Task<object> RegisterDevice([Header("x-access-token")] string authorization, [Body] JObject question);
        #endregion

        #region Questions
        /// <summary>
        /// Overrides the class-level Content-Type so that the question body is declared as UTF-8.
        /// </summary>
        [Post("/Question")]
        [Headers("Content-Type: application/json; charset=UTF-8")]
        Task<object> SendQuestion([Header("x-access-token")] string authorization, [Body] JObject question);
        #endregion

        #region Search
        /// <summary>
        /// Searches without an event id; the filter is URL-encoded into the q parameter.
        /// </summary>
        [Get("/search/all?q={filter}")]
        Task<IEnumerable<RestSearchResult>> SearchAllAsync([Header("x-access-token")] string token, string filter);
        #endregion
        #region Favorites
        /// <summary>
        /// Favorites are resolved from the token alone and are returned as activities.
        /// </summary>
        [Get("/favorites")]
        Task<IEnumerable<RestActivity>> GetFavoritesAsync([Header("x-access-token")] string token);
        #endregion
    }
}
