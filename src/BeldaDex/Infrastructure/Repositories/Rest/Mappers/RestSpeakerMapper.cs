/*
 * Two mappers turn a REST panelist into a domain Speaker stamped with the event id given at
 * construction. Resume becomes Description, Occupation becomes Job, and a non-empty image path is
 * made absolute under App.BASE_IMAGE_URL. RestSpeakerMapper and RestSpeakerListMapper produce the
 * same fields from the same source, and RestActivityMapper uses the first. Neither maps back; both
 * throw.
 */
using Norvezo;
using Norvezo.Rest.TELRIREL.Mapper;
using Norvezo.Rest.TELRIREL.Model.Schedule;
using Norvezo.Util;
using System;

namespace BeldaDex.Infrastructure.Repositories.Rest.Mappers
{
    public class RestSpeakerMapper : IMapper<Speaker, RestSpeaker>
    {
        private int _eventId;
        public RestSpeakerMapper(int eventId)
        {
            _eventId = eventId;
        }
        public Speaker ToDomainEntity(RestSpeaker source)
        {
            if (source == null)
            {
                return null;
            }

            return new Speaker
            {
                Id = source.PanelistId,
                Description = source.Resume,
                Name = source.Name,
                ProfilePhotoString = string.IsNullOrEmpty(source.ImageURL)? string.Empty : App.BASE_IMAGE_URL + UrlUtil.FixUrl(source.ImageURL),
                Title = source.Title,
                EventId = _eventId,
                Job = source.Occupation
            };
        }

        public RestSpeaker ToRepositoryEntity(Speaker source)
        {
            throw new NotSupportedException();
        }
    }

    public class RestSpeakerListMapper : IMapper<Speaker, RestSpeaker>
    {
        private int _eventId;
        public RestSpeakerListMapper(int eventId)
        {
            _eventId = eventId;
        }
        public Speaker ToDomainEntity(RestSpeaker source)
        {
            if (source == null)
            {
                return null;
            }

            return new Speaker
            {
                Id = source.PanelistId,
                Description = source.Resume,
                Name = source.Name,
                ProfilePhotoString = string.IsNullOrEmpty(source.ImageURL) ? string.Empty :  App.BASE_IMAGE_URL + UrlUtil.FixUrl(source.ImageURL),
                Title = source.Title,
                EventId = _eventId,
                Job = source.Occupation
            };
        }

        public RestSpeaker ToRepositoryEntity(Speaker source)
        {
            throw new NotSupportedException();
        }
    }
}
