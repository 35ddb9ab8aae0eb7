using System.Runtime.InteropServices;

namespace LanriVia
{
	// The messages of the HTML renderer process, as ProcessLauncher2 and ConversionRequest2 read them

	/// <summary>The first answer of the renderer: its signature, an error code (0 for success) and a detail code</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct PageHeaderStruct
	{
		public int Signature;
		public int ErrorCode;
		public int ErrorDetail;
	}

	/// <summary>The header of one rendered image tile, followed by its data (an image, or the raw output for SVG); IsLast set on the last one</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ImageStruct
	{
		public uint DataLength;
		public int Width;
		public int Height;
		public byte IsLast;
		public int Status;
		public int PathCount;
	}

	/// <summary>The HTTP response headers of the page: their count, each sent as name and value lengths followed by the UTF-8 texts</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct FontStruct
	{
		public int NameLength;
		public int ValueLength;
	}

	/// <summary>
	/// The layout information sent after the tiles: the size of the data block that follows, and in it the offset and
	/// count of each list ConversionRequest2 parses, and the offset and length of each document text
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct TextHeaderStruct
	{
		public int DataSize;
		public int TextItemsOffset;
		public int TextItemsCount;
		public int DestinationsOffset;
		public int DestinationsCount;
		public int AnchorsOffset;
		public int AnchorsCount;
		public int ShapesOffset;
		public int ShapesCount;
		public int LinksOffset;
		public int LinksCount;
		public int AnnotationsOffset;
		public int AnnotationsCount;
		public int TablesOffset;
		public int TablesCount;
		public int ContainersOffset;
		public int ContainersCount;
		public int FormsOffset;
		public int FormsCount;
		public int ElementsOffset;
		public int ElementsCount;
		public int BoxesOffset;
		public int BoxesCount;
		public int TitleOffset;
		public int TitleLength;
		public int SubjectOffset;
		public int SubjectLength;
		public int AuthorOffset;
		public int AuthorLength;
		public int KeywordsOffset;
		public int KeywordsLength;
		public int CreatorOffset;
		public int CreatorLength;
	}

	/// <summary>A text block of the page, followed by its UTF-8 text</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct TextItemStruct
	{
		public double X;
		public double Y;
		public double Width;
		public double Height;
		public int TextLength;
	}

	/// <summary>A link destination or an anchor of the page, followed by its UTF-8 name</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct RectItemStruct
	{
		public double X;
		public double Y;
		public double Width;
		public double Height;
		public int TextLength;
	}

	/// <summary>A page break mark (0 before, 1 after), a border (2) or a space (3)</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ShapeStruct
	{
		public double X;
		public double Y;
		public double Width;
		public double Height;
		public byte Kind;
	}

	/// <summary>An image of the page, by type, followed by its UTF-8 source</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct LinkStruct
	{
		public uint Type;
		public double X;
		public double Y;
		public double Width;
		public double Height;
		public int TextLength;
	}

	/// <summary>A vector element of the page, by type, followed by its UTF-8 data</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct AnnotationStruct
	{
		public uint Type;
		public double X;
		public double Y;
		public double Width;
		public double Height;
		public int TextLength;
	}

	/// <summary>A table of the page: its bounds, its inner bounds and its header bounds, and whether the header repeats</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct TableStruct
	{
		public double X;
		public double Y;
		public double Width;
		public double Height;
		public double X1;
		public double Y1;
		public double Width1;
		public double Height1;
		public double X2;
		public double Y2;
		public double Width2;
		public double Height2;
		public int RepeatHeader;
	}

	/// <summary>A block that must not be broken across pages: its bounds and its inner bounds</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ContainerStruct
	{
		public double X;
		public double Y;
		public double Width;
		public double Height;
		public double X1;
		public double Y1;
		public double Width1;
		public double Height1;
	}

	/// <summary>A form field or a selected element of the page, followed by its seven UTF-8 texts and its name-value parameters</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct HeaderStruct
	{
		public double X;
		public double Y;
		public double Width;
		public double Height;
		public int Text1Length;
		public int Text2Length;
		public int Text3Length;
		public int Text4Length;
		public int Text5Length;
		public int Text6Length;
		public int Text7Length;
		public int ParamCount;
	}

	/// <summary>A box of the page</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct BoxStruct
	{
		public double X;
		public double Y;
		public double Width;
		public double Height;
	}
}
