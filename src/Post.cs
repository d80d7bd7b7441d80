/*
 * SQLite row for the Post table, with read-only helpers that derive a short message, a formatted
 * date and an image flag.
 */
using System;
using SQLite;

namespace Norvezo
{
	[Table("Post")]
	public class Post
	{
		string _Message;
		public string Message
		{
			get
			{
				// Null is read back as an empty string, so ShortMessage and other readers never
				// see null.
				return _Message ?? "";
			}
			set
			{
				_Message = value;
			}
		}
		public string ShortMessage
		{
			get
			{
				// A 250-character message gives its first 200 characters plus "...", 203 in all;
				// exactly 200 comes back whole.
				if (Message.Length <= 200) return Message;
				else
					return Message.Substring(0, 200) + "...";
			}
		}
		public DateTime Date { get; set; }
		public string DateFormatted
		{
			get
			{
				return Date.ToString(App.FORMAT_DATETIME_STRING);
			}
		}
		public string Id { get; set; }
		public string ImagePath { get; set; }
		public bool IsImage
		{
			get
			{
				return !String.IsNullOrEmpty(ImagePath);
			}
		}

		public string Link { get; set; }
	}
}
