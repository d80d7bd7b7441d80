/*
 * Builds a domain Event from a REST event. Relative image paths become absolute URLs under
 * App.BASE_IMAGE_URL. Activities, banners, menu items and surveys are mapped with child mappers.
 * ToRepositoryEntity is not supported and throws.
 */
using System;
using Norvezo;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL.Mapper;
using Norvezo.Rest.TELRIREL.Model.Events;
using Norvezo.Rest.TELRIREL.Model.Schedule;
using Norvezo.Util;

namespace BeldaDex.Infrastructure.Repositories.Rest.Mappers
{
    public class RestEventMapper : IMapper<Event, RestEvent>
    {
        private RestActivityMapper m_activityMapper;
        private RestBannerMapper m_bannerMapper;
        private RestMenuItemMapper m_menuItemMapper;
        private RestSurveyMapper m_surveyMapper;
        public RestEventMapper()
        {
            this.m_bannerMapper = new RestBannerMapper();
            this.m_menuItemMapper = new RestMenuItemMapper();
            this.m_surveyMapper = new RestSurveyMapper();
        }

        public Event ToDomainEntity(RestEvent source)
        {
            if (source == null)
            {
                return null;
            }
            // The activity mapper is rebuilt for each event because its speakers must carry this
            // event's id.
            this.m_activityMapper = new RestActivityMapper(source.EventId);

            return new Event
            {
                Id = source.EventId,
                About = source.Desc,
                Name = source.Title,
                ParentId = source.EventParentId,
                LogoUriString = App.BASE_IMAGE_URL + UrlUtil.FixUrl(source.ImageURL),
                StartDate = source.BeginDate,
                EndDate = source.EndDate,
                FacebookEventId = source.FacebookEventId,
                HowGet = source.HowGet,
                Order = source.Order,
                Location = source.Local,
                SignUpUrl = source.SignupURL,
                MapURL = string.IsNullOrEmpty(source.MapURL) ? null : App.BASE_IMAGE_URL + source.MapURL,
                SponsorsImageUrl = App.BASE_IMAGE_URL + UrlUtil.FixUrl(source.ImageURL),
                Activities = MapperHelper.ToDomainEntities<ScheduleItem, RestActivity>(source.Activities, m_activityMapper),
                Banners = MapperHelper.ToDomainEntities<Banner, RestBanner>(source.Banners, m_bannerMapper),
                MenuItems = MapperHelper.ToDomainEntities<MenuItem, RestMenuItem>(source.MenuItems, m_menuItemMapper),
                Surveys = MapperHelper.ToDomainEntities<Survey, RestSurvey>(source.Surveys, m_surveyMapper),
                ImageUrl = string.IsNullOrEmpty(source.Photo2URL) ? null :App.BASE_IMAGE_URL + UrlUtil.FixUrl(source.Photo2URL),
                Splash1 = string.IsNullOrEmpty(source.ImageURL) ? null : App.BASE_IMAGE_URL + UrlUtil.FixUrl(source.ImageURL),
                Splash2 = string.IsNullOrEmpty(source.Splash2URL) ? null : App.BASE_IMAGE_URL + UrlUtil.FixUrl(source.Splash2URL),
                RegistrationUrlString = source.SignupURL,
                ShowDownloads = source.ViewMaterials,
                ShowParticipants = source.ViewParticipants

            };
        }

        public RestEvent ToRepositoryEntity(Event source)
        {
            throw new NotSupportedException();
        }
    }
}
