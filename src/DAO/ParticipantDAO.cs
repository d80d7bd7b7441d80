/*
 * Loads event participants and the current user's participant record, serving stored data and
 * refreshing it from the service when online. LoadDetail and PostNewProfilePicture both save the
 * returned participant and record its id in Settings.CurrentParticipant, which the offline branch
 * of LoadDetail and the message calls read back. The list load sends the stored rows first, even
 * when the list is empty, and on success replaces them with the fetched ones.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Norvezo.Helper;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL;
using Newtonsoft.Json.Linq;

namespace Norvezo.DAO
{
    public class ParticipantDAO : BaseDAO
    {
        TelrirelApiRest rest;
        private IAsyncDataListener<Model.Participant> listener;
        /// <summary>
        /// Sent with detail and picture requests; LoadData does not use it and takes its own event
        /// id.
        /// </summary>
        private int _eventId;

        public ParticipantDAO(IAsyncDataListener<Participant> listener)
        {
            rest = new TelrirelApiRest();
            this.listener = listener;
        }

        /// <summary>
        /// Only this constructor sets the event id that the participant read or saved is marked
        /// with; the other one leaves it 0.
        /// </summary>
        public ParticipantDAO(int eventId, IAsyncDataListener<Participant> listener)
        {
            _eventId = eventId;
            rest = new TelrirelApiRest();
            this.listener = listener;
        }

        public async Task LoadDetail(string sessionToken)
        {
            if (HasConnection)
            {
                // This await has no try, so an exception from the request reaches the caller and
                // the listener is not called.
                Model.Participant participant = await rest.GetParticipant(sessionToken, _eventId);
                // The participant id is kept in settings so that later offline loads and message
                // calls can find this participant. A failed load hands the listener null.
                if (participant != null)
                {
                    Settings.CurrentParticipant = participant.Id;
                    Persist(participant);
                }
                listener.OnDetailRetrieved(participant);
            }
            else
            {
                // Offline, the id saved by an earlier online load picks the stored record.
                listener.OnDetailRetrieved(GetLocalDetail<Model.Participant>(Settings.CurrentParticipant));
            }
        }

        public async Task PostNewProfilePicture(string picture)
        {
            JObject body = new JObject { { "photo", picture } };
            Model.Participant participant = await rest.PostParticipantImage(Settings.SessionToken, body, _eventId);

            Settings.CurrentParticipant = participant.Id;
            Persist(participant);
            listener.OnDetailRetrieved(participant);
        }

        public async Task LoadData(int eventId)
        {
            var localParticipants = GetLocalData<Participant>().Where(x => x.EventId == eventId).OrderBy(x => x.Name).ToList();

            listener.OnDataRetrieved(localParticipants);

            if(App.HasInternetConnection)
            {    
                await Task.Run(() => rest.GetParticipants(Settings.SessionToken, eventId)).ContinueWith(participantsTask =>
                {
                    // Exception is tested before Result, because reading Result of a faulted task
                    // would rethrow. On failure, the stored list already sent stays as it is.
                    if (participantsTask.Exception != null || participantsTask.Result == null)
                    {
                        System.Console.WriteLine("ERRO AO BUSCAR PARTICIPANT DO EVENTO " + eventId);
                        return;
                    }

                    foreach (var item in localParticipants)
                    {
                        Delete(item);
                    }

                    //Persist
                    Persist(participantsTask.Result);
                    listener.OnDataRetrieved(participantsTask.Result);
                });
            }
        }
    }
}
