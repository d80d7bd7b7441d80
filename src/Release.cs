/*
 * Schedule entry mapped to the SQLite table named Speaker. Beside the stored fields it derives
 * display strings from ScheduleDate. These strings are a Portuguese long date, a time, a date-time
 * using App formats, and a mediator line. The derived properties are marked Ignore, so they are
 * not stored as columns.
 */
using System;
using System.Text;
using Norvezo;
using SQLite;

namespace Norvezo
{
	[Table("Speaker")]
	public class Release
	{
		[PrimaryKey]
		public string Id { get; set; }
		public string ScheduleId { get; set; }
		public DateTime ScheduleDate { get; set; }		
		[Ignore]
		public string ScheduleDateString
		{
			get{
				// The day is appended as a plain integer, unpadded. Day 5 of month 3 gives "5 de
				// Março de " followed by the year.
				var result = new StringBuilder();
				result.Append(this.ScheduleDate.Day);
				result.Append(" de ");
				switch(ScheduleDate.Month){
				case 1 : result.Append("Janeiro"); break;
				case 2 : result.Append("Fevereiro"); break;
				case 3 : result.Append("Março"); break;
				case 4 : result.Append("Abril"); break;
				case 5 : result.Append("Maio"); break;
				case 6 : result.Append("Junho"); break;
				case 7 : result.Append("Julho"); break;
				case 8 : result.Append("Agosto"); break;
				case 9 : result.Append("Setembro"); break;
				case 10 : result.Append("Outubro"); break;
				case 11 : result.Append("Novembro"); break;
				case 12 : result.Append("Dezembro");break;
				}
				result.Append(" de ");
				result.Append(ScheduleDate.Year);
				return result.ToString();
			}
		}
		[Ignore]
		public string ScheduleTimeString
		{
			get{
				return ScheduleDate.ToString(App.FORMAT_TIME);
			}
		}
		[Ignore]
		public string ScheduleDateTimeString
		{
			get{
				return ScheduleDate.ToString(App.FORMAT_DATETIME_STRING);
			}
		}
		
		public string Mediator { get; set; }
		public string MediatorRole { get; set; }
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public string Description { get; set; }		
		public string ReleaseImage { get; set; }		
		public string Info { 
			get {
				// A null, empty or whitespace Mediator yields an empty string; otherwise
				// "Mediador:" directly followed by the name, with no space.
				if(!String.IsNullOrWhiteSpace(Mediator)){
					return string.Format("Mediador:{0}", Mediator);
				}else
					return "";
			}
		}
	}
}
