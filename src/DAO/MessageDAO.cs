/*
 * Fetches an event's messages, one message's details and read marks straight from the service,
 * with no local copy. Each call reports to a listener only on success; errors are logged and the
 * listener is not called. Message lists and read marks depend on Settings.CurrentParticipant,
 * which ParticipantDAO sets after loading the participant.
 */
using System;
using System.Threading.Tasks;
using Norvezo.Helper;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL;

namespace Norvezo.DAO
{
    public class MessageDAO : BaseDAO
    {
        TelrirelApiRest rest;
        private IAsyncDataListener<Message> _listener;

        public MessageDAO(IAsyncDataListener<Message> listener, int _eventId)
        {
            _listener = listener;
            rest = new TelrirelApiRest();
        }

        public async Task LoadDetail(int _eventId)
        {
            try
            {
                var message = await rest.GetMessage(Settings.SessionToken, _eventId);

                _listener.OnDetailRetrieved(message);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.StackTrace);
            }
        }

        public async Task LoadData(int _eventId)
        {
            try
            {
                var messages = await rest.GetMessages(Settings.SessionToken, Settings.CurrentParticipant, _eventId);


                _listener.OnDataRetrieved(messages);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.StackTrace);
            }
        }

        /// <summary>
        /// Reports to the listener passed in here, not the one given to the constructor, with the
        /// service's answer to marking the message read.
        /// </summary>
        public async Task Update(int messageId, IAsyncDataListener<bool> listener)
        {
            try
            {
                bool read = await rest.ReadMessage(Settings.SessionToken, Settings.CurrentParticipant, messageId);

                listener.OnDetailRetrieved(read);
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e.StackTrace);
            }
        }
    }
}
