/*
 * Converts a REST activity into a schedule item, mapping its panelists and surveys with child
 * mappers; the reverse direction throws. The event id given at construction goes to the speaker
 * mapper, so each speaker carries it. FavoriteToRepositoryEntity wraps a flag in a
 * FavoriteRequest.
 */
using Norvezo;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL.Mapper;
using Norvezo.Rest.TELRIREL.Model.Events;
using Norvezo.Rest.TELRIREL.Model.Schedule;
using Plugin.DeviceInfo;
using System;

namespace BeldaDex.Infrastructure.Repositories.Rest.Mappers
{
    public class RestActivityMapper : IMapper<ScheduleItem, RestActivity>
    {
        private RestSpeakerMapper m_speakerMapper;
        private RestSurveyMapper m_surveyMapper;

        public RestActivityMapper(int _eventId)
        {
            this.m_speakerMapper = new RestSpeakerMapper(_eventId);
            this.m_surveyMapper = new RestSurveyMapper();
        }

        public ScheduleItem ToDomainEntity(RestActivity source)
        {
            if (source == null)
            {
                return null;
            }

            return new ScheduleItem
            {
                ScheduleDate = source.Date.AddHours(-3),
                Description = source.Description,
                EventObjectId = source.EventId,
                Id = source.ActivityId,
                IsFavorite = source.Favorited > 0,
                Local = source.Local,
                Speakers = MapperHelper.ToDomainEntities<Speaker, RestSpeaker>(source.Panelists, this.m_speakerMapper),
                Surveys = MapperHelper.ToDomainEntities<Survey, RestSurvey>(source.Surveys, this.m_surveyMapper),
                Title = source.Title,
                Type = source.Type,
                Vestment = source.Vestment,
                Title1 = source.Title1,
                Message1 = source.Message1,
                Title2 = source.Title2,
                Message2 = source.Message2,
                Title3 = source.Title3,
                Message3 = source.Message3,
                DisplayTime = source.DisplayTime
            };
        }

        public RestActivity ToRepositoryEntity(ScheduleItem source)
        {
            throw new NotSupportedException();
        }

        public FavoriteRequest FavoriteToRepositoryEntity(bool isFavorite)
        {
            return new FavoriteRequest
            {
                Favorited = isFavorite
            };
        }
    }
}
