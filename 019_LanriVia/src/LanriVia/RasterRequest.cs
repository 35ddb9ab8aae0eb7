using System.Runtime.InteropServices;

namespace LanriVia
{
	/// <summary>What PdfRasterizer asks of the helper process</summary>
	internal enum RasterModes
	{
		CountPages,
		Rasterize
	}

	/// <summary>The rasterizing request, followed by the owner and user passwords and then by the PDF document</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct RasterRequest
	{
		public uint Mode;
		public uint FirstPageNumber;
		public uint LastPageNumber;
		public uint PdfLength;
		public byte ColorSpace;
		public uint Dpi;
		public uint OwnerPasswordOffset;
		public uint OwnerPasswordLength;
		public uint UserPasswordOffset;
		public uint UserPasswordLength;
		public uint DataLength;
	}

	/// <summary>The rasterizing result: the page count and the lengths of the document information texts sent last</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ResultEntry
	{
		public uint PageCount;
		public uint TitleLength;
		public uint SubjectLength;
		public uint KeywordsLength;
		public uint AuthorLength;
		public uint CreatorLength;
		public uint ProducerLength;
		public uint CreationDateLength;
		public uint LastModificationDateLength;
	}

	/// <summary>The header of one rasterized page, followed by its image; EndOfPages set after the last page</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct PageImageSource
	{
		public byte EndOfPages;
		public uint PageNumber;
		public uint ImageSize;
	}
}
