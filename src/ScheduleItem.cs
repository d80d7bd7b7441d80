/*
 * Holds one schedule entry, either a lecture or an activity, as a row stored through Iridium, plus
 * many [Ignore] properties computed for display. The stored dates feed Portuguese date, time and
 * range text. Speakers, Surveys, Mediator and the optional text fields feed counts, summaries and
 * Has flags. Speakers, Surveys, Release, IsOn and EventTitle are not loaded with the row, so other
 * code fills them. Within this class only IsFavorite calls the change-notification helpers.
 */
using System;
using System.Text;
using System.Collections.Generic;

using System.Runtime.CompilerServices;
using Iridium.DB;
using Norvezo.Model;

namespace Norvezo
{
    public class ScheduleItem : BaseModel
    {
        [PrimaryKey]
        public int Id { get; set; }

        /// <summary>
        /// Speakers and Surveys start as empty lists, so SpeakersTotalString, HasSpeakers and
        /// ShowSurveys see a count of zero rather than null on a new object.
        /// </summary>
        public ScheduleItem()
        {
            Speakers = new List<Speaker>();
            Surveys = new List<Survey>();
            IsUserInserted = false;
        }

        public int EventObjectId { get; set; }

        /// <summary>
        /// True = Palestra - False = Atividade
        /// </summary>
        /// <value>The is lecture.</value>
        public bool IsLecture { get; set; }

        /// <summary>
        /// This is the backing field for ScheduleDate; it sits above FavoriteImage but belongs to
        /// the property below that one.
        /// </summary>
        DateTime _scheduleDate;
        /// <summary>
        /// The image name depends only on IsFavorite, and the IsFavorite setter announces a change
        /// for this property.
        /// </summary>
        [Ignore]
        public string FavoriteImage
        {
            get
            {
                if (!IsFavorite)
                {
                    return "ic_bookmark_off";
                }
                return "ic_bookmark_on";
            }
        }

        /// <summary>
        /// This setter raises no change notification for the date or for any of the strings derived
        /// from it.
        /// </summary>
        public DateTime ScheduleDate
        {
            get => _scheduleDate;
            set => _scheduleDate = value;
        }

        DateTime _scheduleDateFinish;
        public DateTime ScheduleDateFinish
        {
            get => _scheduleDateFinish;
            set => _scheduleDateFinish = value;
        }

        /// <summary>
        /// Builds a Portuguese long date from the day, the month name and the year, joined by " de
        /// ". A date on day 5 of month 3 gives "5 de Março de " followed by the year. The day is
        /// not zero-padded, and DateTime months are 1 to 12, so a month name is always appended.
        /// </summary>
        [Ignore]
        public string ScheduleDateString
        {
            get
            {
                StringBuilder dt = new StringBuilder();
                dt.Append(ScheduleDate.Day);
                dt.Append(" de ");
                switch (ScheduleDate.Month)
                {
                    case 1:
                        dt.Append("Janeiro");
                        break;
                    case 2:
                        dt.Append("Fevereiro");
                        break;
                    case 3:
                        dt.Append("Março");
                        break;
                    case 4:
                        dt.Append("Abril");
                        break;
                    case 5:
                        dt.Append("Maio");
                        break;
                    case 6:
                        dt.Append("Junho");
                        break;
                    case 7:
                        dt.Append("Julho");
                        break;
                    case 8:
                        dt.Append("Agosto");
                        break;
                    case 9:
                        dt.Append("Setembro");
                        break;
                    case 10:
                        dt.Append("Outubro");
                        break;
                    case 11:
                        dt.Append("Novembro");
                        break;
                    case 12:
                        dt.Append("Dezembro");
                        break;
                }
                dt.Append(" de ");
                dt.Append(ScheduleDate.Year);
                return dt.ToString();
            }

        }

        [Ignore]
        public string ScheduleTimeString
        {
            get
            {
                // The text depends on App.FORMAT_TIME, defined outside this class, and on the
                // current culture.
                return ScheduleDate.ToString(App.FORMAT_TIME);
            }
        }

        [Ignore]
        public string ScheduleDateTimeString
        {
            get
            {
                // The month text here follows App.FORMAT_DATETIME_STRING and the current culture,
                // not the hand-built names of ScheduleDateString.
                return ScheduleDate.ToString(App.FORMAT_DATETIME_STRING);
            }
        }


        /// <summary>
        /// Built the same way as ScheduleDateString but from ScheduleDateFinish, so a change to the
        /// month names or the layout has to be made in both. An unset finish date,
        /// default(DateTime), yields "1 de Janeiro de 1".
        /// </summary>
        [Ignore]
        public string ScheduleDateFinishString
        {
            get
            {
                StringBuilder dt = new StringBuilder();
                dt.Append(ScheduleDateFinish.Day);
                dt.Append(" de ");
                switch (ScheduleDateFinish.Month)
                {
                    case 1:
                        dt.Append("Janeiro");
                        break;
                    case 2:
                        dt.Append("Fevereiro");
                        break;
                    case 3:
                        dt.Append("Março");
                        break;
                    case 4:
                        dt.Append("Abril");
                        break;
                    case 5:
                        dt.Append("Maio");
                        break;
                    case 6:
                        dt.Append("Junho");
                        break;
                    case 7:
                        dt.Append("Julho");
                        break;
                    case 8:
                        dt.Append("Agosto");
                        break;
                    case 9:
                        dt.Append("Setembro");
                        break;
                    case 10:
                        dt.Append("Outubro");
                        break;
                    case 11:
                        dt.Append("Novembro");
                        break;
                    case 12:
                        dt.Append("Dezembro");
                        break;
                }

                dt.Append(" de ");
                dt.Append(ScheduleDateFinish.Year);
                return dt.ToString();
            }

        }

        [Ignore]
        public string ScheduleTimeFinishString
        {
            get
            {
                return ScheduleDateFinish.ToString(App.FORMAT_TIME);
            }
        }

        /// <summary>
        /// Not stored with the row. Info, HasSpeakers and SpeakersTotalString read this list, and
        /// each of them checks it for null, since the setter accepts null.
        /// </summary>
        [Ignore]
        public IList<Speaker> Speakers { get; set; }

        /// <summary>
        /// The singular form is used only for exactly one speaker. Any other count, zero included,
        /// takes the plural, so an empty list gives "0 Palestrantes", while a null list gives an
        /// empty string.
        /// </summary>
        [Ignore]
        public string SpeakersTotalString
        {
            get
            {
                if (Speakers != null)
                {
                    if (Speakers.Count == 1)
                    {
                        return "1 Palestrante";
                    }
                    else
                    {
                        return string.Format("{0} Palestrantes", Speakers.Count);
                    }
                }
                return "";
            }

        }

        [Ignore]
        public IList<Survey> Surveys { get; set; }

        public string Mediator { get; set; }
        public string MediatorRole { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Description { get; set; }
        public bool IsUserInserted { get; set; }

        [Ignore]
        public string ScheduleStartToEndString
        {
            get
            {
                // The range form, e.g. "Das 09:00 às 10:30", only when a finish time is set.
                if (ScheduleTimeString != null &&
                    ScheduleDateFinish != default(DateTime))
                {
                    return string.Format("Das {0} às {1}", ScheduleTimeString,
                                         ScheduleTimeFinishString);
                }
                else
                {
                    return ScheduleTimeString;
                }
            }
        }

        public bool IsNotificationEnabled { get; set; }

        /// <summary>
        /// Returns Title as it is, so the result is null when no title is set.
        /// </summary>
        public override string ToString()
        {
            return Title;
        }

        [Ignore]
        public string Info
        {
            get
            {
                if (IsLecture)
                {
                    StringBuilder sb = new StringBuilder();
                    // Whitespace-only mediator names are left out, which matches HasMediator.
                    if (!string.IsNullOrWhiteSpace(Mediator))
                    {
                        sb.Append("Mediador:");
                        sb.Append(Mediator);
                        sb.Append("\n");
                    }
                    if (Speakers != null && Speakers.Count > 0)
                    {
                        sb.Append("Palestrantes: ");
                        // Each name is followed by a comma; a null Name appends nothing but still
                        // adds its comma.
                        foreach (var item in Speakers)
                        {
                            sb.Append(item.Name);
                            sb.Append(",");
                        }
                    }

                    var buf = sb.ToString();
                    if (buf.Length > 0)
                    {
                        // Drops the last character: the comma after the last speaker, or the
                        // newline after the mediator when there are no speakers. With mediator M
                        // and speakers A and B, the result is "Mediador:M\nPalestrantes: A,B".
                        return buf.Substring(0, buf.Length - 1);
                    }
                    return "";
                }
                else
                {
                    return "";
                }
            }
        }

        [Ignore]
        public Release Release { get; set; }

        /// <summary>
        /// Like Info, this uses IsNullOrWhiteSpace. The other Has flags use IsNullOrEmpty, so
        /// whitespace-only text counts as present for them.
        /// </summary>
        [Ignore]
        public bool HasMediator
        {
            get
            {
                return !string.IsNullOrWhiteSpace(Mediator);
            }
        }

        [Ignore]
        public bool HasSpeakers
        {
            get
            {
                return Speakers != null && Speakers.Count > 0;
            }
        }

        bool _isFavorite;
        /// <summary>
        /// SetProperty comes from BaseModel. FavoriteImage has no setter of its own and is derived
        /// from this field, so OnPropertyChanged is called for it after every set, even when the
        /// value is unchanged.
        /// </summary>
        public bool IsFavorite
        {
            get => _isFavorite;
            set
            {
                SetProperty(ref _isFavorite, value);
                OnPropertyChanged("FavoriteImage");
            }
        }

        /// <summary>
        /// Local, Type and Vestment are stored text, and each has a Has flag that is false for null
        /// or empty.
        /// </summary>
        public string Local { get; set; }
        public string Type { get; set; }
        public string Vestment { get; set; }

        /// <summary>
        /// Title1 to Title3 pair with Message1 to Message3 by number. Each HasTitle flag is true
        /// when either member of its pair has text, so a message with no title still counts.
        /// </summary>
        public string Title1 { get; set; }
        public string Title2 { get; set; }
        public string Title3 { get; set; }

        public string Message1 { get; set; }
        public string Message2 { get; set; }
        public string Message3 { get; set; }

        /// <summary>
        /// True only when surveys are attached and the start time has been reached by local
        /// DateTime.Now, so the surveys of a future item stay hidden until ScheduleDate.
        /// </summary>
        public bool ShowSurveys
        {
            get
            {
                return Surveys != null && Surveys.Count > 0 && ScheduleDate <= DateTime.Now;
            }
        }

        [Ignore]
        public bool HasDescription
        {
            get
            {
                return !string.IsNullOrEmpty(Description);
            }
        }

        [Ignore]
        public bool HasLocal
        {
            get
            {
                return !string.IsNullOrEmpty(Local);
            }
        }

        [Ignore]
        public bool HasType
        {
            get
            {
                return !string.IsNullOrEmpty(Type);
            }
        }

        [Ignore]
        public bool HasVestment
        {
            get
            {
                return !string.IsNullOrEmpty(Vestment);
            }
        }

        [Ignore]
        public bool HasTitle1
        {
            get
            {
                return !string.IsNullOrEmpty(Title1) || !string.IsNullOrEmpty(Message1);
            }
        }

        [Ignore]
        public bool HasTitle2
        {
            get
            {
                return !string.IsNullOrEmpty(Title2) || !string.IsNullOrEmpty(Message2);
            }
        }

        [Ignore]
        public bool HasTitle3
        {
            get
            {
                return !string.IsNullOrEmpty(Title3) || !string.IsNullOrEmpty(Message3);
            }
        }

        /// <summary>
        /// Nullable so that an unset value differs from false. DisplayTimeNS reads null as true, so
        /// only an explicit false hides the time.
        /// </summary>
        public bool? DisplayTime { get; set; }

        [Ignore]
        public bool DisplayTimeNS
        {
            get { return DisplayTime ?? true; }
        }

        /// <summary>
        /// IsOn is checked first, so a flagged item keeps the first color even after it has
        /// started. Otherwise a start before local DateTime.Now gives the second color and a later
        /// start gives the third. Only the start time is compared, so an unflagged item that is
        /// still running already takes the past color.
        /// </summary>
        [Ignore]
        public string TextColor
        {
            get
            {
                if (IsOn)
                {
                    return "#2fb566";
                }
                else if (ScheduleDate < DateTime.Now)
                {
                    return "#d0d6d9";
                }
                else
                {
                    return "#485259";
                }
            }
        }

        /// <summary>
        /// The default branch is reached only for values outside the seven defined days, and it
        /// gives an empty name.
        /// </summary>
        private string PtBrWeekDay(DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday: return "Segunda";
                case DayOfWeek.Tuesday: return "Terça";
                case DayOfWeek.Wednesday: return "Quarta";
                case DayOfWeek.Thursday: return "Quinta";
                case DayOfWeek.Friday: return "Sexta";
                case DayOfWeek.Saturday: return "Sábado";
                case DayOfWeek.Sunday: return "Domingo";
                default: return "";
            }
        }

        /// <summary>
        /// Cotains the week day by plain text
        /// </summary>
        /// <value>The week day.</value>
        [Ignore]
        public string WeekDay
        {
            // Joins the Portuguese weekday with the unpadded day of the month, so a Friday on day
            // 7 gives "Sexta, 7".
            get
            {
                var dayofWeek = PtBrWeekDay(ScheduleDate.DayOfWeek);
                return $"{dayofWeek}, {ScheduleDate.Day}";
            }
        }

        /// <summary>
        /// Not stored and not set in this class; TextColor reads it.
        /// </summary>
        [Ignore]
        public bool IsOn { get; set; }

        [Ignore]
        public string EventTitle { get; set; }
    }
}
