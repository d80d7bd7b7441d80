/*
 * Describes an event as stored by Iridium.DB, together with [Ignore] members held only in memory:
 * the schedule, activities, banners, menu items and surveys. Several members format stored values
 * for display. These are a Portuguese from-to date string, an HTML wrapper around About, and a
 * Website that always starts with http when it is not empty. Activities and Banners create an
 * empty list on first read, so callers can add to them without a null check.
 */
using Norvezo.Services;
using Iridium.DB.Column;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace Norvezo.Model
{
    public class Event
    {
        [PrimaryKey]
        public int Id { get; set; }
        public int? ParentId { get; set; }
        public string Name { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string MapURL { get; set; }

        [Ignore]
        public string StartToEndString { get
            {
                // Both dates use App.FORMAT_DATE, and the Portuguese words frame them as a range
                // from start to end.
                return string.Format("De {0} até {1}", StartDate.ToString(App.FORMAT_DATE), EndDate.ToString(App.FORMAT_DATE));
            }
        }

        public bool Status { get; set; }
        public string About { get; set; }

        [Ignore]
        public string AboutFormatted { get
            {
                StringBuilder sb = new StringBuilder();
                // About is appended as is, so any markup it holds is rendered as HTML. A null
                // About appends nothing and leaves an empty styled div.
                sb.Append("<html><body><div style=\"font-family: sans-serif; text-align: justify; text-justify: inter-word;\">");
                sb.Append(this.About);
                sb.Append("</div></body></html>");
                return sb.ToString();
            }
        }

        [Ignore]
        public List<ScheduleItem> Schedule { get; set; }

        public string Email { get; set; }

        private string website;
        public string Website
        {
            get
            {
                if (string.IsNullOrEmpty(website) || website.StartsWith("http"))
                {
                    return website;
                }
                return "http://" + website;
            }
            set
            {
                // The raw value is kept, and the prefix is added only when the value is read.
                website = value;
            }
        }
        public string LogoUriString { get; set; }       
        public string SurveyUrlString { get; set; }
        public string LiveUrlString { get; set; }
        public string CrowdfundingUrlString { get; set; }
        public string RegistrationUrlString { get; set; }
        public string FacebookEventId { get; set; }
        public string SponsorsImageUrl { get; internal set; }

        private IList<ScheduleItem> _activities;
        [Ignore]
        public IList<ScheduleItem> Activities {
            get
            {
                // Lazily creates and keeps an empty list, so this getter never returns null.
                // Assigning null makes the next read create a fresh list.
                return _activities ?? (_activities = new List<ScheduleItem>());
            }
            set
            {
                _activities = value;
            }
        }

        private IList<Banner> _banners;
        [Ignore]
        public IList<Banner> Banners
        {
            get
            {
                return _banners ?? (_banners = new List<Banner>());
            }
            set
            {
                _banners = value;
            }
        }

        public override string ToString()
        {
            return Name;
        }

        public int Order { get; set; }
        public string ImageUrl { get; set; }
        public string Splash1 { get; set; }
        public string Splash2 { get; set; }
        public bool ShowParticipants { get; set; }
        public bool ShowDownloads { get; set; }
        /// <summary>
        /// Unlike Activities and Banners, MenuItems, Schedule and Surveys have no lazy default and
        /// stay null until assigned.
        /// </summary>
        [Ignore]
        public IList<MenuItem> MenuItems { get; set; }
        public string HowGet { get; set; }
        public string Location { get; set; }
        public string SignUpUrl { get; set; }

        [Ignore]
        public IList<Survey> Surveys { get; set; }
    }
}
