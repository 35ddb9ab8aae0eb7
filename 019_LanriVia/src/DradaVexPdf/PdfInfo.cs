using System;
using System.Xml.Serialization;

namespace DradaVexPdf
{
	/// <summary>
	/// Holds PDF metadata information obtained after the Pdf conversion process 
	/// </summary>
	public class PdfInfo
	{
		/// <summary>
		/// Every field starts null until the converter sets it; callers should expect null for
		/// metadata the PDF lacks.
		/// </summary>
		string _title;

		/// <summary>
		/// Gets the Pdf title
		/// </summary>
		public String Title
		{
			get { return _title; }
			set { _title = value; }
		}

		string _subject;

		/// <summary>
		/// Gets the Pdf subject
		/// </summary>
		public String Subject
		{
			get { return _subject; }
			set { _subject = value; }
		}

		string _keywords;

		/// <summary>
		/// Gets the Pdf keywords
		/// </summary>
		public String Keywords
		{
			get { return _keywords; }
			set { _keywords = value; }
		}

		string _author;

		/// <summary>
		/// Gets the Pdf author
		/// </summary>
		public String Author
		{
			get { return _author; }
			set { _author = value; }
		}

		string _creator;

		/// <summary>
		/// Gets the Pdf creator
		/// </summary>
		public String Creator
		{
			get { return _creator; }
			set { _creator = value; }
		}

		string _producer;

		/// <summary>
		/// Gets the Pdf producer
		/// </summary>
		public String Producer
		{
			get { return _producer; }
			set { _producer = value; }
		}

		/// <summary>
		/// Dates are kept as the raw strings read from the document, not parsed, so their format is
		/// whatever the source PDF holds.
		/// </summary>
		string _creationDate;

		/// <summary>
		/// Gets the Pdf creation date
		/// </summary>
		public String CreationDate
		{
			get { return _creationDate; }
			set { _creationDate = value; }
		}

		string _lastModificationDate;

		/// <summary>
		/// Gets the last Pdf modification date
		/// </summary>
		public String LastModificationDate
		{
			get { return _lastModificationDate; }
			set { _lastModificationDate = value; }
		}

		/// <summary>
		/// Stays 0 until set, so 0 can mean either an empty document or a count never filled in.
		/// </summary>
		int _pdfPageCount;

		/// <summary>
		/// Gets the Pdf page count
		/// </summary>
        public int PdfPageCount
		{
			get { return _pdfPageCount; }
			set { _pdfPageCount = value; }
		}
	}
}
