/*
 * Converts a RestBanner into the domain Banner by copying the ids and name and building the image
 * URL from a base URL. Conversion runs in one direction only.
 */
using Norvezo.Model;
using Norvezo.Rest.TELRIREL.Model.Events;
using Norvezo.Util;

namespace Norvezo.Rest.TELRIREL.Mapper
{
    public class RestBannerMapper : IMapper<Banner, RestBanner>
    {
        public Banner ToDomainEntity(RestBanner source) {
            // A null source gives a null Banner rather than an exception.
            if (source == null) {
                return null;
            }

            // A null or empty ImageURL becomes string.Empty rather than the bare base URL.
            // Otherwise App.BASE_IMAGE_URL is prepended to the result of UrlUtil.FixUrl.
            return new Banner {
                EventId = source.EventId,
                Id = source.BannerId,
                ImageUrl =
                    string.IsNullOrEmpty(source.ImageURL)
                        ? string.Empty
                        : App.BASE_IMAGE_URL + UrlUtil.FixUrl(source.ImageURL),
                Name = source.Name
            };
        }

        public RestBanner ToRepositoryEntity(Banner source) {
            // Mapping back to RestBanner is not supported, so every call throws.
            throw new System.NotSupportedException();
        }
    }
}
