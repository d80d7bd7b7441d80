/*
 * Copies a REST message field by field into a domain Message, with MessageId becoming Id and
 * Message becoming Body. Mapping back throws NotImplementedException.
 */
using System;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL.Model.Events;

namespace Norvezo.Rest.TELRIREL.Mapper
{
    public class RestMessageMapper : IMapper<Message, RestMessage>
    {
        public Message ToDomainEntity(RestMessage source)
        {
            // A null source gives null rather than an empty Message, so the result has to be
            // checked before use.
            if(source == null) {return null;}
            return new Message
            {
                Id = source.MessageId,
                Body = source.Message,
                CreatedDate = source.Created,
                EventId = source.EventId,
                PushServiceMessageId = source.PushServiceMessageId,
                Title = source.Title,
                Viewed = source.Viewed
            };
        }

        public RestMessage ToRepositoryEntity(Message source)
        {
            throw new NotImplementedException();
        }
    }
}
