using Norvezo.Model;
using Norvezo.Model.Enum;
using Norvezo.Rest.TELRIREL;
using Norvezo.Rest.TELRIREL.Mapper;
using Norvezo.Rest.TELRIREL.Model.Events;
using Norvezo.Rest.TELRIREL.Model.Schedule;
using Norvezo.Rest.TELRIREL.Response;
using Norvezo.Rest.Logger;
using BeldaDex.Infrastructure.Repositories.Rest.Mappers;
using Newtonsoft.Json.Linq;
using Refit;
using System.Net.Http;
using System.Net.Http.Headers;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Norvezo.Rest.TELRIREL.Model;
using Norvezo.Rest.TELRIREL.Model.Partners;
using Norvezo.Rest.TELRIREL.Model.Downloads;
using Norvezo.Rest.TELRIREL.Model.Search;

namespace Norvezo.Rest.TELRIREL
{
    /// <summary>
    /// Wraps the generated Refit client and turns its wire objects into app model objects. Every
    /// call takes the session token as its first argument and passes it through unchanged.
    /// </summary>
    public class TelrirelApiRest
    {
        private IRestApiClient m_client;

        public TelrirelApiRest()
        {
            // All requests go through the logging handler. It is built with a null inner handler,
            // so what it forwards to depends on that handler's own code.
            var handler = new HttpLoggingHandler(null);
            // One HttpClient serves the whole instance, so the base address and timeout apply to
            // every call made through m_client.
            var httpClient = new HttpClient(handler)
            {
                BaseAddress = new Uri("https://events-api.example/api"),
                Timeout = TimeSpan.FromSeconds(15)
            };
            m_client = RestService.For<IRestApiClient>(httpClient);
        }

        public async Task<IEnumerable<Norvezo.Model.Event>> GetEvents(string sessionToken)
        {
            var items = await m_client.FetchAllEventsAsync(sessionToken);

            return items.ToDomainEntities(new RestEventMapper());
        }

        public async Task<Norvezo.Model.Event> GetEvent(string sessionToken, int eventId)
        {
            var item = await m_client.FetchEventAsync(sessionToken, eventId);

            return new RestEventMapper().ToDomainEntity(item);
        }

        public async Task<bool> GetCheckinEvent(string sessionToken, int eventId)
        {
            var item = await m_client.CheckinEventAsync(sessionToken, eventId);

            // The response is awaited only for its failure. A failed call throws before this line,
            // so the method never returns false.
            return true;
        }

        public async Task<ScheduleItem> GetScheduleItem(string sessionToken, int itemId, int eventId)
        {
            // Any failure here, whether network, timeout, HTTP error or mapping, is swallowed and
            // turned into a null result. Callers must check for null instead of catching.
            try
            {
                var item = await m_client.FetchActivityAsync(sessionToken, itemId);
                return new RestActivityMapper(eventId).ToDomainEntity(item);
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Each list call builds one mapper with eventId, because the mapper needs the event
        /// context as well as the item.
        /// </summary>
        public async Task<IEnumerable<ScheduleItem>> GetSchedule(string sessionToken, int eventId)
        {
            var items = await m_client.FetchAllActivitiesAsync(sessionToken, eventId);

            return items.ToDomainEntities(new RestActivityMapper(eventId));
        }

        /// <summary>
        /// The favourites request itself sends only the token, so eventId is used only by the
        /// mapper, not as a filter on the server.
        /// </summary>
        public async Task<IEnumerable<ScheduleItem>> GetFavorites(string sessionToken, int eventId)
        {
            var items = await m_client.GetFavoritesAsync(sessionToken);

            return items.ToDomainEntities(new RestActivityMapper(eventId));
        }

        public async Task<IEnumerable<ScheduleItem>> GetScheduleFiltered(string sessionToken, int eventId, string search)
        {
            var items = await m_client.FetchActivitiesByTitleAsync(sessionToken, eventId, search);

            return items.ToDomainEntities(new RestActivityMapper(eventId));
        }

        /// <summary>
        /// The speaker request sends only the speaker id. eventId only labels the mapped items and
        /// does not narrow the results.
        /// </summary>
        public async Task<IEnumerable<ScheduleItem>> GetScheduleForSpeaker(string sessionToken, int eventId, int speakerId)
        {
            var items = await m_client.FetchActivitiesBySpeakerAsync(sessionToken, speakerId);

            return items.ToDomainEntities(new RestActivityMapper(eventId));
        }

        public async Task<IEnumerable<ScheduleItem>> GetScheduleForToday(string sessionToken, int eventId)
        {
            var items = await m_client.FetchActivitiesForTodayAsync(sessionToken, eventId);

            return items.ToDomainEntities(new RestActivityMapper(eventId));
        }

        /// <summary>
        /// The raw response is returned unmapped. The body sends the new state explicitly rather
        /// than toggling, so repeating a call with the same flag gives the same result.
        /// </summary>
        public async Task<object> SetScheduleItemFavorite(string sessionToken, int itemId, bool isChecked)
        {
            var item = await m_client.SetActivityFavorite(sessionToken, itemId, new FavoriteRequest { Favorited = isChecked });
            return item;
        }

        public async Task<Speaker> GetSpeaker(string sessionToken, int speakerId, int eventId)
        {
            var item = await m_client.FetchSpeakerAsync(sessionToken, speakerId);

            return new RestSpeakerMapper(eventId).ToDomainEntity(item);
        }

        public async Task<IEnumerable<Speaker>> GetSpeakersByEvent(string sessionToken, int eventId)
        {
            var items = await m_client.FetchAllSpeakersAsync(sessionToken, eventId);

            // The full speaker list uses the list mapper, while the filtered and single-speaker
            // calls use RestSpeakerMapper, so the two results may not be filled the same way.
            return items.ToDomainEntities(new RestSpeakerListMapper(eventId));
        }

        public async Task<IEnumerable<Speaker>> GetSpeakersByEventFiltered(string sessionToken, int eventId, string search)
        {
            var items = await m_client.FetchSpeakersByNameAsync(sessionToken, eventId, search);

            return items.ToDomainEntities(new RestSpeakerMapper(eventId));
        }

        public async Task<IEnumerable<Speaker>> GetSpeakersByScheduleItem(string sessionToken, int scheduleItemId, int eventId)
        {
            var items = await m_client.FetchSpeakersByActivity(sessionToken, scheduleItemId);
            List<Speaker> speakers = new List<Speaker>();
            var mapper = new RestSpeakerMapper(eventId);
            foreach (RestSpeaker rs in items)
            {
                speakers.Add(mapper.ToDomainEntity(rs));
            }

            return speakers;
        }

        public async Task<Norvezo.Model.Partner> GetPartner(string sessionToken, int id)
        {
            var item = await m_client.FetchPartnerAsync(sessionToken, id);

            return new RestPartnerMapper().ToDomainEntity(item);
        }

        public async Task<IEnumerable<Norvezo.Model.Partner>> GetPartners(string sessionToken, int eventId)
        {
            var items = await m_client.FetchAllPartnersAsync(sessionToken, eventId);

            // The partner endpoints return a wrapper, so the items sit under Items rather than at
            // the top level.
            return items.Items.ToDomainEntities(new RestPartnerMapper());
        }

        public async Task<IEnumerable<Norvezo.Model.Partner>> GetPartnersFilteres(string sessionToken, int eventId, string search)
        {
            var items = await m_client.FetchPartnersByNameAsync(sessionToken, eventId, search);

            return items.Items.ToDomainEntities(new RestPartnerMapper());
        }

        public async Task<Norvezo.Model.Partner> CheckinPartner(string sessionToken, int partnerId, int eventId)
        {
            var item = await m_client.CheckinPartnerAsync(sessionToken, partnerId, eventId);

            return new RestPartnerMapper().ToDomainEntity(item);
        }

        /// <summary>
        /// This overload resolves the participant from the session token alone. Any failure is
        /// written to the console and null is returned.
        /// </summary>
        public async Task<Norvezo.Model.Participant> GetParticipant(string sessionToken, int eventId)
        {


            try
            {
                var item = await m_client.FetchParticipantInformationBySessionTokenRemoteAsync(sessionToken);

                return new RestParticipantMapper(eventId).ToDomainEntity(item);
            }
            catch (Exception ex)
            {
                System.Console.Write(ex);
            }

            return null;
        }

        /// <summary>
        /// This overload looks up a participant by id and, unlike the token-based one, lets
        /// exceptions reach the caller.
        /// </summary>
        public async Task<Norvezo.Model.Participant> GetParticipant(string sessionToken, int id, int eventId)
        {
            var item = await m_client.FetchParticipantAsync(sessionToken, id);

            return new RestParticipantMapper(eventId).ToDomainEntity(item);
        }

        public async Task<IEnumerable<Norvezo.Model.Participant>> GetParticipantsFiltered(string sessionToken, int eventId, string search)
        {
            var items = await m_client.FetchParticipantsByNameAsync(sessionToken, eventId, search);

            return items.ToDomainEntities(new RestParticipantMapper(eventId));
        }

        public async Task<IEnumerable<Norvezo.Model.Participant>> GetParticipants(string sessionToken, int eventId)
        {
            var items = await m_client.FetchAllParticipantsAsync(sessionToken, eventId);

            return items.ToDomainEntities(new RestParticipantMapper(eventId));
        }

        /// <summary>
        /// The photo JSON is posted as given. The participant returned by the server is mapped
        /// back, so the caller gets the server's updated record.
        /// </summary>
        public async Task<Norvezo.Model.Participant> PostParticipantImage(string sessionToken, JObject photo, int eventId)
        {
            var item = await m_client.SaveParticipant(sessionToken, photo);


            return new RestParticipantMapper(eventId).ToDomainEntity(item);
        }

        public async Task<IEnumerable<Norvezo.Model.Download>> GetDownloads(string sessionToken, int eventId)
        {
            var items = await m_client.FetchAllDownloadsAsync(sessionToken, eventId);

            var mapper = new RestDownloadMapper(eventId);
            return items.ToDomainEntities(mapper);
        }

        public async Task<IEnumerable<Norvezo.Model.Message>> GetMessages(string sessionToken, int participantId, int eventId)
        {
            var items = await m_client.FetchUserMessagesAsync(sessionToken, participantId, eventId);

            return items.ToDomainEntities(new RestMessageMapper());
        }

        public async Task<bool> ReadMessage(string sessionToken, int participantId, int messageId)
        {
            var item = await m_client.ReadMessageAsync(sessionToken, participantId, messageId);
            return true;
        }

        public async Task<Norvezo.Model.Message> GetMessage(string sessionToken, int eventId)
        {
            var item = await m_client.FetchLastMessageAsync(sessionToken, eventId);
            return new RestMessageMapper().ToDomainEntity(item);
        }

        /// <summary>
        /// The JSON keys must match the names the server expects. After a successful send the
        /// result is always true, and a failure throws instead.
        /// </summary>
        public async Task<object> PostQuestion(string sessionToken, string text, int panelistId, int participantId, int activityId)
        {
            JObject json = new JObject
            {
                { "text", text },
                { "panelistId", panelistId },
                    { "participantId", participantId },
                    { "activityId", activityId }
                };
            var item = await m_client.SendQuestion(sessionToken, json);
            return true;
        }

        public async Task<bool> RegisterDevice(string sessionToken, string fcmToken, string platform)
        {
            // Note: the device token is written only as the key "idPhone", not to the log. The
            // platform string is passed through as "phoneType" without being checked.
            System.Console.WriteLine("FCM-> registering device");
            JObject json = new JObject
            {
                { "idPhone", fcmToken },
                { "phoneType", platform }
            };
            var item = await m_client.RegisterDevice(sessionToken, json);
            return true;
        }

        /// <summary>
        /// Results are mapped without event context, so the mapper takes no eventId.
        /// </summary>
        public async Task<IEnumerable<Norvezo.Model.SearchResult>> SearchAll(string sessionToken, string filter)
        {
            var items = await m_client.SearchAllAsync(sessionToken, filter);

            var mapper = new RestSearchResultMapper();
            return items.ToDomainEntities(mapper);
        }

    }
}
