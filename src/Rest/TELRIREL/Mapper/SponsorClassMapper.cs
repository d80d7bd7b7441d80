/*
 * Maps a REST sponsor class to a domain SponsorClass. RestPartnerMapper calls it with a
 * RestSponsorClass assembled from partner fields. Mapping back throws NotImplementedException.
 */
using System;
using Norvezo.Model;
using Norvezo.Rest.TELRIREL.Model.Partners;

namespace Norvezo.Rest.TELRIREL.Mapper
{
    public class SponsorClassMapper : IMapper<SponsorClass, RestSponsorClass>
    {
        public SponsorClass ToDomainEntity(RestSponsorClass source)
        {
            if (source == null) { return null; }
            return new SponsorClass
            {
                Id = source.SponsorClassId,
                Description = source.Desc,
                Position = source.Position
            };
        }

        public RestSponsorClass ToRepositoryEntity(SponsorClass source)
        {
            throw new NotImplementedException();
        }
    }
}
