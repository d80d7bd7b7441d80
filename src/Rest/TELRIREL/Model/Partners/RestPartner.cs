/*
 * Defines the REST shapes for an event partner and for a sponsor class. RestPartner can refer to a
 * class through SponsorClassId, and both types carry a nullable Position.
 */
namespace Norvezo.Rest.TELRIREL.Model.Partners
{
    public class RestPartner
    {
        public int PartnerId { get; set; }
        public int EventId { get; set; }
        public string Name { get; set; }
        public string Qrcode { get; set; }
        public string Description { get; set; }
        public string ImageUrl { get; set; }
        public string Site { get; set; }
        public string MapUrl { get; set; }
        public string Local { get; set; }
        /// <summary>
        /// IsSponsor, IsExhibitor and CheckIn are ints, not bools, so callers read them as numbers.
        /// </summary>
        public int IsSponsor { get; set; }
        public int IsExhibitor { get; set; }
        public int CheckIn { get; set; }
        /// <summary>
        /// Nullable, so a partner can have no sponsor class. The name matches
        /// RestSponsorClass.SponsorClassId, but nothing here enforces that link.
        /// </summary>
        public int? SponsorClassId { get; set; }
        public int? Position { get; set; }
        public string Desc { get; set; }
        public string BoothId { get; set; }
        public string Reference { get; set; }
        public string Phone { get; set; }
    }


    /// <summary>
    /// Holds one sponsor class with an int SponsorClass value, an optional position and a
    /// description.
    /// </summary>
    public class RestSponsorClass {
        public int SponsorClassId { get; set; }
        public int? Position { get; set; }
        public int SponsorClass { get; set; }
        public string Desc { get; set; }
    }
}
