using System.Text;
using System.IO;

namespace DradaVexPdf
{
	public partial class PdfTextExtract
	{
		public static char PageBreakChar;

		private string m_userPassword;

		private string m_ownerPassword;

		private bool m_addPageBreaks;

		private PdfTextExtractMode m_extractMode;

		private string m_serialNumber;

		private string m_rdaFilePath;

		private LanriVia.DocumentInfo m_builder;

		private PdfInfo m_pdfInfo;

		private int m_maxRunTime = 7200;

		static PdfTextExtract()
		{
			PdfTextExtract.PageBreakChar = '\f';
		}

		public PdfTextExtract()
		{
			this.m_builder = new LanriVia.DocumentInfo();
			this.m_pdfInfo = new PdfInfo();
		}

		public int MaxRunTime
		{
			get
			{
				return this.m_maxRunTime;
			}
			set
			{
				this.m_maxRunTime = value;
			}
		}

		public PdfTextExtractMode TextExtractMode
		{
			get
			{
				return this.m_extractMode;
			}
			set
			{
				this.m_extractMode = value;
			}
		}

		public bool PageBreaksEnabled
		{
			get
			{
				return this.m_addPageBreaks;
			}
			set
			{
				this.m_addPageBreaks = value;
			}
		}

		public string UserPassword
		{
			get
			{
				return this.m_userPassword;
			}
			set
			{
				this.m_userPassword = value;
			}
		}

		public string OwnerPassword
		{
			get
			{
				return this.m_ownerPassword;
			}
			set
			{
				this.m_ownerPassword = value;
			}
		}

		public string SerialNumber
		{
			get
			{
				return this.m_serialNumber;
			}
			set
			{
				this.m_serialNumber = value;
			}
		}

		internal LanriVia.DocumentInfo UserImpersonation
		{
			get
			{
				return this.m_builder;
			}
		}

		public void SetRdaFilePath(string filePath)
		{
			this.m_rdaFilePath = filePath;
		}

		public PdfInfo PdfInfo
		{
			get
			{
				return this.m_pdfInfo;
			}
		}

		public string ExtractText(string pdfFile)
		{
			return this.ExtractText(pdfFile, 1, 0);
		}

		public string ExtractText(string pdfFile, int firstPdfPageNumber)
		{
			return this.ExtractText(pdfFile, firstPdfPageNumber, 0);
		}

		public string ExtractText(string pdfFile, int firstPdfPageNumber, int lastPdfPageNumber)
		{
			string text;
			if (pdfFile != null)
			{
				using (Stream pdfFile2 = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					text = this.ExtractText(pdfFile2, firstPdfPageNumber, lastPdfPageNumber);
					return text;
				}
			}
			throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
		}

		public string ExtractText(Stream pdfStream)
		{
			return this.ExtractText(pdfStream, 1, 0);
		}

		public string ExtractText(Stream pdfStream, int firstPdfPageNumber)
		{
			return this.ExtractText(pdfStream, firstPdfPageNumber, 0);
		}

		public string ExtractText(Stream pdfStream, int firstPdfPageNumber, int lastPdfPageNumber)
		{
			if (pdfStream == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			byte[] array = LanriVia.PdfHelper.ReadWholeStream(pdfStream);
			return this.ExtractText(array, firstPdfPageNumber, lastPdfPageNumber);
		}

		public string ExtractText(byte[] pdfBuffer)
		{
			return this.ExtractText(pdfBuffer, 1, 0);
		}

		public string ExtractText(byte[] pdfBuffer, int firstPdfPageNumber)
		{
			return this.ExtractText(pdfBuffer, firstPdfPageNumber, 0);
		}

		public string ExtractText(byte[] pdfBuffer, int firstPdfPageNumber, int lastPdfPageNumber)
		{
			uint num = 0u;
			string text = null;
			PdfTextSearchItem[] array = null;
			this.ProcessPdf(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, LanriVia.StateKind.First, null, false, false, ref text, ref array, ref num);
			return text;
		}

		public int PdfPageCount(string pdfFile)
		{
			if (pdfFile != null)
			{
				using (Stream pdfStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					int result = this.PdfPageCount(pdfStream);
					return result;
				}
			}
			throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
		}

		public int PdfPageCount(Stream pdfStream)
		{
			if (pdfStream == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			byte[] array = LanriVia.PdfHelper.ReadWholeStream(pdfStream);
			return this.PdfPageCount(array);
		}

		public int PdfPageCount(byte[] pdfBuffer)
		{
			uint num = 0u;
			string text = null;
			PdfTextSearchItem[] array = null;
			this.ProcessPdf(pdfBuffer, 1, 0, LanriVia.StateKind.Third, null, false, false, ref text, ref array, ref num);
			return (int)num;
		}

		public PdfTextSearchItem[] SearchText(string pdfFile, string text, bool matchCase, bool matchWholeWord)
		{
			return this.SearchText(pdfFile, text, 1, 0, matchCase, matchWholeWord);
		}

		public PdfTextSearchItem[] SearchText(string pdfFile, string text, int firstPdfPageNumber, bool matchCase, bool matchWholeWord)
		{
			return this.SearchText(pdfFile, text, firstPdfPageNumber, 0, matchCase, matchWholeWord);
		}

		public PdfTextSearchItem[] SearchText(string pdfFile, string text, int firstPdfPageNumber, int lastPdfPageNumber, bool matchCase, bool matchWholeWord)
		{
			PdfTextSearchItem[] result;
			if (pdfFile != null)
			{
				using (Stream pdfStream = new FileStream(pdfFile, FileMode.Open, FileAccess.Read, FileShare.Read))
				{
					result = this.SearchText(pdfStream, text, firstPdfPageNumber, lastPdfPageNumber, matchCase, matchWholeWord);
					return result;
				}
			}
			throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
		}

		public PdfTextSearchItem[] SearchText(Stream pdfStream, string text, bool matchCase, bool matchWholeWord)
		{
			return this.SearchText(pdfStream, text, 1, 0, matchCase, matchWholeWord);
		}

		public PdfTextSearchItem[] SearchText(Stream pdfStream, string text, int firstPdfPageNumber, bool matchCase, bool matchWholeWord)
		{
			return this.SearchText(pdfStream, text, firstPdfPageNumber, 0, matchCase, matchWholeWord);
		}

		public PdfTextSearchItem[] SearchText(Stream pdfStream, string text, int firstPdfPageNumber, int lastPdfPageNumber, bool matchCase, bool matchWholeWord)
		{
			if (pdfStream == null)
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}
			byte[] array = LanriVia.PdfHelper.ReadWholeStream(pdfStream);
			return this.SearchText(array, text, firstPdfPageNumber, lastPdfPageNumber, matchCase, matchWholeWord);
		}

		public PdfTextSearchItem[] SearchText(byte[] pdfBuffer, string text, bool matchCase, bool matchWholeWord)
		{
			return this.SearchText(pdfBuffer, text, 1, 0, matchCase, matchWholeWord);
		}

		public PdfTextSearchItem[] SearchText(byte[] pdfBuffer, string text, int firstPdfPageNumber, bool matchCase, bool matchWholeWord)
		{
			return this.SearchText(pdfBuffer, text, firstPdfPageNumber, 0, matchCase, matchWholeWord);
		}

		public PdfTextSearchItem[] SearchText(byte[] pdfBuffer, string text, int firstPdfPageNumber, int lastPdfPageNumber, bool matchCase, bool matchWholeWord)
		{
			uint num = 0u;
			string text2 = null;
			PdfTextSearchItem[] array = null;
			this.ProcessPdf(pdfBuffer, firstPdfPageNumber, lastPdfPageNumber, LanriVia.StateKind.Second, text, matchCase, matchWholeWord, ref text2, ref array, ref num);
			return array;
		}

		private string AddHeader(string content)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("{0}", 1), RepeatingCanvasInPdfPageEventParams.DecodeString("DradaVexPdf Text Extract v11.3", 1)));
			stringBuilder.AppendLine("");
			stringBuilder.AppendLine("");
			stringBuilder.Append(content);
			return stringBuilder.ToString();
		}
	}
}
