/*
 * Stored partner of an event, flagged as a sponsor, an exhibitor or both, with contact, location
 * and booth details. Only SponsorClassId is stored. The SponsorClass object is ignored by the
 * store and starts as a placeholder until it is replaced in memory. The Show* members report
 * whether an optional text field has any content.
 */
using Iridium.DB.Column;

namespace Norvezo.Model
{
    public class Partner
    {
        public Partner()
        {
            // The placeholder has Id and Position set to int.MaxValue and the description
            // "Nenhuma". If partners are ordered by class Position ascending, a partner with no
            // assigned class therefore comes after every real class.
            SponsorClass = new SponsorClass { Id = int.MaxValue, Position = int.MaxValue, Description = "Nenhuma" };
        }

        [PrimaryKey]
        public int Id { get; set; }
        public string Name { get; set; }
        public string QrCode { get; set; }
        public string Description { get; set; }
        public string LogoPictureUrl { get; set; }
        public string SiteUrl { get; set; }
        public string MapUrl { get; set; }
        public string Local { get; set; }
        public string Reference { get; set; }
        public string Phone { get; set; }
        public bool IsSponsor { get; set; }
        public bool IsExhibitor { get; set; }
        public bool CheckIn { get; set; }

        [Ignore]
        public SponsorClass SponsorClass { get; set; }

        public int? SponsorClassId { get; set; }
        public int EventId { get; set; }
        public string BoothId { get; set; }
        public int FontSize { get; set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Each Show* flag is false when its field is null or empty and true for any other text,
        /// including whitespace.
        /// </summary>
        public bool ShowBoothId => !string.IsNullOrEmpty(BoothId);
        public bool ShowLocal => !string.IsNullOrEmpty(Local);
        public bool ShowDescription => !string.IsNullOrEmpty(Description);
        public bool ShowWebsite => !string.IsNullOrEmpty(SiteUrl);
        public bool ShowPhone => !string.IsNullOrEmpty(Phone);
        public bool ShowReference => !string.IsNullOrEmpty(Reference);     
    }
}
