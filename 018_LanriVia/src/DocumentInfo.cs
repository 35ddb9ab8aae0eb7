using System;

namespace LanriVia
{
	internal class DocumentInfo
	{
		
		public string Title
		{
			get
			{
				return this.title;
			}
		}

		
		public DateTime Created
		{
			get
			{
				return this.created;
			}
		}

		
		public string Author
		{
			get
			{
				return this.author;
			}
		}

		
		public string Subject
		{
			get
			{
				return this.subject;
			}
		}

		
		public string Keywords
		{
			get
			{
				return this.keywords;
			}
		}

		
		private DateTime created = DateTime.MinValue;

		
		private string title;

		private string author;

		private string subject;

		private string keywords;
	}
}
