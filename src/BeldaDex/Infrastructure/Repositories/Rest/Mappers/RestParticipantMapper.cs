/*
 * Converts a REST participant into a domain Participant tagged with the event id given at
 * construction. Null text fields become empty strings, and a missing picture gives an empty URL
 * rather than a bare base URL. The reverse direction throws.
 */
using Norvezo;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL.Mapper;
using Norvezo.Rest.TELRIREL.Model.Events;
using Norvezo.Util;
using System;

namespace BeldaDex.Infrastructure.Repositories.Rest.Mappers
{
    public class RestParticipantMapper : IMapper<Participant, RestParticipant>
    {
        private int _eventId;

        public RestParticipantMapper(int eventId)
        {
            _eventId = eventId;
        }
        public Participant ToDomainEntity(RestParticipant source)
        {
            if (source == null)
            {
                return null;
            }

            return new Participant
            {
                Company = source.Company ?? string.Empty,
                Email = source.Email ?? string.Empty,
                EventId = _eventId,
                Id = source.participantId,
                CustomerId = source.customerId,
                Name = source.Name ?? string.Empty,
                Phone = source.Phone ?? string.Empty,
                ProfilePictureUrl = string.IsNullOrEmpty(source.ImageURL) ? string.Empty : App.BASE_IMAGE_URL + UrlUtil.FixUrl(source.ImageURL),
                Job = source.Position ?? string.Empty
            };
        }

        public RestParticipant ToRepositoryEntity(Participant source)
        {
            throw new NotSupportedException();
        }
    }
}
