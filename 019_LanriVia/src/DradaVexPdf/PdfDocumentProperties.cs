using System;
using DradaVexPdf;

namespace DradaVexPdf
{
	/// <summary>
	/// <para>The class provides access to pdf document properties like Author, Creation Date, Keywords</para>
	/// <para>Example of use of PdfDocumentProperties class:</para>
	/// <code>
	/// pdfDocument.DocumentProperties.Title = "HTML to PDF document";
	/// pdfDocument.DocumentProperties.Subject = "HTML to PDF document";
	/// pdfDocument.DocumentProperties.Keywords = "HTML;PDF;DradaVexPdf";
	/// </code>
	/// </summary>
	public class PdfDocumentProperties
	{
		PdfDocument pdfDocument;

		internal PdfDocumentProperties(PdfDocument pdfDocument)
		{
			if (pdfDocument == null)
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("{(|~廸⁒摀楡⁳捯來敭瑮", 8));

			this.pdfDocument = pdfDocument;
		}

		/// <summary>
		/// <para>The Author string is an optional document property.</para>
		/// </summary>
		public string Author
		{
			get
			{
				return pdfDocument.nativeDocument.CurrentElement().GetAuthor();
			}

			set
			{
				pdfDocument.nativeDocument.CurrentElement().SetAuthor(value);
			}
		}

		/// <summary>
		/// <para>The CreationDate date is an optional document property.</para>
		/// </summary>
		public DateTime CreationDate
		{
			get
			{
				return pdfDocument.nativeDocument.CurrentElement().GetCreationDate();
			}

			set
			{
				pdfDocument.nativeDocument.CurrentElement().SetCreationDate(value);
			}
		}

		/// <summary>
		/// <para>The keywords string is an optional document property.</para>
		/// </summary>
		public string Keywords
		{
			get
			{
				return pdfDocument.nativeDocument.CurrentElement().GetKeywords();
			}

			set
			{
				pdfDocument.nativeDocument.CurrentElement().SetKeywords(value);
			}
		}

		/// <summary>
		/// <para>The Subject string is an optional document property.</para>
		/// </summary>
		public string Subject
		{
			get
			{
				return pdfDocument.nativeDocument.CurrentElement().GetSubject();
			}

			set
			{
				pdfDocument.nativeDocument.CurrentElement().SetSubject(value);	
			}
		}

		/// <summary>
		/// <para>The Producer string is a read-only document property.</para>
		/// </summary>
		public string Producer
		{
			get
			{
				return pdfDocument.nativeDocument.CurrentElement().GetProducer();
			}
		}

		/// <summary>
		/// <para>The Title string is an optional document property.</para>
		/// </summary>
		public string Title
		{
			get
			{
				return pdfDocument.nativeDocument.CurrentElement().GetTitle();
			}

			set
			{
				pdfDocument.nativeDocument.CurrentElement().SetTitle(value);
			}
		}

	}
}
