/*
 * Maps a REST survey to a domain Survey and normalises its URL. Mapping back throws
 * NotImplementedException.
 */
using System;
using Norvezo.Rest.TELRIREL.Model.Events;
using Norvezo.Util;

namespace Norvezo.Rest.TELRIREL.Mapper
{
    public class RestSurveyMapper : IMapper<Survey, RestSurvey>
    {
        public Survey ToDomainEntity(RestSurvey source)
        {
            if (source == null) { return null; }
            // The URL has backslashes turned into slashes but gets no base URL prefix. A null or
            // empty URL becomes an empty string.
            return new Survey
            {
                Id = source.SurveyId,
                EventId = source.EventId,
                ActivityId = source.ActivityId,
                Url = string.IsNullOrEmpty(source.Url) ? string.Empty : UrlUtil.FixUrl(source.Url),
                Title = source.Title
            };
        }

        public RestSurvey ToRepositoryEntity(Survey source)
        {
            throw new NotImplementedException();
        }
    }
}
