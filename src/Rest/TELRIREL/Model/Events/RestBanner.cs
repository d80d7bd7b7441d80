/*
 * Carries a banner's raw fields. RestBannerMapper turns it into a Banner and builds the full image
 * URL from ImageURL.
 */
namespace Norvezo.Rest.TELRIREL.Model.Events
{
    public class RestBanner
    {
        public int BannerId { get; set; }
        public int EventId { get; set; }
        public string Name { get; set; }
        public string ImageURL { get; set; }
    }
}
