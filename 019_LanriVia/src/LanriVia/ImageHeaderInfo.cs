using System.Runtime.InteropServices;

namespace LanriVia
{
	/// <summary>What PdfImagesExtract asks of the helper process</summary>
	internal enum ImageExtractionMode
	{
		Count,
		Extract
	}

	/// <summary>The image extraction request, followed by the owner and user passwords and then by the PDF document</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ImageExtractRequest
	{
		public uint Mode;
		public uint FirstPageNumber;
		public uint LastPageNumber;
		public uint PdfLength;
		public uint OwnerPasswordOffset;
		public uint OwnerPasswordLength;
		public uint UserPasswordOffset;
		public uint UserPasswordLength;
		public uint DataLength;
	}

	/// <summary>
	/// The header of one extracted image, or of its soft mask or mask, followed by its samples: Width x Height samples of
	/// NumberOfComponents x BitsPerComponent bits, rows padded to a whole byte. Decode set inverts a mask.
	/// EndOfImages set after the last image.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ImageHeaderInfo
	{
		public byte EndOfImages;
		public uint PdfPageNumber;
		public uint Width;
		public uint Height;
		public uint NumberOfComponents;
		public uint BitsPerComponent;
		public byte Decode;
		public byte HasSoftMask;
		public byte HasMask;
		public uint DataSize;
	}
}
