using System;

namespace DradaVexPdf
{
	/// <summary>
	/// PDF Document Properties
	/// </summary>
	public class PdfProperties
	{
		#region Members
        private System.DateTime creationDate = System.DateTime.MinValue;
		private string author = null;
		private string keywords = null;
		private string subject = null;
		private string title = null;
		#endregion


		#region Constructor

		/// <summary>
		/// Default constructor
		/// </summary>
		public PdfProperties()
		{
		}

		#endregion


		#region Properties

		/// <summary>
		/// Gets or sets the name of document author
		/// </summary>
		public string Author
		{
			get { return author; }
			set { author = value; }
		}


		/// <summary>
		/// Gets or sets the date of document creation
		/// </summary>
		public DateTime CreationDate
		{
			get { return creationDate; }
			set { creationDate = value; }
		}


		/// <summary>
		/// Gets or sets the keywords of document
		/// </summary>
		public string Keywords
		{
			get { return keywords; }
			set { keywords = value; }
		}


		/// <summary>
		/// Gets or sets the subject of document
		/// </summary>
		public string Subject
		{
			get { return subject; }
			set { subject = value; }
		}


		/// <summary>
		/// Gets or sets the title of document
		/// </summary>
		public string Title
		{
			get { return title; }
			set { title = value; }
		}

		#endregion

	}
}
