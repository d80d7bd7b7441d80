/*
 * Converts a REST partner into a domain Partner. It turns integer flags into booleans and builds
 * the logo URL. For sponsors, it nests a SponsorClass built through its own SponsorClassMapper.
 * Mapping back throws NotImplementedException.
 */
using System;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL.Model.Partners;
using Norvezo.Util;

namespace Norvezo.Rest.TELRIREL.Mapper
{
    public class RestPartnerMapper : IMapper<Partner, RestPartner>
    {
        private readonly SponsorClassMapper m_sponsorClassMapper;

        public RestPartnerMapper()
        {
            m_sponsorClassMapper = new SponsorClassMapper();
        }

        public Partner ToDomainEntity(RestPartner source)
        {
            if(source == null){ return null; }

            // IsExhibitor, IsSponsor and CheckIn are true only when the source value is exactly 1,
            // so 0, 2 or any other value gives false. An empty ImageUrl gives an empty logo URL.
            // Otherwise backslashes become slashes and the result is appended to the base image
            // URL: img\a.png becomes {base}img/a.png.
            var partner = new Partner
            {
                Id = source.PartnerId,
                EventId = source.EventId,
                Description = source.Description,
                IsExhibitor = source.IsExhibitor == 1,
                IsSponsor = source.IsSponsor == 1,
                Local = source.Local,
                LogoPictureUrl =  string.IsNullOrEmpty(source.ImageUrl) ? string.Empty : App.BASE_IMAGE_URL + UrlUtil.FixUrl(source.ImageUrl),
                Name = source.Name,
                QrCode = source.Qrcode,
                SiteUrl = source.Site,
                MapUrl = source.MapUrl,
                BoothId = source.BoothId,
                CheckIn = source.CheckIn == 1,
                SponsorClassId = source.SponsorClassId,
                Reference =  source.Reference,
                Phone = source.Phone
            };

            // SponsorClass is filled only for sponsors that have a class id. The REST record
            // carries class description and position as flat fields, so they are repacked into a
            // RestSponsorClass before mapping. In every other case SponsorClass stays unset, while
            // SponsorClassId is still copied.
            if (partner.IsSponsor)
            {
                if (source.SponsorClassId != null)
                {
                    partner.SponsorClass = m_sponsorClassMapper.ToDomainEntity(new RestSponsorClass
                    {
                        SponsorClassId = source.SponsorClassId.Value,
                        Desc = source.Desc,
                        Position = source.Position
                    });
                }
            }
            return partner;
        }

        public RestPartner ToRepositoryEntity(Partner source)
        {
            throw new NotImplementedException();
        }
    }
}
