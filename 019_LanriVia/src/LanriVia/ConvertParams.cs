using System.Runtime.InteropServices;

namespace LanriVia
{
	/// <summary>What PdfToHtml asks of the helper process</summary>
	internal enum ConversionMode
	{
		Count,
		ConvertToHtml
	}

	/// <summary>The PDF to HTML request, followed by the owner and user passwords and then by the PDF document</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ConvertParams
	{
		public uint Action;
		public uint FirstPageNumber;
		public uint LastPageNumber;
		public uint PdfLength;
		public byte PreserveImageQuality;
		public uint Dpi;
		public uint Zoom;
		public uint OwnerPasswordOffset;
		public uint OwnerPasswordLength;
		public uint UserPasswordOffset;
		public uint UserPasswordLength;
		public uint PasswordsLength;
	}

	/// <summary>The page count and the lengths of the document information texts sent after the pages</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct DocumentInfoParams
	{
		public uint PdfPageCount;
		public uint TitleSize;
		public uint SubjectSize;
		public uint KeywordsSize;
		public uint AuthorSize;
		public uint CreatorSize;
		public uint ProducerSize;
		public uint CreationDateSize;
		public uint LastModificationDateSize;
	}

	/// <summary>The header of one converted page, followed by its HTML code and its background image; IsLastPage set after the last page</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct PageOutputParams
	{
		public byte IsLastPage;
		public uint PdfPageNumber;
		public uint HtmlCodeSize;
		public uint ImageSize;
	}
}
